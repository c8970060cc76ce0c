using System.Data;

namespace _ixvivex.Tauro.Components.ReportFilter.Models
{
    /// <summary>
    /// Singleton(Gof) para armazenar as informações sobre os filtros disponíveis
    /// </summary>
    public sealed class FilterData
    {
        //Variavel estática para armazenar o objeto
        private static FilterData instance = null;

        /// <summary>
        /// Shared by every caller through Instance, so whatever one screen loads here is seen by
        /// all others.
        /// </summary>
        public DataTable DtFiltersConfig;   //Configuração dos filtros disponíveis no sistema
        public DataTable DtFilters;         //Filtros disponíveis de acordo com o relatório aberto

        /// <summary>
        /// Private so that Instance is the only way to get an object; both tables start empty,
        /// never null.
        /// </summary>
        private FilterData()
        {
            this.DtFiltersConfig = new DataTable();
            this.DtFilters = new DataTable();
        }

        //Propriedade para verificar se a instancia já existe
        public static FilterData Instance
        {
            //Método get simples que verifica se já existe instancia, caso não exista cria um e retorna
            //Feito dessa forma para apenas criar no caso da variavel[instance] ser nula (não não criado anteriormente)
            get
            {
                //lock garante que nenhum outro thread acesse esta área e possa começar a executar ao mesmo tempo
                if (instance == null)
                {
                    // The outer check avoids taking the lock on every read once the object exists.
                    lock (typeof(FilterData))
                    {
                        // Checked again inside the lock because two threads may both have passed
                        // the outer check; only the first creates the object.
                        if (instance == null)
                            instance = new FilterData();
                    }
                }
                return instance;
            }
        }
    }
}
