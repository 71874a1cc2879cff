using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Atualizacao
{
    //
    // Summary:
    //     Rotinas comuns aos formulários dos sistemas
    public static class Util
    {
        /// <summary>
        /// Retorna o nome e a versão do programa em execução, usado como título das janelas
        /// </summary>
        public static string TituloVersaoObter()
        {
            return Application.ProductName + " - Versão " + Application.ProductVersion;
        }

        /// <summary>
        /// Exibe a mensagem de erro junto com a mensagem da exceção
        /// </summary>
        public static void ErroExibir(string Texto, Exception Excecao)
        {
            MensagemExibir(Texto + Environment.NewLine + Environment.NewLine + Excecao.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Exibe uma mensagem com o título do sistema
        /// </summary>
        public static DialogResult MensagemExibir(string Texto, MessageBoxButtons Botoes, MessageBoxIcon Icone)
        {
            return MessageBox.Show(Texto, TituloVersaoObter(), Botoes, Icone);
        }

        /// <summary>
        /// Rola a grade até a linha quando ela não está visível
        /// </summary>
        public static void GradeLinhaVisivelGarantir(DataGridView Grade, int Linha)
        {
            if (!Grade.Rows[Linha].Displayed)
                Grade.FirstDisplayedScrollingRowIndex = Linha;
        }

        /// <summary>
        /// Rola a caixa de texto até o início da seleção, mantendo a seleção
        /// </summary>
        public static void CaixaTextoSelecaoInicioPosicionar(TextBox Caixa)
        {
            int inicio = Caixa.SelectionStart;
            int tamanho = Caixa.SelectionLength;

            // ScrollToCaret follows the caret, which stands at the end of a selection, so the
            // caret is first moved to its start.
            Caixa.Select(inicio, 0);
            Caixa.ScrollToCaret();
            Caixa.Select(inicio, tamanho);
        }

        /// <summary>
        /// Salva a tabela da grade como CSV no arquivo escolhido pelo usuário
        /// </summary>
        public static void TabelaCSVExportar(object Fonte)
        {
            DataTable tabela = Fonte as DataTable;

            if (tabela == null)
            {
                MensagemExibir("Não há dados para salvar!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            using (var dialogo = new SaveFileDialog() { Filter = "Arquivo CSV (*.csv)|*.csv", Title = TituloVersaoObter() })
            {
                if (dialogo.ShowDialog() != DialogResult.OK) return;

                // A field holding the separator, a quote or a line break is quoted, with its quotes
                // doubled.
                Func<object, string> campo = valor =>
                {
                    string texto = Convert.ToString(valor);
                    return texto.IndexOfAny(new[] { ';', '"', '\r', '\n' }) >= 0 ? "\"" + texto.Replace("\"", "\"\"") + "\"" : texto;
                };

                using (var arquivo = new StreamWriter(dialogo.FileName))
                {
                    arquivo.WriteLine(string.Join(";", tabela.Columns.Cast<DataColumn>().Select(ite => campo(ite.ColumnName))));

                    foreach (DataRow linha in tabela.Rows)
                        arquivo.WriteLine(string.Join(";", linha.ItemArray.Select(campo)));
                }
            }
        }

        /// <summary>
        /// Liga o buffer duplo do controle, que é uma propriedade protegida
        /// </summary>
        public static void ControleBufferDuploDefinir(Control Controle)
        {
            typeof(Control).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Controle, true, null);
        }

        /// <summary>
        /// Retorna o valor na escala do DPI da tela (96 DPI é 100%)
        /// </summary>
        public static int DpiEscalaObter(int Valor)
        {
            using (Graphics grafico = Graphics.FromHwnd(IntPtr.Zero))
                return (int)Math.Round(Valor * grafico.DpiX / 96);
        }

        /// <summary>
        /// Executa a ação uma vez, na thread da interface, depois dos milissegundos informados
        /// </summary>
        public static void AssincronoConclusaoExecutar(Action Acao, int Milissegundos)
        {
            var temporizador = new Timer() { Interval = Milissegundos };
            temporizador.Tick += (sender, e) =>
            {
                temporizador.Stop();
                temporizador.Dispose();
                Acao();
            };
            temporizador.Start();
        }
    }
}
