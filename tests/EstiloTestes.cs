/*
 * Checks that Estilo's dark theme gives a tab control one header button per page and keeps those
 * buttons in step with added and removed pages. It also checks that the theme gives toolbar and
 * menu items images chosen by each item's Name.
 */
using Atualizacao;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Testes
{
    public class EstiloTestes
    {
        [Fact]
        public void AbasGanhamUmBotaoPorPagina()
        {
            using (var formulario = new Form())
            {
                var abas = new TabControl();
                abas.TabPages.Add(new TabPage("Um"));
                abas.TabPages.Add(new TabPage("Dois"));
                formulario.Controls.Add(abas);
                Estilo.TemaEscuroDefinir(formulario);
                formulario.Show();

                var container = abas.Parent;
                // Only buttons tagged with their TabPage count as header buttons, so any other
                // buttons in the same container are left out.
                Button[] botoes() => container.Controls.OfType<Button>().Where(ite => ite.Tag is TabPage).ToArray();
                Assert.Equal(2, botoes().Length);

                botoes().First(ite => ite.Text == "Dois").PerformClick();
                Assert.Equal("Dois", abas.SelectedTab.Text);

                abas.TabPages.Add(new TabPage("Três"));
                // Ordering by Left checks that the new page's button is placed after the existing
                // ones, in page order.
                Assert.Equal(new[] { "Um", "Dois", "Três" }, botoes().OrderBy(ite => ite.Left).Select(ite => ite.Text));

                // The header is rebuilt a moment after a page is removed, and the removed page's button goes too.
                abas.TabPages.RemoveAt(0);
                Janela.Esperar(() => botoes().Length == 2);
                Assert.Equal(new[] { "Dois", "Três" }, botoes().OrderBy(ite => ite.Left).Select(ite => ite.Text));
            }
        }

        [Fact]
        public void BarraRecebeImagensPeloNome()
        {
            var barra = new ToolStrip();
            var menu = new ToolStripMenuItem("Arquivo");
            menu.DropDownItems.Add(new ToolStripMenuItem("Abrir") { Name = "mnuAbrir" });
            barra.Items.AddRange(new ToolStripItem[] { new ToolStripButton("Salvar") { Name = "btnSalvar" }, new ToolStripButton("Outro") { Name = "btnOutro" }, menu });

            // Only items whose Name has an image receive one: btnSalvar and the nested mnuAbrir
            // do, while btnOutro stays without, so drop-down items are reached as well.
            Estilo.TemaEscuroDefinir(barra);

            Assert.NotNull(barra.Items[0].Image);
            Assert.Null(barra.Items[1].Image);
            Assert.NotNull(menu.DropDownItems[0].Image);
        }
    }
}
