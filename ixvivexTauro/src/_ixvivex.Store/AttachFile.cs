using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using _ixvivex.Tauro.Components;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PdfSharp.Pdf.Signatures;

namespace _ixvivex.Store
{
    /// <summary>
    /// Guarda os documentos de uma pasta (a da unidade gestora, pelo CNPJ) no servidor de documentos
    /// (o Google Drive; endereço na configuração GED_GOOGLEDRIVE_URL, por padrão o substituto em
    /// 127.0.0.1:5092): envia, baixa com progresso, lista e apaga.
    /// </summary>
    public class AttachFile
    {
        #region Campos

        private const int tamanhoBloco = 64 * 1024;
        private readonly string pasta;
        private int larguraMaxima;
        private int alturaMaxima;

        #endregion

        #region Propriedades

        /// <summary>
        /// Mostra o ProgressBox durante o envio de arquivos por caminho e o fecha se um download
        /// assíncrono falhar.
        /// </summary>
        public bool ShowProgress { get; set; }

        /// <summary>
        /// Certificado da unidade com que os PDFs enviados são assinados; sem ele, vão sem assinatura.
        /// </summary>
        public Certificate Certificate { get; set; }

        #endregion

        #region Construtor

        /// <summary>
        /// Abre (criando, se preciso) a pasta no servidor; falha se o servidor não responder.
        /// </summary>
        public AttachFile(string pasta)
        {
            this.pasta = pasta;
            Requisitar("PUT", "", null).Close();
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Imagens maiores que largura x altura são reduzidas a esse tamanho antes do envio.
        /// </summary>
        public void MaxSizeImage(int largura, int altura)
        {
            larguraMaxima = largura;
            alturaMaxima = altura;
        }

        public StorageFile Upload(byte[] fileBytes, string fileName, string fileExtension)
        {
            string extensao = "." + fileExtension.TrimStart('.');
            string nome = fileName.EndsWith(extensao, StringComparison.OrdinalIgnoreCase) ? fileName : fileName + extensao;
            byte[] conteudo = Preparar(fileBytes, extensao);

            using (HttpWebResponse resposta = Requisitar("POST", "?nome=" + Uri.EscapeDataString(nome), conteudo))
            using (var leitor = new StreamReader(resposta.GetResponseStream()))
            {
                return new StorageFile { FullFileId = leitor.ReadToEnd(), FileName = nome, Extension = extensao, FileLength = conteudo.Length };
            }
        }

        /// <summary>
        /// Envia os arquivos dos caminhos dados, na ordem; cada StorageFile traz o FileInfo de origem
        /// e a extensão com o ponto (".pdf").
        /// </summary>
        public List<StorageFile> Upload(string[] caminhos)
        {
            var enviados = new List<StorageFile>();

            if (ShowProgress)
            {
                ProgressBox.Instance.Show("Enviando arquivos", 0, caminhos.Length);
            }

            try
            {
                foreach (string caminho in caminhos)
                {
                    var arquivo = new FileInfo(caminho);

                    if (ShowProgress)
                    {
                        ProgressBox.Instance.Operation = arquivo.Name;
                    }

                    StorageFile enviado = Upload(File.ReadAllBytes(caminho), arquivo.Name, arquivo.Extension);
                    enviado.FileInfo = arquivo;
                    enviado.Extension = arquivo.Extension;
                    enviados.Add(enviado);

                    if (ShowProgress)
                    {
                        ProgressBox.Instance.Value = enviados.Count;
                    }
                }
            }
            catch
            {
                if (ShowProgress)
                {
                    ProgressBox.Instance.Close();
                }
                throw;
            }

            return enviados;
        }

        /// <summary>
        /// Baixa o arquivo; progresso(total, baixados) é chamado a cada bloco recebido, a última vez
        /// com baixados == total. A extensão vem sem o ponto ("pdf").
        /// </summary>
        public StorageFile Download(string fileId, Action<long, long> progresso)
        {
            string id = fileId.Split('.')[0];

            using (HttpWebResponse resposta = Requisitar("GET", id, null))
            using (Stream origem = resposta.GetResponseStream())
            {
                long total = resposta.ContentLength;
                var destino = new MemoryStream();
                byte[] bloco = new byte[tamanhoBloco];
                int lidos;

                while ((lidos = origem.Read(bloco, 0, bloco.Length)) > 0)
                {
                    destino.Write(bloco, 0, lidos);
                    progresso?.Invoke(total, destino.Length);
                }

                string nome = Uri.UnescapeDataString(resposta.Headers["X-Nome"]);
                return new StorageFile { FullFileId = id, FileName = nome, Extension = Path.GetExtension(nome).TrimStart('.'), FileLength = destino.Length, ByteArray = destino.ToArray() };
            }
        }

        /// <summary>
        /// Baixa em segundo plano. concluido roda na thread de quem chamou (a da tela), pelo seu
        /// SynchronizationContext; o progresso, na thread do download. Uma falha é mostrada ao usuário.
        /// </summary>
        public void DownloadAsync(string fileId, Action<StorageFile> concluido, Action<long, long> progresso)
        {
            SynchronizationContext contexto = SynchronizationContext.Current;

            Task.Run(() =>
            {
                try
                {
                    StorageFile arquivo = Download(fileId, progresso);
                    NaTela(contexto, () => concluido(arquivo));
                }
                catch (Exception ex)
                {
                    NaTela(contexto, () =>
                    {
                        if (ShowProgress)
                        {
                            ProgressBox.Instance.Close();
                        }
                        _ixvivex.Tauro.Funcoes.TratarExcecao(ex);
                    });
                }
            });
        }

        /// <summary>
        /// Apaga o arquivo do servidor; um arquivo que já não existe é dado como apagado.
        /// </summary>
        public void Excluir(string fileId)
        {
            try
            {
                Requisitar("DELETE", fileId.Split('.')[0], null).Close();
            }
            catch (FileNotFoundException)
            {
            }
        }

        /// <summary>
        /// Lista os arquivos da pasta dada: colunas fileId e title (nome com extensão).
        /// </summary>
        public DataTable GetAllFiles(string pasta)
        {
            var arquivos = new DataTable();
            arquivos.Columns.Add("fileId");
            arquivos.Columns.Add("title");

            using (HttpWebResponse resposta = Requisitar("GET", "", null, pasta))
            using (var leitor = new StreamReader(resposta.GetResponseStream(), Encoding.UTF8))
            {
                string linha;
                while ((linha = leitor.ReadLine()) != null)
                {
                    arquivos.Rows.Add(linha.Split('\t'));
                }
            }

            return arquivos;
        }

        #endregion

        #region Auxiliares

        private static void NaTela(SynchronizationContext contexto, Action acao)
        {
            if (contexto != null)
            {
                contexto.Post(_ => acao(), null);
            }
            else
            {
                acao();
            }
        }

        /// <summary>
        /// Reduz as imagens maiores que o tamanho máximo e assina os PDFs com o certificado.
        /// </summary>
        private byte[] Preparar(byte[] conteudo, string extensao)
        {
            if (Certificate != null && extensao.Equals(".pdf", StringComparison.OrdinalIgnoreCase))
            {
                return Assinar(conteudo);
            }

            ImageFormat formato = FormatoDaImagem(extensao);

            if (formato != null && larguraMaxima > 0)
            {
                var imagem = new ImageHandle(new MemoryStream(conteudo));
                var reduzida = new MemoryStream();
                imagem.Resize(larguraMaxima, alturaMaxima);
                imagem.Save(reduzida, formato);
                return reduzida.ToArray();
            }

            return conteudo;
        }

        /// <summary>
        /// Assina o PDF (SHA-256, CMS) pelo PDFsharp.
        /// </summary>
        private byte[] Assinar(byte[] conteudo)
        {
            using (PdfDocument documento = PdfReader.Open(new MemoryStream(conteudo), PdfDocumentOpenMode.Modify))
            {
                DigitalSignatureHandler.ForDocument(documento, new PdfSharpDefaultSigner(Certificate.Certificado, PdfMessageDigestType.SHA256, null), new DigitalSignatureOptions());
                var assinado = new MemoryStream();
                documento.Save(assinado);
                return assinado.ToArray();
            }
        }

        private static ImageFormat FormatoDaImagem(string extensao)
        {
            switch (extensao.ToLower())
            {
                case ".jpg":
                case ".jpeg": return ImageFormat.Jpeg;
                case ".png": return ImageFormat.Png;
                case ".bmp": return ImageFormat.Bmp;
                case ".gif": return ImageFormat.Gif;
                default: return null;
            }
        }

        /// <summary>
        /// Faz a requisição em servidor/pasta/caminho. Arquivo ou pasta inexistente vira
        /// FileNotFoundException; outra falha, uma exceção com a mensagem do servidor.
        /// </summary>
        private HttpWebResponse Requisitar(string metodo, string caminho, byte[] corpo, string pasta = null)
        {
            pasta = pasta ?? this.pasta;
            string endereco = _ixvivex.Tauro.Funcoes.Configuracao("GED_GOOGLEDRIVE_URL", "http://127.0.0.1:5092/").TrimEnd('/') + "/" + Uri.EscapeDataString(pasta) + "/" + caminho;
            var pedido = (HttpWebRequest)WebRequest.Create(endereco);
            pedido.Method = metodo;

            try
            {
                if (corpo != null)
                {
                    pedido.ContentLength = corpo.Length;
                    using (Stream destino = pedido.GetRequestStream())
                    {
                        destino.Write(corpo, 0, corpo.Length);
                    }
                }
                else if (metodo == "PUT")
                {
                    pedido.ContentLength = 0;
                }

                return (HttpWebResponse)pedido.GetResponse();
            }
            catch (WebException ex) when ((ex.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.NotFound)
            {
                throw new FileNotFoundException("Arquivo não encontrado no servidor de documentos: " + pasta + "/" + caminho, ex);
            }
            catch (WebException ex)
            {
                throw new Exception("Falha no servidor de documentos (" + endereco + "): " + ex.Message, ex);
            }
        }

        #endregion
    }
}
