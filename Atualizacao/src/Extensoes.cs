using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using System.Runtime.InteropServices;
using System.Drawing;

namespace Atualizacao
{
    //
    // Summary:
    //     Classe que extende os controles do Windows Forms para reaproveitamento de código
    public static class Extensao
    {
        private const int EM_SETTABSTOPS = 0x00CB;

        /// <summary>
        /// Necessário para programar a quantidade de espaços no caractere TAB
        /// </summary>
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr h, int msg, int wParam,
                        [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 2)]
                        int[] lParam);

        /// <summary>
        /// Define a quantidade de espaço para o caractere TAB
        /// </summary>
        /// <param name="textbox">Caixa de texto na qual será definida a quantidade de espaço no TAB</param>
        /// <param name="width">Quantidade de espaço que o TAB irá utilizar</param>
        public static void TabulacaoEspacoDefinir(this TextBox textbox, int width)
        {
            // EM_SETTABSTOPS takes dialog template units, and four of them make one average
            // character width. So width 4 is sent as 16. A wParam of 1 means this one value spaces
            // every tab stop.
            SendMessage(textbox.Handle, EM_SETTABSTOPS, 1, new int[] { width * 4 });
        }
    }

    //
    // Summary:
    //     Classe que manipula as grades adicionando funcionalidades
    public class GradeExtensao
    {
        /// <summary>
        /// This keeps one grid and the last searched text, so find next works from either the menu
        /// or F3.
        /// </summary>
        private DataGridView _Grade;
        private string _textoUltimo;

        /// <summary>
        /// Inicializa os métodos da grade
        /// </summary>
        public GradeExtensao(DataGridView Grade)
        {
            _Grade = Grade;
            _Grade.KeyDown += _Grade_KeyDown;

            //MENU PARA A GRADE
            ContextMenuStrip menu = null;

            //SE JÁ EXISTIR, USA ELE MESMO E CRIA SEPARADOR
            if (Grade.ContextMenuStrip == null)
                menu = new ContextMenuStrip();
            else
            {
                menu = Grade.ContextMenuStrip;
                // An existing menu is kept and extended, so the form's own items stay above a
                // separator and the new ones.
                menu.Items.Add(new ToolStripSeparator());
            }

            Grade.ContextMenuStrip = menu;

            //INCLUI ITENS NO MENU
            var item = menu.Items.Add("&Localizar...");
            item.Click += (o, e) => localizar();

            var itemLocalizarNovo = menu.Items.Add("Localizar &próxima");
            // If no search has been made yet, _textoUltimo is null and localizar opens the input
            // box, just as a new search does.
            itemLocalizarNovo.Click += (o, e) => localizar(_textoUltimo);

            var itemIr = menu.Items.Add("&Ir para...");
            itemIr.Click += (o, e) => ir();

            var itemSalvar = menu.Items.Add("&Salvar dados como...");
            itemSalvar.Click += (o, e) => Util.TabelaCSVExportar(Grade.DataSource);
        }

        /// <summary>
        /// Percorre o formulário e adiciona a extensão as grades
        /// </summary>
        public static void GradesEstender(Form Formulario)
        {
            gradeEstender(Formulario);
        }
        private static void gradeEstender(Control Controle)
        {
            //ADICIONA SE FOR UMA GRADE
            if (Controle is DataGridView)
                new GradeExtensao(Controle as DataGridView);

            //RECURSIVIDADE PARA PEGAR TODOS CONTROLES FILHOS DAS GRADES
            if (Controle.HasChildren)
            {
                // The method recurses so that grids inside panels, tabs or other containers are
                // also found.
                foreach (Control c in Controle.Controls)
                    gradeEstender(c);
            }
        }
        void _Grade_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.L || e.KeyCode == Keys.F) && e.Control)
                localizar();
            else if (e.KeyCode == Keys.F3)
            {
                localizar(_textoUltimo);
                // SuppressKeyPress stops F3 from also reaching the grid as a normal key press once
                // the search has run.
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.G && e.Control)
                ir();
        }
        private void localizar(string Texto = null, int? PosicaoInicial = null)
        {
            var textoPesquisar = Texto ?? Interaction.InputBox("Informe o texto a ser localizado na GRADE atual:", Util.TituloVersaoObter(), _textoUltimo);
            // Cancelling the InputBox or leaving it blank gives an empty string, so nothing is
            // searched and the last text is kept.
            if (string.IsNullOrEmpty(textoPesquisar)) return;

            _textoUltimo = textoPesquisar;

            //INICIALIZA VARIÁVEIS
            var validaDestaque = true;
            var achou = false;

            if (_Grade.CurrentCell != null)
            {
                //LOOP POR LINHAS
                for (int i = PosicaoInicial ?? _Grade.CurrentCell.RowIndex; i < _Grade.Rows.Count; i++)
                {
                    var linha = _Grade.Rows[i];

                    //PASSA APENAS LINHAS VISÍVEIS
                    if (linha.Visible)
                    {
                        //PARA COLUNA PRIMEIRA LINHA REMOVE O PASSO DO ATUAL, COMO O ELE SERÁ TESTADO NOVAMENTE REMOVE UM
                        for (int j = PosicaoInicial ?? (validaDestaque ? _Grade.CurrentCell.ColumnIndex + 1 : 0); j < _Grade.Columns.Count; j++)
                        {
                            //recupera coluna
                            var coluna = _Grade.Columns[j];

                            //SE VISÍVEL, VALIDA VALOR
                            if (coluna.Visible)
                            {
                                //recupera celula
                                var celula = linha.Cells[coluna.Index];

                                //compara valor
                                if (celula.Value != null && !(celula.Value is Bitmap) && celula.Value.ToString().ToLower().Contains(textoPesquisar.ToLower()))
                                {
                                    _Grade.CurrentCell = celula;

                                    //acha = true
                                    achou = true;

                                    //sai loop
                                    break;
                                }
                            }
                        }
                        //verifica se achou o texto
                        if (achou)
                        {
                            break;
                        }

                        // The flag is cleared only after a visible row has been scanned, so hidden
                        // rows in between do not use up the "start after current column" rule.
                        validaDestaque = false;
                    }
                }
            }

            //SE NÃO ACHOU VALOR
            if (!achou)
            {
                var resultado = MessageBox.Show("O texto não foi localizado, deseja localizar a partir do início da grade?", Util.TituloVersaoObter(), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (resultado == DialogResult.No) return;
                // Passing 0 repeats the search from the first row and column with the same text,
                // without asking for it again.
                localizar(textoPesquisar, 0);
            }
        }
        private void ir()
        {
            if (_Grade.CurrentCell == null)
                Util.MensagemExibir("Não há célula atual para ir!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            else
            {
                //RECUPERA COLUNAS VISÍVEIS
                var Colunas = _Grade.Columns.OfType<DataGridViewColumn>().Where(ite => ite.Visible).ToArray();

                // The default shows the current position 1-based, the column as its place among the
                // visible ones, as the answer is read. For example, row index 4 and the first
                // visible column show as "5, 1".
                var comando = Interaction.InputBox("Informe a linha ou a linha e a coluna separadas por vírgula:", Util.TituloVersaoObter(), (_Grade.CurrentCell.RowIndex + 1) + ", " + (Array.IndexOf(Colunas, _Grade.CurrentCell.OwningColumn) + 1));
                if (string.IsNullOrWhiteSpace(comando)) return;

                //INICIALIZA VARIÁVEIS
                int np_linha, np_coluna = 1;

                //SEPARA VALORES
                var parametros = comando.Split(',');
                // A value that does not parse leaves 0, so a bad row does nothing. A bad or
                // missing column falls back to the first visible column.
                int.TryParse(parametros[0], out np_linha);
                if (parametros.Length > 1) int.TryParse(parametros[1], out np_coluna);

                if (np_linha > 0 && np_linha <= _Grade.Rows.Count)
                {
                    // The column number counts only visible columns, so 2 means the second visible
                    // column, whatever its Index is.
                    if (np_coluna > 0 && np_coluna <= Colunas.Length)
                        _Grade.CurrentCell = _Grade.Rows[np_linha - 1].Cells[Colunas[np_coluna - 1].Index];
                    else
                    {
                        //Coluna padrão irá ser a primeira coluna visível
                        var Coluna = Colunas.FirstOrDefault();
                        if (Coluna != null)
                            _Grade.CurrentCell = _Grade.Rows[np_linha - 1].Cells[Coluna.Index];
                    }
                }
            }
        }
    }

    //
    // Summary:
    //     Classe que manipula as caixa de textos adicionando funcionalidades
    public class CaixaExtensao
    {
        /// <summary>
        /// This adds find, go to line and column and a caret position readout to one multiline text
        /// box. The position is refreshed on keys, mouse clicks and text changes.
        /// </summary>
        private TextBox _Caixa;
        public string Posicao { get; set; }
        public Tuple<int, int> PosicaoLC { get; set; }

        /// <summary>
        /// Evento executado quando a posição do cursor é atualizada
        /// </summary>
        public event EventHandler<EventArgs> PosicaoAtualizou;
        private string _textoUltimo = null;

        /// <summary>
        /// Método para extender a caixa de texto
        /// </summary>
        public CaixaExtensao(TextBox Caixa)
        {
            _Caixa = Caixa;
            _Caixa.KeyDown += _Caixa_KeyDown;
            _Caixa.KeyUp += _Caixa_KeyUp;
            _Caixa.TextChanged += _Caixa_TextChanged;
            _Caixa.MouseDown += _Caixa_MouseDown;
        }
        public static void CaixasEstender(Form Formulario)
        {
            caixaEstender(Formulario);
        }
        /// <summary>
        /// Only multiline boxes are extended, since go to line and the line and column readout have
        /// no use on a single line.
        /// </summary>
        private static void caixaEstender(Control Controle)
        {
            //ADICIONA SE FOR UMA CAIXA DE TEXTO MULTI-LINHA
            if (Controle is TextBox && (Controle as TextBox).Multiline)
                new CaixaExtensao(Controle as TextBox);

            //RECURSIVIDADE PARA PEGAR TODOS CONTROLES FILHOS
            if (Controle.HasChildren)
            {
                foreach (Control c in Controle.Controls)
                    caixaEstender(c);
            }
        }
        void _Caixa_MouseDown(object sender, MouseEventArgs e)
        {
            posicaoAtualizar();
        }
        void _Caixa_TextChanged(object sender, EventArgs e)
        {
            posicaoAtualizar();
        }
        void _Caixa_KeyUp(object sender, KeyEventArgs e)
        {
            posicaoAtualizar();
        }
        void _Caixa_KeyDown(object sender, KeyEventArgs e)
        {
            //VERIFICA SE FOR SOLICITADA UMA LOCALIZAÇÃO
            if ((e.KeyCode == Keys.L || e.KeyCode == Keys.F) && e.Control)
                localizar();
            else if (e.KeyCode == Keys.F3)
                localizar(_textoUltimo);
            else if (e.KeyCode == Keys.G && e.Control)
                ir();

            // The position is also refreshed on KeyDown so that a move made by find or go-to shows
            // at once, without waiting for KeyUp.
            posicaoAtualizar();
        }
        private void ir()
        {
            // The default shows the last reported line and column, which come from PosicaoLC.
            var comando = Interaction.InputBox("Informe a linha ou a linha e a coluna separadas por vírgula:", Util.TituloVersaoObter(), PosicaoLC.Item1.ToString() + ", " + PosicaoLC.Item2.ToString());
            if (string.IsNullOrWhiteSpace(comando)) return;

            //RECUPERA MEMO
            var linhas = _Caixa.Text.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

            //INICIALIZA VARIÁVEIS
            int np_linha, np_coluna = 1;
            int posicaoLinha = 0;

            //SEPARA VALORES
            var parametros = comando.Split(',');
            int.TryParse(parametros[0], out np_linha);
            if (parametros.Length > 1) int.TryParse(parametros[1], out np_coluna);

            //POSIÇÃO DE LINHA VÁLIDA?
            if (np_linha > 0 && np_linha <= linhas.Length)
            {
                //BUSCA POSIÇÃO EXATA DO INÍCIO DA LINHA
                for (int i = 0; i < np_linha - 1; i++)
                    posicaoLinha += linhas[i].Length + Environment.NewLine.Length;

                //POSIÇÃO DE COLUNA VÁLIDA?
                if (np_coluna > 0 && np_coluna <= linhas[np_linha - 1].Length + 1)
                    posicaoLinha += np_coluna - 1;

                //DEFINE LINHA E ROLAGEM
                _Caixa.SelectionStart = posicaoLinha;
                _Caixa.ScrollToCaret();
            }
        }
        private void localizar(string Texto = null, int? PosicaoInicial = null)
        {
            var textoPesquisar = Texto ?? Interaction.InputBox("Informe o texto a ser localizado na CAIXA DE TEXTO atual:", Util.TituloVersaoObter(), _textoUltimo);
            if (string.IsNullOrEmpty(textoPesquisar)) return;

            _textoUltimo = textoPesquisar;

            //INICIALIZA VARIÁVEIS
            int posicao = -1;

            //PASSA APENAS SE O SELECTION START NÃO ESTÁ NO FINAL DO TEXTO
            if ((PosicaoInicial == 0) || (_Caixa.SelectionStart + 1) <= _Caixa.Text.Length)
            {
                //RECUPERA POSIÇÃO
                posicao = _Caixa.Text.ToLower().IndexOf(textoPesquisar.ToLower(), PosicaoInicial ?? (_Caixa.SelectionStart + 1));
            }

            //VERIFICA SE ACHOU O TEXTO PESQUISADO 
            if (posicao >= 0)
            {
                //ALTERA POSIÇÃO E EXIBE CONTEÚDO
                _Caixa.SelectionStart = posicao;
                // The match is selected, not just given the caret, so it is visible and the next
                // search starts just past its first character.
                _Caixa.SelectionLength = textoPesquisar.Length;
                _Caixa.ScrollToCaret();
            }
            else
            {
                var resultado = MessageBox.Show("O texto não foi localizado, deseja localizar a partir do início do documento?", Util.TituloVersaoObter(), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (resultado == DialogResult.No) return;
                localizar(textoPesquisar, 0);
            }
        }
        private void posicaoAtualizar()
        {
            //INICIALIZA VARIÁVEIS
            int Linha = 0, Coluna = 0;

            //SÓ ATUALIZA SE TIVER CONTEÚDO
            if (_Caixa.Text.Length > 0)
            {
                //PEGA TEXTO ATÉ O INÍCIO DO ATUAL
                var texto = _Caixa.Text.Substring(0, _Caixa.SelectionStart);

                //RECUPERA OS REGISTROS E A COLUNA DO REGISTRO ATUAL
                var linhas = texto.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
                // Text with no line break still gives one element, so the line number is at least
                // 1 when there is any text. Empty text reports 0, 0.
                Linha = linhas.Length;
                Coluna = linhas[linhas.Length - 1].Length + 1;
            }

            //ATUALIZA A POSIÇÃO
            Posicao = "Linha: " + Linha + ", coluna: " + Coluna;
            PosicaoLC = new Tuple<int, int>(Linha, Coluna);
            // Subscribers receive this object and can read Posicao or PosicaoLC for the new caret
            // position.
            if (PosicaoAtualizou != null) PosicaoAtualizou(this, new EventArgs());
        }
    }
}
