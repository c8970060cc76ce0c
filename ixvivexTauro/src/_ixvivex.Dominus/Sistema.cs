using System;
using System.Data;
using _ixvivex.Dados;
using _ixvivex.Funcoes;

namespace _ixvivex.Dominus
{
    /// <summary>
    /// Dados dos sistemas cadastrados no Dominus.
    /// </summary>
    public class Sistema
    {
        #region Métodos

        /// <summary>
        /// Lê no banco a versão publicada do sistema e os dados do FTP de atualização. A senha do
        /// FTP é gravada cifrada (clsCriptografia); com descriptografarSenha ela volta em texto
        /// claro, pronta para ser passada ao atualizador.
        /// </summary>
        public static SistemaConfiguracao getVersaoInternet(int sqSistema, bool descriptografarSenha)
        {
            clsAcessoDados acessoDados = new clsAcessoDados();
            acessoDados._ixvivexAddParametro("@sq_sistema", SqlDbType.Int, sqSistema);

            DataTable dt = acessoDados._ixvivexGetDataTable("[alriRia_Componentes].dbo.pd_Sistema_ObterVersao");

            if (dt.Rows.Count == 0)
            {
                throw new Exception("Sistema " + sqSistema + " não cadastrado.");
            }

            DataRow dr = dt.Rows[0];

            SistemaConfiguracao configuracao = new SistemaConfiguracao();
            configuracao.NrVersao = Convert.ToInt32(dr["nr_versao"]);
            configuracao.FtpServidor = dr["ds_ftpServidor"] as string;
            configuracao.FtpUsuario = dr["ds_ftpUsuario"] as string;
            configuracao.FtpSenha = dr["ds_ftpSenha"] as string;

            if (descriptografarSenha)
            {
                configuracao.FtpSenha = new clsCriptografia()._ixvivexDescriptografa(configuracao.FtpSenha);
            }

            return configuracao;
        }

        #endregion
    }
}
