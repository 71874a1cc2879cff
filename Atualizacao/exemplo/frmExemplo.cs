/*
 * Shows a demo window for the Atualizacao library, built entirely in code by the constructor: a
 * toolbar, a Dados tab with a text box, a list and a grid bound to a small DataTable, and a
 * Captura tab. Estilo.TemaEscuroDefinir is applied last, to the finished form. The Capturar button
 * runs capturar, which takes two screen captures in a row through Desenho and shows the second
 * fitted to the picture box. It then writes to the label whether the screen changed, how alike the
 * two captures are and the size of an image rebuilt through Base64 PNG.
 */
using Atualizacao;
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Exemplo
{
    /// <summary>
    /// Exemplo da biblioteca Atualizacao: tema escuro e captura de tela
    /// </summary>
    public class frmExemplo : Form
    {
        private PictureBox picCaptura = new PictureBox() { Location = new Point(8, 8), Size = new Size(320, 200), SizeMode = PictureBoxSizeMode.CenterImage };
        private Label lblCaptura = new Label() { Location = new Point(8, 250), Size = new Size(560, 40) };

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new frmExemplo());
        }

        public frmExemplo()
        {
            this.Text = Util.TituloVersaoObter();
            this.ClientSize = new Size(600, 400);

            var barra = new ToolStrip();
            barra.Items.Add(new ToolStripButton("Salvar") { Name = "btnSalvar" });
            var btnSair = new ToolStripButton("Sair") { Name = "btnSair" };
            btnSair.Click += (sender, e) => this.Close();
            barra.Items.Add(btnSair);

            var tabela = new DataTable();
            tabela.Columns.Add("Nome");
            tabela.Columns.Add("Valor", typeof(int));
            tabela.Rows.Add("Um", 1);
            tabela.Rows.Add("Dois", 2);

            var abas = new TabControl() { Location = new Point(8, 32), Size = new Size(584, 360) };
            var abaDados = new TabPage("Dados");
            var abaCaptura = new TabPage("Captura");
            abas.TabPages.Add(abaDados);
            abas.TabPages.Add(abaCaptura);

            abaDados.Controls.Add(new TextBox() { Location = new Point(8, 8), Size = new Size(200, 20), Text = "Texto" });
            abaDados.Controls.Add(new ListBox() { Location = new Point(8, 40), Size = new Size(200, 80), DataSource = new[] { "Item 1", "Item 2" } });
            abaDados.Controls.Add(new DataGridView() { Location = new Point(220, 8), Size = new Size(340, 200), DataSource = tabela });

            var btnCapturar = new Button() { Text = "Capturar", Location = new Point(8, 216), Size = new Size(100, 26) };
            btnCapturar.Click += (sender, e) => this.capturar();
            abaCaptura.Controls.AddRange(new Control[] { picCaptura, btnCapturar, lblCaptura });

            this.Controls.Add(abas);
            // A ToolStrip docks to the top by default, and the tabs start at y 32, so they sit
            // just below it.
            this.Controls.Add(barra);

            Estilo.TemaEscuroDefinir(this);
        }

        private void capturar()
        {
            // The two captures are taken back to back, and the label reports the screen as
            // unchanged when the second call returns true.
            Image captura1 = null, captura2 = null;
            Desenho.TelaCapturar(ref captura1, true, true);
            bool semMudanca = Desenho.TelaCapturar(ref captura2, true, true);

            picCaptura.Image = Desenho.ImagemTamanhoMaximoEnquadrar(captura2, picCaptura.Width, picCaptura.Height);

            // Both captures are cast to Bitmap, so an Image of another type throws
            // InvalidCastException here. The result is shown with two decimals as a percentage.
            double igualdade = Desenho.ImagensIgualdade((Bitmap)captura1, (Bitmap)captura2, 100, 4);
            // The second capture is encoded as Base64 PNG, decoded and rebuilt as an image, and
            // only its width and height reach the label.
            var copia = Desenho.BytesParaImagem(Desenho.Base64PngParaBytes(Desenho.ImagemParaBase64Png(captura2)));

            lblCaptura.Text = (semMudanca ? "A tela não mudou" : "A tela mudou") +
                              $"; igualdade: {igualdade:0.00}%; cópia pela Base64: {copia.Width}x{copia.Height}";
        }
    }
}
