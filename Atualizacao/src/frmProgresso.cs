/*
 * Download progress window. It themes itself dark when constructed, puts the product name in its
 * title on load, and exposes its label and progress bar for other code to update.
 */
using System;
using System.Windows.Forms;

namespace Atualizacao
{
    public partial class frmProgresso : Form
    {
        const int CP_NOCLOSE_BUTTON = 512;
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                // Adds the no-close class style, which disables the title-bar close button.
                createParams.ClassStyle = createParams.ClassStyle | CP_NOCLOSE_BUTTON;
                return createParams;
            }
        }

        public frmProgresso()
        {
            InitializeComponent();
            Estilo.TemaEscuroDefinir(this);
        }

        private void Download_Load(object sender, EventArgs e)
        {
            this.Text = "Download: " + Application.ProductName;
        }
        public Label Mensagem { get { return DownloadLbl; } }
        public ProgressBar Progresso { get { return DownloadPrb; } }
    }
}
