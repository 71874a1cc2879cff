/*
 * Exercises Monitor against the SQL Server named by Servidores.ConexaoTexto while a separate
 * process started by Servidores.TsqlIniciar runs a batch. Each test finds that process's request
 * by its host process id. The tests cover the database and host lists, the running-request view
 * and its filters, statement offsets, cached statistics, SQL text, plan parameters and connection
 * failures.
 */
using SQLMonitor;
using System;
using System.Data;
using System.Linq;
using Monitor = SQLMonitor.Monitor;
using Thread = System.Threading.Thread;
using Xunit;

namespace Testes
{
    public class MonitorTestes
    {
        /// <summary>
        /// Each monitor starts filtered to the program TSQL, and tests change that filter only
        /// where they need other sessions.
        /// </summary>
        private static Monitor monitorCriar(Monitor.MonitoramentoTipo Tipo = Monitor.MonitoramentoTipo.Requisicao)
        {
            return new Monitor() { ConexaoTexto = Servidores.ConexaoTexto, Tipo = Tipo, Programa = "TSQL" };
        }

        /// <summary>
        /// Hands Monitorar to Servidores.Esperar with a predicate that picks the row whose
        /// host_process_id is the tsql process id, so the returned row belongs to that process's
        /// request.
        /// </summary>
        private static DataRow tsqlRequisicao(Monitor Monitor, Servidores.Tsql Tsql) =>
            Servidores.Esperar(Monitor.Monitorar, ite => (int)ite["host_process_id"] == Tsql.Processo.Id);

        [Fact]
        public void BancosEHostsListamASessaoDeFora()
        {
            using (var tsql = Servidores.TsqlIniciar("waitfor delay '00:00:02'"))
            {
                var monitor = monitorCriar();
                tsqlRequisicao(monitor, tsql);

                var bancos = monitor.Bancos().Rows.Cast<DataRow>().Select(ite => ite[0]).ToArray();
                Assert.Equal(DBNull.Value, bancos[0]);
                Assert.Contains("vendas", bancos);

                Assert.Contains(tsql.Processo.Id, monitor.Hosts(Monitor.HostCampo.Id).Rows.Cast<DataRow>().Select(ite => ite[0]));
                Assert.Contains("TSQL", monitor.Hosts(Monitor.HostCampo.Programa).Rows.Cast<DataRow>().Select(ite => ite[0]));
            }
        }

        [Fact]
        public void MonitorarListaARequisicaoDeFora()
        {
            using (var tsql = Servidores.TsqlIniciar("waitfor delay '00:00:02'"))
            {
                var monitor = monitorCriar();
                var primeira = tsqlRequisicao(monitor, tsql);
                // The pause lets total_elapsed_time grow between the two readings, and the
                // identity and handle columns staying equal show that both rows are one request.
                Thread.Sleep(200);
                var segunda = tsqlRequisicao(monitor, tsql);

                Assert.Equal("vendas", segunda["database_name"]);
                Assert.Equal("WAITFOR", segunda["command"]);
                Assert.Equal("suspended", segunda["status"]);
                Assert.True((int)segunda["total_elapsed_time"] > (int)primeira["total_elapsed_time"]);
                foreach (var coluna in new[] { "session_id", "request_id", "start_time", "sql_handle", "plan_handle" })
                    Assert.Equal(primeira[coluna], segunda[coluna]);
            }
        }
    
        [Fact]
        public void FiltrosExcluemARequisicaoQueNaoCombina()
        {
            using (var tsql = Servidores.TsqlIniciar("waitfor delay '00:00:02'"))
            {
                var monitor = monitorCriar();
                var linha = tsqlRequisicao(monitor, tsql);

                // The % in vend% lets it match vendas, and with the session and minimum time also
                // set, the request must still be listed.
                monitor.Banco = "vend%";
                monitor.SessaoId = (short)linha["session_id"];
                monitor.TempoMinimo = 1;
                Assert.NotEmpty(monitor.Monitorar().Rows);

                // Each filter is applied alone on a fresh monitor, so an empty result ties the
                // exclusion to that one filter.
                foreach (Action<Monitor> filtro in new Action<Monitor>[]
                {
                    m => m.Banco = "master",
                    m => m.Programa = "T_SQLX",
                    m => m.TempoMinimo = 60000,
                    m => m.SessaoId = (short)linha["session_id"] + 1000
                })
                {
                    var outro = monitorCriar();
                    filtro(outro);
                    Assert.Empty(outro.Monitorar().Rows);
                }
            }
        }

