using System.Collections;
using System.Data;

namespace _ixvivex.Report
{
    /// <summary>
    /// Um relatório para o Viewer: o nome do seu arquivo (.frx), a tabela de dados e os parâmetros
    /// ("@Titulo", "@Empresa", ...).
    /// </summary>
    public class Relatorio
    {
        #region Construtor

        public Relatorio(string nome)
        {
            Nome = nome;
        }

        #endregion

        #region Propriedades

        public string Nome { get; }

        public DataTable Dados { get; private set; }

        public Hashtable Parametros { get; } = new Hashtable();

        #endregion

        #region Métodos

        public void RegistrarDados(DataTable dados)
        {
            Dados = dados;
        }

        public void AddParametro(Hashtable parametros)
        {
            foreach (DictionaryEntry parametro in parametros)
            {
                Parametros[parametro.Key] = parametro.Value;
            }
        }

        #endregion
    }
}
