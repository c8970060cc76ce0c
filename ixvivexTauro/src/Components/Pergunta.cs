/*
 * Plain mutable data holder with two integer identifiers, one text property and one integer value.
 */
namespace _ixvivex.Tauro.Components
{
    public class Pergunta
    {
        public int SqEnquete { get; set; }
        public int SqPergunta { get; set; }
        public string DsPergunta { get; set; }
        public int NuNota { get; set; }
    }
}
