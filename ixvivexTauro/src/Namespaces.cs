// Namespaces que os componentes importam sem usar nenhum dos seus tipos
// (um namespace vazio só existe no assembly que o declara).
namespace _ixvivex.Funcoes.Base { }
namespace _ixvivex.Funcoes.Base.Cryptography { }
namespace _ixvivex.Funcoes.Get { }
namespace _ixvivex.Tauro.Business { }
namespace _ixvivex.Tauro.Global { }
namespace _ixvivex.Tauro.Messages { }
namespace Utilidades { }
