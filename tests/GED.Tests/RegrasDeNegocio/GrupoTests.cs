/*
 * Exercises Grupo's persistence against the test database, each test under its own CNPJ. Inserir
 * writes a group, its attributes and one "Inclusao" log row. Salvar applies new, rename and delete
 * rows from a group table, and SalvarAtributo stores list options under their parent attribute.
 * Atualizar applies the differences between an edited attribute table and the one getAtributo last
 * read, even when another group is read and updated in between. The helpers build attribute input
 * and read stored names back in sq_atributo order.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using _ixvivex.Dados;
using _ixvivex.GEDBusinessRules;
using Xunit;

namespace GED.Tests.RegrasDeNegocio
{
    public class GrupoTests
    {
        /// <summary>
        /// Builds the attribute table Inserir takes: one row per name, with no parent, only the
        /// first name marked mandatory and none marked for listing. For example, ("Número", "Ano")
        /// makes Número mandatory and Ano optional.
        /// </summary>
        private static DataTable TabelaAtributos(params string[] nomes)
        {
            DataTable tabela = new DataTable("atributo");
            tabela.Columns.Add("sq_atributopai", typeof(int));
            tabela.Columns.Add("nm_atributo", typeof(string));
            tabela.Columns.Add("fl_obrigatorio", typeof(bool));
            tabela.Columns.Add("fl_listagem", typeof(bool));

            foreach (string nome in nomes)
            {
                tabela.Rows.Add(DBNull.Value, nome, nome == nomes[0], false);
            }

            return tabela;
        }

        private static string[] NomesDosAtributos(string nuCnpj)
        {
            // A new Grupo carrying only the CNPJ reads every attribute of that CNPJ, across all of
            // its groups; ordering by sq_atributo makes the compared order the order of storage.
            return new Grupo { NuCnpj = nuCnpj }.getAllAtributo().Rows.Cast<DataRow>()
                .OrderBy(r => Convert.ToInt32(r["sq_atributo"]))
                .Select(r => r["nm_atributo"].ToString())
                .ToArray();
        }

        [Fact]
        public void InserirGravaGrupoAtributosELog()
        {
            string cnpj = BancoDeTeste.NovoCnpj();
            Grupo grupo = new Grupo { NuCnpj = cnpj, NmGrupo = "Contratos", Atributo = TabelaAtributos("Número", "Ano") };

            grupo.Inserir();

            Assert.True(grupo.IdGrupo > 0);
            // Existe matches on column-name keys, here both the CNPJ and the id assigned by
            // Inserir.
            Assert.True(Grupo.Existe(new Hashtable { { "nu_cnpj", cnpj }, { "id_grupo", grupo.IdGrupo } }));
            Assert.Equal(new[] { "Número", "Ano" }, NomesDosAtributos(cnpj));

            DataRow numero = new Grupo { NuCnpj = cnpj }.getAllAtributo().Select("nm_atributo = 'Número'")[0];
            Assert.Equal(grupo.IdGrupo, Convert.ToInt32(numero["id_grupo"]));
            Assert.True(Convert.ToBoolean(numero["fl_obrigatorio"]));

            // The LIKE on "NuCnpj=<cnpj>" counts only this test's rows; with two attributes
            // inserted, exactly one log row is expected.
            object logs = BancoDeTeste.Escalar("SELECT count(*) FROM log WHERE ds_evento = @ds_evento AND ds_chave LIKE @ds_chave",
                                               "@ds_evento", "Inclusao", "@ds_chave", "%NuCnpj=" + cnpj + "%");
            Assert.Equal(1, Convert.ToInt32(logs));
        }

        [Fact]
        public void SalvarGruposESalvarAtributosComSubatributos()
        {
            string cnpj = BancoDeTeste.NovoCnpj();
            Grupo grupo = new Grupo { NuCnpj = cnpj };
            Hashtable chave = new Hashtable { { "nu_cnpj", cnpj } };

            DataTable dtGrupo = new DataTable();
            dtGrupo.Columns.Add("id_grupo", typeof(int));
            dtGrupo.Columns.Add("nm_grupo", typeof(string));
            dtGrupo.Columns.Add("fl_excluir", typeof(bool));
            // A null id_grupo marks a new group; the ids Salvar assigns are read back by name
            // below.
            dtGrupo.Rows.Add(DBNull.Value, "Licitações", false);
            dtGrupo.Rows.Add(DBNull.Value, "Convênios", false);
            grupo.Salvar(dtGrupo);

            DataTable grupos = Grupo.Consultar(null, chave);
            Assert.Equal(2, grupos.Rows.Count);
            int idLicitacoes = Convert.ToInt32(grupos.Select("nm_grupo = 'Licitações'")[0]["id_grupo"]);
            int idConvenios = Convert.ToInt32(grupos.Select("nm_grupo = 'Convênios'")[0]["id_grupo"]);

            // Renomeia um e exclui o outro.
            dtGrupo.Rows.Clear();
            // An existing id with fl_excluir false renames the group; fl_excluir true deletes it,
            // leaving one group.
            dtGrupo.Rows.Add(idLicitacoes, "Licitações 2024", false);
            dtGrupo.Rows.Add(idConvenios, "Convênios", true);
            grupo.Salvar(dtGrupo);

            grupos = Grupo.Consultar(null, chave);
            Assert.Single(grupos.Rows);
            Assert.Equal("Licitações 2024", grupos.Rows[0]["nm_grupo"]);

            // Um atributo de lista com duas opções (subatributos).
            DataTable dtAtributo = new DataTable();
            dtAtributo.Columns.Add("id_grupo", typeof(int));
            dtAtributo.Columns.Add("id_atributo", typeof(int));
            dtAtributo.Columns.Add("sq_atributo", typeof(int));
            dtAtributo.Columns.Add("nm_atributo", typeof(string));
            dtAtributo.Columns.Add("fl_excluir", typeof(bool));
            // sq_atributo is left null for the save to assign; id_atributo 1 is the key that the
            // option rows point at through id_atributoPai.
            dtAtributo.Rows.Add(idLicitacoes, 1, DBNull.Value, "Modalidade", false);

            DataTable dtSubAtributo = new DataTable();
            dtSubAtributo.Columns.Add("id_grupo", typeof(int));
            dtSubAtributo.Columns.Add("id_atributoPai", typeof(int));
            dtSubAtributo.Columns.Add("sq_atributo", typeof(int));
            dtSubAtributo.Columns.Add("nm_atributo", typeof(string));
            dtSubAtributo.Columns.Add("fl_excluir", typeof(bool));
            dtSubAtributo.Rows.Add(idLicitacoes, 1, DBNull.Value, "Pregão", false);
            dtSubAtributo.Rows.Add(idLicitacoes, 1, DBNull.Value, "Concorrência", false);

            grupo.SalvarAtributo(dtAtributo, dtSubAtributo);

            DataTable atributos = grupo.getAllAtributo();
            // One parent and two options give three rows. The parent has no sq_atributopai, and
            // each option's sq_atributopai equals the parent's assigned sq_atributo.
            Assert.Equal(3, atributos.Rows.Count);
            DataRow modalidade = atributos.Select("nm_atributo = 'Modalidade'")[0];
            Assert.Equal(DBNull.Value, modalidade["sq_atributopai"]);
            // Sorted by name so the check does not depend on the order in which the options were
            // stored.
            DataRow[] opcoes = atributos.Select("sq_atributopai = " + modalidade["sq_atributo"], "nm_atributo");
            Assert.Equal(new[] { "Concorrência", "Pregão" }, opcoes.Select(r => r["nm_atributo"].ToString()).ToArray());
        }

        [Fact]
        public void AtualizarAplicaAsDiferencasEmRelacaoAoCache()
        {
            string cnpj = BancoDeTeste.NovoCnpj();
            Grupo grupo = new Grupo { NuCnpj = cnpj, NmGrupo = "Processos", Atributo = TabelaAtributos("A", "B", "C") };
            grupo.Inserir();

            // This read is the reference Atualizar compares against. The edits below are a rename
            // of B, the removal of C and a new row D without sq_atributo.
            DataTable atributos = grupo.getAtributo();
            atributos.Select("nm_atributo = 'B'")[0]["nm_atributo"] = "B2";
            atributos.Rows.Remove(atributos.Select("nm_atributo = 'C'")[0]);
            DataRow novo = atributos.NewRow();
            novo["nu_cnpj"] = cnpj;
            novo["id_grupo"] = grupo.IdGrupo;
            novo["nm_atributo"] = "D";
            novo["fl_obrigatorio"] = false;
            novo["fl_listagem"] = true;
            atributos.Rows.Add(novo);

            grupo.NmGrupo = "Processos 2024";
            grupo.Atributo = atributos;
            grupo.Atualizar();

            // The differences were applied: B renamed, C removed, D added. The group name changed
            // too.
            Assert.Equal(new[] { "A", "B2", "D" }, NomesDosAtributos(cnpj));
            Assert.Equal("Processos 2024", Grupo.Consultar(null, new Hashtable { { "nu_cnpj", cnpj } }).Rows[0]["nm_grupo"]);

            // Outro grupo, gravado e alterado pelo mesmo acesso a dados, com os atributos deste
            // lidos depois dos dele: os deste ficam.
            Grupo outro = new Grupo { NuCnpj = cnpj, NmGrupo = "Outros", AcessoDados = new clsAcessoDados() };
            outro.Inserir();
            // The other group's attributes are read through a new Grupo carrying only its CNPJ and
            // id.
            DataTable atributosDoOutro = new Grupo { NuCnpj = cnpj, IdGrupo = outro.IdGrupo }.getAtributo();
            // This group's attributes are read after the other's. The assertions below require
            // outro's update to change only its own attributes, so A, B2 and D must remain next to
            // the new E.
            grupo.getAtributo();
            // The values fill the columns by position, in the column order of the table that
            // getAtributo returned.
            atributosDoOutro.Rows.Add(cnpj, outro.IdGrupo, DBNull.Value, DBNull.Value, "E", false, false);
            outro.NmGrupo = "Outros 2024";
            outro.Atributo = atributosDoOutro;
            outro.Atualizar();

            Assert.Equal(new[] { "A", "B2", "D", "E" }, NomesDosAtributos(cnpj));
            Assert.Equal("Outros 2024", Grupo.Consultar(null, new Hashtable { { "nu_cnpj", cnpj }, { "id_grupo", outro.IdGrupo } }).Rows[0]["nm_grupo"]);
        }
    }
}
