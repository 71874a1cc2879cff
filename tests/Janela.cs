/*
 * Drives frmPrincipal from the test thread. The constructor shows the form, Controle reaches its
 * private fields by reflection, and the static helpers click, send keys, pump messages and answer
 * modal dialogs. Conectar and Monitorar chain these helpers into the connect-then-monitor sequence
 * that UI tests repeat.
 */
using SQLMonitor;
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Testes
{
    /// <summary>
    /// The main window shown under Xvfb, with its private controls by name and the dialogs it
    /// opens answered by the test.
    /// </summary>
    public class Janela : IDisposable
    {
        public frmPrincipal Formulario;

        public Janela()
        {
            // The Windows Forms context is installed before the form exists, so continuations
            // captured on this thread are posted back to it and run whenever messages are pumped.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Formulario = new frmPrincipal();
            Formulario.Show();
            Application.DoEvents();
        }

        /// <summary>
        /// GetField returns null for an unknown name, which shows up here as a
        /// NullReferenceException.
        /// </summary>
        public T Controle<T>(string Nome) => (T)typeof(frmPrincipal).GetField(Nome, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Formulario);

        /// <summary>
        /// Runs the action while a timer answers the modal dialog it opens; returns the dialog's
        /// message, or its title when it has none.
        /// </summary>
        public static string Responder(Action Acao, Action<Form> Resposta)
        {
            string texto = null;
            var temporizador = new System.Windows.Forms.Timer() { Interval = 50 };
            // A modal dialog runs its own message loop, which keeps this timer ticking while Acao
            // is blocked; the timer stops at the first modal form it finds, so only one dialog is
            // answered.
            temporizador.Tick += (s, e) =>
            {
                var dialogo = Application.OpenForms.Cast<Form>().LastOrDefault(ite => ite.Modal);
                if (dialogo == null) return;
                temporizador.Stop();
                texto = (string)dialogo.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(dialogo) ?? dialogo.Text;
                Resposta(dialogo);
            };
            temporizador.Start();
            Acao();
            temporizador.Dispose();
            return texto;
        }

        public static Action<Form> Ok => dialogo => dialogo.DialogResult = DialogResult.OK;

        public static Action<Form> Digitar(string Texto) => dialogo =>
        {
            dialogo.Controls.OfType<TextBox>().First().Text = Texto;
            dialogo.Controls.OfType<Button>().First(ite => ite.Text == "OK").PerformClick();
        };

        public static void Esperar(Func<bool> Condicao, int Segundos = 10)
        {
            // Messages are pumped between checks that run 20 ms apart, and a TimeoutException
            // follows the first failed check made past the deadline.
            for (var limite = DateTime.Now.AddSeconds(Segundos); !Condicao(); Thread.Sleep(20))
            {
                if (DateTime.Now > limite) throw new TimeoutException("condition not met");
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Calls the protected OnKeyDown directly, so KeyDown handlers run without focus or real
        /// keyboard input.
        /// </summary>
        public static void Tecla(Control Controle, Keys Teclas) =>
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Controle, new object[] { new KeyEventArgs(Teclas) });

        public static void Clicar(DataGridView Grade, int Coluna, int Linha)
        {
            // The current cell is set first, so click handlers that read CurrentCell see the
            // clicked cell.
            Grade.CurrentCell = Grade.Rows[Linha].Cells[Coluna];
            typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Grade, new object[] { new DataGridViewCellEventArgs(Coluna, Linha) });
        }

        public string Conectar(string Texto)
        {
            Controle<ComboBox>("cboConexao").Text = Texto;
            return Responder(Controle<Button>("btnConectar").PerformClick, Ok);
        }

        /// <summary>
        /// Connects to the stand-in and starts monitoring of the given type, filtered by program and database.
        /// </summary>
        public void Monitorar(int Tipo, string Programa, string Banco = "")
        {
            Conectar(Servidores.ConexaoTexto);
            Controle<ComboBox>("cboTipo").SelectedIndex = Tipo;
            Controle<ComboBox>("cboBanco").Text = Banco;
            Controle<ComboBox>("cboPrograma").Text = Programa;
            Controle<Button>("btnMonitorar").PerformClick();
        }

        public void Dispose()
        {
            Formulario.Dispose();
            Application.DoEvents();
        }
    }
}
