using SqlServer;
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using Xunit;

namespace Testes
{
    /// <summary>
    /// The SqlServer stand-in, started once in this process on a free port, and tsql as the outside
    /// client that gives the monitor something to watch.
    /// </summary>
    public static class Servidores
    {
        private static readonly Lazy<Servidor> _servidor = new Lazy<Servidor>(() =>
        {
            var servidor = new Servidor(0, new[] { "vendas" });
            servidor.Iniciar();
            return servidor;
        });

        public static string ConexaoTexto => "Data source=127.0.0.1," + _servidor.Value.Porta;

        /// <summary>
        /// tsql running one batch in the database vendas; ended, if still running, when disposed.
        /// </summary>
        public class Tsql : IDisposable
        {
            public Process Processo;
            public void Dispose()
            {
                if (!Processo.HasExited) Processo.Kill();
                Processo.WaitForExit();
            }
        }

        public static Tsql TsqlIniciar(string Lote)
        {
            var info = new ProcessStartInfo("tsql", $"-H 127.0.0.1 -p {_servidor.Value.Porta} -U cliente -P senha -D vendas")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            var tsql = Process.Start(info);
            tsql.StandardInput.Write(Lote + "\ngo\nexit\n");
            tsql.StandardInput.Close();
            return new Tsql() { Processo = tsql };
        }

        /// <summary>
        /// Reads until a row passes the condition, for at most five seconds.
        /// </summary>
        public static DataRow Esperar(Func<DataTable> Ler, Func<DataRow, bool> Condicao)
        {
            DataRow linha = null;
            Janela.Esperar(() => (linha = Ler().Rows.Cast<DataRow>().FirstOrDefault(Condicao)) != null, 5);
            return linha;
        }
    }
}
