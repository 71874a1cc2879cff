/*
 * Tests the main monitor window end to end through Janela, finding its controls by name and
 * checking grids, labels, panels and dialogs. Tsql clients started from Servidores run batches in
 * vendas, so the monitor has sessions and cached plans to show. Tests then poll the grid until a
 * matching row appears before asserting. The assembly attribute runs the tests one at a time, so
 * they never overlap on the shared server or the saved connection text.
 */
using Atualizacao;
using SQLMonitor;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Testes
{
    public class PrincipalTestes
    {
        /// <summary>
        /// Reads the DataRow behind a grid row through its DataRowView, so it relies on the grid
        /// being bound to a DataTable or DataView.
        /// </summary>
        private static DataRow linha(DataGridView Grade, int Linha) => ((DataRowView)Grade.Rows[Linha].DataBoundItem).Row;

        /// <summary>
        /// Polls the grid for the first row whose host_process_id is this Tsql process's id and
        /// that also passes Condicao, and returns its index.
        /// </summary>
        private static int tsqlLinha(DataGridView Grade, Servidores.Tsql Tsql, Func<DataRow, bool> Condicao = null)
        {
            int pos = -1;
            // The assignment inside the lambda keeps the last search result after the wait ends.
            // DefaultIfEmpty(-1) yields -1 while no row matches yet, for example before the
            // client's session has been read. The DataSource check skips rows while the grid is
            // unbound.
            Janela.Esperar(() => (pos = Enumerable.Range(0, Grade.Rows.Count).Where(i => Grade.DataSource != null &&
                (int)linha(Grade, i)["host_process_id"] == Tsql.Processo.Id && (Condicao == null || Condicao(linha(Grade, i)))).DefaultIfEmpty(-1).First()) >= 0);
            return pos;
        }

        [Fact]
        public void JanelaPrincipalAbreComTemaETitulo()
        {
            using (var janela = new Janela())
            {
                Assert.Equal(Estilo.ControleFundoCor, janela.Formulario.BackColor);
                Assert.Equal(Util.TituloVersaoObter(), janela.Formulario.Text);
            }
        }

        [Fact]
        public void ConectarPreencheAsListasOuExibeOErro()
        {
            using (var janela = new Janela())
            {
                // On success, Conectar returns the status message, turns on the monitor button and
                // fills the database and filter lists from the server.
                Assert.Equal("Conexão estabelecida com sucesso!", janela.Conectar(Servidores.ConexaoTexto));
                Assert.True(janela.Controle<Button>("btnMonitorar").Enabled);
                Assert.Contains("vendas", ((DataTable)janela.Controle<ComboBox>("cboBanco").DataSource).Rows.Cast<DataRow>().Select(ite => ite[0]));
                foreach (var lista in new[] { "cboHost", "cboHostProcessoId", "cboPrograma", "cboIP", "cboSessaoId" })
                    Assert.True(((DataTable)janela.Controle<ComboBox>(lista).DataSource).Rows.Count > 1);

                // Port 1 with a two-second timeout makes the connection fail quickly. The failure
                // must also turn off the monitor button and panel.
                Assert.StartsWith("Ocorreu um erro ao conectar-se na fonte de dados!", janela.Conectar("Data source=127.0.0.1,1;connect timeout=2"));
                Assert.False(janela.Controle<Button>("btnMonitorar").Enabled);
                Assert.False(janela.Controle<Panel>("pnlMonitoramento").Enabled);
            }
        }

        [Fact]
        public void MonitorarRequisicoesAtualizaAMesmaLinha()
        {
            using (var janela = new Janela())
            {
                var grade = janela.Controle<DataGridView>("grdMonitor");
                janela.Monitorar(0, "TSQL");
                // Two statements in one batch keep the same request running across several reads,
                // so its row must be refreshed instead of duplicated.
                var tsql = Servidores.TsqlIniciar("waitfor delay '00:00:01'; waitfor delay '00:00:02'");

                // A history that splits into more than two parts on '\n' shows the offsets changed
                // while running, once the row has been refreshed at least once.
                int pos = tsqlLinha(grade, tsql, ite => (int)ite["refreshed"] > 0 && ((string)ite["statement_start_end_offset_history"]).Split('\n').Length > 2);
                Assert.True((int)linha(grade, pos)["client_elapsed_time"] > 0);
                // One row and one occurrence, while the read counter has gone past one, show that
                // repeated reads updated the same row.
                Assert.Equal(1, grade.Rows.Count);
                Assert.Equal("Ocorrências: 1", janela.Controle<ToolStripStatusLabel>("lblOcorrencias").Text);
                Assert.NotEqual("Leituras: 1", janela.Controle<ToolStripStatusLabel>("lblLeituras").Text);
                Assert.Equal(janela.Controle<ToolStripStatusLabel>("lblExecucao").BackColor, grade.Rows[pos].DefaultCellStyle.BackColor);

                var botao = janela.Controle<Button>("btnMonitorar");
                // Clicking again stops monitoring; the grid must be unbound and left with no
                // columns.
                botao.PerformClick();
                Assert.Equal("Monitorar", botao.Text);
                Assert.Null(grade.DataSource);
                Assert.Empty(grade.Columns.Cast<DataGridViewColumn>());
                tsql.Dispose();
            }
        }

        [Fact]
        public void EstatisticaLeUmaVez()
        {
            using (var janela = new Janela())
            {
                janela.Monitorar(1, "");
                Janela.Esperar(() => janela.Controle<DataGridView>("grdMonitor").Rows.Count > 0);
                // In this mode the timer is off once rows arrive, so the grid is filled by a
                // single read; execution_count confirms which query filled it.
                Assert.False(janela.Controle<Timer>("tmrMonitor").Enabled);
                Assert.Contains("execution_count", janela.Controle<DataGridView>("grdMonitor").Columns.Cast<DataGridViewColumn>().Select(ite => ite.DataPropertyName));
            }
        }

        [Fact]
        public void TextoEParametrosPreenchemSozinhos()
        {
            // A parameterized query in the plan cache of vendas, and a plain batch.
            new SQLMonitor.Monitor() { ConexaoTexto = Servidores.ConexaoTexto + ";initial catalog=vendas" }.Monitorar();
            // Waiting for exit puts the batch in the plan cache before the window reads it.
            using (var tsql = Servidores.TsqlIniciar("waitfor delay '00:00:00.1'"))
                tsql.Processo.WaitForExit();

            using (var janela = new Janela())
            {
                var grade = janela.Controle<DataGridView>("grdMonitor");
                janela.Monitorar(1, "", "vendas");
                // The cells fill in when they are formatted, as painting does when they are in view.
                Janela.Esperar(() => grade.Rows.Count > 1);
                // Reading FormattedValue formats each sql_text and plan_parameters cell, which is
                // what makes the window fill those values in.
                foreach (DataGridViewRow ite in grade.Rows)
                    foreach (var coluna in new[] { "sql_text", "plan_parameters" })
                        _ = ite.Cells[grade.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == coluna).Index].FormattedValue;
                // True when any row's bound value in the named column is a string that passes the
                // condition. Null or DBNull values are skipped.
                Func<string, Func<string, bool>, bool> celula = (coluna, condicao) =>
                    grade.Rows.Cast<DataGridViewRow>().Any(ite => ((DataRowView)ite.DataBoundItem)[coluna] is string valor && condicao(valor));

                Janela.Esperar(() => celula("sql_text", ite => ite.StartsWith("waitfor delay '00:00:00.1'")));
                // Parameters of the query cached by Monitor.Monitorar above must show up as text.
                Janela.Esperar(() => celula("plan_parameters", ite => ite.Contains("@banco = NULL")));
            }
        }

        [Fact]
        public void PainelSQLAbreSelecionaEFecha()
        {
            using (var janela = new Janela())
            {
                var grade = janela.Controle<DataGridView>("grdMonitor");
                var execucoes = janela.Controle<DataGridView>("grdExecucoes");
                var texto = janela.Controle<TextBox>("txtSQLComando");
                var painel = janela.Controle<SplitContainer>("splMonitoramento");
                janela.Monitorar(0, "TSQL");
                var tsql = Servidores.TsqlIniciar("waitfor delay '00:00:01';\r\nwaitfor delay '00:00:04'");
                // The CRLF between statements puts the second statement's offset after the first
                // line. Waiting for more than two history parts means the second statement has
                // begun.
                int pos = tsqlLinha(grade, tsql, ite => ((string)ite["statement_start_end_offset_history"]).Split('\n').Length > 2);

                Janela.Clicar(grade, grade.Columns.Cast<DataGridViewColumn>().First(ite => ite.DataPropertyName == "sql_text").Index, pos);
                Assert.False(painel.Panel2Collapsed);
                Assert.StartsWith("waitfor delay '00:00:01';", texto.Text);
                // One execution row for each statement in the batch. The text selection starts at
                // the second "waitfor", the statement running now.
                Assert.Equal(2, execucoes.Rows.Count);
                Assert.Equal(texto.Text.LastIndexOf("waitfor"), texto.SelectionStart);

                // Selecting the first execution selects exactly the first statement, without its
                // semicolon.
                Janela.Clicar(execucoes, janela.Controle<DataGridViewColumn>("colExecucao").Index, 0);
                Assert.Equal(0, texto.SelectionStart);
                Assert.Equal("waitfor delay '00:00:01'".Length, texto.SelectionLength);

                // Clicking a column other than sql_text collapses the SQL panel again.
                Janela.Clicar(grade, 0, pos);
                Assert.True(painel.Panel2Collapsed);
                tsql.Dispose();
            }
        }

        [Fact]
        public void FerramentasDaGradeLocalizamVaoESalvam()
        {
            // Two finished batches give the cache enough rows for the next-match and go-to checks.
            foreach (var lote in new[] { "waitfor delay '00:00:00.1'", "waitfor delay '00:00:00.2'" })
                using (var tsql = Servidores.TsqlIniciar(lote))
                    tsql.Processo.WaitForExit();

            using (var janela = new Janela())
            {
                var grade = janela.Controle<DataGridView>("grdMonitor");
                janela.Monitorar(1, "");
                Janela.Esperar(() => grade.Rows.Count > 2);
                Assert.Equal(4, grade.ContextMenuStrip.Items.Count);

                grade.CurrentCell = grade.Rows[0].Cells[0];
                // Ctrl+F from the first cell finds the first "vendas" cell, and F3 must land on a
                // later row with the same value.
                Janela.Responder(() => Janela.Tecla(grade, Keys.Control | Keys.F), Janela.Digitar("vendas"));
                int primeira = grade.CurrentCell.RowIndex;
                Assert.Equal("vendas", grade.CurrentCell.Value);
                Janela.Tecla(grade, Keys.F3);
                Assert.Equal("vendas", grade.CurrentCell.Value);
                Assert.True(grade.CurrentCell.RowIndex > primeira);

                // Entries are one-based: "2, 3" means row 2 and column 3, which become row index 1
                // and column index 2.
                Janela.Responder(() => Janela.Tecla(grade, Keys.Control | Keys.G), Janela.Digitar("2, 3"));
                Assert.Equal(1, grade.CurrentCell.RowIndex);
                Assert.Equal(2, grade.CurrentCell.ColumnIndex);
                // The suggested column counts visible columns, so accepting it keeps a cell past hidden ones.
                grade.CurrentCell = grade.Rows[1].Cells[grade.Columns.Count - 1];
                // Accepting the suggested row and column must keep the last column selected even
                // when hidden columns sit before it.
                Janela.Responder(() => Janela.Tecla(grade, Keys.Control | Keys.G), Janela.Ok);
                Assert.Equal(grade.Columns.Count - 1, grade.CurrentCell.ColumnIndex);

                string arquivo = Path.GetTempFileName() + ".csv";
                // The fourth context menu item opens the save dialog. Its file name box is the
                // plain ComboBox with DropDown style.
                Janela.Responder(grade.ContextMenuStrip.Items[3].PerformClick, dialogo =>
                {
                    dialogo.Controls.OfType<ComboBox>().First(ite => ite.GetType() == typeof(ComboBox) && ite.DropDownStyle == ComboBoxStyle.DropDown).Text = arquivo;
                    dialogo.Controls.OfType<Button>().First(ite => ite.Text == "Save").PerformClick();
                });
                string csv = File.ReadAllText(arquivo);
                File.Delete(arquivo);
                // The export is semicolon-separated and starts with a header of the bound column
                // names.
                Assert.StartsWith("plan_generation_num;creation_time;last_execution_time;", csv);
                Assert.Contains(";\"0;-1;", csv);
            }
        }

        [Fact]
        public void FerramentasDaCaixaDeTextoLocalizamEVao()
        {
            using (var janela = new Janela())
            {
                var texto = janela.Controle<TextBox>("txtSQLComando");
                texto.Text = "select 1\r\nwaitfor delay\r\nwaitfor x";

                // The search ignores case. "select 1" plus CRLF takes 10 characters, so the first
                // "waitfor" starts at 10 with length 7.
                Janela.Responder(() => Janela.Tecla(texto, Keys.Control | Keys.F), Janela.Digitar("WAITFOR"));
                Assert.Equal(10, texto.SelectionStart);
                Assert.Equal(7, texto.SelectionLength);
                // "waitfor delay" ends at 23, and the CRLF after it puts the next "waitfor" at 25.
                Janela.Tecla(texto, Keys.F3);
                Assert.Equal(25, texto.SelectionStart);

                Janela.Responder(() => Janela.Tecla(texto, Keys.Control | Keys.G), Janela.Digitar("2, 3"));
                Assert.Equal(12, texto.SelectionStart);
            }
        }

        [Fact]
        public void SempreVisivelMantemAJanelaNoTopo()
        {
            using (var janela = new Janela())
            {
                janela.Controle<CheckBox>("chkVisivelSempre").Checked = true;
                Assert.True(janela.Formulario.TopMost);
                janela.Controle<CheckBox>("chkVisivelSempre").Checked = false;
                Assert.False(janela.Formulario.TopMost);
            }
        }

        [Fact]
        public void TextoDeConexaoSalvoAoFecharERestaurado()
        {
            // The GUID makes the text unique, so restoring it can only come from this close and
            // not from an earlier run.
            string conexao = "Data source=127.0.0.1," + Guid.NewGuid().ToString("N");
            using (var janela = new Janela())
            {
                janela.Controle<ComboBox>("cboConexao").Text = conexao;
                janela.Formulario.Close();
            }
            using (var janela = new Janela())
                Assert.Equal(conexao, janela.Controle<ComboBox>("cboConexao").Text);
        }
    }
}
