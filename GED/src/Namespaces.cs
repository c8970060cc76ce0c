// Namespaces que Program.cs, frmGED.cs e frmPrincipal.2.cs importam e que não trazem nenhum tipo usado por eles.
namespace Tauro { }
namespace Dominus { }
namespace BusinessRules { }
namespace GED.Util { }
namespace DevComponents.DotNetBar.Rendering { }
namespace DevComponents.DotNetBar.SuperGrid.Style { }
