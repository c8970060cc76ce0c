using _ixvivex.Dados;
using _ixvivex.Dados.Utils;
using _ixvivex.Dominus;
using _ixvivex.Funcoes;
using _ixvivex.Tauro.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Management;
using System.Reflection;
using System.Windows.Forms;

namespace _ixvivex.Tauro.Components
{
    /// <summary>
    /// Classe responsável por realizar o up3 automático quando abre a aplicação, verifica a versão disponível para download e compara com a versão da aplicação atual, caso seja menor,
    /// realiza o download da nova versão do sistema.
    /// </summary>
    /// <remarks>
    ///Dependências : Nenhuma.
    /// </remarks>
    ///<example>
    /// Exemplo de utilização:
    /// <code>
    ///this.Up3a.Start();
    /// </code>
    ///</example>
    public class Up3Async : Component
    {
        private int onlineVersion;
        private string softwareName;
        private string pathDownload;
        private int idDonwload;

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

        private BackgroundWorker bgwVersao = new BackgroundWorker();

        /// <summary>
        /// Construtor
        /// </summary>
        public Up3Async()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="container">Container</param>
        public Up3Async(System.ComponentModel.IContainer container)
        {
            container.Add(this);

            InitializeComponent();
        }

        /// <summary>
        /// Inicia o uptade de versão do Up3
        /// </summary>
        public void Start()
        {
            createFolder();

            softwareName = Assembly.GetEntryAssembly().GetName().Name;

            bgwVersao.DoWork += new DoWorkEventHandler(BgwVersao_DoWork);
            bgwVersao.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BgwVersao_RunWorkerCompleted);

            timer.Interval = 300000; // 5 minutos
            timer.Tick += new EventHandler(Timer_Tick);
            timer.Enabled = true;
        }

