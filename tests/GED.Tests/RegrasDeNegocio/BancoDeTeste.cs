using System;
using System.Data;
using _ixvivex.Dados;

namespace GED.Tests.RegrasDeNegocio
{
    /// <summary>
    /// Acesso direto ao banco (pelo substituto do SQL Server) para preparar e conferir os testes.
    /// Cada teste usa o seu próprio CNPJ, de modo que a ordem dos testes não importa.
    /// </summary>
    internal static class BancoDeTeste
    {
        public static string NovoCnpj()
        {
            return "T" + Guid.NewGuid().ToString("N").Substring(0, 13);
        }

        /// <summary>
        /// Executa um texto SQL com parâmetros ("@nome", valor, "@nome", valor...).
        /// </summary>
        public static void Executar(string sql, params object[] parametros)
        {
            Comando(parametros)._ixvivexExecProcedure(sql);
        }

        public static object Escalar(string sql, params object[] parametros)
        {
            return Comando(parametros)._ixvivexGetUnicoRegistro(sql);
        }

        public static DataTable Tabela(string sql, params object[] parametros)
        {
            return Comando(parametros)._ixvivexGetDataTable(sql);
        }

        private static clsAcessoDados Comando(object[] parametros)
        {
            clsAcessoDados acessoDados = new clsAcessoDados();
            acessoDados.ComandoSql = true;

            for (int i = 0; i < parametros.Length; i += 2)
            {
                acessoDados._ixvivexAddParametro((string)parametros[i], parametros[i + 1]);
            }

            return acessoDados;
        }
    }
}
