using System;
using System.Windows.Forms;
using ComponentOwl.BetterListView;

namespace _ixvivex.Tauro.Components
{
    #region Enumerações

    /// <summary>
    /// Manual: os arquivos adicionados são gravados quando Keys é informado; Automatic: na hora.
    /// </summary>
    public enum DocGridMode
    {
        Manual,
        Automatic
    }

    #endregion

    #region Delegates

    public delegate void UploadFileEventHandler(object sender, EventArgs e);
    public delegate void TrashClearEventHandler(object sender, EventArgs e);
    public delegate void RecentFileChangedEventHandler(object sender, EventArgs e);
    public delegate void SelectedItemsChangedEventHandler(object sender, BetterListViewSelectedItemsChangedEventArgs eventArgs);

    #endregion

    #region Classes

    /// <summary>
    /// Dados de um arquivo gravado, guardados na Tag do item da lista.
    /// </summary>
    public class DocGridItem
    {
        /// <summary>
        /// Identificador do arquivo no armazenamento seguido da extensão (ex.: "abc.pdf").
        /// </summary>
        public string GdArquivo { get; set; }
        public long NuBytes { get; set; }
        public int NuPaginas { get; set; }
        public DateTime DtInclusao { get; set; }
    }

    /// <summary>
    /// Arquivo já aberto (convertido em PDF quando preciso), guardado para reabrir sem download.
    /// </summary>
    public class DocGridCache
    {
        public string FileId { get; set; }
        public byte[] Stream { get; set; }
        public string Titulo { get; set; }
        public string Extension { get; set; }
    }

    /// <summary>
    /// O que o usuário pode fazer com os documentos; sem permissões (null) tudo é permitido.
    /// </summary>
    public class DocGridPermissions
    {
        public bool DocumentCopy { get; set; }
        public bool DocumentDownload { get; set; }
        public bool DocumentDelete { get; set; }
        public bool DocumentImport { get; set; }
        public bool DocumentRename { get; set; }
    }

    /// <summary>
    /// Arquivo aberto recentemente, gravado em RecentFiles.rf (JSON) por unidade gestora.
    /// </summary>
    public class RecentDocGridFile
    {
        public string NuCnpj { get; set; }
        public string FileId { get; set; }
        public string Name { get; set; }
        public string Extension { get; set; }
    }

    /// <summary>
    /// Animação de espera de um item da lista (o Tag é o arquivo em download).
    /// </summary>
    internal class ItemCircularProgress
    {
        public object Tag { get; set; }
        public Timer Timer { get; set; }
        public int ImageIndexOld { get; set; }
    }

    #endregion
}
