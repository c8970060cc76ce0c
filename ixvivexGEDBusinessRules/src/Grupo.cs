/*
 * Stores groups, identified by CNPJ and group id, and their attribute rows through stored
 * procedures on clsAcessoDados. Inserir, Atualizar, Salvar and SalvarAtributo each run in one
 * transaction, either on the injected AcessoDados or on a new SQL connection, and close that
 * connection in finally. Inserir reads the new group id from an output parameter and reuses it for
 * every attribute row. Atualizar instead diffs Atributo against the table that getAtributo last
 * cached for the same group, so getAtributo must run before Atualizar. Static queries that take a
 * Hashtable turn each key into a procedure parameter of the same name. Successful Inserir,
 * Atualizar and Excluir calls each write a Log entry.
 */
using System;
using System.Collections;
using System.Data;
using _ixvivex.Dominus;
using _ixvivex.Dados;
using _ixvivex.Tauro;


namespace _ixvivex.GEDBusinessRules
{
    public class Grupo
    {

        #region Delegates

        /// <summary>
        /// Handlers get the same data access object as the insert, after its transaction has begun,
        /// so procedures they run on it fall inside the insert's transaction.
        /// </summary>
        public delegate void AntesDeInserirEventHandler(clsAcessoDados D, Grupo g);
        public delegate void DepoisDeInserirEventHandler(clsAcessoDados D, Grupo g);
        #endregion

        #region Eventos

        /// <summary>
        /// Raised inside Inserir before any group parameters are added; D.Parametros is cleared
        /// right after, so a handler cannot pass parameters into dbo.pi_Grupo.
        /// </summary>
        public event AntesDeInserirEventHandler AntesDeInserir;
        /// <summary>
        /// Raised after the attribute rows are inserted and before the commit, so IdGrupo already
        /// holds the id returned by dbo.pi_Grupo.
        /// </summary>
        public event DepoisDeInserirEventHandler DepoisDeInserir;
        #endregion
        #region Atributos

        string[] keysName = new string[] { "nu_cnpj", "id_grupo" };

        /// <summary>
        /// When set, each data method uses this object instead of creating one, which lets a caller
        /// share a connection; Inserir, Atualizar, Salvar and SalvarAtributo still call
        /// FecharConexao on it when they finish.
        /// </summary>
        clsAcessoDados acessoDados = null;

        string nuCnpj = null;
        int idGrupo;
        string nmGrupo = null;
        DataTable atributo;
        #endregion
        #region Propriedades

        public clsAcessoDados AcessoDados
        {
            get { return acessoDados; }
            set { acessoDados = value; }
        }

        [PrimaryKey]
        public string NuCnpj
        {
            get { return nuCnpj; }
            // Empty input becomes null and other input is trimmed, so "  ABC " is stored as "ABC".
            set { nuCnpj = (String.IsNullOrEmpty(value) ? null : value.Trim()); }
        }

        [PrimaryKey]
        public int IdGrupo
        {
            get { return idGrupo; }
            set { idGrupo = value; }
        }

        public string NmGrupo
        {
            get { return nmGrupo; }
            set { nmGrupo = (String.IsNullOrEmpty(value) ? null : value.Trim()); }
        }

        /// <summary>
        /// The TableName matches the name that getAtributo and Atualizar give the cached and
        /// current tables, and CollectionKey names nu_cnpj, id_grupo and sq_atributo as the columns
        /// that identify one attribute row.
        /// </summary>
        [PrimaryKey(TableName = "atributo", CollectionKey = new string[]{"nu_cnpj", "id_grupo", "sq_atributo"})]
        public DataTable Atributo
        {
            get { return atributo; }
            set { atributo = value; }
        }
        #endregion

        #region Métodos privados

        /// <summary>
        /// Each call builds a new Log around this instance and writes the given event.
        /// </summary>
        private void GravarLogEvento(Evento evento)
        {
            new Log(this).Gravar(evento);
        }

