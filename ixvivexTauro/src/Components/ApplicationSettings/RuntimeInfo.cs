namespace _ixvivex.Tauro.Components.ApplicationSettings
{
    /// <summary>
    /// Dados da sessão em execução (unidade gestora, exercício, grupo de empresa e usuário), preenchidos pelo programa que usa os componentes.
    /// </summary>
    public class RuntimeInfo
    {
        #region Instância

        private static RuntimeInfo instance = null;

        public static RuntimeInfo Instance
        {
            get
            {
                if (instance == null)
                    instance = new RuntimeInfo();
                return instance;
            }
        }

        #endregion

        #region Propriedades

        public string NuCnpj { get; set; }

        public string DtAno { get; set; }

        public int SqGrupoEmpresa { get; set; }

        public string NuCpf { get; set; }

        #endregion
    }
}
