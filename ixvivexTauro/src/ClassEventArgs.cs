/*
 * Event argument types that carry a search result view, a selected text, or an XMPP message with
 * its user, action and related collection. Each value is set only by a constructor and exposed
 * through read-only getters, so a handler sees just what the raiser passed.
 */
using System;
using System.Collections;
using System.Data;

namespace _ixvivex.Tauro
{ 
    public class PesquisarEventArgs : EventArgs
    {
        public DataView DefaultView { get; private set; }
        public PesquisarEventArgs(DataView defaultView)
        {
            this.DefaultView = defaultView;
        }
    }

    public class SelectedItemEventArgs : EventArgs
    {
        public string Text { get; private set; }
        public SelectedItemEventArgs(string text)
        {
            this.Text = text;
        }
    }

    public class XmppMessageEventArgs : EventArgs
    {
        public string NuCpfUsuario { get; private set; }
        public string Message { get; private set; }
        public string Action { get; private set; }
        /// <summary>
        /// The Hashtable reference is stored as given, so later changes the raiser makes to it are
        /// visible to handlers.
        /// </summary>
        public Hashtable MessageCollection { get; private set; }
        public bool TimeoutExpired { get; private set; }

        public XmppMessageEventArgs(string Action, string NuCpfUsuario, string Message, System.Collections.Hashtable MessageCollection)
        {
            this.Action = Action;
            this.NuCpfUsuario = NuCpfUsuario;
            this.Message = Message;
            this.MessageCollection = MessageCollection;
        }

        /// <summary>
        /// The four-argument constructor leaves TimeoutExpired at false, so this overload is the
        /// only way to report an expired timeout.
        /// </summary>
        public XmppMessageEventArgs(string Action, string NuCpfUsuario, string Message, System.Collections.Hashtable MessageCollection, bool TimeoutExpired)
        {
            this.Action = Action;
            this.NuCpfUsuario = NuCpfUsuario;
            this.Message = Message;
            this.MessageCollection = MessageCollection;
            this.TimeoutExpired = TimeoutExpired;
        }
    }
}
