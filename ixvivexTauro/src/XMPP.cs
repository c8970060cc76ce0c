/*
 * Keeps one XMPP session for the signed-in user, built on the Matrix XmppClient, and turns its
 * events into this program's own events. Connect logs in with the user's CPF number as username
 * and the data source of the database connection string as domain. A reconnect timer opens the
 * session again after it closes. Before each send and each connection attempt, a stored procedure
 * is asked whether the target user is online. Messages can carry a key/value table in their Thread
 * field, and a send can register a callback that fires on the first reply with the same subject
 * from that user or on a 20-second timeout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using _ixvivex.Dados;
using _ixvivex.Dominus;
using Matrix.Xmpp.Client;
using _ixvivex.Funcoes;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Collections;
using Matrix.Xmpp;
using static _ixvivex.Tauro.Funcoes;
 
namespace _ixvivex.Tauro
{
    public class Xmpp
    {
        private static Xmpp instance;
        private Usuario usuario;
        private XmppClient xmppClient;
        private bool connected;
        private DateTime? dateConnection;

        public static Xmpp Instance
        {
            get
            {
                // Created on first access through this property and reused afterwards.
                if (instance == null)
                {
                    instance = new Xmpp();
                }
                return instance;
            }
        }

        public Usuario Usuario
        {
            get { return usuario; }
        }

        /// <summary>
        /// Callbacks waiting for a reply, matched by subject (Key) and sender CPF; an entry leaves
        /// the list when its reply arrives or its 20-second timer reports a timeout.
        /// </summary>
        private List<ActionMethod> ListActionOnMessage = new List<ActionMethod>();
        /// <summary>
        /// A Windows Forms timer, so its ticks run on the UI thread; Connect starts it and
        /// XmppClient_OnClose enables it again.
        /// </summary>
        private Timer timerReconnect = new Timer();

        public Xmpp()
        {
            // Sets the library license before the XmppClient is created.
            Matrix.License.LicenseManager.SetLicense(Properties.Resources.MatrixLicenseKey);
            xmppClient = new XmppClient();
        }

        public event XmppMessageEventHandler OnXmppMessage;
        public event XmppUserPresenceChangedEventHandler OnXmppUserPresenceChanged;
        public event EventHandler OnXmppConnectionChanged;

        public bool Connected
        {
            get { return connected; }
        }

        private string getServer()
        {
            // Reads a semicolon-separated key=value connection string and returns the value of the
            // first key equal to "data source" in any letter case, or an empty string when there
            // is none. For "Data Source=db01;Initial Catalog=App" it returns "db01". Keys are not
            // trimmed, so " Data Source" with a leading space does not match.
            string data = ConnectionString.Get();

            if (!string.IsNullOrEmpty(data))
            {
                List<string> list = new List<string>(data.Split(';'));
                foreach (var d in list)
                {
                    List<string> _d = new List<string>(d.Split('='));
                    if (_d[0].ToLower() == "data source")
                    {
                        return _d[1];
                    }
                }
            }

            return "";
        }

        public void Connect(Usuario usuario)
        {
            this.usuario = usuario;
            // The CPF number is the login name here and, in SendMessage, the local part of the
            // recipient address.
            this.xmppClient.Username = this.usuario.NuCpf;
            this.xmppClient.XmppDomain = getServer();
            this.xmppClient.Password = "XMPP_PASSWORD_PLACEHOLDER";
            this.xmppClient.AutoPresence = true;
            this.xmppClient.AutoRoster = true;

            this.xmppClient.OnMessage += new EventHandler<Matrix.Xmpp.Client.MessageEventArgs>(XmppClient_OnMessage);
            this.xmppClient.OnLogin += new EventHandler<Matrix.EventArgs>(XmppClient_OnLogin);
            this.xmppClient.OnClose += new EventHandler<Matrix.EventArgs>(XmppClient_OnClose);
            this.xmppClient.OnError += new EventHandler<Matrix.ExceptionEventArgs>(XmppClient_OnError);
            this.xmppClient.OnPresence += new EventHandler<PresenceEventArgs>(XmppClient_OnPresence);

            this.timerReconnect.Tick += new EventHandler(timerReconnect_Tick);
            // Started before the first Open, so a skipped or failed attempt is retried on later
            // ticks.
            this.timerReconnect.Enabled = true;

            // Skips the first Open when the server already lists this user as online or there is
            // no internet connection; the reconnect timer tries again later.
            if (!UserIsOnline(this.usuario.NuCpf) && ConexaoInternet.Conectado())
                
            {
                try
                {
                    this.xmppClient.Open();
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Last presence passed to subscribers; a presence equal to it in both user and state is
        /// dropped.
        /// </summary>
        private string globalBareUser;
        private bool globalIsOnline;

        private void XmppClient_OnPresence(object sender, PresenceEventArgs e)
        {
            if (OnXmppUserPresenceChanged != null)
            {
                // Any presence type other than available, including unavailable, counts as
                // offline.
                var isOnline = e.Presence != null && e.Presence.Type == Matrix.Xmpp.PresenceType.available;

                // Compares only with the previous event: A online, B online, A online raises all
                // three, while A online twice in a row raises once.
                if (e.Presence.From.Bare.Split('@')[0] != globalBareUser || isOnline != globalIsOnline)
                {
                    globalBareUser = e.Presence.From.Bare.Split('@')[0];
                    globalIsOnline = isOnline;

                   OnXmppUserPresenceChanged(globalBareUser, isOnline);
                }     
            }
        }

        void XmppClient_OnError(object sender, Matrix.ExceptionEventArgs e)
        {
        }

        private void XmppClient_OnClose(object sender, Matrix.EventArgs e)
        {
            this.connected = false;
            // An attempt that ends without a login also ends here, so the next tick may try again.
            this.tryReconnect = false;
            this.timerReconnect.Enabled = true;

            if (this.OnXmppConnectionChanged != null)
            {
                this.OnXmppConnectionChanged(this, new EventArgs());
            }
        }

        private void XmppClient_OnLogin(object sender, Matrix.EventArgs e)
        {
            this.connected = true;
            // Set on the first login only; later reconnects keep the first time.
            if (this.dateConnection == null)
            {
                this.dateConnection = DateTime.Now;
            }
            this.tryReconnect = false;

            if (this.OnXmppConnectionChanged != null)
            {
                this.OnXmppConnectionChanged(this, new EventArgs());
            }
        }

        private void XmppClient_OnMessage(object sender, Matrix.Xmpp.Client.MessageEventArgs e)
        {
            if (OnXmppMessage != null)
            {
                Hashtable itens = new Hashtable();

                // VERIFICA SE HÁ ITENS ADICIONAIS:
                if (!string.IsNullOrEmpty(e.Message.Thread))
                {
                    var _itens = e.Message.Thread.Split('|');
                    for (int i = 0; i < _itens.Length; i++)
                    {
                        var _par = _itens[i].Split('&');
                        if (_par.Length < 2)
                        {
                            continue;
                        }
                        var _k = _par[0].Split('=');
                        var _v = _par[1].Split('=');
                        if (_k.Length < 2 || _v.Length < 2)
                        {
                            continue;
                        }
                        var _Key = _k[1];
                        var _val = _v[1];
                        itens[_Key] = _val;
                    }
                }

                XmppMessageEventArgs xmppMessage = new XmppMessageEventArgs(e.Message.Subject, e.Message.From.User, e.Message.Body, itens);
                OnXmppMessage(xmppMessage);

                // Resolves only the first pending callback for this subject and sender, and only
                // when OnXmppMessage has subscribers, since the whole handler sits inside that
                // check.
                int index = this.ListActionOnMessage.FindIndex(am => am.Key == e.Message.Subject && am.NuCpfUsuario == e.Message.From.User);
                if (index >= 0)
                {
                    ListActionOnMessage[index].ResultAction(xmppMessage);
                    ListActionOnMessage.RemoveAt(index);
                }
            }
        }


        private void timerReconnect_Tick(object sender, EventArgs e)
        {
            // Does nothing while a previous Open is still pending or the machine is offline.
            if (!connected && !this.tryReconnect && ConexaoInternet.Conectado())
            {
                // While the server still lists the user as online, the flag stays false and a later
                // tick checks again.
                if (!UserIsOnline(this.usuario.NuCpf ))
                {
                    try
                    {
                        // Stays true until OnLogin or OnClose clears it, so ticks in between start
                        // no new attempt. An Open that throws clears it here.
                        this.tryReconnect = true;
                        this.xmppClient.Open();
                    }
                    catch (Exception)
                    {
                        this.tryReconnect = false;
                    }
  
                }
            }
        }

        public void SendMessage(string nuCpfUsuario, string action, string message)
        {
            try
            {
                // When not connected or when the recipient is not online, nothing is sent and no
                // error is raised.
                if (this.connected && this.UserIsOnline(nuCpfUsuario))
                {
                    this.xmppClient.Send(new Matrix.Xmpp.Client.Message
                    {
                        To = nuCpfUsuario + "@" + this.xmppClient.XmppDomain,
                        Subject = action,
                        Type = Matrix.Xmpp.MessageType.normal,
                        Body = message
                    });
                }
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception that carries only the original message.
                throw new Exception(ex.Message);
            }
        }
		

        private bool tryReconnect;
        public void SendMessage(string nuCpfUsuario, string action, string message, Action<XmppMessageEventArgs> ReturnMessage)
        {
            try
            {
                if (connected && UserIsOnline(nuCpfUsuario))
                {
                    this.xmppClient.Send(new Matrix.Xmpp.Client.Message
                    {
                        To = nuCpfUsuario + "@" + this.xmppClient.XmppDomain,
                        Subject = action,
                        Type = Matrix.Xmpp.MessageType.normal,
                        Body = message
                    });

                    // Registered only after Send returns; a call that sends nothing never invokes
                    // ReturnMessage.
                    ActionMethod am = new ActionMethod();
                    am.Key = action;
                    am.NuCpfUsuario = nuCpfUsuario;
                    am.ResultAction = ReturnMessage;

                    ListActionOnMessage.Add(am);
                    // The Tag carries subject and CPF joined by '|' so timer_Tick can find the
                    // matching entry; each request gets its own 20-second timer.
                    Timer t = new Timer() { Tag = am.Key + "|" + am.NuCpfUsuario, Interval = 20000 };
                    t.Tick += new EventHandler(timer_Tick);
                    t.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // While disconnected the timer keeps running and the check repeats every 20 seconds,
            // so a timeout is reported only once the session is connected again.
            if (connected)
            {
                Timer timer = sender as Timer;
                string Key = timer.Tag.ToString().Split('|')[0];
                string NuCpfUsuario = timer.Tag.ToString().Split('|')[1];

                int index = this.ListActionOnMessage.FindIndex(am => am.Key == Key && am.NuCpfUsuario == NuCpfUsuario);
                // If the reply already came, the entry is gone and the timer just stops. Otherwise
                // the timeout arguments, with no body, no items and the flag true, go to
                // OnXmppMessage and then to the callback, and the entry is removed. With no
                // OnXmppMessage subscribers the entry stays in the list.
                if (index >= 0 && OnXmppMessage != null)
                {
                    XmppMessageEventArgs xmppMessage = new XmppMessageEventArgs(Key, NuCpfUsuario, null, null, true);
                    OnXmppMessage(xmppMessage);
                    this.ListActionOnMessage[index].ResultAction(xmppMessage);
                    this.ListActionOnMessage.RemoveAt(index);
                }
                timer.Enabled = false;
            }
        }

        public void SendMessage(string nuCpfUsuario, string action, string message, Hashtable messageCollection)
        {
            try
            {
                if (this.connected && this.UserIsOnline(nuCpfUsuario))
                {
                    System.Text.StringBuilder addMessage = new System.Text.StringBuilder();

                    // PROCESSA O RESTO DAS VARIÁVEIS:
                    int _i = 0;
                    // Writes the "K=key&V=value" format that XmppClient_OnMessage parses, with '|'
                    // only between pairs. A table holding id 7 gives "K=id&V=7"; the order of
                    // pairs follows Hashtable enumeration. An empty table gives an empty Thread,
                    // which the receiver does not parse.
                    foreach (var item in messageCollection.Keys)
                    {
                        addMessage.Append("K=" + item.ToString() + "&");
                        addMessage.Append("V=" + messageCollection[item].ToString());

                        if (_i < messageCollection.Keys.Count - 1)
                        {
                            addMessage.Append("|");
                        }
                        _i++;
                    }
                    addMessage.Capacity = addMessage.Length;

                    this.xmppClient.Send(new Matrix.Xmpp.Client.Message
                    {
                        To = nuCpfUsuario + "@" + this.xmppClient.XmppDomain,
                        Subject = action,
                        Type = Matrix.Xmpp.MessageType.normal,
                        Body = message,
                        Thread = addMessage.ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public bool UserIsOnline(string nuCpf)
        {
            try
            {
                // Calls OpenFire.dbo.pd_UsuarioOnline, whose bit return value is 1 when the user
                // is online.
                clsAcessoDados clAcesso = new clsAcessoDados();
                clAcesso._ixvivexAddParametro("@nu_cpf", System.Data.SqlDbType.VarChar, nuCpf);
                clAcesso._ixvivexAddParametro("ReturnValue", System.Data.SqlDbType.Bit, System.Data.ParameterDirection.ReturnValue);
                clAcesso._ixvivexExecProcedure("OpenFire.dbo.pd_UsuarioOnline");

                return (clAcesso.Parametros["ReturnValue"].Value.ToString() == "1" ? true : false);
            }
            catch { return false; }
        
        }
    }

    #region Tipos dos eventos

    public delegate void XmppMessageEventHandler(XmppMessageEventArgs e);
    public delegate void XmppUserPresenceChangedEventHandler(string nuCpfUsuario, bool online);

    /// <summary>
    /// Pedido enviado que espera resposta: a ação (Subject), o destinatário e a função que recebe
    /// a resposta ou o aviso de tempo esgotado.
    /// </summary>
    public class ActionMethod
    {
        public string Key { get; set; }
        public string NuCpfUsuario { get; set; }
        public Action<XmppMessageEventArgs> ResultAction { get; set; }
    }

    #endregion
}