        /// <summary>
        /// Nome sob o qual os atributos do grupo ficam no cache, um por CNPJ e grupo.
        /// </summary>
        private string ChaveCacheAtributo()
        {
            // For CNPJ "111" and group 4 this gives "atributo¬111¬4", and a null CNPJ gives
            // "atributo¬¬4", so the key must be built after NuCnpj and IdGrupo are set.
            return "atributo¬" + nuCnpj + "¬" + idGrupo;
        }
        #endregion

        #region Métodos Públicos

        /// <summary>
        /// Este método insere um registro na tabela Grupo
        /// </summary>
        public void Inserir()
        {
            // Without an injected object a new SQL connection is created; it is declared outside
            // try so that finally can close it.
            clsAcessoDados D = (acessoDados != null ? acessoDados : new clsAcessoDados(clsAcessoDados.Conexao.SQL));
            try
            {
                D.IniciarTransacao();

                if (AntesDeInserir != null)
                {
                    AntesDeInserir(D, this);
                }

                // Cleared because an AntesDeInserir handler runs on the same object and may leave
                // its own parameters behind.
                D.Parametros.Clear();                
                // @id_grupo is an output parameter filled by dbo.pi_Grupo, sized as a four-byte
                // int.
                D._ixvivexAddParametro("@id_grupo", SqlDbType.Int, ParameterDirection.Output);
                D.Parametros["@id_grupo"].Size = 4;
                D._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);

                D._ixvivexAddParametro("@nm_grupo", SqlDbType.VarChar, nmGrupo);

                D._ixvivexExecProcedure("dbo.pi_Grupo");

                // The new id is stored in the field, so the attribute loop below and the
                // DepoisDeInserir handlers see it.
                idGrupo = Convert.ToInt32(D.Parametros["@id_grupo"].Value.ToString());

                // Each attribute row is inserted under the new id; any sq_atributo column in the
                // rows is not sent.
                if (atributo != null)
                {
                    for (int i = 0; i < atributo.Rows.Count; i++)
                    {
                        D.Parametros.Clear();
                        D._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                        D._ixvivexAddParametro("@id_grupo", SqlDbType.Int, idGrupo);
                        D._ixvivexAddParametro("@sq_atributopai", SqlDbType.Int, atributo.Rows[i]["sq_atributopai"]);
                        D._ixvivexAddParametro("@nm_atributo", SqlDbType.VarChar, atributo.Rows[i]["nm_atributo"]);
                        D._ixvivexAddParametro("@fl_obrigatorio", SqlDbType.Bit, atributo.Rows[i]["fl_obrigatorio"]);
                        D._ixvivexAddParametro("@fl_listagem", SqlDbType.Bit, atributo.Rows[i]["fl_listagem"]);
                        D._ixvivexExecProcedure("dbo.pi_grupo_atributo");
                    }
                }

                if (DepoisDeInserir != null)
                {
                    DepoisDeInserir(D, this);
                }

                // The log entry is written only after the commit, so a logging failure reaches the
                // caller even though the group is already saved.
                D.FinalizarTransacao();

                GravarLogEvento(Evento.Inclusao);
            }
            catch (Exception Ex)
            {
                // Every catch in this class rethrows a plain Exception with only the original
                // message, dropping its type and stack trace.
                throw new System.Exception(Ex.Message);
            }
            finally
            {
                // Runs on success and failure alike, and closes an injected AcessoDados as well as
                // one created here.
                D.FecharConexao();
            }
        }

