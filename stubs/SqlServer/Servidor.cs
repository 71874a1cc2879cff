// Stand-in for a SQL Server, so that SQLMonitor can run and be tested where no SQL Server can be had.
// It is not a database engine: it speaks TDS 7.4 without encryption on 127.0.0.1, accepts any SQL
// login, answers the catalog queries that SQLMonitor's Monitor class sends from its own live state
// (sessions, requests in progress, plan cache) and runs WAITFOR DELAY. Anything else is an error.
//
// mono SqlServer.exe [port] [database ...]      (port 1433 unless given)
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SqlServer
{
    public class Servidor
    {
        private readonly TcpListener _ouvinte;
        private readonly List<string> _bancos = new List<string> { "master", "tempdb", "model", "msdb" };
        private readonly object _trava = new object();
        private readonly List<Sessao> _sessoes = new List<Sessao>();
        private readonly List<Requisicao> _requisicoes = new List<Requisicao>();
        private readonly List<Plano> _planos = new List<Plano>();
        private int _sessaoProxima = 51;
        private long _transacaoProxima = 1000;

        public static void Main(string[] Argumentos)
        {
            var servidor = new Servidor(Argumentos.Length > 0 ? int.Parse(Argumentos[0]) : 1433, Argumentos.Skip(1));
            servidor.Iniciar();
            Console.WriteLine("SqlServer stand-in listening on 127.0.0.1:" + servidor.Porta);
            Thread.Sleep(Timeout.Infinite);
        }

        public Servidor(int Porta, IEnumerable<string> Bancos)
        {
            _ouvinte = new TcpListener(IPAddress.Loopback, Porta);
            _bancos.AddRange(Bancos);
        }

        public int Porta => ((IPEndPoint)_ouvinte.LocalEndpoint).Port;

        public void Iniciar()
        {
            _ouvinte.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient cliente;
                    try { cliente = _ouvinte.AcceptTcpClient(); }
                    catch { return; }
                    new Thread(() => atender(cliente)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        //***********************************************************************
        //ESTADO:
        //***********************************************************************
        private class Sessao
        {
            public short Id;
            public DateTime Login;
            public string Host, Programa, Usuario, Endereco, Banco;
            public int ProcessoId;
        }

        private class Requisicao
        {
            public Sessao Sessao;
            public DateTime Inicio;
            public string SqlHandle, PlanHandle, Situacao = "running", Comando = "SELECT";
            public int Inicial, Final = -1;
            public long TransacaoId;
        }

        private class Plano
        {
            public string SqlHandle, PlanHandle, Texto, Banco;
            public List<KeyValuePair<string, string>> Parametros;
            public int Inicial, Final;
            public DateTime Criacao, Ultima;
            public long Execucoes;
            public long[] Trabalho = new long[4], Decorrido = new long[4], Linhas = new long[4];
        }

        private class Coluna
        {
            public string Nome, Tipo;
            public Coluna(string Nome, string Tipo) { this.Nome = Nome; this.Tipo = Tipo; }
        }

        private class Resultado
        {
            public List<Coluna> Colunas;
            public List<object[]> Linhas = new List<object[]>();

            /// <summary>
            /// The columns as "name type,name type,...", in the order of the SQL.
            /// </summary>
            public Resultado(string Definicao)
            {
                Colunas = Definicao.Split(',').Select(ite => new Coluna(ite.Split(' ')[0], ite.Split(' ')[1])).ToList();
            }
        }

        private static string hash(string Texto)
        {
            using (var sha = SHA256.Create())
                return "0x" + string.Concat(sha.ComputeHash(Encoding.Unicode.GetBytes(Texto)).Select(ite => ite.ToString("X2")));
        }

        //***********************************************************************
        //CONEXÃO:
        //***********************************************************************
        private void atender(TcpClient Cliente)
        {
            Sessao sessao = null;
            using (Cliente)
            using (var fluxo = Cliente.GetStream())
            {
                var tds = new Tds(fluxo);
                try
                {
                    // Each connection is served on its own thread, one message at a time. An
                    // attention message sent while a WAITFOR sleeps is therefore read only after
                    // the batch has finished, and is then just acknowledged, whereas SQL Server
                    // cancels the running batch when attention arrives.
                    while (true)
                    {
                        byte tipo;
                        byte[] dados = tds.Ler(out tipo);
                        if (dados == null) break;

                        if (tipo == 0x12) tds.Enviar(0x04, preLogin());
                        else if (tipo == 0x10)
                        {
                            sessao = login(dados, tds, ((IPEndPoint)Cliente.Client.RemoteEndPoint).Address.ToString());
                            if (sessao == null) break;
                        }
                        else if (tipo == 0x06) tds.Enviar(0x04, done(0x0020, 0, 0));
                        else if (sessao != null && (tipo == 0x01 || tipo == 0x03)) tds.Enviar(0x04, executar(sessao, tipo, dados));
                        else break;
                    }
                }
                catch (IOException)
                {
                }
                catch (Exception ex)
                {
                    // An unreadable message ends only this session.
                    Console.Error.WriteLine(ex);
                }
                finally
                {
                    lock (_trava) _sessoes.Remove(sessao);
                }
            }
        }

        private static byte[] preLogin()
        {
            // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS, terminator.
            var opcoes = new[] { new byte[] { 16, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
            var m = new MemoryStream();
            int deslocamento = opcoes.Length * 5 + 1;
            for (int i = 0; i < opcoes.Length; i++)
            {
                m.WriteByte((byte)i);
                m.WriteByte((byte)(deslocamento >> 8)); m.WriteByte((byte)deslocamento);
                m.WriteByte(0); m.WriteByte((byte)opcoes[i].Length);
                deslocamento += opcoes[i].Length;
            }
            m.WriteByte(0xFF);
            foreach (var opcao in opcoes) m.Write(opcao, 0, opcao.Length);
            return m.ToArray();
        }

        /// <summary>
        /// Only the client process id, host, user, program, database and packet size are read from
        /// the login message. An unknown database is the only reason a login is refused here, where
        /// SQL Server checks the credentials first.
        /// </summary>
        private Sessao login(byte[] Dados, Tds Conexao, string Endereco)
        {
            Func<int, string> texto = pos => Encoding.Unicode.GetString(Dados, BitConverter.ToUInt16(Dados, pos), BitConverter.ToUInt16(Dados, pos + 2) * 2);

            var sessao = new Sessao()
            {
                Login = DateTime.Now,
                ProcessoId = BitConverter.ToInt32(Dados, 16),
                Host = texto(36),
                Usuario = texto(40),
                Programa = texto(48),
                Banco = texto(68),
                Endereco = Endereco
            };
            if (sessao.Banco == "") sessao.Banco = "master";
            Conexao.PacoteTamanho = Math.Max(512, Math.Min(32767, BitConverter.ToInt32(Dados, 8)));

            var r = new Escritor();
            string banco = _bancos.FirstOrDefault(ite => string.Equals(ite, sessao.Banco, StringComparison.OrdinalIgnoreCase));
            if (banco == null)
            {
                erro(r, 4060, $"Cannot open database \"{sessao.Banco}\" requested by the login. The login failed.");
                r.Bytes(done(0x0002, 0, 0));
                Conexao.Enviar(0x04, r.ToArray());
                return null;
            }
            sessao.Banco = banco;

            lock (_trava)
            {
                sessao.Id = (short)_sessaoProxima++;
                _sessoes.Add(sessao);
            }

            ambiente(r, 1, w => w.BVarchar(banco), w => w.BVarchar("master"));
            ambiente(r, 7, w => { w.Byte(5); w.Bytes(Tds.Colacao); }, w => w.Byte(0));
            ambiente(r, 4, w => w.BVarchar(Conexao.PacoteTamanho.ToString()), w => w.BVarchar("4096"));

            var ack = new Escritor();
            ack.Byte(1);
            ack.Bytes(new byte[] { 0x74, 0, 0, 4 });
            ack.BVarchar("SqlServer stand-in");
            ack.Bytes(new byte[] { 16, 0, 0x07, 0xD0 });
            r.Byte(0xAD); r.UShort(ack.Tamanho); r.Bytes(ack.ToArray());
            r.Bytes(done(0, 0, 0));
            Conexao.Enviar(0x04, r.ToArray());
            return sessao;
        }

        private static void ambiente(Escritor r, byte Tipo, Action<Escritor> Novo, Action<Escritor> Antigo)
        {
            var e = new Escritor();
            e.Byte(Tipo); Novo(e); Antigo(e);
            r.Byte(0xE3); r.UShort(e.Tamanho); r.Bytes(e.ToArray());
        }

        private static void erro(Escritor r, int Numero, string Mensagem)
        {
            var e = new Escritor();
            e.Int(Numero); e.Byte(1); e.Byte(Numero == 4060 ? (byte)11 : (byte)16);
            e.UShort(Mensagem.Length); e.Texto(Mensagem);
            e.BVarchar("SqlServer"); e.BVarchar(""); e.Int(1);
            r.Byte(0xAA); r.UShort(e.Tamanho); r.Bytes(e.ToArray());
        }

        private static byte[] done(int Situacao, int Comando, long Linhas)
        {
            var e = new Escritor();
            e.Byte(0xFD); e.UShort(Situacao); e.UShort(Comando); e.Long(Linhas);
            return e.ToArray();
        }

        //***********************************************************************
        //EXECUÇÃO:
        //***********************************************************************
        private byte[] executar(Sessao Sessao, byte Tipo, byte[] Dados)
        {
            var leitor = new Leitor(Dados);
            leitor.Pular((int)BitConverter.ToUInt32(Dados, 0));   // ALL_HEADERS

            string sql, definicoes = "";
            var parametros = new List<KeyValuePair<string, object>>();

            if (Tipo == 0x01)
                sql = leitor.Texto((Dados.Length - leitor.Posicao) / 2);
            else
            {
                // The procedure comes by name, or as 0xFFFF and its id (10 is sp_executesql).
                int tamanho = leitor.UShort();
                bool executesql = tamanho == 0xFFFF ? leitor.UShort() == 10 : leitor.Texto(tamanho).ToLower() == "sp_executesql";
                leitor.UShort();
                while (leitor.Posicao < Dados.Length)
                    parametros.Add(leitor.Parametro());

                // Only sp_executesql is run by RPC, named or given as procedure id 10, and only
                // with its statement parameter. Any other procedure gets error 2812, which SQL
                // Server raises only when the procedure does not exist.
                if (!executesql || parametros.Count == 0)
                {
                    var recusa = new Escritor();
                    erro(recusa, 2812, "The SqlServer stand-in runs only sp_executesql.");
                    recusa.Bytes(done(0x0002, 0, 0));
                    return recusa.ToArray();
                }
                sql = (string)parametros[0].Value;
                definicoes = parametros.Count > 1 ? (string)parametros[1].Value ?? "" : "";
                parametros.RemoveRange(0, Math.Min(2, parametros.Count));
            }

            var requisicao = new Requisicao()
            {
                Sessao = Sessao,
                Inicio = DateTime.Now,
                SqlHandle = hash(sql),
                PlanHandle = hash(sql + definicoes)
            };
            var valores = parametros.ToDictionary(ite => ite.Key.TrimStart('@').ToLower(), ite => ite.Value);

            lock (_trava)
            {
                // Every request takes the next number from a server-wide counter starting at 1000,
                // even requests on the same session, whereas SQL Server reports the id of the
                // transaction the request runs in.
                requisicao.TransacaoId = _transacaoProxima++;
                _requisicoes.Add(requisicao);
            }

            var r = new Escritor();
            try
            {
                // A batch of WAITFOR DELAY statements only, separated by blanks or semicolons.
                var espera = new Regex(@"waitfor\s+delay\s+('[^']*'|@\w+)", RegexOptions.IgnoreCase);
                var esperas = espera.Matches(sql);
                string resto = Regex.Replace(espera.Replace(sql, ""), @"[\s;]", "");

                if (esperas.Count > 0 && resto == "")
                {
                    for (int i = 0; i < esperas.Count; i++)
                    {
                        var cronometro = Stopwatch.StartNew();
                        string demora = esperas[i].Groups[1].Value;
                        object valor = demora.Trim('\'');
                        if (demora.StartsWith("@")) valores.TryGetValue(demora.Substring(1).ToLower(), out valor);
                        TimeSpan tempo = valor is DateTime ? ((DateTime)valor).TimeOfDay : TimeSpan.Parse(Convert.ToString(valor), CultureInfo.InvariantCulture);

                        lock (_trava)
                        {
                            requisicao.Situacao = "suspended";
                            requisicao.Comando = "WAITFOR";
                            requisicao.Inicial = esperas[i].Index * 2;
                            requisicao.Final = i == esperas.Count - 1 ? -1 : (esperas[i].Index + esperas[i].Length) * 2;
                        }
                        var plano = planoObter(requisicao, sql, parametros);
                        Thread.Sleep(tempo);
                        planoContar(plano, 0, (long)(cronometro.Elapsed.TotalMilliseconds * 1000), 0);
                    }
                    r.Bytes(done(0, 0, 0));
                }
                else
                {
                    var cronometro = Stopwatch.StartNew();
                    var plano = planoObter(requisicao, sql, parametros);
                    Resultado resultado;
                    lock (_trava) resultado = consultar(sql, valores);
                    escrever(r, resultado);
                    long decorrido = (long)(cronometro.Elapsed.TotalMilliseconds * 1000);
                    // Worker time is recorded as the whole elapsed time of the lookup and the
                    // writing of the result, where SQL Server records CPU time.
                    planoContar(plano, decorrido, decorrido, resultado.Linhas.Count);
                }
            }
            catch (Exception ex)
            {
                r = new Escritor();
                // Any failure, from an unsupported statement to an unreadable delay, reaches the
                // client as error 50000 at severity 16 with the .NET exception's message, where
                // SQL Server raises its own error number for each case.
                erro(r, 50000, ex.Message);
                r.Bytes(done(0x0002, 0, 0));
            }
            finally
            {
                lock (_trava) _requisicoes.Remove(requisicao);
            }
            return r.ToArray();
        }

        /// <summary>
        /// The plan cache entry of the request's running statement in its database, made when it
        /// first runs there.
        /// </summary>
        private Plano planoObter(Requisicao Requisicao, string Sql, List<KeyValuePair<string, object>> Parametros)
        {
            lock (_trava)
            {
                // Plan entries are never removed while the process runs, where SQL Server's plan
                // cache evicts entries over time.
                var plano = _planos.FirstOrDefault(ite => ite.PlanHandle == Requisicao.PlanHandle && ite.Inicial == Requisicao.Inicial && ite.Banco == Requisicao.Sessao.Banco);
                if (plano == null)
                {
                    plano = new Plano()
                    {
                        SqlHandle = Requisicao.SqlHandle,
                        PlanHandle = Requisicao.PlanHandle,
                        Texto = Sql,
                        Banco = Requisicao.Sessao.Banco,
                        Inicial = Requisicao.Inicial,
                        Final = Requisicao.Final,
                        Criacao = DateTime.Now,
                        Parametros = Parametros.Select(ite => new KeyValuePair<string, string>(ite.Key, literal(ite.Value))).ToList()
                    };
                    _planos.Add(plano);
                }
                return plano;
            }
        }

        private void planoContar(Plano Plano, long Trabalho, long Decorrido, long Linhas)
        {
            lock (_trava)
            {
                Plano.Ultima = DateTime.Now;
                Plano.Execucoes++;
                foreach (var par in new[] { Tuple.Create(Plano.Trabalho, Trabalho), Tuple.Create(Plano.Decorrido, Decorrido), Tuple.Create(Plano.Linhas, Linhas) })
                {
                    // total, last, min, max
                    par.Item1[0] += par.Item2;
                    par.Item1[1] = par.Item2;
                    par.Item1[2] = Plano.Execucoes == 1 ? par.Item2 : Math.Min(par.Item1[2], par.Item2);
                    par.Item1[3] = Math.Max(par.Item1[3], par.Item2);
                }
            }
        }

        private static string literal(object Valor)
        {
            if (Valor == null) return "NULL";
            if (Valor is string) return "N'" + ((string)Valor).Replace("'", "''") + "'";
            if (Valor is DateTime) return "'" + ((DateTime)Valor).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
            return "(" + Convert.ToString(Valor, CultureInfo.InvariantCulture) + ")";
        }

        //***********************************************************************
        //CONSULTAS:
        //***********************************************************************
        private Resultado consultar(string Sql, Dictionary<string, object> Valores)
        {
            string sql = Sql.ToLower();
            Func<string, object> valor = nome => Valores.TryGetValue(nome, out object v) ? v : null;

            // The answer is chosen by which catalog view name the lowercased text contains, tested
            // in this order, so a query naming both sys.dm_exec_requests and sys.dm_exec_sql_text
            // gets the requests answer. The select list, joins and ordering are not parsed; only
            // the parameter values act as filters.
            if (sql.Contains("sys.dm_exec_requests")) return requisicoes(valor);
            if (sql.Contains("sys.dm_exec_query_stats")) return estatisticas(valor);
            if (sql.Contains("sys.dm_exec_sql_text"))
            {
                int tamanho = int.Parse(Regex.Match(sql, @"left\s*\(\s*text\s*,\s*(\d+)\s*\)").Groups[1].Value);
                var resultado = new Resultado(" nvarchar(max)");
                var plano = _planos.FirstOrDefault(ite => string.Equals(ite.SqlHandle, (string)valor("sql_handle"), StringComparison.OrdinalIgnoreCase));
                if (plano != null)
                    resultado.Linhas.Add(new object[] { plano.Texto.Length > tamanho ? plano.Texto.Substring(0, tamanho) + "..." : plano.Texto });
                return resultado;
            }
            if (sql.Contains("sys.dm_exec_query_plan"))
            {
                var resultado = new Resultado("query_plan xml");
                var plano = _planos.FirstOrDefault(ite => string.Equals(ite.PlanHandle, (string)valor("plan_handle"), StringComparison.OrdinalIgnoreCase));
                if (plano != null)
                    resultado.Linhas.Add(new object[] { planoXml(plano) });
                return resultado;
            }
            if (sql.Contains("sys.databases"))
            {
                var resultado = new Resultado("name nvarchar(128)");
                resultado.Linhas.Add(new object[] { null });
                resultado.Linhas.AddRange(_bancos.OrderBy(ite => ite, StringComparer.OrdinalIgnoreCase).Select(ite => new object[] { ite }));
                return resultado;
            }
            if (sql.Contains("sys.dm_exec_connections"))
            {
                string campo = Regex.Match(sql, @"select\s+distinct\s+([\w\.]+)").Groups[1].Value;
                var campos = new Dictionary<string, Tuple<string, Func<Sessao, object>>>
                {
                    { "c.client_net_address", Tuple.Create("varchar(48)", new Func<Sessao, object>(s => s.Endereco)) },
                    { "s.host_name", Tuple.Create("nvarchar(128)", new Func<Sessao, object>(s => s.Host)) },
                    { "s.host_process_id", Tuple.Create("int", new Func<Sessao, object>(s => s.ProcessoId)) },
                    { "s.program_name", Tuple.Create("nvarchar(128)", new Func<Sessao, object>(s => s.Programa)) },
                    { "s.session_id", Tuple.Create("smallint", new Func<Sessao, object>(s => s.Id)) },
                };
                var escolhido = campos.ContainsKey(campo) ? campos[campo] : Tuple.Create("int", new Func<Sessao, object>(s => 1));

                var resultado = new Resultado("host " + escolhido.Item1);
                resultado.Linhas.Add(new object[] { null });
                resultado.Linhas.AddRange(_sessoes.Select(escolhido.Item2).Distinct().OrderBy(ite => ite is string ? ((string)ite).ToLower() : ite).Select(ite => new object[] { ite }));
                return resultado;
            }

            throw new NotSupportedException("The SqlServer stand-in does not run this statement: it answers SQLMonitor's queries and runs WAITFOR DELAY only.");
        }

        /// <summary>
        /// LIKE with % and _, case-insensitive; a null pattern is no filter.
        /// </summary>
        private static bool como(object Valor, object Padrao)
        {
            if (Padrao == null) return true;
            if (Valor == null) return false;
            string regex = "^" + Regex.Escape(Convert.ToString(Padrao, CultureInfo.InvariantCulture).TrimEnd()).Replace("%", ".*").Replace("_", ".") + "$";
            return Regex.IsMatch(Convert.ToString(Valor, CultureInfo.InvariantCulture).TrimEnd(), regex, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        private Resultado requisicoes(Func<string, object> Valor)
        {
            var resultado = new Resultado("session_id smallint,request_id int,start_time datetime,command nvarchar(32),sql_text varchar(max),plan_parameters varchar(max)," +
                                    "total_elapsed_time int,client_elapsed_time int,row_count bigint,refreshed int,status nvarchar(30),database_name nvarchar(128)," +
                                    "connect_time datetime,client_net_address varchar(48),login_time datetime,host_name nvarchar(128),program_name nvarchar(128)," +
                                    "host_process_id int,login_name nvarchar(128),transaction_id bigint,blocking_session_id smallint,open_transaction_count int," +
                                    "open_resultset_count int,percent_complete real,estimated_completion_time bigint,transaction_isolation_level varchar(14)," +
                                    "sql_handle varchar(max),text_received bit,plan_handle varchar(max),parameter_received bit,statement_start_offset int," +
                                    "statement_end_offset int,statement_start_end_offset_history varchar(max),client_start_time datetime,client_refreshed_time datetime");

            foreach (var r in _requisicoes)
            {
                var s = r.Sessao;
                int decorrido = (int)(DateTime.Now - r.Inicio).TotalMilliseconds;

                if (s.ProcessoId == Convert.ToInt32(Valor("hostprocessoignorarid")) ||
                    !como(s.Banco, Valor("banco")) || !como(s.Host, Valor("host")) ||
                    !como(s.ProcessoId, Valor("hostprocessoid")) || !como(s.Programa, Valor("programa")) ||
                    !como(s.Endereco, Valor("ip")) ||
                    (Valor("tempominimo") != null && decorrido <= Convert.ToInt32(Valor("tempominimo"))) ||
                    (Valor("sessaoid") != null && s.Id != Convert.ToInt32(Valor("sessaoid"))))
                    continue;

                // Several columns are fixed here, unlike SQL Server's live values: request_id,
                // row_count, blocking_session_id and open_transaction_count are 0,
                // open_resultset_count is 1, percent_complete is 0, the isolation level is always
                // ReadCommitted, and connect_time equals login_time.
                resultado.Linhas.Add(new object[]
                {
                    s.Id, 0, r.Inicio, r.Comando, null, null, decorrido, 0, 0L, 0, r.Situacao, s.Banco,
                    s.Login, s.Endereco, s.Login, s.Host, s.Programa, s.ProcessoId, s.Usuario, r.TransacaoId, (short)0, 0,
                    1, 0f, 0L, "ReadCommitted", r.SqlHandle, false, r.PlanHandle, false, r.Inicial, r.Final,
                    $"{r.Inicial};{r.Final};{decorrido};{decorrido}; \r\n", Valor("client_start_time"), null
                });
            }
            return resultado;
        }

        private Resultado estatisticas(Func<string, object> Valor)
        {
            var resultado = new Resultado("plan_generation_num bigint,creation_time datetime,last_execution_time datetime,execution_count bigint," +
                                          "total_worker_time bigint,last_worker_time bigint,min_worker_time bigint,max_worker_time bigint," +
                                          "total_elapsed_time bigint,last_elapsed_time bigint,min_elapsed_time bigint,max_elapsed_time bigint," +
                                          "total_rows bigint,last_rows bigint,min_rows bigint,max_rows bigint," +
                                          "sql_text varchar(max),plan_parameters varchar(max),refreshed int,database_name nvarchar(128),sql_handle varchar(max),text_received bit," +
                                          "plan_handle varchar(max),parameter_received bit,statement_start_offset int,statement_end_offset int," +
                                          "statement_start_end_offset_history varchar(max),client_start_time datetime,client_refreshed_time datetime,client_elapsed_time int");

            foreach (var p in _planos.Where(ite => ite.Execucoes > 0 && como(ite.Banco, Valor("banco"))))
            {
                // plan_generation_num is always 1, as nothing here is ever recompiled, where SQL
                // Server raises it on each recompile.
                resultado.Linhas.Add(new object[]
                {
                    1L, p.Criacao, p.Ultima, p.Execucoes, p.Trabalho[0], p.Trabalho[1], p.Trabalho[2], p.Trabalho[3],
                    p.Decorrido[0], p.Decorrido[1], p.Decorrido[2], p.Decorrido[3], p.Linhas[0], p.Linhas[1], p.Linhas[2], p.Linhas[3],
                    null, null, 0, p.Banco, p.SqlHandle, false, p.PlanHandle, false, p.Inicial, p.Final,
                    $"{p.Inicial};{p.Final};{p.Decorrido[0]};{p.Decorrido[0]}; \r\n", Valor("client_start_time"), null, null
                });
            }
            return resultado;
        }

        private static string planoXml(Plano Plano)
        {
            // The plan holds only the statement text and the compiled parameter values, with none
            // of the operators or costs of the showplans SQL Server returns.
            var xml = new StringBuilder("<ShowPlanXML xmlns=\"http://schemas.microsoft.com/sqlserver/2004/07/showplan\" Version=\"1.5\"><BatchSequence><Batch><Statements>");
            xml.Append("<StmtSimple StatementText=\"" + System.Security.SecurityElement.Escape(Plano.Texto) + "\"><QueryPlan>");
            if (Plano.Parametros.Count > 0)
            {
                xml.Append("<ParameterList>");
                foreach (var p in Plano.Parametros)
                    xml.Append("<ColumnReference Column=\"" + System.Security.SecurityElement.Escape(p.Key) + "\" ParameterCompiledValue=\"" + System.Security.SecurityElement.Escape(p.Value) + "\" />");
                xml.Append("</ParameterList>");
            }
            return xml.Append("</QueryPlan></StmtSimple></Statements></Batch></BatchSequence></ShowPlanXML>").ToString();
        }

        //***********************************************************************
        //RESULTADOS:
        //***********************************************************************
        private static void escrever(Escritor r, Resultado Resultado)
        {
            r.Byte(0x81);
            r.UShort(Resultado.Colunas.Count);
            foreach (var coluna in Resultado.Colunas)
            {
                r.Int(0); r.UShort(0x0001);
                string t = coluna.Tipo;
                switch (t)
                {
                    case "smallint": r.Byte(0x26); r.Byte(2); break;
                    case "int": r.Byte(0x26); r.Byte(4); break;
                    case "bigint": r.Byte(0x26); r.Byte(8); break;
                    case "real": r.Byte(0x6D); r.Byte(4); break;
                    case "datetime": r.Byte(0x6F); r.Byte(8); break;
                    case "bit": r.Byte(0x68); r.Byte(1); break;
                    case "xml": r.Byte(0xF1); r.Byte(0); break;
                    default:
                        int n = t.EndsWith("(max)") ? 0xFFFF : int.Parse(Regex.Match(t, @"\d+").Value) * (t.StartsWith("n") ? 2 : 1);
                        r.Byte(t.StartsWith("n") ? (byte)0xE7 : (byte)0xA7); r.UShort(n); r.Bytes(Tds.Colacao);
                        break;
                }
                r.BVarchar(coluna.Nome);
            }

            foreach (var linha in Resultado.Linhas)
            {
                r.Byte(0xD1);
                for (int i = 0; i < linha.Length; i++)
                {
                    string t = Resultado.Colunas[i].Tipo;
                    object v = linha[i];
                    if (t.EndsWith("(max)") || t == "xml")
                    {
                        if (v == null) { r.Long(-1); continue; }
                        byte[] b = t.StartsWith("n") || t == "xml" ? Encoding.Unicode.GetBytes((string)v) : Tds.Latin1.GetBytes((string)v);
                        r.Long(b.Length);
                        if (b.Length > 0) { r.Int(b.Length); r.Bytes(b); }
                        r.Int(0);
                    }
                    else if (t.Contains("char"))
                    {
                        if (v == null) { r.UShort(0xFFFF); continue; }
                        byte[] b = t.StartsWith("n") ? Encoding.Unicode.GetBytes((string)v) : Tds.Latin1.GetBytes((string)v);
                        r.UShort(b.Length); r.Bytes(b);
                    }
                    else if (v == null) r.Byte(0);
                    else if (t == "datetime")
                    {
                        var d = (DateTime)v;
                        r.Byte(8);
                        r.Int((d.Date - new DateTime(1900, 1, 1)).Days);
                        r.Int((int)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
                    }
                    else if (t == "real") { r.Byte(4); r.Bytes(BitConverter.GetBytes(Convert.ToSingle(v))); }
                    else if (t == "bit") { r.Byte(1); r.Byte((bool)v ? (byte)1 : (byte)0); }
                    else if (t == "smallint") { r.Byte(2); r.Bytes(BitConverter.GetBytes(Convert.ToInt16(v))); }
                    else if (t == "int") { r.Byte(4); r.Int(Convert.ToInt32(v)); }
                    else { r.Byte(8); r.Long(Convert.ToInt64(v)); }
                }
            }
            r.Bytes(done(0x0010, 0xC1, Resultado.Linhas.Count));
        }
    }

    //***********************************************************************
    //PROTOCOLO:
    //***********************************************************************
    internal class Tds
    {
        // Latin1_General_CI_AS (LCID 0x0409, sort id 52: code page 1252)
        public static readonly byte[] Colacao = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        public static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        private readonly Stream _fluxo;
        public int PacoteTamanho = 4096;

        public Tds(Stream Fluxo) { _fluxo = Fluxo; }

        private bool lerExato(byte[] Buffer, int Tamanho)
        {
            for (int lido = 0, n; lido < Tamanho; lido += n)
                if ((n = _fluxo.Read(Buffer, lido, Tamanho - lido)) <= 0) return false;
            return true;
        }

        /// <summary>
        /// Reads one message (one or more packets up to end of message); null when the client
        /// closed the connection.
        /// </summary>
        public byte[] Ler(out byte Tipo)
        {
            var mensagem = new MemoryStream();
            var cabecalho = new byte[8];
            Tipo = 0;
            while (true)
            {
                if (!lerExato(cabecalho, 8)) return null;
                Tipo = cabecalho[0];
                var dados = new byte[((cabecalho[2] << 8) | cabecalho[3]) - 8];
                if (!lerExato(dados, dados.Length)) return null;
                mensagem.Write(dados, 0, dados.Length);
                if ((cabecalho[1] & 0x01) != 0) return mensagem.ToArray();
            }
        }

        public void Enviar(byte Tipo, byte[] Dados)
        {
            int maximo = PacoteTamanho - 8;
            byte pacote = 1;
            for (int pos = 0; pos < Dados.Length || pos == 0; pos += maximo)
            {
                int n = Math.Min(maximo, Dados.Length - pos);
                bool ultimo = pos + n >= Dados.Length;
                var cabecalho = new byte[] { Tipo, (byte)(ultimo ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, pacote++, 0 };
                _fluxo.Write(cabecalho, 0, 8);
                _fluxo.Write(Dados, pos, n);
                if (ultimo) break;
            }
            _fluxo.Flush();
        }
    }

    internal class Escritor
    {
        private readonly MemoryStream _m = new MemoryStream();
        public int Tamanho => (int)_m.Length;
        public byte[] ToArray() => _m.ToArray();
        public void Byte(byte Valor) => _m.WriteByte(Valor);
        public void Bytes(byte[] Valor) => _m.Write(Valor, 0, Valor.Length);
        public void UShort(int Valor) => Bytes(BitConverter.GetBytes((ushort)Valor));
        public void Int(int Valor) => Bytes(BitConverter.GetBytes(Valor));
        public void Long(long Valor) => Bytes(BitConverter.GetBytes(Valor));
        public void Texto(string Valor) => Bytes(Encoding.Unicode.GetBytes(Valor));
        public void BVarchar(string Valor) { Byte((byte)Valor.Length); Texto(Valor); }
    }

    internal class Leitor
    {
        private readonly byte[] _d;
        public int Posicao;
        public Leitor(byte[] Dados) { _d = Dados; }
        public void Pular(int Tamanho) => Posicao += Tamanho;
        public byte Byte() => _d[Posicao++];
        public int UShort() { Posicao += 2; return BitConverter.ToUInt16(_d, Posicao - 2); }
        public string Texto(int Caracteres) { Posicao += Caracteres * 2; return Encoding.Unicode.GetString(_d, Posicao - Caracteres * 2, Caracteres * 2); }

        /// <summary>
        /// One RPC parameter: name, status and TYPE_INFO, then its value.
        /// </summary>
        public KeyValuePair<string, object> Parametro()
        {
            string nome = Texto(Byte());
            Byte();
            byte tipo = Byte();
            object valor;

            if (tipo == 0xE7 || tipo == 0xA7 || tipo == 0xEF || tipo == 0xAF || tipo == 0xA5)
            {
                int maximo = UShort();
                if (tipo != 0xA5) Pular(5);
                byte[] b;
                if (maximo == 0xFFFF)
                {
                    long total = BitConverter.ToInt64(_d, Posicao); Posicao += 8;
                    var m = new MemoryStream();
                    if (total != -1)
                        for (int n; (n = BitConverter.ToInt32(_d, Posicao)) != 0; Posicao += 4 + n)
                            m.Write(_d, Posicao + 4, n);
                    Posicao += total != -1 ? 4 : 0;
                    b = total == -1 ? null : m.ToArray();
                }
                else
                {
                    int n = UShort();
                    b = n == 0xFFFF ? null : _d.Skip(Posicao).Take(n).ToArray();
                    Posicao += n == 0xFFFF ? 0 : n;
                }
                valor = b == null ? null : tipo == 0xE7 || tipo == 0xEF ? Encoding.Unicode.GetString(b) : tipo == 0xA5 ? (object)b : Tds.Latin1.GetString(b);
            }
            else
            {
                // Fixed-size types, then the INTN family whose length comes before the value.
                var fixos = new Dictionary<int, int> { { 0x30, 1 }, { 0x32, 1 }, { 0x34, 2 }, { 0x38, 4 }, { 0x7F, 8 }, { 0x3B, 4 }, { 0x3E, 8 }, { 0x3D, 8 } };
                int n;
                if (fixos.ContainsKey(tipo)) n = fixos[tipo];
                else { Byte(); n = Byte(); }
                byte[] b = _d.Skip(Posicao).Take(n).ToArray();
                Posicao += n;

                if (n == 0) valor = null;
                else if (tipo == 0x6F || tipo == 0x3D)
                    valor = new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) / 0.3));
                else if (tipo == 0x6D || tipo == 0x3B || tipo == 0x3E)
                    valor = n == 4 ? BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
                else if (tipo == 0x68 || tipo == 0x32)
                    valor = b[0] != 0;
                else
                    valor = n == 1 ? b[0] : n == 2 ? BitConverter.ToInt16(b, 0) : n == 4 ? BitConverter.ToInt32(b, 0) : (object)BitConverter.ToInt64(b, 0);
            }
            return new KeyValuePair<string, object>(nome, valor);
        }
    }
}
