namespace _ixvivex.Tauro.Components
{
    /// <summary>
    /// Esta classe armazena o estado atual do componente UGBox.
    /// Este estado será usado para que o componente possa ser fechado mantendo o estado,
    /// e então, ser reaberto em outro módulo tendo os mesmos parâmetros de busca.
    /// 
    /// Como o UGBox está sempre presente em memória (DevPortal), essa classe é singleton.
    /// 
    /// Adicionar sempre aqui atributos que marcam os parâmetros de busca.
    /// </summary>
    public class UGBoxState
    {
        private static UGBoxState instance;
        public static UGBoxState Instance
        {
            get
            {
                // Created on first read; later reads return this same object, so a reopened box
                // sees the filters left by earlier modules.
                if (instance == null)
                {
                    instance = new UGBoxState();
                }
                return instance;
            }
        }

        /// <summary>
        /// Controla quando o Machine foi iniciado.
        /// </summary>
        public bool Started { get; set; }
        /// <summary>
        /// Nothing is set here: filters stay null and Started false until assigned.
        /// </summary>
        public string SgUf { get; set; }
        public string NuCnpj { get; set; }
        public string DtAno { get; set; }
        public int[] SqSistemas { get; set; }
    }
}
