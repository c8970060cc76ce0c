/*
 * Shared Portuguese texts for the user interface: dialog titles, confirmation and result messages,
 * status-bar lines naming each form state's function-key shortcuts, and module display titles.
 * Callers read the static fields directly, so no instance is needed and the constructor does
 * nothing.
 */
namespace _ixvivex.Tauro
{
    public class Constante
    {
        public Constante()
        {

        }

        /// <summary>
        /// These are static fields rather than constants, so any code can reassign one at run time
        /// and every later reader gets the new text.
        /// </summary>
        public static string TITULO_SAIR_TELA = "Sair da Tela";

        public static string TITULO_GRAVACAO = "Confirmação de Gravação";

        public static string TITULO_EXCLUSAO = "Confirmação de Exclusão";
        
        public static string TITULO_CONFIRMACAO = "Confirmação de Operação";

        public static string TITULO_RETORNO = "Retorno da Operação";

        public static string TITULO_ERRO = "Erro";

        public static string TITULO_INFORMACAO = "Informação";

        public static string MSG_MODO_INCLUSAO = "Você está no modo de INCLUSÃO, deseja realmente sair?";

        public static string MSG_MODO_ALTERACAO = "Você está no modo de ALTERAÇÃO, deseja realmente sair?";

        public static string MSG_GRAVACAO = "Deseja realmente gravar os dados informados?";
       
        public static string MSG_EXCLUSAO = "Deseja realmente excluir o registro corrente?";
       
        public static string MSG_CONFIRMACAO = "Deseja realmente continuar com a operação?";
       
        public static string MSG_REPETICAO = "Esse item já foi adicionado anteriormente.";

        public static string MSG_RETORNO = "Operação realizada com sucesso.";

        public static string MSG_ERRO = "ERRO ao realizar operação.";
       
        public static string MSG_CHECKLIST = "ERRO ao realizar operação.";
       
        /// <summary>
        /// Each status line lists the keys valid in that state, for example F3 to save and F4 to
        /// cancel while including. The exclusion, cancel and save states share one text, offering
        /// the same choices as after a cancel.
        /// </summary>
        public static string MSG_STATUS_INCLUIR = "Estado: INCLUIR | F3 - Gravar | F4 - Cancelar | Esc - Fechar";
       
        public static string MSG_STATUS_ALTERAR = "Estado: ALTERAR | F3 - Gravar | F4 - Cancelar | F5 - Excluir | F7 - Imprimir | Esc - Fechar";
       
        public static string MSG_STATUS_EXCLUIR = "Estado: CANCELAR | F2 - Incluir | F6 - Consultar | Esc - Fechar";
       
        public static string MSG_STATUS_CANCELAR = "Estado: CANCELAR | F2 - Incluir | F6 - Consultar | Esc - Fechar";
       
        public static string MSG_STATUS_GRAVAR = "Estado: CANCELAR | F2 - Incluir | F6 - Consultar | Esc - Fechar";
       
        public static string MSG_STATUS_CONSULTAR = "Estado: CONSULTAR | F2 - Incluir | F7 - Imprimir | Esc - Fechar";

        /// <summary>
        /// Display titles of the modules, each pairing a name with a short description.
        /// </summary>
        public static string MSG_DOMINUS = "Dominus - Auditoria e Segurança";

        public static string MSG_CONTABILIS = "Contabilis - Gestão Pública";

        public static string MSG_PHARMACOS = "Pharmacos - Gestão de Controlados";

        public static string MSG_FINANCAS = "Finanças - Gestão Financeira";

        public static string MSG_SDElETRONICA = "SD Eletrônica - Solicitação de Despesa";

        public static string MSG_INEXISTENTE = "Inexistente!";
    }
}
