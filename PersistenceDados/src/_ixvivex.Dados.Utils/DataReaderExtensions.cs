using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace _ixvivex.Dados.Utils
{
    /// <summary>
    /// Conversão das linhas de um leitor em objetos cujas propriedades trazem [ColumnDb].
    /// </summary>
    public static class DataReaderExtensions
    {
        #region Métodos

        /// <summary>
        /// Lê todas as linhas restantes do leitor; cada propriedade [ColumnDb] recebe a coluna do
        /// mesmo nome (convertida ao tipo da propriedade). Colunas ausentes e nulas deixam a
        /// propriedade no valor padrão.
        /// </summary>
        public static List<T> ToListDataObject<T>(this IDataReader reader) where T : new()
        {
            List<T> lista = new List<T>();
            List<KeyValuePair<PropertyInfo, int>> mapa = new List<KeyValuePair<PropertyInfo, int>>();

            Dictionary<string, int> colunas = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                colunas[reader.GetName(i)] = i;
            }

            foreach (PropertyInfo propriedade in typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                ColumnDbAttribute coluna = (ColumnDbAttribute)Attribute.GetCustomAttribute(propriedade, typeof(ColumnDbAttribute));
                int indice;

                if (coluna != null && propriedade.CanWrite && colunas.TryGetValue(coluna.Name, out indice))
                {
                    mapa.Add(new KeyValuePair<PropertyInfo, int>(propriedade, indice));
                }
            }

            while (reader.Read())
            {
                T objeto = new T();

                foreach (KeyValuePair<PropertyInfo, int> item in mapa)
                {
                    object valor = reader.GetValue(item.Value);

                    if (valor == null || valor == DBNull.Value)
                    {
                        continue;
                    }

                    Type tipo = Nullable.GetUnderlyingType(item.Key.PropertyType) ?? item.Key.PropertyType;
                    item.Key.SetValue(objeto, tipo.IsInstanceOfType(valor) ? valor : Convert.ChangeType(valor, tipo), null);
                }

                lista.Add(objeto);
            }

            return lista;
        }

        #endregion
    }
}
