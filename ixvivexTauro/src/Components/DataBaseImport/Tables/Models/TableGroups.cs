/*
 * Runs one stored procedure through clsAcessoDados and returns its table groups as a DataTable.
 */
using System;
using System.Data;
using _ixvivex.Dados;

namespace _ixvivex.Tauro.Components.DataBaseImport.Tables.Models
{
    public class TableGroups
    {
        public DataTable GetGroups()
        {
            try
            {
                var acesso = new clsAcessoDados();
                return acesso._ixvivexGetDataTable("[alriRia_Componentes].dbo.pd_DataBaseImportWindow_ObterGrupoTabelas");
            }
            catch (Exception ex)
            {
                // Only the message is kept; the original exception type and stack trace are
                // dropped.
                throw new Exception(ex.Message);
            }
        }
    }
}
