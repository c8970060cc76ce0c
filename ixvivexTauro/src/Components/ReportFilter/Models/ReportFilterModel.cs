/*
 * Describes a saved report filter and writes or deletes it through stored procedures. GravarFiltro
 * passes the object's properties as procedure parameters. When SqFiltro is empty, it first adds
 * @sq_filtro as an output parameter, then copies the returned key back into the caller's object.
 * Excluir sends four fields explicitly and reports whether any rows were affected. Both methods
 * wrap any failure in a new Exception that carries only the original message.
 */
using System;
using _ixvivex.Dados;
using System.Data;

namespace _ixvivex.Tauro.Components.ReportFilter.Models
{
    public class ReportFilterModel
    {
        public Int32 SqSistema { get; set; }
        public String NuCnpj { get; set; }
        public String NuCPF { get; set; }
        public String NmReport { get; set; }
        public Int32? SqFiltro { get; set; }
        public String NmFiltro { get; set; }
        public String DsFiltros { get; set; }
        public Boolean FlPublico { get; set; }

        /// <summary>
        /// Realiza a gravação do filtro no banco de dados
        /// </summary>
        /// <param name="rfm">Objeto referente ao filtro a ser gravado</param>
        public static void GravarFiltro(ref ReportFilterModel rfm)
        {
            try
            {
                clsAcessoDados CAD = new clsAcessoDados();
                if (!rfm.SqFiltro.HasValue)
                {
                    CAD._ixvivexAddParametro("@sq_filtro", SqlDbType.Int, System.Data.ParameterDirection.Output);
                    CAD.AddPropertiesInParameters(rfm, new String[] { "SqFiltro" });
                }
                else
                    CAD.AddPropertiesInParameters(rfm, null);

                CAD._ixvivexExecProcedure("alriria_Componentes.dbo.pd_Filtro_Salvar");
                // Reads @sq_filtro back after the call, and the ref parameter hands the value to
                // the caller's variable; if the value is not numeric, Convert.ToInt32 throws and
                // the catch below rewraps it.
                rfm.SqFiltro = Convert.ToInt32(CAD.Parametros["@sq_filtro"].Value.ToString());

            }
            catch (Exception ex)
            {
                // Only the message text survives; the original exception is not attached as an
                // inner exception.
                throw new Exception("Não foi possível gravar o filtro: " + ex.Message);
            }
        }

        /// <summary>
        /// Realiza a exclusão do filtro no banco de dados
        /// </summary>
        /// <param name="rfm">Objeto referente ao filtro a ser excluído</param>
        public static Boolean Excluir(ReportFilterModel rfm)
        {
            try
            {
                clsAcessoDados CAD = new clsAcessoDados();

                CAD._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, rfm.NuCnpj);
                CAD._ixvivexAddParametro("@nu_cpf", SqlDbType.VarChar, rfm.NuCPF);
                CAD._ixvivexAddParametro("@nm_report", SqlDbType.VarChar, rfm.NmReport);
                CAD._ixvivexAddParametro("@sq_filtro", SqlDbType.Int, rfm.SqFiltro);

                CAD._ixvivexExecProcedure("alriria_Contabilis.dbo.pd_Global_ExcluirFiltro");

                // A delete that touches no rows returns false rather than throwing.
                return CAD.LinhasAfetadas > 0;
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível excluir o filtro: " + ex.Message);
            }
        }
    }
}
