/*
 * Maps one management-unit record of three string fields to stored procedures through
 * clsAcessoDados, covering insert, update, delete, an existence check and search. Instance methods
 * use the assigned AcessoDados or create their own. Both inserts and the list delete run inside a
 * transaction and close the connection in finally. The batch methods copy each list item into this
 * instance's fields before binding parameters, so the instance is left holding the last item
 * processed. Every method except Existe rethrows failures as a plain Exception that carries only
 * the original message.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using _ixvivex.Dados;

namespace _ixvivex.GEDBusinessRules {
    public class UnidGestora {
        public event AntesDeInserirEventHandler AntesDeInserir;
        public event DepoisDeInserirEventHandler DepoisDeInserir;
        /// <summary>
        /// Both handlers receive the data-access object after IniciarTransacao has been called, so
        /// any commands they run go through the same object as the insert.
        /// </summary>
        public delegate void AntesDeInserirEventHandler(clsAcessoDados D, UnidGestora u);
        public delegate void DepoisDeInserirEventHandler(clsAcessoDados D, UnidGestora u);
        #region Atributes
        /// <summary>
        /// Column name of the primary key, matching the NuCnpj property that carries the
        /// [PrimaryKey] attribute.
        /// </summary>
        string[] keysName = {
                "nu_cnpj"
            }; 
        /// <summary>
        /// When this is null, each instance method builds its own object. When it is set, the
        /// inserts and the list delete close its connection in their finally blocks.
        /// </summary>
        clsAcessoDados acessoDados = null; 
        string nuCnpj = null; 
        string nmUnidgestora = null;
        string nuCnpjsuperior = null;
        #endregion
        #region Properties
        public clsAcessoDados AcessoDados {
            get {
                return acessoDados;
            }
            set {
                acessoDados = value;
            }
        }
        [PrimaryKey]
        public string NuCnpj {
            get {
                return nuCnpj;
            }
            set {
                // Null or "" is stored as null, and other text is trimmed, so "  0123 " becomes
                // "0123". A value of only spaces passes IsNullOrEmpty and is stored as "".
                nuCnpj = string.IsNullOrEmpty(value) ? null : value.Trim();
            }
        }
        public string NmUnidgestora {
            get {
                return nmUnidgestora;
            }
            set {
                nmUnidgestora = string.IsNullOrEmpty(value) ? null : value.Trim();
            }
        }
        public string NuCnpjsuperior {
            get {
                return nuCnpjsuperior;
            }
            set {
                nuCnpjsuperior = string.IsNullOrEmpty(value) ? null : value.Trim();
            }
        }
        #endregion
        public void Inserir(){
			clsAcessoDados control = (acessoDados == null) ? new clsAcessoDados(clsAcessoDados.Conexao.Default) : acessoDados;	
			try	{					
				control.IniciarTransacao();
				if (AntesDeInserir != null) {
                    AntesDeInserir(control, this);
                }
				// Clearing happens after AntesDeInserir, so parameters a handler added on the
				// shared object do not reach dbo.pi_Unid_gestora.
				control.Parametros.Clear();
				control._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
				control._ixvivexAddParametro("@nm_unidgestora", SqlDbType.VarChar, nmUnidgestora);
				control._ixvivexAddParametro("@nu_cnpjsuperior", SqlDbType.VarChar, nuCnpjsuperior);
				control._ixvivexExecProcedure("dbo.pi_Unid_gestora");
				// DepoisDeInserir runs before FinalizarTransacao, so its work belongs to the same
				// unit as the insert.
				if (DepoisDeInserir != null) {
                    DepoisDeInserir(control, this);
                }
				control.FinalizarTransacao();
            }
            catch (Exception e) {
                // Callers see a plain Exception with the original message, and the original
                // exception type is not kept.
                throw new Exception(e.Message);
            } 
			finally {
                control.FecharConexao();
            }   
		}
        /// <summary>
        /// Optionally deletes by the given keys first, then inserts each list item, all within one
        /// transaction. The AntesDeInserir and DepoisDeInserir events are not raised on this path.
        /// </summary>
        public void Inserir(List<UnidGestora> ListUnidGestora, Hashtable keysExclusao) { 
			clsAcessoDados control = (acessoDados == null) ? new clsAcessoDados(clsAcessoDados.Conexao.Default) : acessoDados;	
			try	{ 					 
				 control.IniciarTransacao();
				 // keysExclusao must not be null. When it is empty, no delete runs and the method
				 // only inserts.
				 if (keysExclusao.Count > 0) {
					foreach (object key in keysExclusao.Keys){
						// Each hashtable key becomes a parameter name, so the key "nu_cnpj" with
						// value 123 is sent as "@nu_cnpj" = "123".
						control._ixvivexAddParametro("@" + key.ToString(), keysExclusao[key].ToString());
					}
					control._ixvivexExecProcedure("dbo.pe_Unid_gestora");
				 }
                 for (int i = 0; i < ListUnidGestora.Count; i++) {
                     // The clear runs before every insert, which keeps the delete parameters and
                     // the previous item's values out of each call.
                     control.Parametros.Clear();
                     // The fields are assigned directly, which skips the property setters, so list
                     // values reach the procedure without further trimming.
                     this.nuCnpj = ListUnidGestora[i].NuCnpj;
                     this.nmUnidgestora = ListUnidGestora[i].NmUnidgestora;
                     this.nuCnpjsuperior = ListUnidGestora[i].NuCnpjsuperior;
                     control._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                     control._ixvivexAddParametro("@nm_unidgestora", SqlDbType.VarChar, nmUnidgestora);
                     control._ixvivexAddParametro("@nu_cnpjsuperior", SqlDbType.VarChar, nuCnpjsuperior);
                     control._ixvivexExecProcedure("dbo.pi_Unid_gestora");
                }
				control.FinalizarTransacao();
            }
            catch (Exception e) {
                throw new Exception(e.Message);
            } 
			finally {
                control.FecharConexao();
            }   
        }
        public void Atualizar() {
            try {
                // Unlike the insert paths, no transaction is started and the connection is not
                // closed here; a shared AcessoDados keeps whatever state the caller gave it, less
                // the parameters of its earlier calls.
                clsAcessoDados control = (acessoDados == null) ? new clsAcessoDados() : acessoDados;
                control.Parametros.Clear();
                control._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                control._ixvivexAddParametro("@nm_unidgestora", SqlDbType.VarChar, nmUnidgestora);
                control._ixvivexAddParametro("@nu_cnpjsuperior", SqlDbType.VarChar, nuCnpjsuperior);
                control._ixvivexExecProcedure("dbo.pa_Unid_gestora");
            }
            catch (Exception e) {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Deletes by the current NuCnpj only. It uses the parameterless constructor and opens no
        /// transaction, unlike the list delete.
        /// </summary>
        public void Excluir() {
            try {
                clsAcessoDados control = (acessoDados == null) ? new clsAcessoDados() : acessoDados;
                control.Parametros.Clear();
                control._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                control._ixvivexExecProcedure("dbo.pe_Unid_gestora");
            }
            catch (Exception e) {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Each item is deleted by its NuCnpj inside one transaction. Only nuCnpj is copied into
        /// this instance, so the other two fields keep their earlier values.
        /// </summary>
        public void Excluir(List<UnidGestora> ListUnidGestora) {
            clsAcessoDados control = (acessoDados == null) ? new clsAcessoDados(clsAcessoDados.Conexao.Default) : acessoDados;
            try {
                control.IniciarTransacao();
                for (int i = 0; i < ListUnidGestora.Count; i++) {
                    control.Parametros.Clear();
                    this.nuCnpj = ListUnidGestora[i].NuCnpj;
                    control._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                    control._ixvivexExecProcedure("dbo.pe_Unid_gestora");
                }
                control.FinalizarTransacao();
            }
            catch (Exception e) {
                throw new Exception(e.Message);
            } 
            finally {
              control.FecharConexao();
            }   
        }
        /// <summary>
        /// With an empty hashtable it returns false without creating a data-access object. This
        /// method has no try block, so its errors propagate unchanged.
        /// </summary>
        public static bool Existe(Hashtable keys) {
            bool existe = false;
            if (keys.Count > 0) {
                clsAcessoDados control = new clsAcessoDados();
                foreach (object key in keys.Keys) {
                    control._ixvivexAddParametro("@" + key.ToString(), keys[key].ToString());
                }
                // Adds a return-value parameter that collects the procedure's result after it
                // runs.
                control._ixvivexAddParametro("ReturnValue", SqlDbType.Bit, ParameterDirection.ReturnValue);
                control._ixvivexExecProcedure("dbo.pc_Unid_gestora_Existe");
                // The result is true only when the return value's text is exactly "1".
                existe = ((control.Parametros["ReturnValue"].Value.ToString() == "1") ? true : false);
            }
            return existe;
        }
        public static DataTable Consultar(string busca) {
            try {
                clsAcessoDados control = new clsAcessoDados();
                control._ixvivexAddParametro("@busca", SqlDbType.VarChar, busca);
                return control._ixvivexGetDataTable("dbo.pc_Unid_gestora");
            }
            catch (Exception e) {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Works like the single-argument search, but adds each hashtable entry as an extra
        /// "@"-prefixed parameter, which makes keys required to be non-null.
        /// </summary>
        public static DataTable Consultar(string busca, Hashtable keys) {
            try {
                clsAcessoDados control = new clsAcessoDados();
                control._ixvivexAddParametro("@busca", SqlDbType.VarChar, busca);
                foreach (object key in keys.Keys) {
                    control._ixvivexAddParametro("@" + key.ToString(), keys[key].ToString());
                }
                return control._ixvivexGetDataTable("dbo.pc_Unid_gestora");
            }
            catch (Exception e) {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Returns the reader produced by a data-access object created here. This method does not
        /// close that object.
        /// </summary>
        public static SqlDataReader ConsultarReader(string busca) {
            try {
                clsAcessoDados control = new clsAcessoDados();
                control._ixvivexAddParametro("@busca", SqlDbType.VarChar, busca);
                return control._ixvivexGetDataReader("dbo.pc_Unid_gestora");
            }
            catch (Exception e) {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Works like the reader search above, with each hashtable entry added as an extra
        /// "@"-prefixed parameter.
        /// </summary>
        public static SqlDataReader ConsultarReader(string busca, Hashtable keys) {
            try {
                clsAcessoDados control = new clsAcessoDados();
                control._ixvivexAddParametro("@busca", SqlDbType.VarChar, busca);
                foreach (object key in keys.Keys) {
                    control._ixvivexAddParametro("@" + key.ToString(), keys[key].ToString());
                }
                return control._ixvivexGetDataReader("dbo.pc_Unid_gestora");
            }
            catch (Exception e) {
                throw new Exception(e.Message);
            }
        }
    }
}
