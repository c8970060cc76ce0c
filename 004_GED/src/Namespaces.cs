// Namespaces que Program.cs e frmGED.cs importam e que não trazem nenhum tipo usado por eles.
namespace Tauro { }
namespace Dominus { }
namespace BusinessRules { }
namespace GED.Util { }
