using System;
using System.Windows.Forms;
using _ixvivex.Dominus;
using _ixvivex.Tauro.Components.ApplicationSettings;
using Xunit;

namespace GED.Tests.Inicio
{
    /// <summary>
    /// Login por CPF e senha contra o banco (dados da primeira execução: CPF 11111111111, senha
    /// 123456). Os testes desta classe rodam em sequência, pois a troca de senha mexe no mesmo
    /// usuário. Os que abrem o diálogo rodam sob xvfb-run.
    /// </summary>
    public class LoginTests
    {
        #region Constantes

        private const string Cpf = "11111111111";
        private const string Senha = "123456";

        #endregion

        #region Testes

        [Fact]
        public void LoginAceitaCpfESenhaCorretos()
        {
            using (Login login = new Login("GED", "Gestão Eletrônica de Documentos", 12))
            {
                // Confere antes de abrir o diálogo: uma falha de banco ali mostraria uma mensagem.
                Assert.NotNull(login.Autenticar(Cpf, Senha));

                // O botão Entrar do diálogo, com o CPF digitado com pontuação.
                login.Shown += (s, e) => login.BeginInvoke((Action)(() =>
                {
                    Controle<TextBox>(login, "txtCpf").Text = "111.111.111-11";
                    Controle<TextBox>(login, "txtSenha").Text = Senha;
                    Controle<Button>(login, "btnOk").PerformClick();
                }));

                Assert.Equal(DialogResult.OK, login.ShowDialog());

                Usuario usuario = login.Usuario;
                Assert.NotNull(usuario);
                Assert.Equal(Cpf, usuario.NuCpf);
                Assert.Equal("Administrador", usuario.NmUsuario);
                Assert.Equal("Administrador", usuario.NmPerfil);
                Assert.Equal(1, usuario.SqGrupoEmpresa);
                Assert.Equal("Municípios da Bahia", usuario.NmGrupoEmpresa);
                Assert.True(usuario.Root);

                // A sessão guarda o usuário e o sistema para os componentes (UGBox, DocGrid).
                Assert.Equal(Cpf, RuntimeInfo.Instance.NuCpf);
                Assert.Equal(12, new AppConfiguracao().SqSistema);
            }
        }

        [Fact]
        public void LoginRecusaSenhaErrada()
        {
            using (Login login = new Login("GED", "Gestão Eletrônica de Documentos", 12))
            {
                Assert.Null(login.Autenticar(Cpf, "654321"));
                Assert.Null(login.Autenticar("22222222222", Senha));
                Assert.Null(login.Usuario);
            }
        }

        [Fact]
        public void AlterarSenhaTrocaESoAceitaASenhaAtual()
        {
            using (Login login = new Login("GED", "Gestão de Documentos", 12, true))
            {
                login.NuCpf = Cpf;

                Assert.False(login.AlterarSenha(Cpf, "errada", "nova123"));
                Assert.True(login.AlterarSenha(Cpf, Senha, "nova123"));

                try
                {
                    Assert.Null(login.Autenticar(Cpf, Senha));
                    Assert.NotNull(login.Autenticar(Cpf, "nova123"));
                }
                finally
                {
                    // Volta à senha da primeira execução.
                    Assert.True(login.AlterarSenha(Cpf, "nova123", Senha));
                }
            }
        }

        #endregion

        #region Auxiliares

        private static T Controle<T>(Control pai, string nome) where T : Control
        {
            return (T)pai.Controls.Find(nome, true)[0];
        }

        #endregion
    }
}