        /// <summary>
        /// Este método atualiza um registro na tabela Grupo
        /// </summary>
        public void Atualizar()
        {
            clsAcessoDados D = (acessoDados != null ? acessoDados : new clsAcessoDados(clsAcessoDados.Conexao.SQL));
            try
            {
                // The transaction starts before any call, so the group update and all attribute
                // changes commit together.
                D.IniciarTransacao();
                // As in Inserir, parameters are cleared because an injected data access object
                // may still hold parameters from an earlier call.
                D.Parametros.Clear();
                D._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                D._ixvivexAddParametro("@id_grupo", SqlDbType.Int, idGrupo);

                D._ixvivexAddParametro("@nm_grupo", SqlDbType.VarChar, nmGrupo);

                // dbo.pa_Grupo updates only the name; attribute changes follow only when Atributo
                // is not null.
                D._ixvivexExecProcedure("dbo.pa_Grupo");

                if (atributo != null)
                {
                    // Changes are found by comparing against the table cached by the last
                    // getAtributo call for this same group, so that call has to come first.
                    DataTable atributoAnterior = CacheDataTable.Instance.getCacheTable(ChaveCacheAtributo());
                    // Renamed to match the TableName in Atributo's PrimaryKey before
                    // Compare<Grupo> compares the old and new tables.
                    atributoAnterior.TableName = "atributo";
                    DifferenceTable difTable = DifferenceTable.Compare<Grupo>(atributoAnterior, atributo);

                    // Removed rows are deleted first, then changed rows are updated, then new rows
                    // are inserted; removed and changed rows take nu_cnpj and id_grupo from their
                    // own columns.
                    for (int i = 0; i < difTable.RemovedRows.Rows.Count; i++)
                    {
                        D.Parametros.Clear();
                        D._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, difTable.RemovedRows.Rows[i]["nu_cnpj"]);
                        D._ixvivexAddParametro("@sq_atributo", SqlDbType.Int, difTable.RemovedRows.Rows[i]["sq_atributo"]);
                        D._ixvivexAddParametro("@id_grupo", SqlDbType.Int, difTable.RemovedRows.Rows[i]["id_grupo"]);
                        D._ixvivexExecProcedure("dbo.pe_grupo_atributo");
                    }

                    for (int i = 0; i < difTable.ChangedRows.Rows.Count; i++)
                    {
                        D.Parametros.Clear();
                        D._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, difTable.ChangedRows.Rows[i]["nu_cnpj"]);
                        D._ixvivexAddParametro("@sq_atributo", SqlDbType.Int, difTable.ChangedRows.Rows[i]["sq_atributo"]);
                        D._ixvivexAddParametro("@sq_atributopai", SqlDbType.Int, difTable.ChangedRows.Rows[i]["sq_atributopai"]);
                        D._ixvivexAddParametro("@nm_atributo", SqlDbType.VarChar, difTable.ChangedRows.Rows[i]["nm_atributo"]);
                        D._ixvivexAddParametro("@fl_obrigatorio", SqlDbType.Bit, difTable.ChangedRows.Rows[i]["fl_obrigatorio"]);
                        D._ixvivexAddParametro("@fl_listagem", SqlDbType.Bit, difTable.ChangedRows.Rows[i]["fl_listagem"]);
                        D._ixvivexAddParametro("@id_grupo", SqlDbType.Int, difTable.ChangedRows.Rows[i]["id_grupo"]);
                        D._ixvivexExecProcedure("dbo.pa_grupo_atributo");
                    }

                    // New rows instead take nu_cnpj and id_grupo from this instance and send no
                    // sq_atributo, so a row copied in from another group is inserted under this
                    // one.
                    for (int i = 0; i < difTable.InsertedRows.Rows.Count; i++)
                    {
                        D.Parametros.Clear();
                        D._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                        D._ixvivexAddParametro("@id_grupo", SqlDbType.Int, idGrupo);
                        D._ixvivexAddParametro("@sq_atributopai", SqlDbType.Int, difTable.InsertedRows.Rows[i]["sq_atributopai"]);
                        D._ixvivexAddParametro("@nm_atributo", SqlDbType.VarChar, difTable.InsertedRows.Rows[i]["nm_atributo"]);
                        D._ixvivexAddParametro("@fl_obrigatorio", SqlDbType.Bit, difTable.InsertedRows.Rows[i]["fl_obrigatorio"]);
                        D._ixvivexAddParametro("@fl_listagem", SqlDbType.Bit, difTable.InsertedRows.Rows[i]["fl_listagem"]);
                        D._ixvivexExecProcedure("dbo.pi_grupo_atributo");
                    }
                }

