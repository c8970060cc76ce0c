/*
 * Plain data holder of four settable strings; it has no behavior of its own.
 */
namespace _ixvivex.Tauro.Components.ReportFilter.Models
{
    public class FilterModel
    {
        public string DisplayMember { get; set; }
        public string DisplayValue { get; set; }
        public string ValueMember { get; set; }
        public string DataValue { get; set; }
    }
}
