using System;
using System.Linq;
using System.Windows.Forms;
using _ixvivex.Tauro.Components;

namespace _ixvivex.Tauro.Components
{

    /// <summary>
    /// Classe que controla a instância do formulário de progresso, esta classe fornece um único modo de controlar todas responsabilidades de um progressBox.
    /// </summary>
    public class ProgressBox
    {

        /// <summary>
        /// Enumerador que representa o estado do progressbox.
        /// </summary>
        public enum StateProgress
        {

            /// <summary>
            /// PGB está aberto.
            /// </summary>
            Open,

            /// <summary>
            /// PGB está fachado.
            /// </summary>
            Close,

        }

        /// <summary>
        /// Enumerador que representa o tipo do valor ("possivél ou não de definir o total do PGB").
        /// </summary>
        public enum ValueType
        {

            /// <summary>
            /// Definido.
            /// </summary>
            Definido,

            /// <summary>
            /// Indefinido.
            /// </summary>
            Indefinido,
        }

        /// <summary>
        /// Recupera o estado em que o progressbox se encontra.
        /// </summary>
        public StateProgress State
        {
            get { return state; }
        }
        private StateProgress state = StateProgress.Close;

        /// <summary>
        /// Classe da instância do progressBoxForm.
        /// </summary>
        private ProgressBoxForm frm;

        /// <summary>
        /// IWin32Window representa o nativo de onde é exibido o form.
        /// </summary>
        private IWin32Window window;

        /// <summary>
        /// Valor no último focus.
        /// </summary>
        private int valueAnt;

        /// <summary>
        /// Máximo no último focus.
        /// </summary>
        private Int32 maxAnt = 100;

        /// <summary>
        /// Máximo atual da Progress Bar.
        /// </summary>
        private Int32 max = 100;

        /// <summary>
        /// Bloqueia o form pai durante o progressbox.
        /// </summary>
        private bool blockSourceForm = true;

        /// <summary>
        /// Form que chama o progressbox.
        /// </summary>
        private Form frmPai;

        /// <summary>
        /// Form que estava aberto quando a instância única foi criada.
        /// </summary>
        private Form sourceForm;

        /// <summary>
        /// Construtor do processBox.
        /// </summary>
        public ProgressBox()
        {
            frm = new ProgressBoxForm();
        }

        /// <summary>
        /// Controla a instância do objeto ProgressBox de forma única.
        /// </summary>
        private static ProgressBox instance;
        public static ProgressBox Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ProgressBox();
                    // The form open when the shared instance is first created gets focus back
                    // after the dialog closes, as handled in frm_FormClosed.
                    instance.sourceForm = Application.OpenForms.Cast<Form>().Last();
                }