        /// <summary>
        /// Método que salva o log de inicio do download no banco de dados
        /// </summary>
        public void saveBeginDownload(int idServidor)
        {
            try
            {
                AppConfiguracao app = new AppConfiguracao();

                IpDetails ip = IpLocalization.getIpDetails();

                clsAcessoDados oDados = new clsAcessoDados();
                oDados._ixvivexAddParametro("@id_download", SqlDbType.Int, ParameterDirection.Output);
                oDados._ixvivexAddParametro("@sq_grupoEmpresa", SqlDbType.Int, ApplicationSettings.RuntimeInfo.Instance.SqGrupoEmpresa);
                oDados._ixvivexAddParametro("@nu_cpf", SqlDbType.Char, ApplicationSettings.RuntimeInfo.Instance.NuCpf);
                oDados._ixvivexAddParametro("@sq_sistema", SqlDbType.Int, app.SqSistema);

                oDados._ixvivexAddParametro("@nu_ip", SqlDbType.VarChar, ip.IP);
                oDados._ixvivexAddParametro("@nm_provedorInternet", SqlDbType.VarChar, ip.Organization);
                oDados._ixvivexAddParametro("@nm_hostInternet", SqlDbType.VarChar, ip.HostName);
                oDados._ixvivexAddParametro("@nm_computador", SqlDbType.VarChar, SystemInformation.ComputerName);
                oDados._ixvivexAddParametro("@ds_resolucaoMonitor", SqlDbType.VarChar, getScreenResolution());
                oDados._ixvivexAddParametro("@ds_versaoOS", SqlDbType.VarChar, GetOSFriendlyName());
                oDados._ixvivexAddParametro("@nm_pais", SqlDbType.VarChar, ip.Country);
                oDados._ixvivexAddParametro("@nm_estado", SqlDbType.VarChar, ip.State);
                oDados._ixvivexAddParametro("@nm_cidade", SqlDbType.VarChar, ip.City);
                oDados._ixvivexAddParametro("@nu_latitude", SqlDbType.VarChar, ip.Latitude);
                oDados._ixvivexAddParametro("@nu_longitude", SqlDbType.VarChar, ip.Longitude);

                oDados._ixvivexAddParametro("@id_servidor", SqlDbType.Int, idServidor);

                oDados._ixvivexExecProcedure("[alriRia_Componentes].dbo.pd_Up3Async_SalvarInicioDownload");

                this.idDonwload = Convert.ToInt32(oDados.Parametros["@id_download"].Value.ToString());
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Método que salva o log de fim do download no banco de dados
        /// </summary>
        /// <param name="e"></param>
        public void saveEndDownload(AsyncCompletedEventArgs e)
        {
            if (this.idDonwload > 0)
            {
                clsAcessoDados oDados = new clsAcessoDados();
                oDados._ixvivexAddParametro("@id_download", SqlDbType.Int, this.idDonwload);
                oDados._ixvivexAddParametro("@fl_falha", SqlDbType.Bit, (e.Error != null));
                if (e.Error != null)
                    oDados._ixvivexAddParametro("@ds_exception", SqlDbType.VarChar, e.Error.Message);

                oDados._ixvivexExecProcedure("[alriRia_Componentes].dbo.pd_Up3Async_SalvarFimDownload");
            }
        }

        /// <summary>
        /// Obtém a resolução do monitor
        /// </summary>
        /// <returns></returns>
        private static string getScreenResolution()
        {
            return SystemInformation.VirtualScreen.Width.ToString() + "x" + SystemInformation.VirtualScreen.Height.ToString();
        }

        /// <summary>
        /// Obtém as informações do sistema operacional
        /// </summary>
        /// <returns></returns>
        private static string GetOSFriendlyName()
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                return Environment.OSVersion.VersionString;

            string result = string.Empty;
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem"))
            using (ManagementObjectCollection sistemas = searcher.Get())
            {
                foreach (ManagementObject os in sistemas)
                {
                    result = os["Caption"].ToString();
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Método que cria a pasta de objetos temporários caso não exista 
        /// </summary>
        private void createFolder()
        {
            this.pathDownload = Funcoes.getPathByAssembly() + "Up3Async";

            if (!Directory.Exists(pathDownload))
                Directory.CreateDirectory(this.pathDownload);
        }

        /// <summary>
        /// Método que fica escutando a thread se foi finalizada, caso não tenha acontencido erros, renomeia o arquivo temporario para zip, necessario para realizar uma nova consulta
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BgwVersao_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                if (e.Result != null)
                {
                    string path = e.Result.ToString();
                    if (!string.IsNullOrEmpty(path))
                    {
                        FileInfo fileInfo = new FileInfo(path);
                        if (fileInfo.Exists)
                        {
                            string newName = fileInfo.Name.Replace(".tmp", ".zip");
                            fileInfo.Rename(newName);
                        }
                    }
                }
            }
            else
                this.deleteAllTempFiles();
        }

        /// <summary>
        /// Método que deleta todos os arquivo temporarios (tmp) da pasta 
        /// </summary>
        private void deleteAllTempFiles()
        {
            string[] files = Directory.GetFiles(pathDownload, "*.tmp");
            foreach (string item in files)
            {
                try
                {
                    File.Delete(item);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Método que verifica a nova versão do sistema e faz o download 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BgwVersao_DoWork(object sender, DoWorkEventArgs e)
        {
            createFolder();

            SistemaConfiguracao versaoInternet = Sistema.getVersaoInternet(new AppConfiguracao().SqSistema, true);
            int localVersion = Funcoes.getVersaoAtual(softwareName);
            onlineVersion = versaoInternet.NrVersao;
            string targetTempPath = Path.Combine(pathDownload, softwareName + "-" + onlineVersion + ".tmp");
            string targetPath = Path.Combine(pathDownload, softwareName + "-" + onlineVersion + ".zip");

            if (onlineVersion > localVersion)
            {
                if (!File.Exists(targetTempPath))
                {
                    if (!File.Exists(targetPath))
                    {
                        this.idDonwload = 0;

                        // Sem nenhum servidor que tenha entregado o arquivo, o temporário (parcial ou vazio) é apagado
                        // para não ser renomeado a zip; a próxima consulta tenta de novo.
                        if (DownloadNewVersion(targetTempPath))
                            e.Result = targetTempPath;
                        else
                            File.Delete(targetTempPath);
                    }
                }
            }
        }

        /// <summary>
        /// Método que faz o download das versões mais recentes do sistema
        /// </summary>
        /// <param name="targetTempPath"></param>
        /// <returns>Se algum servidor entregou o arquivo</returns>
        private bool DownloadNewVersion(string targetTempPath)
        {
            Up3AsyncData up3Async = new Up3AsyncData();
            
            //obtém servidores
            List<Up3AsyncServidor> listaServidores = up3Async.GetServerCollection();
            bool success = false;

            for (int i = 0; i < listaServidores.Count; i++)
            {
                Up3AsyncServidor server = listaServidores[i];
                if (server.TpProtocolo == "google")
                {
                    DonwloadByGoogle donwloadByGoogle = new DonwloadByGoogle();
                    donwloadByGoogle.StartedBytesTransferred += (object sender, EventArgs e) =>
                    {
                        saveBeginDownload(server.IdServidor);
                    };
                    donwloadByGoogle.DownloadFileCompleted += (object sender, AsyncCompletedEventArgs e) =>
                    {
                        success = (e.Error == null);
                        saveEndDownload(e);
                    };
                    donwloadByGoogle.Download(softwareName, targetTempPath);
                }
                else if (server.TpProtocolo == "http")
                {
                    DownloadByHttp donwloadByHttp = new DownloadByHttp();
                    donwloadByHttp.StartedBytesTransferred += (object sender, EventArgs e) =>
                    {
                        saveBeginDownload(server.IdServidor);
                    };
                    donwloadByHttp.DownloadFileCompleted += (object sender, AsyncCompletedEventArgs e) =>
                    {
                        success = (e.Error == null);
                        saveEndDownload(e);
                    };
                    donwloadByHttp.Download(server, softwareName, targetTempPath);
                }
                else if (server.TpProtocolo == "ftp")
                {
                    DownloadByFtp downloadByFtp = new DownloadByFtp();
                    downloadByFtp.StartedBytesTransferred += (object sender, EventArgs e) =>
                    {
                        saveBeginDownload(server.IdServidor);
                    };
                    downloadByFtp.DownloadFileCompleted += (object sender, AsyncCompletedEventArgs e) =>
                    {
                        success = (e.Error == null);
                        saveEndDownload(e);
                    };
                    downloadByFtp.Download(server, softwareName, targetTempPath);
                }
                if (success)
                    break;
            }

            return success;
        }

        /// <summary>
        /// Evento do timer que faz a consulta por apdate do sistema
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (!bgwVersao.IsBusy)
                bgwVersao.RunWorkerAsync();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                timer.Dispose();
                bgwVersao.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
