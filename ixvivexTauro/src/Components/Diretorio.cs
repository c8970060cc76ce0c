/*
 * Maps a directory record to stored procedures, using clsAcessoDados to build parameters and run
 * them. The instance fields hold one record: the composite key SqDiretorio + NuCnpj plus parent,
 * name, user, protection flag and key. The string setters trim input and turn empty input into
 * null. Inserir, the batch Inserir and the batch Excluir wrap their work in a transaction and
 * close the connection in finally. They use the AcessoDados object when one is set and otherwise
 * create their own. The static lookups take a Hashtable whose keys become parameter names prefixed
 * with "@".
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using _ixvivex.Dados;

namespace _ixvivex.Tauro.Components
{
    public class Diretorio
    {
        clsAcessoDados acessoDados;
        int sqDiretorio;
        string nuCnpj;
        int? sqDiretoriopai;
        string nmDiretorio;
        string nuCpfusuario;
        bool flProtegido;
        string nuKey;
        string[] keysName = { "sq_diretorio", "nu_cnpj" };
        /// <summary>
        /// Handlers receive the same clsAcessoDados that Inserir is using, so any database work
        /// they do runs inside the insert's transaction.
        /// </summary>
        public delegate void AntesDeInserirEventHandler(clsAcessoDados D, Diretorio d);
        public delegate void DepoisDeInserirEventHandler(clsAcessoDados D, Diretorio d);
        public event AntesDeInserirEventHandler AntesDeInserir;
        public event DepoisDeInserirEventHandler DepoisDeInserir;

        public clsAcessoDados AcessoDados
        {
            get { return acessoDados; }
            set { acessoDados = value; }
        }

        /// <summary>
        /// SqDiretorio and NuCnpj together form the key, and every update, delete and lookup by
        /// record sends both.
        /// </summary>
        [PrimaryKey()]
        public int SqDiretorio
        {
            get { return this.sqDiretorio; }
            set { this.sqDiretorio = value; }
        }

        [PrimaryKey()]
        public string NuCnpj
        {
            get { return this.nuCnpj; }
            // For example, " 123 " is stored as "123" and "" is stored as null. A whitespace-only
            // value such as "  " passes the IsNullOrEmpty test and is stored as "", not null.
            set { this.nuCnpj = string.IsNullOrEmpty(value) ? null : value.Trim(); }
        }

        public int? SqDiretoriopai
        {
            get { return this.sqDiretoriopai; }
            set { this.sqDiretoriopai = value; }
        }

        public string NmDiretorio
        {
            get { return this.nmDiretorio; }
            set { this.nmDiretorio = string.IsNullOrEmpty(value) ? null : value.Trim(); }
        }

        public string NuCpfusuario
        {
            get { return this.nuCpfusuario; }
            set { this.nuCpfusuario = string.IsNullOrEmpty(value) ? null : value.Trim(); }
        }

        public bool FlProtegido
        {
            get { return this.flProtegido; }
            set { this.flProtegido = value; }
        }

        public string NuKey
        {
            get { return this.nuKey; }
            set { this.nuKey = string.IsNullOrEmpty(value) ? null : value.Trim(); }
        }

        /// <summary>
        /// Inserts this record and writes the generated id back into SqDiretorio. The events fire
        /// before and after the insert procedure, both inside the transaction.
        /// </summary>
        public void Inserir()
        {
            // A caller-supplied AcessoDados lets this insert share that object; otherwise a new
            // SqlServer connection object is created and used only here.
            clsAcessoDados acessoDadosLocal = acessoDados != null ? acessoDados : new clsAcessoDados(clsAcessoDados.Conexao.SqlServer); 
            try
            {
                // The transaction starts before AntesDeInserir so that whatever the handler writes
                // commits or fails together with the insert.
                acessoDadosLocal.IniciarTransacao();

                if (AntesDeInserir != null)
                {
                    AntesDeInserir(acessoDadosLocal, this);
                }

                // Clearing here discards any parameters the handler or an earlier call left
                // behind, so the procedure receives only the list below.
                acessoDadosLocal.Parametros.Clear();

                acessoDadosLocal._ixvivexAddParametro("@sq_diretorio", SqlDbType.Int, ParameterDirection.Output);
                // The output parameter receives the new id, and 4 bytes matches an int.
                acessoDadosLocal.Parametros["@sq_diretorio"].Size = 4;
                acessoDadosLocal._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                acessoDadosLocal._ixvivexAddParametro("@sq_diretoriopai", SqlDbType.Int, sqDiretoriopai);
                acessoDadosLocal._ixvivexAddParametro("@nm_diretorio", SqlDbType.VarChar, nmDiretorio);
                acessoDadosLocal._ixvivexAddParametro("@nu_cpfusuario", SqlDbType.VarChar, nuCpfusuario);
                acessoDadosLocal._ixvivexAddParametro("@fl_protegido", SqlDbType.Bit, flProtegido);
                
                acessoDadosLocal._ixvivexExecProcedure("[alriria_Ged].dbo.pi_Diretorio");
                // The id is read back through ToString before conversion. If the procedure leaves
                // the output unset, the conversion throws, so the error is raised before
                // FinalizarTransacao is reached.
                sqDiretorio = Convert.ToInt32(acessoDadosLocal.Parametros["@sq_diretorio"].Value.ToString());
                
                if (DepoisDeInserir != null)
                {
                    DepoisDeInserir(acessoDadosLocal, this);
                }

                // This is reached only when every step above succeeded; any exception skips it and
                // goes to the catch.
                acessoDadosLocal.FinalizarTransacao();
            }

            catch (Exception ex)
            {
                // Callers receive a plain Exception carrying only the original message; the
                // original exception type is not kept.
                throw new Exception(ex.Message);
            }
            finally
            {
                // The connection is closed on both success and failure, including when it belongs
                // to the object set through AcessoDados.
                acessoDadosLocal.FecharConexao();
            }
        }

        /// <summary>
        /// Runs the delete procedure once with the keysExclusao filters, then inserts each list
        /// item, all in one transaction. Unlike the single Inserir, no events fire and generated
        /// ids are not read back. A null keysExclusao fails at Count and is rethrown.
        /// </summary>
        public void Inserir(List<Diretorio> ListDiretorio, Hashtable keysExclusao)
        {
            clsAcessoDados acessoDadosLocal = acessoDados != null ? acessoDados : new clsAcessoDados(clsAcessoDados.Conexao.SqlServer);
            try
            {
                acessoDadosLocal.IniciarTransacao();
               
                if (keysExclusao.Count > 0)
                {
                    foreach (object updatekey in keysExclusao.Keys)
                    {
                        // Each entry becomes one parameter. For example, {"nu_cnpj": "123"} is
                        // sent as @nu_cnpj = "123", so keys must be procedure parameter names
                        // without the "@".
                        acessoDadosLocal._ixvivexAddParametro("@" + updatekey.ToString(), keysExclusao[updatekey].ToString());
                    }
                    acessoDadosLocal._ixvivexExecProcedure("dbo.pe_Diretorio");
                }

                // Each item's values are copied into this instance's fields before being sent, so
                // after the loop the fields hold the last item's values. An empty list only opens
                // and finalizes the transaction.
                for (int i = 0; i < ListDiretorio.Count; i++)
                {
                    // Clearing on every pass keeps one item's parameters from being sent with the
                    // next. On the first pass it also drops the exclusion parameters added above.
                    acessoDadosLocal.Parametros.Clear();
                    nuCnpj = ListDiretorio[i].NuCnpj;
                    sqDiretoriopai = ListDiretorio[i].SqDiretoriopai;
                    nmDiretorio = ListDiretorio[i].NmDiretorio;
                    nuCpfusuario = ListDiretorio[i].NuCpfusuario;
                    flProtegido = ListDiretorio[i].FlProtegido;
                    acessoDadosLocal._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                    acessoDadosLocal._ixvivexAddParametro("@sq_diretoriopai", SqlDbType.Int, sqDiretoriopai);
                    acessoDadosLocal._ixvivexAddParametro("@nm_diretorio", SqlDbType.VarChar, nmDiretorio);
                    acessoDadosLocal._ixvivexAddParametro("@nu_cpfusuario", SqlDbType.VarChar, nuCpfusuario);
                    acessoDadosLocal._ixvivexAddParametro("@fl_protegido", SqlDbType.Bit, flProtegido);                    
                    acessoDadosLocal._ixvivexExecProcedure("[alriria_Ged].dbo.pi_Diretorio");
                }

                acessoDadosLocal.FinalizarTransacao();
            }

            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                acessoDadosLocal.FecharConexao();
            }
        }

        /// <summary>
        /// Sends every field except NuKey to the update procedure in a single call that does not
        /// open a transaction of its own. The record is identified by SqDiretorio + NuCnpj.
        /// </summary>
        public void Atualizar()
        {
            try
            {
                // This uses the parameterless clsAcessoDados constructor, not the SqlServer one
                // used by the transactional methods.
                clsAcessoDados acessoDadosLocal = acessoDados != null ? acessoDados : new clsAcessoDados();

                acessoDadosLocal._ixvivexAddParametro("@sq_diretorio", SqlDbType.Int, sqDiretorio);
                acessoDadosLocal._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                acessoDadosLocal._ixvivexAddParametro("@sq_diretoriopai", SqlDbType.Int, sqDiretoriopai);
                acessoDadosLocal._ixvivexAddParametro("@nm_diretorio", SqlDbType.VarChar, nmDiretorio);
                acessoDadosLocal._ixvivexAddParametro("@nu_cpfusuario", SqlDbType.VarChar, nuCpfusuario);
                acessoDadosLocal._ixvivexAddParametro("@fl_protegido", SqlDbType.Bit, flProtegido);
                
                acessoDadosLocal._ixvivexExecProcedure("[alriria_Ged].dbo.pa_Diretorio");
            }

            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Deletes the single record identified by the current SqDiretorio and NuCnpj.
        /// </summary>
        public void Excluir()
        {
            try
            {
                clsAcessoDados acessoDadosLocal = acessoDados != null ? acessoDados : new clsAcessoDados();

                acessoDadosLocal._ixvivexAddParametro("@sq_diretorio", SqlDbType.Int, sqDiretorio);
                acessoDadosLocal._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                acessoDadosLocal._ixvivexExecProcedure("[alriria_Ged].dbo.pe_Diretorio");
            }

            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Deletes each listed record by its key pair inside one transaction. Any failure skips
        /// FinalizarTransacao for the whole batch.
        /// </summary>
        public void Excluir(List<Diretorio> ListDiretorio)
        {
            clsAcessoDados acessoDadosLocal = acessoDados != null ? acessoDados : new clsAcessoDados(clsAcessoDados.Conexao.SqlServer);
            try
            {
                acessoDadosLocal.IniciarTransacao();

                for (int i = 0; i < ListDiretorio.Count; i++)
                {
                    acessoDadosLocal.Parametros.Clear();
                    // The key is copied into this instance's fields, so after the loop SqDiretorio
                    // and NuCnpj hold the last item's key.
                    sqDiretorio = ListDiretorio[i].SqDiretorio;
                    nuCnpj = ListDiretorio[i].NuCnpj;
                    acessoDadosLocal._ixvivexAddParametro("@sq_diretorio", SqlDbType.Int, sqDiretorio);
                    acessoDadosLocal._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                    acessoDadosLocal._ixvivexExecProcedure("[alriria_Ged].dbo.pe_Diretorio");
                }

                acessoDadosLocal.FinalizarTransacao();
            }

            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                acessoDadosLocal.FecharConexao();
            }
        }

        /// <summary>
        /// An empty Hashtable returns false without contacting the database. Otherwise each entry
        /// becomes an "@"-prefixed filter, and the procedure's return value decides the result.
        /// </summary>
        public static bool Existe(Hashtable keys)
        {
            bool returnValue = false;
            if (keys.Count > 0)
            {
                clsAcessoDados acessoDadosLocal = new clsAcessoDados();
                foreach (object updatekey in keys.Keys)
                {
                    acessoDadosLocal._ixvivexAddParametro("@" + updatekey.ToString(), keys[updatekey].ToString());
                }

                acessoDadosLocal._ixvivexAddParametro("ReturnValue", SqlDbType.Bit, ParameterDirection.ReturnValue);
                acessoDadosLocal._ixvivexExecProcedure("[alriria_Ged].dbo.pc_Diretorio_Existe");
                // Only a return value whose text is "1" counts as existing; "0" or any other value
                // gives false.
                returnValue = (acessoDadosLocal.Parametros["ReturnValue"].Value.ToString() == "1" ? true : false);
            }
            return returnValue;
        }

        /// <summary>
        /// Passes the free-text search to the lookup procedure and returns its rows as a DataTable.
        /// </summary>
        public static DataTable Consultar(string busca)
        {
            try
            {
                clsAcessoDados cad = new clsAcessoDados();
                cad._ixvivexAddParametro("@busca", SqlDbType.VarChar, busca);

                return cad._ixvivexGetDataTable("[alriria_Ged].dbo.pc_Diretorio");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Uses the same procedure as Consultar(string) and adds one "@"-prefixed parameter per
        /// Hashtable entry as an extra filter. A null entry value fails at ToString.
        /// </summary>
        public static System.Data.DataTable Consultar(string busca, Hashtable keys)
        {
            try
            {
                clsAcessoDados cad = new clsAcessoDados();
                cad._ixvivexAddParametro("@busca", SqlDbType.VarChar, busca);
                foreach (object updatekey in keys.Keys)
                {
                    cad._ixvivexAddParametro("@" + updatekey.ToString(), keys[updatekey].ToString());
                }

                return cad._ixvivexGetDataTable("[alriria_Ged].dbo.pc_Diretorio");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Runs the same search but returns a SqlDataReader, which the caller should read and
        /// dispose.
        /// </summary>
        public static System.Data.SqlClient.SqlDataReader ConsultarReader(string busca)
        {
            try
            {
                clsAcessoDados cad = new clsAcessoDados();
                cad._ixvivexAddParametro("@busca", SqlDbType.VarChar, busca);

                return cad._ixvivexGetDataReader("[alriria_Ged].dbo.pc_Diretorio");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public static System.Data.SqlClient.SqlDataReader ConsultarReader(string busca, System.Collections.Hashtable keys)
        {
            try
            {
                clsAcessoDados cad = new clsAcessoDados();
                cad._ixvivexAddParametro("@busca", SqlDbType.VarChar, busca);
                foreach (object updatekey in keys.Keys)
                {
                    cad._ixvivexAddParametro("@" + updatekey.ToString(), keys[updatekey].ToString());
                }

                return cad._ixvivexGetDataReader("[alriria_Ged].dbo.pc_Diretorio");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Looks up directories by the current NuCnpj, NuCpfusuario and NuKey, so those fields must
        /// be set before the call.
        /// </summary>
        public DataTable getDiretorio()
        {
            try
            {
                clsAcessoDados clAcessoDados = new clsAcessoDados();

                clAcessoDados._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                clAcessoDados._ixvivexAddParametro("@nu_cpfUsuario", SqlDbType.VarChar, nuCpfusuario);
                clAcessoDados._ixvivexAddParametro("@nu_key", SqlDbType.VarChar, nuKey);

                return clAcessoDados._ixvivexGetDataTable("[alriria_Ged].dbo.pd_ObterDiretorio");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Calls a separate procedure from the one Excluir uses, passing only the key pair.
        /// </summary>
        public void ExcluirCompleto()
        {
            try
            {
                clsAcessoDados clAcessoDados = new clsAcessoDados();

                clAcessoDados._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                clAcessoDados._ixvivexAddParametro("@sq_diretorio", SqlDbType.Int, sqDiretorio);
                
                clAcessoDados._ixvivexExecProcedure("[alriria_Ged].dbo.pd_ExcluirDiretorio");

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sends the current NmDiretorio together with the key pair, so set the new name before
        /// calling.
        /// </summary>
        public void Renomear()
        {
            try
            {
                clsAcessoDados clAcessoDados = new clsAcessoDados();

                clAcessoDados._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                clAcessoDados._ixvivexAddParametro("@sq_diretorio", SqlDbType.Int, sqDiretorio);
                clAcessoDados._ixvivexAddParametro("@nm_diretorio", SqlDbType.VarChar, nmDiretorio);
                
                clAcessoDados._ixvivexExecProcedure("[alriria_Ged].dbo.pd_RenomearDiretorio");

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns whatever rows the properties procedure yields for the current key pair.
        /// </summary>
        public DataTable getPropriedades()
        {
            try
            {
                clsAcessoDados clAcessoDados = new clsAcessoDados();
                
                clAcessoDados._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                clAcessoDados._ixvivexAddParametro("@sq_diretorio", SqlDbType.Int, sqDiretorio);
                
                return clAcessoDados._ixvivexGetDataTable("[alriria_Ged].dbo.pd_ObterPropriedadesDiretorio");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// The only parameter is NuCnpj, so the call is scoped to the whole CNPJ rather than one
        /// directory.
        /// </summary>
        public void EsvaziarLixeira()
        {
            try
            {
                clsAcessoDados clAcessoDados = new clsAcessoDados();

                clAcessoDados._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);

                clAcessoDados._ixvivexExecProcedure("[alriria_Ged].dbo.pd_EsvaziarLixeira");

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sends the key pair, the current SqDiretoriopai and NuCpfusuario, and flRecortar as a
        /// bit. The parent value comes from this instance, not from the database.
        /// </summary>
        public void CopiarPara(bool flRecortar)
        {
            try
            {
                clsAcessoDados clAcessoDados = new clsAcessoDados();

                clAcessoDados._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                clAcessoDados._ixvivexAddParametro("@sq_diretorio", SqlDbType.Int, sqDiretorio);
                clAcessoDados._ixvivexAddParametro("@sq_diretorioPai", SqlDbType.Int, sqDiretoriopai);
                clAcessoDados._ixvivexAddParametro("@nu_cpfUsuario", SqlDbType.VarChar, nuCpfusuario);
                clAcessoDados._ixvivexAddParametro("@fl_recortar", SqlDbType.Bit, flRecortar);

                clAcessoDados._ixvivexExecProcedure("[alriria_Ged].dbo.pd_CopiarDiretorio");

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Stores the current NuKey for the record identified by SqDiretorio + NuCnpj.
        /// </summary>
        public void SalvarNuKey()
        {
            try
            {
                clsAcessoDados clAcessoDados = new clsAcessoDados();

                clAcessoDados._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                clAcessoDados._ixvivexAddParametro("@sq_diretorio", SqlDbType.Int, sqDiretorio);
                clAcessoDados._ixvivexAddParametro("@nu_key", SqlDbType.VarChar, nuKey);

                clAcessoDados._ixvivexExecProcedure("[alriria_Ged].dbo.pd_SalvarNuKeyDiretorio");

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns the stored key as text, or "" when the procedure returns nothing. The NuKey
        /// field is not updated.
        /// </summary>
        public string GetNuKey()
        {
            try
            {
                clsAcessoDados clAcessoDados = new clsAcessoDados();

                clAcessoDados._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                clAcessoDados._ixvivexAddParametro("@sq_diretorio", SqlDbType.Int, sqDiretorio);

                // This local variable shadows the nuKey field, so the result reaches the caller
                // only through the return value. A DBNull result would also become "" through
                // ToString.
                object nuKey = clAcessoDados._ixvivexGetUnicoRegistro("[alriria_Ged].dbo.pd_ObterNukeyDiretorio");

                if (nuKey != null)
                    return nuKey.ToString();

                return "";
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
