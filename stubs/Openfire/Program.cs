// Substituto do servidor Openfire (XMPP, RFC 6120/6121, sem TLS) em 127.0.0.1: aceita SASL PLAIN
// de qualquer usuário cuja senha seja GED_XMPP_SENHA, liga um recurso à sessão e a grava na tabela
// usuario_online (lida por OpenFire.dbo.pd_UsuarioOnline, database/80_openfire.sql), que perde a
// linha quando a sessão termina. Todos os usuários conectados se veem (um roster compartilhado):
// a presença de cada um vai para os outros, e cada um recebe a dos que já estão disponíveis. Uma
// mensagem vai para as sessões do usuário do destinatário; a um usuário desconectado, é descartada.
//
// Configurações (variáveis de ambiente): GED_XMPP_PORT (5222), GED_XMPP_SENHA
// (XMPP_PASSWORD_PLACEHOLDER, a senha que o Tauro manda), GED_PG_HOST (127.0.0.1), GED_PG_PORT
// (5432), GED_PG_DATABASE (ged); o PostgreSQL é acessado como o usuário ged (senha ged).

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Npgsql;

namespace GED.Substitutos.Openfire
{
    public static class Program
    {
        #region Configurações

        public static readonly string Senha = Configuracao("GED_XMPP_SENHA", "XMPP_PASSWORD_PLACEHOLDER");
        public static readonly List<Sessao> Sessoes = new List<Sessao>();
        public static NpgsqlDataSource Banco;

        private static string Configuracao(string nome, string padrao)
        {
            string valor = Environment.GetEnvironmentVariable(nome);
            return string.IsNullOrEmpty(valor) ? padrao : valor;
        }

        #endregion

        #region Início

        public static void Main(string[] args)
        {
            Banco = NpgsqlDataSource.Create("Host=" + Configuracao("GED_PG_HOST", "127.0.0.1") + ";Port=" + Configuracao("GED_PG_PORT", "5432")
                + ";Database=" + Configuracao("GED_PG_DATABASE", "ged") + ";Username=ged;Password=ged");
            // As sessões de uma execução anterior não existem mais.
            Executar("DELETE FROM usuario_online");

            int porta = int.Parse(Configuracao("GED_XMPP_PORT", "5222"));
            var ouvinte = new TcpListener(IPAddress.Loopback, porta);
            ouvinte.Start();
            Console.WriteLine("Substituto do Openfire ouvindo em 127.0.0.1:" + porta);
            while (true)
            {
                var sessao = new Sessao(ouvinte.AcceptTcpClient());
                new Thread(sessao.Executar) { IsBackground = true }.Start();
            }
        }

        public static void Executar(string sql, params object[] valores)
        {
            using (NpgsqlCommand comando = Banco.CreateCommand(sql))
            {
                foreach (object valor in valores)
                {
                    comando.Parameters.Add(new NpgsqlParameter { Value = valor });
                }
                comando.ExecuteNonQuery();
            }
        }

        #endregion
    }

    public class Sessao
    {
        #region Atributos

        private const string Cliente = "jabber:client";
        private readonly TcpClient conexao;
        private readonly NetworkStream fluxo;
        private string dominio;
        private bool disponivel;

        public string Usuario { get; private set; }
        public string Jid { get; private set; }

        public Sessao(TcpClient conexao)
        {
            this.conexao = conexao;
            fluxo = conexao.GetStream();
        }

        #endregion

        #region Sessão

        public void Executar()
        {
            try
            {
                XmlReader leitor = AbrirFluxo("<mechanisms xmlns='urn:ietf:params:xml:ns:xmpp-sasl'><mechanism>PLAIN</mechanism></mechanisms>");
                XElement auth = Proximo(leitor);
                string[] partes = Encoding.UTF8.GetString(Convert.FromBase64String(auth?.Value ?? "")).Split('\0');
                // Any username is accepted when its password equals Program.Senha, whereas
                // Openfire checks each user's own password in its user store.
                if (auth?.Name.LocalName != "auth" || (string)auth.Attribute("mechanism") != "PLAIN" || partes.Length != 3 || partes[1] == "" || partes[2] != Program.Senha)
                {
                    Enviar("<failure xmlns='urn:ietf:params:xml:ns:xmpp-sasl'><not-authorized/></failure></stream:stream>");
                    return;
                }
                Usuario = partes[1];
                Enviar("<success xmlns='urn:ietf:params:xml:ns:xmpp-sasl'/>");

                leitor = AbrirFluxo("<bind xmlns='urn:ietf:params:xml:ns:xmpp-bind'/>");
                XElement stanza;
                while ((stanza = Proximo(leitor)) != null)
                {
                    switch (stanza.Name.LocalName)
                    {
                        case "iq":
                            ResponderIq(stanza);
                            break;
                        case "presence":
                            ReceberPresenca(stanza);
                            break;
                        // Routing uses only the part of the to address before '@', so every
                        // session of that user gets the message whatever domain or resource is
                        // named. Openfire delivers to the named resource when it is online, and
                        // stores a message for an offline user instead of dropping it.
                        case "message" when Jid != null:
                            stanza.SetAttributeValue("from", Jid);
                            string destino = ((string)stanza.Attribute("to") ?? "").Split('@')[0];
                            Repassar(s => s.Usuario == destino, stanza);
                            break;
                    }
                }
                Enviar("</stream:stream>");
            }
            catch (Exception ex) when (ex is IOException || ex is XmlException || ex is FormatException || ex is SocketException)
            {
            }
            finally
            {
                Encerrar();
            }
        }

