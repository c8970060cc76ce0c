/*
 * Collects actions as unstarted tasks, then RunWorkParallel starts them all together and waits on
 * each in the order they were pushed, keeping the first fault's inner exception. When
 * ShowProgressBox is set, a private ProgressBox sized to the task count shows each task's
 * description and advances once per task that finishes before any fault. The task list is emptied
 * after every run, so actions must be pushed again before the next run. The completion event is
 * raised from the finally block with a null sender and the recorded error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace _ixvivex.Tauro.Components
{
    public class TaskManager : Component
    {
        #region Classe TaskContainer

        protected class TaskContainer
        {
            public Task Task { get; set; }
            public string Description { get; set; }

            public TaskContainer(Task task, string description)
            {
                Task = task;
                Description = description;
            }
        }

        #endregion
        public const Int32 DEFAULT_WAIT_TIME = 5000;

        private List<TaskContainer> tasks = new List<TaskContainer>();
        private ProgressBox progressBox;
        /// <summary>
        /// Holds only the first fault seen in a run; faults from later tasks are not kept.
        /// </summary>
        private Exception errorOnTask ;
        private IContainer components;

        /// <summary>
        /// Título que será exibido no progressBox.
        /// </summary>

        [Category("alriRia Properties")]
        [Description("Título que será exibido no progressBox.")]
        public string Tittle { get; set; }

        /// <summary>
        /// Mostrar o share de progresso de andamento da execução das tarefas.
        /// </summary>
        
        [Category("alriRia Properties")]
        [Description("Ao executar as tarefas disponibiliza um ProgressBox para acompanhamento.")]
        public bool ShowProgressBox { get; set; }

        /// <summary>
        /// Evento que será exibido todas as tarefas forem finalizadas.
        /// </summary>
        
        [Category("alriRia Events")]
        [Description("Dispara quando todas as tarefas forem finalizadas.")]
        public event RunWorkCompletedHandler RunWorkCompleted;
        public delegate void RunWorkCompletedHandler(object sender, RunWorkCompletedEventArgs e);

        public TaskManager()
        {
            InitializeComponent();
        }

        public TaskManager(IContainer container)
        {
            //required for Windows.Forms Class Composition Designer support
            container.Add(this);

            InitializeComponent();
        }

        /// <summary>
        /// Reinicializa as configurações do modo ao se iniciar uma execução de tarefas.
        /// </summary>

        private void ReInitialize()
        {
            // Clears the error and progress box from an earlier run so a new run starts with no
            // recorded fault.
            errorOnTask = null;
            progressBox = null;
        }

        /// <summary>
        /// Executar as tarefas atribuídas paralelamente: todas as tarefas serão executadas ao mesmo tempo.
        /// </summary>
        /// <returns></returns>
        public bool RunWorkParallel()
        {
            bool success = true;

            try
            {
                ReInitialize();

                if (ShowProgressBox)
                {
                    progressBox = new ProgressBox();
                    // The bar runs from 0 to the task count. With 3 tasks Max is 3, and the third
                    // increment sets Value equal to Max, which makes ProgressBox close its own
                    // dialog.
                    progressBox.Show(Tittle, 0, this.tasks.Count);
                    // Show has already set the state to Open, so this label is applied; with no
                    // tasks it is null.
                    progressBox.Operation = tasks.Count > 0 ? tasks[0].Description : null;

                }

                // Push builds tasks with the Task constructor, which leaves them unstarted, so
                // each must be started here.
                for (int i = 0; i < tasks.Count; i ++) // Inicia todas as tarefas. 
                    tasks[i].Task.Start();

                for (int i = 0; i < tasks.Count; i++) // Aguarda o resrultado de cada tarefa, em ordem de chamada.
                {
                    if (ShowProgressBox && errorOnTask == null)
                        progressBox.Operation = tasks[i].Description;

                    // WaitAny on a single task waits for it without throwing when it faults, so
                    // the fault is read from Task.Exception below.
                    Task.WaitAny(tasks[i].Task);
                    if (tasks[i].Task.Exception != null && errorOnTask == null)
                    {
                        // Task.Exception is an AggregateException; its inner exception is the one
                        // the action threw.
                        errorOnTask = tasks[i].Task.Exception.InnerException;

                        if(ShowProgressBox)
                            progressBox.ChangeState(ProgressBoxForm.Condition.Error);
                    }

                    // After a fault the bar and label stop changing, leaving the error state
                    // shown.
                    if (ShowProgressBox && errorOnTask == null)
                        progressBox.Value++;                    
                }

                if (errorOnTask != null)
                {
                    success = false;
                    Funcoes.TratarExcecao(errorOnTask);
                }
            }
            catch (InvalidOperationException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Runs even when an exception escapes, so the same tasks are never started a
                // second time.
                tasks.Clear();

                // Closes the dialog in case the bar never reached Max, as happens after a fault.
                if (ShowProgressBox) 
                    progressBox.DirectClose();

                if (RunWorkCompleted != null)
                    RunWorkCompleted(null, new RunWorkCompletedEventArgs(errorOnTask, false, null));
            }


            return success;
        }

        /// <summary>
        /// Adiciona uma nova tarefa na lista de execução.
        /// </summary>
        /// <param name="method"></param>
        public void Push(Action method, String description = null)
        {
            // Not started here; RunWorkParallel starts it.
            Task task = new Task(method);
            tasks.Add(new TaskContainer(task, description));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }

    public class RunWorkCompletedEventArgs : AsyncCompletedEventArgs
    {
        public RunWorkCompletedEventArgs(System.Exception error, bool cancelled, object userState) :
            base(error, cancelled, userState)
        { }
    }
}
