using System;
using System.IO;
using System.Xml;
using Persistence.Dados;

namespace _ixvivex.Dados
{
    /// <summary>
    /// Cadeia de conexão do sistema: a recebida do serviço web (guardada em
    /// SingletonConnection.String) quando houver; senão a do arquivo ConnectionString.xml ao lado
    /// do programa.
    /// </summary>
    public static class ConnectionString
    {
        #region Constantes

        public const string NomeArquivo = "ConnectionString.xml";

        #endregion

        #region Atributos

        private static readonly object trava = new object();
        private static string valorArquivo = null;

        #endregion

        #region Métodos

        public static string Get()
        {
            string valorServico = SingletonConnection.Instance.String;

            if (!string.IsNullOrEmpty(valorServico))
            {
                return valorServico;
            }

            lock (trava)
            {
                if (valorArquivo == null)
                {
                    valorArquivo = LerArquivo();
                }

                return valorArquivo;
            }
        }

        /// <summary>
        /// Lê o texto do elemento raiz de ConnectionString.xml, por exemplo
        /// &lt;ConnectionString&gt;Data Source=...;&lt;/ConnectionString&gt;.
        /// </summary>
        private static string LerArquivo()
        {
            string caminho = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, NomeArquivo);

            if (!File.Exists(caminho))
            {
                throw new FileNotFoundException("Cadeia de conexão não definida: o serviço web não a forneceu e o arquivo " + NomeArquivo + " não existe.", caminho);
            }

            XmlDocument documento = new XmlDocument();
            documento.Load(caminho);

            string valor = documento.DocumentElement == null ? null : documento.DocumentElement.InnerText.Trim();

            if (string.IsNullOrEmpty(valor))
            {
                throw new InvalidDataException("O arquivo " + NomeArquivo + " não contém a cadeia de conexão.");
            }

            return valor;
        }

        #endregion
    }
}
