/*
 * Formats one folder's properties row into a single label and offers one editable value, the
 * protected flag. After OK, the caller reads that flag from FlProtegido.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace _ixvivex.Tauro.Components
{
    /// <summary>
    /// Propriedades de uma pasta do GedFolders (a linha de pd_ObterPropriedadesDiretorio): nome,
    /// local, criação, conteúdo e a proteção, que só quem pode protegê-la altera.
    /// </summary>
    public class GedFoldersPropriedades : Form
    {
        #region Controles

        private Label lblPropriedades;
        private CheckBox chkProtegido;
        private Button btnOk;
        private Button btnCancelar;

        #endregion

        #region Construtor

        public GedFoldersPropriedades(DataRow row, string local, bool podeProteger)
        {
            InitializeComponent();
            this.Text = "Propriedades de " + row["nm_diretorio"];
            // The creator is shown by name, or by CPF when nm_usuario is DBNull; qt_bytes is
            // converted to Int64 and formatted by Funcoes.BytesToString.
            lblPropriedades.Text = string.Format("Nome: {0}\nLocal: {1}\nCriada em: {2:dd/MM/yyyy HH:mm}\nCriada por: {3}\n\nContém: {4} pasta(s), {5} arquivo(s)\nPáginas: {6}\nTamanho: {7}",
                row["nm_diretorio"], local, row["dt_criacao"], row["nm_usuario"] != DBNull.Value ? row["nm_usuario"] : row["nu_cpfusuario"],
                row["qt_diretorios"], row["qt_arquivos"], row["qt_paginas"], Funcoes.BytesToString(Convert.ToInt64(row["qt_bytes"])));
            chkProtegido.Checked = Convert.ToBoolean(row["fl_protegido"]);
            // A disabled box still shows the current value; since the caller compares it with
            // fl_protegido, nothing is saved.
            chkProtegido.Enabled = podeProteger;
        }

        #endregion

        #region Propriedades

        public bool FlProtegido
        {
            get { return chkProtegido.Checked; }
        }

        #endregion

        #region InitializeComponent

        /// <summary>
        /// Both buttons set DialogResult, so either one closes the dialog with OK or Cancel, and
        /// Enter and Esc map to them.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblPropriedades = new Label();
            this.chkProtegido = new CheckBox();
            this.btnOk = new Button();
            this.btnCancelar = new Button();
            this.SuspendLayout();
            //
            // lblPropriedades
            //
            this.lblPropriedades.Location = new Point(12, 12);
            this.lblPropriedades.Name = "lblPropriedades";
            this.lblPropriedades.Size = new Size(360, 130);
            //
            // chkProtegido
            //
            this.chkProtegido.AutoSize = true;
            this.chkProtegido.Location = new Point(12, 148);
            this.chkProtegido.Name = "chkProtegido";
            this.chkProtegido.Text = "Protegida (só quem a criou e o administrador a veem)";
            //
            // btnOk
            //
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(216, 180);
            this.btnOk.Name = "btnOk";
            this.btnOk.Text = "OK";
            //
            // btnCancelar
            //
            this.btnCancelar.DialogResult = DialogResult.Cancel;
            this.btnCancelar.Location = new Point(297, 180);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Text = "Cancelar";
            //
            // GedFoldersPropriedades
            //
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new Size(384, 215);
            this.Controls.AddRange(new Control[] { this.lblPropriedades, this.chkProtegido, this.btnOk, this.btnCancelar });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GedFoldersPropriedades";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
