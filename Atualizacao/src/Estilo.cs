/*
 * Applies a dark look to a Windows Forms control tree. TemaEscuroDefinir sets colors and fonts on
 * a control, adds handling for its type, and then calls itself on a snapshot of the control's
 * children. Many branches hook Paint events so that disabled text and borders are redrawn in the
 * palette colors. Text boxes get an inner margin through a Win32 message that is sent with a
 * RECT-shaped struct. A TabControl is wrapped in a new panel, and its native header is covered by
 * a row of buttons, one per page, which is rebuilt whenever pages are added or removed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Atualizacao
{
    /// <summary>
    /// Static holder of the palette and the theming routines. The static colors are read
    /// throughout. ControleFundoCor also serves as the marker that TemaEscuroAplicado tests,
    /// because TemaEscuroDefinir gives it to a Form.
    /// </summary>
    public class Estilo
    {
        // ESTILOS
        #region Estilos

        public static Color ControleFundoCor = Color.FromArgb(45, 45, 48);
        public static Color TextoCor = Color.FromArgb(241, 241, 241);
        /// <summary>
        /// Gray that the Paint handlers use to redraw the text of disabled check boxes, group
        /// boxes, buttons and labels.
        /// </summary>
        public static Color TextoDesativadoCor = Color.FromArgb(153, 153, 153);
        public static Color CaixaBordaCor = Color.FromArgb(67, 67, 70);
        public static Color CaixaFundoCor = Color.FromArgb(51, 51, 55);
        public static Color CaixaEscuraFundoCor = Color.FromArgb(30, 30, 30);
        public static Color BotaoBorda = Color.FromArgb(84, 84, 92);
        public static Color SelecionadoCor = Color.FromArgb(80, 80, 80);
        /// <summary>
        /// Back color of the header button for the selected tab page. The other page buttons get
        /// CaixaFundoCor.
        /// </summary>
        public static Color CabecalhoSelecionadoCor = Color.FromArgb(0, 122, 204);
        public static Color LinkCor = Color.FromArgb(138, 180, 248);
        public static Color LinkVisitadoCor = Color.FromArgb(59, 132, 235);
        public static Color ProgressoCor = Color.FromArgb(6, 176, 37);
        /// <summary>
        /// Given to labels whose designer ForeColor is one of two pale yellows. Pure yellow maps to
        /// TextoErroCor instead.
        /// </summary>
        public static Color TextoDestaqueCor = Color.FromArgb(118, 201, 149);
        public static Color TextoErroCor = Color.FromArgb(242, 139, 130);

        #endregion

        // MENSAGEM DE SISTEMA
        #region Mensagem de sistema

        private const int EM_SETRECT = 179;

        /// <summary>
        /// SendMessage bound with a by-ref rectangle. With EM_SETRECT it sets the formatting
        /// rectangle of an edit control, which caixaTextoMargemDefinir uses as an inner margin.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        private static extern int SendMessageRefRect(IntPtr hWnd, uint msg, int wParam, ref RetanguloObjeto rect);

        /// <summary>
        /// Four ints in left, top, right, bottom order, which is the layout of a Win32 RECT. The
        /// field order must stay as it is, because the struct is passed by reference to native
        /// code.
        /// </summary>
        private struct RetanguloObjeto
        {
            public readonly int Left;
            public readonly int Top;
            public readonly int Right;
            public readonly int Bottom;

            private RetanguloObjeto(int left, int top, int right, int bottom)
            {
                this.Left = left;
                this.Top = top;
                this.Right = right;
                this.Bottom = bottom;
            }

            /// <summary>
            /// Converts edges, not size. For example, Rectangle(3, 3, 194, 14) becomes Left 3, Top
            /// 3, Right 197, Bottom 17.
            /// </summary>
            public RetanguloObjeto(Rectangle r) : this(r.Left, r.Top, r.Right, r.Bottom) { }
        }

        #endregion

        // USER INTERFACE
        #region User interface

        public class barraDesenhista : ToolStripSystemRenderer
        {
            /// <summary>
            /// Empty override, so the system renderer draws no border line around the tool strip.
            /// </summary>
            protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e) { }
        }

        /// <summary>
        /// Shrinks the text area by the margin on each side, in client coordinates. For example, a
        /// 200x20 client area with Padding(3) gives the rectangle (3, 3, 194, 14). Reading
        /// Caixa.Handle creates the window handle if it doesn't exist yet. The message takes effect
        /// on multiline edit controls, which is why TemaEscuroDefinir turns plain single-line boxes
        /// multiline.
        /// </summary>
        private static void caixaTextoMargemDefinir(TextBox Caixa, Padding Margem)
        {
            var area = new Rectangle(Margem.Left, Margem.Top, Caixa.ClientSize.Width - Margem.Left - Margem.Right, Caixa.ClientSize.Height - Margem.Top - Margem.Bottom);
            var rect = new RetanguloObjeto(area);
            SendMessageRefRect(Caixa.Handle, EM_SETRECT, 0, ref rect);
        }

        /// <summary>
        /// Draws on the parent's Graphics, because Location is in the parent's coordinates. With
        /// Variacao 1, a control at (10, 10) sized 100x21 gives the rectangle (9, 9, 101, 22).
        /// DrawRectangle then covers x 9 to 110 and y 9 to 31, just outside the control.
        /// </summary>
        private static void bordaDesenhar(Graphics Grafico, Control Caixa, Color Cor, int Variacao = 1)
        {
            using (var caneta = new Pen(Cor))
            {
                var area = new Rectangle(Caixa.Location.X - Variacao, Caixa.Location.Y - Variacao, Caixa.Width + Variacao, Caixa.Height + Variacao);
                Grafico.DrawRectangle(caneta, area);
            }
        }

        /// <summary>
        /// Redraws the control's text over its normal rendering in TextoDesativadoCor. The drawing
        /// area is moved right and down by the offsets and shrunk by the same amounts. Callers pass
        /// 16 for check boxes and 6 for group boxes.
        /// </summary>
        private static void textoEscrever(Graphics Grafico, Control Controle, int CompensacaoX = 0, int CompensacaoY = 0)
        {
            var tela = new Rectangle(Controle.ClientRectangle.X + CompensacaoX, Controle.ClientRectangle.Y + CompensacaoY, Controle.ClientRectangle.Width - CompensacaoX, Controle.ClientRectangle.Height - CompensacaoY);
            TextRenderer.DrawText(Grafico, Controle.Text, Controle.Font, tela, TextoDesativadoCor, TextFormatFlags.Default);
        }

        /// <summary>
        /// Picks an icon by the item's Name, with the toolbar name and the menu name sharing each
        /// icon. Items with other names keep their image. Menu items are walked recursively, so
        /// nested drop-down entries get icons too.
        /// </summary>
        private static void barraMenuItemTemaDefinir(ToolStripItem item)
        {
            if (item.Name == "btnSalvar" || item.Name == "mnuSalvar") item.Image = Properties.Resources.Save_16x;
            else if (item.Name == "btnAbrir" || item.Name == "mnuAbrir") item.Image = Properties.Resources.OpenFolder_16x;
            else if (item.Name == "btnNovo" || item.Name == "mnuNovo") item.Image = Properties.Resources.AddTextFile_16x;
            else if (item.Name == "btnExecutar" || item.Name == "mnuExecutar" || item.Name == "btnVisualizar" || item.Name == "mnuVisualizar") item.Image = Properties.Resources.Run_16x;
            else if (item.Name == "btnSair" || item.Name == "mnuSair") item.Image = Properties.Resources.Close_16x;

            if (item is ToolStripMenuItem)
            {
                var menu = item as ToolStripMenuItem;
                var itens = menu.DropDownItems;
                foreach (ToolStripItem sub in itens) barraMenuItemTemaDefinir(sub);
            }
        }

        /// <summary>
        /// True only when the form's BackColor is exactly ControleFundoCor.
        /// </summary>
        public static bool TemaEscuroAplicado(Form Formulario)
        {
            return Formulario.BackColor == ControleFundoCor;
        }

        /// <summary>
        /// Themes the control and then its whole subtree. ControlesEstender turns on the
        /// GradeExtensao and CaixaExtensao wrappers for grids and text boxes.
        /// ControlesExtensaoIgnorar lists control names that skip those wrappers, and null means
        /// none are skipped. Both arguments are passed down to every recursive call, including the
        /// calls for the generated tab buttons.
        /// </summary>
        public static void TemaEscuroDefinir(Control Controle, bool ControlesEstender = true, string[] ControlesExtensaoIgnorar = null)
        {
            Util.ControleBufferDuploDefinir(Controle);

            if (!(Controle is System.Windows.Forms.Label) && !(Controle is System.Windows.Forms.LinkLabel) && !(Controle is System.Windows.Forms.PictureBox))
                Controle.BackColor = ControleFundoCor;

            // Labels, link labels included since LinkLabel derives from Label, are skipped here.
            // Plain Labels get their ForeColor from the Label branch, which maps the designer
            // color.
            if (!(Controle is System.Windows.Forms.PictureBox) && !(Controle is System.Windows.Forms.Label))
                Controle.ForeColor = TextoCor;

            // Fonts of exactly 8 points are bumped to 8.25, keeping family and style. Other sizes
            // are left alone.
            if (Controle.Font.Size == 8) Controle.Font = new Font(Controle.Font.FontFamily, 8.25F, Controle.Font.Style);

            // Only one branch below runs. LinkLabel is tested before Label, so link labels get
            // link colors but not the Label color mapping.
            if (Controle is TreeView)
            {
                Controle.BackColor = CaixaEscuraFundoCor;
            }
            else if (Controle is LinkLabel)
            {
                var link = Controle as LinkLabel;
                link.VisitedLinkColor = LinkVisitadoCor;
                link.LinkColor = LinkCor;
                link.ActiveLinkColor = LinkVisitadoCor;
            }
            else if (Controle is ToolStrip)
            {
                var barra = Controle as ToolStrip;
                barra.Renderer = new barraDesenhista();

                // Only top-level items are passed in here. Drop-down children are handled by the
                // recursion in barraMenuItemTemaDefinir.
                foreach (ToolStripItem item in barra.Items)
                {
                    barraMenuItemTemaDefinir(item);
                }
            }
            else if (Controle is TabControl)
            {
                // When true, the filler panels are painted red and blue so their positions can be
                // seen. With false they match ControleFundoCor.
                var depuracao = false;
                var tab = Controle as TabControl;

                // The new panel copies the tab's location, size, anchor, dock and parent. Buttons
                // and filler panels added to this panel can then sit over the tab's edges and
                // header.
                var container = new Panel() { BackColor = Color.Purple, Location = tab.Location, Size = tab.Size, Parent = tab.Parent, Anchor = tab.Anchor, Dock = tab.Dock };
                Util.ControleBufferDuploDefinir(container);
                // Tracks the controls created for this tab. Rebuilds remove the header controls
                // they dispose from it.
                var controlesLista = new List<Control>();
                controlesLista.Add(container);

                // The tab keeps its size but now starts at the panel's top-left corner, so
                // tab.Location below is (0, 0) and positions derived from it are panel
                // coordinates.
                tab.Left = 0;
                tab.Top = 0;
                tab.Parent = container;

                // Keeps the wrapping panel's visibility in step with the tab's.
                tab.VisibleChanged += (a, b) =>
                {
                    container.Visible = true;
                    container.Visible = tab.Visible;
                };

                var truques = new Action(() =>
                {
                    // Height of the native header area to leave uncovered by the side strips,
                    // chosen from Util.DpiEscalaObter(100). Results of 100, 125 and 150 give 20,
                    // 24 and 28, and any other result gives 30.
                    var cabecalhoAjuste = 20;
                    switch (Util.DpiEscalaObter(100))
                    {
                        case 100:
                            cabecalhoAjuste = 20;
                            break;
                        case 125:
                            cabecalhoAjuste = 24;
                            break;
                        case 150:
                            cabecalhoAjuste = 28;
                            break;
                        default:
                            cabecalhoAjuste = 30;
                            break;
                    }

                    var corEsquerda = depuracao ? Color.Red : ControleFundoCor;

                    // Three 4-pixel strips in ControleFundoCor cover the tab's left, right and
                    // bottom edges below the header. Anchoring keeps them on those edges as the
                    // panel resizes. For example, with a 300-pixel-high tab and a result of 125,
                    // the side strips start at y 24 and are 276 tall.
                    var abaExtensaoEsquerda = new Panel() { BackColor = corEsquerda };
                    abaExtensaoEsquerda.Location = new Point(tab.Location.X, tab.Location.Y + cabecalhoAjuste);
                    abaExtensaoEsquerda.Size = new Size(4, tab.Height - cabecalhoAjuste);
                    abaExtensaoEsquerda.Parent = container;
                    abaExtensaoEsquerda.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
                    abaExtensaoEsquerda.BringToFront();
                    controlesLista.Add(abaExtensaoEsquerda);

                    var corDireita = depuracao ? Color.Red : ControleFundoCor;
                    var abaExtensaoDireita = new Panel() { BackColor = corDireita };
                    abaExtensaoDireita.Location = new Point(tab.Location.X + tab.Width - 4, tab.Location.Y + cabecalhoAjuste);
                    abaExtensaoDireita.Size = new Size(4, tab.Height - cabecalhoAjuste);
                    abaExtensaoDireita.Parent = container;
                    abaExtensaoDireita.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
                    abaExtensaoDireita.BringToFront();
                    controlesLista.Add(abaExtensaoDireita);

                    var corBaixo = depuracao ? Color.Red : ControleFundoCor;
                    var abaExtensaoBaixo = new Panel() { BackColor = corBaixo };
                    abaExtensaoBaixo.Location = new Point(tab.Location.X, tab.Location.Y + tab.Size.Height - 4);
                    abaExtensaoBaixo.Size = new Size(tab.Width, 4);
                    abaExtensaoBaixo.Parent = container;
                    abaExtensaoBaixo.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                    abaExtensaoBaixo.BringToFront();
                    controlesLista.Add(abaExtensaoBaixo);
                });
                // The strips are built once here; header rebuilds don't recreate them.
                truques();

                // The scroll buttons are raised by this amount, since their Top is set to its
                // negative.
                var bordasAjuste = Util.DpiEscalaObter(4);
                // Colors each page's header button by comparing the button stored in the page's
                // Tag with the selected page's button. This reads the Tag links that
                // tabCabecalhoCriar sets on every page.
                var abaSelecionadaDestacar = new Action(() =>
                {
                    var abaSelecionada = tab.SelectedTab;
                    foreach (TabPage pagina in tab.TabPages)
                    {
                        var botaoAba = pagina.Tag as Button;
                        if (pagina.Tag == abaSelecionada.Tag) botaoAba.BackColor = CabecalhoSelecionadoCor;
                        else botaoAba.BackColor = Estilo.CaixaFundoCor;
                    }
                });
                // Holds the Resize handler added by the last rebuild, so the next rebuild can take
                // it off.
                EventHandler redimensionarAnterior = null;
                // Rebuilds the header. It disposes this tab's filler panel and page buttons, those
                // of pages already removed from the tab included, then lays out one button per
                // page, a filler panel and, when the pages overflow, the scroll buttons.
                var tabCabecalhoCriar = new Action(() =>
                {
                    // The header filler is recognised by its Tag being this tab.
                    var pnlExistente = container.Controls.OfType<Panel>().FirstOrDefault(ite => ite.Tag == tab);
                    if (pnlExistente != null)
                    {
                        container.Controls.Remove(pnlExistente);
                        controlesLista.Remove(pnlExistente);
                        pnlExistente.Dispose();
                    }

                    // The collection is queried anew on each pass because removal changes it.
                    // Scroll buttons, whose Tag is null, are kept.
                    while (container.Controls.OfType<Button>().FirstOrDefault(ite => ite.Tag is TabPage) != null)
                    {
                        var bt = container.Controls.OfType<Button>().First(ite => ite.Tag is TabPage);
                        container.Controls.Remove(bt);
                        controlesLista.Remove(bt);
                        bt.Dispose();
                    }

                    var x = tab.Location.X;
                    var itemAltura = Util.DpiEscalaObter(23);
                    foreach (TabPage pagina in tab.TabPages)
                    {
                        var largura = TextRenderer.MeasureText(pagina.Text, pagina.Font).Width + 10;
                        var abaBotao = new Button()
                        {
                            Text = pagina.Text,
                            TextAlign = ContentAlignment.TopCenter,
                            Location = new Point(x, tab.Location.Y),
                            Size = new Size(largura, itemAltura),
                            Parent = container,
                            Tag = pagina
                        };

                        abaBotao.BringToFront();
                        controlesLista.Add(abaBotao);

                        // The page stores its button in Tag, overwriting any earlier Tag, and the
                        // button stores the page. The highlight and click handlers follow these
                        // two links.
                        pagina.Tag = abaBotao;

                        // The new button goes through the Button branch and gets the flat dark
                        // style.
                        TemaEscuroDefinir(abaBotao, ControlesEstender, ControlesExtensaoIgnorar);

                        abaBotao.Click += (sender, e) =>
                        {
                            // Selects the page through its parent at click time.
                            var pg = (TabPage)abaBotao.Tag;
                            (pg.Parent as TabControl).SelectedTab = pg;
                        };

                        // Neighbouring buttons overlap by one pixel: a 70-pixel button at x 0 is
                        // followed by the next at x 69. The increment after the loop then puts x
                        // exactly at the last button's right edge.
                        x += largura - 1;
                    }
                    x++;

                    // Fills the rest of the header row with ControleFundoCor so the native tabs
                    // don't show. Its width is the primary screen's width. Its Tag marks it for
                    // removal on the next rebuild.
                    var tabCabecalho = new Panel()
                    {
                        BackColor = depuracao ? Color.Blue : ControleFundoCor,
                        Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                        Location = new Point(x, tab.Location.Y),
                        Size = new Size(Screen.PrimaryScreen.Bounds.Width, itemAltura),
                        Parent = container,
                        Tag = tab
                    };
                    tabCabecalho.BringToFront();
                    controlesLista.Add(tabCabecalho);

                    // Creates or raises one scroll button. An existing button with that text is
                    // only brought to front. Otherwise no button is made while x, the end of the
                    // page buttons, is less than the panel width, which means all pages fit. A new
                    // button is 20 wide, placed compensacao pixels in from the tab's right edge,
                    // and anchored there.
                    var botaoAnteriorPosteriorCriar = new Action<int, string>((compensacao, texto) =>
                    {
                        var tabMais = container.Controls.OfType<Button>().FirstOrDefault(ite => ite.Text == texto);
                        if (tabMais != null) tabMais.BringToFront();
                        else
                        {
                            if (x < container.Width) return;
                            var tabMenu = new Button();
                            tabMenu.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                            tabMenu.Text = texto;
                            tabMenu.Size = new Size(20, itemAltura);
                            tabMenu.Parent = container;
                            tabMenu.Top = -bordasAjuste;
                            tabMenu.Left = tab.Width - compensacao;
                            tabMenu.BringToFront();
                            controlesLista.Add(tabMenu);

                            TemaEscuroDefinir(tabMenu, ControlesEstender, ControlesExtensaoIgnorar);

                            tabMenu.Click += (sender, e) =>
                            {
                                var bt = (Button)sender;
                                // Collects the page buttons, the only buttons with a Tag, ordered
                                // left to right. "-" shifts them 100 pixels right and stops once
                                // the first one is at x 0 or beyond. "+" shifts them 100 pixels
                                // left and stops once the filler's left edge lies inside the tab.
                                // For example, a first button at -200 needs two "-" clicks to
                                // reach 0, and further clicks do nothing.
                                var botoes = container.Controls.OfType<Button>().Where(ite => ite.Tag != null).OrderBy(ite => ite.Left).ToArray();
                                if (bt.Text == "-" && botoes[0].Left >= 0) return;
                                else if (bt.Text == "+" && tabCabecalho.Left < tab.Width) return;

                                var compensacaoNova = texto == "-" ? 100 : -100;
                                foreach (Button item in botoes)
                                    item.Left += compensacaoNova;
                                // The filler moves with the buttons, so it stays right after the
                                // last one.
                                tabCabecalho.Left += compensacaoNova;
                            };
                        }
                    });

                    // "-" ends up left of "+", at 40 and 20 pixels in from the right edge.
                    var botoesAnteriorPosteriorCriar = new Action(() =>
                    {
                        botaoAnteriorPosteriorCriar(40, "-");
                        botaoAnteriorPosteriorCriar(20, "+");
                    });
                    botoesAnteriorPosteriorCriar();

                    // On resize, a header that didn't overflow before can gain its scroll buttons.
                    // Existing ones are only raised.
                    var redimensionarEvento = new EventHandler((sender, e) =>
                    {
                        botoesAnteriorPosteriorCriar();
                    });
                    // The handler of the previous rebuild is the one taken off, so only the newest
                    // header's handler stays.
                    container.Resize -= redimensionarAnterior;
                    container.Resize += redimensionarEvento;
                    redimensionarAnterior = redimensionarEvento;

                    abaSelecionadaDestacar();
                });

                // A page added later is themed, and the header is rebuilt to include it.
                ControlEventHandler tabAditar = (sender, e) =>
                {
                    var aba = (TabPage)e.Control;
                    TemaEscuroDefinir(aba, ControlesEstender, ControlesExtensaoIgnorar);

                    tabCabecalhoCriar();
                };
                tab.ControlAdded -= tabAditar;
                tab.ControlAdded += tabAditar;

                ControlEventHandler tabApagar = (sender, e) =>
                {
                    // The rebuild after a removal is run through Util.AssincronoConclusaoExecutar
                    // with 100, instead of inside the event.
                    Util.AssincronoConclusaoExecutar(() =>
                    {
                        tabCabecalhoCriar();
                    }, 100);
                };
                tab.ControlRemoved -= tabApagar;
                tab.ControlRemoved += tabApagar;

                EventHandler tabMudou = (sender, e) =>
                {
                    abaSelecionadaDestacar();
                };
                tab.SelectedIndexChanged -= tabMudou;
                tab.SelectedIndexChanged += tabMudou;

                // Builds the header for the pages present at theming time.
                tabCabecalhoCriar();
            }
            else if (Controle is CheckBox)
            {
                // Only when the box is disabled and visible is the text drawn again in the
                // disabled gray, 16 pixels right and 1 down.
                Controle.Paint += new PaintEventHandler(delegate (object sender, PaintEventArgs e)
                {
                    if (!Controle.Enabled && Controle.Visible)
                    {
                        textoEscrever(e.Graphics, Controle, 16, 1);
                    }
                });
            }
            else if (Controle is DataGridView)
            {
                var grade = (Controle as DataGridView);

                // Wraps the grid unless extension is off or the grid's Name is in the ignore list.
                // With a null list, every grid is wrapped.
                if (ControlesEstender && (ControlesExtensaoIgnorar == null || ControlesExtensaoIgnorar != null && !ControlesExtensaoIgnorar.Contains(grade.Name)))
                    new GradeExtensao(grade);

                grade.BackgroundColor = ControleFundoCor;

                grade.BorderStyle = BorderStyle.None;
                grade.GridColor = CaixaBordaCor;
                // Header visual styles must be off for the header cell style colors below to take
                // effect.
                grade.EnableHeadersVisualStyles = false;

                grade.RowHeadersDefaultCellStyle.BackColor = ControleFundoCor;
                grade.RowHeadersDefaultCellStyle.ForeColor = TextoCor;
                grade.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
                grade.RowHeadersDefaultCellStyle.SelectionBackColor = SelecionadoCor;

                grade.ColumnHeadersDefaultCellStyle.BackColor = ControleFundoCor;
                grade.ColumnHeadersDefaultCellStyle.ForeColor = TextoCor;
                grade.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
                grade.ColumnHeadersDefaultCellStyle.SelectionBackColor = ControleFundoCor;

                grade.DefaultCellStyle.BackColor = CaixaEscuraFundoCor;
                grade.DefaultCellStyle.ForeColor = TextoCor;
                grade.DefaultCellStyle.SelectionBackColor = SelecionadoCor;

                // Link columns, including ones created by binding, get link colors after each
                // bind. Columns already in LinkCor are skipped.
                grade.DataBindingComplete +=
                  (object sender, DataGridViewBindingCompleteEventArgs e) =>
                {
                    foreach (var coluna in grade.Columns.OfType<DataGridViewLinkColumn>())
                    {
                        if (coluna.LinkColor == LinkCor) continue;
                        coluna.LinkColor = LinkCor;
                        coluna.ActiveLinkColor = LinkVisitadoCor;
                        coluna.VisitedLinkColor = LinkVisitadoCor;
                    }
                };
            }
            else if (Controle is GroupBox)
            {
                var grupo = Controle as GroupBox;
                grupo.FlatStyle = FlatStyle.Flat;

                grupo.Paint += new PaintEventHandler(delegate (object sender, PaintEventArgs e)
                {
                    if (!grupo.Enabled && grupo.Visible)
                    {
                        textoEscrever(e.Graphics, Controle, 6, 0);
                    }
                });
            }
            else if (Controle is Button)
            {
                var botao = Controle as Button;
                botao.BackColor = CaixaFundoCor;
                botao.FlatStyle = FlatStyle.Flat;
                botao.FlatAppearance.BorderColor = BotaoBorda;

                // Disabled buttons get their text redrawn centered in gray. Every '&' is removed,
                // so mnemonic markers aren't printed.
                botao.Paint += new PaintEventHandler(delegate (object sender, PaintEventArgs e)
                {
                    if (!botao.Enabled && botao.Visible)
                    {
                        var desenhista = new SolidBrush(TextoDesativadoCor);
                        var formato = new StringFormat();
                        formato.Alignment = StringAlignment.Center;
                        formato.LineAlignment = StringAlignment.Center;
                        e.Graphics.DrawString(botao.Text.Replace("&", ""), botao.Font, desenhista, botao.ClientRectangle, formato);
                        desenhista.Dispose();
                        formato.Dispose();
                    }
                });
            }
            else if (Controle is Label)
            {
                var rotulo = Controle as Label;

                // Designer colors act as markers: Yellow maps to TextoErroCor, the two pale
                // yellows map to TextoDestaqueCor, and anything else maps to TextoCor.
                if (Controle.ForeColor == Color.Yellow) Controle.ForeColor = TextoErroCor;
                else if (Controle.ForeColor == Color.FromArgb(255, 255, 192) || Controle.ForeColor == Color.FromArgb(255, 255, 128)) Controle.ForeColor = TextoDestaqueCor;
                else Controle.ForeColor = TextoCor;

                rotulo.Paint += new PaintEventHandler(delegate (object sender, PaintEventArgs e)
                {
                    if (!rotulo.Enabled && rotulo.Visible)
                        TextRenderer.DrawText(e.Graphics, rotulo.Text, rotulo.Font, rotulo.ClientRectangle, TextoDesativadoCor, TextFormatFlags.Default);
                });
            }
            else if (Controle is ComboBox)
            {
                var combo = Controle as ComboBox;

                combo.BackColor = CaixaFundoCor;
                combo.FlatStyle = FlatStyle.Popup;

                // The border is painted in the parent's Paint because bordaDesenhar works in the
                // parent's coordinates. The combo must already have a parent when it is themed.
                var pai = combo.Parent;

                pai.Paint += new PaintEventHandler(delegate (object sender, PaintEventArgs e)
                {
                    if (!combo.Visible) return;
                    bordaDesenhar(e.Graphics, combo, CaixaBordaCor);
                });
            }
            else if (Controle is ListBox)
            {
                Controle.BackColor = CaixaEscuraFundoCor;
            }
            else if (Controle is TextBox)
            {
                var caixa = Controle as TextBox;

                // Same wrapping rule as for grids.
                if (ControlesEstender && (ControlesExtensaoIgnorar == null || ControlesExtensaoIgnorar != null && !ControlesExtensaoIgnorar.Contains(caixa.Name)))
                    new CaixaExtensao(caixa);

                caixa.MinimumSize = caixa.Size;
                caixa.BorderStyle = BorderStyle.None;
                caixa.BackColor = CaixaEscuraFundoCor;

                // Consolas or multiline boxes keep the darker background, and others use
                // CaixaFundoCor. Consolas boxes also get tab stops of 4 spaces.
                if (caixa.Font.Name == "Consolas" || caixa.Multiline)
                {
                    caixa.BackColor = CaixaEscuraFundoCor;
                    if (caixa.Font.Name == "Consolas") Extensao.TabulacaoEspacoDefinir(caixa, 4);
                }
                else caixa.BackColor = CaixaFundoCor;

                // Single-line boxes without a password char become multiline so the EM_SETRECT
                // margin applies. Enter is suppressed, so no line break can be typed. Password
                // boxes stay single-line.
                if (!caixa.Multiline && caixa.PasswordChar == 0)
                {
                    caixa.Multiline = true;
                    caixa.KeyDown += (sender, e) =>
                    {
                        if (e.KeyCode == Keys.Return) e.SuppressKeyPress = true;
                    };
                }

                var pai = caixa.Parent;

                // On every parent repaint, the border is drawn around the box and the 3-pixel
                // inner margin is set again.
                pai.Paint += new PaintEventHandler(delegate (object sender, PaintEventArgs e)
                {
                    if (!caixa.Visible) return;

                    bordaDesenhar(e.Graphics, caixa, CaixaBordaCor);
                    caixaTextoMargemDefinir(caixa, new Padding(3));
                });
            }

            // The children are copied to an array first because the TabControl branch moves a tab
            // into a new panel, which changes the parent's control collection while the loop runs.
            // That new panel isn't in the copy, so this loop doesn't theme it.
            var cs = Controle.Controls.OfType<Control>().ToArray();
            foreach (Control controle in cs) TemaEscuroDefinir(controle, ControlesEstender, ControlesExtensaoIgnorar);
        }

        #endregion
    }
}
