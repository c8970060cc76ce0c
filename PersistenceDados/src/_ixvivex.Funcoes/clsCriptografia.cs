using _ixvivex.Dados.Security;

namespace _ixvivex.Funcoes
{
    /// <summary>
    /// Cifra de dados gravados (senhas, tokens): a mesma cifra SC, com chave fixa.
    /// </summary>
    public class clsCriptografia
    {
        #region Atributos

        /// <summary>
        /// A chave é o SHA-256 desta frase; mudá-la torna ilegíveis os valores já gravados.
        /// </summary>
        private const string FraseChave = "_ixvivex.Funcoes.clsCriptografia/GED";

        #endregion

        #region Métodos

        /// <summary>
        /// Cifra o texto (UTF-8). Nulo ou vazio volta como está.
        /// </summary>
        public string _ixvivexCriptografa(string texto)
        {
            return string.IsNullOrEmpty(texto) ? texto : new SC().E(texto, FraseChave);
        }

        /// <summary>
        /// Decifra um texto produzido por _ixvivexCriptografa. Nulo ou vazio volta como está; um
        /// texto que não foi cifrado com esta chave gera CryptographicException ou FormatException.
        /// </summary>
        public string _ixvivexDescriptografa(string textoCifrado)
        {
            return string.IsNullOrEmpty(textoCifrado) ? textoCifrado : new SC().D(textoCifrado, FraseChave);
        }

        #endregion
    }
}
