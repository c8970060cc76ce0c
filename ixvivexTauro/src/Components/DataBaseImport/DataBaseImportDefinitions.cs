/*
 * Asks the database whether a given CNPJ and year are enabled for migration. The constructor only
 * stores both values. Every read of OnMigration runs the stored procedure again with them, so the
 * answer is never cached.
 */
using _ixvivex.Dados;
using System;
using System.Data;

namespace _ixvivex.Tauro.Components.DataBaseImport
{
    public class DataBaseImportDefinitions
    {
        private string nuCnpj;
        private string dtAno;

        public bool OnMigration
        {
            get { return this.baseOnMigration(); }
        }

        public DataBaseImportDefinitions(string nuCnpj, string dtAno)
        {
            this.nuCnpj = nuCnpj;
            this.dtAno = dtAno;
        }

        private bool baseOnMigration()
        {
            try
            {
                clsAcessoDados ad = new clsAcessoDados();

                ad._ixvivexAddParametro("@nu_cnpj", this.nuCnpj);
                ad._ixvivexAddParametro("@dt_ano", this.dtAno);
                ad._ixvivexAddParametro("ReturnValue", SqlDbType.Bit, ParameterDirection.ReturnValue);

                ad._ixvivexExecProcedure("[alriRia_Componentes].dbo.pd_DataBaseImportWindow_VerificarSeEstaHabilitadoParaMigracao");

                // ReturnValue receives the procedure's RETURN result as a bit, which
                // Convert.ToBoolean maps to true for 1 and false for 0.
                return Convert.ToBoolean(ad.Parametros["ReturnValue"].Value);
            }
            catch (Exception error)
            {
                throw new Exception(error.Message);
            }
        }
    }
}
