// Substituto do SQL Server (para o System.Data.SqlClient do GED sob o Mono): uma conexão TDS do
// cliente, com a sua conexão PostgreSQL. Pré-login, login7, lotes SQL, RPC (funções e
// sp_executesql), pedidos de transação, atenção e o RESETCONNECTION das conexões do pool.
// As convenções das funções estão no começo de Program.cs e em database/README.md.

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace GED.Substitutos.SqlServer
{
    /// <summary>Um parâmetro de RPC mandado pelo cliente.</summary>
    public class Parametro
    {
        public string Nome;
        public byte Status;
        public TipoTds Tipo;
        public object Valor;
        public int Ordinal;

        public bool Saida
        {
            get
            {
                return (Status & 0x01) != 0;
            }
        }
    }

    /// <summary>O que o PostgreSQL diz de uma função: tipo de retorno e argumentos.</summary>
    public class InfoFuncao
    {
        public bool Conjunto;
        public string TipoRetorno;
        public string[] Modos;
        public string[] Nomes;
        public string[] Tipos;

        public bool TemSaida
        {
            get
            {
                return Modos != null && Modos.Any(m => m == "o" || m == "b");
            }
        }

        /// <summary>"RETURNS integer" sem parâmetros OUT/INOUT: o resultado é o valor de retorno.</summary>
        public bool RetornaStatus
        {
            get
            {
                return !Conjunto && TipoRetorno == "integer" && (Modos == null || Modos.All(m => m == "i" || m == "v"));
            }
        }

        public string TipoDoArgumento(string nome)
        {
            for (int i = 0; Nomes != null && i < Nomes.Length; i++)
            {
                if (Nomes[i] == nome && (Modos == null || Modos[i] != "o" && Modos[i] != "t"))
                {
                    return Tipos[i];
                }
            }
            return null;
        }
    }

    public class Sessao
    {
        #region Estado

        private const string LinhasAfetadas = "linhas_afetadas";

        private readonly TcpClient cliente;
        private NetworkStream fluxo;
        private int tamanhoPacote = 4096;
        private NpgsqlConnection pg;
        private NpgsqlTransaction transacao;
        private long numeroTransacao;
        private byte[] descritor = new byte[8];
        private string usuario;
        private readonly Dictionary<string, InfoFuncao> funcoes = new Dictionary<string, InfoFuncao>();

        public Sessao(TcpClient cliente)
        {
            this.cliente = cliente;
        }

        #endregion

        #region Laço das mensagens

        public void Executar()
        {
            try
            {
                fluxo = cliente.GetStream();
                while (true)
                {
                    Mensagem mensagem = Mensagem.Ler(fluxo);
                    if (mensagem == null)
                    {
                        break;
                    }
                    var resposta = new Resposta();
                    int tamanhoResposta = tamanhoPacote;
                    if (mensagem.ReiniciarConexao && mensagem.Tipo != Mensagem.Atencao)
                    {
                        Reiniciar(resposta);
                    }
                    switch (mensagem.Tipo)
                    {
                        case Mensagem.PreLogin:
                            PreLogin(resposta);
                            break;
                        case Mensagem.Login7:
                            if (!Login(mensagem, resposta))
                            {
                                Mensagem.Enviar(fluxo, resposta.Dados, tamanhoResposta);
                                return;
                            }
                            break;
                        case Mensagem.Lote:
                            Lote(mensagem, resposta);
                            break;
                        case Mensagem.Rpc:
                            Rpc(mensagem, resposta);
                            break;
                        case Mensagem.Transacao:
                            Transacao(mensagem, resposta);
                            break;
                        case Mensagem.Atencao:
                            // As respostas já foram mandadas inteiras: só confirma a atenção.
                            resposta.Done(0xFD, Resposta.DoneAtencao, 0, 0);
                            break;
                        default:
                            Program.Log("Mensagem TDS não suportada: " + mensagem.Tipo);
                            resposta.Erro(50000, 16, "Mensagem TDS não suportada: " + mensagem.Tipo, null);
                            resposta.Done(0xFD, Resposta.DoneErro, 0, 0);
                            break;
                    }
                    Mensagem.Enviar(fluxo, resposta.Dados, tamanhoResposta);
                }
            }
            catch (Exception e)
            {
                Program.Log("Conexão interrompida: " + e.Message);
            }
            finally
            {
                transacao?.Dispose();
                pg?.Dispose();
                cliente.Close();
            }
        }

        /// <summary>Conexão do pool reaproveitada: desfaz a transação que tenha ficado aberta.</summary>
        private void Reiniciar(Resposta resposta)
        {
            // When a pooled connection is reset, only an open transaction is rolled back. SQL
            // Server also clears the rest of the session state, but here the PostgreSQL session
            // keeps its settings, its temporary tables and the cached function descriptions.
            if (transacao != null)
            {
                transacao.Rollback();
                transacao.Dispose();
                transacao = null;
            }
            resposta.EnvChangeBinario(18, new byte[0], new byte[0]);
        }

        #endregion

        #region Pré-login e login

        private void PreLogin(Resposta resposta)
        {
            // Opções: versão, criptografia (2 = não suportada), instância, thread, MARS.
            byte[][] valores =
            {
                new byte[] { 16, 0, 0x07, 0xD0, 0, 0 },
                new byte[] { 2 },
                new byte[] { 0 },
                new byte[0],
                new byte[] { 0 },
            };
            int deslocamento = valores.Length * 5 + 1;
            for (int i = 0; i < valores.Length; i++)
            {
                resposta.Byte((byte)i);
                resposta.Byte((byte)(deslocamento >> 8));
                resposta.Byte((byte)deslocamento);
                resposta.Byte(0);
                resposta.Byte((byte)valores[i].Length);
                deslocamento += valores[i].Length;
            }
            resposta.Byte(0xFF);
            foreach (byte[] valor in valores)
            {
                resposta.Bytes(valor);
            }
        }

        private bool Login(Mensagem mensagem, Resposta resposta)
        {
            byte[] d = mensagem.Dados;
            int pacote = BitConverter.ToInt32(d, 8);
            usuario = Campo(d, 40);
            byte[] senha = new byte[BitConverter.ToUInt16(d, 46) * 2];
            int inicioSenha = BitConverter.ToUInt16(d, 44);
            for (int i = 0; i < senha.Length; i++)
            {
                byte b = (byte)(d[inicioSenha + i] ^ 0xA5);
                senha[i] = (byte)((b >> 4) | (b << 4));
            }
            string banco = Campo(d, 68);
            try
            {
                // The user name and password are not checked here. They are handed to PostgreSQL,
                // so a login succeeds exactly when PostgreSQL accepts that role and password on
                // the database in Program.BancoPg.
                var texto = new NpgsqlConnectionStringBuilder
                {
                    Host = Program.HostPg,
                    Port = int.Parse(Program.PortaPg),
                    Database = Program.BancoPg,
                    Username = usuario,
                    Password = Encoding.Unicode.GetString(senha),
                    ApplicationName = "ged-sqlserver",
                };
                pg = new NpgsqlConnection(texto.ConnectionString);
                pg.Open();
            }
            catch (Exception e)
            {
                Program.Log("Login recusado para " + usuario + ": " + e.Message);
                // SQL Server sends the client only the generic login-failed text, but this message
                // also carries the PostgreSQL reason.
                resposta.Erro(18456, 14, "Login failed for user '" + usuario + "'. " + TextoDoErro(e), null);
                resposta.Done(0xFD, Resposta.DoneErro, 0, 0);
                return false;
            }
            Program.Log("Login de " + usuario + " (banco pedido: " + banco + ")");
            tamanhoPacote = pacote >= 512 ? pacote : 4096;
            // The requested database (or master when none was sent) is reported as current, but
            // every session works in the same PostgreSQL database. Unlike SQL Server, a wrong
            // database name does not make the login fail.
            resposta.EnvChange(1, banco.Length > 0 ? banco : "master", "master");
            resposta.EnvChangeBinario(7, TipoTds.ColacaoPadrao, new byte[0]);
            resposta.EnvChange(2, "us_english", "");
            resposta.LoginAck();
            resposta.EnvChange(4, tamanhoPacote.ToString(), "4096");
            resposta.Done(0xFD, 0, 0, 0);
            return true;
        }

        /// <summary>Um texto do login7: deslocamento e tamanho (em caracteres) na posição dada.</summary>
        private static string Campo(byte[] d, int posicao)
        {
            int inicio = BitConverter.ToUInt16(d, posicao);
            int tamanho = BitConverter.ToUInt16(d, posicao + 2);
            return Encoding.Unicode.GetString(d, inicio, tamanho * 2);
        }

        #endregion

        #region Lotes SQL e sp_executesql

        private void Lote(Mensagem mensagem, Resposta resposta)
        {
            var r = new Leitor(mensagem.Dados);
            r.PularCabecalhos();
            ExecutarTexto(r.TextoRestante(), new Dictionary<string, Parametro>(), resposta, 0xFD, false);
        }

        /// <summary>
        /// Executa um texto SQL traduzido. Os parâmetros vão como texto de tipo a inferir, para que o
        /// PostgreSQL os converta ao tipo da coluna, como o SQL Server converte.
        /// </summary>
        private void ExecutarTexto(string sql, Dictionary<string, Parametro> parametros, Resposta resposta, byte tokenFinal, bool mais)
        {
            bool rpc = tokenFinal == 0xFE;
            long afetadas = -1;
            try
            {
                foreach (TraducaoSql.Instrucao instrucao in TraducaoSql.Traduzir(sql))
                {
                    using (var comando = new NpgsqlCommand(instrucao.Texto, pg, transacao))
                    {
                        foreach (string nome in instrucao.Parametros)
                        {
                            Parametro p;
                            object valor = parametros.TryGetValue(nome, out p) ? TipoTds.TextoPg(p.Valor) : DBNull.Value;
                            comando.Parameters.Add(new NpgsqlParameter { NpgsqlDbType = NpgsqlDbType.Unknown, Value = valor });
                        }
                        using (NpgsqlDataReader leitor = comando.ExecuteReader())
                        {
                            do
                            {
                                if (leitor.FieldCount > 0)
                                {
                                    EnviarConjunto(leitor, resposta, rpc ? (byte)0xFF : (byte)0xFD, false, ref afetadas);
                                }
                            }
                            while (leitor.NextResult());
                            leitor.Close();
                            // A batch of several statements ends with one DONE carrying the summed
                            // count, where SQL Server sends a done token for each statement. For
                            // example, an UPDATE of 2 rows followed by an INSERT of 1 goes from -1
                            // to Max(-1, 0) + 2 = 2, then to 3.
                            if (leitor.RecordsAffected >= 0)
                            {
                                afetadas = Math.Max(afetadas, 0) + leitor.RecordsAffected;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Erro(resposta, e, null);
                resposta.Done(tokenFinal, Resposta.DoneErro | (mais ? Resposta.DoneMais : 0), 0, 0);
                return;
            }
            Fim(resposta, tokenFinal, mais, afetadas, rpc ? 0 : (int?)null, null);
        }

        #endregion

        #region RPC

        private void Rpc(Mensagem mensagem, Resposta resposta)
        {
            var r = new Leitor(mensagem.Dados);
            r.PularCabecalhos();
            while (!r.Fim)
            {
                string nome = null;
                int idProcedimento = -1;
                int tamanho = r.UShort();
                if (tamanho == 0xFFFF)
                {
                    idProcedimento = r.UShort();
                }
                else
                {
                    nome = r.Texto(tamanho);
                }
                r.UShort();
                var parametros = new List<Parametro>();
                while (!r.Fim)
                {
                    byte separador = r.Espiar();
                    if (separador == 0x80 || separador == 0xFF || separador == 0xFE)
                    {
                        r.Byte();
                        break;
                    }
                    var p = new Parametro { Nome = r.BVarChar(), Status = r.Byte(), Ordinal = parametros.Count };
                    p.Tipo = TipoTds.Ler(r);
                    p.Valor = p.Tipo.LerValor(r);
                    parametros.Add(p);
                }
                bool mais = !r.Fim;
                // sp_executesql is the only system procedure served, whether it is called by name
                // or by id 10. Any other procedure id gets error 50000 instead of running.
                if (idProcedimento == 10 || string.Equals(nome, "sp_executesql", StringComparison.OrdinalIgnoreCase))
                {
                    // sp_executesql: o texto, a declaração dos parâmetros e os parâmetros.
                    var porNome = new Dictionary<string, Parametro>();
                    foreach (Parametro p in parametros.Skip(2))
                    {
                        porNome[p.Nome.TrimStart('@').ToLowerInvariant()] = p;
                    }
                    // The declaration string in the second parameter is not parsed. The values
                    // reach PostgreSQL as untyped text, so their types come from how the
                    // translated SQL uses them rather than from the declared types, as SQL Server
                    // would use them.
                    ExecutarTexto(Convert.ToString(parametros[0].Valor), porNome, resposta, 0xFE, mais);
                }
                else if (nome == null)
                {
                    resposta.Erro(50000, 16, "Procedimento de sistema não suportado: " + idProcedimento, null);
                    resposta.Done(0xFE, Resposta.DoneErro | (mais ? Resposta.DoneMais : 0), 0, 0);
                }
                else
                {
                    ExecutarFuncao(nome, parametros, resposta, mais);
                }
            }
        }

        private void ExecutarFuncao(string procedimento, List<Parametro> parametros, Resposta resposta, bool mais)
        {
            string funcao = TraducaoSql.NomeFuncao(procedimento);
            long afetadas = -1;
            int status = 0;
            var saidas = new Dictionary<string, object>();
            try
            {
                InfoFuncao info = ObterFuncao(funcao);
                if (info == null)
                {
                    throw new InvalidOperationException("A função " + funcao + " (procedimento " + procedimento + ") não existe no PostgreSQL.");
                }
                var argumentos = new List<string>();
                using (var comando = new NpgsqlCommand { Connection = pg, Transaction = transacao })
                {
                    foreach (Parametro p in parametros)
                    {
                        string nome = p.Nome.TrimStart('@').ToLowerInvariant();
                        string tipo = info.TipoDoArgumento(nome);
                        argumentos.Add("\"" + nome + "\" => $" + (argumentos.Count + 1) + (tipo != null ? "::" + tipo : ""));
                        comando.Parameters.Add(new NpgsqlParameter { NpgsqlDbType = p.Tipo.TipoPg, Value = p.Valor });
                    }
                    string chamada = "\"" + funcao + "\"(" + string.Join(", ", argumentos) + ")";
                    if (info.TipoRetorno == "void")
                    {
                        comando.CommandText = "SELECT " + chamada;
                        comando.ExecuteNonQuery();
                    }
                    else if (info.TipoRetorno == "refcursor")
                    {
                        // Conjunto de colunas dinâmicas: a função abre um cursor e devolve o seu nome.
                        using (NpgsqlTransaction propria = transacao == null ? pg.BeginTransaction() : null)
                        {
                            comando.Transaction = transacao ?? propria;
                            comando.CommandText = "SELECT " + chamada;
                            string cursor = (string)comando.ExecuteScalar();
                            comando.Parameters.Clear();
                            comando.CommandText = "FETCH ALL FROM \"" + cursor.Replace("\"", "\"\"") + "\"";
                            using (NpgsqlDataReader leitor = comando.ExecuteReader())
                            {
                                EnviarConjunto(leitor, resposta, 0xFF, true, ref afetadas);
                            }
                            propria?.Commit();
                        }
                    }
                    else if (info.RetornaStatus)
                    {
                        comando.CommandText = "SELECT " + chamada;
                        object valor = comando.ExecuteScalar();
                        status = valor is DBNull || valor == null ? 0 : Convert.ToInt32(valor);
                    }
                    else
                    {
                        comando.CommandText = "SELECT * FROM " + chamada;
                        using (NpgsqlDataReader leitor = comando.ExecuteReader())
                        {
                            if (info.TemSaida && !info.Conjunto)
                            {
                                // Uma linha com os parâmetros INOUT/OUT: vira RETURNVALUE e linhas afetadas.
                                if (leitor.Read())
                                {
                                    for (int i = 0; i < leitor.FieldCount; i++)
                                    {
                                        string nome = leitor.GetName(i).ToLowerInvariant();
                                        object valor = leitor.GetValue(i);
                                        if (nome == LinhasAfetadas)
                                        {
                                            afetadas = valor is DBNull ? -1 : Convert.ToInt64(valor);
                                        }
                                        else
                                        {
                                            saidas[nome] = valor;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                EnviarConjunto(leitor, resposta, 0xFF, true, ref afetadas);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Erro(resposta, e, procedimento);
                resposta.Done(0xFE, Resposta.DoneErro | (mais ? Resposta.DoneMais : 0), 0, 0);
                return;
            }
            var retornos = new List<Parametro>();
            foreach (Parametro p in parametros.Where(p => p.Saida))
            {
                object valor;
                if (saidas.TryGetValue(p.Nome.TrimStart('@').ToLowerInvariant(), out valor))
                {
                    p.Valor = valor;
                    retornos.Add(p);
                }
            }
            Fim(resposta, 0xFE, mais, afetadas, status, retornos);
        }

        /// <summary>Lê do catálogo o retorno e os argumentos de uma função (guardado por sessão).</summary>
        private InfoFuncao ObterFuncao(string nome)
        {
            InfoFuncao info;
            // Function descriptions are kept for the life of the session. A function recreated
            // with a new signature after its first call here is still described the old way on
            // this connection, whereas SQL Server sees an altered procedure at once. When several
            // visible functions share the name, only the one with the lowest oid is used.
            if (funcoes.TryGetValue(nome, out info))
            {
                return info;
            }
            const string sql =
                "SELECT p.proretset, format_type(p.prorettype, NULL), p.proargmodes::text[], p.proargnames, "
                + "ARRAY(SELECT format_type(u.t, NULL) FROM unnest(coalesce(p.proallargtypes, p.proargtypes::oid[])) WITH ORDINALITY AS u(t, n) ORDER BY u.n) "
                + "FROM pg_proc p WHERE p.proname = $1 AND pg_function_is_visible(p.oid) ORDER BY p.oid LIMIT 1";
            using (var comando = new NpgsqlCommand(sql, pg, transacao))
            {
                comando.Parameters.Add(new NpgsqlParameter { Value = nome });
                using (NpgsqlDataReader leitor = comando.ExecuteReader())
                {
                    if (!leitor.Read())
                    {
                        return null;
                    }
                    info = new InfoFuncao
                    {
                        Conjunto = leitor.GetBoolean(0),
                        TipoRetorno = leitor.GetString(1),
                        Modos = leitor.IsDBNull(2) ? null : (string[])leitor.GetValue(2),
                        Nomes = leitor.IsDBNull(3) ? null : (string[])leitor.GetValue(3),
                        Tipos = (string[])leitor.GetValue(4),
                    };
                }
            }
            funcoes[nome] = info;
            return info;
        }

        #endregion

        #region Transações

        private void Transacao(Mensagem mensagem, Resposta resposta)
        {
            var r = new Leitor(mensagem.Dados);
            r.PularCabecalhos();
            int pedido = r.UShort();
            try
            {
                switch (pedido)
                {
                    case 5:
                        IsolationLevel nivel;
                        switch (r.Byte())
                        {
                            // PostgreSQL runs READ UNCOMMITTED as READ COMMITTED, so the dirty
                            // reads SQL Server would allow do not happen here. Code 5 shares
                            // REPEATABLE READ with code 3.
                            case 1: nivel = IsolationLevel.ReadUncommitted; break;
                            case 3: case 5: nivel = IsolationLevel.RepeatableRead; break;
                            case 4: nivel = IsolationLevel.Serializable; break;
                            default: nivel = IsolationLevel.ReadCommitted; break;
                        }
                        transacao = pg.BeginTransaction(nivel);
                        descritor = BitConverter.GetBytes(++numeroTransacao);
                        resposta.EnvChangeBinario(8, descritor, new byte[0]);
                        break;
                    case 7:
                    case 8:
                        NpgsqlTransaction atual = transacao;
                        transacao = null;
                        if (atual != null)
                        {
                            if (pedido == 7)
                            {
                                atual.Commit();
                            }
                            else
                            {
                                atual.Rollback();
                            }
                            atual.Dispose();
                        }
                        resposta.EnvChangeBinario((byte)(pedido == 7 ? 9 : 10), new byte[0], descritor);
                        break;
                    default:
                        // Only the three request codes above are served. Any other transaction
                        // manager request ends in an error token and leaves the current
                        // transaction as it was.
                        throw new NotSupportedException("Pedido de transação não suportado: " + pedido);
                }
            }
            catch (Exception e)
            {
                Erro(resposta, e, null);
                resposta.Done(0xFD, Resposta.DoneErro, 0, 0);
                return;
            }
            resposta.Done(0xFD, 0, 0, 0);
        }

        #endregion

        #region Resultados e erros

        /// <summary>
        /// Manda as linhas de um leitor como um conjunto de resultados. Em chamadas de função, a
        /// coluna linhas_afetadas sai do conjunto e dá a contagem de linhas afetadas.
        /// </summary>
        private void EnviarConjunto(NpgsqlDataReader leitor, Resposta resposta, byte token, bool funcao, ref long afetadas)
        {
            var linhas = new List<object[]>();
            while (leitor.Read())
            {
                var valores = new object[leitor.FieldCount];
                leitor.GetValues(valores);
                linhas.Add(valores);
            }
            var colunas = new List<Coluna>();
            for (int i = 0; i < leitor.FieldCount; i++)
            {
                string nome = leitor.GetName(i);
                if (funcao && nome.ToLowerInvariant() == LinhasAfetadas)
                {
                    if (linhas.Count > 0 && !(linhas[0][i] is DBNull))
                    {
                        afetadas = Convert.ToInt64(linhas[0][i]);
                    }
                    continue;
                }
                colunas.Add(new Coluna { Nome = nome, Indice = i, Tipo = TipoTds.DaColuna(leitor.GetFieldType(i), linhas, i) });
            }
            if (colunas.Count == 0)
            {
                return;
            }
            resposta.ColMetadata(colunas);
            foreach (object[] linha in linhas)
            {
                resposta.Linha(colunas, linha);
            }
            resposta.Done(token, Resposta.DoneMais | Resposta.DoneContagem, Resposta.CmdSelect, linhas.Count);
        }

        /// <summary>
        /// Fecha a resposta: linhas afetadas (DONEINPROC com contagem, ou o DONE final de um lote),
        /// RETURNSTATUS e RETURNVALUE de um RPC, e o DONE/DONEPROC final.
        /// </summary>
        private static void Fim(Resposta resposta, byte tokenFinal, bool mais, long afetadas, int? status, List<Parametro> retornos)
        {
            int continuar = mais ? Resposta.DoneMais : 0;
            if (tokenFinal == 0xFD)
            {
                resposta.Done(0xFD, continuar | (afetadas >= 0 ? Resposta.DoneContagem : 0), Resposta.CmdUpdate, Math.Max(afetadas, 0));
                return;
            }
            if (afetadas >= 0)
            {
                resposta.Done(0xFF, Resposta.DoneMais | Resposta.DoneContagem, Resposta.CmdUpdate, afetadas);
            }
            resposta.ReturnStatus(status ?? 0);
            foreach (Parametro p in retornos ?? new List<Parametro>())
            {
                resposta.ReturnValue(p.Ordinal, p.Nome, p.Tipo, p.Valor);
            }
            resposta.Done(0xFE, continuar, Resposta.CmdExecute, 0);
        }

        private static string TextoDoErro(Exception e)
        {
            var pe = e as PostgresException;
            return pe != null ? pe.MessageText : e.Message;
        }

        private void Erro(Resposta resposta, Exception e, string procedimento)
        {
            Program.Log("Erro (" + usuario + "): " + TextoDoErro(e));
            // Every failure sent through here reaches the client as error 50000, class 16. So
            // SqlException.Number never carries the SQL Server number for the condition, such as a
            // deadlock or a key violation, and only the message text tells them apart.
            resposta.Erro(50000, 16, TextoDoErro(e), procedimento);
        }

        #endregion
    }
}
