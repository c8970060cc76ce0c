/*
 * Checks that a failure partway through a multi-row insert undoes everything that call already
 * wrote. It covers a group whose second attribute breaks a constraint and a batch of two
 * management units sharing one CNPJ, and after each expected exception it queries the database for
 * leftover rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using _ixvivex.GEDBusinessRules;
using Xunit;

namespace GED.Tests.RegrasDeNegocio
{
    public class TransacaoTests
    {
        [Fact]
        public void FalhaDentroDaTransacaoNaoDeixaNada()
        {
            // Grupo: o segundo atributo não tem nome (NOT NULL), depois de o grupo e o primeiro
            // atributo já terem sido gravados na mesma transação.
            string cnpj = BancoDeTeste.NovoCnpj();
            DataTable atributos = new DataTable("atributo");
            atributos.Columns.Add("sq_atributopai", typeof(int));
            atributos.Columns.Add("nm_atributo", typeof(string));
            atributos.Columns.Add("fl_obrigatorio", typeof(bool));
            atributos.Columns.Add("fl_listagem", typeof(bool));
            atributos.Rows.Add(DBNull.Value, "Válido", false, false);
            atributos.Rows.Add(DBNull.Value, DBNull.Value, false, false);

            Assert.ThrowsAny<Exception>(() => new Grupo { NuCnpj = cnpj, NmGrupo = "Falha", Atributo = atributos }.Inserir());

            Assert.Empty(Grupo.Consultar(null, new Hashtable { { "nu_cnpj", cnpj } }).Rows);
            Assert.Equal(0, Convert.ToInt32(BancoDeTeste.Escalar("SELECT count(*) FROM grupo_atributo WHERE nu_cnpj = @nu_cnpj", "@nu_cnpj", cnpj)));
            // Log rows are matched by the CNPJ appearing anywhere in ds_chave, so any log entry
            // written for the group must also have been undone.
            Assert.Equal(0, Convert.ToInt32(BancoDeTeste.Escalar("SELECT count(*) FROM log WHERE ds_chave LIKE @ds_chave", "@ds_chave", "%" + cnpj + "%")));

            // Unidades em lote: a segunda repete o CNPJ da primeira (chave primária).
            string repetido = BancoDeTeste.NovoCnpj();
            List<UnidGestora> lista = new List<UnidGestora>
            {
                new UnidGestora { NuCnpj = repetido, NmUnidgestora = "Primeira" },
                new UnidGestora { NuCnpj = repetido, NmUnidgestora = "Segunda" }
            };

            Assert.ThrowsAny<Exception>(() => new UnidGestora().Inserir(lista, new Hashtable()));

            // Existe returning false shows that the first unit, written before the duplicate
            // failed, was rolled back as well.
            Assert.False(UnidGestora.Existe(new Hashtable { { "nu_cnpj", repetido } }));
        }
    }
}
