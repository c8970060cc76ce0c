/*
 * Shows a loading overlay, an animated image with a caption, centered on a host form. Show makes
 * the control visible, raises the form to at least 480 pixels tall and starts a one-shot timer.
 * When the timer ticks, the control is added to the form, centered, and kept centered on each
 * resize through form_SizeChanged. HideProgress only hides the control, so it stays in the form's
 * Controls and a later Show makes it visible again on the next tick without adding it again.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace _ixvivex.Tauro
{
    public class Progress : UserControl
    {
        private Form form;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.PictureBox picLoading;
        private System.Windows.Forms.Timer timer;

        /// <summary>
        /// Delay in milliseconds before the overlay appears; it matches the designer's Interval of
        /// 500, and the setter keeps both in step.
        /// </summary>
        private int timeout = 500;

        public int Timeout
        {
            get { return timeout; }
            set { timeout = value; timer.Interval = timeout; }
        }
        
        public Progress()
        {
            InitializeComponent();
        }

        public void Show(Form form)
        {
            this.Visible = true;
            this.form = form;
            // Only grows the form: a form already 480 pixels or taller keeps its height.
            if (this.form.Height < 480) { this.form.Height = 480; }
            timer.Enabled = true;
        }

        private void form_SizeChanged(Object sender, EventArgs e)
        {
            Form f = sender as Form;
            // Looks the overlay up by its Name in the whole control tree, so recentering works
            // from the form alone.
            Control[] ctrl = f.Controls.Find(this.Name, true);
            if (ctrl.Length > 0)
            {
                // Offsets of 20 and 30 pixels pull the overlay left and up. For an 800 by 600 form
                // and the 400 by 300 overlay: Left = 400 - 200 - 20 = 180, Top = 300 - 150 - 30 =
                // 120.
                int Left = (f.Width / 2) - ctrl[0].Width / 2 - 20;
                int Top = (f.Height / 2) - ctrl[0].Height / 2 - 30;
                ctrl[0].Location = new Point(Left, Top);
            }
        }

        public void HideProgress()
        {
            this.Visible = false;
            // A tick still pending from Show would show the overlay again; the next Show starts
            // the timer again.
            timer.Enabled = false;
        }

        /// <summary>
        /// Runs once per Show: the timer is always disabled at the end. The first add is delayed by
        /// Timeout milliseconds, and it is skipped if HideProgress ran before the tick, since
        /// HideProgress stops the timer.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            // After the first add the control stays in the form, so later Shows only need to make
            // it visible again.
            if (form.Controls.Contains(this))
            {
                this.Visible = true;
            }
            else
            {
                if (this.Visible)
                {
                    int Left = (form.Width / 2) - this.Width / 2 - 20;
                    int Top = (form.Height / 2) - this.Height / 2 - 30;
                    this.Location = new Point(Left, Top);

                    form.Controls.Add(this);
                    // Subscribed only on the path that adds the control, so the handler is
                    // attached once per add.
                    form.SizeChanged += new EventHandler(form_SizeChanged);
                    this.Visible = true;
                    this.BringToFront();
                }
            }

            timer.Enabled = false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns the timer, so disposing it also disposes the timer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label4 = new System.Windows.Forms.Label();
            this.picLoading = new System.Windows.Forms.PictureBox();
            this.timer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.picLoading)).BeginInit();
            this.SuspendLayout();
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.White;
            this.label4.Location = new System.Drawing.Point(168, 236);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(71, 13);
            this.label4.TabIndex = 77;
            this.label4.Text = "Carregando...";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // picLoading
            // 
            this.picLoading.BackColor = System.Drawing.Color.White;
            this.picLoading.Image = global::_ixvivex.Tauro.Properties.Resources.loader;
            this.picLoading.InitialImage = global::_ixvivex.Tauro.Properties.Resources.loader;
            this.picLoading.Location = new System.Drawing.Point(0, 0);
            this.picLoading.Name = "picLoading";
            this.picLoading.Size = new System.Drawing.Size(400, 300);
            this.picLoading.TabIndex = 76;
            this.picLoading.TabStop = false;
            // 
            // timer
            // 
            this.timer.Interval = 500;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // Progress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label4);
            this.Controls.Add(this.picLoading);
            this.Name = "Progress";
            this.Size = new System.Drawing.Size(400, 300);
            ((System.ComponentModel.ISupportInitialize)(this.picLoading)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
