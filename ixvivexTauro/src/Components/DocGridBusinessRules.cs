using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using _ixvivex.Dados;
using _ixvivex.PDF;
using _ixvivex.Store;
using _ixvivex.Tauro.Components.ApplicationSettings;

namespace _ixvivex.Tauro.Components
{
    /// <summary>
    /// Os documentos do DocGrid no banco: cada um ligado à chave do formulário dono (nuKey), à
    /// unidade gestora da sessão, ao sistema e ao formulário.
    /// </summary>
    public class DocGridBusinessRules
    {
        #region Delegates e eventos

        public delegate void DataReaderAsyncExceptionHandler(Exception ex);

        /// <summary>
        /// Falha de uma leitura assíncrona (getDocGridByKeyAsync, FilterInGED).
        /// </summary>
        public event DataReaderAsyncExceptionHandler DataReaderAsyncException;

        #endregion

        #region Atributos

        private const string banco = "[alriRia_Componentes].dbo.";
        private readonly int sqSistema;
        private readonly string sgFormulario;
        private readonly string nuCpfUsuario;

        #endregion

        #region Construtores

        public DocGridBusinessRules(int sqSistema, string sgFormulario)
            : this(sqSistema, sgFormulario, RuntimeInfo.Instance.NuCpf)
        {
        }

        public DocGridBusinessRules(int sqSistema, string sgFormulario, string nuCpfUsuario)
        {
            this.sqSistema = sqSistema;
            this.sgFormulario = sgFormulario;
            this.nuCpfUsuario = nuCpfUsuario;
        }

        #endregion

        #region Propriedades

        /// <summary>
        /// Objeto de dados do formulário dono, para gravar na mesma transação; sem ele, um novo.
        /// </summary>
        public clsAcessoDados AcessoDados { get; set; }

        /// <summary>
        /// As leituras trazem os documentos da lixeira.
        /// </summary>
        public bool FlLixeira { get; set; }

        private static string NuCnpj
        {
            get { return RuntimeInfo.Instance.NuCnpj; }
        }

        #endregion

        #region Leitura

        private clsAcessoDados Chave(string nuKey)
        {
            clsAcessoDados ad = new clsAcessoDados();
            ad._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, NuCnpj);
            ad._ixvivexAddParametro("@nu_key", SqlDbType.VarChar, nuKey);
            ad._ixvivexAddParametro("@sq_sistema", SqlDbType.Int, sqSistema);
            ad._ixvivexAddParametro("@sg_formulario", SqlDbType.VarChar, sgFormulario);
            return ad;
        }

        private clsAcessoDados Obter(string nuKey)
        {
            clsAcessoDados ad = Chave(nuKey);
            ad._ixvivexAddParametro("@fl_lixeira", SqlDbType.Bit, FlLixeira);
            ad.DataReaderAsyncException += ex => DataReaderAsyncException?.Invoke(ex);
            return ad;
        }

        /// <summary>
        /// Colunas: id_docgrid, nm_arquivo, gd_arquivo, nu_bytes, nu_paginas, dt_inclusao.
        /// </summary>
        public SqlDataReader getDocGridByKey(string nuKey)
        {
            return Obter(nuKey)._ixvivexGetDataReader(banco + "pd_DocGrid_Obter");
        }

        public void getDocGridByKeyAsync(string nuKey, Action<SqlDataReader, bool> leitor)
        {
            Obter(nuKey)._ixvivexGetDataReaderAsync(banco + "pd_DocGrid_Obter", leitor);
        }

