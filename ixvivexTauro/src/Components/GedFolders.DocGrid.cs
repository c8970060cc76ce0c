using System;
using DevComponents.AdvTree;

namespace _ixvivex.Tauro.Components
{
    /// <summary>
    /// A ligação do GedFolders com o DocGrid que mostra os documentos da pasta selecionada.
    /// </summary>
    public partial class GedFolders
    {
        #region Atributos

        private DocGrid docGrid;

        #endregion

        #region Propriedades

        /// <summary>
        /// O DocGrid da janela: recebe a chave da pasta selecionada; esvaziar a lixeira nele
        /// esvazia também a das pastas.
        /// </summary>
        public DocGrid DocGrid
        {
            get { return docGrid; }
            set
            {
                if (docGrid != null)
                {
                    docGrid.TrashClear -= docGrid_TrashClear;
                }
                docGrid = value;
                if (docGrid != null)
                {
                    docGrid.TrashClear += docGrid_TrashClear;
                }
            }
        }

        #endregion

        #region Métodos

        partial void MostrarDocumentos(Node node, string nuKey)
        {
            if (docGrid != null)
            {
                docGrid.FullPath = node.FullPath;
                docGrid.SourceTrash = node == nodeLixeira;
                docGrid.Keys = new object[] { nuKey };
            }
        }

        private void docGrid_TrashClear(object sender, EventArgs e)
        {
            EsvaziarLixeira();
        }

        #endregion
    }
}
