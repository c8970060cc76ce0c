// Substituto do edtFTPnet (EnterpriseDT.Net.Ftp.FTPClient): cliente FTP sobre sockets, com a
// conexão de controle aberta no construtor (porta 21), login, SIZE, RETR e NLST em modo passivo e
// transferência binária, avisando os bytes recebidos pelo evento BytesTransferred.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace EnterpriseDT.Net.Ftp
{
    #region Tipos

    /// <summary>
    /// This stub has only PASV, while edtFTPnet's FTPConnectMode also has ACTIVE.
    /// </summary>
    public enum FTPConnectMode
    {
        PASV
    }

    public enum FTPTransferType
    {
        BINARY
    }

    public delegate void BytesTransferredHandler(object sender, BytesTransferredEventArgs e);

    public class BytesTransferredEventArgs : EventArgs
    {
        public BytesTransferredEventArgs(long byteCount)
        {
            ByteCount = byteCount;
        }

        /// <summary>
        /// Bytes transferidos até aqui no arquivo atual.
        /// </summary>
        public long ByteCount { get; private set; }
    }

    #endregion

    #region FTPClient

    public class FTPClient
    {
        #region Membros

        private TcpClient controle;
        private StreamReader leitor;
        private StreamWriter escritor;

        public event BytesTransferredHandler BytesTransferred;

        public FTPClient(string remoteHost)
        {
            controle = new TcpClient(remoteHost, 21);
            NetworkStream fluxo = controle.GetStream();
            leitor = new StreamReader(fluxo, Encoding.UTF8);
            escritor = new StreamWriter(fluxo, new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };
            Esperar(Resposta(), 220);
        }

        /// <summary>
        /// The stub stores ConnectMode but never reads it: Get and Dir always open their data
        /// connection through PASV. In edtFTPnet, this setting decides between active and passive
        /// transfers.
        /// </summary>
        public FTPConnectMode ConnectMode { get; set; }

        /// <summary>
        /// Só BINARY: o TYPE I é enviado antes de cada SIZE e RETR.
        /// </summary>
        public FTPTransferType TransferType { get; set; }

        public bool IsConnected
        {
            get { return controle.Connected; }
        }

        public void Login(string user, string password)
        {
            if (Comando("USER " + user, 230, 331).StartsWith("331"))
            {
                Comando("PASS " + password, 230);
            }
        }

        public long Size(string remoteFile)
        {
            Comando("TYPE I", 200);
            return long.Parse(Comando("SIZE " + remoteFile, 213).Substring(4).Trim());
        }

        public void Get(string localPath, string remoteFile)
        {
            Comando("TYPE I", 200);
            using (TcpClient dados = AbrirDados())
            {
                Comando("RETR " + remoteFile, 125, 150);
                using (Stream origem = dados.GetStream())
                using (FileStream destino = File.Create(localPath))
                {
                    byte[] bloco = new byte[65536];
                    int lidos;
                    while ((lidos = origem.Read(bloco, 0, bloco.Length)) > 0)
                    {
                        destino.Write(bloco, 0, lidos);
                        if (BytesTransferred != null)
                        {
                            BytesTransferred(this, new BytesTransferredEventArgs(destino.Length));
                        }
                    }
                }
            }
            Esperar(Resposta(), 226, 250);
        }

        /// <summary>
        /// Os nomes que o servidor lista para o caminho (NLST).
        /// </summary>
        public string[] Dir(string dirname)
        {
            List<string> nomes = new List<string>();
            using (TcpClient dados = AbrirDados())
            {
                Comando("NLST " + dirname, 125, 150);
                using (StreamReader linhas = new StreamReader(dados.GetStream(), Encoding.UTF8))
                {
                    string linha;
                    while ((linha = linhas.ReadLine()) != null)
                    {
                        if (linha.Length > 0)
                        {
                            nomes.Add(linha);
                        }
                    }
                }
            }
            Esperar(Resposta(), 226, 250);
            return nomes.ToArray();
        }

        /// <summary>
        /// Encerra a sessão (QUIT) e fecha a conexão de controle.
        /// </summary>
        public void Quit()
        {
            try
            {
                Comando("QUIT", 221);
            }
            finally
            {
                controle.Close();
            }
        }

        #endregion

        #region Protocolo

        /// <summary>
        /// Conexão de dados passiva: PASV responde (h1,h2,h3,h4,p1,p2).
        /// </summary>
        private TcpClient AbrirDados()
        {
            string resposta = Comando("PASV", 227);
            string[] n = resposta.Substring(resposta.IndexOf('(') + 1).Split(')')[0].Split(',');
            return new TcpClient(string.Join(".", n, 0, 4), int.Parse(n[4]) * 256 + int.Parse(n[5]));
        }

        private string Comando(string comando, params int[] codigos)
        {
            escritor.WriteLine(comando);
            return Esperar(Resposta(), codigos);
        }

        /// <summary>
        /// A última linha da resposta ("nnn texto"), lendo as linhas "nnn-" de uma resposta longa.
        /// </summary>
        private string Resposta()
        {
            string linha = leitor.ReadLine();
            if (linha == null)
            {
                throw new IOException("O servidor FTP fechou a conexão.");
            }
            if (linha.Length > 3 && linha[3] == '-')
            {
                string fim = linha.Substring(0, 3) + " ";
                while (!(linha = leitor.ReadLine()).StartsWith(fim))
                {
                }
            }
            return linha;
        }

        private static string Esperar(string resposta, params int[] codigos)
        {
            if (Array.IndexOf(codigos, int.Parse(resposta.Substring(0, 3))) < 0)
            {
                throw new Exception(resposta);
            }
            return resposta;
        }

        #endregion
    }

    #endregion
}
