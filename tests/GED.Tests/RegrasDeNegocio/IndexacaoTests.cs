/*
 * Creates a group with a free-text attribute and a list attribute that has two options. One
 * document, keyed by CNPJ and grid id, is then indexed and read back in two ways: as a DataTable,
 * and through a callback that runs once per row and then once more with finishReader true. A
 * second Salvar with a single entry must replace the earlier indexing, not add to it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using _ixvivex.GEDBusinessRules;
using Xunit;

namespace GED.Tests.RegrasDeNegocio
{
    public class IndexacaoTests
    {
        [Fact]
        public void SalvarEObterIndexacaoDeUmDocumento()
        {
            string cnpj = BancoDeTeste.NovoCnpj();
            // A fixed id is enough, because the CNPJ is new for every run.
            const int idDocGrid = 4711;

            // Grupo com um atributo livre (Número) e um de lista (Tipo: Ofício, Memorando).
            Grupo grupo = new Grupo { NuCnpj = cnpj, NmGrupo = "Correspondência" };
            grupo.Inserir();

            DataTable dtAtributo = new DataTable();
            dtAtributo.Columns.Add("id_grupo", typeof(int));
            dtAtributo.Columns.Add("id_atributo", typeof(int));
            dtAtributo.Columns.Add("sq_atributo", typeof(int));
            dtAtributo.Columns.Add("nm_atributo", typeof(string));
            dtAtributo.Columns.Add("fl_excluir", typeof(bool));
            // id_atributo 1 and 2 are local keys, and the option rows refer to Tipo through
            // id_atributoPai 2.
            dtAtributo.Rows.Add(grupo.IdGrupo, 1, DBNull.Value, "Número", false);
            dtAtributo.Rows.Add(grupo.IdGrupo, 2, DBNull.Value, "Tipo", false);
            DataTable dtSubAtributo = new DataTable();
            dtSubAtributo.Columns.Add("id_grupo", typeof(int));
            dtSubAtributo.Columns.Add("id_atributoPai", typeof(int));
            dtSubAtributo.Columns.Add("sq_atributo", typeof(int));
            dtSubAtributo.Columns.Add("nm_atributo", typeof(string));
            dtSubAtributo.Columns.Add("fl_excluir", typeof(bool));
            dtSubAtributo.Rows.Add(grupo.IdGrupo, 2, DBNull.Value, "Ofício", false);
            dtSubAtributo.Rows.Add(grupo.IdGrupo, 2, DBNull.Value, "Memorando", false);
            grupo.SalvarAtributo(dtAtributo, dtSubAtributo);

            // The sq_atributo values are assigned on save, so they are looked up by name to build
            // the index entries.
            DataTable atributos = grupo.getAllAtributo();
            int sqNumero = Convert.ToInt32(atributos.Select("nm_atributo = 'Número'")[0]["sq_atributo"]);
            int sqTipo = Convert.ToInt32(atributos.Select("nm_atributo = 'Tipo'")[0]["sq_atributo"]);
            int sqMemorando = Convert.ToInt32(atributos.Select("nm_atributo = 'Memorando'")[0]["sq_atributo"]);

            Indexacao documento = new Indexacao { NuCnpj = cnpj, IdDocgrid = idDocGrid };
            // The free attribute carries its text in DsValor. The list attribute carries no text,
            // only the chosen option's sequence in SqAtributofilho.
            documento.Salvar(new List<Indexacao>
            {
                new Indexacao { NuCnpj = cnpj, IdDocgrid = idDocGrid, IdGrupo = grupo.IdGrupo, SqAtributo = sqNumero, DsValor = "123/2024" },
                new Indexacao { NuCnpj = cnpj, IdDocgrid = idDocGrid, IdGrupo = grupo.IdGrupo, SqAtributo = sqTipo, SqAtributofilho = sqMemorando }
            });

            // Forma síncrona.
            DataTable indexacao = documento.getIndexacao();
            Assert.Equal(2, indexacao.Rows.Count);
            DataRow numero = indexacao.Select("sq_atributo = " + sqNumero)[0];
            Assert.Equal("123/2024", numero["ds_valor"]);
            Assert.Equal(grupo.IdGrupo, Convert.ToInt32(numero["id_grupo"]));
            DataRow tipo = indexacao.Select("sq_atributo = " + sqTipo)[0];
            // The list entry comes back with the chosen option's name in nm_atributoFilho.
            Assert.Equal("Memorando", tipo["nm_atributoFilho"]);
            Assert.Equal(sqMemorando, Convert.ToInt32(tipo["sq_atributoFilho"]));

            // Forma assíncrona: uma chamada por linha e, ao final, uma com finishReader true.
            List<string> linhas = new List<string>();
            int finais = 0;
            ManualResetEvent terminou = new ManualResetEvent(false);
            // The test waits on the event for up to 30 seconds instead of assuming the callbacks
            // have already run when getIndexacao returns.
            documento.getIndexacao((reader, finishReader) =>
            {
                if (!finishReader)
                {
                    // Null columns concatenate as empty text. With sqNumero 12 and sqTipo 13, the
                    // lines are "12:123/2024:" and "13::Memorando".
                    linhas.Add(reader["sq_atributo"] + ":" + reader["ds_valor"] + ":" + reader["nm_atributoFilho"]);
                }
                else
                {
                    finais++;
                    terminou.Set();
                }
            });
            Assert.True(terminou.WaitOne(TimeSpan.FromSeconds(30)));
            // The end must be signalled exactly once.
            Assert.Equal(1, finais);
            // Both sides are sorted, so the order of the reader's rows does not matter.
            Assert.Equal(new[] { sqNumero + ":123/2024:", sqTipo + "::Memorando" }.OrderBy(s => s), linhas.OrderBy(s => s));

            // Salvar de novo substitui a indexação do documento.
            documento.Salvar(new List<Indexacao>
            {
                new Indexacao { NuCnpj = cnpj, IdDocgrid = idDocGrid, IdGrupo = grupo.IdGrupo, SqAtributo = sqNumero, DsValor = "999/2025" }
            });
            // After the second Salvar, only the new entry remains, with its new value.
            indexacao = documento.getIndexacao();
            Assert.Single(indexacao.Rows);
            Assert.Equal("999/2025", indexacao.Rows[0]["ds_valor"]);
        }
    }
}
