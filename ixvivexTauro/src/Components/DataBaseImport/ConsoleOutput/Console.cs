/*
 * Shows the import log as a list of rows: Start clears the list and records the start time, and
 * Log, LogWarning and LogError all add rows through one helper. The helper colours each row by
 * message type and keeps the failed record's XML in the row's Tag. Double-clicking a row that
 * carries XML opens a modal viewer for it. Stop measures the elapsed time from the value set by
 * Start, so Start must come first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _ixvivex.Tauro.Components.DataBaseImport.Messages;
using _ixvivex.Tauro.Components.DataBaseImport.XmlDisplayHtml;

namespace _ixvivex.Tauro.Components.DataBaseImport.ConsoleOutput
{
    /// <summary>
    /// Registro da importação: uma linha por mensagem, com a hora; o duplo clique num erro mostra
    /// o XML do registro que falhou.
    /// </summary>
    public class Console : UserControl
    {
        private readonly ListView lvMensagens;
        /// <summary>
        /// Without a prior Start this stays DateTime.MinValue, and Stop would report the time since
        /// that date.
        /// </summary>
        private DateTime inicio;

        public Console()
        {
            lvMensagens = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, Name = "lvMensagens" };
            lvMensagens.Columns.Add("Hora", 70);
            lvMensagens.Columns.Add("Mensagem", 600);
            lvMensagens.DoubleClick += new EventHandler(this.lvMensagens_DoubleClick);
            this.Controls.Add(lvMensagens);
        }

        /// <summary>
        /// Limpa as mensagens e marca o início da importação.
        /// </summary>
        public void Start()
        {
            lvMensagens.Items.Clear();
            inicio = DateTime.Now;
            Log("Importação iniciada.");
        }

        public void Stop()
        {
            // The format hh shows only the hours component of the TimeSpan and drops whole days,
            // so a 25-hour import prints 01:00:00.
            Log("Importação finalizada em " + DateTime.Now.Subtract(inicio).ToString(@"hh\:mm\:ss") + ".");
        }

        public void Log(string mensagem)
        {
            adicionar(TipoMensagem.Informacao, mensagem, null);
        }

        public void LogWarning(string mensagem)
        {
            adicionar(TipoMensagem.Aviso, mensagem, null);
        }

        public void LogError(string mensagem, string xmlRegistro)
        {
            adicionar(TipoMensagem.Erro, mensagem, xmlRegistro);
        }

        private void adicionar(TipoMensagem tipo, string mensagem, string xmlRegistro)
        {
            ListViewItem item = new ListViewItem(new[] { DateTime.Now.ToString("HH:mm:ss"), mensagem });
            // Errors are shown in red, warnings in dark orange, and any other type in the default
            // window text colour.
            item.ForeColor = tipo == TipoMensagem.Erro ? Color.Red : tipo == TipoMensagem.Aviso ? Color.DarkOrange : SystemColors.WindowText;
            // Only LogError passes XML; other rows get a null Tag, so double-clicking them does
            // nothing.
            item.Tag = xmlRegistro;
            // EnsureVisible scrolls the list so that the newest row is always in view.
            lvMensagens.Items.Add(item).EnsureVisible();
        }

        private void lvMensagens_DoubleClick(object sender, EventArgs e)
        {
            string xml = lvMensagens.SelectedItems.Count > 0 ? lvMensagens.SelectedItems[0].Tag as string : null;
            if (!String.IsNullOrEmpty(xml))
            {
                using (Form frm = new Form { Text = "Registro com erro", Size = new Size(500, 400), StartPosition = FormStartPosition.CenterParent })
                {
                    XmlDisplayHtmlView view = new XmlDisplayHtmlView { Dock = DockStyle.Fill };
                    frm.Controls.Add(view);
                    // The XML is loaded on Shown, after the form and its view have been created
                    // and displayed, rather than before ShowDialog.
                    frm.Shown += (s, ea) => view.DisplayHtmlFromXml(xml);
                    frm.ShowDialog(this);
                }
            }
        }
    }
}
