/*
 * Runs the insert, update, query and delete cycle of Parametros and UnidGestora against the test
 * database, each test under a new CNPJ. Results are read both as a DataTable from Consultar and as
 * a SqlDataReader from ConsultarReader. UnidGestora is also driven in batch, writing a list of
 * subordinate units under a parent CNPJ, and with one clsAcessoDados reused across several calls
 * on a single instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using _ixvivex.Dados;
using _ixvivex.GEDBusinessRules;
using Xunit;

namespace GED.Tests.RegrasDeNegocio
{
    public class ParametrosUnidGestoraTests
    {
        [Fact]
        public void ParametrosIncluiAlteraConsultaEExclui()
        {
            string cnpj = BancoDeTeste.NovoCnpj();
            Hashtable chave = new Hashtable { { "nu_cnpj", cnpj } };
            Parametros parametros = new Parametros { NuCnpj = cnpj, DtAno = "2024", FlPreencheratributo = true, DtMesreferencia = "03", DtMescompetencia = "02" };

            // Checking before the insert shows that the later true comes from Inserir and not from
            // leftover data.
            Assert.False(Parametros.Existe(chave));
            parametros.Inserir();
            Assert.True(Parametros.Existe(chave));

            DataTable tabela = Parametros.Consultar(null, chave);
            Assert.Single(tabela.Rows);
            Assert.Equal("2024", tabela.Rows[0]["dt_ano"]);
            Assert.True((bool)tabela.Rows[0]["fl_preencheratributo"]);

            parametros.DtAno = "2025";
            parametros.FlPreencheratributo = false;
            parametros.Atualizar();

            // The reader must hold exactly one row, with the updated year and flag and the
            // untouched reference month.
            using (SqlDataReader reader = Parametros.ConsultarReader(cnpj))
            {
                Assert.True(reader.Read());
                Assert.Equal("2025", reader["dt_ano"]);
                Assert.False((bool)reader["fl_preencheratributo"]);
                Assert.Equal("03", reader["dt_mesreferencia"]);
                Assert.False(reader.Read());
            }

            parametros.Excluir();
            Assert.False(Parametros.Existe(chave));
        }

        [Fact]
        public void UnidGestoraIncluiAlteraConsultaEExclui()
        {
            string cnpj = BancoDeTeste.NovoCnpj();
            Hashtable chave = new Hashtable { { "nu_cnpj", cnpj } };
            UnidGestora unidade = new UnidGestora { NuCnpj = cnpj, NmUnidgestora = "Prefeitura" };

            unidade.Inserir();
            Assert.True(UnidGestora.Existe(chave));

            unidade.NmUnidgestora = "Prefeitura Municipal";
            unidade.Atualizar();
            Assert.Equal("Prefeitura Municipal", UnidGestora.Consultar(null, chave).Rows[0]["nm_unidgestora"]);

            // Em lote: as subordinadas substituem as que já havia sob a superior.
            Hashtable subordinadas = new Hashtable { { "nu_cnpjsuperior", cnpj } };
            List<UnidGestora> lista = new List<UnidGestora>
            {
                new UnidGestora { NuCnpj = BancoDeTeste.NovoCnpj(), NmUnidgestora = "Câmara", NuCnpjsuperior = cnpj },
                new UnidGestora { NuCnpj = BancoDeTeste.NovoCnpj(), NmUnidgestora = "Fundo de Saúde", NuCnpjsuperior = cnpj }
            };
            // The same list is saved twice under the same parent. Because each batch replaces the
            // subordinates already there, the count stays at 2 rather than 4.
            new UnidGestora().Inserir(lista, subordinadas);
            new UnidGestora().Inserir(lista, subordinadas);
            Assert.Equal(2, UnidGestora.Consultar(null, subordinadas).Rows.Count);

            // Filtered by name within the parent, only the second unit matches.
            using (SqlDataReader reader = UnidGestora.ConsultarReader("Fundo de Saúde", subordinadas))
            {
                Assert.True(reader.Read());
                Assert.Equal(lista[1].NuCnpj, reader["nu_cnpj"]);
                Assert.False(reader.Read());
            }

            // Deleting the listed units empties the parent's subordinates; the parent itself is
            // removed separately below.
            new UnidGestora().Excluir(lista);
            Assert.Empty(UnidGestora.Consultar(null, subordinadas).Rows);

            unidade.Excluir();
            Assert.False(UnidGestora.Existe(chave));
        }

        [Fact]
        public void UnidGestoraComAcessoDadosCompartilhadoAlteraDuasVezesEExclui()
        {
            string cnpj = BancoDeTeste.NovoCnpj();
            Hashtable chave = new Hashtable { { "nu_cnpj", cnpj } };
            // One clsAcessoDados serves the insert and both updates. The name read back must be
            // the one from the last update.
            UnidGestora unidade = new UnidGestora { NuCnpj = cnpj, NmUnidgestora = "Câmara", AcessoDados = new clsAcessoDados() };

            unidade.Inserir();
            unidade.NmUnidgestora = "Câmara Municipal";
            unidade.Atualizar();
            unidade.NmUnidgestora = "Câmara Municipal de Teste";
            unidade.Atualizar();
            Assert.Equal("Câmara Municipal de Teste", UnidGestora.Consultar(null, chave).Rows[0]["nm_unidgestora"]);

            unidade.Excluir();
            Assert.False(UnidGestora.Existe(chave));
        }
    }
}
