/*
 * Runs a modal satisfaction survey for one user on a TabControl whose pages change only from code:
 * welcome, questions, observation and thanks. The caller is expected to read Exists before showing
 * the form, because Exists runs the query that fills Perguntas and the question page indexes that
 * list. Each rating click stores a score on the current Pergunta. Avançar moves indicePergunta
 * forward, and after the last question the observation page follows. Finalizar calls Salvar, which
 * writes the observation and every score in one transaction, then sets finish so that FormClosing
 * lets the form close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace _ixvivex.Tauro.Components
{
    public class Enquete : DevComponents.DotNetBar.Office2007Form
    {
        private string nuCpfUsuario;

        /// <summary>
        /// Filled in reader row order by Exists. The rating handler sets NuNota on its items, and
        /// Salvar walks the whole list.
        /// </summary>
        private List<Pergunta> Perguntas = new List<Pergunta>();
        /// <summary>
        /// Defaults to 0, and only btnAvancar_Click increments it. It stays within 0 to
        /// Perguntas.Count - 1 while questions are shown.
        /// </summary>
        private int indicePergunta;

        /// <summary>
        /// Read by Enquete_FormClosing, which cancels any close while this is false.
        /// </summary>
        private bool finish = false;

        /// <summary>
        /// nmUsuario is only displayed. It replaces the designer's placeholder text in lblUsuario.
        /// </summary>
        public Enquete(string nuCpfUsuario, string nmUsuario)
        {
            // Must run first, because it creates lblUsuario, which the next lines assign.
            InitializeComponent();

            this.nuCpfUsuario = nuCpfUsuario;
            this.lblUsuario.Text = nmUsuario;
        }

        /// <summary>
        /// Pergunta se existe pesquisa :)
        /// </summary>
        public bool Exists
        {
            // Each read runs the query again and appends the rows to Perguntas without clearing it
            // first. It returns true only when at least one row came back, and it returns false on
            // any exception. The later steps index Perguntas[0] and the current question, so they
            // rely on this having returned true.
            get 
            {
                SqlDataReader rsxPesquisa = null;
                try
                {
                    _ixvivex.Dados.clsAcessoDados acd = new _ixvivex.Dados.clsAcessoDados();
                    acd._ixvivexAddParametro("@nu_cpfUsuario", nuCpfUsuario);
                    // The parameter has to be added on acd before this call, so the procedure
                    // receives the CPF.
                    rsxPesquisa = acd._ixvivexGetDataReader("[alriRia_Componentes].dbo.pd_Enquete_ObterPerguntas");

                    // With no rows, nothing is appended and the property reports false.
                    if (rsxPesquisa.HasRows)
                    {
                        while (rsxPesquisa.Read())
                        {
                            // A DBNull or non-numeric value throws here and lands in the catch,
                            // but rows read before it remain in Perguntas.
                            int sq_enquete = System.Convert.ToInt32(rsxPesquisa["sq_enquete"]);
                            int sq_pergunta = System.Convert.ToInt32(rsxPesquisa["sq_pergunta"]);
                            string ds_pergunta = rsxPesquisa["ds_pergunta"].ToString();

                            Perguntas.Add(new Pergunta { SqEnquete = sq_enquete, SqPergunta = sq_pergunta, DsPergunta = ds_pergunta });
                        }

                        return true;
                    }
                    
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
                finally
                {
                    // Runs after every return or exception. The IsClosed check avoids closing a
                    // reader that is already closed.
                    if (rsxPesquisa != null && !rsxPesquisa.IsClosed)
                    {
                        rsxPesquisa.Close();
                    }
                }
            }
        }

        private void Enquete_Shown(object sender, EventArgs e)
        {
        }

        private void btnIniciarPesquisar_Click(object sender, EventArgs e)
        {
            // The index starts at 0, so the first question is shown when the survey starts.
            this.lblPergunta.Text = Perguntas[this.indicePergunta].DsPergunta;
            // Done from code because the tab headers are hidden, so this button is the only way
            // off the welcome page.
            tabEnquete.SelectedTab = tabPergunta;
        }

        /// <summary>
        /// Nota
        /// </summary>
        private void btnNota_1_Click(object sender, EventArgs e)
        {
            // Clearing all five buttons first leaves only the clicked one checked, like a radio
            // group.
            resetButtons();
            (sender as DevComponents.DotNetBar.ButtonX).Checked = true;
            (sender as DevComponents.DotNetBar.ButtonX).Symbol = "\uF00C";
            (sender as DevComponents.DotNetBar.ButtonX).TextColor = System.Drawing.Color.Black;

            // All five rating buttons share this handler. The rating comes from the digit after
            // the underscore in the button's name, so "btnNota_4" gives 4. Renaming a button
            // changes or breaks the rating it records.
            int nota = System.Convert.ToInt32((sender as DevComponents.DotNetBar.ButtonX).Name.Split(new char[] { '_' })[1]);
            // A later click on another button overwrites the score, so the last click wins. For
            // example, clicking btnNota_2 and then btnNota_5 leaves NuNota at 5.
            Perguntas[this.indicePergunta].NuNota = nota;

            // Avançar stays hidden until a rating is chosen, so a question cannot be skipped
            // without a rating.
            this.btnAvancar.Visible = true;
        }

        /// <summary>
        /// Limpa botoes
        /// </summary>
        private void resetButtons()
        {
            // Find searches child controls because its second argument is true. That is needed
            // because the buttons sit inside tabPergunta, not directly on the form.
            for (int i = 1; i <= 5; i++)
            {
                // Indexing [0] throws if a button named "btnNota_1" to "btnNota_5" is missing from
                // the form.
                DevComponents.DotNetBar.ButtonX btnNota = base.Controls.Find("btnNota_" + i, true)[0] as DevComponents.DotNetBar.ButtonX;
                btnNota.Checked = false;
                btnNota.TextColor = System.Drawing.Color.DimGray;
                // Restores the same unchecked symbol and colour the designer gives each button,
                // undoing what the rating handler set.
                btnNota.Symbol = "\uF096";
            }
        }

        /// <summary>
        /// Avancar...
        /// </summary>
        private void btnAvancar_Click(object sender, EventArgs e)
        {
            // After the last question, the flow moves to the comment page instead of advancing the
            // index.
            if (this.indicePergunta < Perguntas.Count - 1)
            {
                resetButtons();
                // With three questions, Count - 1 is 2. Clicks move the index 0 to 1, then 1 to 2,
                // and the click at 2 goes to the observation page.
                this.indicePergunta++;
                this.lblPergunta.Text = Perguntas[this.indicePergunta].DsPergunta;
                // The button is hidden again so that the next question also needs a rating.
                this.btnAvancar.Visible = false;
            }
            else
            {
                tabEnquete.SelectedTab = tabObservacao;
                // Focus lets the user type at once without clicking the box.
                this.txtObservacao.Focus();
            }
        }

        /// <summary>
        /// Bloqueia a troca de aba pelo teclado e trata o atalho de saida
        /// </summary>
        private void tabEnquete_KeyDown(object sender, KeyEventArgs e)
        {
            // The tab headers sit off-screen because the TabControl is placed at -22. Swallowing
            // these key combinations stops the user from switching pages with the keyboard, so
            // they have to use the buttons.
            if ((e.KeyData == (Keys.Control | Keys.Tab)) ||
                (e.KeyData == (Keys.Control | Keys.PageDown)))
            {
                // SuppressKeyPress keeps the TabControl from acting on the key, so the page does
                // not change.
                e.SuppressKeyPress = true;
            }
            else if ((e.KeyData == (Keys.Control | Keys.Shift | Keys.F)))
            {
                // This shortcut closes the form without calling Salvar, so nothing is stored.
                this.finish = true;
                // finish must be set before Close, or Enquete_FormClosing would cancel it.
                this.Close();
            }
        }

        /// <summary>
        /// finalizar...
        /// </summary>
        private void btnFinalizar_Click(object sender, EventArgs e)
        {
            try
            {
                // The wait cursor is set before the database work, and the finally block always
                // restores it.
                Cursor.Current = Cursors.WaitCursor;
                Salvar();
            }
            catch (Exception ex)
            {
                Funcoes.TratarExcecao(ex);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

            // This runs even when Salvar threw. The exception was passed to Funcoes.TratarExcecao,
            // and the form still closes afterwards.
            this.finish = true;
            this.Close();
        }

        /// <summary>
        /// Salvar
        /// </summary>
        private void Salvar()
        {
            // Uses the named connection from the Conexao enum, unlike Exists, which uses the
            // parameterless constructor.
            _ixvivex.Dados.clsAcessoDados acd = new _ixvivex.Dados.clsAcessoDados(_ixvivex.Dados.clsAcessoDados.Conexao.IMP3STN_Componentes);
            try
            {
                // The observation and every rating are written in one transaction, so a failure
                // part way through should leave none of them stored.
                acd.IniciarTransacao();

                // The observation is saved under the survey of the first question. This assumes
                // all loaded questions belong to the same survey.
                acd._ixvivexAddParametro("@sq_enquete", Perguntas[0].SqEnquete);
                acd._ixvivexAddParametro("@nu_cpfUsuario", this.nuCpfUsuario);
                // Sent as typed, even when empty. The designer caps its length at 1024 characters.
                acd._ixvivexAddParametro("@ds_observacao", this.txtObservacao.Text);

                acd._ixvivexExecProcedure("[alriRia_Componentes].dbo.pd_Enquete_SalvarObservacao");

                foreach (var item in Perguntas)
                {
                    // Parameters are cleared so each call carries only this question's values. The
                    // observation parameters are dropped here on the first pass.
                    acd.Parametros.Clear();
                    acd._ixvivexAddParametro("@sq_enquete", item.SqEnquete);
                    acd._ixvivexAddParametro("@sq_pergunta", item.SqPergunta);
                    acd._ixvivexAddParametro("@nu_cpfUsuario", this.nuCpfUsuario);
                    // In the button flow every question has a score by now, because Avançar only
                    // appears after a rating is chosen.
                    acd._ixvivexAddParametro("@nu_nota", item.NuNota);
                    acd._ixvivexExecProcedure("[alriRia_Componentes].dbo.pd_Enquete_SalvarNota");
                }

                // Reached only if the observation call and every score call returned without
                // throwing.
                acd.FinalizarTransacao();
            }
            catch (Exception ex)
            {
                // Only the message is carried forward. The original exception type and stack trace
                // are lost.
                throw new Exception(ex.Message);
            }
            finally
            {
                // The connection is closed whether the commit succeeded or not.
                acd.FecharConexao();
            }
        }

        private void Enquete_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The form closes only after finish is set, which happens on Finalizar or the exit
            // shortcut. Any other close attempt is cancelled with a message.
            if (!finish)
            {
                MessageBox.Show("Esta pesquisa é muito importante para nós! Garantimos que vai ser rápido.", "Pesquisa", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Cancelling keeps the form open, which includes the title-bar close button.
                e.Cancel = true;
            }
        }

        private void btnAvancar2_Click(object sender, EventArgs e)
        {
            // Only changes the page. Nothing is saved until Finalizar.
            tabEnquete.SelectedTab = tabFim;
        }

        /// <summary>
        /// InitializeComponent never assigns this, so it stays null and Dispose skips it.
        /// </summary>
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the four pages in display order: welcome, question, observation, thanks. It moves
        /// the TabControl to (-4, -22) so the headers are off-screen, wires all five rating buttons
        /// to btnNota_1_Click, and starts btnAvancar hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabEnquete = new System.Windows.Forms.TabControl();
            this.tabBemVindo = new System.Windows.Forms.TabPage();
            this.btnIniciarPesquisa = new DevComponents.DotNetBar.ButtonX();
            this.labelX3 = new DevComponents.DotNetBar.LabelX();
            this.lblUsuario = new DevComponents.DotNetBar.LabelX();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.tabPergunta = new System.Windows.Forms.TabPage();
            this.btnAvancar = new DevComponents.DotNetBar.ButtonX();
            this.btnNota_5 = new DevComponents.DotNetBar.ButtonX();
            this.btnNota_4 = new DevComponents.DotNetBar.ButtonX();
            this.btnNota_3 = new DevComponents.DotNetBar.ButtonX();
            this.btnNota_2 = new DevComponents.DotNetBar.ButtonX();
            this.btnNota_1 = new DevComponents.DotNetBar.ButtonX();
            this.lblPergunta = new DevComponents.DotNetBar.LabelX();
            this.tabFim = new System.Windows.Forms.TabPage();
            this.btnFinalizar = new DevComponents.DotNetBar.ButtonX();
            this.labelX7 = new DevComponents.DotNetBar.LabelX();
            this.labelX6 = new DevComponents.DotNetBar.LabelX();
            this.labelX4 = new DevComponents.DotNetBar.LabelX();
            this.labelX5 = new DevComponents.DotNetBar.LabelX();
            this.bgwPergunta = new System.ComponentModel.BackgroundWorker();
            this.tabObservacao = new System.Windows.Forms.TabPage();
            this.labelX8 = new DevComponents.DotNetBar.LabelX();
            this.txtObservacao = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX9 = new DevComponents.DotNetBar.LabelX();
            this.btnAvancar2 = new DevComponents.DotNetBar.ButtonX();
            this.tabEnquete.SuspendLayout();
            this.tabBemVindo.SuspendLayout();
            this.tabPergunta.SuspendLayout();
            this.tabFim.SuspendLayout();
            this.tabObservacao.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabEnquete
            // 
            this.tabEnquete.Controls.Add(this.tabBemVindo);
            this.tabEnquete.Controls.Add(this.tabPergunta);
            this.tabEnquete.Controls.Add(this.tabObservacao);
            this.tabEnquete.Controls.Add(this.tabFim);
            this.tabEnquete.Location = new System.Drawing.Point(-4, -22);
            this.tabEnquete.Name = "tabEnquete";
            this.tabEnquete.SelectedIndex = 0;
            this.tabEnquete.Size = new System.Drawing.Size(608, 426);
            this.tabEnquete.TabIndex = 0;
            this.tabEnquete.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tabEnquete_KeyDown);
            // 
            // tabBemVindo
            // 
            this.tabBemVindo.BackgroundImage = global::_ixvivex.Tauro.Properties.Resources.bgEnquete;
            this.tabBemVindo.Controls.Add(this.btnIniciarPesquisa);
            this.tabBemVindo.Controls.Add(this.labelX3);
            this.tabBemVindo.Controls.Add(this.lblUsuario);
            this.tabBemVindo.Controls.Add(this.labelX2);
            this.tabBemVindo.Controls.Add(this.labelX1);
            this.tabBemVindo.Location = new System.Drawing.Point(4, 22);
            this.tabBemVindo.Margin = new System.Windows.Forms.Padding(0);
            this.tabBemVindo.Name = "tabBemVindo";
            this.tabBemVindo.Size = new System.Drawing.Size(600, 400);
            this.tabBemVindo.TabIndex = 0;
            this.tabBemVindo.Text = "tabPage1";
            this.tabBemVindo.UseVisualStyleBackColor = true;
            // 
            // btnIniciarPesquisa
            // 
            this.btnIniciarPesquisa.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnIniciarPesquisa.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.btnIniciarPesquisa.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnIniciarPesquisa.Location = new System.Drawing.Point(195, 224);
            this.btnIniciarPesquisa.Name = "btnIniciarPesquisa";
            this.btnIniciarPesquisa.Size = new System.Drawing.Size(157, 25);
            this.btnIniciarPesquisa.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.btnIniciarPesquisa.SymbolSize = 12F;
            this.btnIniciarPesquisa.TabIndex = 12;
            this.btnIniciarPesquisa.Text = "Responder a Pesquisa";
            this.btnIniciarPesquisa.TextColor = System.Drawing.Color.Black;
            this.btnIniciarPesquisa.Click += new System.EventHandler(this.btnIniciarPesquisar_Click);
            // 
            // labelX3
            // 
            this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX3.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX3.ForeColor = System.Drawing.Color.Gray;
            this.labelX3.Location = new System.Drawing.Point(195, 168);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new System.Drawing.Size(392, 81);
            this.labelX3.TabIndex = 3;
            this.labelX3.Text = "Obrigado por utilizar nossos serviços. Queremos saber de você como melhorar. Nossa pesquisa leva apenas alguns minutos e a sua opinião é muito importante para nós.";
            this.labelX3.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.labelX3.WordWrap = true;
            // 
            // lblUsuario
            // 
            this.lblUsuario.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblUsuario.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUsuario.ForeColor = System.Drawing.Color.Gray;
            this.lblUsuario.Location = new System.Drawing.Point(221, 135);
            this.lblUsuario.Name = "lblUsuario";
            this.lblUsuario.Size = new System.Drawing.Size(367, 23);
            this.lblUsuario.TabIndex = 2;
            this.lblUsuario.Text = "Fulano de Tal";
            // 
            // labelX2
            // 
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX2.ForeColor = System.Drawing.Color.Gray;
            this.labelX2.Location = new System.Drawing.Point(195, 135);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(29, 23);
            this.labelX2.TabIndex = 1;
            this.labelX2.Text = "Olá";
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX1.ForeColor = System.Drawing.Color.Black;
            this.labelX1.Location = new System.Drawing.Point(195, 89);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(265, 40);
            this.labelX1.TabIndex = 0;
            this.labelX1.Text = "Sua opinião importa.";
            // 
            // tabPergunta
            // 
            this.tabPergunta.BackgroundImage = global::_ixvivex.Tauro.Properties.Resources.bgEnquete;
            this.tabPergunta.Controls.Add(this.btnAvancar);
            this.tabPergunta.Controls.Add(this.btnNota_5);
            this.tabPergunta.Controls.Add(this.btnNota_4);
            this.tabPergunta.Controls.Add(this.btnNota_3);
            this.tabPergunta.Controls.Add(this.btnNota_2);
            this.tabPergunta.Controls.Add(this.btnNota_1);
            this.tabPergunta.Controls.Add(this.lblPergunta);
            this.tabPergunta.Location = new System.Drawing.Point(4, 22);
            this.tabPergunta.Name = "tabPergunta";
            this.tabPergunta.Size = new System.Drawing.Size(600, 400);
            this.tabPergunta.TabIndex = 1;
            this.tabPergunta.Text = "tabPage2";
            this.tabPergunta.UseVisualStyleBackColor = true;
            // 
            // btnAvancar
            // 
            this.btnAvancar.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAvancar.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.btnAvancar.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAvancar.Location = new System.Drawing.Point(476, 357);
            this.btnAvancar.Name = "btnAvancar";
            this.btnAvancar.Size = new System.Drawing.Size(114, 29);
            this.btnAvancar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.btnAvancar.Symbol = "\uF0A9";
            this.btnAvancar.TabIndex = 10;
            this.btnAvancar.Text = "Avançar";
            this.btnAvancar.TextColor = System.Drawing.Color.Black;
            this.btnAvancar.Visible = false;
            this.btnAvancar.Click += new System.EventHandler(this.btnAvancar_Click);
            // 
            // btnNota_5
            // 
            this.btnNota_5.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnNota_5.AutoCheckOnClick = true;
            this.btnNota_5.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnNota_5.FocusCuesEnabled = false;
            this.btnNota_5.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNota_5.Location = new System.Drawing.Point(207, 296);
            this.btnNota_5.Name = "btnNota_5";
            this.btnNota_5.Size = new System.Drawing.Size(381, 29);
            this.btnNota_5.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.btnNota_5.Symbol = "\uF096";
            this.btnNota_5.TabIndex = 9;
            this.btnNota_5.Text = "Excelente, não podia ser melhor.";
            this.btnNota_5.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnNota_5.TextColor = System.Drawing.Color.DimGray;
            this.btnNota_5.Click += new System.EventHandler(this.btnNota_1_Click);
            // 
            // btnNota_4
            // 
            this.btnNota_4.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnNota_4.AutoCheckOnClick = true;
            this.btnNota_4.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnNota_4.FocusCuesEnabled = false;
            this.btnNota_4.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNota_4.Location = new System.Drawing.Point(207, 261);
            this.btnNota_4.Name = "btnNota_4";
            this.btnNota_4.Size = new System.Drawing.Size(381, 29);
            this.btnNota_4.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.btnNota_4.Symbol = "\uF096";
            this.btnNota_4.TabIndex = 8;
            this.btnNota_4.Text = "Muito bom";
            this.btnNota_4.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnNota_4.TextColor = System.Drawing.Color.DimGray;
            this.btnNota_4.Click += new System.EventHandler(this.btnNota_1_Click);
            // 
            // btnNota_3
            // 
            this.btnNota_3.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnNota_3.AutoCheckOnClick = true;
            this.btnNota_3.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnNota_3.FocusCuesEnabled = false;
            this.btnNota_3.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNota_3.Location = new System.Drawing.Point(207, 226);
            this.btnNota_3.Name = "btnNota_3";
            this.btnNota_3.Size = new System.Drawing.Size(381, 29);
            this.btnNota_3.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.btnNota_3.Symbol = "\uF096";
            this.btnNota_3.TabIndex = 7;
            this.btnNota_3.Text = "Bom";
            this.btnNota_3.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnNota_3.TextColor = System.Drawing.Color.DimGray;
            this.btnNota_3.Click += new System.EventHandler(this.btnNota_1_Click);
            // 
            // btnNota_2
            // 
            this.btnNota_2.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnNota_2.AutoCheckOnClick = true;
            this.btnNota_2.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnNota_2.FocusCuesEnabled = false;
            this.btnNota_2.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNota_2.Location = new System.Drawing.Point(207, 191);
            this.btnNota_2.Name = "btnNota_2";
            this.btnNota_2.Size = new System.Drawing.Size(381, 29);
            this.btnNota_2.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.btnNota_2.Symbol = "\uF096";
            this.btnNota_2.TabIndex = 6;
            this.btnNota_2.Text = "Regular";
            this.btnNota_2.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnNota_2.TextColor = System.Drawing.Color.DimGray;
            this.btnNota_2.Click += new System.EventHandler(this.btnNota_1_Click);
            // 
            // btnNota_1
            // 
            this.btnNota_1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnNota_1.AutoCheckOnClick = true;
            this.btnNota_1.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnNota_1.FocusCuesEnabled = false;
            this.btnNota_1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNota_1.Location = new System.Drawing.Point(207, 156);
            this.btnNota_1.Name = "btnNota_1";
            this.btnNota_1.Size = new System.Drawing.Size(381, 29);
            this.btnNota_1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.btnNota_1.Symbol = "\uF096";
            this.btnNota_1.TabIndex = 5;
            this.btnNota_1.Text = "Péssimo";
            this.btnNota_1.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnNota_1.TextColor = System.Drawing.Color.DimGray;
            this.btnNota_1.Click += new System.EventHandler(this.btnNota_1_Click);
            // 
            // lblPergunta
            // 
            this.lblPergunta.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblPergunta.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPergunta.ForeColor = System.Drawing.Color.Black;
            this.lblPergunta.Location = new System.Drawing.Point(196, 89);
            this.lblPergunta.Name = "lblPergunta";
            this.lblPergunta.Size = new System.Drawing.Size(392, 58);
            this.lblPergunta.TabIndex = 4;
            this.lblPergunta.Text = "O ERP Contabilis atende as demandas legais de maneira satisfatória ?";
            this.lblPergunta.TextAlignment = System.Drawing.StringAlignment.Center;
            this.lblPergunta.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.lblPergunta.WordWrap = true;
            // 
            // tabFim
            // 
            this.tabFim.BackgroundImage = global::_ixvivex.Tauro.Properties.Resources.bgEnquete;
            this.tabFim.Controls.Add(this.btnFinalizar);
            this.tabFim.Controls.Add(this.labelX7);
            this.tabFim.Controls.Add(this.labelX6);
            this.tabFim.Controls.Add(this.labelX4);
            this.tabFim.Controls.Add(this.labelX5);
            this.tabFim.Location = new System.Drawing.Point(4, 22);
            this.tabFim.Name = "tabFim";
            this.tabFim.Size = new System.Drawing.Size(600, 400);
            this.tabFim.TabIndex = 2;
            this.tabFim.Text = "tabPage1";
            this.tabFim.UseVisualStyleBackColor = true;
            // 
            // btnFinalizar
            // 
            this.btnFinalizar.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnFinalizar.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.btnFinalizar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnFinalizar.Location = new System.Drawing.Point(195, 236);
            this.btnFinalizar.Name = "btnFinalizar";
            this.btnFinalizar.Size = new System.Drawing.Size(114, 25);
            this.btnFinalizar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.btnFinalizar.Symbol = "\uF00C";
            this.btnFinalizar.SymbolSize = 12F;
            this.btnFinalizar.TabIndex = 11;
            this.btnFinalizar.Text = "Finalizar";
            this.btnFinalizar.TextColor = System.Drawing.Color.Black;
            this.btnFinalizar.Click += new System.EventHandler(this.btnFinalizar_Click);
            // 
            // labelX7
            // 
            this.labelX7.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX7.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX7.ForeColor = System.Drawing.Color.Gray;
            this.labelX7.Location = new System.Drawing.Point(195, 203);
            this.labelX7.Name = "labelX7";
            this.labelX7.Size = new System.Drawing.Size(392, 27);
            this.labelX7.TabIndex = 7;
            this.labelX7.Text = "Obrigado por utilizar os nossos serviços.";
            this.labelX7.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.labelX7.WordWrap = true;
            // 
            // labelX6
            // 
            this.labelX6.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX6.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX6.ForeColor = System.Drawing.Color.Gray;
            this.labelX6.Location = new System.Drawing.Point(195, 170);
            this.labelX6.Name = "labelX6";
            this.labelX6.Size = new System.Drawing.Size(392, 27);
            this.labelX6.TabIndex = 6;
            this.labelX6.Text = "Sua opinião sobre a sua experiência é importante para nós.";
            this.labelX6.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.labelX6.WordWrap = true;
            // 
            // labelX4
            // 
            this.labelX4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX4.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX4.ForeColor = System.Drawing.Color.Gray;
            this.labelX4.Location = new System.Drawing.Point(195, 139);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new System.Drawing.Size(392, 27);
            this.labelX4.TabIndex = 5;
            this.labelX4.Text = "Agradecemos o seu tempo.";
            this.labelX4.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.labelX4.WordWrap = true;
            // 
            // labelX5
            // 
            this.labelX5.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX5.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX5.ForeColor = System.Drawing.Color.Black;
            this.labelX5.Location = new System.Drawing.Point(195, 89);
            this.labelX5.Name = "labelX5";
            this.labelX5.Size = new System.Drawing.Size(265, 40);
            this.labelX5.TabIndex = 4;
            this.labelX5.Text = "Obrigado!";
            // 
            // tabObservacao
            // 
            this.tabObservacao.BackgroundImage = global::_ixvivex.Tauro.Properties.Resources.bgEnquete;
            this.tabObservacao.Controls.Add(this.btnAvancar2);
            this.tabObservacao.Controls.Add(this.txtObservacao);
            this.tabObservacao.Controls.Add(this.labelX9);
            this.tabObservacao.Controls.Add(this.labelX8);
            this.tabObservacao.Location = new System.Drawing.Point(4, 22);
            this.tabObservacao.Name = "tabObservacao";
            this.tabObservacao.Size = new System.Drawing.Size(600, 400);
            this.tabObservacao.TabIndex = 3;
            this.tabObservacao.Text = "tabPage1";
            this.tabObservacao.UseVisualStyleBackColor = true;
            // 
            // labelX8
            // 
            this.labelX8.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX8.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX8.ForeColor = System.Drawing.Color.Black;
            this.labelX8.Location = new System.Drawing.Point(196, 89);
            this.labelX8.Name = "labelX8";
            this.labelX8.Size = new System.Drawing.Size(392, 58);
            this.labelX8.TabIndex = 5;
            this.labelX8.Text = "Gostaria de acrescentar com mais alguma observação, crítica ou sugestão?";
            this.labelX8.TextAlignment = System.Drawing.StringAlignment.Center;
            this.labelX8.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.labelX8.WordWrap = true;
            // 
            // txtObservacao
            // 
            this.txtObservacao.Border.Class = "TextBoxBorder";
            this.txtObservacao.Border.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.txtObservacao.Location = new System.Drawing.Point(212, 160);
            this.txtObservacao.MaxLength = 1024;
            this.txtObservacao.Multiline = true;
            this.txtObservacao.Name = "txtObservacao";
            this.txtObservacao.Size = new System.Drawing.Size(359, 114);
            this.txtObservacao.TabIndex = 6;
            // 
            // labelX9
            // 
            this.labelX9.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX9.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX9.ForeColor = System.Drawing.Color.Gray;
            this.labelX9.Location = new System.Drawing.Point(212, 140);
            this.labelX9.Name = "labelX9";
            this.labelX9.Size = new System.Drawing.Size(293, 24);
            this.labelX9.TabIndex = 7;
            this.labelX9.Text = "Minha opinião";
            this.labelX9.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.labelX9.WordWrap = true;
            // 
            // btnAvancar2
            // 
            this.btnAvancar2.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAvancar2.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.btnAvancar2.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAvancar2.Location = new System.Drawing.Point(476, 357);
            this.btnAvancar2.Name = "btnAvancar2";
            this.btnAvancar2.Size = new System.Drawing.Size(114, 29);
            this.btnAvancar2.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.btnAvancar2.Symbol = "\uF0A9";
            this.btnAvancar2.TabIndex = 11;
            this.btnAvancar2.Text = "Avançar";
            this.btnAvancar2.TextColor = System.Drawing.Color.Black;
            this.btnAvancar2.Click += new System.EventHandler(this.btnAvancar2_Click);
            // 
            // Enquete
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Controls.Add(this.tabEnquete);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Enquete";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Pesquisa de satisfação da alriRia";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Enquete_FormClosing);
            this.Shown += new System.EventHandler(this.Enquete_Shown);
            this.tabEnquete.ResumeLayout(false);
            this.tabBemVindo.ResumeLayout(false);
            this.tabPergunta.ResumeLayout(false);
            this.tabFim.ResumeLayout(false);
            this.tabObservacao.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TabControl tabEnquete;
        private System.Windows.Forms.TabPage tabBemVindo;
        private System.Windows.Forms.TabPage tabPergunta;
        private DevComponents.DotNetBar.LabelX lblUsuario;
        private DevComponents.DotNetBar.LabelX labelX2;
        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.LabelX labelX3;
        private DevComponents.DotNetBar.LabelX lblPergunta;
        private DevComponents.DotNetBar.ButtonX btnNota_3;
        private DevComponents.DotNetBar.ButtonX btnNota_2;
        private DevComponents.DotNetBar.ButtonX btnNota_1;
        private DevComponents.DotNetBar.ButtonX btnNota_5;
        private DevComponents.DotNetBar.ButtonX btnNota_4;
        /// <summary>
        /// Visibility is switched by the rating handler (shown) and by btnAvancar_Click (hidden on
        /// each new question).
        /// </summary>
        private DevComponents.DotNetBar.ButtonX btnAvancar;
        private System.ComponentModel.BackgroundWorker bgwPergunta;
        private System.Windows.Forms.TabPage tabFim;
        private DevComponents.DotNetBar.LabelX labelX7;
        private DevComponents.DotNetBar.LabelX labelX6;
        private DevComponents.DotNetBar.LabelX labelX4;
        private DevComponents.DotNetBar.LabelX labelX5;
        private DevComponents.DotNetBar.ButtonX btnFinalizar;
        private DevComponents.DotNetBar.ButtonX btnIniciarPesquisa;
        private System.Windows.Forms.TabPage tabObservacao;
        private DevComponents.DotNetBar.Controls.TextBoxX txtObservacao;
        private DevComponents.DotNetBar.LabelX labelX8;
        private DevComponents.DotNetBar.LabelX labelX9;
        private DevComponents.DotNetBar.ButtonX btnAvancar2;
    }
}
