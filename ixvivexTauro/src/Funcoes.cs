using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using _ixvivex.Dados;
using DevComponents.AdvTree;

namespace _ixvivex.Tauro
{
    /// <summary>
    /// Funções de uso geral dos componentes: exceções, caminhos, versões e conversões.
    /// </summary>
    public class Funcoes
    {
        #region Exceções

        /// <summary>
        /// Informa ao usuário o erro ocorrido.
        /// </summary>
        public static void TratarExcecao(Exception ex)
        {
            while (ex is AggregateException && ex.InnerException != null)
            {
                ex = ex.InnerException;
            }

            MessageBox.Show(ex.Message, "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #endregion

        #region Caminhos e versões

        /// <summary>
        /// Pasta do aplicativo, terminada pelo separador.
        /// </summary>
        public static string getPathByAssembly()
        {
            string path = AppDomain.CurrentDomain.BaseDirectory;
            return path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Versão instalada do sistema, gravada por setVersaoAtual; 0 quando nunca foi gravada.
        /// </summary>
        public static int getVersaoAtual(string sistema)
        {
            string arquivo = getPathByAssembly() + sistema + ".versao";

            if (!File.Exists(arquivo))
            {
                return 0;
            }

            return Convert.ToInt32(File.ReadAllText(arquivo).Trim());
        }

        /// <summary>
        /// Grava a versão instalada do sistema.
        /// </summary>
        public static void setVersaoAtual(string sistema, int versao)
        {
            File.WriteAllText(getPathByAssembly() + sistema + ".versao", versao.ToString());
        }

        #endregion

        #region Conversões

        /// <summary>
        /// Tamanho em bytes por extenso: "1,5 MB".
        /// </summary>
        public static string BytesToString(long bytes)
        {
            string[] unidades = { "B", "KB", "MB", "GB", "TB" };
            double valor = bytes;
            int i = 0;

            while (Math.Abs(valor) >= 1024 && i < unidades.Length - 1)
            {
                valor /= 1024;
                i++;
            }

            return Math.Round(valor, 1).ToString(new System.Globalization.CultureInfo("pt-BR")) + " " + unidades[i];
        }

        /// <summary>
        /// Lê um XML (com ou sem esquema) e devolve sua primeira tabela.
        /// </summary>
        public static DataTable XmlToDataTable(string xml)
        {
            DataSet ds = new DataSet();
            ds.ReadXml(new StringReader(xml), XmlReadMode.Auto);
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

        /// <summary>
        /// Nome da unidade da federação pela sigla: "BA" dá "Estado da Bahia".
        /// </summary>
        public static string GetFederacao(string sgUf)
        {
            Dictionary<string, string> estados = new Dictionary<string, string>
            {
                { "AC", "Estado do Acre" }, { "AL", "Estado de Alagoas" }, { "AP", "Estado do Amapá" },
                { "AM", "Estado do Amazonas" }, { "BA", "Estado da Bahia" }, { "CE", "Estado do Ceará" },
                { "DF", "Distrito Federal" }, { "ES", "Estado do Espírito Santo" }, { "GO", "Estado de Goiás" },
                { "MA", "Estado do Maranhão" }, { "MT", "Estado de Mato Grosso" }, { "MS", "Estado de Mato Grosso do Sul" },
                { "MG", "Estado de Minas Gerais" }, { "PA", "Estado do Pará" }, { "PB", "Estado da Paraíba" },
                { "PR", "Estado do Paraná" }, { "PE", "Estado de Pernambuco" }, { "PI", "Estado do Piauí" },
                { "RJ", "Estado do Rio de Janeiro" }, { "RN", "Estado do Rio Grande do Norte" }, { "RS", "Estado do Rio Grande do Sul" },
                { "RO", "Estado de Rondônia" }, { "RR", "Estado de Roraima" }, { "SC", "Estado de Santa Catarina" },
                { "SP", "Estado de São Paulo" }, { "SE", "Estado de Sergipe" }, { "TO", "Estado do Tocantins" }
            };

            string nome;
            return sgUf != null && estados.TryGetValue(sgUf.Trim().ToUpper(), out nome) ? nome : sgUf;
        }

        /// <summary>
        /// Troca a primeira ocorrência de um texto.
        /// </summary>
        public static string ReplaceFirstOccurence(string source, string find, string replace)
        {
            int place = source.IndexOf(find);
            return place < 0 ? source : source.Remove(place, find.Length).Insert(place, replace);
        }

        /// <summary>
        /// Troca a última ocorrência de um texto.
        /// </summary>
        public static string ReplaceLastOccurence(string source, string find, string replace)
        {
            int place = source.LastIndexOf(find);
            return place < 0 ? source : source.Remove(place, find.Length).Insert(place, replace);
        }

        #endregion

        #region Configurações

        /// <summary>
        /// Configuração lida da variável de ambiente de mesmo nome; sem ela, o valor padrão (por
        /// exemplo, o endereço de um serviço externo).
        /// </summary>
        public static string Configuracao(string nome, string padrao)
        {
            string valor = Environment.GetEnvironmentVariable(nome);
            return string.IsNullOrEmpty(valor) ? padrao : valor;
        }

        #endregion

        #region Árvores

        /// <summary>
        /// Cópia da árvore (nós com texto, nome, tag, imagem e estado expandido), sem ligação com
        /// a original.
        /// </summary>
        public static AdvTree Clone(AdvTree tree)
        {
            AdvTree clone = new AdvTree { ImageList = tree.ImageList, PathSeparator = tree.PathSeparator };
            CopiarNos(tree.Nodes, clone.Nodes);
            return clone;
        }

        private static void CopiarNos(NodeCollection origem, NodeCollection destino)
        {
            foreach (Node node in origem)
            {
                Node copia = new Node(node.Text) { Name = node.Name, Tag = node.Tag, DataKey = node.DataKey, ImageIndex = node.ImageIndex };
                destino.Add(copia);
                CopiarNos(node.Nodes, copia.Nodes);
                copia.Expanded = node.Expanded;
            }
        }

        #endregion

        #region Servidor

        /// <summary>
        /// Data e hora do servidor de banco de dados.
        /// </summary>
        public static DateTime DataHoraServidor()
        {
            clsAcessoDados acessoDados = new clsAcessoDados();
            DataTable dt = acessoDados._ixvivexGetDataTable("dbo.pd_ObterDataHoraServidor");
            return Convert.ToDateTime(dt.Rows[0][0]);
        }

        /// <summary>
        /// Estado da conexão com a rede.
        /// </summary>
        public class ConexaoInternet
        {
            public static bool Conectado()
            {
                return NetworkInterface.GetIsNetworkAvailable();
            }
        }

        #endregion
    }
}
