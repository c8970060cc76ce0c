/*
 * Stores and queries Parametros rows keyed only by NuCnpj, each holding year and month strings, a
 * flag, certificate bytes, a validity date and DsSenhacertificado. Instance methods bind the
 * current field values to clsAcessoDados parameters, and the list overloads copy each item into
 * this instance before binding it. Multi-row writes share one transaction on a connection opened
 * with Conexao.Manter and closed in finally. Unlike Indexacao, no method here writes a Log entry.
 * Every catch rethrows a plain Exception that keeps only the original message.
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
    /// As in Indexacao, one instance serves both as a row and as the worker whose fields the batch
    /// methods overwrite.
    /// </summary>
    public class Parametros
    {
        // KeysName
        private string[] keysName = { "nu_cnpj" };

        // Fields
        private clsAcessoDados acessoDados = null;

        private string nuCnpj = null;
        private string dtAno = null;
        private Boolean flPreencheratributo = false;
        private string dtMesreferencia = null;
        private string dtMescompetencia = null;
        private byte[] imCertificadodigital = null;
        private DateTime? dtValidadecertificado = null;
        private string dsSenhacertificado = null;

        // Properities
        public clsAcessoDados AcessoDados { get { return this.acessoDados; } set { this.acessoDados = value; } }


        /// <summary>
        /// The only property marked PrimaryKeyAttribute. The setter maps null or "" to null and
        /// trims other text, so "  " is stored as "".
        /// </summary>
        [PrimaryKeyAttribute]
        public string NuCnpj { get { return this.nuCnpj; }  set { this.nuCnpj = (String.IsNullOrEmpty(value)) ? null : value.Trim(); }  }

        /// <summary>
        /// The string setters below follow the same rule: " 2020 " is stored as "2020", while
        /// whitespace-only input becomes "".
        /// </summary>
        public string DtAno { get { return this.dtAno; }  set { this.dtAno = (String.IsNullOrEmpty(value)) ? null : value.Trim(); }  }

        public Boolean FlPreencheratributo { get { return this.flPreencheratributo; }  set { this.flPreencheratributo = value; }  }

        public string DtMesreferencia { get { return this.dtMesreferencia; }  set { this.dtMesreferencia = (String.IsNullOrEmpty(value)) ? null : value.Trim(); }  }

        public string DtMescompetencia { get { return this.dtMescompetencia; }  set { this.dtMescompetencia = (String.IsNullOrEmpty(value)) ? null : value.Trim(); }  }

        /// <summary>
        /// The array reference is stored as given, and the same array is what gets bound as the
        /// VarBinary parameter.
        /// </summary>
        public byte[] ImCertificadodigital { get { return this.imCertificadodigital; }  set { this.imCertificadodigital = value; }  }

        /// <summary>
        /// Nullable, so the DateTime parameter may be bound with null.
        /// </summary>
        public DateTime? DtValidadecertificado { get { return this.dtValidadecertificado; }  set { this.dtValidadecertificado = value; }  }

        public string DsSenhacertificado { get { return this.dsSenhacertificado; }  set { this.dsSenhacertificado = (String.IsNullOrEmpty(value)) ? null : value.Trim(); }  }

        // Events
        public event AntesDeInserirEventHandler AntesDeInserir;
        /// <summary>
        /// Handlers get the clsAcessoDados with its transaction already open, plus this instance.
        /// </summary>
        public delegate void AntesDeInserirEventHandler(clsAcessoDados D, Parametros p);
        public event DepoisDeInserirEventHandler DepoisDeInserir;
        public delegate void DepoisDeInserirEventHandler(clsAcessoDados D, Parametros p);

        /// <summary>
        /// Uses the injected AcessoDados when set, otherwise a new object with Conexao.Manter.
        /// </summary>
        public void Inserir()
        {
            clsAcessoDados accessDB = (acessoDados != null) ? acessoDados : new clsAcessoDados(clsAcessoDados.Conexao.Manter);

            try
            {
                accessDB.IniciarTransacao();

                if (AntesDeInserir != null)
                    AntesDeInserir(accessDB, this);

                // Cleared after AntesDeInserir, so parameters a handler added are dropped, while
                // field changes it made to this instance are still sent.
                accessDB.Parametros.Clear();
                accessDB._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, this.nuCnpj);
                accessDB._ixvivexAddParametro("@dt_ano", SqlDbType.VarChar, this.dtAno);
                accessDB._ixvivexAddParametro("@fl_preencheratributo", SqlDbType.Bit, this.flPreencheratributo);
                accessDB._ixvivexAddParametro("@dt_mesreferencia", SqlDbType.VarChar, this.dtMesreferencia);
                accessDB._ixvivexAddParametro("@dt_mescompetencia", SqlDbType.VarChar, this.dtMescompetencia);
                accessDB._ixvivexAddParametro("@im_certificadodigital", SqlDbType.VarBinary, this.imCertificadodigital);
                accessDB._ixvivexAddParametro("@dt_validadecertificado", SqlDbType.DateTime, this.dtValidadecertificado);
                accessDB._ixvivexAddParametro("@ds_senhacertificado", SqlDbType.VarChar, this.dsSenhacertificado);

                accessDB._ixvivexExecProcedure("dbo.pi_Parametros");
                
                // Runs before FinalizarTransacao; an exception from a handler skips the commit.
                if (DepoisDeInserir != null)
                    DepoisDeInserir(accessDB, this);

                accessDB.FinalizarTransacao();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                // Runs even when AcessoDados was injected, so the caller's object is closed
                // afterwards.
                accessDB.FecharConexao();
            }
        }

        /// <summary>
        /// Optionally deletes by keysExclusao, then inserts each item, in one transaction. Example:
        /// keys {nu_cnpj: X} and 2 items give one pe_Parametros call and two pi_Parametros calls,
        /// then the commit. An empty table skips the delete; a null one throws.
        /// </summary>
        public void Inserir(List<Parametros> ListParametros, Hashtable keysExclusao)
        {
            clsAcessoDados accessDB = (acessoDados != null) ? acessoDados : new clsAcessoDados(clsAcessoDados.Conexao.Manter);

            try
            {
                accessDB.IniciarTransacao();

                if (keysExclusao.Count > 0)
                {
                    // Each entry becomes "@" plus the key, bound to the value's ToString text, so
                    // null values throw.
                    foreach (Object key in keysExclusao.Keys)
                        accessDB._ixvivexAddParametro("@" + key.ToString(), keysExclusao[key].ToString());

                    accessDB._ixvivexExecProcedure("dbo.pe_Parametros");
                }

                for (int cont = 0; cont < ListParametros.Count; cont++)
                {
                    // Cleared per item so the delete parameters and the previous item's values are
                    // not resent; events are not raised in this overload.
                    accessDB.Parametros.Clear();
                    this.nuCnpj = ListParametros[cont].NuCnpj;
                    this.dtAno = ListParametros[cont].DtAno;
                    this.flPreencheratributo = ListParametros[cont].FlPreencheratributo;
                    this.dtMesreferencia = ListParametros[cont].DtMesreferencia;
                    this.dtMescompetencia = ListParametros[cont].DtMescompetencia;
                    this.imCertificadodigital = ListParametros[cont].ImCertificadodigital;
                    this.dtValidadecertificado = ListParametros[cont].DtValidadecertificado;
                    this.dsSenhacertificado = ListParametros[cont].DsSenhacertificado;

                    accessDB._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, this.nuCnpj);
                    accessDB._ixvivexAddParametro("@dt_ano", SqlDbType.VarChar, this.dtAno);
                    accessDB._ixvivexAddParametro("@fl_preencheratributo", SqlDbType.Bit, this.flPreencheratributo);
                    accessDB._ixvivexAddParametro("@dt_mesreferencia", SqlDbType.VarChar, this.dtMesreferencia);
                    accessDB._ixvivexAddParametro("@dt_mescompetencia", SqlDbType.VarChar, this.dtMescompetencia);
                    accessDB._ixvivexAddParametro("@im_certificadodigital", SqlDbType.VarBinary, this.imCertificadodigital);
                    accessDB._ixvivexAddParametro("@dt_validadecertificado", SqlDbType.DateTime, this.dtValidadecertificado);
                    accessDB._ixvivexAddParametro("@ds_senhacertificado", SqlDbType.VarChar, this.dsSenhacertificado);

                    accessDB._ixvivexExecProcedure("dbo.pi_Parametros");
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
        /// Sends all eight fields to pa_Parametros without starting a transaction or calling
        /// FecharConexao here.
        /// </summary>
        public void Atualizar()
        {
            try
            {
                clsAcessoDados accessDB = (acessoDados != null) ? acessoDados : new clsAcessoDados();

                accessDB._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, this.nuCnpj);
                accessDB._ixvivexAddParametro("@dt_ano", SqlDbType.VarChar, this.dtAno);
                accessDB._ixvivexAddParametro("@fl_preencheratributo", SqlDbType.Bit, this.flPreencheratributo);
                accessDB._ixvivexAddParametro("@dt_mesreferencia", SqlDbType.VarChar, this.dtMesreferencia);
                accessDB._ixvivexAddParametro("@dt_mescompetencia", SqlDbType.VarChar, this.dtMescompetencia);
                accessDB._ixvivexAddParametro("@im_certificadodigital", SqlDbType.VarBinary, this.imCertificadodigital);
                accessDB._ixvivexAddParametro("@dt_validadecertificado", SqlDbType.DateTime, this.dtValidadecertificado);
                accessDB._ixvivexAddParametro("@ds_senhacertificado", SqlDbType.VarChar, this.dsSenhacertificado);

                accessDB._ixvivexExecProcedure("dbo.pa_Parametros");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// NuCnpj is the only value sent to pe_Parametros.
        /// </summary>
        public void Excluir()
        {
            try
            {
                clsAcessoDados accessDB = (acessoDados != null) ? acessoDados : new clsAcessoDados();

                accessDB._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, this.nuCnpj);

                accessDB._ixvivexExecProcedure("dbo.pe_Parametros");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Each item's NuCnpj is copied into this instance and deleted within one transaction; the
        /// other fields of this instance are left as they were.
        /// </summary>
        public void Excluir(List<Parametros> ListParametros)
        {
            clsAcessoDados accessDB = (acessoDados != null) ? acessoDados : new clsAcessoDados(clsAcessoDados.Conexao.Manter);

            try
            {
                accessDB.IniciarTransacao();

                for (int cont = 0; cont < ListParametros.Count; cont++)
                {
                    accessDB.Parametros.Clear();
                    this.nuCnpj = ListParametros[cont].NuCnpj;

                    accessDB._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, this.nuCnpj);

                    accessDB._ixvivexExecProcedure("dbo.pe_Parametros");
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
        /// An empty table returns false with no database call; a null table throws on Count.
        /// </summary>
        public static bool Existe(Hashtable keys)
        {
            Boolean retVal = false;

            if (keys.Count > 0)
            {
                clsAcessoDados accessDB = new clsAcessoDados();

                foreach (Object key in keys.Keys)
                    accessDB._ixvivexAddParametro("@" + key.ToString(), keys[key].ToString());

                // The return value of pc_Parametros_Existe is read back through this parameter.
                accessDB._ixvivexAddParametro("ReturnValue", SqlDbType.Bit, ParameterDirection.ReturnValue);
                accessDB._ixvivexExecProcedure("dbo.pc_Parametros_Existe");

                // Only a returned value whose text is "1" gives true; any other value gives false.
                retVal = (accessDB.Parametros["ReturnValue"].Value.ToString() == "1") ? true : false;
            }

            return retVal;
        }

        /// <summary>
        /// busca is the only parameter passed to pc_Parametros.
        /// </summary>
        public static System.Data.DataTable Consultar(string busca)
        {
            try
            {
                clsAcessoDados accessDB = new clsAcessoDados();

                accessDB._ixvivexAddParametro("@busca", SqlDbType.VarChar, busca);
                return accessDB._ixvivexGetDataTable("dbo.pc_Parametros");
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

                return accessDB._ixvivexGetDataTable("dbo.pc_Parametros");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns the reader open; closing it is left to the caller.
        /// </summary>
        public static SqlDataReader ConsultarReader(string busca)
        {
            try
            {
                clsAcessoDados accessDB = new clsAcessoDados();

                accessDB._ixvivexAddParametro("@busca", SqlDbType.VarChar, busca);
                return accessDB._ixvivexGetDataReader("dbo.pc_Parametros");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same filter building as Consultar(busca, keys), returned as an open reader.
        /// </summary>
        public static SqlDataReader ConsultarReader(string busca, Hashtable keys)
        {
            try
            {
                clsAcessoDados accessDB = new clsAcessoDados();
                accessDB._ixvivexAddParametro("@busca", SqlDbType.VarChar, busca);

                foreach (Object key in keys.Keys)
                    accessDB._ixvivexAddParametro("@" + key.ToString(), keys[key].ToString());

                return accessDB._ixvivexGetDataReader("dbo.pc_Parametros");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