                D.FinalizarTransacao();

                // Logged as Alteracao after the commit, just as Inserir logs Inclusao.
                GravarLogEvento(Evento.Alteracao);
            }
            catch (Exception Ex)
            {
                throw new System.Exception(Ex.Message);
            }
            finally
            {
                D.FecharConexao();
            }
        }

        /// <summary>
        /// Este método remove um registro da tabela Grupo baseado na chave primária
        /// </summary>
        public void Excluir()
        {
            // Unlike Inserir and Atualizar, it opens no transaction, does not clear D.Parametros
            // first and does not close the connection; without an injected object it uses the
            // default clsAcessoDados constructor.
            try
            {
                clsAcessoDados D = (acessoDados != null ? acessoDados : new clsAcessoDados());
                D._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                D._ixvivexAddParametro("@id_grupo", SqlDbType.Int, idGrupo);
                D._ixvivexExecProcedure("dbo.pe_Grupo");

                // Logged only when dbo.pe_Grupo returns without throwing.
                GravarLogEvento(Evento.Exclusao);
            }
            catch (Exception Ex)
            {
                throw new System.Exception(Ex.Message);
            }
        }

        /// <summary>
        /// Este método invoca a procedure pc_Grupo_Atributo
        /// </summary>
        /// <returns>Retorna um datatable com a saída da procedure</returns>
        public DataTable getAtributo()
        {
            try
            {
                clsAcessoDados D = (acessoDados != null ? acessoDados : new clsAcessoDados());
                D._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                D._ixvivexAddParametro("@id_grupo", SqlDbType.Int, idGrupo);
                // Same procedure as getAllAtributo, but here @id_grupo narrows it to one group.
                DataTable output = D._ixvivexGetDataTable("dbo.pc_Grupo_Atributo");

                // The table is renamed and cached under this group's key so that a later
                // Atualizar of the same group can compare against it.
                output.TableName = "atributo";
                CacheDataTable.Instance.Add(ChaveCacheAtributo(), output);

                return output;
            }
            catch (Exception Ex)
            {
                throw new System.Exception(Ex.Message);
            }
        }

        /// <summary>
        /// Este método invoca a procedure pc_Grupo_Atributo
        /// </summary>
        /// <param name="busca">Parâmetro busca da procedure utilizado nos filtros</param>
        /// <returns>Retorna um datatable com a saída da procedure</returns>
        public DataTable getAtributo(string busca)
        {
            try
            {
                clsAcessoDados D = (acessoDados != null ? acessoDados : new clsAcessoDados());
                // The filtered result is cached under the same key as the unfiltered one, so it
                // becomes the baseline for the next Atualizar of this group.
                D._ixvivexAddParametro("@busca", SqlDbType.VarChar, busca);
                D._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                D._ixvivexAddParametro("@id_grupo", SqlDbType.Int, idGrupo);
                DataTable output = D._ixvivexGetDataTable("dbo.pc_Grupo_Atributo");

                output.TableName = "atributo";
                CacheDataTable.Instance.Add(ChaveCacheAtributo(), output);

                return output;
            }
            catch (Exception Ex)
            {
                throw new System.Exception(Ex.Message);
            }
        }

        /// <summary>
        /// Este método verifica a existência de um registro
        /// </summary>
        /// <param name="keys">Parâmetros passados no formato (chave, valor)</param>
        /// <returns>Retorna true se o registro existe</returns>
        public static bool Existe(Hashtable keys)
        {
            // Returns false without touching the database when keys is empty.
            bool output = false;

            if (keys.Count > 0)
            {
                clsAcessoDados D = new clsAcessoDados();

                foreach (var key in keys.Keys)
                {
                    // Each key becomes a parameter named after it, and its value is sent as text:
                    // {id_grupo: 5} becomes @id_grupo = "5".
                    D._ixvivexAddParametro("@" + key.ToString(), keys[key].ToString());
                }
                D._ixvivexAddParametro("ReturnValue", SqlDbType.Bit, ParameterDirection.ReturnValue);
                D._ixvivexExecProcedure("dbo.pc_Grupo_Existe");
                // The procedure's bit return value is compared as text, so only "1" counts as
                // existing.
                output = (D.Parametros["ReturnValue"].Value.ToString() == "1" ? true : false);
            }

            return output;
        }

        /// <summary>
        /// Static, so it always opens its own clsAcessoDados; the injected AcessoDados plays no
        /// part.
        /// </summary>
        public static DataTable Consultar(string busca)
        {
            try
            {
                clsAcessoDados D = new clsAcessoDados();
                D._ixvivexAddParametro("@busca", SqlDbType.VarChar, busca);
                return D._ixvivexGetDataTable("dbo.pc_Grupo");
            }
            catch (Exception Ex)
            {
                throw new System.Exception(Ex.Message);
            }
        }

        public static DataTable Consultar(string busca, Hashtable keys)
        {
            try
            {
                clsAcessoDados D = new clsAcessoDados();
                D._ixvivexAddParametro("@busca", SqlDbType.VarChar, busca);
                // Extra filters follow @busca and are built the same way as in Existe.
                foreach (object key in keys.Keys)
                {
                    D._ixvivexAddParametro("@" + key.ToString() , keys[key].ToString());
                }
                return D._ixvivexGetDataTable("dbo.pc_Grupo");
            }
            catch (Exception Ex)
            {
                throw new System.Exception(Ex.Message);
            }
        }

        public static System.Data.SqlClient.SqlDataReader ConsultarReader(string busca)
        {
            try
            {
                clsAcessoDados D = new clsAcessoDados();
                D._ixvivexAddParametro("@busca", SqlDbType.VarChar, busca);
                // The reader is returned to the caller, who reads it after this method has
                // returned.
                return D._ixvivexGetDataReader("dbo.pc_Grupo");
            }
            catch (Exception Ex)
            {
                throw new System.Exception(Ex.Message);
            }
        }

        public static System.Data.SqlClient.SqlDataReader ConsultarReader(string busca, Hashtable keys)
        {
            try
            {
                clsAcessoDados D = new clsAcessoDados();
                D._ixvivexAddParametro("@busca", SqlDbType.VarChar, busca);
                foreach (object key in keys.Keys)
                {
                    D._ixvivexAddParametro("@" + key.ToString() , keys[key].ToString());
                }
                return D._ixvivexGetDataReader("dbo.pc_Grupo");
            }
            catch (Exception Ex)
            {
                throw new System.Exception(Ex.Message);
            }
        }

        /// <summary>
        /// Sends one dbo.pd_SalvarGrupo call per row, using this instance's CNPJ with each row's
        /// id_grupo, nm_grupo and fl_excluir; an empty table still opens and commits an empty
        /// transaction.
        /// </summary>
        public void Salvar(DataTable dtGrupo)
        {
            clsAcessoDados D = (acessoDados != null ? acessoDados : new clsAcessoDados(clsAcessoDados.Conexao.SQL));
            try
            {
                D.IniciarTransacao();

                for (int i = 0; i < dtGrupo.Rows.Count; i++)
                {
                    D.Parametros.Clear();
                    D._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                    D._ixvivexAddParametro("@id_grupo", SqlDbType.Int, dtGrupo.Rows[i]["id_grupo"]);
                    D._ixvivexAddParametro("@nm_grupo", SqlDbType.VarChar, dtGrupo.Rows[i]["nm_grupo"]);
                    D._ixvivexAddParametro("@fl_excluir", SqlDbType.Bit, dtGrupo.Rows[i]["fl_excluir"]);

                    D._ixvivexExecProcedure("dbo.pd_SalvarGrupo");
                }

                D.FinalizarTransacao();
            }
            catch (Exception Ex)
            {
                throw new System.Exception(Ex.Message);
            }
            finally
            {
                D.FecharConexao();
            }
        }

        /// <summary>
        /// Saves top-level attributes and, under each one, its sub-attributes from dtSubAtributo,
        /// all in one transaction; sub-attributes are linked to their parent by the sequence number
        /// saved for it.
        /// </summary>
        public void SalvarAtributo(DataTable dtAtributo, DataTable dtSubAtributo)
        {
            clsAcessoDados D = (acessoDados != null ? acessoDados : new clsAcessoDados(clsAcessoDados.Conexao.SQL));
            try
            {
                D.IniciarTransacao();

                for (int i = 0; i < dtAtributo.Rows.Count; i++)
                {
                    D.Parametros.Clear();

                    D._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                    D._ixvivexAddParametro("@id_grupo", SqlDbType.Int, dtAtributo.Rows[i]["id_grupo"]);
                    D._ixvivexAddParametro("@sq_atributo", SqlDbType.Int, dtAtributo.Rows[i]["sq_atributo"]);
                    D._ixvivexAddParametro("@sq_atributoOut", SqlDbType.Int, ParameterDirection.Output);

                    D._ixvivexAddParametro("@nm_atributo", SqlDbType.VarChar, dtAtributo.Rows[i]["nm_atributo"]);

                    D._ixvivexAddParametro("@fl_excluir", SqlDbType.Bit, dtAtributo.Rows[i]["fl_excluir"]);

                    D._ixvivexExecProcedure("dbo.pd_SalvarAtributo");

                    // The parent's sequence as returned by the procedure, read before D.Parametros
                    // is cleared for the children and passed to each child as @sq_atributoPai.
                    int sqAtributoOut = Convert.ToInt32(D.Parametros["@sq_atributoOut"].Value.ToString());

                    // Buscando os subatributos
                    DataRow[] drResult = dtSubAtributo.Select("id_grupo = " + dtAtributo.Rows[i]["id_grupo"] + " and " +
                                                              "id_atributoPai = " + dtAtributo.Rows[i]["id_atributo"] + "");

                    // Children are matched by the parent's id_atributo, not its sq_atributo: a row
                    // with id_grupo 3 and id_atributo 7 gives the filter "id_grupo = 3 and
                    // id_atributoPai = 7".
                    foreach (DataRow dr in drResult)
                    {
                        D.Parametros.Clear();

                        D._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                        D._ixvivexAddParametro("@id_grupo", SqlDbType.Int, dr["id_grupo"]);
                        D._ixvivexAddParametro("@sq_atributo", SqlDbType.Int, dr["sq_atributo"]);
                        D._ixvivexAddParametro("@sq_atributoOut", SqlDbType.Int, ParameterDirection.Output);
                        D._ixvivexAddParametro("@sq_atributoPai", SqlDbType.Int, sqAtributoOut);

                        D._ixvivexAddParametro("@nm_atributo", SqlDbType.VarChar, dr["nm_atributo"]);

                        D._ixvivexAddParametro("@fl_excluir", SqlDbType.VarChar, dr["fl_excluir"]);

                        // Only two levels are saved: the child's @sq_atributoOut is not read, and
                        // nothing is selected beneath it.
                        D._ixvivexExecProcedure("dbo.pd_SalvarAtributo");

                    }
                }
                D.FinalizarTransacao();
            }
            catch (Exception Ex)
            {
                throw new System.Exception(Ex.Message);
            }
            finally
            {
                D.FecharConexao();
            }
        }

        public DataTable getAllAtributo()
        {
            try
            {
                clsAcessoDados D = (acessoDados != null ? acessoDados : new clsAcessoDados());
                D._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                return D._ixvivexGetDataTable("dbo.pc_Grupo_Atributo");
            }
            catch (Exception Ex)
            {
                throw new System.Exception(Ex.Message);
            }
        }
        #endregion
    }
}
