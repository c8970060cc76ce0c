/*
 * Starts the GED desktop application. It first shows a connection dialog, then either records a
 * version passed as the first command-line argument or compares the locally stored version with
 * one fetched online. If the online version is newer, it launches an external updater and exits.
 * Only after those checks does it show the login dialog and run the main form with the logged-in
 * user. CustomMenuItem and MenuItemClickEventArgs carry a menu item's text and tag to click
 * handlers.
 */
using DevComponents.DotNetBar;
using System;
using System.Windows.Forms;
using System.Windows;
using _ixvivex.Dominus;
using _ixvivex.GEDBusinessRules;

namespace GED
{
    static class Program
    {
        /// <summary>
        /// Ponto de entrada principal para o aplicativo.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            //Verifica a Versao 
            _ixvivex.Tauro.Components.WebAPIConnection.WebAPIConnectionForm f = new _ixvivex.Tauro.Components.WebAPIConnection.WebAPIConnectionForm();
            // The same value 12 is also passed to getVersaoInternet and Login below, so the three
            // must change together.
            f.SqSistema = 12;

            // Any dialog result other than OK ends Main without login, so the application closes.
            if (f.ShowDialog() == DialogResult.OK)
            {
                // A first argument such as "5" is stored as the current GED version and skips the
                // online check entirely; Convert.ToInt32 throws on non-numeric text.
                if (Environment.GetCommandLineArgs().Length > 1)
                {
                    int versaoAtual = Convert.ToInt32(Environment.GetCommandLineArgs()[1]);
                    _ixvivex.Tauro.Funcoes.setVersaoAtual("GED", versaoAtual);
                }
                else
                {
                    SistemaConfiguracao sc;

                    try
                    {
                        // On failure a message is shown and Main returns before login, so the
                        // application cannot be used without this check succeeding.
                        sc = _ixvivex.Dominus.Sistema.getVersaoInternet(12, true);
                    }
                    catch (Exception)
                    {
                        //Exception em caso de falta de internet ou se o FTP estiver offline
                        MessageBox.Show("Não foi possível obter a versão do GED. Observe sua conexão com a Internet.", "Versão do GED", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Application.ExitThread();
                        return;
                    }

                    int versaoAtual = _ixvivex.Tauro.Funcoes.getVersaoAtual("GED");

                    // Example: online version 7 and local 6 starts an update, while 6 against 6
                    // falls through to login.
                    if (sc.NrVersao > versaoAtual)
                    {
                        // The folder comes from the GED_UP3_PASTA setting, with a default path;
                        // "Up3.exe" is appended directly, so the folder value must end with a
                        // backslash.
                        string Up3 = _ixvivex.Tauro.Funcoes.Configuracao("GED_UP3_PASTA", @"C:\alriria\Up3\") + "Up3.exe";
                        if (System.IO.File.Exists(Up3))
                        {
                            string StrArguments = sc.FtpServidor + " " + sc.FtpUsuario + " " + sc.FtpSenha;
                            System.Diagnostics.Process.Start(Up3, "GED " + sc.NrVersao + " " + StrArguments);
                            // Main returns without login and the updater keeps running as its own
                            // process.
                            Application.ExitThread();
                            return;
                        }
                        else
                        {
                            MessageBox.Show("Aplicativo de atualização não encontrado.", "Up3", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            Application.ExitThread();
                            return;
                        }
                    }
                }
                // Reached both after recording a command-line version and when the online version
                // is not newer than the local one.
                Login frmLogin = new Login("GED", "Gestão Eletrônica de Documentos", 12);

                if (frmLogin.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The message loop starts only on a successful login, and the main form
                    // receives the logged-in user.
                    Application.Run(new frmPrincipal(frmLogin.Usuario));
                }
            }
        }
    }

    #region "class CustomMenuItem ..."
    /// <summary>
    /// Holds a menu entry's display text and an arbitrary object in Tag.
    /// </summary>
    [Serializable]
    public class CustomMenuItem
    {
        #region "Fields ..."
        public string Text { get; set; }
        public object Tag { get; set; }
        #endregion
    }

    #region "class MenuItemClickEventArgs ..."
    /// <summary>
    /// Carries the clicked CustomMenuItem; the property is set only by the constructor.
    /// </summary>
    public class MenuItemClickEventArgs : EventArgs
    {
        #region "Fields ..."
        public CustomMenuItem CustomMenuItem { get; private set; }
        #endregion

        #region "MenuItemClickEventArgs ..."
        public MenuItemClickEventArgs(CustomMenuItem CustomMenuItem)
        {
            this.CustomMenuItem = CustomMenuItem;
        }
        #endregion
    }
    #endregion
    #endregion
}
