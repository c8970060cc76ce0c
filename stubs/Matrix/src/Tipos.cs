// Substituto dos tipos do cliente XMPP Matrix que o Tauro (Xmpp) usa: Jid, argumentos dos
// eventos, mensagem e presença (stanzas XMPP), tipos de mensagem e de presença, e o gerenciador
// de licença, que não guarda chave: a biblioteca segue sem licença, como no modo de avaliação.
using System;
using System.Linq;
using System.Xml.Linq;

namespace Matrix
{
    #region Jid

    /// <summary>
    /// Endereço XMPP "usuario@dominio/recurso".
    /// </summary>
    public class Jid
    {
        private readonly string texto;

        public Jid(string texto)
        {
            this.texto = texto ?? "";
        }

        public string Bare
        {
            get { return texto.Split('/')[0]; }
        }

        public string User
        {
            get { return Bare.Contains("@") ? Bare.Split('@')[0] : ""; }
        }

        public static implicit operator Jid(string texto)
        {
            return texto == null ? null : new Jid(texto);
        }

        public override string ToString()
        {
            return texto;
        }
    }

    #endregion

    #region Argumentos dos eventos

    public class EventArgs : System.EventArgs
    {
    }

    public class ExceptionEventArgs : EventArgs
    {
        public Exception Exception { get; private set; }

        public ExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }
    }

    #endregion
}

namespace Matrix.License
{
    public static class LicenseManager
    {
        /// <summary>
        /// O substituto não tem modo licenciado: nenhuma chave é aceita nem guardada.
        /// </summary>
        public static void SetLicense(string licenca)
        {
        }
    }
}

namespace Matrix.Xmpp
{
    public enum MessageType
    {
        normal, chat, groupchat, headline, error
    }

    public enum PresenceType
    {
        available, unavailable, subscribe, subscribed, unsubscribe, unsubscribed, probe, error
    }
}

namespace Matrix.Xmpp.Client
{
    #region Stanzas

    public class Message
    {
        public Jid To { get; set; }
        public Jid From { get; set; }
        public MessageType Type { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string Thread { get; set; }

        internal XElement ParaXml()
        {
            XNamespace ns = XmppClient.Cliente;
            XElement xml = new XElement(ns + "message", new XAttribute("type", Type.ToString()));
            if (To != null)
            {
                xml.Add(new XAttribute("to", To.ToString()));
            }
            foreach (var filho in new[] { new { Nome = "subject", Valor = Subject }, new { Nome = "body", Valor = Body }, new { Nome = "thread", Valor = Thread } })
            {
                if (filho.Valor != null)
                {
                    xml.Add(new XElement(ns + filho.Nome, filho.Valor));
                }
            }
            return xml;
        }

        internal static Message DeXml(XElement xml)
        {
            MessageType tipo;
            return new Message
            {
                To = (string)xml.Attribute("to"),
                From = (string)xml.Attribute("from"),
                Type = Enum.TryParse((string)xml.Attribute("type") ?? "normal", out tipo) ? tipo : MessageType.normal,
                Subject = XmppClient.Filho(xml, "subject"),
                Body = XmppClient.Filho(xml, "body"),
                Thread = XmppClient.Filho(xml, "thread")
            };
        }
    }

    public class Presence
    {
        public Jid From { get; set; }
        public PresenceType Type { get; set; }

        internal static Presence DeXml(XElement xml)
        {
            PresenceType tipo;
            return new Presence
            {
                From = (string)xml.Attribute("from"),
                Type = Enum.TryParse((string)xml.Attribute("type") ?? "available", out tipo) ? tipo : PresenceType.error
            };
        }
    }

    #endregion

    #region Argumentos dos eventos

    public class MessageEventArgs : EventArgs
    {
        public Message Message { get; private set; }

        public MessageEventArgs(Message message)
        {
            Message = message;
        }
    }

    public class PresenceEventArgs : EventArgs
    {
        public Presence Presence { get; private set; }

        public PresenceEventArgs(Presence presence)
        {
            Presence = presence;
        }
    }

    #endregion
}
