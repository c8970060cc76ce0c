/*
 * Builds, in code, a window with one button per library component for the user handed over by the
 * login, and each click handler opens or drives that component. The constructor stores the user
 * before InitializeComponent because that method reads the user's CPF to prefill the recipient
 * box. The title reads the unit and year from RuntimeInfo, so those must be filled before the form
 * is built. On Load the shared xmpp object gets its message handler and connects, and the send
 * button uses that same object.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _ixvivex.Dominus;
using _ixvivex.Tauro;
using _ixvivex.Tauro.Components;
using _ixvivex.Tauro.Components.ApplicationSettings;
using _ixvivex.Tauro.Components.DataBaseImport.Tables;
using _ixvivex.Tauro.Components.DataBaseImport.XmlDisplayHtml;
using _ixvivex.Tauro.Components.SuporteRemoto;
using Console = _ixvivex.Tauro.Components.DataBaseImport.ConsoleOutput.Console;

namespace ExemploTauro
{
    /// <summary>
    /// Um botão por componente da biblioteca, na unidade gestora e exercício escolhidos.
    /// </summary>
    public class frmExemplo : Form
    {
        #region Atributos

        /// <summary>
        /// Set in the constructor and read by InitializeComponent, Load and the enquiry and message
        /// handlers.
        /// </summary>
        private Usuario usuario;
        private Xmpp xmpp = new Xmpp();
        /// <summary>
        /// Kept as a field so that Start runs on one object for the whole life of the window.
        /// </summary>
        private Up3Async up3Async = new Up3Async();

        #endregion

        #region Controles

        private FlowLayoutPanel pnBotoes;
        private TextBox txtDestinatario;
        private TextBox txtMensagem;

        #endregion

        #region Construtor

        public frmExemplo(Usuario usuario)
        {
            // Has to come before InitializeComponent, which reads usuario.NuCpf; with the order
            // swapped the field would still be null there.
            this.usuario = usuario;
            InitializeComponent();
        }

        #endregion

        #region Eventos dos controles

        private void frmExemplo_Load(object sender, EventArgs e)
        {
            // As mensagens chegam pela fila desta janela.
            xmpp.OnXmppMessage += m => MessageBox.Show(m.Message, "Mensagem de " + m.NuCpfUsuario);
            // The handler is attached before Connect, so messages that arrive as soon as the
            // connection opens already have a subscriber.
            xmpp.Connect(usuario);
        }

        private void btnEnquete_Click(object sender, EventArgs e)
        {
            Enquete enquete = new Enquete(usuario.NuCpf, usuario.NmUsuario);
            // When Exists is false no dialog opens and only the notice is shown.
            if (enquete.Exists)
            {
                enquete.ShowDialog(this);
            }
            else
            {
                MessageBox.Show("Nenhuma pesquisa para este usuário.", "Pesquisa");
            }
        }

        private void btnImportacao_Click(object sender, EventArgs e)
        {
            NavigatorTables navegador = new NavigatorTables { Dock = DockStyle.Left, Width = 300 };
            TableDataView dados = new TableDataView();
            TableDependencies dependencias = new TableDependencies();
            XmlDisplayHtmlView xml = new XmlDisplayHtmlView();
            Console console = new Console();
            // The navigator writes to the same Console instance that is shown in the fourth tab.
            navegador.Console = console;

            TabControl abas = new TabControl { Dock = DockStyle.Fill };
            // Titles and views are paired by index, and TabPages[i] relies on the tabs being added
            // in sequence, so both arrays must keep the same length and order; for example, i = 2
            // puts xml in the "XML" tab.
            string[] titulos = { "Dados", "Dependências", "XML", "Console" };
            Control[] vistas = { dados, dependencias, xml, console };
            for (int i = 0; i < vistas.Length; i++)
            {
                vistas[i].Dock = DockStyle.Fill;
                abas.TabPages.Add(titulos[i]);
                abas.TabPages[i].Controls.Add(vistas[i]);
            }

            // Duplo clique: o modelo XML e as dependências da tabela; Visualizar e Filtrar: os dados.
            navegador.TableDoubleClick += (s, a) =>
            {
                xml.DisplayHtml(a.Table);
                dependencias.ShowDependencies(a.Table.TableName);
                // Index 2 is the XML tab from the arrays above.
                abas.SelectedIndex = 2;
            };
            navegador.TableDataViewClick += (s, a) =>
            {
                dados.ShowTableData(a.Table, a.SqlQueryFilter);
                // Index 0 is the Dados tab.
                abas.SelectedIndex = 0;
            };

            using (Form janela = new Form { Text = "Importação de dados", Size = new Size(1000, 600) })
            {
                // The tabs are added first so that the navigator, added last, is docked first and
                // takes its 300-pixel left strip before Fill takes the rest; in the reverse order
                // the tabs would cover it.
                janela.Controls.AddRange(new Control[] { abas, navegador });
                // The window and all its views are disposed when the dialog closes, so each click
                // builds a fresh set.
                janela.ShowDialog(this);
            }
        }

        private void btnImagem_Click(object sender, EventArgs e)
        {
            using (Form janela = new Form { Text = "Imagem", AutoSize = true })
            {
                janela.Controls.Add(new CutImage { TakePhoto = true, AreaCropImage = new Size(320, 240), ResizedImage = new Size(320, 240) });
                janela.ShowDialog(this);
            }
        }

        private void btnMensagem_Click(object sender, EventArgs e)
        {
            xmpp.SendMessage(txtDestinatario.Text, "mensagem", txtMensagem.Text);
        }

        /// <summary>
        /// The clicked button disables itself after Start, so this handler runs at most once per
        /// window.
        /// </summary>
        private void btnAtualizacao_Click(object sender, EventArgs e)
        {
            // A cada 5 minutos, baixa a versão nova deste programa (exemplotauro.zip) para a pasta Up3Async.
            up3Async.Start();
            ((Button)sender).Enabled = false;
        }

        private void btnSuporte_Click(object sender, EventArgs e)
        {
            TeamViewer.Show();
        }

        private void btnNotificacao_Click(object sender, EventArgs e)
        {
            new TaskBarNotification("Tauro", "Notificação de exemplo.").Show();
        }

        #endregion

        #region InitializeComponent

        /// <summary>
        /// Every action button goes through this helper, so all share the 220 by 28 size and the
        /// handler wiring.
        /// </summary>
        private Button Botao(string texto, EventHandler clique)
        {
            Button botao = new Button { Text = texto, Size = new Size(220, 28) };
            botao.Click += clique;
            return botao;
        }

        /// <summary>
        /// TopDown flow stacks the controls in AddRange order, so that order is the order on
        /// screen; the 240-pixel client width fits the 220-pixel controls plus 8 pixels of padding
        /// on each side (220 + 16 = 236).
        /// </summary>
        private void InitializeComponent()
        {
            this.pnBotoes = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(8) };
            this.txtDestinatario = new TextBox { Text = usuario.NuCpf, Width = 220 };
            this.txtMensagem = new TextBox { Text = "Olá", Width = 220 };
            this.pnBotoes.Controls.AddRange(new Control[]
            {
                Botao("Pesquisa (Enquete)", btnEnquete_Click),
                Botao("Importação de dados", btnImportacao_Click),
                Botao("Imagem (CutImage)", btnImagem_Click),
                new Label { Text = "Mensagem para o CPF:", AutoSize = true },
                this.txtDestinatario,
                this.txtMensagem,
                Botao("Enviar mensagem (Xmpp)", btnMensagem_Click),
                Botao("Atualização (Up3Async)", btnAtualizacao_Click),
                Botao("Suporte remoto (TeamViewer)", btnSuporte_Click),
                Botao("Notificação (TaskBarNotification)", btnNotificacao_Click)
            });
            this.ClientSize = new Size(240, 330);
            this.Controls.Add(this.pnBotoes);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Tauro - " + RuntimeInfo.Instance.NuCnpj + " | " + RuntimeInfo.Instance.DtAno;
            this.Load += new EventHandler(this.frmExemplo_Load);
        }

        #endregion
    }
}
