using System;

namespace _ixvivex.Funcoes.Helps
{
    /// <summary>
    /// Marca um controle cujas teclas o formulário que o hospeda não deve tratar.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class IgnoreKeyDownAttribute : Attribute
    {
    }
}
