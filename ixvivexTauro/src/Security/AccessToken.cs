/*
 * Turns a Token into an opaque string and back. Generate serializes it to JSON, encrypts it with
 * clsCriptografia, swaps '/' for '*' and reverses the text, while StringIsValid and Deserialize
 * undo these steps in the opposite order. A token is valid only while its stamp is at most ten
 * minutes older than server time.
 */
using System;
using _ixvivex.Tauro.Utils;

namespace _ixvivex.Tauro.Security {

    public static class AccessToken {
        public static string Generate(Token token) {
            string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(token);
            return new _ixvivex.Funcoes.clsCriptografia()._ixvivexCriptografa(jsonString).Replace("/", "*").Reverse();
        }

        public static bool StringIsValid(string stringToken) {
            try {
                // Undo Generate's last two steps, in reverse order, before decrypting.
                stringToken = stringToken.Reverse().Replace("*", "/");                

                Token token = Newtonsoft.Json.JsonConvert.DeserializeObject<Token>(new _ixvivex.Funcoes.clsCriptografia()._ixvivexDescriptografa(stringToken));                

                // For example, a token stamped 14:00 and checked at 14:11 gives 11 minutes and is
                // rejected, while exactly 10 minutes still passes.
                if (Funcoes.DataHoraServidor().Subtract(Convert.ToDateTime(token.DataHoraServidor)).TotalMinutes > 10) {
                    return false;
                }
            }
            catch (Exception ex) {
                throw new Exception(ex.Message);
            }

            return true;
        }
        
        public static Token Deserialize(string stringToken) {
            try {
                if (StringIsValid(stringToken)) {
                    stringToken = stringToken.Reverse().Replace("*", "/");
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<Token>(new _ixvivex.Funcoes.clsCriptografia()._ixvivexDescriptografa(stringToken));
                }
                else {
                    throw new Exception("Token de autenticação inválido.");
                }
            }
            catch (Exception ex) {
                throw new Exception(ex.Message);
            }
        }

    }
}
