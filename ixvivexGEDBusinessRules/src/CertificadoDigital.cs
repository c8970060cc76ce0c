/*
 * Keeps one company's digital certificate, looked up by CNPJ. The CNPJ constructor loads the
 * certificate bytes, expiry date and password through dbo.pd_ObterCertificadoDigital, decrypting
 * the password with clsCriptografia. Salvar writes the same four values back through
 * dbo.pd_SalvarCertificadoDigital, and only the password value it sends is encrypted.
 */
using System;
using System.Data;
using _ixvivex.Dados;
using _ixvivex.Funcoes;

namespace _ixvivex.GEDBusinessRules
{
    public class CertificadoDigital
    {
        #region Propriedades

        public string NuCnpj { get; set; }

        public byte[] ImCertificado { get; set; }

        public string DsSenha { get; set; }

        public DateTime? DtValidade { get; set; }

        #endregion
        #region Construtores

        public CertificadoDigital()
        {
        }

        /// <summary>
        /// Only the first returned row is read; when the CNPJ has no row, ImCertificado, DsSenha
        /// and DtValidade stay null.
        /// </summary>
        public CertificadoDigital(string nuCnpj)
        {
            // NuCnpj has to be set before the query, since getCertificadoDigital sends it as the
            // only parameter.
            NuCnpj = nuCnpj;
            DataTable dtCertificado = getCertificadoDigital();

            if (dtCertificado.Rows.Count > 0)
            {
                clsCriptografia cripto = new clsCriptografia();
                ImCertificado = (byte[])dtCertificado.Rows[0]["im_certificado"];
                DtValidade = Convert.ToDateTime(dtCertificado.Rows[0]["dt_validade"]);
                DsSenha = cripto._ixvivexDescriptografa(dtCertificado.Rows[0]["ds_senha"].ToString());
            }
        }

        #endregion
        #region Métodos

        /// <summary>
        /// Works after either constructor; the properties are sent as they stand, with no check
        /// that a certificate was loaded.
        /// </summary>
        public void Salvar()
        {

            try
            {
                clsAcessoDados acessoDados = new clsAcessoDados();

                clsCriptografia cripto = new clsCriptografia();


                acessoDados._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, NuCnpj);
                acessoDados._ixvivexAddParametro("@im_certificado", SqlDbType.VarBinary, ImCertificado);
                acessoDados._ixvivexAddParametro("@dt_validade", SqlDbType.DateTime, DtValidade);

                // A null or empty password is sent as a database null instead of being encrypted.
                if (!string.IsNullOrEmpty(DsSenha))
                {
                    // Only the value sent is encrypted; DsSenha keeps the decrypted password.
                    acessoDados._ixvivexAddParametro("@ds_senha", SqlDbType.VarChar, cripto._ixvivexCriptografa(DsSenha));
                }
                else
                {
                    acessoDados._ixvivexAddParametro("@ds_senha", SqlDbType.VarChar, null);
                }

                acessoDados._ixvivexExecProcedure("dbo.pd_SalvarCertificadoDigital");
            }
            catch (Exception ex)
            {
                // The rethrown exception carries only the original message, not its type or stack
                // trace.
                throw new System.Exception(ex.Message);
            }
        }

        private DataTable getCertificadoDigital()
        {
            try
            {
                clsAcessoDados acessoDados = new clsAcessoDados();

                acessoDados._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, NuCnpj);
                return acessoDados._ixvivexGetDataTable("dbo.pd_ObterCertificadoDigital");
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
        }
        #endregion

    }
}
