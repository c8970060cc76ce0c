using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace _ixvivex.Dados.Security
{
    /// <summary>
    /// Cifra da resposta do serviço web (a cadeia de conexão) e dos valores do Proxy.json:
    /// AES-256 em modo CBC com a chave derivada (SHA-256) do texto da chave, vetor de
    /// inicialização aleatório gravado à frente do texto cifrado, tudo em base64.
    /// </summary>
    public class SC
    {
        #region Métodos

        /// <summary>
        /// Cifra o texto (UTF-8) e devolve o resultado em base64.
        /// </summary>
        public string E(string texto, string chave)
        {
            using (Aes aes = CriarAes(chave))
            {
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
        /// Decifra um texto em base64 produzido por E com a mesma chave.
        /// </summary>
        public string D(string texto, string chave)
        {
            byte[] dados = Convert.FromBase64String(texto);

            using (Aes aes = CriarAes(chave))
            {
                int tamanhoIV = aes.BlockSize / 8;

                if (dados.Length <= tamanhoIV)
                {
                    throw new CryptographicException("Texto cifrado incompleto.");
                }

                byte[] iv = new byte[tamanhoIV];
                Array.Copy(dados, iv, tamanhoIV);
                aes.IV = iv;

                using (ICryptoTransform decifrador = aes.CreateDecryptor())
                {
                    byte[] claro = decifrador.TransformFinalBlock(dados, tamanhoIV, dados.Length - tamanhoIV);
                    return Encoding.UTF8.GetString(claro);
                }
            }
        }

        private static Aes CriarAes(string chave)
        {
            Aes aes = Aes.Create();

            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(chave));
            }

            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }

        #endregion
    }
}
