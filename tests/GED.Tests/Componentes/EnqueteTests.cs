/*
 * Answers the satisfaction survey through its form against the database and checks what was
 * stored. The test makes its own survey the only active one, with two questions, answers each with
 * a grade and a remark, then reads the grades and the remark back. It finally checks that the
 * survey is not offered again to the same user.
 */
using System;
using System.Data;
using System.Windows.Forms;
using _ixvivex.Tauro.Components;
using GED.Tests.RegrasDeNegocio;
using Xunit;

namespace GED.Tests.Componentes
{
    /// <summary>
    /// A pesquisa de satisfação respondida pela tela, com as perguntas e as respostas no banco.
    /// </summary>
    public class EnqueteTests
    {
        /// <summary>
        /// Clicks the named button anywhere in the form, then pumps pending messages so the form
        /// has redrawn and changed step before the next check.
        /// </summary>
        private static void Clicar(Form form, string botao)
        {
            ((Button)form.Controls.Find(botao, true)[0]).PerformClick();
            Application.DoEvents();
        }

        [Fact]
        public void PesquisaRespondidaEGravadaUmaVez()
        {
            // The first 11 digits of a fresh CNPJ serve as a CPF that no earlier run has used.
            string cpf = BancoDeTeste.NovoCnpj().Substring(0, 11);
            // Só a pesquisa deste teste fica ativa.
            BancoDeTeste.Executar("UPDATE enquete SET fl_ativa = false");
            BancoDeTeste.Executar("INSERT INTO enquete (ds_enquete) VALUES (@ds)", "@ds", "Satisfação " + cpf);
            // The highest key is the survey just inserted, and the question rows and later queries
            // use it.
            int enquete = Convert.ToInt32(BancoDeTeste.Escalar("SELECT max(sq_enquete) FROM enquete"));
            // Both question rows are inserted in one statement, numbered 1 and 2, and the form is
            // expected to ask them in that order.
            BancoDeTeste.Executar("INSERT INTO enquete_pergunta VALUES (@e, 1, 'O GED atende?'), (@e, 2, 'O suporte atende?')", "@e", enquete);

            using (Enquete enqueteForm = new Enquete(cpf, "Fulano"))
            {
                // Exists is true here because the CPF has not yet answered the only active survey.
                Assert.True(enqueteForm.Exists);
                enqueteForm.Show();
                Application.DoEvents();

                Clicar(enqueteForm, "btnIniciarPesquisa");
                Assert.Equal("O GED atende?", enqueteForm.Controls.Find("lblPergunta", true)[0].Text);
                Clicar(enqueteForm, "btnNota_4");
                Clicar(enqueteForm, "btnAvancar");

                // A próxima pergunta só avança depois de uma nota.
                Assert.Equal("O suporte atende?", enqueteForm.Controls.Find("lblPergunta", true)[0].Text);
                // After advancing, the advance button stays hidden until a grade is picked for the
                // new question.
                Assert.False(enqueteForm.Controls.Find("btnAvancar", true)[0].Visible);
                Clicar(enqueteForm, "btnNota_2");
                Clicar(enqueteForm, "btnAvancar");

                enqueteForm.Controls.Find("txtObservacao", true)[0].Text = "Bom";
                Clicar(enqueteForm, "btnAvancar2");
                Clicar(enqueteForm, "btnFinalizar");
                // Finishing closes or hides the form, depending on how it was shown.
                Assert.True(enqueteForm.IsDisposed || !enqueteForm.Visible);
            }

            DataTable notas = BancoDeTeste.Tabela("SELECT sq_pergunta, nu_nota FROM enquete_nota WHERE sq_enquete = @e AND nu_cpfusuario = @c ORDER BY sq_pergunta", "@e", enquete, "@c", cpf);
            // Each question gets one grade row, so two answers give exactly two rows, in the order
            // 4 then 2.
            Assert.Equal(2, notas.Rows.Count);
            Assert.Equal(4, Convert.ToInt32(notas.Rows[0]["nu_nota"]));
            Assert.Equal(2, Convert.ToInt32(notas.Rows[1]["nu_nota"]));
            Assert.Equal("Bom", BancoDeTeste.Escalar("SELECT ds_observacao FROM enquete_resposta WHERE sq_enquete = @e AND nu_cpfusuario = @c", "@e", enquete, "@c", cpf));

            // Respondida, a pesquisa não volta para o mesmo usuário.
            using (Enquete denovo = new Enquete(cpf, "Fulano"))
            {
                Assert.False(denovo.Exists);
            }
        }
    }
}
