/*
 * Reads dashboard figures for the company set in NuCnpj. getStatistics loads nine totals from one
 * stored procedure into the properties, and the other methods each return a procedure's result as
 * a DataTable. NuCnpj must be set before any call, because every procedure is filtered by it.
 */
using System;
using System.Data.SqlClient;
using System.Data;

using _ixvivex.Dados;

namespace _ixvivex.GEDBusinessRules
{
    public class StartPage
    {
        public string NuCnpj { get; set; }
        public int TotalPaginas { get; set; }
        public int TotalPaginasAno { get; set; }
        public int TotalPaginasMes { get; set; }
        public int TotalPaginasHoje { get; set; }
        public int TotalArquivos { get; set; }
        public int TotalArquivosAno { get; set; }
        public int TotalArquivosMes { get; set; }
        public int TotalArquivosHoje { get; set; }
        public int TotalDiretorios { get; set; }
        /// <summary>
        /// Each row read overwrites all nine properties, so with several rows the last one wins.
        /// With no rows the properties keep their previous values, 0 on a new instance. A DBNull
        /// column makes Convert.ToInt32 throw, which is rethrown as a plain Exception.
        /// </summary>
        public void getStatistics()
        {
            SqlDataReader sqlDataReader = null;
            _ixvivex.Dados.clsAcessoDados acessoDados = new _ixvivex.Dados.clsAcessoDados();

            try
            { 
                acessoDados._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, NuCnpj);
                sqlDataReader = acessoDados._ixvivexGetDataReader("pd_ObterEstatistica");

                if (sqlDataReader.HasRows)
                {
                    while (sqlDataReader.Read())
                    {
                        TotalPaginas = Convert.ToInt32(sqlDataReader["totalPagina"]);
                        TotalPaginasAno =  Convert.ToInt32(sqlDataReader["totalPaginaAno"]);
                        TotalPaginasMes = Convert.ToInt32(sqlDataReader["totalPaginaMes"]);
                        TotalPaginasHoje = Convert.ToInt32(sqlDataReader["totalPaginaHoje"]);
                        TotalArquivos = Convert.ToInt32(sqlDataReader["totalArquivo"]);
                        TotalArquivosAno = Convert.ToInt32(sqlDataReader["totalArquivoAno"]);
                        TotalArquivosMes = Convert.ToInt32(sqlDataReader["totalArquivoMes"]);
                        TotalArquivosHoje = Convert.ToInt32(sqlDataReader["totalArquivoHoje"]);
                        TotalDiretorios = Convert.ToInt32(sqlDataReader["totalDiretorio"]);
                     }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                // Only the reader is closed here; the clsAcessoDados object is not closed
                // explicitly.
                if (sqlDataReader != null)
                {
                    if(!sqlDataReader.IsClosed)
                        sqlDataReader.Close();
                }
            }
        }

        /// <summary>
        /// Unlike getStatistics, these methods have no catch, so exceptions reach the caller with
        /// their original type.
        /// </summary>
        public DataTable getTop20ArquivosPaginas()
        {
            _ixvivex.Dados.clsAcessoDados acessoDados = new _ixvivex.Dados.clsAcessoDados();
            acessoDados._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, NuCnpj);
            return acessoDados._ixvivexGetDataTable("pd_ObterTop20ArquivosPaginas");
        }

        public DataTable getTop20ArquivosBytes()
        {
            _ixvivex.Dados.clsAcessoDados acessoDados = new _ixvivex.Dados.clsAcessoDados();
            acessoDados._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, NuCnpj);
            return acessoDados._ixvivexGetDataTable("pd_ObterTop20ArquivosBytes");
        }

        public DataTable getRelacaoArquivoAno()
        {
            _ixvivex.Dados.clsAcessoDados acessoDados = new _ixvivex.Dados.clsAcessoDados();
            acessoDados._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, NuCnpj);
            return acessoDados._ixvivexGetDataTable("pr_ArquivoAnual");
        }

        /// <summary>
        /// dtPeriodo is passed unchanged as VarChar text, together with NuCnpj.
        /// </summary>
        public DataTable getRelacaoArquivoAnoAnalitico(String dtPeriodo)
        {
            _ixvivex.Dados.clsAcessoDados acessoDados = new _ixvivex.Dados.clsAcessoDados();
            acessoDados._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, NuCnpj);
            acessoDados._ixvivexAddParametro("@dt_periodo", SqlDbType.VarChar, dtPeriodo);
            return acessoDados._ixvivexGetDataTable("pr_ArquivoAnaliticoAnual");
        }
    }
}
