using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace _ixvivex.Dados
{
    /// <summary>
    /// Acesso ao banco de dados por procedures (ou por texto SQL quando ComandoSql é true).
    /// Os parâmetros ficam em Parametros até serem limpos pelo chamador, de modo que os valores
    /// de saída e de retorno podem ser lidos depois da execução. Fora de uma transação cada
    /// chamada abre e fecha a sua própria conexão (Conexao.Manter mantém a conexão aberta até
    /// FecharConexao); dentro de uma transação todas as chamadas usam a conexão dela.
    /// </summary>
    public class clsAcessoDados
    {
        #region Enumerações

        /// <summary>
        /// Conexões que o código nomeia. Todas usam a mesma cadeia de conexão
        /// (ConnectionString.Get()); os bancos são escolhidos pelo prefixo do nome da procedure.
        /// </summary>
        public enum Conexao
        {
            Default,
            SQL,
            SqlServer,
            /// <summary>
            /// A conexão fica aberta entre as chamadas e só é fechada por FecharConexao.
            /// </summary>
            Manter,
            IMP3STN_Componentes
        }

        #endregion

        #region Delegates e eventos

        public delegate void DataReaderAsyncExceptionHandler(Exception ex);

        /// <summary>
        /// Disparado quando _ixvivexGetDataReaderAsync falha; a falha acontece fora da thread do
        /// chamador, por isso não chega a ele como exceção.
        /// </summary>
        public event DataReaderAsyncExceptionHandler DataReaderAsyncException;

        #endregion

        #region Atributos

        private readonly Conexao tipoConexao;
        private readonly SqlCommand comando = new SqlCommand();
        private SqlConnection conexao = null;
        private SqlTransaction transacao = null;

        /// <summary>
        /// Um nível por IniciarTransacao ainda não fechado por FecharConexao; o valor diz se o
        /// nível foi finalizado. Só o nível mais externo confirma a transação.
        /// </summary>
        private readonly Stack<bool> niveisTransacao = new Stack<bool>();

        private int linhasAfetadas = 0;

        #endregion

        #region Construtores

        public clsAcessoDados()
            : this(Conexao.Default)
        {
        }

        public clsAcessoDados(Conexao conexao)
        {
            tipoConexao = conexao;
            comando.CommandTimeout = 120;
        }

        #endregion

        #region Propriedades

        /// <summary>
        /// Parâmetros da próxima execução, indexados pelo nome (ex.: Parametros["@id_grupo"]).
        /// </summary>
        public SqlParameterCollection Parametros
        {
            get { return comando.Parameters; }
        }

        /// <summary>
        /// Quando true, o texto passado aos métodos de execução é SQL e não o nome de uma
        /// procedure.
        /// </summary>
        public bool ComandoSql { get; set; }

        /// <summary>
        /// Linhas afetadas pela última execução de _ixvivexExecProcedure.
        /// </summary>
        public int LinhasAfetadas
        {
            get { return linhasAfetadas; }
        }

        #endregion

        #region Parâmetros

        public void _ixvivexAddParametro(string nome, SqlDbType tipo, object valor)
        {
            SqlParameter parametro = new SqlParameter(nome, tipo);
            parametro.Value = valor ?? DBNull.Value;
            comando.Parameters.Add(parametro);
        }

        public void _ixvivexAddParametro(string nome, SqlDbType tipo, ParameterDirection direcao)
        {
            SqlParameter parametro = new SqlParameter(nome, tipo);
            parametro.Direction = direcao;

            // Parâmetros de saída de tamanho variável precisam de um tamanho declarado.
            if (direcao != ParameterDirection.Input && direcao != ParameterDirection.ReturnValue)
            {
                switch (tipo)
                {
                    case SqlDbType.VarChar:
                    case SqlDbType.Char:
                    case SqlDbType.VarBinary:
                    case SqlDbType.Binary:
                        parametro.Size = 8000;
                        break;
                    case SqlDbType.NVarChar:
                    case SqlDbType.NChar:
                        parametro.Size = 4000;
                        break;
                }

                if (direcao == ParameterDirection.InputOutput)
                {
                    parametro.Value = DBNull.Value;
                }
            }

            comando.Parameters.Add(parametro);
        }

        public void _ixvivexAddParametro(string nome, object valor)
        {
            comando.Parameters.AddWithValue(nome, valor ?? DBNull.Value);
        }

        /// <summary>
        /// Acrescenta um parâmetro para cada propriedade pública de objeto, com o nome em
        /// minúsculas separado por "_" (NuCnpj → @nu_cnpj, NuCPF → @nu_cpf). As propriedades
        /// listadas em excluir e as que já têm parâmetro com o mesmo nome ficam de fora.
        /// </summary>
        public void AddPropertiesInParameters(object objeto, string[] excluir)
        {
            if (objeto == null)
            {
                return;
            }

            List<string> excluidas = new List<string>(excluir ?? new string[0]);

            foreach (PropertyInfo propriedade in objeto.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!propriedade.CanRead || propriedade.GetIndexParameters().Length > 0)
                {
                    continue;
                }

                if (excluidas.Exists(e => string.Equals(e, propriedade.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }

                string nome = "@" + NomeColuna(propriedade.Name);

                if (comando.Parameters.Contains(nome))
                {
                    continue;
                }

                _ixvivexAddParametro(nome, propriedade.GetValue(objeto, null));
            }
        }

        /// <summary>
        /// Converte o nome de uma propriedade no nome da coluna: um "_" antes de cada maiúscula
        /// que segue uma minúscula ou um dígito, e tudo em minúsculas.
        /// </summary>
        private static string NomeColuna(string propriedade)
        {
            StringBuilder nome = new StringBuilder();

            for (int i = 0; i < propriedade.Length; i++)
            {
                char c = propriedade[i];

                if (i > 0 && char.IsUpper(c) && (char.IsLower(propriedade[i - 1]) || char.IsDigit(propriedade[i - 1])))
                {
                    nome.Append('_');
                }

                nome.Append(char.ToLowerInvariant(c));
            }

            return nome.ToString();
        }

        #endregion

        #region Execução

        /// <summary>
        /// Executa a procedure (ou o SQL) sem ler linhas; LinhasAfetadas recebe o total informado
        /// pelo servidor.
        /// </summary>
        public void _ixvivexExecProcedure(string procedure)
        {
            bool temporaria;
            SqlConnection conn = ObterConexao(out temporaria);

            try
            {
                PrepararComando(procedure, conn);
                linhasAfetadas = comando.ExecuteNonQuery();
            }
            finally
            {
                LiberarConexao(conn, temporaria);
            }
        }

        public DataTable _ixvivexGetDataTable(string procedure)
        {
            bool temporaria;
            SqlConnection conn = ObterConexao(out temporaria);

            try
            {
                PrepararComando(procedure, conn);
                DataTable tabela = new DataTable();

                using (SqlDataAdapter adaptador = new SqlDataAdapter(comando))
                {
                    adaptador.Fill(tabela);
                }

                return tabela;
            }
            finally
            {
                LiberarConexao(conn, temporaria);
            }
        }

        /// <summary>
        /// Devolve o leitor aberto; fora de uma transação ele tem a sua própria conexão, que é
        /// fechada junto com o leitor (CommandBehavior.CloseConnection).
        /// </summary>
        public SqlDataReader _ixvivexGetDataReader(string procedure)
        {
            bool temporaria;
            SqlConnection conn = ObterConexao(out temporaria);

            try
            {
                PrepararComando(procedure, conn);
                return comando.ExecuteReader(temporaria ? CommandBehavior.CloseConnection : CommandBehavior.Default);
            }
            catch
            {
                LiberarConexao(conn, temporaria);
                throw;
            }
        }

        /// <summary>
        /// Lê as linhas numa tarefa em segundo plano: chama leitor(reader, false) uma vez por
        /// linha e, ao final, leitor(reader, true) uma vez. Uma falha dispara
        /// DataReaderAsyncException.
        /// </summary>
        public IAsyncResult _ixvivexGetDataReaderAsync(string procedure, Action<SqlDataReader, bool> leitor)
        {
            return Task.Factory.StartNew(() =>
            {
                SqlDataReader reader = null;

                try
                {
                    reader = _ixvivexGetDataReader(procedure);

                    while (reader.Read())
                    {
                        leitor(reader, false);
                    }

                    leitor(reader, true);
                }
                catch (Exception ex)
                {
                    DataReaderAsyncExceptionHandler handler = DataReaderAsyncException;

                    if (handler != null)
                    {
                        handler(ex);
                    }
                }
                finally
                {
                    if (reader != null && !reader.IsClosed)
                    {
                        reader.Close();
                    }
                }
            }, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Primeira coluna da primeira linha, ou null quando não há linhas.
        /// </summary>
        public object _ixvivexGetUnicoRegistro(string procedure)
        {
            bool temporaria;
            SqlConnection conn = ObterConexao(out temporaria);

            try
            {
                PrepararComando(procedure, conn);
                object valor = comando.ExecuteScalar();
                return valor == DBNull.Value ? null : valor;
            }
            finally
            {
                LiberarConexao(conn, temporaria);
            }
        }

        #endregion

        #region Transação e conexão

        /// <summary>
        /// Abre a conexão (se preciso) e inicia a transação. Uma chamada dentro de uma transação
        /// já aberta apenas a reaproveita: só o nível mais externo confirma.
        /// </summary>
        public void IniciarTransacao()
        {
            AbrirConexao();

            if (transacao == null)
            {
                transacao = conexao.BeginTransaction();
            }

            niveisTransacao.Push(false);
        }

        /// <summary>
        /// Marca o nível atual como finalizado; no nível mais externo confirma a transação.
        /// </summary>
        public void FinalizarTransacao()
        {
            if (niveisTransacao.Count == 0)
            {
                return;
            }

            if (niveisTransacao.Count == 1 && transacao != null)
            {
                transacao.Commit();
                transacao.Dispose();
                transacao = null;
            }

            niveisTransacao.Pop();
            niveisTransacao.Push(true);
        }

        /// <summary>
        /// Fecha o nível atual: desfaz a transação se ele não foi finalizado e fecha a conexão
        /// quando não resta nível aberto.
        /// </summary>
        public void FecharConexao()
        {
            if (niveisTransacao.Count > 0)
            {
                bool finalizado = niveisTransacao.Pop();

                if (!finalizado)
                {
                    // Um nível que falhou desfaz a transação inteira, inclusive a dos níveis
                    // externos, que deixam de ter o que confirmar.
                    Desfazer();
                    niveisTransacao.Clear();
                }
                else if (niveisTransacao.Count > 0)
                {
                    return;
                }
            }

            Desfazer();

            if (conexao != null)
            {
                conexao.Close();
                conexao.Dispose();
                conexao = null;
            }
        }

        private void Desfazer()
        {
            if (transacao != null)
            {
                try
                {
                    transacao.Rollback();
                }
                catch (Exception)
                {
                    // A transação já pode ter sido encerrada pelo servidor após o erro.
                }

                transacao.Dispose();
                transacao = null;
            }
        }

        private void AbrirConexao()
        {
            if (conexao == null)
            {
                conexao = new SqlConnection(ConnectionString.Get());
            }

            if (conexao.State != ConnectionState.Open)
            {
                conexao.Open();
            }
        }

        /// <summary>
        /// A conexão aberta do objeto (transação ou Conexao.Manter) ou uma nova, temporária.
        /// </summary>
        private SqlConnection ObterConexao(out bool temporaria)
        {
            if ((conexao != null && conexao.State == ConnectionState.Open) || tipoConexao == Conexao.Manter)
            {
                AbrirConexao();
                temporaria = false;
                return conexao;
            }

            SqlConnection nova = new SqlConnection(ConnectionString.Get());
            nova.Open();
            temporaria = true;
            return nova;
        }

        private void LiberarConexao(SqlConnection conn, bool temporaria)
        {
            if (temporaria)
            {
                conn.Close();
                conn.Dispose();
            }
        }

        private void PrepararComando(string texto, SqlConnection conn)
        {
            comando.CommandText = texto;
            comando.CommandType = ComandoSql ? CommandType.Text : CommandType.StoredProcedure;
            comando.Connection = conn;
            comando.Transaction = (conn == conexao) ? transacao : null;
        }

        #endregion
    }
}