        [Fact]
        public void LoteDeDuasInstrucoesMoveOsDeslocamentos()
        {
            const string Lote = "waitfor delay '00:00:01'; waitfor delay '00:00:01.5'";
            using (var tsql = Servidores.TsqlIniciar(Lote))
            {
                var monitor = monitorCriar();
                var primeira = tsqlRequisicao(monitor, tsql);
                // Only the last statement of a batch has statement_end_offset -1, which singles
                // out the row for the second waitfor.
                var segunda = Servidores.Esperar(monitor.Monitorar, ite => (int)ite["host_process_id"] == tsql.Processo.Id && (int)ite["statement_end_offset"] == -1);

                // Offsets count bytes of UTF-16 text, two per character: the ; sits at character
                // 24, giving an end offset of 48, and the second waitfor starts at character 26,
                // giving 52.
                Assert.Equal(0, primeira["statement_start_offset"]);
                Assert.Equal(Lote.IndexOf(';') * 2, primeira["statement_end_offset"]);
                Assert.Equal(Lote.LastIndexOf("waitfor") * 2, segunda["statement_start_offset"]);
            }
        }

        [Fact]
        public void EstatisticaListaOCacheFiltradoPorBanco()
        {
            var monitor = monitorCriar();
            monitor.Bancos();
            using (var tsql = Servidores.TsqlIniciar("waitfor delay '00:00:00.1'"))
                tsql.Processo.WaitForExit();

            var estatistica = monitorCriar(Monitor.MonitoramentoTipo.Estatistica);
            var linhas = estatistica.Monitorar().Rows.Cast<DataRow>().ToArray();
            Assert.Contains(linhas, ite => (string)ite["database_name"] == "vendas" && (long)ite["execution_count"] >= 1);
            Assert.Contains(linhas, ite => (string)ite["database_name"] == "master" && (long)ite["total_rows"] > 0);

            estatistica.Banco = "vendas";
            Assert.All(estatistica.Monitorar().Rows.Cast<DataRow>(), ite => Assert.Equal("vendas", ite["database_name"]));
        }

        [Fact]
        public void SQLTextoComESemPrevia()
        {
            string lote = "waitfor delay '00:00:02'" + new string(' ', 300) + ";";
            using (var tsql = Servidores.TsqlIniciar(lote))
            {
                var monitor = monitorCriar();
                string handle = (string)tsqlRequisicao(monitor, tsql)["sql_handle"];

                string texto = monitor.SQLTextoObter(handle);
                Assert.StartsWith(lote, texto);
                // The batch is 24 + 300 + 1 = 325 characters, so the preview keeps the first 256
                // and appends "...", while an unknown handle gives null.
                Assert.Equal(texto.Substring(0, 256) + "...", monitor.SQLTextoObter(handle, true));
                Assert.Null(monitor.SQLTextoObter("0x00"));
            }
        }

        [Fact]
        public void PlanoParametrosDaConsultaDoMonitorESemParametros()
        {
            using (var tsql = Servidores.TsqlIniciar("waitfor delay '00:00:02'"))
            {
                var monitor = monitorCriar();
                var requisicao = tsqlRequisicao(monitor, tsql);
                monitor.Programa = null;
                // Clearing Programa lets the monitor's own query appear; its plan carries the
                // monitor's parameters, while the plain waitfor batch has none and yields null.
                var propria = monitor.Monitorar().Rows.Cast<DataRow>().First(ite => (string)ite["program_name"] != "TSQL");

                string parametros = monitor.PlanoExecucaoParametrosObter((string)propria["plan_handle"]);
                Assert.Contains("@banco = NULL, ", parametros);
                Assert.Contains("@programaIgnorar = N'", parametros);
                Assert.Null(monitor.PlanoExecucaoParametrosObter((string)requisicao["plan_handle"]));
            }
        }

        [Fact]
        public void ConexaoRecusadaEBancoDesconhecido()
        {
            var fechada = new Monitor() { ConexaoTexto = "Data source=127.0.0.1,1;connect timeout=2" };
            // A closed port with a two-second connect timeout fails the first call, and an unknown
            // initial catalog raises a SqlException whose message names that catalog.
            Assert.ThrowsAny<Exception>(() => fechada.Bancos());

            var banco = new Monitor() { ConexaoTexto = Servidores.ConexaoTexto + ";initial catalog=inexistente" };
            Assert.Contains("inexistente", Assert.Throws<System.Data.SqlClient.SqlException>(() => banco.Bancos()).Message);
        }
    }
}
