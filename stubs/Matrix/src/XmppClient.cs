// Substituto do Matrix.Xmpp.Client.XmppClient: cliente XMPP (RFC 6120/6121) sobre TCP, sem TLS.
// Open conecta em segundo plano a XmppDomain, porta GED_XMPP_PORT (5222), autentica com SASL PLAIN,
// liga um recurso e dispara OnLogin; com AutoRoster pede o roster e com AutoPresence anuncia a
// presença. Depois dispara OnMessage e OnPresence para as stanzas recebidas; falhas disparam
// OnError e o fim da conexão OnClose. Os eventos rodam no SynchronizationContext de quem chamou
// Open (a fila de mensagens de um formulário), ou na linha de leitura quando não há nenhum.
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace Matrix.Xmpp.Client
{
    public class XmppClient
    {
        #region Constantes

        internal const string Cliente = "jabber:client";
        private const string Sasl = "urn:ietf:params:xml:ns:xmpp-sasl";
        private const string Bind = "urn:ietf:params:xml:ns:xmpp-bind";

        private static readonly int Porta = int.Parse(Environment.GetEnvironmentVariable("GED_XMPP_PORT") ?? "5222");

        #endregion

        #region Atributos

        private readonly object trava = new object();
        private TcpClient conexao;
        private NetworkStream fluxo;
        private SynchronizationContext contexto;

        #endregion

        #region Propriedades e eventos

        public string Username { get; set; }
        public string Password { get; set; }
        public string XmppDomain { get; set; }
        public bool AutoPresence { get; set; }
        public bool AutoRoster { get; set; }

        public event EventHandler<MessageEventArgs> OnMessage;
        public event EventHandler<PresenceEventArgs> OnPresence;
        public event EventHandler<Matrix.EventArgs> OnLogin;
        public event EventHandler<Matrix.EventArgs> OnClose;
        public event EventHandler<ExceptionEventArgs> OnError;

        #endregion

        #region Métodos públicos

        /// <summary>
        /// Abre a conexão em segundo plano; com uma conexão já aberta (ou abrindo) não faz nada.
        /// </summary>
        public void Open()
        {
            lock (trava)
            {
                if (conexao != null)
                {
                    return;
                }
                conexao = new TcpClient();
            }
            contexto = SynchronizationContext.Current;
            new Thread(Executar) { IsBackground = true, Name = "XmppClient" }.Start();
        }

        public void Send(Message mensagem)
        {
            Enviar(mensagem.ParaXml().ToString(SaveOptions.DisableFormatting));
        }

        #endregion

        #region Sessão

        private void Executar()
        {
            try
            {
                conexao.Connect(XmppDomain, Porta);
                fluxo = conexao.GetStream();

                XmlReader leitor = AbrirFluxo();
                Proximo(leitor);
                string credenciais = Convert.ToBase64String(Encoding.UTF8.GetBytes("\0" + Username + "\0" + Password));
                Enviar("<auth xmlns='" + Sasl + "' mechanism='PLAIN'>" + credenciais + "</auth>");
                if (Proximo(leitor)?.Name.LocalName != "success")
                {
                    throw new InvalidOperationException("O servidor XMPP recusou a autenticação de " + Username + ".");
                }

                leitor = AbrirFluxo();
                Proximo(leitor);
                Enviar("<iq type='set' id='bind'><bind xmlns='" + Bind + "'/></iq>");
                if ((string)Proximo(leitor)?.Attribute("type") != "result")
                {
                    throw new InvalidOperationException("O servidor XMPP não ligou um recurso à sessão.");
                }

                Disparar(() => OnLogin?.Invoke(this, new Matrix.EventArgs()));
                if (AutoRoster)
                {
                    Enviar("<iq type='get' id='roster'><query xmlns='jabber:iq:roster'/></iq>");
                }
                if (AutoPresence)
                {
                    Enviar("<presence/>");
                }

                XElement stanza;
                while ((stanza = Proximo(leitor)) != null)
                {
                    if (stanza.Name.LocalName == "message")
                    {
                        var e = new MessageEventArgs(Message.DeXml(stanza));
                        Disparar(() => OnMessage?.Invoke(this, e));
                    }
                    else if (stanza.Name.LocalName == "presence")
                    {
                        var e = new PresenceEventArgs(Presence.DeXml(stanza));
                        Disparar(() => OnPresence?.Invoke(this, e));
                    }
                }
            }
            catch (Exception ex)
            {
                Disparar(() => OnError?.Invoke(this, new ExceptionEventArgs(ex)));
            }
            finally
            {
                lock (trava)
                {
                    conexao.Close();
                    conexao = null;
                    fluxo = null;
                }
                Disparar(() => OnClose?.Invoke(this, new Matrix.EventArgs()));
            }
        }

        /// <summary>
        /// Manda o cabeçalho de um fluxo novo e lê o do servidor.
        /// </summary>
        private XmlReader AbrirFluxo()
        {
            Enviar("<?xml version='1.0'?><stream:stream to='" + XmppDomain + "' xmlns='" + Cliente + "' xmlns:stream='http://etherx.jabber.org/streams' version='1.0'>");
            XmlReader leitor = XmlReader.Create(fluxo, new XmlReaderSettings { IgnoreWhitespace = true, DtdProcessing = DtdProcessing.Prohibit, CloseInput = false });
            leitor.MoveToContent();
            return leitor;
        }

        /// <summary>
        /// A próxima stanza do fluxo, ou null no fim dele. Lê só a subárvore, sem esperar a seguinte.
        /// </summary>
        private static XElement Proximo(XmlReader leitor)
        {
            while (leitor.Read())
            {
                if (leitor.NodeType == XmlNodeType.Element && leitor.Depth == 1)
                {
                    using (XmlReader subarvore = leitor.ReadSubtree())
                    {
                        return XElement.Load(subarvore);
                    }
                }
                if (leitor.NodeType == XmlNodeType.EndElement && leitor.Depth == 0)
                {
                    return null;
                }
            }
            return null;
        }

        private void Enviar(string xml)
        {
            lock (trava)
            {
                if (fluxo == null)
                {
                    throw new InvalidOperationException("A conexão XMPP não está aberta.");
                }
                byte[] bytes = Encoding.UTF8.GetBytes(xml);
                fluxo.Write(bytes, 0, bytes.Length);
            }
        }

        private void Disparar(Action evento)
        {
            if (contexto != null)
            {
                contexto.Post(_ => evento(), null);
            }
            else
            {
                evento();
            }
        }

        internal static string Filho(XElement xml, string nome)
        {
            return xml.Elements().FirstOrDefault(e => e.Name.LocalName == nome)?.Value;
        }

        #endregion
    }
}
