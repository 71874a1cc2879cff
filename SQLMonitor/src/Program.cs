/*
 * Starts the application. Outside a debugger it first calls the installer/updater in the
 * Atualizacao namespace and exits without showing the main form when that call reports true.
 */
using Atualizacao;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SQLMonitor
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The install step is skipped when a debugger is attached.
            if (!System.Diagnostics.Debugger.IsAttached)
            {
                bool Atualizou = Program.Instalar();

                // A true result ends Main before frmPrincipal is created.
                if (Atualizou)
                    return;
            }

            Application.Run(new frmPrincipal());
        }


        public static bool Instalar()
        {
            string[] ArquivosIgnorar = new string[]
            {
                "*.dll"
            };

            var Atalhos = new List<Instalacao.Atalho>()
            {
                new Instalacao.Atalho()
            };

            // Passes the name "SQLMonitor", the "*.dll" pattern list, the package "sqlmonitor.zip"
            // and one default shortcut, and returns the call's result unchanged.
            bool Atualizou = Instalacao.Instalar(
                "SQLMonitor",
                ArquivosIgnorar,
                "sqlmonitor.zip",
                Atalhos,
                null,
                true,
                0);

            return Atualizou;
        }
    }
}
