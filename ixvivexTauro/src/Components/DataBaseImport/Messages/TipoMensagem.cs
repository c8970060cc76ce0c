namespace _ixvivex.Tauro.Components.DataBaseImport.Messages
{
    /// <summary>
    /// Tipo de uma mensagem do console da importação.
    /// </summary>
    public enum TipoMensagem
    {
        Informacao,
        Aviso,
        Erro
    }
}
