/*
 * Runs the main window of a SQL Server activity monitor. Connecting fills the filter lists, and
 * then a timer calls Monitor.Monitorar over and over, merging each result into one DataTable that
 * the results grid is bound to. Rows are matched across reads by session, request, start time and
 * both handles. A matched row keeps its client-side columns and grows a history of statement
 * offsets and elapsed times; a new row is appended. SQL text and plan parameters load on
 * background workers when their cells are first formatted, and a second timer recolors the visible
 * rows by how recently they were refreshed. Clicking a sql_text cell opens a panel with the
 * command text and a history grid whose entries select their own spans of that text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Atualizacao;

namespace SQLMonitor
{
    public partial class frmPrincipal : Form
    {
        /// <summary>
        /// Created by each Conectar click. It holds the connection text, the filters and the
        /// monitoring type used by every later read.
        /// </summary>
        private Monitor _Monitor;
        /// <summary>
        /// Accumulated rows bound to grdMonitor. It is null until the first read of a session; that
        /// read replaces it with a sorted copy, and later reads merge into it.
        /// </summary>
        private DataTable _TabelaAnt;

        /// <summary>
        /// Maps each grid column's DataPropertyName to its index. It is built lazily and set to
        /// null whenever the grid's columns are cleared.
        /// </summary>
        Dictionary<string, int> _colunaPosCache;

        public frmPrincipal()
        {
            InitializeComponent();

            // Runs after InitializeComponent so the controls it styles already exist.
            Estilo.TemaEscuroDefinir(this);
        }

        private void frmPrincipal_Load(System.Object sender, System.EventArgs e)
        {
            // Replaces the designer's fixed "SQL Monitor" caption.
            this.Text = Util.TituloVersaoObter();

            // Index 0 is the first designer item, "Requisição". monitoramentoIniciar casts this
            // index straight to Monitor.MonitoramentoTipo, so the order of the combo items must
            // match the enum's values.
            this.cboTipo.SelectedIndex = 0;
            // Sizes the filter panel and starts with the SQL command panel collapsed.
            this.painelAjustar();

            // Only columns added by code appear in either grid. grdExecucoes keeps its designer
            // columns, which bind by DataPropertyName to the table built in SQLComandoExibir.
            this.grdMonitor.AutoGenerateColumns = false;
            this.grdExecucoes.AutoGenerateColumns = false;

            // Restores the connection text that frmPrincipal_FormClosing saved. An empty setting
            // keeps the designer default.
            string conexaoTexto = Properties.Settings.Default.Conexao;

            if (!string.IsNullOrEmpty(conexaoTexto))
                this.cboConexao.Text = conexaoTexto;
        }

        /// <summary>
        /// Fits the filter panel to two rows of filter boxes and aligns the Monitorar button with
        /// its bottom edge.
        /// </summary>
        private void painelAjustar()
        {
            // At the designer sizes, cboTipo's bottom is 25, so the height is 25 * 2 + 8 = 58. The
            // panel's AutoScroll setting lets the third row be scrolled into view.
            this.pnlMonitoramento.Height = this.cboTipo.Bottom * 2 + 8;
            this.btnMonitorar.Top = this.pnlMonitoramento.Bottom - this.btnMonitorar.Height + 2;

            this.SQLComandoExibir(SQLComandoExibicaoTipo.Ocultar);
        }

        /// <summary>
        /// The same button starts and stops monitoring. Its caption is the only state that decides
        /// which action runs.
        /// </summary>
        private void btnMonitorar_Click(System.Object sender, System.EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            if (this.btnMonitorar.Text == "Monitorar")
                monitoramentoIniciar();
            else
                monitoramentoCancelar();
        }

        /// <summary>
        /// Copies the current filter values into _Monitor and starts the read timer. It expects
        /// btnConectar_Click to have created _Monitor, which is why the button stays disabled until
        /// a connection succeeds.
        /// </summary>
        private void monitoramentoIniciar()
        {
            this._Monitor.ConexaoTexto = this.cboConexao.Text;

            Monitor.MonitoramentoTipo tipo = (Monitor.MonitoramentoTipo)this.cboTipo.SelectedIndex;

            this._Monitor.Tipo = tipo;
            this._Monitor.Banco = this.cboBanco.Text;
            this._Monitor.Host = this.cboHost.Text;

            int hostProcessoId;

            // Text that is empty or not numeric leaves hostProcessoId at 0. The same holds for
            // tempoMinimo and sessaoId below.
            int.TryParse(this.cboHostProcessoId.Text, out hostProcessoId);

            this._Monitor.HostProcessoId = hostProcessoId;
            this._Monitor.Programa = this.cboPrograma.Text;
            this._Monitor.IP = this.cboIP.Text;

            int tempoMinimo;

            int.TryParse(this.cboTempoMinimo.Text, out tempoMinimo);

            this._Monitor.TempoMinimo = tempoMinimo;

            int sessaoId;

            int.TryParse(this.cboSessaoId.Text, out sessaoId);

            this._Monitor.SessaoId = sessaoId;

            // Changing the caption switches the next button click to monitoramentoCancelar.
            this.btnMonitorar.Text = "Cancelar";
            this.tmrMonitor.Enabled = true;
            // Filters stay locked while reads run, so the values copied above stay in sync with
            // what is on screen.
            this.pnlMonitoramento.Enabled = false;
        }

        /// <summary>
        /// Stops reading and drops everything from the session. btnConectar_Click also calls it
        /// before any monitoring, and that is the first place the counter Tags receive integers for
        /// the (int) casts in statusAtualizar and tmrMonitor_Tick.
        /// </summary>
        private void monitoramentoCancelar()
        {
            // The timer is stopped first so no tick can run against the table and columns that are
            // cleared next.
            this.tmrMonitor.Enabled = false;
            this._TabelaAnt = null;
            // Clearing the columns means the next first read rebuilds them. The position cache is
            // cleared alongside because the indices it holds would no longer match.
            this.grdMonitor.Columns.Clear();
            this._colunaPosCache = null;
            this.grdMonitor.DataSource = null;

            this.lblLeituras.Tag = 0;
            this.lblOcorrencias.Tag = 0;
            this.lblOcorrenciasUlt.Tag = 0;
            this.lblAtualizacoesUlt.Tag = 0;

            this.btnMonitorar.Text = "Monitorar";
            this.statusAtualizar();
            this.pnlMonitoramento.Enabled = true;

            if (this.SQLComandoVisivel)
                this.SQLComandoExibir(SQLComandoExibicaoTipo.Ocultar);
        }

        /// <summary>
        /// Shows the four counters kept in the status labels' Tag properties. Each Tag must already
        /// hold an int.
        /// </summary>
        private void statusAtualizar()
        {
            this.lblLeituras.Text = "Leituras: " + (int)this.lblLeituras.Tag;
            this.lblOcorrencias.Text = "Ocorrências: " + (int)this.lblOcorrencias.Tag;
            this.lblOcorrenciasUlt.Text = "Últ. ocorrências válidas: " + (int)this.lblOcorrenciasUlt.Tag;
            this.lblAtualizacoesUlt.Text = "Últ. atualizações válidas: " + (int)this.lblAtualizacoesUlt.Tag;
        }

        /// <summary>
        /// Loads SQL text and plan parameters lazily for rows as the grid formats their cells, then
        /// colors the row. Each row's "received" flag is set before the worker starts, so later
        /// formatting events for the same cell never start a second load.
        /// </summary>
        private void grdMonitor_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            const string ColunaNomeSQLTexto = "sql_text";
            const string ColunaNomePlanParam = "plan_parameters";

            int colunaSQLTextoPos = this.colunaPosObter(ColunaNomeSQLTexto);
            int colunaPlanParamPos = this.colunaPosObter(ColunaNomePlanParam);

            DataRow gradeLinha = ((DataRowView)this.grdMonitor.Rows[e.RowIndex].DataBoundItem).Row;

            if (e.ColumnIndex == colunaSQLTextoPos && !(bool)gradeLinha["text_received"])
            {
                gradeLinha["text_received"] = true;

                // The handle lookup runs on a worker thread. ReportProgress hands the result back,
                // and ProgressChanged is raised on the UI thread that created the worker, where
                // the bound row can be written.
                BackgroundWorker trabalhador = new BackgroundWorker();
                trabalhador.WorkerReportsProgress = true;

                trabalhador.DoWork += (sender2, e2) =>
                {
                    string sqlHandle = (string)gradeLinha["sql_handle"];
                    // Passing true here differs from the false that SQLComandoExibir passes for
                    // the same call.
                    string sqlTexto = this._Monitor.SQLTextoObter(sqlHandle, true);
                    trabalhador.ReportProgress(100, sqlTexto);
                };

                trabalhador.ProgressChanged += (sender2, e2) =>
                {
                    try
                    {
                        // Writing to the bound DataRow makes the grid show the new value. Any
                        // exception raised by the write is ignored.
                        gradeLinha["sql_text"] = e2.UserState;
                    }
                    catch
                    {
                    }
                };

                trabalhador.RunWorkerAsync();
            }
            else if (e.ColumnIndex == colunaPlanParamPos && !(bool)gradeLinha["parameter_received"])
            {
                // Same pattern as the SQL text load above, but it fills plan_parameters from
                // plan_handle.
                gradeLinha["parameter_received"] = true;

                BackgroundWorker trabalhador = new BackgroundWorker();
                trabalhador.WorkerReportsProgress = true;

                trabalhador.DoWork += (sender2, e2) =>
                {
                    string planHandle = (string)gradeLinha["plan_handle"];
                    string planParam = this._Monitor.PlanoExecucaoParametrosObter(planHandle);
                    trabalhador.ReportProgress(100, planParam);
                };

                trabalhador.ProgressChanged += (sender2, e2) =>
                {
                    try
                    {
                        gradeLinha["plan_parameters"] = e2.UserState;
                    }
                    catch
                    {
                    }
                };

                trabalhador.RunWorkerAsync();
            }

            // Every formatted cell also recolors its row, so rows get their status color as soon
            // as they are drawn.
            this.linhaSituacaoColorir(e.RowIndex);
        }

        /// <summary>
        /// Runs once per timer tick on the UI thread, so reads never overlap. The first read of a
        /// session binds a sorted table; later reads merge new rows into _TabelaAnt in place.
        /// </summary>
        private void tmrMonitor_Tick(object sender, EventArgs e)
        {
            DataTable monitorTabela;

            try
            {
                monitorTabela = this._Monitor.Monitorar();
                this.lblLeituras.Tag = (int)this.lblLeituras.Tag + 1;
            }
            catch (Exception ex)
            {
                this.tmrMonitor.Enabled = false;
                Util.ErroExibir("Erro na tentativa de monitoramento!", ex);
                return;
            }

            int ocorrenciaValidaTotal = 0;
            int atualizacaoValidaTotal = 0;

            if (this._TabelaAnt != null)
            {
                foreach (DataRow monitorTabelaLinha in monitorTabela.Rows)
                {
                    // Counts every row returned by this read. Only merge reads count, because the
                    // first read takes the else branch.
                    ocorrenciaValidaTotal++;
                    bool atualizado = false;

                    // Scans from the newest row backwards, because rows are appended in arrival
                    // order.
                    for (int i = this._TabelaAnt.Rows.Count - 1; i >= 0; i--)
                    {
                        DataRow monitorTabelaAntLinha = this._TabelaAnt.Rows[i];

                        var startTimeAnt = this.valorObter<DateTime?>(monitorTabelaAntLinha["start_time"]);
                        var startTime = this.valorObter<DateTime?>(monitorTabelaLinha["start_time"]);

                        // Stops early once an older row started before the new row. Example: while
                        // looking for a row that started at 10:00:05, reaching a row from 10:00:02
                        // ends the scan. When either start time is null, the scan goes on.
                        if (startTimeAnt.HasValue && startTime.HasValue && startTimeAnt < startTime)
                            break;

                        // Five key columns identify one request across reads. Equal keys mean this
                        // read has refreshed a row that is already shown.
                        if (monitorTabelaLinha["session_id"].Equals(monitorTabelaAntLinha["session_id"]) &&
                            monitorTabelaLinha["request_id"].Equals(monitorTabelaAntLinha["request_id"]) &&
                            monitorTabelaLinha["start_time"].Equals(monitorTabelaAntLinha["start_time"]) &&
                            monitorTabelaLinha["sql_handle"].Equals(monitorTabelaAntLinha["sql_handle"]) &&
                            monitorTabelaLinha["plan_handle"].Equals(monitorTabelaAntLinha["plan_handle"]))
                        {
                            atualizado = true;
                            atualizacaoValidaTotal++;

                            // Begins from the fresh server values. The steps below copy back the
                            // columns the client owns from the existing row.
                            object[] antValor = monitorTabelaLinha.ItemArray;

                            const string ColunaNomeSQLTexto = "sql_text";
                            const string ColunaNomePlanParam = "plan_parameters";
                            const string ColunaNomeTextRecebido = "text_received";
                            const string ColunaNomeParamRecebido = "parameter_received";
                            const string ColunaNomeAtualizado = "refreshed";
                            const string ColunaNomeClienteInicio = "client_start_time";
                            const string ColunaNomeClienteRefrescado = "client_refreshed_time";
                            const string ColunaNomeClienteDecorrido = "client_elapsed_time";
                            const string ColunaNomeStmtStartEndOffsetHist = "statement_start_end_offset_history";
                            const string ColunaNomeTempoDecorridoTotal = "total_elapsed_time";
                            const string ColunaNomeStmtStartOffset = "statement_start_offset";
                            const string ColunaNomeStmtEndOffset = "statement_end_offset";

                            // These grid indices are also DataTable ordinals. The grid columns
                            // were created in the table's column order, so the same index works
                            // for ItemArray and for the DataRow indexer.
                            int antColunaSQLTextoPos = this.colunaPosObter(ColunaNomeSQLTexto);
                            int antColunaPlanParamPos = this.colunaPosObter(ColunaNomePlanParam);
                            int antColunaTextRecebidoPos = colunaPosObter(ColunaNomeTextRecebido);
                            int antColunaParamRecebidoPos = this.colunaPosObter(ColunaNomeParamRecebido);
                            int antColunaAtualizadoPos = this.colunaPosObter(ColunaNomeAtualizado);
                            int antColunaClienteInicioPos = this.colunaPosObter(ColunaNomeClienteInicio);
                            int antColunaClienteRefrescado = this.colunaPosObter(ColunaNomeClienteRefrescado);
                            int antColunaClienteDecorridoPos = this.colunaPosObter(ColunaNomeClienteDecorrido);
                            int antColunaStmtStartEndOffsetHist = this.colunaPosObter(ColunaNomeStmtStartEndOffsetHist);
                            int antColunaTempoDecorridoTotal = this.colunaPosObter(ColunaNomeTempoDecorridoTotal);
                            int antColunaStmtStartOffsetPos = this.colunaPosObter(ColunaNomeStmtStartOffset);
                            int antColunaStmtEndOffsetPos = this.colunaPosObter(ColunaNomeStmtEndOffset);

                            antValor[antColunaSQLTextoPos] = monitorTabelaAntLinha[antColunaSQLTextoPos];
                            antValor[antColunaPlanParamPos] = monitorTabelaAntLinha[antColunaPlanParamPos];
                            antValor[antColunaTextRecebidoPos] = monitorTabelaAntLinha[antColunaTextRecebidoPos];
                            antValor[antColunaParamRecebidoPos] = monitorTabelaAntLinha[antColunaParamRecebidoPos];
                            // Counts how many reads have refreshed this row. linhaSituacaoColorir
                            // reads a value above 0 as "seen running".
                            antValor[antColunaAtualizadoPos] = (int)monitorTabelaAntLinha[antColunaAtualizadoPos] + 1;
                            antValor[antColunaClienteInicioPos] = monitorTabelaAntLinha[antColunaClienteInicioPos];
                            antValor[antColunaClienteRefrescado] = DateTime.Now;

                            string antStmtStartEndOffsetHist = (string)monitorTabelaAntLinha[antColunaStmtStartEndOffsetHist];
                            // Reads the third semicolon-separated field of the whole history
                            // string. In the entry format built below, that field is the server
                            // elapsed time of the first entry.
                            int antTempoExecConv = Convert.ToInt32(antStmtStartEndOffsetHist.Split(';')[2]);
                            // Client elapsed time is the time since the row was first seen plus
                            // that first server value. Example: first seen at 10:00:00.000,
                            // refreshed at 10:00:02.500, first entry 300, gives 2500 + 300 = 2800.
                            antValor[antColunaClienteDecorridoPos] = (int)((DateTime)antValor[antColunaClienteRefrescado] - (DateTime)monitorTabelaAntLinha[antColunaClienteInicioPos]).TotalMilliseconds + antTempoExecConv;

                            // The statement offsets change when the request moves to another
                            // statement. Only then is an entry appended to the history.
                            bool stmtStartEndOffsetAlterado = !antValor[antColunaStmtStartOffsetPos].Equals(monitorTabelaAntLinha[antColunaStmtStartOffsetPos]) ||
                                                              !antValor[antColunaStmtEndOffsetPos].Equals(monitorTabelaAntLinha[antColunaStmtEndOffsetPos]);

                            if (stmtStartEndOffsetAlterado)
                            {
                                // The entry is "start;end;server elapsed;client elapsed", followed
                                // by a space and a new line. SQLComandoExibir parses this exact
                                // layout.
                                string execucao = $"{this.valorObter<int>(antValor[antColunaStmtStartOffsetPos])};" +
                                                  $"{this.valorObter<int>(antValor[antColunaStmtEndOffsetPos])};" +
                                                  $"{this.valorObter<int>(antValor[antColunaTempoDecorridoTotal])};" +
                                                  $"{this.valorObter<int>(antValor[antColunaClienteDecorridoPos])} {Environment.NewLine}";

                                antValor[antColunaStmtStartEndOffsetHist] = antStmtStartEndOffsetHist + execucao;
                            }
                            else
                            {
                                antValor[antColunaStmtStartEndOffsetHist] = monitorTabelaAntLinha[antColunaStmtStartEndOffsetHist];
                            }

                            // Writing ItemArray back updates the bound row in place, so the grid
                            // keeps its rows and current cell.
                            monitorTabelaAntLinha.ItemArray = antValor;

                            // The open command panel is refreshed only when the changed row is the
                            // one the user selected. It is compared by the same five keys.
                            if (stmtStartEndOffsetAlterado && this.SQLComandoVisivel)
                            {
                                DataGridViewCell grdCelAtual = this.grdMonitor.CurrentCell;

                                if (grdCelAtual != null)
                                {
                                    DataRow grdLinha = ((DataRowView)grdCelAtual.OwningRow.DataBoundItem).Row;
                                    bool atualLinha = grdLinha["session_id"].Equals(monitorTabelaAntLinha["session_id"]) &&
                                                      grdLinha["request_id"].Equals(monitorTabelaAntLinha["request_id"]) &&
                                                      grdLinha["start_time"].Equals(monitorTabelaAntLinha["start_time"]) &&
                                                      grdLinha["sql_handle"].Equals(monitorTabelaAntLinha["sql_handle"]) &&
                                                      grdLinha["plan_handle"].Equals(monitorTabelaAntLinha["plan_handle"]);

                                    if (atualLinha)
                                        this.SQLComandoExibir(SQLComandoExibicaoTipo.Atualizar);
                                }
                            }

                            break;
                        }
                    }

                    // A row with no match is a request seen for the first time, and it is appended
                    // at the end.
                    if (!atualizado)
                        this._TabelaAnt.Rows.Add(monitorTabelaLinha.ItemArray);
                }
            }
            else
            {
                DataTable outraTabela;

                // DataView sorts the first read in ascending order (start_time for requests,
                // creation_time otherwise), and ToTable returns that order as a new table.
                if (this._Monitor.Tipo == Monitor.MonitoramentoTipo.Requisicao)
                    outraTabela = new DataView(monitorTabela, null, "start_time", DataViewRowState.CurrentRows).ToTable();
                else
                    outraTabela = new DataView(monitorTabela, null, "creation_time", DataViewRowState.CurrentRows).ToTable();

                // Grid columns are built once per session, in the table's column order, which
                // colunaPosObter depends on.
                if (this.grdMonitor.Columns.Count == 0)
                {
                    foreach (DataColumn column in outraTabela.Columns)
                    {
                        // These bookkeeping and handle columns stay bound, so code can still read
                        // them, but they are hidden.
                        string[] oculto = new string[]
                        {
                            "sql_handle",
                            "plan_handle",
                            "text_received",
                            "parameter_received",
                            "client_start_time",
                            "client_refreshed_time",
                            "statement_start_offset",
                            "statement_end_offset",
                            "statement_start_end_offset_history"
                        };

                        DataGridViewColumn gridColumn;

                        // sql_text is a link column so that clicking it opens the command panel
                        // (see grdMonitor_CellClick).
                        if (column.ColumnName == "sql_text")
                            gridColumn = new DataGridViewLinkColumn();
                        else if (column.DataType == typeof(bool))
                            gridColumn = new DataGridViewCheckBoxColumn();
                        else
                            gridColumn = new DataGridViewTextBoxColumn();

                        if (column.DataType == typeof(DateTime))
                            gridColumn.DefaultCellStyle.Format = "HH:mm:ss.fff";

                        gridColumn.HeaderText = column.ColumnName;
                        gridColumn.DataPropertyName = column.ColumnName;
                        this.grdMonitor.Columns.Add(gridColumn);

                        if (oculto.Contains(column.ColumnName))
                            gridColumn.Visible = false;
                    }
                }

                this._TabelaAnt = outraTabela;
                this.grdMonitor.DataSource = this._TabelaAnt;

                // Statistics mode takes a single snapshot. The timer stops, and the counter update
                // below is skipped for this read.
                if (this._Monitor.Tipo == Monitor.MonitoramentoTipo.Estatistica)
                {
                    this.tmrMonitor.Enabled = false;
                    return;
                }
            }

            // The total counts every row accumulated in the session, not only the rows from this
            // read.
            this.lblOcorrencias.Tag = this._TabelaAnt.Rows.Count;

            // A read that returns no rows leaves the previous "last" counts on screen.
            if (ocorrenciaValidaTotal > 0)
            {
                this.lblOcorrenciasUlt.Tag = ocorrenciaValidaTotal;
                this.lblAtualizacoesUlt.Tag = atualizacaoValidaTotal;
            }

            this.statusAtualizar();
        }

        /// <summary>
        /// Turns DBNull into default(T); other values are unboxed directly, so T must match the
        /// stored type exactly. Example: valorObter&lt;int&gt;(DBNull.Value) returns 0.
        /// </summary>
        private T valorObter<T>(object Valor)
        {
            if (Valor == DBNull.Value)
                return default(T);
            else
                return (T)Valor;
        }

        /// <summary>
        /// Resets any session, creates a new Monitor for the typed connection text, and uses its
        /// lists to test the connection. Filters unlock only if every list loads.
        /// </summary>
        private void btnConectar_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            this.monitoramentoCancelar();
            this._Monitor = new Monitor();
            this._Monitor.ConexaoTexto = this.cboConexao.Text;

            try
            {
                // ValueMember and DisplayMember are set before DataSource so each list binds
                // straight to its name column.
                this.cboBanco.ValueMember = "name";
                this.cboBanco.DisplayMember = "name";
                this.cboBanco.DataSource = this._Monitor.Bancos();

                this.cboHost.ValueMember = "host";
                this.cboHost.DisplayMember = "host";
                // Every Hosts call returns its values in a column named "host", whichever field is
                // asked for, so the remaining combos all bind to "host".
                this.cboHost.DataSource = this._Monitor.Hosts(Monitor.HostCampo.Nome);

                this.cboHostProcessoId.ValueMember = "host";
                this.cboHostProcessoId.DisplayMember = "host";
                this.cboHostProcessoId.DataSource = this._Monitor.Hosts(Monitor.HostCampo.Id);

                this.cboPrograma.ValueMember = "host";
                this.cboPrograma.DisplayMember = "host";
                this.cboPrograma.DataSource = this._Monitor.Hosts(Monitor.HostCampo.Programa);

                this.cboIP.ValueMember = "host";
                this.cboIP.DisplayMember = "host";
                this.cboIP.DataSource = this._Monitor.Hosts(Monitor.HostCampo.IP);

                this.cboSessaoId.ValueMember = "host";
                this.cboSessaoId.DisplayMember = "host";
                this.cboSessaoId.DataSource = this._Monitor.Hosts(Monitor.HostCampo.SessaoId);

                this.monitoramentoHabilitar(true);
                Util.MensagemExibir("Conexão estabelecida com sucesso!", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // Any failure locks the filters and the Monitorar button again.
                this.monitoramentoHabilitar(false);
                Util.ErroExibir("Ocorreu um erro ao conectar-se na fonte de dados!", ex);
            }
        }

        private void monitoramentoHabilitar(bool Habilitar)
        {
            this.pnlMonitoramento.Enabled = Habilitar;
            this.btnMonitorar.Enabled = Habilitar;
        }

        private bool SQLComandoVisivel
        {
            get { return !this.splMonitoramento.Panel2Collapsed; }
        }

        /// <summary>
        /// Ocultar collapses the panel. Exibir loads the selected row's text and opens the panel.
        /// Atualizar runs only while the panel is open: it keeps the current text and rebuilds the
        /// history grid.
        /// </summary>
        private void SQLComandoExibir(SQLComandoExibicaoTipo Tipo)
        {
            if (Tipo == SQLComandoExibicaoTipo.Exibir ||
                (Tipo == SQLComandoExibicaoTipo.Atualizar && this.SQLComandoVisivel))
            {
                DataGridViewCell grdCelAtual = this.grdMonitor.CurrentCell;

                if (grdCelAtual != null)
                {
                    // The history grid takes the selected row's status color.
                    Color cor = grdCelAtual.OwningRow.DefaultCellStyle.BackColor;
                    this.grdExecucoes.DefaultCellStyle.BackColor = cor;
                    DataRow grdLinha = ((DataRowView)grdCelAtual.OwningRow.DataBoundItem).Row;

                    string planParam = this.valorObter<string>(grdLinha["plan_parameters"]);
                    // Plan parameters, when present, go before the SQL text with a blank line
                    // after them. Their length shifts every offset computed below.
                    string comentario = !string.IsNullOrEmpty(planParam) ? planParam + Environment.NewLine + Environment.NewLine : "";

                    if (Tipo == SQLComandoExibicaoTipo.Exibir)
                    {
                        string sqlHandle = (string)grdLinha["sql_handle"];
                        // A synchronous fetch on the UI thread that replaces the text box
                        // contents.
                        string sqlTexto = this._Monitor.SQLTextoObter(sqlHandle, false);
                        this.txtSQLComando.Text = comentario + sqlTexto;
                        this.splMonitoramento.Panel2Collapsed = false;

                        Util.GradeLinhaVisivelGarantir(this.grdMonitor, grdCelAtual.RowIndex);
                    }

                    // Both Exibir and Atualizar come here, so each history change is shown again
                    // from the current text.
                    if (!string.IsNullOrEmpty(this.txtSQLComando.Text))
                    {
                        string stmtStartEndOffsetHist = (string)grdLinha["statement_start_end_offset_history"];
                        // Each history entry ends with a new line, so splitting gives one entry
                        // per item plus an empty last item, which is skipped.
                        string[] stmtStartEndOffset = stmtStartEndOffsetHist.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

                        DataTable tabela = new DataTable();
                        tabela.Columns.Add("PosIni", typeof(int));
                        tabela.Columns.Add("PosFin", typeof(int));
                        tabela.Columns.Add("Execucao", typeof(string));
                        tabela.Columns.Add("ServidorDecorridoTotal", typeof(long));
                        tabela.Columns.Add("ServidorDecorrido", typeof(long));
                        tabela.Columns.Add("ClienteDecorridoTotal", typeof(long));
                        tabela.Columns.Add("ClienteDecorrido", typeof(long));

                        long? servidorDecorridoUlt = null;
                        long? clienteDecorridoUlt = null;

                        foreach (string exec in stmtStartEndOffset)
                        {
                            if (!string.IsNullOrEmpty(exec))
                            {
                                string[] values = exec.Split(';');
                                // Server offsets count bytes of two-byte text and are halved to
                                // get characters. A negative offset maps to the end of the text.
                                // Example: offset 40 with a 30-character prefix gives position 50.
                                int execInicio = Convert.ToInt32(values[0]) >= 0 ? Convert.ToInt32(values[0]) / 2 + comentario.Length : this.txtSQLComando.TextLength; // Texto Unicode utiliza 2 bytes por caracter
                                // Example: an end offset of 120 with the same prefix gives 90, so
                                // the excerpt is 40 characters long.
                                int execFim = Convert.ToInt32(values[1]) >= 0 ? Convert.ToInt32(values[1]) / 2 + comentario.Length : this.txtSQLComando.TextLength;      // Texto Unicode utiliza 2 bytes por caracter
                                int execTamanho = execFim - execInicio <= 256 ? execFim - execInicio : 256;       // Visualiza até 256 caracteres da execução.
                                long servidorDecorrido = Convert.ToInt64(values[2]);
                                // The value ends with a trailing space. Convert.ToInt64 accepts it
                                // because integer parsing allows surrounding white space.
                                long clienteDecorrido = Convert.ToInt64(values[3]);

                                // A row's per-execution time is the next entry's total minus its
                                // own. Example: totals of 300 and then 1200 give the earlier row
                                // 900. The last row keeps null.
                                if (tabela.Rows.Count > 0)
                                {
                                    var tabelaLinha = tabela.Rows[tabela.Rows.Count - 1];
                                    tabelaLinha["ServidorDecorrido"] = servidorDecorridoUlt == null ? null : (long?)(servidorDecorrido - servidorDecorridoUlt.GetValueOrDefault());
                                    tabelaLinha["ClienteDecorrido"] = clienteDecorridoUlt == null ? null : (long?)(clienteDecorrido - clienteDecorridoUlt.GetValueOrDefault());
                                }

                                tabela.Rows.Add(new object[] { execInicio, execFim, this.txtSQLComando.Text.Substring(execInicio, execTamanho), servidorDecorrido, null, clienteDecorrido, null });
                                servidorDecorridoUlt = servidorDecorrido;
                                clienteDecorridoUlt = clienteDecorrido;
                            }
                        }

                        this.grdExecucoes.DataSource = tabela;

                        // Selects the newest entry and highlights its span, so a refresh always
                        // follows the latest statement.
                        if (this.grdExecucoes.DataSource != null && this.grdExecucoes.Rows.Count > 0)
                        {
                            DataGridViewRow gridLinha = this.grdExecucoes.Rows[this.grdExecucoes.Rows.Count - 1];
                            DataRow tabelaLinha = ((DataRowView)gridLinha.DataBoundItem).Row;

                            this.grdExecucoes.CurrentCell = gridLinha.Cells[this.colExecucao.Name];

                            int execInicio = (int)tabelaLinha["PosIni"];
                            int execFim = (int)tabelaLinha["PosFin"];

                            this.SQLComandoPosicoesSelecionar(execInicio, execFim - execInicio);
                        }

                    }
                    else
                    {
                        // With no text to index into, the history grid is unbound.
                        this.grdExecucoes.DataSource = null;
                    }
                }
            }
            else if (Tipo == SQLComandoExibicaoTipo.Ocultar)
            {
                this.splMonitoramento.Panel2Collapsed = true;
            }
        }

        /// <summary>
        /// Selects a span of the command text. HideSelection is false in the designer, so the
        /// highlight shows even when focus is elsewhere.
        /// </summary>
        private void SQLComandoPosicoesSelecionar(int Inicio, int Tamanho)
        {
            this.txtSQLComando.SelectionStart = Inicio;
            this.txtSQLComando.SelectionLength = Tamanho;

            Util.CaixaTextoSelecaoInicioPosicionar(this.txtSQLComando);
        }

        /// <summary>
        /// Returns a column's grid index by its DataPropertyName. The cache is built from the
        /// current columns on first use, and an unknown name throws KeyNotFoundException.
        /// </summary>
        private int colunaPosObter(string CampoNome)
        {
            if (this._colunaPosCache == null)
            {
                this._colunaPosCache = new Dictionary<string, int>();

                this.grdMonitor.Columns.Cast<DataGridViewColumn>().ToList().
                    ForEach(ite => this._colunaPosCache.Add(ite.DataPropertyName, ite.Index));
            }

            return this._colunaPosCache[CampoNome];
        }

        /// <summary>
        /// A click on a sql_text data cell opens the command panel; a click anywhere else closes
        /// it. RowIndex &gt;= 0 leaves out header clicks.
        /// </summary>
        private void grdMonitor_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex == this.colunaPosObter("sql_text"))
                this.SQLComandoExibir(SQLComandoExibicaoTipo.Exibir);
            else if (this.SQLComandoVisivel)
                this.SQLComandoExibir(SQLComandoExibicaoTipo.Ocultar);
        }

        /// <summary>
        /// A double click on any data cell opens the panel, even after the preceding single click
        /// has closed it.
        /// </summary>
        private void grdMonitor_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            this.SQLComandoExibir(SQLComandoExibicaoTipo.Exibir);
        }

        /// <summary>
        /// Runs every second while the form is open. It recolors only the rows on screen, so rows
        /// change from "executing" to "executed" even when no read updates them.
        /// </summary>
        private void tmrSituacao_Tick(object sender, EventArgs e)
        {
            DataGridViewCell gridCelPrimeiraExibida = this.grdMonitor.FirstDisplayedCell;

            if (gridCelPrimeiraExibida != null)
            {
                int gridLinhaPosIni = gridCelPrimeiraExibida.RowIndex;
                // DisplayedRowCount(true) includes a row that is only partly visible at the
                // bottom.
                int gridLinhaPosFin = gridLinhaPosIni + this.grdMonitor.DisplayedRowCount(true);

                for (int linhaPos = gridLinhaPosIni; linhaPos < gridLinhaPosFin; linhaPos++)
                    this.linhaSituacaoColorir(linhaPos);
            }
        }

        /// <summary>
        /// Picks a row color from the legend labels. The row is shown as executing if it was
        /// refreshed within the last 500 ms, as executed if it was refreshed earlier, and in the
        /// hidden label's color if it was never refreshed. Example: refreshed 300 ms ago means
        /// executing, and 1.2 s ago means executed.
        /// </summary>
        private void linhaSituacaoColorir(int Linha)
        {
            Color? cor = null;

            Color lblExecucaoBackColor = this.lblExecucao.BackColor;
            Color lblExecutadoBackColor = this.lblExecutado.BackColor;
            Color lblExecutado1BackColor = this.lblExecutado1.BackColor;

            DataRow gridLinha = ((DataRowView)this.grdMonitor.Rows[Linha].DataBoundItem).Row;

            if ((int)gridLinha["refreshed"] > 0)
            {
                if ((DateTime.Now - (DateTime)gridLinha["client_refreshed_time"]).TotalMilliseconds < 500)
                    cor = lblExecucaoBackColor;
                else
                    cor = lblExecutadoBackColor;
            }
            else
                cor = lblExecutado1BackColor;

            if (cor != null)
            {
                // Acting only on a color change makes the history append below run once each time
                // a row passes from executing to executed.
                if (this.grdMonitor.Rows[Linha].DefaultCellStyle.BackColor != cor)
                {
                    this.grdMonitor.Rows[Linha].DefaultCellStyle.BackColor = cor.Value;

                    if (this.grdMonitor.CurrentCell != null && this.grdMonitor.CurrentCell.RowIndex == Linha)
                    {
                        this.grdExecucoes.DefaultCellStyle.BackColor = cor.Value;
                    }

                    if (cor == lblExecutadoBackColor)
                    {
                        string stmtStartEndOffsetHist = (string)gridLinha["statement_start_end_offset_history"];
                        // The end offset is written in both position fields, so this entry marks a
                        // single point in the text.
                        string execucao = $"{this.valorObter<int>(gridLinha["statement_end_offset"])};" +   // Não utiliza o campo "statement_start_offset" porque ele também vem omitcado erroneamente na rotina do SQL Server que obtém o texto da transação.
                                          $"{this.valorObter<int>(gridLinha["statement_end_offset"])};" +
                                          $"{this.valorObter<int>(gridLinha["total_elapsed_time"])};" +
                                          $"{this.valorObter<int>(gridLinha["client_elapsed_time"])} {Environment.NewLine}";

                        gridLinha["statement_start_end_offset_history"] = stmtStartEndOffsetHist + execucao;

                        // Keeps the open panel in step when the selected row gets a new entry.
                        if (this.SQLComandoVisivel &&
                            this.grdMonitor.CurrentCell != null &&
                            this.grdMonitor.CurrentCell.RowIndex == Linha)
                        {
                            this.SQLComandoExibir(SQLComandoExibicaoTipo.Atualizar);
                        }
                    }
                }
            }
        }

        private void chkVisivelSempre_CheckedChanged(object sender, EventArgs e)
        {
            this.TopMost = this.chkVisivelSempre.Checked;
        }

        private void grdExecucoes_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            this.execucaoPosicionar(e.RowIndex);
        }

        private void grdExecucoes_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex == this.colExecucao.Index)
                this.execucaoPosicionar(e.RowIndex);
        }

        /// <summary>
        /// Selects the text span of one history entry, using the start and end positions stored in
        /// its row.
        /// </summary>
        private void execucaoPosicionar(int Linha)
        {
            DataRow grdLinha = ((DataRowView)this.grdExecucoes.Rows[Linha].DataBoundItem).Row;

            int execInicio = (int)grdLinha["PosIni"];
            int execFim = (int)grdLinha["PosFin"];

            this.SQLComandoPosicoesSelecionar(execInicio, execFim - execInicio);
        }

        /// <summary>
        /// Saves the connection text to the user settings so frmPrincipal_Load can restore it on
        /// the next start.
        /// </summary>
        private void frmPrincipal_FormClosing(object sender, FormClosingEventArgs e)
        {
            Properties.Settings.Default.Conexao = this.cboConexao.Text;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// The modes accepted by SQLComandoExibir.
        /// </summary>
        private enum SQLComandoExibicaoTipo
        {
            Ocultar,
            Exibir,
            Atualizar
        }
    }
}
