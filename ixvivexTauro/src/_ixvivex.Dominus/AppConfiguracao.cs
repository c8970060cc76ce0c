using _ixvivex.Tauro.Components.ApplicationSettings;

namespace _ixvivex.Dominus
{
    /// <summary>
    /// Configuração da sessão em execução lida pelos componentes: o sistema em que o usuário
    /// entrou (gravado pelo Login) e a unidade gestora escolhida (gravada pelo programa). Os
    /// valores são os mesmos de RuntimeInfo.Instance.
    /// </summary>
    public class AppConfiguracao
    {
        #region Atributos

        private static int sqSistema;

        #endregion

        #region Propriedades

        public int SqSistema
        {
            get { return sqSistema; }
        }

        public string NuCnpj
        {
            get { return RuntimeInfo.Instance.NuCnpj; }
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Chamado pelo Login ao aceitar o usuário.
        /// </summary>
        internal static void setSqSistema(int valor)
        {
            sqSistema = valor;
        }

        public static void setNuCnpj(string nuCnpj)
        {
            RuntimeInfo.Instance.NuCnpj = nuCnpj;
        }

        public static void setSqGrupoEmpresa(int sqGrupoEmpresa)
        {
            RuntimeInfo.Instance.SqGrupoEmpresa = sqGrupoEmpresa;
        }

        #endregion
    }
}
