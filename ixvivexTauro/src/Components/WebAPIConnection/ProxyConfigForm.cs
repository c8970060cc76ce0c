/*
 * Collects the proxy host, port, user and password and writes them to Proxy.json in the
 * application's folder. btnOk_Click first requires a host. GravarArquivo then builds a
 * Models.Proxy whose four properties each pass through Cifrar, and serializes it as indented JSON,
 * replacing any earlier file. The dialog closes with OK only after the write succeeds; on failure
 * it shows the message and stays open for another try.
 */
using _ixvivex.Dados.Security;
using _ixvivex.Tauro.Components.WebAPIConnection.Models;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace _ixvivex.Tauro.Components.WebAPIConnection
{
    /// <summary>
    /// Diálogo do proxy usado para chegar ao serviço web: grava Proxy.json ao lado do programa com
    /// cada valor preenchido cifrado como o WebAPIConnectionService o lê.
    /// </summary>
    public class ProxyConfigForm : Office2007Form
    {
        #region Controles

        private IContainer components;
        private LabelX lblHost;
        private LabelX lblPorta;
        private LabelX lblUsuario;
        private LabelX lblSenha;
        private TextBoxX txtHost;
        private TextBoxX txtPorta;
        private TextBoxX txtUsuario;
        private TextBoxX txtSenha;
        private ButtonX btnOk;
        private ButtonX btnCancelar;

        #endregion

        public ProxyConfigForm()
        {
            this.InitializeComponent();
        }

        #region Eventos

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrWhiteSpace(this.txtHost.Text))
            {
                MessageBox.Show("Informe o endereço do proxy.", "Proxy", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.txtHost.Focus();
                return;
            }

            try
            {
                this.GravarArquivo();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Não foi possível gravar a configuração do proxy: " + ex.Message, "Proxy", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            this.DialogResult = DialogResult.OK;
        }

        #endregion

        #region Proxy.json

        /// <summary>
        /// Grava o JSON de Models.Proxy com as quatro propriedades: as vazias como texto vazio, as
        /// demais cifradas com SC e a chave K (a leitura decifra só as não vazias).
        /// </summary>
        private void GravarArquivo()
        {
            Proxy proxy = new Proxy();
            proxy.Host = this.Cifrar(this.txtHost.Text.Trim());
            proxy.Port = this.Cifrar(this.txtPorta.Text.Trim());
            proxy.UserName = this.Cifrar(this.txtUsuario.Text.Trim());
            // The password goes in untrimmed, unlike the other three fields, so any spaces typed
            // in it are kept.
            proxy.Password = this.Cifrar(this.txtSenha.Text);

            File.WriteAllText(Funcoes.getPathByAssembly() + "Proxy.json", JsonConvert.SerializeObject(proxy, Formatting.Indented));
        }

        private String Cifrar(String valor)
        {
            // Empty fields are written as "" without calling SC().E.
            if (String.IsNullOrEmpty(valor))
            {
                return "";
            }

            // The bytes from K.B() are reversed in place and decoded as UTF-8. That string is
            // passed to SC().E together with the value, and SC().E's result is what gets stored.
            Byte[] chave = K.B();
            Array.Reverse(chave);
            return new SC().E(valor, Encoding.UTF8.GetString(chave));
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.lblHost = new LabelX();
            this.lblPorta = new LabelX();
            this.lblUsuario = new LabelX();
            this.lblSenha = new LabelX();
            this.txtHost = new TextBoxX();
            this.txtPorta = new TextBoxX();
            this.txtUsuario = new TextBoxX();
            this.txtSenha = new TextBoxX();
            this.btnOk = new ButtonX();
            this.btnCancelar = new ButtonX();
            this.SuspendLayout();
            // 
            // lblHost
            // 
            this.lblHost.Location = new Point(12, 15);
            this.lblHost.Name = "lblHost";
            this.lblHost.Size = new Size(80, 20);
            this.lblHost.Text = "Endereço:";
            // 
            // txtHost
            // 
            this.txtHost.Location = new Point(98, 14);
            this.txtHost.Name = "txtHost";
            this.txtHost.Size = new Size(200, 20);
            this.txtHost.TabIndex = 0;
            // 
            // lblPorta
            // 
            this.lblPorta.Location = new Point(12, 43);
            this.lblPorta.Name = "lblPorta";
            this.lblPorta.Size = new Size(80, 20);
            this.lblPorta.Text = "Porta:";
            // 
            // txtPorta
            // 
            this.txtPorta.Location = new Point(98, 42);
            this.txtPorta.Name = "txtPorta";
            this.txtPorta.Size = new Size(70, 20);
            this.txtPorta.TabIndex = 1;
            // 
            // lblUsuario
            // 
            this.lblUsuario.Location = new Point(12, 71);
            this.lblUsuario.Name = "lblUsuario";
            this.lblUsuario.Size = new Size(80, 20);
            this.lblUsuario.Text = "Usuário:";
            // 
            // txtUsuario
            // 
            this.txtUsuario.Location = new Point(98, 70);
            this.txtUsuario.Name = "txtUsuario";
            this.txtUsuario.Size = new Size(200, 20);
            this.txtUsuario.TabIndex = 2;
            // 
            // lblSenha
            // 
            this.lblSenha.Location = new Point(12, 99);
            this.lblSenha.Name = "lblSenha";
            this.lblSenha.Size = new Size(80, 20);
            this.lblSenha.Text = "Senha:";
            // 
            // txtSenha
            // 
            this.txtSenha.Location = new Point(98, 98);
            this.txtSenha.Name = "txtSenha";
            this.txtSenha.Size = new Size(200, 20);
            this.txtSenha.TabIndex = 3;
            this.txtSenha.UseSystemPasswordChar = true;
            // 
            // btnOk
            // 
            this.btnOk.Location = new Point(142, 134);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 25);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // btnCancelar
            // 
            this.btnCancelar.DialogResult = DialogResult.Cancel;
            this.btnCancelar.Location = new Point(223, 134);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new Size(75, 25);
            this.btnCancelar.TabIndex = 5;
            this.btnCancelar.Text = "Cancelar";
            // 
            // ProxyConfigForm
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancelar;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(312, 172);
            this.Controls.Add(this.lblHost);
            this.Controls.Add(this.txtHost);
            this.Controls.Add(this.lblPorta);
            this.Controls.Add(this.txtPorta);
            this.Controls.Add(this.lblUsuario);
            this.Controls.Add(this.txtUsuario);
            this.Controls.Add(this.lblSenha);
            this.Controls.Add(this.txtSenha);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancelar);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProxyConfigForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Configurar Proxy";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
