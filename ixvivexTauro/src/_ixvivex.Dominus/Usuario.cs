namespace _ixvivex.Dominus
{
    /// <summary>
    /// Usuário autenticado pelo Login: identificação, perfil no sistema e grupo de empresas a que
    /// pertence.
    /// </summary>
    public class Usuario
    {
        #region Propriedades

        /// <summary>
        /// CPF, só os 11 dígitos.
        /// </summary>
        public string NuCpf { get; set; }

        public string NmUsuario { get; set; }

        /// <summary>
        /// Perfil do usuário no sistema em que entrou.
        /// </summary>
        public string NmPerfil { get; set; }

        public int SqGrupoEmpresa { get; set; }

        public string NmGrupoEmpresa { get; set; }

        /// <summary>
        /// Usuário administrador do sistema (sem restrição de pastas).
        /// </summary>
        public bool Root { get; set; }

        #endregion
    }
}
