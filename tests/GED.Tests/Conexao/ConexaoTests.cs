using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using _ixvivex.Dados;
using _ixvivex.Dados.Security;
using _ixvivex.Tauro.Components.WebAPIConnection;
using _ixvivex.Tauro.Components.WebAPIConnection.Service;
using Persistence.Dados;
using Xunit;

namespace GED.Tests.Conexao
{
    /// <summary>
    /// A cadeia de conexão do início do GED: do substituto do serviço web (stubs/WebApi, iniciado
    /// por stubs/iniciar.sh) e do ConnectionString.xml ao lado do programa. Os dois testes mexem na
    /// mesma SingletonConnection e por isso ficam na mesma classe (executados um de cada vez).
    /// </summary>
    public class ConexaoTests
    {
        #region Auxiliares

        /// <summary>
        /// A cadeia gravada no ConnectionString.xml copiado para a pasta dos testes; o substituto do
        /// serviço web entrega a mesma para o sistema 12.
        /// </summary>
        private static string CadeiaDoArquivo()
        {
            XmlDocument documento = new XmlDocument();
            documento.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConnectionString.xml"));
            return documento.DocumentElement.InnerText.Trim();
        }

        #endregion

        #region Testes

        [Fact]
        public void CadeiaVemDoServicoWeb()
        {
            string esperada = CadeiaDoArquivo();
            SingletonConnection.Instance.String = null;

            try
            {
                using (WebAPIConnectionForm form = new WebAPIConnectionForm())
                {
                    form.SqSistema = 12;

                    // A requisição que o BackgroundWorker do formulário faz.
                    WebAPIConnectionService api = (WebAPIConnectionService)typeof(WebAPIConnectionForm)
                        .GetField("api", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                    string resposta = api.S();

                    Assert.False(string.IsNullOrEmpty(resposta));
                    Assert.DoesNotContain("Data Source", resposta);

                    // O fim da requisição: o formulário decifra a resposta para RSC e fecha com OK.
                    typeof(WebAPIConnectionForm)
                        .GetMethod("backgroundWorker_RunWorkerCompleted", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(form, new object[] { form, new RunWorkerCompletedEventArgs(resposta, null, false) });

                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }

                Assert.Equal(esperada, RSC.Instance.S);
                Assert.Equal(esperada, SingletonConnection.Instance.String);
                Assert.Equal(esperada, ConnectionString.Get());
            }
            finally
            {
                SingletonConnection.Instance.String = null;
            }
        }

        [Fact]
        public void CadeiaVemDoArquivo()
        {
            SingletonConnection.Instance.String = null;
            DialogResult resultado;

            using (WebAPIConnectionForm form = new WebAPIConnectionForm())
            using (Timer limite = new Timer())
            {
                form.SqSistema = 12;

                // Se o formulário não fechar sozinho, fecha com Cancel e o teste falha.
                limite.Interval = 15000;
                limite.Tick += (s, e) =>
                {
                    limite.Stop();
                    form.DialogResult = DialogResult.Cancel;
                };
                limite.Start();

                resultado = form.ShowDialog();
            }

            Assert.Equal(DialogResult.OK, resultado);
            Assert.Null(SingletonConnection.Instance.String);
            Assert.Equal(CadeiaDoArquivo(), ConnectionString.Get());
            Assert.Contains("Initial Catalog=", ConnectionString.Get());
        }

        #endregion
    }
}
