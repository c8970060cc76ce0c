// Substituto do SQL Server (para o System.Data.SqlClient do GED sob o Mono): traduz para o
// PostgreSQL só as formas de texto SQL que o código do GED manda: TOP n, [colchetes], (nolock),
// prefixos [banco].dbo., @parametros; comandos SET são ignorados.

using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace GED.Substitutos.SqlServer
{
    public static class TraducaoSql
    {
        #region Tipos

        /// <summary>Uma instrução traduzida e os nomes (minúsculos, sem @) dos seus parâmetros $1, $2...</summary>
        public class Instrucao
        {
            public string Texto;
            public List<string> Parametros = new List<string>();
        }

        #endregion

        #region Expressões

        private const RegexOptions Opcoes = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;

        private static readonly Regex Literal = new Regex(@"'(?:[^']|'')*'", Opcoes);
        private static readonly Regex Marcador = new Regex("\u0001(\\d+)\u0001", Opcoes);
        private static readonly Regex Set = new Regex(
            @"\bSET\s+(NOCOUNT|TEXTSIZE|ANSI_\w+|QUOTED_IDENTIFIER|ARITHABORT|CONCAT_NULL_YIELDS_NULL|NUMERIC_ROUNDABORT|XACT_ABORT|IMPLICIT_TRANSACTIONS|CURSOR_CLOSE_ON_COMMIT|FMTONLY|NO_BROWSETABLE|ROWCOUNT|LOCK_TIMEOUT|DEADLOCK_PRIORITY|DATEFORMAT|DATEFIRST|LANGUAGE)\s+[\w-]+"
            + @"|\bSET\s+TRANSACTION\s+ISOLATION\s+LEVEL\s+(READ\s+UNCOMMITTED|READ\s+COMMITTED|REPEATABLE\s+READ|SNAPSHOT|SERIALIZABLE)", Opcoes);
        private static readonly Regex NoLock = new Regex(@"(\bWITH\s*)?\(\s*NOLOCK\s*\)", Opcoes);
        // "[banco].dbo." e "banco..".
        private static readonly Regex BancoDbo = new Regex(@"(\[[^\]]*\]|\w+)\s*\.\s*(\[dbo\]|dbo)?\s*\.", Opcoes);
        private static readonly Regex Dbo = new Regex(@"(\[dbo\]|\bdbo)\s*\.", Opcoes);
        private static readonly Regex Colchetes = new Regex(@"\[([^\]]*)\]", Opcoes);
        private static readonly Regex Top = new Regex(@"\bSELECT\s+(DISTINCT\s+)?TOP\s*\(?\s*(\d+)\s*\)?", Opcoes);
        private static readonly Regex Parametro = new Regex(@"(?<!@)@(\w+)", Opcoes);

        #endregion

        #region Tradução

        /// <summary>Separa o lote em instruções (por ";") e traduz cada uma.</summary>
        public static List<Instrucao> Traduzir(string sql)
        {
            // Os literais saem do caminho (marcadores) e voltam no fim, intactos.
            var literais = new List<string>();
            string texto = Literal.Replace(sql, m =>
            {
                literais.Add(m.Value);
                return "\u0001" + (literais.Count - 1) + "\u0001";
            });
            texto = Set.Replace(texto, "");
            texto = NoLock.Replace(texto, "");
            texto = BancoDbo.Replace(texto, "");
            texto = Dbo.Replace(texto, "");
            texto = Colchetes.Replace(texto, m =>
            {
                string nome = m.Groups[1].Value.ToLowerInvariant();
                return Regex.IsMatch(nome, @"^\w+$") ? nome : "\"" + nome + "\"";
            });

            var instrucoes = new List<Instrucao>();
            foreach (string parte in texto.Split(';'))
            {
                string s = parte.Trim();
                if (s.Length == 0)
                {
                    continue;
                }
                Match top = Top.Match(s);
                if (top.Success)
                {
                    s = s.Substring(0, top.Index) + "SELECT " + top.Groups[1].Value + s.Substring(top.Index + top.Length) + " LIMIT " + top.Groups[2].Value;
                }
                var instrucao = new Instrucao();
                s = Parametro.Replace(s, m =>
                {
                    string nome = m.Groups[1].Value.ToLowerInvariant();
                    int i = instrucao.Parametros.IndexOf(nome);
                    if (i < 0)
                    {
                        instrucao.Parametros.Add(nome);
                        i = instrucao.Parametros.Count - 1;
                    }
                    return "$" + (i + 1);
                });
                instrucao.Texto = Marcador.Replace(s, m => literais[int.Parse(m.Groups[1].Value)]);
                instrucoes.Add(instrucao);
            }
            return instrucoes;
        }

        /// <summary>O nome da função PostgreSQL de um procedimento: sem banco, esquema e colchetes, em minúsculas.</summary>
        public static string NomeFuncao(string procedimento)
        {
            string nome = procedimento.Replace("[", "").Replace("]", "");
            return nome.Substring(nome.LastIndexOf('.') + 1).Trim().ToLowerInvariant();
        }

        #endregion
    }
}
