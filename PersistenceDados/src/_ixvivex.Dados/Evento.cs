namespace _ixvivex.Dados
{
    /// <summary>
    /// Operações registradas no log de auditoria.
    /// </summary>
    public enum Evento
    {
        Inclusao,
        Alteracao,
        Exclusao,
        Inserir,
        Atualizar,
        Excluir
    }
}
