namespace _ixvivex.Dominus
{
    /// <summary>
    /// Versão publicada de um sistema e o servidor FTP de onde o atualizador (Up3) baixa a nova
    /// versão.
    /// </summary>
    public class SistemaConfiguracao
    {
        #region Propriedades

        public int NrVersao { get; set; }

        public string FtpServidor { get; set; }

        public string FtpUsuario { get; set; }

        public string FtpSenha { get; set; }

        #endregion
    }
}
