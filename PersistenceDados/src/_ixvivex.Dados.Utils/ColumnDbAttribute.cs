using System;

namespace _ixvivex.Dados.Utils
{
    /// <summary>
    /// Nome da coluna do banco lida para a propriedade por ToListDataObject.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class ColumnDbAttribute : Attribute
    {
        #region Propriedades

        public string Name { get; private set; }

        #endregion

        #region Construtores

        public ColumnDbAttribute(string name)
        {
            Name = name;
        }

        #endregion
    }
}
