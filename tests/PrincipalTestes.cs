using Atualizacao;
using SQLMonitor;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Testes
{
    public class PrincipalTestes
    {
        [Fact]
        public void JanelaPrincipalAbreComTemaETitulo()
        {
            using (var formulario = new frmPrincipal())
            {
                formulario.Show();
                Application.DoEvents();

                Assert.Equal(Estilo.ControleFundoCor, formulario.BackColor);
                Assert.Equal(Util.TituloVersaoObter(), formulario.Text);
            }
        }
    }
}
