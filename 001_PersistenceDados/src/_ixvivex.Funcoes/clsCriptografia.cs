using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace _ixvivex.Funcoes
{
    /// <summary>
    /// Cifra de dados gravados (senhas, tokens): AES-256 em modo CBC com chave fixa, vetor de
    /// inicialização aleatório gravado à frente do texto cifrado, tudo em base64.
    /// </summary>
    public class clsCriptografia
    {
        #region Atributos

        /// <summary>
        /// A chave é o SHA-256 desta frase; mudá-la torna ilegíveis os valores já gravados.
        /// </summary>
        private const string FraseChave = "_ixvivex.Funcoes.clsCriptografia/GED";

        private static readonly byte[] chave = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(FraseChave));

        #endregion

        #region Métodos

        /// <summary>
        /// Cifra o texto (UTF-8). Nulo ou vazio volta como está.
        /// </summary>
        public string _ixvivexCriptografa(string texto)
        {
            if (string.IsNullOrEmpty(texto))
            {
                return texto;
            }

            using (Aes aes = Aes.Create())
            {
                aes.Key = chave;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.GenerateIV();

                using (MemoryStream saida = new MemoryStream())
                {
                    saida.Write(aes.IV, 0, aes.IV.Length);

                    using (ICryptoTransform cifrador = aes.CreateEncryptor())
                    using (CryptoStream cripto = new CryptoStream(saida, cifrador, CryptoStreamMode.Write))
                    {
                        byte[] dados = Encoding.UTF8.GetBytes(texto);
                        cripto.Write(dados, 0, dados.Length);
                        cripto.FlushFinalBlock();
                    }

                    return Convert.ToBase64String(saida.ToArray());
                }
            }
        }

        /// <summary>
        /// Decifra um texto produzido por _ixvivexCriptografa. Nulo ou vazio volta como está; um
        /// texto que não foi cifrado com esta chave gera CryptographicException ou FormatException.
        /// </summary>
        public string _ixvivexDescriptografa(string textoCifrado)
        {
            if (string.IsNullOrEmpty(textoCifrado))
            {
                return textoCifrado;
            }

            byte[] dados = Convert.FromBase64String(textoCifrado);

            using (Aes aes = Aes.Create())
            {
                int tamanhoIV = aes.BlockSize / 8;

                if (dados.Length <= tamanhoIV)
                {
                    throw new CryptographicException("Texto cifrado inválido.");
                }

                byte[] iv = new byte[tamanhoIV];
                Buffer.BlockCopy(dados, 0, iv, 0, tamanhoIV);

                aes.Key = chave;
                aes.IV = iv;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;

                using (ICryptoTransform decifrador = aes.CreateDecryptor())
                {
                    byte[] texto = decifrador.TransformFinalBlock(dados, tamanhoIV, dados.Length - tamanhoIV);
                    return Encoding.UTF8.GetString(texto);
                }
            }
        }

        #endregion
    }
}
