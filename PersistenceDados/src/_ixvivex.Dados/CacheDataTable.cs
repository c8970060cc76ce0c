using System;
using System.Collections.Generic;
using System.Data;

namespace _ixvivex.Dados
{
    /// <summary>
    /// Cópias de tabelas guardadas por nome, para comparar depois com a versão editada. Guarda e
    /// devolve cópias, de modo que editar a tabela original não altera a guardada.
    /// </summary>
    public class CacheDataTable
    {
        #region Singleton

        private static readonly CacheDataTable instance = new CacheDataTable();

        public static CacheDataTable Instance
        {
            get { return instance; }
        }

        private CacheDataTable()
        {
        }

        #endregion

        #region Atributos

        private readonly Dictionary<string, DataTable> tabelas = new Dictionary<string, DataTable>(StringComparer.OrdinalIgnoreCase);

        #endregion

        #region Métodos

        /// <summary>
        /// Guarda uma cópia da tabela sob o nome, substituindo a anterior.
        /// </summary>
        public void Add(string nome, DataTable tabela)
        {
            lock (tabelas)
            {
                tabelas[nome] = tabela == null ? null : tabela.Copy();
            }
        }

        /// <summary>
        /// Uma cópia da tabela guardada sob o nome; sem tabela guardada, uma tabela vazia com
        /// esse nome.
        /// </summary>
        public DataTable getCacheTable(string nome)
        {
            lock (tabelas)
            {
                DataTable tabela;

                if (tabelas.TryGetValue(nome, out tabela) && tabela != null)
                {
                    return tabela.Copy();
                }

                return new DataTable(nome);
            }
        }

        #endregion
    }
}
