using System;

namespace _ixvivex.Tauro.Components.ReportFilter.Models
{
    /// <summary>
    /// Obtem o resultado da consulta que veio do formulario de filtro
    /// </summary>
    public class ReportFilterResultModel
    {
        private string fieldValue;
        private string fieldName;
        private string fieldText;
        private string fieldDisplayText;


        public String FieldValue
        {
            get { return fieldValue; }
            set { fieldValue = value; }
        }

        public String FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        public String FieldText
        {
            get { return fieldText; }
            set { fieldText = value; }
        }

        public String FieldDisplayText
        {
            get { return fieldDisplayText; }
            set { fieldDisplayText = value; }
        }

        public void Clear()
        {
            // Only value and name are reset to empty strings; FieldText and FieldDisplayText keep
            // their values.
            this.fieldValue = this.fieldName = "";
        }

        public Boolean Contains
        {
            get
            {
                // A new instance, whose fields are still null, and one after Clear both return
                // false until a value or name is set.
                if(!string.IsNullOrEmpty(fieldValue) || !string.IsNullOrEmpty(fieldName))
                    return true;
                return false;
            }
        }

       
    }
}
