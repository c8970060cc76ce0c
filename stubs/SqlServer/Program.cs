// Substituto do SQL Server para o System.Data.SqlClient do GED sob o Mono: um ponto TDS 7.4 em
// 127.0.0.1 que repassa cada chamada ao PostgreSQL (um só banco, "ged" por padrão).
//
// Convenções (as mesmas de database/README.md):
// - RPC "[banco].dbo.nome", "dbo.nome" ou "nome" chama a função PostgreSQL "nome" em minúsculas,
//   com argumentos nomeados (@nu_cnpj -> nu_cnpj => $1), cada valor convertido ao tipo que a
//   função declara.
// - Parâmetros de saída: a função os declara INOUT; o substituto devolve os valores como tokens
//   RETURNVALUE (só os que o cliente marcou como saída).
// - Valor de retorno (parâmetro "ReturnValue"): o resultado de uma função "RETURNS integer" sem
//   parâmetros OUT/INOUT vai como RETURNSTATUS; as demais devolvem 0.
// - Linhas afetadas (o resultado do ExecuteNonQuery): a coluna de resultado chamada
//   "linhas_afetadas" (por exemplo "OUT linhas_afetadas integer") nunca vira coluna; o seu valor
//   (da primeira linha) vai no token DONE como contagem de linhas. Sem ela, o ExecuteNonQuery de
//   uma função devolve -1. Num texto SQL vale a contagem do próprio PostgreSQL (UPDATE, INSERT...).
// - Uma função que retorna void não manda conjunto de resultados; uma com parâmetros OUT/INOUT
//   (e sem SETOF) também não: a sua linha só alimenta RETURNVALUE e linhas_afetadas. As outras
//   mandam as suas linhas (SELECT * FROM nome(...)) como um conjunto de resultados.
// - Texto SQL: só as formas que o código manda são traduzidas (TOP n, [colchetes], (nolock),
//   prefixos [banco].dbo., @parametros); comandos SET são ignorados.
// - Erro do PostgreSQL vira token ERROR (SqlException com a mensagem do PostgreSQL).
//
// Configurações (variáveis de ambiente): GED_SQLSERVER_PORT (1433), GED_PG_HOST (127.0.0.1),
// GED_PG_PORT (5432), GED_PG_DATABASE (ged).

using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GED.Substitutos.SqlServer
{
    public static class Program
    {
        #region Configurações

        public static string HostPg = Configuracao("GED_PG_HOST", "127.0.0.1");
        public static string PortaPg = Configuracao("GED_PG_PORT", "5432");
        public static string BancoPg = Configuracao("GED_PG_DATABASE", "ged");

        private static string Configuracao(string nome, string padrao)
        {
            string valor = Environment.GetEnvironmentVariable(nome);
            return string.IsNullOrEmpty(valor) ? padrao : valor;
        }

        #endregion

        #region Início

        public static void Main(string[] args)
        {
            int porta = int.Parse(Configuracao("GED_SQLSERVER_PORT", "1433"));
            var ouvinte = new TcpListener(IPAddress.Loopback, porta);
            ouvinte.Start();
            Log("Substituto do SQL Server ouvindo em 127.0.0.1:" + porta + ", PostgreSQL em " + HostPg + ":" + PortaPg + "/" + BancoPg);
            while (true)
            {
                TcpClient cliente = ouvinte.AcceptTcpClient();
                var sessao = new Sessao(cliente);
                var linha = new Thread(sessao.Executar) { IsBackground = true };
                linha.Start();
            }
        }

        public static void Log(string mensagem)
        {
            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + mensagem);
        }

        #endregion
    }
}
