using System;
using Persistence.Dados;

namespace _ixvivex.Dados.Security
{
    /// <summary>
    /// A cadeia de conexão recebida do serviço web. Não guarda cópia própria: lê e grava
    /// SingletonConnection.String, de onde ConnectionString.Get() a lê.
    /// </summary>
    public class RSC
    {
        #region Singleton

        private static readonly RSC instance = new RSC();

        public static RSC Instance
        {
            get
            {
                return instance;
            }
        }

        private RSC()
        {
        }

        #endregion

        #region Propriedades

        public string S
        {
            get
            {
                return SingletonConnection.Instance.String;
            }
            set
            {
                SingletonConnection.Instance.String = value;
            }
        }

        #endregion
    }
}
