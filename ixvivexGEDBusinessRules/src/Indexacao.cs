/*
 * Persists and queries indexing rows through stored procedures. Each row is keyed by NuCnpj,
 * SqAtributo, IdDocgrid and IdGrupo, and carries a DsValor text and an optional SqAtributofilho.
 * Instance methods bind the current field values as clsAcessoDados parameters. The batch insert
 * and delete methods copy each list item into this same instance before binding it, so afterwards
 * the instance holds the last item's values. Multi-step writes run in one transaction on a
 * connection kept open with Conexao.Manter and close it in finally, while the static lookups build
 * a fresh clsAcessoDados per call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using _ixvivex.Dados;
using _ixvivex.Dominus;

namespace _ixvivex.GEDBusinessRules
{
    /// <summary>
    /// One instance doubles as a single row and as the worker for the batch methods, which
    /// overwrite its fields.
    /// </summary>
    public class Indexacao
    {
        // KeysName
        private string[] keysName = { "nu_cnpj", "sq_atributo", "id_grupo", "id_docGrid" };

        // Fields
        private clsAcessoDados acessoDados = null;

        private string nuCnpj = null;
        private int sqAtributo = 0;
        private int idDocgrid = 0;
        private string dsValor = null;
        private int idGrupo = 0;
        /// <summary>
        /// The only nullable field; it is bound as-is, null included, by the insert and update
        /// calls and by Salvar.
        /// </summary>
        private int? sqAtributofilho = null;

        // Properities
        public clsAcessoDados AcessoDados { get { return this.acessoDados; } set { this.acessoDados = value; } }


        /// <summary>
        /// One of the four properties marked PrimaryKeyAttribute, with SqAtributo, IdDocgrid and
        /// IdGrupo. The setter stores null for null or "" and trims anything else, so "  " becomes
        /// "" rather than null.
        /// </summary>
        [PrimaryKeyAttribute]
        public string NuCnpj { get { return this.nuCnpj; }  set { this.nuCnpj = (String.IsNullOrEmpty(value)) ? null : value.Trim(); }  }

        [PrimaryKeyAttribute]
        public int SqAtributo { get { return this.sqAtributo; }  set { this.sqAtributo = value; }  }

        [PrimaryKeyAttribute]
        public int IdDocgrid { get { return this.idDocgrid; }  set { this.idDocgrid = value; }  }

        /// <summary>
        /// Same trimming rule as NuCnpj: " ab " is stored as "ab" and "" as null.
        /// </summary>
        public string DsValor { get { return this.dsValor; }  set { this.dsValor = (String.IsNullOrEmpty(value)) ? null : value.Trim(); }  }
        
        [PrimaryKeyAttribute]
        public int IdGrupo { get { return this.idGrupo; }  set { this.idGrupo = value; }  }

        public int? SqAtributofilho { get { return this.sqAtributofilho; }  set { this.sqAtributofilho = value; }  }

        // Events
        public event AntesDeInserirEventHandler AntesDeInserir;
        /// <summary>
        /// Handlers receive the clsAcessoDados used for the insert, with its transaction already
        /// open, plus this instance.
        /// </summary>
        public delegate void AntesDeInserirEventHandler(clsAcessoDados D, Indexacao i);
        public event DepoisDeInserirEventHandler DepoisDeInserir;
        public delegate void DepoisDeInserirEventHandler(clsAcessoDados D, Indexacao i);

        /// <summary>
        /// The Log is built from this instance, so it records whatever field values are set at the
        /// moment of the call.
        /// </summary>
        private void GravarLogEvento(Evento evento)
        {
            new Log(this).Gravar(evento);
        }

        /// <summary>
        /// Uses the injected AcessoDados when set, otherwise a new object created with
        /// Conexao.Manter so the connection stays open across the transaction.
        /// </summary>
        public void Inserir()
        {
            clsAcessoDados accessDB = (acessoDados != null) ? acessoDados : new clsAcessoDados(clsAcessoDados.Conexao.Manter);

            try
            {
                // The transaction starts before AntesDeInserir, so handler work done through
                // accessDB runs inside it.
                accessDB.IniciarTransacao();

                if (AntesDeInserir != null)
                    AntesDeInserir(accessDB, this);

                // Cleared after the handler, so parameters a handler left on accessDB never reach
                // pi_Indexacao. Field changes the handler made to this instance are still sent,
                // because the values are read below.
                accessDB.Parametros.Clear();
                accessDB._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, this.nuCnpj);
                accessDB._ixvivexAddParametro("@sq_atributo", SqlDbType.Int, this.sqAtributo);
                accessDB._ixvivexAddParametro("@id_docgrid", SqlDbType.Int, this.idDocgrid);
                accessDB._ixvivexAddParametro("@ds_valor", SqlDbType.VarChar, this.dsValor);
                accessDB._ixvivexAddParametro("@id_grupo", SqlDbType.Int, this.idGrupo);
                accessDB._ixvivexAddParametro("@sq_atributofilho", SqlDbType.Int, this.sqAtributofilho);

                accessDB._ixvivexExecProcedure("dbo.pi_Indexacao");
                
                // Runs before FinalizarTransacao, so an exception from a handler skips the commit
                // and the log and ends in the catch.
                if (DepoisDeInserir != null)
                    DepoisDeInserir(accessDB, this);

                accessDB.FinalizarTransacao();
                // Logged only once FinalizarTransacao has returned.
                GravarLogEvento(Evento.Inserir);
            }
            catch (Exception ex)
            {
                // Callers get a plain Exception carrying only the message; the original type and
                // stack trace are not kept.
                throw new Exception(ex.Message);
            }
            finally
            {
                // Also runs when AcessoDados was injected, so the caller's object has its
                // connection closed after this call.
                accessDB.FecharConexao();
            }
        }

        public void Inserir(List<Indexacao> ListIndexacao, Hashtable keysExclusao)
        {
            clsAcessoDados accessDB = (acessoDados != null) ? acessoDados : new clsAcessoDados(clsAcessoDados.Conexao.Manter);

            try
            {
                accessDB.IniciarTransacao();

                if (keysExclusao.Count > 0)
                {
                    // Each key becomes a parameter named "@" plus the key, with the value's
                    // ToString text, so every value must be non-null.
                    foreach (Object key in keysExclusao.Keys)
                        accessDB._ixvivexAddParametro("@" + key.ToString(), keysExclusao[key].ToString());

                    accessDB._ixvivexExecProcedure("dbo.pe_Indexacao");
                }

                for (int cont = 0; cont < ListIndexacao.Count; cont++)
                {
                    // Cleared per item so neither the delete parameters nor the previous item's
                    // values are sent again.
                    accessDB.Parametros.Clear();
                    // The item is copied into this instance first; AntesDeInserir and
                    // DepoisDeInserir are not raised in this overload.
                    this.nuCnpj = ListIndexacao[cont].NuCnpj;
                    this.sqAtributo = ListIndexacao[cont].SqAtributo;
                    this.idDocgrid = ListIndexacao[cont].IdDocgrid;
                    this.dsValor = ListIndexacao[cont].DsValor;
                    this.idGrupo = ListIndexacao[cont].IdGrupo;
                    this.sqAtributofilho = ListIndexacao[cont].SqAtributofilho;

                    accessDB._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, this.nuCnpj);
                    accessDB._ixvivexAddParametro("@sq_atributo", SqlDbType.Int, this.sqAtributo);
                    accessDB._ixvivexAddParametro("@id_docgrid", SqlDbType.Int, this.idDocgrid);
                    accessDB._ixvivexAddParametro("@ds_valor", SqlDbType.VarChar, this.dsValor);
                    accessDB._ixvivexAddParametro("@id_grupo", SqlDbType.Int, this.idGrupo);
                    accessDB._ixvivexAddParametro("@sq_atributofilho", SqlDbType.Int, this.sqAtributofilho);

                    accessDB._ixvivexExecProcedure("dbo.pi_Indexacao");
                }

                accessDB.FinalizarTransacao();

                // One log entry per item, written only after the commit, so a failed item leaves
                // no entries for the rows that were rolled back.
                for (int cont = 0; cont < ListIndexacao.Count; cont++)
                    new Log(ListIndexacao[cont]).Gravar(Evento.Inserir);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                accessDB.FecharConexao();
            }
        }

        /// <summary>
        /// Sends all six fields to pa_Indexacao and logs Atualizar once the call returns. No
        /// transaction is started and FecharConexao is not called here.
        /// </summary>
        public void Atualizar()
        {
            try
            {
                clsAcessoDados accessDB = (acessoDados != null) ? acessoDados : new clsAcessoDados();

                accessDB._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, this.nuCnpj);
                accessDB._ixvivexAddParametro("@sq_atributo", SqlDbType.Int, this.sqAtributo);
                accessDB._ixvivexAddParametro("@id_docgrid", SqlDbType.Int, this.idDocgrid);
                accessDB._ixvivexAddParametro("@ds_valor", SqlDbType.VarChar, this.dsValor);
                accessDB._ixvivexAddParametro("@id_grupo", SqlDbType.Int, this.idGrupo);
                accessDB._ixvivexAddParametro("@sq_atributofilho", SqlDbType.Int, this.sqAtributofilho);

                accessDB._ixvivexExecProcedure("dbo.pa_Indexacao");
                GravarLogEvento(Evento.Atualizar);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Only the four key fields are sent; DsValor and SqAtributofilho are not passed to
        /// pe_Indexacao.
        /// </summary>
        public void Excluir()
        {
            try
            {
                clsAcessoDados accessDB = (acessoDados != null) ? acessoDados : new clsAcessoDados();

                accessDB._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, this.nuCnpj);
                accessDB._ixvivexAddParametro("@sq_atributo", SqlDbType.Int, this.sqAtributo);
                accessDB._ixvivexAddParametro("@id_grupo", SqlDbType.Int, this.idGrupo);
                accessDB._ixvivexAddParametro("@id_docgrid", SqlDbType.Int, this.idDocgrid);

                accessDB._ixvivexExecProcedure("dbo.pe_Indexacao");
                GravarLogEvento(Evento.Excluir);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public void Excluir(List<Indexacao> ListIndexacao)
        {
            clsAcessoDados accessDB = (acessoDados != null) ? acessoDados : new clsAcessoDados(clsAcessoDados.Conexao.Manter);

            try
            {
                accessDB.IniciarTransacao();

                for (int cont = 0; cont < ListIndexacao.Count; cont++)
                {
                    accessDB.Parametros.Clear();
                    this.nuCnpj = ListIndexacao[cont].NuCnpj;
                    this.sqAtributo = ListIndexacao[cont].SqAtributo;
                    this.idDocgrid = ListIndexacao[cont].IdDocgrid;
                    this.dsValor = ListIndexacao[cont].DsValor;

                    accessDB._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, this.nuCnpj);
                    accessDB._ixvivexAddParametro("@sq_atributo", SqlDbType.Int, this.sqAtributo);
                    accessDB._ixvivexAddParametro("@id_docgrid", SqlDbType.Int, this.idDocgrid);
                    accessDB._ixvivexAddParametro("@ds_valor", SqlDbType.VarChar, this.dsValor);

                    accessDB._ixvivexExecProcedure("dbo.pe_Indexacao");
                    // The log is written inside the loop, before FinalizarTransacao, from this
                    // instance holding the current item's copied values. If a later item fails,
                    // entries already exist for the earlier ones.
                    GravarLogEvento(Evento.Excluir);
                }

                accessDB.FinalizarTransacao();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                accessDB.FecharConexao();
            }
        }

        /// <summary>
        /// An empty table returns false without touching the database; a null table throws on
        /// Count.
        /// </summary>
        public static bool Existe(Hashtable keys)
        {
            Boolean retVal = false;

            if (keys.Count > 0)
            {
                clsAcessoDados accessDB = new clsAcessoDados();

                foreach (Object key in keys.Keys)
                    accessDB._ixvivexAddParametro("@" + key.ToString(), keys[key].ToString());

                // The procedure's return value is read back through this parameter.
                accessDB._ixvivexAddParametro("ReturnValue", SqlDbType.Bit, ParameterDirection.ReturnValue);
                accessDB._ixvivexExecProcedure("dbo.pc_Indexacao_Existe");

                // True only when the returned value's text is "1"; a return of 0, or anything
                // else, gives false.
                retVal = (accessDB.Parametros["ReturnValue"].Value.ToString() == "1") ? true : false;
            }

            return retVal;
        }

        /// <summary>
        /// busca is the only parameter passed to pc_Indexacao.
        /// </summary>
        public static System.Data.DataTable Consultar(string busca)
        {
            try
            {
                clsAcessoDados accessDB = new clsAcessoDados();

                accessDB._ixvivexAddParametro("@busca", SqlDbType.VarChar, busca);
                return accessDB._ixvivexGetDataTable("dbo.pc_Indexacao");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public static System.Data.DataTable Consultar(string busca, Hashtable keys)
        {
            try
            {
                clsAcessoDados accessDB = new clsAcessoDados();
                accessDB._ixvivexAddParametro("@busca", SqlDbType.VarChar, busca);

                foreach (Object key in keys.Keys)
                    accessDB._ixvivexAddParametro("@" + key.ToString(), keys[key].ToString());

                return accessDB._ixvivexGetDataTable("dbo.pc_Indexacao");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// The reader is returned open, so the caller has to close it; nothing here closes the
        /// access object.
        /// </summary>
        public static SqlDataReader ConsultarReader(string busca)
        {
            try
            {
                clsAcessoDados accessDB = new clsAcessoDados();

                accessDB._ixvivexAddParametro("@busca", SqlDbType.VarChar, busca);
                return accessDB._ixvivexGetDataReader("dbo.pc_Indexacao");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same filter building as Consultar(busca, keys), but the result is an open reader that
        /// the caller must close.
        /// </summary>
        public static SqlDataReader ConsultarReader(string busca, Hashtable keys)
        {
            try
            {
                clsAcessoDados accessDB = new clsAcessoDados();
                accessDB._ixvivexAddParametro("@busca", SqlDbType.VarChar, busca);

                foreach (Object key in keys.Keys)
                    accessDB._ixvivexAddParametro("@" + key.ToString(), keys[key].ToString());

                return accessDB._ixvivexGetDataReader("dbo.pc_Indexacao");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Always opens its own connection with Conexao.Manter and ignores AcessoDados. Example:
        /// this instance with NuCnpj X and IdDocgrid 7 and a 3-item list gives one
        /// pd_ExcluirIndexacao call and three pd_InserirIndexacao calls in a single transaction.
        /// </summary>
        public void Salvar(List<Indexacao> ListIndexacao)
        {
            clsAcessoDados accessDB = new clsAcessoDados(clsAcessoDados.Conexao.Manter);

            try
            {
                accessDB.IniciarTransacao();

                #region pd_ExcluirIndexacao
                // The rows removed are chosen by this instance's NuCnpj and IdDocgrid. The list
                // items are not checked against these values.
                accessDB._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, NuCnpj);
                accessDB._ixvivexAddParametro("@id_docGrid", SqlDbType.Int, IdDocgrid);

                accessDB._ixvivexExecProcedure("pd_ExcluirIndexacao");
                #endregion

                #region pd_InserirIndexacao

                // Items are bound straight from the list, so this instance is left unchanged; no
                // events are raised and no log is written.
                for (int cont = 0; cont < ListIndexacao.Count; cont++)
                {
                    accessDB.Parametros.Clear();

                    accessDB._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, ListIndexacao[cont].NuCnpj);
                    accessDB._ixvivexAddParametro("@id_docGrid", SqlDbType.Int, ListIndexacao[cont].IdDocgrid);
                    accessDB._ixvivexAddParametro("@sq_atributo", SqlDbType.Int, ListIndexacao[cont].SqAtributo);
                    accessDB._ixvivexAddParametro("@id_grupo", SqlDbType.Int, ListIndexacao[cont].IdGrupo);
                    accessDB._ixvivexAddParametro("@ds_valor", SqlDbType.VarChar, ListIndexacao[cont].DsValor);
                    accessDB._ixvivexAddParametro("@sq_atributoFilho", SqlDbType.Int, ListIndexacao[cont].SqAtributofilho);

                    accessDB._ixvivexExecProcedure("pd_InserirIndexacao");
                }

                #endregion

                accessDB.FinalizarTransacao();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                accessDB.FecharConexao();
            }
        }

        /// <summary>
        /// The reader is handed to the callback by _ixvivexGetDataReaderAsync. Exceptions raised
        /// after the call has started are not caught here.
        /// </summary>
        public void getIndexacao(Action<SqlDataReader, Boolean> asyncSqlDataReader)
        {
            try
            {
                clsAcessoDados accessDB = new clsAcessoDados();
                // The filter uses only this instance's NuCnpj and IdDocgrid.
                accessDB._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, this.nuCnpj);
                accessDB._ixvivexAddParametro("@id_docGrid", SqlDbType.Int, this.idDocgrid);
                accessDB._ixvivexGetDataReaderAsync("pd_ObterIndexacao", asyncSqlDataReader);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same procedure and parameters as the callback overload, but it blocks and returns the
        /// whole result as a DataTable.
        /// </summary>
        public DataTable getIndexacao()
        {
            try
            {
                clsAcessoDados accessDB = new clsAcessoDados();
                accessDB._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, this.nuCnpj);
                accessDB._ixvivexAddParametro("@id_docGrid", SqlDbType.Int, this.idDocgrid);
                return accessDB._ixvivexGetDataTable("pd_ObterIndexacao");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
