using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using _ixvivex.Dados;
using _ixvivex.Dominus;
using _ixvivex.Tauro;
using GED.Tests.RegrasDeNegocio;
using Xunit;

namespace GED.Tests.Mensagens
{
    /// <summary>
    /// Mensagens entre usuários (Xmpp) pelo substituto do Openfire (stubs/Openfire, iniciado por
    /// stubs/iniciar.sh). Cada teste usa CPFs novos; as conexões ficam abertas até o fim do processo.
    /// Os eventos do cliente chegam pela fila de mensagens do Windows Forms, que os testes esvaziam.
    /// </summary>
    public class XmppTests : IDisposable
    {
        #region Preparação

        private readonly SynchronizationContext contextoAnterior = SynchronizationContext.Current;

        public XmppTests()
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        }

        public void Dispose()
        {
            SynchronizationContext.SetSynchronizationContext(contextoAnterior);
        }

        private static string NovoCpf()
        {
            return "9" + new Random().Next(100000000, 999999999) + "0";
        }

        private static bool Esperar(Func<bool> condicao, int milissegundos = 10000)
        {
            Stopwatch relogio = Stopwatch.StartNew();
            while (!condicao() && relogio.ElapsedMilliseconds < milissegundos)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condicao();
        }

        private static Xmpp Conectar(string nuCpf)
        {
            Xmpp xmpp = new Xmpp();
            xmpp.Connect(new Usuario { NuCpf = nuCpf });
            Assert.True(Esperar(() => xmpp.Connected));
            return xmpp;
        }

        #endregion

        #region Testes

        [Fact]
        public void DoisUsuariosSeVeemETrocamMensagens()
        {
            string cpfA = NovoCpf(), cpfB = NovoCpf();
            List<string> vistosPorA = new List<string>();
            XmppMessageEventArgs recebidaPorB = null, respostaParaA = null;

            Xmpp a = Conectar(cpfA);
            a.OnXmppUserPresenceChanged += (usuario, online) => vistosPorA.Add(usuario + (online ? "+" : "-"));
            a.OnXmppMessage += e => { };
            Xmpp b = Conectar(cpfB);
            b.OnXmppMessage += e => recebidaPorB = e;

            Assert.True(Esperar(() => vistosPorA.Contains(cpfB + "+")));
            Assert.True(a.UserIsOnline(cpfB));

            // Um pedido com resposta: a resposta (mesma ação, vinda do destinatário) chama a função.
            a.SendMessage(cpfB, "consulta", "Olá", r => respostaParaA = r);
            Assert.True(Esperar(() => recebidaPorB != null));
            Assert.Equal("consulta", recebidaPorB.Action);
            Assert.Equal(cpfA, recebidaPorB.NuCpfUsuario);
            Assert.Equal("Olá", recebidaPorB.Message);
            Assert.Empty(recebidaPorB.MessageCollection);

            b.SendMessage(cpfA, "consulta", "Resposta", new Hashtable { { "id", "42" }, { "tipo", "pdf" } });
            Assert.True(Esperar(() => respostaParaA != null));
            Assert.Equal("Resposta", respostaParaA.Message);
            Assert.Equal("42", respostaParaA.MessageCollection["id"]);
            Assert.Equal("pdf", respostaParaA.MessageCollection["tipo"]);
            Assert.False(respostaParaA.TimeoutExpired);
        }

        [Fact]
        public void SemConexaoOuComDestinatarioDesconectadoNadaEhEnviado()
        {
            string cpfA = NovoCpf(), cpfB = NovoCpf(), cpfDesconectado = NovoCpf();
            List<string> recebidasPorB = new List<string>();

            Xmpp a = Conectar(cpfA);
            Xmpp b = Conectar(cpfB);
            b.OnXmppMessage += e => recebidasPorB.Add(e.Message);

            // Um usuário já conectado não abre uma segunda sessão.
            Xmpp outraSessaoDeA = new Xmpp();
            outraSessaoDeA.Connect(new Usuario { NuCpf = cpfA });

            new Xmpp().SendMessage(cpfB, "aviso", "sem conexão");
            Assert.False(a.UserIsOnline(cpfDesconectado));
            // Nada é montado: o valor nulo, que lançaria exceção ao montar a mensagem, nem é lido.
            a.SendMessage(cpfDesconectado, "aviso", "para ninguém", new Hashtable { { "id", null } });

            a.SendMessage(cpfB, "aviso", "entregue");
            Assert.True(Esperar(() => recebidasPorB.Count > 0));
            Esperar(() => false, 1000);
            Assert.Equal(new[] { "entregue" }, recebidasPorB);
            Assert.False(outraSessaoDeA.Connected);
        }

        [Fact]
        public void ReconectaQuandoOServidorDeixaDeListarOUsuario()
        {
            // O servidor ainda lista uma sessão que caiu: enquanto isso nenhuma conexão é aberta.
            string cpf = NovoCpf();
            BancoDeTeste.Executar("INSERT INTO usuario_online (nu_cpf, recurso) VALUES (@c, 'caiu')", "@c", cpf);
            Xmpp xmpp = new Xmpp();
            xmpp.Connect(new Usuario { NuCpf = cpf });
            Esperar(() => false, 1000);
            Assert.False(xmpp.Connected);

            BancoDeTeste.Executar("DELETE FROM usuario_online WHERE nu_cpf = @c", "@c", cpf);
            Assert.True(Esperar(() => xmpp.Connected));
        }

        #endregion
    }
}
