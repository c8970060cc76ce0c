/*
 * Loads and saves one user's document permissions for one unit through two stored procedures
 * called via clsAcessoDados. The two-argument constructor queries and copies the six fl_ columns
 * of the first returned row into the flags. When no row comes back, every flag keeps its default
 * of false. Salvar sends the unit, the user and all six flags in one call, so the usual sequence
 * is to load, change flags, then save.
 */
using System;
using System.Data;
using _ixvivex.Dados;

namespace _ixvivex.GEDBusinessRules
{
    /// <summary>
    /// O que um usuário pode fazer com os documentos de uma unidade gestora. Sem permissões
    /// gravadas para a unidade, o usuário root do GED pode tudo e os demais nada.
    /// </summary>
    public class UsuarioPermissao
    {
        #region Propriedades

        /// <summary>
        /// NuCnpj and NuCpf are sent with every query and save and pick the record.
        /// </summary>
        public string NuCnpj { get; set; }
        public string NuCpf { get; set; }
        public bool PossuiPermissaoIndexarDocumento { get; set; }
        public bool PossuiPermissaoCopiarDocumento { get; set; }
        public bool PossuiPermissaoDownloadDocumento { get; set; }
        public bool PossuiPermissaoExcluirDocumento { get; set; }
        public bool PossuiPermissaoImportarDocumento { get; set; }
        public bool PossuiPermissaoRenomearDocumento { get; set; }

        #endregion

        #region Construtores

        /// <summary>
        /// No query runs here; all flags stay false until set, and Salvar would write them that
        /// way.
        /// </summary>
        public UsuarioPermissao()
        {
        }

        public UsuarioPermissao(string nuCnpj, string nuCpf)
        {
            NuCnpj = nuCnpj;
            NuCpf = nuCpf;

            // Only the first row is read; any further rows are ignored.
            DataTable dt = Consultar(nuCnpj, nuCpf);

            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                // Convert.ToBoolean throws InvalidCastException on DBNull, so a null flag column
                // makes the constructor fail; a bit column arrives as bool and converts directly.
                PossuiPermissaoIndexarDocumento = Convert.ToBoolean(row["fl_indexar"]);
                PossuiPermissaoCopiarDocumento = Convert.ToBoolean(row["fl_copiar"]);
                PossuiPermissaoDownloadDocumento = Convert.ToBoolean(row["fl_download"]);
                PossuiPermissaoExcluirDocumento = Convert.ToBoolean(row["fl_excluir"]);
                PossuiPermissaoImportarDocumento = Convert.ToBoolean(row["fl_importar"]);
                PossuiPermissaoRenomearDocumento = Convert.ToBoolean(row["fl_renomear"]);
            }
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Os usuários do GED que veem a unidade, com as suas permissões; nuCpf limita a um.
        /// </summary>
        public static DataTable Consultar(string nuCnpj, string nuCpf)
        {
            // Built with the default connection, so outside a transaction the query opens and
            // closes its own connection.
            clsAcessoDados acessoDados = new clsAcessoDados();
            acessoDados._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
            // A null nuCpf is sent as DBNull by _ixvivexAddParametro.
            acessoDados._ixvivexAddParametro("@nu_cpf", SqlDbType.VarChar, nuCpf);
            return acessoDados._ixvivexGetDataTable("dbo.pd_ConsultarUsuarioPermissao");
        }

        /// <summary>
        /// Writes the current value of every flag, including ones never loaded, so a record built
        /// with the empty constructor is saved with false in all six.
        /// </summary>
        public void Salvar()
        {
            clsAcessoDados acessoDados = new clsAcessoDados();
            acessoDados._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, NuCnpj);
            acessoDados._ixvivexAddParametro("@nu_cpf", SqlDbType.VarChar, NuCpf);
            acessoDados._ixvivexAddParametro("@fl_indexar", SqlDbType.Bit, PossuiPermissaoIndexarDocumento);
            acessoDados._ixvivexAddParametro("@fl_copiar", SqlDbType.Bit, PossuiPermissaoCopiarDocumento);
            acessoDados._ixvivexAddParametro("@fl_download", SqlDbType.Bit, PossuiPermissaoDownloadDocumento);
            acessoDados._ixvivexAddParametro("@fl_excluir", SqlDbType.Bit, PossuiPermissaoExcluirDocumento);
            acessoDados._ixvivexAddParametro("@fl_importar", SqlDbType.Bit, PossuiPermissaoImportarDocumento);
            acessoDados._ixvivexAddParametro("@fl_renomear", SqlDbType.Bit, PossuiPermissaoRenomearDocumento);
            acessoDados._ixvivexExecProcedure("dbo.pd_SalvarUsuarioPermissao");
        }

        #endregion
    }
}
