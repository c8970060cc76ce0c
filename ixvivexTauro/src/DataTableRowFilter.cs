using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Data;

namespace _ixvivex.Tauro
{
    /// <summary>
    /// Filters a table's DefaultView without regard to accents. It adds shadow columns, suffixed
    /// "AI", holding accent-free lowercase copies of the nm_ and ds_ columns.
    /// </summary>
    public class DataTableRowFilter
    {
        /// <summary>
        /// Realiza uma busca na(s) coluna(s) de um DataTable, com base em um ou mais critério(s) de busca. Essa busca é AccentInsensitive e o único caracter coringa válido é '%'
        /// </summary>
        /// <param name="filtros">Os campos que deverão ser pesquisados e seus respectivos valores de busca
        /// Exemplo: nm_PaisNascimento = '%' and nm_GrauInstrucaoINE = '%' and nm_GrauInstrucaoINEC = '%'
        /// </param>
        /// <param name="dt">O nome do DataTable, cuja(s) coluna(s) vai(am) ser(em) pesquisada(s)</param>
        public static void Filter(string filtros, DataTable dt)
        {
            // The search values are stripped of accents the same way as the shadow columns, so
            // both sides compare alike.
            filtros = removerAcentos(filtros);

            string filtrosWithAI = string.Copy(filtros);

            string[] prefixoBuscaAI = new string[2] { "nm_", "ds_" };

            ArrayList colunasBusca = new ArrayList();
            System.Text.StringBuilder nomeColuna = new System.Text.StringBuilder();

            int indicePrefixo = 0;

            // Each pass takes the first column name carrying the current prefix, up to the first
            // character that is not a letter, digit or '_' (or the end of the string). It then
            // deletes that prefix, so the same spot is not found again.
            while (indicePrefixo != prefixoBuscaAI.Length)
            {
                int posicaoColuna = filtros.IndexOf(prefixoBuscaAI[indicePrefixo]);
                nomeColuna.Clear();

                if (posicaoColuna != -1)
                {
                    while (posicaoColuna < filtros.Length && (char.IsLetterOrDigit(filtros[posicaoColuna]) || filtros[posicaoColuna] == '_'))
                    {
                        nomeColuna.Append(filtros[posicaoColuna]);
                        posicaoColuna++;
                    }

                    colunasBusca.Add(nomeColuna.ToString());
                    posicaoColuna = filtros.IndexOf(prefixoBuscaAI[indicePrefixo]);
                    filtros = filtros.Remove(posicaoColuna, 3);
                }
                else
                {
                    indicePrefixo = indicePrefixo + 1;
                }
            }

            // A column named more than once in the filter is handled once.
            string[] palavrasChave = colunasBusca.Cast<string>().Distinct().ToArray();

            int totalRows = dt.Rows.Count;

            if (palavrasChave.Length != 0)
            {   
                bool achou = false;

                // The handler is attached only if no column ends in AI yet, that is, on the first
                // call, before the shadow columns are added below.
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    if (dt.Columns[i].ColumnName.EndsWith("AI", StringComparison.Ordinal))
                    {
                        achou = true;
                        break;
                    }
                }

                for (int i = 0; i < palavrasChave.Length; i++)
                {
                    // Shadow columns are filled only when first created. After that, the
                    // RowChanged handler keeps added and edited rows up to date.
                    if (!dt.Columns.Contains(palavrasChave[i] + "AI"))
                    {
                        DataColumn dc = new DataColumn(palavrasChave[i] + "AI", typeof(System.String));
                        dt.Columns.Add(dc);

                        for (int j = 0; j < totalRows; j++)
                        {
                            string valorDescodificado = dt.Rows[j][palavrasChave[i]].ToString().ToLower();
                            valorDescodificado = removerAcentos(valorDescodificado);
                            dt.Rows[j][palavrasChave[i] + "AI"] = valorDescodificado;
                        }
                    }
                }

                if (!achou)
                {
                    dt.RowChanged += new System.Data.DataRowChangeEventHandler(dt_RowChanged);
                }
            }

            for (int i = 0; i < palavrasChave.Length; i++)
            {
                // Every occurrence of each named column, as a whole name, is pointed at its shadow
                // column. For example, "nm_Pais = '%x%' or nm_PaisNascimento = '%x%'" becomes
                // "nm_PaisAI = '%x%' or nm_PaisNascimentoAI = '%x%'".
                filtrosWithAI = System.Text.RegularExpressions.Regex.Replace(filtrosWithAI, @"(?<!\w)" + System.Text.RegularExpressions.Regex.Escape(palavrasChave[i]) + @"(?!\w)", palavrasChave[i] + "AI");
            }

            dt.DefaultView.RowFilter = filtrosWithAI;
        }

        /// <summary>
        /// Recomputes the AI values of an added or edited row. A value is written only when it
        /// differs, so the RowChanged raised by that write changes nothing and stops there.
        /// </summary>
        private static void dt_RowChanged(object sender, System.Data.DataRowChangeEventArgs e)
        {
            if (e.Action == DataRowAction.Add || e.Action == DataRowAction.Change)
            {
                for (int i = 0; i < e.Row.Table.Columns.Count; i++)
                {
                    if (e.Row.Table.Columns[i].ColumnName.EndsWith("AI", StringComparison.Ordinal))
                    {
                        // Only the "AI" suffix is taken off the name.
                        string nomeCampoOrigem = e.Row.Table.Columns[i].ColumnName.Substring(0, e.Row.Table.Columns[i].ColumnName.Length - 2);
                        string valorDescodificado = removerAcentos(e.Row[nomeCampoOrigem].ToString().ToLower());

                        if (e.Row[e.Row.Table.Columns[i].ColumnName].ToString() != valorDescodificado)
                        {
                            e.Row[e.Row.Table.Columns[i].ColumnName] = valorDescodificado;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decomposing the text (FormD) splits each accented letter into the plain letter and its
        /// accent marks, which are then dropped. Null or empty input returns "".
        /// </summary>
        private static string removerAcentos(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return "";
            }

            return new string(input.Normalize(System.Text.NormalizationForm.FormD).Where(c => System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c) != System.Globalization.UnicodeCategory.NonSpacingMark).ToArray());
        }

        /// <summary>
        /// Brackets any value holding a special filter character. Backslash and ']' are escaped
        /// inside the brackets.
        /// </summary>
        private static string replaceEscapingValue(string value)
        {
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder(value);
            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(@"([-\]\[<>\?\*\\\""/\|\~\(\)\#/=><+\%&\^\'])");

            if (re.IsMatch(value))
            {
                strBuilder.Replace(@"\", @"\\");
                strBuilder.Replace(@"]", @"\]");
                strBuilder.Insert(0, "[");
                strBuilder.Append("]");
            }

            strBuilder.Capacity = strBuilder.Length;
            return strBuilder.ToString();
        }
    }
}
