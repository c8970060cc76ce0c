using System;

namespace _ixvivex.Tauro.Components.DataBaseImport.WizardImport.Models
{
    /// <summary>
    /// Um registro importado (Record de 1 a Count na tabela TableName); com erro, a mensagem e o
    /// XML do registro.
    /// </summary>
    public class RecordEventArgs : EventArgs
    {
        public string TableName { get; set; }
        public int Record { get; set; }
        public int Count { get; set; }
        public string ErrorMessage { get; set; }
        public string XmlRecordError { get; set; }
    }

    public delegate void RecordEventHandler(object sender, RecordEventArgs e);
}
