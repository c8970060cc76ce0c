using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace _ixvivex.Dados
{
    /// <summary>
    /// Log de auditoria de uma entidade: cada Gravar grava uma linha pela procedure
    /// dbo.pi_Log com o nome da entidade, o evento, a chave (propriedades [PrimaryKey]) e o
    /// usuário do sistema operacional.
    /// </summary>
    public class Log
    {
        #region Atributos

        private readonly object entidade;

        #endregion

        #region Construtores

        public Log(object entidade)
        {
            this.entidade = entidade;
        }

        #endregion

        #region Métodos

        public void Gravar(Evento evento)
        {
            clsAcessoDados acessoDados = new clsAcessoDados();

            acessoDados._ixvivexAddParametro("@nm_entidade", SqlDbType.VarChar, entidade == null ? null : entidade.GetType().FullName);
            acessoDados._ixvivexAddParametro("@ds_evento", SqlDbType.VarChar, evento.ToString());
            acessoDados._ixvivexAddParametro("@ds_chave", SqlDbType.VarChar, Chave());
            acessoDados._ixvivexAddParametro("@nm_usuario", SqlDbType.VarChar, Environment.UserName);
            acessoDados._ixvivexExecProcedure("dbo.pi_Log");
        }

        /// <summary>
        /// As propriedades [PrimaryKey] simples da entidade no formato "Nome=valor;Nome=valor".
        /// </summary>
        private string Chave()
        {
            if (entidade == null)
            {
                return null;
            }

            List<string> partes = new List<string>();

            foreach (PropertyInfo propriedade in entidade.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (propriedade.PropertyType == typeof(DataTable) || !Attribute.IsDefined(propriedade, typeof(PrimaryKeyAttribute)))
                {
                    continue;
                }

                object valor = propriedade.GetValue(entidade, null);
                partes.Add(propriedade.Name + "=" + (valor == null ? "" : valor.ToString()));
            }

            return string.Join(";", partes.ToArray());
        }

        #endregion
    }
}
