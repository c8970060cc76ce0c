using System;

namespace _ixvivex.Dados
{
    /// <summary>
    /// Marca uma propriedade como parte da chave primária da entidade. Numa propriedade
    /// DataTable, TableName e CollectionKey dizem a tabela e as colunas-chave das suas linhas
    /// (usados pelo DifferenceTable).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class PrimaryKeyAttribute : Attribute
    {
        #region Propriedades

        public string TableName { get; set; }

        public string[] CollectionKey { get; set; }

        #endregion
    }
}
