/*
 * Wraps the procedures and free SQL queries that the database import window uses for tables:
 * listing, counting, dependencies, ordering, deleting, reading data and generating a create
 * script. Each method builds its own clsAcessoDados, adds parameters before the execute call, and
 * runs one command. Nothing is shared between calls. The reader methods return an IAsyncResult and
 * pass the caller's callback, which takes a SqlDataReader and a bool, straight to the data layer.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using _ixvivex.Dados;

namespace _ixvivex.Tauro.Components.DataBaseImport.Tables.Models
{
    public class TableModel
    {
        public IAsyncResult GetTables(Action<SqlDataReader, bool> asyncSqlDataReader)
        {
            var acesso = new clsAcessoDados();
            return acesso._ixvivexGetDataReaderAsync("[alriRia_Componentes].dbo.pd_DataBaseImportWindow_ObterTabelas", asyncSqlDataReader);
        }

        public int GetTablesCount()
        {
            try
            {
                var acesso = new clsAcessoDados();
                // The @fl_count flag is the only thing that sets this call apart from GetTables.
                acesso._ixvivexAddParametro("@fl_count", SqlDbType.Bit, true);
                var count = acesso._ixvivexGetUnicoRegistro("[alriRia_Componentes].dbo.pd_DataBaseImportWindow_ObterTabelas");

                // A null single value gives 0; otherwise it is converted, so a returned 42 becomes
                // 42.
                if (count != null)
                {
                    return Convert.ToInt32(count);
                }
                return 0;
            }
            catch (Exception ex)
            {
                // The rethrow keeps only the message, so callers lose the original exception type
                // and stack trace. The methods below that catch do the same.
                throw new Exception(ex.Message);
            }
        }

        public DataTable GetDependenciesTable(string tableName)
        {
            try
            {
                var acesso = new clsAcessoDados();
                acesso._ixvivexAddParametro("@nm_tabela", SqlDbType.VarChar, tableName);
                return acesso._ixvivexGetDataTable("[alriRia_Componentes].dbo.pd_DataBaseImportWindow_ObterTabela_Dependencias");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public DataTable GetTablesByOrder(string orderBy = null)
        {
            try
            {
                var acesso = new clsAcessoDados();
                acesso._ixvivexAddParametro("@orderBy", SqlDbType.VarChar, orderBy);
                return acesso._ixvivexGetDataTable("[alriRia_Componentes].dbo.pd_DataBaseImportWindow_ObterOrdemTabelas");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// The procedure does the deletion, using table name, nu_cnpj and dt_ano as given, and its
        /// result set comes back as a DataTable.
        /// </summary>
        public DataTable DeleteTable(string tableName, string nuCnpj, string dtAno)
        {
            try
            {
                var acesso = new clsAcessoDados();
                acesso._ixvivexAddParametro("@table_name", SqlDbType.VarChar, tableName);
                acesso._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
                acesso._ixvivexAddParametro("@dt_ano", SqlDbType.VarChar, dtAno);
                return acesso._ixvivexGetDataTable("[alriRia_Componentes].dbo.pd_DataBaseImportWindow_ExcluirTabela");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Takes the same three parameters as DeleteTable, but reads the rows asynchronously
        /// through the callback.
        /// </summary>
        public IAsyncResult GetTableDataView(string tableName, string nuCnpj, string dtAno, Action<SqlDataReader, bool> asyncSqlDataReader)
        {
            var acesso = new clsAcessoDados();
            acesso._ixvivexAddParametro("@table_name", SqlDbType.VarChar, tableName);
            acesso._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
            acesso._ixvivexAddParametro("@dt_ano", SqlDbType.VarChar, dtAno);
            return acesso._ixvivexGetDataReaderAsync("[alriRia_Componentes].dbo.pd_DataBaseImportWindow_ObterDadosDaTabela", asyncSqlDataReader);
        }

        public IAsyncResult GetTableDataViewByQueryFilter(string sqlQuery, Action<SqlDataReader, bool> asyncSqlDataReader, Action<Exception> exception)
        {
            var acesso = new clsAcessoDados();
            // The handler is attached before the call, so any DataReaderAsyncException raised
            // later is forwarded to the caller's exception callback.
            acesso.DataReaderAsyncException += (ex) => { exception(ex); };
            // Setting ComandoSql is what makes sqlQuery go through as query text rather than as a
            // procedure name like the other methods use.
            acesso.ComandoSql = true;
            return acesso._ixvivexGetDataReaderAsync(sqlQuery, asyncSqlDataReader);
        }

        public string GetSqlScriptCreateTable(string tableName)
        {
            var acesso = new clsAcessoDados();
            acesso._ixvivexAddParametro("@table_name", SqlDbType.VarChar, tableName);
            // The script is the single value the procedure returns, turned into text with
            // ToString.
            return (acesso._ixvivexGetUnicoRegistro("[alriRia_Componentes].dbo.pd_DataBaseImportWindow_GerarScriptCreateTable")).ToString();
        }
    }
}