        private void ResponderIq(XElement iq)
        {
            XElement consulta = iq.Elements().FirstOrDefault();
            XElement resposta = new XElement(XName.Get("iq", Cliente), new XAttribute("type", "result"), new XAttribute("id", (string)iq.Attribute("id") ?? ""));
            if (consulta?.Name.LocalName == "bind" && Jid == null)
            {
                string recurso = consulta.Elements().FirstOrDefault(e => e.Name.LocalName == "resource")?.Value;
                Jid = Usuario + "@" + dominio + "/" + (string.IsNullOrEmpty(recurso) ? Guid.NewGuid().ToString("N").Substring(0, 8) : recurso);
                Program.Executar("INSERT INTO usuario_online (nu_cpf, recurso) VALUES ($1, $2) ON CONFLICT DO NOTHING", Usuario, Recurso());
                lock (Program.Sessoes)
                {
                    Program.Sessoes.Add(this);
                }
                resposta.Add(new XElement(consulta.Name, new XElement(consulta.Name.Namespace + "jid", Jid)));
            }
            else if (consulta?.Name.LocalName == "query" && consulta.Name.NamespaceName == "jabber:iq:roster")
            {
                // O roster compartilhado não tem itens guardados: as presenças dos conectados chegam sozinhas.
                resposta.Add(new XElement(consulta.Name));
            }
            else if ((string)iq.Attribute("type") == "get" || (string)iq.Attribute("type") == "set")
            {
                // Every other get or set, service discovery and ping included, gets
                // service-unavailable here, whereas Openfire answers those queries.
                resposta.SetAttributeValue("type", "error");
                resposta.Add(new XElement(XName.Get("error", Cliente), new XAttribute("type", "cancel"),
                    new XElement(XName.Get("service-unavailable", "urn:ietf:params:xml:ns:xmpp-stanzas"))));
            }
            else
            {
                return;
            }
            Enviar(resposta.ToString(SaveOptions.DisableFormatting));
        }

        private void ReceberPresenca(XElement presenca)
        {
            string tipo = (string)presenca.Attribute("type");
            // Subscription requests, their answers and probes are dropped here, whereas Openfire
            // processes them and keeps the roster subscriptions.
            if (Jid == null || (tipo != null && tipo != "unavailable"))
            {
                return;
            }
            bool primeira = tipo == null && !disponivel;
            disponivel = tipo == null;
            presenca.SetAttributeValue("from", Jid);
            Repassar(s => s != this, presenca);
            if (primeira)
            {
                List<Sessao> outras;
                lock (Program.Sessoes)
                {
                    outras = Program.Sessoes.Where(s => s != this && s.disponivel).ToList();
                }
                foreach (Sessao outra in outras)
                {
                    Enviar(new XElement(XName.Get("presence", Cliente), new XAttribute("from", outra.Jid)).ToString(SaveOptions.DisableFormatting));
                }
            }
        }

        private void Encerrar()
        {
            bool estava;
            lock (Program.Sessoes)
            {
                estava = Program.Sessoes.Remove(this);
            }
            if (estava)
            {
                Program.Executar("DELETE FROM usuario_online WHERE nu_cpf = $1 AND recurso = $2", Usuario, Recurso());
                if (disponivel)
                {
                    Repassar(s => true, new XElement(XName.Get("presence", Cliente), new XAttribute("from", Jid), new XAttribute("type", "unavailable")));
                }
            }
            conexao.Close();
        }

        #endregion

        #region Fluxo

        /// <summary>
        /// Lê o cabeçalho do fluxo do cliente e responde com o seu e com os recursos oferecidos.
        /// </summary>
        private XmlReader AbrirFluxo(string recursos)
        {
            XmlReader leitor = XmlReader.Create(fluxo, new XmlReaderSettings { IgnoreWhitespace = true, DtdProcessing = DtdProcessing.Prohibit, CloseInput = false });
            leitor.MoveToContent();
            dominio = leitor.GetAttribute("to") ?? "localhost";
            Enviar("<?xml version='1.0'?><stream:stream xmlns='" + Cliente + "' xmlns:stream='http://etherx.jabber.org/streams' id='"
                + Guid.NewGuid().ToString("N") + "' from='" + System.Security.SecurityElement.Escape(dominio) + "' version='1.0'><stream:features>" + recursos + "</stream:features>");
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

        /// <summary>
        /// Manda a stanza às sessões escolhidas; a falha de uma delas não atinge as outras.
        /// </summary>
        private static void Repassar(Func<Sessao, bool> escolher, XElement stanza)
        {
            List<Sessao> destinos;
            lock (Program.Sessoes)
            {
                destinos = Program.Sessoes.Where(escolher).ToList();
            }
            foreach (Sessao destino in destinos)
            {
                try
                {
                    destino.Enviar(stanza.ToString(SaveOptions.DisableFormatting));
                }
                catch (IOException)
                {
                }
            }
        }

        private void Enviar(string xml)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(xml);
            lock (fluxo)
            {
                fluxo.Write(bytes, 0, bytes.Length);
            }
        }

        private string Recurso()
        {
            return Jid.Substring(Jid.IndexOf('/') + 1);
        }

        #endregion
    }
}
