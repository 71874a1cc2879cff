/*
 * Runs monitoring queries against SQL Server's dynamic management views and returns the results as
 * DataTables. Callers set the connection string and the filter properties, then call Monitorar for
 * a snapshot of either running requests or cached-plan statistics. The rows carry SQL and plan
 * handles as hex text, and callers pass these back to SQLTextoObter and
 * PlanoExecucaoParametrosObter for statement text and compiled parameter values. Bancos and Hosts
 * fill filter lists. Every query goes through tabelaObter. That method either reuses one cached
 * connection or opens a throwaway connection that it closes after the fill.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace SQLMonitor
{
    public class Monitor
    {
        //***********************************************************************
        //VARIÁVEIS:
        //***********************************************************************
        private SqlConnection _ConexaoUltima;

        //***********************************************************************
        //ENUMERAÇÕES:
        //***********************************************************************
        public enum AutenticacaoModo
        {
            WindowsAuthentication,
            sa
        }

        public enum MonitoramentoTipo
        {
            Requisicao,
            Estatistica
        }

        /// <summary>
        /// Each value selects the column that Hosts lists as distinct values; any other value falls
        /// to the constant column in Hosts' switch.
        /// </summary>
        public enum HostCampo
        {
            IP,
            Nome,
            Id,
            Programa,
            SessaoId,
        }

        //***********************************************************************
        //CONSTRUTORES:
        //***********************************************************************
        public Monitor()
        {
        }


        //***********************************************************************
        //MÉTODOS:
        //***********************************************************************
        private SqlConnection ConexaoObter(bool Nova = false)
        {
            // The cached connection is shared by every query that doesn't ask for a new one, so it
            // stays open for the life of this object once created.
            SqlConnection Conexao = null;

            if (this._ConexaoUltima == null || Nova)
            {
                // ConexaoTexto must be set before the first query; the defaults below are appended
                // only when their keyword is absent, e.g. "Data source=x" gains ";initial
                // catalog=master", a user id and password pair and ";application name=" plus the
                // product name.
                string ConexaoTexto = this.ConexaoTexto;

                // The keyword checks are case-insensitive substring matches on the lowered text.
                if (!ConexaoTexto.ToLower().Contains("initial catalog="))
                    ConexaoTexto += ";initial catalog=master";

                // Credentials are appended only when none of the three authentication keywords
                // appears, so a string with integrated security is left alone.
                if (!(ConexaoTexto.ToLower().Contains("integrated security=") ||
                      ConexaoTexto.ToLower().Contains("user id=") || 
                      ConexaoTexto.ToLower().Contains("password=")))
                    ConexaoTexto += ";user id=app_user;password=PASSWORD_PLACEHOLDER";

                if (!ConexaoTexto.ToLower().Contains("application name="))
                {
                    ConexaoTexto += ";application name=" +
                                    Application.ProductName;
                }

                Conexao = new SqlConnection(ConexaoTexto);

                if (Conexao.State != ConnectionState.Open)
                    Conexao.Open();

                // A connection opened with Nova is not cached and belongs to the caller, which
                // must close it; tabelaObter does this.
                if (!Nova) this._ConexaoUltima = Conexao;
            }
            else
                Conexao = this._ConexaoUltima;

            return Conexao;
        }

        public string SQLTextoObter(string Handle, bool Preview = false)
        {
            // Preview keeps the first 256 characters and appends "..." when the text is longer,
            // e.g. a 300-character batch returns 256 characters plus "..."; otherwise the 999999
            // limit returns the text whole in practice.
            string Sql = string.Format(@"
                select  left(text, {0}) + case when len(text) > {0} then '...' else '' end
                from    sys.dm_exec_sql_text(convert(varbinary(max), @sql_handle, 1))
                ", Preview ? 256 : 999999);

            var Parametros = new Dictionary<string, object>
            {
                {"sql_handle", Handle}
            };

            // The handle is the hex text produced by the style-1 conversion in Monitorar, and
            // style 1 converts it back to binary; the query runs on a throwaway connection so the
            // cached one is left untouched.
            DataTable Tabela = this.tabelaObter(Sql, Parametros, true);

            string Texto = null;

            // Returns null when the handle no longer resolves to a row or the text column is NULL.
            if (Tabela.Rows.Count > 0)
                Texto = ((Tabela.Rows[0][0] != DBNull.Value) ? (string)Tabela.Rows[0][0] : null);

            return Texto;
        }
        
        public string PlanoExecucaoParametrosObter(string Handle)
        {
            string Sql = @"
                select  query_plan
                from    sys.dm_exec_query_plan(convert(varbinary(max), @plan_handle, 1))
                ";

            var Parametros = new Dictionary<string, object>
            {
                {"plan_handle", Handle}
            };

            DataTable Tabela = this.tabelaObter(Sql, Parametros, true);

            string Texto = null;

            if (Tabela.Rows.Count > 0)
            {
                // Returns null when the plan is missing or empty, or when it has no ParameterList
                // element.
                string Plano = ((Tabela.Rows[0][0] != DBNull.Value) ? (string)Tabela.Rows[0][0] : null);                

                if (!string.IsNullOrEmpty(Plano))
                {
                    XmlDocument Xml = new XmlDocument();
                    // query_plan is showplan XML, and only its first ParameterList element is
                    // read.
                    Xml.LoadXml(Plano);
                    var Tags = Xml.GetElementsByTagName("ParameterList");

                    if (Tags.Count > 0)
                    {
                        var Tag = Tags[0];

                        foreach (XmlElement Node in Tag.ChildNodes)
                        {
                            if (Node.HasAttribute("Column"))
                            {
                                string Coluna = Node.Attributes["Column"].Value;
                                // Each parameter with a Column attribute becomes "Column =
                                // ParameterCompiledValue, ", e.g. @a with (1) and @b with ('x')
                                // give "@a = (1), @b = ('x'), ".
                                string Valor = Node.Attributes["ParameterCompiledValue"].Value;

                                Texto += $"{Coluna} = {Valor}, ";
                            }
                            else
                            {
                                // Children without a Column attribute are kept verbatim inside SQL
                                // comment markers.
                                Texto += "/*" + Node.OuterXml + "*/";
                            }
                        }

                        // Removes the trailing ", " left by the last parameter.
                        Texto = Texto.Remove(Texto.Length - ", ".Length);
                    }
                }
            }

            return Texto;
        }

        public DataTable Bancos()
        {
            DataTable Tabela;

            // The leading NULL row sorts first under ascending order, giving lists an empty first
            // entry that stands for "no filter".
            Tabela = this.tabelaObter(@"
                select  null name
                union all
                select  name
                from    sys.databases
                order by name
                ");

            return Tabela;
        }

        public DataTable Hosts(HostCampo Campo)
        {
            string Col;
            // The column is chosen only from these fixed strings, so the formatted SQL never
            // contains caller text.
            switch (Campo)
            {
                case HostCampo.IP:
                    Col = "c.client_net_address";
                    break;
                case HostCampo.Nome:
                    Col = "s.host_name";
                    break;
                case HostCampo.Id:
                    Col = "s.host_process_id";
                    break;
                case HostCampo.Programa:                    
                    Col = "s.program_name";
                    break;
                case HostCampo.SessaoId:
                    Col = "s.session_id";
                    break;
                default:
                    // The constant 1 makes the query return the NULL row plus a single row of 1.
                    Col = "1";
                    break;
            }

            DataTable Tabela;

            // Joining connections to sessions limits the list to user sessions that have a
            // connection; DISTINCT collapses repeated values before the NULL row is added.
            Tabela = this.tabelaObter(string.Format(@"
                select  null host

                union   all

                select	distinct {0}
                from	sys.dm_exec_connections c
                inner	join sys.dm_exec_sessions s
                on		s.session_id = c.session_id

                order   by host

                ", Col));

            return Tabela;
        }

        //***********************************************************************
        //PROPRIEDADES:
        //***********************************************************************
        public string ConexaoTexto
        {
            get; set;
        }

        public MonitoramentoTipo Tipo
        {
            get; set;
        }

        public string Banco
        {
            get; set;
        }

        public string Host
        {
            get; set;
        }

        public int? HostProcessoId { get; set; }

        public string Programa
        {
            get; set;
        }

        public string IP
        {
            get; set;
        }

        /// <summary>
        /// Compared against total_elapsed_time, which sys.dm_exec_requests reports in milliseconds;
        /// only the Requisicao query uses it.
        /// </summary>
        public int? TempoMinimo
        {
            get; set;
        }

        public int? SessaoId { get; set; }

        //***********************************************************************
        //FUNÇÕES:
        //***********************************************************************
        public DataTable Monitorar()
        {
            string Sql;

            // Requisicao lists requests currently executing; Estatistica lists aggregate
            // statistics for statements in the plan cache.
            if (this.Tipo == MonitoramentoTipo.Requisicao)
            {
                // Placeholder columns such as sql_text, plan_parameters, refreshed and the
                // received flags start as NULL or 0. The offset history seeds
                // "start;end;elapsed;elapsed; " plus CRLF, e.g. "0;-1;120;120; \r\n". The
                // process-id condition drops sessions whose host_process_id equals this program's
                // process id, so the monitor does not list its own queries.
                Sql = @"
                select	r.session_id
					,	r.request_id
                    ,   r.start_time
					,	r.command
					,	sql_text						=	cast(null as varchar(max))
					,	plan_parameters					=	cast(null as varchar(max))
                    ,	r.total_elapsed_time
                    ,   client_elapsed_time             =   0
					,	r.row_count
					,	refreshed						=	0
                    ,	r.status
                    ,	database_name                   =   d.name
					,	c.connect_time
					,	c.client_net_address
					,	s.login_time
					,	s.host_name
					,	s.program_name
					,	s.host_process_id
					,	s.login_name
					,	r.transaction_id
                    ,	r.blocking_session_id
					,	r.open_transaction_count
					,	r.open_resultset_count
					,	r.percent_complete
					,	r.estimated_completion_time
                    ,	transaction_isolation_level     =   case r.transaction_isolation_level
                                                                when 0 then 'Unspecified'
                                                                when 1 then 'ReadUncomitted'
                                                                when 2 then 'ReadCommitted'
                                                                when 3 then 'Repeatable'
                                                                when 4 then 'Serializable'
                                                                when 5 then 'Snapshot'
                                                                else 'Other'
                                                            end

                    ,   sql_handle						=	convert(varchar(max), r.sql_handle, 1)
                    ,	text_received					=	cast(0 as bit)
                    ,	plan_handle						=	convert(varchar(max), r.plan_handle, 1)
                    ,	parameter_received				=	cast(0 as bit)
                    ,   r.statement_start_offset
                    ,   r.statement_end_offset
                    ,   statement_start_end_offset_history=   cast(r.statement_start_offset as varchar(max)) + ';' + 
                                                              cast(r.statement_end_offset as varchar(max)) + ';' +
                                                              cast(r.total_elapsed_time as varchar(max)) + ';' +
                                                              cast(r.total_elapsed_time as varchar(max)) + ';' +
                                                              ' ' + char(13) + char(10)
                    ,   client_start_time               =   @client_start_time
                    ,   client_refreshed_time           =   cast(null as datetime)
                from	sys.dm_exec_requests r
                inner	join sys.dm_exec_connections c
                on		c.connection_id = r.connection_id
                inner	join sys.dm_exec_sessions s
                on		s.session_id = r.session_id
                inner	join sys.databases d	
                on		d.database_id = r.database_id

                cross   apply sys.dm_exec_sql_text(r.sql_handle) t

                --where	r.query_hash is not null
                where   r.sql_handle is not null
                and     s.host_process_id <> @hostProcessoIgnorarId

                --where   s.program_name != @programaIgnorar
				and		(@banco is null or d.name like @banco)

				and		(@host is null or s.host_name like @host)
				and		(@hostProcessoId is null or s.host_process_id like @hostProcessoId)
				and		(@programa is null or s.program_name like @programa)
				and		(@ip is null or c.client_net_address like @ip)	
				and		(@tempoMinimo is null or r.total_elapsed_time > @tempoMinimo)
                and     (@sessaoId is null or r.session_id = @sessaoId)

                ";
            }
            else
            {
                // Here only @banco filters; the database comes from the plan's dbid attribute, and
                // the other parameters are sent but not referenced.
                Sql = @"
                select	s.plan_generation_num
					,	s.creation_time
					,	s.last_execution_time
					,	s.execution_count
					,	s.total_worker_time
					,	s.last_worker_time
					,	s.min_worker_time
					,	s.max_worker_time
					,	s.total_elapsed_time
					,	s.last_elapsed_time
					,	s.min_elapsed_time
					,	s.max_elapsed_time
					,	s.total_rows
					,	s.last_rows
					,	s.min_rows
					,	s.max_rows
					,	sql_text						=	cast(null as varchar(max))
					,	plan_parameters					=	cast(null as varchar(max))
					,	refreshed						=	0
                    ,	database_name                   =   db_name(cast(pa.value as int))
                    ,   sql_handle						=	convert(varchar(max), s.sql_handle, 1)
                    ,	text_received					=	cast(0 as bit)
					,	plan_handle						=	convert(varchar(max), s.plan_handle, 1)
                    ,	parameter_received				=	cast(0 as bit)
					,	s.statement_start_offset
					,	s.statement_end_offset
                    ,   statement_start_end_offset_history=   cast(statement_start_offset as varchar(max)) + ';' + 
                                                              cast(statement_end_offset as varchar(max)) + ';' + 
                                                              cast(total_elapsed_time as varchar(max)) + ';' +
                                                              cast(total_elapsed_time as varchar(max)) + ';' +
                                                              ' ' + char(13) + char(10)
                    ,   client_start_time               =   @client_start_time
                    ,   client_refreshed_time           =   cast(null as datetime)

                    ,   client_elapsed_time             =   cast(null as int)
                from	sys.dm_exec_query_stats s
                cross   apply sys.dm_exec_plan_attributes(s.plan_handle) pa     
				where   pa.attribute = 'dbid'
				and     (@banco is null or db_name(cast(pa.value as int)) like @banco)

                --DBCC FREEPROCCACHE

                ";
            }

            // Empty strings and zero or negative numbers become DBNull so the matching "@x is null
            // or" clause switches that filter off. For example, TempoMinimo 0 applies no time
            // filter, while 500 keeps only requests running longer than 500 ms. Text filters are
            // used with LIKE, so % wildcards work.
            var Parametros = new Dictionary<string, object>
            {
                {"programaIgnorar", Application.ProductName },
                {"banco", (!string.IsNullOrEmpty(this.Banco) ? this.Banco : (object)DBNull.Value)},
                {"host", (!string.IsNullOrEmpty(this.Host) ? this.Host : (object)DBNull.Value)},
                {"hostProcessoIgnorarId", Process.GetCurrentProcess().Id},
                {"hostProcessoId", (this.HostProcessoId.HasValue && this.HostProcessoId > 0 ? (object)this.HostProcessoId : DBNull.Value)},
                {"programa", (!string.IsNullOrEmpty(this.Programa) ? (object)this.Programa : DBNull.Value)},
                {"ip", (!string.IsNullOrEmpty(this.IP) ? this.IP : (object)DBNull.Value)},
                {"tempoMinimo", (this.TempoMinimo.HasValue && this.TempoMinimo > 0 ? this.TempoMinimo : (object)DBNull.Value)},
                {"sessaoId", (this.SessaoId.HasValue && this.SessaoId > 0 ? this.SessaoId : (object)DBNull.Value)},
                {"client_start_time", DateTime.Now }
            };

            // Runs on the cached connection, so repeated refreshes reuse one session.
            DataTable Tabela = this.tabelaObter(Sql, Parametros);

            return Tabela;
        }

        private DataTable tabelaObter(string SQL,
                                      Dictionary<string, object> Parametros = null,
                                      bool ConexaoNova = false)
        {
            // With ConexaoNova false this is the shared cached connection, which is not closed
            // here.
            SqlConnection Conexao = this.ConexaoObter(ConexaoNova);

            SqlCommand Comando = new SqlCommand(SQL, Conexao);

            if (Parametros != null)
            {
                // Dictionary keys are used as parameter names as they stand.
                foreach (var Param in Parametros)
                    Comando.Parameters.AddWithValue(Param.Key, Param.Value);
            }

            SqlDataAdapter AD = new SqlDataAdapter(Comando);

            DataTable Tab = new DataTable();
            try
            {
                // Fill opens and closes nothing here because the connection is already open from
                // ConexaoObter.
                AD.Fill(Tab);
            }
            finally
            {
                // The throwaway connection is closed even when the query fails.
                if (ConexaoNova)
                {
                    Conexao.Close();
                    Conexao.Dispose();
                    Conexao = null;
                }
            }

            return Tab;
        }
    }
}
