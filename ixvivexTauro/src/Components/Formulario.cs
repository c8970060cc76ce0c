using System.Windows.Forms;
using _ixvivex.Dominus;

namespace _ixvivex.Tauro.Components
{
    /// <summary>
    /// Abre os diálogos do programa como filhos da janela principal, para o usuário logado.
    /// </summary>
    public class Formulario
    {
        #region Atributos

        private readonly Form owner;

        #endregion

        #region Construtor

        /// <summary>
        /// O usuário faz parte da assinatura usada pelo programa; os diálogos abertos aqui não o
        /// leem.
        /// </summary>
        public Formulario(Form owner, Usuario usuario)
        {
            this.owner = owner;
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Mostra o formulário como diálogo da janela principal e devolve o seu resultado.
        /// </summary>
        public DialogResult ShowDialog(Form formulario)
        {
            formulario.StartPosition = FormStartPosition.CenterParent;
            return formulario.ShowDialog(owner);
        }

        #endregion
    }
}