                return instance;
            }
        }

        /// <summary>
        /// Especifica o tipo do valor ("possivél ou não de definir o total do PGB").
        /// </summary>
        private ValueType style;
        /// <summary>
        /// Define o timeout do formulário de progresso.
        /// </summary>
        public bool Timeout
        {
            set
            {
                // Every setter does nothing while the dialog is closed. Values set before Show are
                // lost, except for the ones the Show overloads store directly.
                if (state == StateProgress.Open)
                    frmPai.Invoke(new Action(() => { frm.Timeout = value; }));
            }
        }

        /// <summary>
        /// Especifica o tipo do valor ("possivél ou não de definir o total do PGB").
        /// </summary>
        public ValueType Style
        {
            set
            {
                if (state == StateProgress.Open)
                {
                    style = value;
                    frmPai.Invoke(new Action(() => { frm.ProgressType = value; }));
                }
            }
        }

        /// <summary>
        /// Informa o detalhe da operação que está sendo feita, que irá ser mostrada na caixa de mensagem do progressbox.
        /// </summary>
        private string detail;
        /// <summary>
        /// Informa o detalhe da operação que está sendo feita, que irá ser mostrada na caixa de mensagem do progressbox.
        /// </summary>
        public string Detail
        {
            get { return frm.Detail; }
            set
            {
                if (state == StateProgress.Open)
                {
                    detail = value;
                    frmPai.Invoke(new Action(() => { frm.Detail = value; }));
                }
            }
        }

        /// <summary>
        /// Valor atual da Progress Bar.
        /// </summary>
        private int value;
        /// <summary>
        /// Valor atual da Progress Bar.
        /// </summary>
        public int Value
        {
            get { return frm.Value; }
            set
            {
                if (state == StateProgress.Open)
                {
                    frmPai.Invoke(new Action(() =>
                    {
                        // Runs on the UI thread of frmPai. A value above max is ignored entirely,
                        // and one below max is simply shown.
                        if (value < max)
                        {
                            this.value = value;
                            frm.Value = value;
                        }
                        else if (value == max)
                        {
                            this.value = value;

                            // A previous Max call saved the outer range in maxAnt/valueAnt. When
                            // the inner range completes, the bar goes back to that outer range and
                            // position instead of finishing. For example, with an outer 0..10 at 4
                            // and an inner 0..3, reaching 3 restores max 10 and value 4.
                            if (max != maxAnt)
                            {
                                this.max = maxAnt;
                                frm.Max = maxAnt;

                                frm.Value = valueAnt;
                                this.value = valueAnt;
                            }
                            else
                                frm.Value = value;
                        }
                    }));

                    // This runs after the Invoke returns, so it sees the value settled above. The
                    // dialog closes, and the shared instance is dropped, only when the outer range
                    // itself reaches max.
                    if (this.value == max)
                    {
                        DirectClose();
                        state = StateProgress.Close;
                        // Clearing the static field makes the next Instance access build a new
                        // ProgressBox. A separately built ProgressBox leaves the shared one alone.
                        if (instance == this)
                            instance = null;
                    }
                }
            }
        }

        /// <summary>
        /// Mínimo da Progress Bar.
        /// </summary>
        private int min;
        /// <summary>
        /// Mínimo da Progress Bar.
        /// </summary>
        public int Min
        {
            get { return frm.Min; }
            set
            {
                if (state == StateProgress.Open)
                    frmPai.Invoke(new Action(() => { min = value; frm.Min = value; }));
            }
        }

        /// <summary>
        /// Informa o máximo que a Progress Bar poderá alcançar.
        /// </summary>
        public int Max
        {
            get { return frm.Max; }
            set
            {
                if (state == StateProgress.Open)
                    frmPai.Invoke(new Action(() =>
                    {
                        // This stores the current range and position so that completing the new
                        // range in Value can return to them. Only one level is kept, so a second
                        // nested Max overwrites the first.
                        maxAnt = max;
                        valueAnt = this.value;

                        max = value;
                        // Value is set before max is stored back to frm. A Value of 0 never equals
                        // a positive max, so it cannot close the dialog here.
                        Value = 0;
                        min = 0;
                        frm.Max = value;
                        frm.Min = 0;
                    }));
            }
        }

        /// <summary>
        /// Fecha o progressbox.
        /// </summary>
        public void Close()
        {
            if (frm != null)
            {

                // Making maxAnt equal max stops the restore branch in Value. Setting Value to max
                // then always reaches the close path.
                maxAnt = max;

                // This does nothing unless state is still Open, which is why state is changed only
                // after this line.
                Value = max;
                title = "";
                detail = "";
                operation = "";
                buttonCancelEnable = false;
                blockSourceForm = true;
                state = StateProgress.Close;
            }
        }

        /// <summary>
        /// Informa a operação que está sendo feita, que irá ser mostrada na caixa de mensagem do progressbox.
        /// Ex: Obtendo arquivos de config..
        /// </summary>
        private string operation;
        /// <summary>
        /// Informa a operação que está sendo feita, que irá ser mostrada na caixa de mensagem do progressbox.
        /// Ex: Obtendo arquivos de config..
        /// </summary>
        public string Operation
        {
            get { return frm.Operation; }
            set
            {
                if (state == StateProgress.Open)
                    frmPai.Invoke(new Action(() => { operation = value; frm.Operation = value; }));
            }
        }

        /// <summary>
        /// Título da progress bar que será exibido.
        /// </summary>
        private String title;
        /// <summary>
        /// Título da progress bar que será exibido.
        /// </summary>
        public String Title
        {
            get { return frm.Title; }
            set
            {
                if (state == StateProgress.Open)
                    frmPai.Invoke(new Action(() => { title = value; frm.Title = value; }));
            }
        }

        /// <summary>
        /// Informa se o botão cancelar, no caso false o botão fica desabilitado.
        /// </summary>
        private bool buttonCancelEnable;
        /// <summary>
        /// Informa se o botão cancelar, no caso false o botão fica desabilitado.
        /// </summary>
        public bool ButtonCancelEnable
        {
            set
            {
                if (state == StateProgress.Open)
                    frmPai.Invoke(new Action(() => { buttonCancelEnable = value; frm.ButtonCancelEnable = value; }));
            }
        }

        /// <summary>
        /// Informa se deve bloquear o formulário de onde o progressbox foi chamado.
        /// </summary>
        public bool BlockSourceForm
        {
            get { return blockSourceForm; }
            set { blockSourceForm = value; }
        }

        /// <summary>
        /// Propriedade que retorna o Form o qual abriu o progressbar.
        /// </summary>
        public Form SourceForm { get; set; }

        /// <summary>
        /// Reseta para o padrão de 0 à 100.
        /// </summary>
        public void Reset()
        {
            min = 0;
            max = 100;
            maxAnt = 100;
            valueAnt = 0;
        }

        /// <summary>
        /// Exibe o form do ProgressBox.
        /// </summary>
        public void Show()
        {
            if (frm != null)
                frm.Close();

            state = StateProgress.Open;

            // A parent set by a Show overload is kept. Otherwise the most recently opened form is
            // used. If no form is open, Last throws.
            frmPai = frmPai != null ? frmPai : Application.OpenForms.Cast<Form>().Last();

            // A fresh form is built on every Show, because an earlier one may already be closed
            // and disposed.
            frm = new ProgressBoxForm();
            frm.Visible = true;
            frm.Title = title;
            frm.Detail = detail;
            frm.Operation = operation;
            frm.ButtonCancelEnable = buttonCancelEnable;
            frm.Value = min;
            frm.ProgressType = style;
            frm.Min = min;
            frm.Max = max;

            // This goes through the property setter, so it calls frmPai.Invoke. That needs state
            // to be Open already and frmPai to be set, so the lines above must come first.
            Timeout = true;

            if (blockSourceForm)
            {
                // In blocking mode the dialog is owned by the parent and the parent's native
                // window is disabled. This method does not show the form modally; WaitProgress
                // does that.
                frm.Owner = frmPai;
                NativeMethods.EnableWindow(this.frmPai.Handle, false);
            }
            else
            {
                // In non-blocking mode the form is shown modeless, and focus goes back to
                // sourceForm when it closes.
                frm.Show();
                frm.FormClosed += frm_FormClosed;
            }

            frm.Update();
        }

        /// <summary>
        /// Evento que dispara quando o form é fechado.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (sourceForm != null)
                sourceForm.Focus();
        }

        /// <summary>
        /// Exibe o form do ProgressBox.
        /// </summary>
        /// <param name="title">Título a ser atribuído durante a execução. Título que será exibido como referência do que está acontecendo.</param>
        public void Show(string title)
        {
            this.title = title;
            // Reset sets the range back to 0..100 and clears the saved outer range, so a value
            // left from an earlier run cannot be restored.
            Reset();
            Show();
        }

        /// <summary>
        /// Exibe o form do ProgressBox.
        /// </summary>
        /// <param name="title">Título a ser atribuído durante a execução. Título que será exibido como referência do que está acontecendo.</param>
        /// <param name="frmPai">Formulário o qual fará referência durante a execução, que será onde o PGB irá atrelar.</param>
        public void Show(string title, Form frmPai)
        {
            this.frmPai = frmPai;
            Show(title);
        }

        /// <summary>
        /// Exibe o form do ProgressBox.
        /// </summary>
        /// <param name="title">Título a ser atribuído durante a execução. Título que será exibido como referência do que está acontecendo.</param>
        /// <param name="min">Valor mínimo que será exibido no progressbox.</param>
        /// <param name="max">Valor máximo que será exibido no progressbox.</param>
        public void Show(string title, int min, int max)
        {
            this.title = title;
            this.max = max;
            this.min = min;
            // An explicit range also clears the saved outer range, so reaching max closes the
            // dialog.
            maxAnt = max;
            valueAnt = 0;

            Show();
        }

        /// <summary>
        /// Exibe o form do ProgressBox.
        /// </summary>
        /// <param name="title">Título a ser atribuído durante a execução. Título que será exibido como referência do que está acontecendo.</param>
        /// <param name="min">Valor mínimo que será exibido no progressbox.</param>
        /// <param name="max">Valor máximo que será exibido no progressbox.</param>
        /// <param name="frmPai">Formulário o qual fará referência durante a execução, que será onde o PGB irá atrelar.</param>
        public void Show(string title, int min, int max, Form frmPai)
        {
            this.frmPai = frmPai;
            Show(title, min, max);
        }

        /// <summary>
        /// Exibe o form do ProgressBox.
        /// </summary>
        /// <param name="title">Título a ser atribuído durante a execução. Título que será exibido como referência do que está acontecendo.</param>
        /// <param name="operation">A operação que está sendo executada que será exposta no progressbox.</param>
        public void Show(string title, string operation)
        {
            this.title = title;
            this.operation = operation;
            Reset();
            Show();
        }

        /// <summary>
        /// Exibe o form do ProgressBox.
        /// </summary>
        /// <param name="title">Título a ser atribuído durante a execução. Título que será exibido como referência do que está acontecendo.</param>
        /// <param name="operation">A operação que está sendo executada que será exposta no progressbox.</param>
        /// <param name="frmPai">Formulário o qual fará referência durante a execução, que será onde o PGB irá atrelar.</param>
        public void Show(string title, string operation, Form frmPai)
        {
            this.frmPai = frmPai;
            Show(title, operation);
        }

        /// <summary>
        /// Exibe o form do ProgressBox.
        /// </summary>
        /// <param name="title">Título a ser atribuído durante a execução. Título que será exibido como referência do que está acontecendo.</param>
        /// <param name="operation">A operação que está sendo executada que será exposta no progressbox.</param>
        /// <param name="detail">Parâmetro responsável pelo detalhamento da execução.</param>
        public void Show(string title, string operation, string detail)
        {
            this.title = title;
            this.operation = operation;
            this.detail = detail;
            Reset();
            Show();
        }

        /// <summary>
        /// Exibe o form do ProgressBox.
        /// </summary>
        /// <param name="title">Título a ser atribuído durante a execução. Título que será exibido como referência do que está acontecendo.</param>
        /// <param name="operation">A operação que está sendo executada que será exposta no progressbox.</param>
        /// <param name="detail">Parâmetro responsável pelo detalhamento da execução.</param>
        /// <param name="frmPai">Formulário o qual fará referência durante a execução, que será onde o PGB irá atrelar.</param>
        public void Show(string title, string operation, string detail, Form frmPai)
        {
            this.frmPai = frmPai;
            Show(title, operation, detail);
        }

        /// <summary>
        /// Exibe o form do ProgressBox.
        /// </summary>
        /// <param name="title">Título a ser atribuído durante a execução. Título que será exibido como referência do que está acontecendo.</param>
        /// <param name="operation">A operação que está sendo executada que será exposta no progressbox.</param>
        /// <param name="detail">Parâmetro responsável pelo detalhamento da execução.</param>
        /// <param name="buttonCancelEnable">Habilita ou não a opção de cancelar a operação.</param>
        public void Show(string title, string operation, string detail, bool buttonCancelEnable)
        {
            this.title = title;
            this.operation = operation;
            this.detail = detail;
            this.buttonCancelEnable = buttonCancelEnable;
            // This overload does not call Reset, so max and the saved range from the previous run
            // carry over.
            Show();
        }

        /// <summary>
        /// Exibe o form do ProgressBox.
        /// </summary>
        /// <param name="title">Título a ser atribuído durante a execução. Título que será exibido como referência do que está acontecendo.</param>
        /// <param name="operation">A operação que está sendo executada que será exposta no progressbox.</param>
        /// <param name="detail">Parâmetro responsável pelo detalhamento da execução.</param>
        /// <param name="buttonCancelEnable">Habilita ou não a opção de cancelar a operação.</param>
        /// <param name="frmPai">Formulário o qual fará referência durante a execução, que será onde o PGB irá atrelar.</param>
        public void Show(string title, string operation, string detail, bool buttonCancelEnable, Form frmPai)
        {
            this.frmPai = frmPai;
            Show(title, operation, detail, buttonCancelEnable);
        }

        /// <summary>
        /// Exibe o form do ProgressBox.
        /// </summary>
        /// <param name="title">Título a ser atribuído durante a execução. Título que será exibido como referência do que está acontecendo.</param>
        /// <param name="operation">A operação que está sendo executada que será exposta no progressbox.</param>
        /// <param name="detail">Parâmetro responsável pelo detalhamento da execução.</param>
        /// <param name="buttonCancelEnable">Habilita ou não a opção de cancelar a operação.</param>
        /// <param name="blockSourceForm">Habilita ou não a opção de bloquear o formulário de onde esta sendo chamado o progressbox quando for disparado este.</param>
        public void Show(string title, string operation, string detail, bool buttonCancelEnable, bool blockSourceForm)
        {
            this.title = title;
            this.operation = operation;
            this.detail = detail;
            this.buttonCancelEnable = buttonCancelEnable;
            this.blockSourceForm = blockSourceForm;
            Reset();
            Show();
        }

        /// <summary>
        /// Exibe o form do ProgressBox.
        /// </summary>
        /// <param name="title">Título a ser atribuído durante a execução. Título que será exibido como referência do que está acontecendo.</param>
        /// <param name="operation">A operação que está sendo executada que será exposta no progressbox.</param>
        /// <param name="detail">Parâmetro responsável pelo detalhamento da execução.</param>
        /// <param name="buttonCancelEnable">Habilita ou não a opção de cancelar a operação.</param>
        /// <param name="blockSourceForm">Habilita ou não a opção de bloquear o formulário de onde esta sendo chamado o progressbox quando for disparado este.</param>
        /// <param name="frmPai">Formulário o qual fará referência durante a execução, que será onde o PGB irá atrelar.</param>
        public void Show(string title, string operation, string detail, bool buttonCancelEnable, bool blockSourceForm, Form frmPai)
        {
            this.frmPai = frmPai;
            Show(title, operation, detail, buttonCancelEnable, blockSourceForm);
        }

        /// <summary>
        /// Exibe o resultado do processBox.
        /// </summary>
        /// <returns></returns>
        public DialogResult Result()
        {
            return frm.DialogResult;
        }

        /// <summary>
        /// Aguarda o progressbox finalizar.
        /// </summary>
        /// <returns></returns>
        public DialogResult WaitProgress()
        {
            // ShowDialog on a form that is already visible throws, so the form is hidden first.
            frm.Visible = false;
            frm.FormClosed += frm_FormClosed;
            return frm.ShowDialog();
        }

        /// <summary>
        /// Altera o estado do frm.
        /// </summary>
        /// <param name="state">ProgressBoxForm.Condition estado que será mudado.</param>
        public void ChangeState(ProgressBoxForm.Condition state)
        {
            frm.ChangeState(state);
        }

        /// <summary>
        /// Para fechar diretamente o progressBox.
        /// </summary>
        public void DirectClose()
        {
            frm.Close();
        }

        /// <summary>
        /// Pega o valor do PGB.
        /// </summary>
        /// <returns></returns>
        public static int GetVal()
        {
            // Instance is never null, but reading it can create a closed instance. In that case
            // the method returns 0.
            var pgb = ProgressBox.Instance;

            if (pgb != null && pgb.State == StateProgress.Open)
                return pgb.Value;

            return 0;
        }

        /// <summary>
        /// Pega o valor máximo do PGB.
        /// </summary>
        /// <returns></returns>
        public static int GetMax()
        {
            var pgb = ProgressBox.Instance;

            if (pgb != null && pgb.State == StateProgress.Open)
                return pgb.Max;

            return 0;
        }

        /// <summary>
        /// Altera o valor do max.
        /// </summary>
        /// <param name="max">Valor máximo que será resetado.</param>
        public static void SetMax(int max)
        {
            var pgb = ProgressBox.Instance;
            if (pgb != null && pgb.State == StateProgress.Open)
            {
                // The Max setter overwrites maxAnt with the old max straight away, so this
                // assignment has no lasting effect.
                pgb.maxAnt = pgb.Max;
                pgb.Max = max;
                // Resetting to 0 after the new range is set leaves the bar at the start of the
                // inner range.
                pgb.Value = 0;
            }
        }

        /// <summary>
        /// Atualiza o valor do PGB.
        /// </summary>
        /// <param name="value">Valor que será atribuído.</param>
        public static void ReportProgress(int value)
        {
            var pgb = ProgressBox.Instance;
            if (pgb != null && pgb.State == StateProgress.Open)
                pgb.Value = value;
        }

        /// <summary>
        /// Atualiza valor do pgb e troca a operção descrita.
        /// </summary>
        /// <param name="value">Valor que será atribuído.</param>
        /// <param name="operation">Descrição da operação que será alterada.</param>
        public static void ReportProgress(int value, string operation)
        {
            var pgb = ProgressBox.Instance;
            if (pgb != null && pgb.State == StateProgress.Open)
            {
                pgb.Value = value;
                pgb.Operation = operation;
            }
        }

        /// <summary>
        /// Atualiza o valor do pgb, a operação e o detalhe da execução.
        /// </summary>
        /// <param name="value">Valor que será atribuído.</param>
        /// <param name="operation">Descrição da operação que será alterada.</param>
        /// <param name="detail">Detalhe da execução.</param>
        public static void ReportProgress(int value, string operation, string detail)
        {
            var pgb = ProgressBox.Instance;
            if (pgb != null && pgb.State == StateProgress.Open)
            {
                pgb.Value = value;
                pgb.Operation = operation;
                pgb.Detail = detail;
            }

        }
    }
}