        /// <summary>
        /// Os documentos da pasta indexados no grupo que atendem ao filtro (o JSON do frmFiltro:
        /// [{"sq_atributo": n, "ds_valor": "texto"}, ...]).
        /// </summary>
        public void FilterInGED(string nuCnpj, int idGrupo, int sqDiretorio, string filterExpression, Action<SqlDataReader, bool> leitor)
        {
            clsAcessoDados ad = new clsAcessoDados();
            ad._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, nuCnpj);
            ad._ixvivexAddParametro("@id_grupo", SqlDbType.Int, idGrupo);
            ad._ixvivexAddParametro("@sq_diretorio", SqlDbType.Int, sqDiretorio);
            ad._ixvivexAddParametro("@ds_filtro", SqlDbType.VarChar, filterExpression);
            ad.DataReaderAsyncException += ex => DataReaderAsyncException?.Invoke(ex);
            ad._ixvivexGetDataReaderAsync(banco + "pd_DocGrid_FiltrarGED", leitor);
        }

        /// <summary>
        /// As palavras dos documentos da chave que começam pelo texto (ds_palavra, total_arquivo).
        /// </summary>
        public DataTable getPalavras(string nuKey, string dsPalavra)
        {
            clsAcessoDados ad = Chave(nuKey);
            ad._ixvivexAddParametro("@ds_palavra", SqlDbType.VarChar, dsPalavra);
            return ad._ixvivexGetDataTable(banco + "pd_DocGrid_ObterPalavras");
        }

        /// <summary>
        /// Os documentos da chave com todas as palavras do texto (cada uma como início de uma
        /// palavra lida).
        /// </summary>
        public SqlDataReader Pesquisar(string nuKey, string dsPalavra)
        {
            clsAcessoDados ad = Chave(nuKey);
            ad._ixvivexAddParametro("@ds_palavra", SqlDbType.VarChar, dsPalavra);
            return ad._ixvivexGetDataReader(banco + "pd_DocGrid_PesquisarPalavra");
        }

        public static string getUFUnidadeGestora()
        {
            clsAcessoDados ad = new clsAcessoDados();
            ad._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, NuCnpj);
            return Convert.ToString(ad._ixvivexGetUnicoRegistro(banco + "pd_DocGrid_ObterUFUnidadeGestora"));
        }

        #endregion

        #region Gravação

        /// <summary>
        /// Grava os arquivos enviados ao armazenamento e as palavras lidas pelo OCR de cada um (o
        /// OCR do mesmo nome), numa transação. Devolve a lista com o id_docgrid na Tag de cada um.
        /// </summary>
        public List<StorageFile> Inserir(List<StorageFile> listStorageFile, string nuKey, List<OCR> listOcr)
        {
            clsAcessoDados ad = AcessoDados ?? new clsAcessoDados();
            try
            {
                ad.IniciarTransacao();
                foreach (StorageFile sf in listStorageFile)
                {
                    string nome = sf.FileName ?? sf.FileInfo.Name;
                    OCR ocr = listOcr == null ? null : listOcr.Find(o => o.FileName == nome);
                    // Words espera o fim da leitura.
                    string texto = ocr == null ? null : string.Join(" ", ocr.Words);

                    ad.Parametros.Clear();
                    ad._ixvivexAddParametro("@id_docgrid", SqlDbType.Int, ParameterDirection.InputOutput);
                    ad._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, NuCnpj);
                    ad._ixvivexAddParametro("@nu_key", SqlDbType.VarChar, nuKey);
                    ad._ixvivexAddParametro("@sq_sistema", SqlDbType.Int, sqSistema);
                    ad._ixvivexAddParametro("@sg_formulario", SqlDbType.VarChar, sgFormulario);
                    ad._ixvivexAddParametro("@nu_cpfusuario", SqlDbType.VarChar, nuCpfUsuario);
                    ad._ixvivexAddParametro("@nm_arquivo", SqlDbType.VarChar, nome);
                    ad._ixvivexAddParametro("@gd_arquivo", SqlDbType.VarChar, sf.FullFileId + "." + sf.Extension.TrimStart('.'));
                    ad._ixvivexAddParametro("@nu_bytes", SqlDbType.BigInt, sf.FileInfo != null ? sf.FileInfo.Length : sf.FileLength);
                    ad._ixvivexAddParametro("@nu_paginas", SqlDbType.Int, ocr != null ? ocr.TotalPages : 0);
                    ad._ixvivexExecProcedure(banco + "pd_DocGrid_Inserir");
                    sf.Tag = ad.Parametros["@id_docgrid"].Value;

                    if (ocr != null)
                    {
                        ad.Parametros.Clear();
                        ad._ixvivexAddParametro("@id_docgrid", SqlDbType.Int, sf.Tag);
                        ad._ixvivexAddParametro("@ds_texto", SqlDbType.VarChar, texto);
                        ad._ixvivexExecProcedure(banco + "pd_DocGrid_InserirPalavras");
                    }
                }
                ad.FinalizarTransacao();
            }
            finally
            {
                ad.Parametros.Clear();
                ad.FecharConexao();
            }
            return listStorageFile;
        }

        /// <summary>
        /// Renomeia os documentos: chave id_docgrid, valor o novo nome.
        /// </summary>
        public void Renomear(Hashtable filesRename, string nuKey)
        {
            foreach (DictionaryEntry arquivo in filesRename)
            {
                clsAcessoDados ad = new clsAcessoDados();
                ad._ixvivexAddParametro("@id_docgrid", SqlDbType.Int, Convert.ToInt32(arquivo.Key));
                ad._ixvivexAddParametro("@nm_arquivo", SqlDbType.VarChar, arquivo.Value.ToString());
                ad._ixvivexExecProcedure(banco + "pd_DocGrid_Renomear");
            }
        }

        /// <summary>
        /// Copia o documento para a chave, ou o move para ela (flRecortar).
        /// </summary>
        public void Copiar(int idDocGrid, string nuKey, bool flRecortar)
        {
            clsAcessoDados ad = new clsAcessoDados();
            ad._ixvivexAddParametro("@id_docgrid", SqlDbType.Int, idDocGrid);
            ad._ixvivexAddParametro("@nu_key", SqlDbType.VarChar, nuKey);
            ad._ixvivexAddParametro("@nu_cpfusuario", SqlDbType.VarChar, nuCpfUsuario);
            ad._ixvivexAddParametro("@fl_recortar", SqlDbType.Bit, flRecortar);
            ad._ixvivexExecProcedure(banco + "pd_DocGrid_Copiar");
        }

        #endregion

        #region Exclusão e lixeira

        public void Excluir(int idDocGrid)
        {
            clsAcessoDados ad = new clsAcessoDados();
            ad._ixvivexAddParametro("@id_docgrid", SqlDbType.Int, idDocGrid);
            ad._ixvivexExecProcedure(banco + "pd_DocGrid_Excluir");
        }

        /// <summary>
        /// Apaga de vez todos os documentos da chave.
        /// </summary>
        public void Excluir(string nuKey)
        {
            Chave(nuKey)._ixvivexExecProcedure(banco + "pd_DocGrid_ExcluirChave");
        }

        private void Lixeira(bool flLixeira, int? idDocGrid, string nuKey)
        {
            clsAcessoDados ad = new clsAcessoDados();
            ad._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, NuCnpj);
            ad._ixvivexAddParametro("@sq_sistema", SqlDbType.Int, sqSistema);
            ad._ixvivexAddParametro("@sg_formulario", SqlDbType.VarChar, sgFormulario);
            ad._ixvivexAddParametro("@fl_lixeira", SqlDbType.Bit, flLixeira);
            ad._ixvivexAddParametro("@id_docgrid", SqlDbType.Int, idDocGrid);
            ad._ixvivexAddParametro("@nu_key", SqlDbType.VarChar, nuKey);
            ad._ixvivexExecProcedure(banco + "pd_DocGrid_Lixeira");
        }

        public void MoverParaLixeira(int idDocGrid)
        {
            Lixeira(true, idDocGrid, null);
        }

        /// <summary>
        /// Põe na lixeira todos os documentos da chave.
        /// </summary>
        public void MoverParaLixeira(string nuKey)
        {
            Lixeira(true, null, nuKey);
        }

        public void Restaurar(int idDocGrid)
        {
            Lixeira(false, idDocGrid, null);
        }

        /// <summary>
        /// Tira da lixeira todos os documentos.
        /// </summary>
        public void RestaurarTodos()
        {
            Lixeira(false, null, null);
        }

        /// <summary>
        /// Apaga os documentos da lixeira; devolve os arquivos do armazenamento (gd_arquivo) que
        /// nenhum outro documento usa.
        /// </summary>
        public List<string> EsvaziarLixeira()
        {
            clsAcessoDados ad = new clsAcessoDados();
            ad._ixvivexAddParametro("@nu_cnpj", SqlDbType.VarChar, NuCnpj);
            ad._ixvivexAddParametro("@sq_sistema", SqlDbType.Int, sqSistema);
            ad._ixvivexAddParametro("@sg_formulario", SqlDbType.VarChar, sgFormulario);
            List<string> arquivos = new List<string>();
            foreach (DataRow row in ad._ixvivexGetDataTable(banco + "pd_DocGrid_EsvaziarLixeira").Rows)
            {
                arquivos.Add(row["gd_arquivo"].ToString());
            }
            return arquivos;
        }

        #endregion
    }
}
