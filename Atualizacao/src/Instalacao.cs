using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Atualizacao
{
    //
    // Summary:
    //     Instala e atualiza o sistema a partir de um pacote zip numa pasta local ou de rede
    public static class Instalacao
    {
        /// <summary>
        /// Atalho para o programa instalado. Nome nulo usa o nome do sistema.
        /// </summary>
        public class Atalho
        {
            public string Nome { get; set; }
            public Environment.SpecialFolder Pasta { get; set; } = Environment.SpecialFolder.DesktopDirectory;
        }

        /// <summary>
        /// Instala o pacote quando ele mudou na origem e inicia o programa instalado. Retorna true
        /// quando o programa instalado foi iniciado, e então o programa atual deve terminar.
        /// </summary>
        /// <param name="Sistema">Nome da pasta de instalação, dentro de LocalApplicationData</param>
        /// <param name="ArquivosIgnorar">Arquivos (com * e ?) que não são substituídos quando já existem</param>
        /// <param name="Pacote">Nome do arquivo zip na origem</param>
        /// <param name="Origem">Pasta do pacote; nulo lê a chave AtualizacaoOrigem do arquivo de configuração</param>
        /// <param name="Tentativas">Quantas vezes mais a cópia é tentada depois de uma falha</param>
        public static bool Instalar(string Sistema, string[] ArquivosIgnorar, string Pacote, List<Atalho> Atalhos, string Origem, bool Executar, int Tentativas)
        {
            Origem = Origem ?? ConfigurationManager.AppSettings["AtualizacaoOrigem"];

            if (string.IsNullOrEmpty(Origem))
                return false;

            var pacoteOrigem = new FileInfo(Path.Combine(Origem, Pacote));
            if (!pacoteOrigem.Exists)
                return false;

            string pasta = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Sistema);
            var pacoteLocal = new FileInfo(Path.Combine(pasta, Pacote));
            string programa = Path.Combine(pasta, Path.GetFileName(Application.ExecutablePath));
            bool instalou = false;

            // The local copy of the package tells what is installed: the same length and write
            // time as the origin's means nothing changed. Times less than two seconds apart are the
            // same time, as file systems keep the copied time with less precision.
            if (!pacoteLocal.Exists || pacoteLocal.Length != pacoteOrigem.Length || Math.Abs((pacoteLocal.LastWriteTimeUtc - pacoteOrigem.LastWriteTimeUtc).TotalSeconds) >= 2)
            {
                Directory.CreateDirectory(pasta);

                for (int tentativa = 0; ; tentativa++)
                {
                    try
                    {
                        pacoteCopiar(pacoteOrigem, pacoteLocal.FullName);
                        break;
                    }
                    catch (Exception ex)
                    {
                        if (tentativa >= Tentativas)
                        {
                            Util.ErroExibir("Não foi possível copiar a atualização de " + pacoteOrigem.FullName + "!", ex);
                            return false;
                        }
                    }
                }

                var ignorar = (ArquivosIgnorar ?? new string[0]).Select(ite => new Regex("^" + Regex.Escape(ite).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase)).ToArray();

                using (ZipArchive zip = ZipFile.OpenRead(pacoteLocal.FullName))
                {
                    foreach (ZipArchiveEntry entrada in zip.Entries.Where(ite => ite.Name != ""))
                    {
                        string arquivo = Path.Combine(pasta, entrada.FullName);

                        // Ignored files are written only by the first install.
                        if (File.Exists(arquivo) && ignorar.Any(ite => ite.IsMatch(entrada.Name)))
                            continue;

                        Directory.CreateDirectory(Path.GetDirectoryName(arquivo));

                        // A running program's files can be renamed but not overwritten, so the old
                        // file is moved aside first.
                        if (File.Exists(arquivo))
                        {
                            File.Delete(arquivo + ".old");
                            File.Move(arquivo, arquivo + ".old");
                        }

                        entrada.ExtractToFile(arquivo);
                    }
                }

                foreach (Atalho atalho in Atalhos ?? new List<Atalho>())
                {
                    string atalhoPasta = Directory.CreateDirectory(Environment.GetFolderPath(atalho.Pasta)).FullName;
                    File.WriteAllText(Path.Combine(atalhoPasta, (atalho.Nome ?? Sistema) + ".url"),
                        "[InternetShortcut]\r\nURL=" + new Uri(programa).AbsoluteUri + "\r\nIconFile=" + programa + "\r\n");
                }

                instalou = true;
            }

            if (Executar && (instalou || !string.Equals(Path.GetFullPath(Application.ExecutablePath), programa, StringComparison.OrdinalIgnoreCase)))
            {
                Process.Start(programa);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copia o pacote exibindo o progresso
        /// </summary>
        private static void pacoteCopiar(FileInfo Origem, string Destino)
        {
            using (var progresso = new frmProgresso())
            using (FileStream leitura = Origem.OpenRead())
            using (FileStream escrita = File.Create(Destino))
            {
                progresso.Mensagem.Text = "Copiando " + Origem.FullName + "...";
                progresso.Progresso.Maximum = (int)Math.Max(1, leitura.Length / 1024);
                progresso.Show();

                var buffer = new byte[81920];
                int lidos;

                while ((lidos = leitura.Read(buffer, 0, buffer.Length)) > 0)
                {
                    escrita.Write(buffer, 0, lidos);
                    progresso.Progresso.Value = (int)Math.Min(progresso.Progresso.Maximum, escrita.Length / 1024);
                    Application.DoEvents();
                }
            }

            // The write time is copied so the next check finds the package unchanged.
            File.SetLastWriteTimeUtc(Destino, Origem.LastWriteTimeUtc);
        }
    }
}
