/*
 * Runs Instalacao.Instalar against a temporary source folder holding a zip package. It then checks
 * the installed folder under local application data and the .url shortcut on the desktop. Fresh
 * GUIDs give each test instance its own system name and source folder, and Dispose removes the
 * folder, the shortcut and the source afterwards.
 */
using Atualizacao;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace Testes
{
    public class InstalacaoTestes : IDisposable
    {
        private readonly string _sistema = "Teste" + Guid.NewGuid().ToString("N");
        private readonly string _origem = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly List<Instalacao.Atalho> _atalhos;

        public InstalacaoTestes()
        {
            Directory.CreateDirectory(_origem);
            _atalhos = new List<Instalacao.Atalho> { new Instalacao.Atalho() { Nome = _sistema } };
        }

        private string pasta => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), _sistema);
        private string atalho => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), _sistema + ".url");

        /// <summary>
        /// Recreates pacote.zip with two entries holding the same text; a given date overrides the
        /// file's write time, which is how the tests make the package look changed.
        /// </summary>
        private void pacoteCriar(string Conteudo, DateTime? Data)
        {
            string pacote = Path.Combine(_origem, "pacote.zip");
            File.Delete(pacote);
            using (var zip = ZipFile.Open(pacote, ZipArchiveMode.Create))
            {
                foreach (var nome in new[] { "programa.exe", "biblioteca.dll" })
                    using (var escrita = new StreamWriter(zip.CreateEntry(nome).Open()))
                        escrita.Write(Conteudo);
            }
            if (Data.HasValue) File.SetLastWriteTimeUtc(pacote, Data.Value);
        }

        /// <summary>
        /// The "*.d?l" pattern matches biblioteca.dll, which the later update leaves at v1 while
        /// programa.exe moves to v2.
        /// </summary>
        private bool instalar() => Instalacao.Instalar(_sistema, new[] { "*.d?l" }, "pacote.zip", _atalhos, _origem, false, 1);

        [Fact]
        public void InstalaAtualizaEIgnoraArquivos()
        {
            // The first package keeps the write time the file system gave it.
            pacoteCriar("v1", null);
            Assert.False(instalar());
            Assert.Equal("v1", File.ReadAllText(Path.Combine(pasta, "programa.exe")));
            Assert.Equal("v1", File.ReadAllText(Path.Combine(pasta, "biblioteca.dll")));
            Assert.Contains("URL=file:///", File.ReadAllText(atalho));

            // The same package again copies nothing: a removed file stays removed.
            File.Delete(Path.Combine(pasta, "programa.exe"));
            instalar();
            Assert.False(File.Exists(Path.Combine(pasta, "programa.exe")));

            // This package gets a write time set in the past and still installs, so the test
            // expects any change in the package's time, not only a newer one, to count as a new
            // package.
            pacoteCriar("v2", new DateTime(2021, 1, 1));
            File.WriteAllText(Path.Combine(pasta, "programa.exe"), "local");
            instalar();
            Assert.Equal("v2", File.ReadAllText(Path.Combine(pasta, "programa.exe")));
            Assert.Equal("local", File.ReadAllText(Path.Combine(pasta, "programa.exe.old")));
            Assert.Equal("v1", File.ReadAllText(Path.Combine(pasta, "biblioteca.dll")));
        }

        [Fact]
        public void OrigemSemPacoteNaoInstala()
        {
            Assert.False(instalar());
            Assert.False(Directory.Exists(pasta));
            Assert.False(File.Exists(atalho));
        }

        public void Dispose()
        {
            Directory.Delete(_origem, true);
            // Directory.Delete throws on a missing folder, hence the check, while File.Delete does
            // not throw for a missing file.
            if (Directory.Exists(pasta)) Directory.Delete(pasta, true);
            File.Delete(atalho);
        }
    }
}
