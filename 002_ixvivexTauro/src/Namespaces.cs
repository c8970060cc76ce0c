// Namespaces que CutImage e WebCamView importam sem usar nenhum dos seus tipos.
namespace _ixvivex.Tauro.Global { }
namespace _ixvivex.Tauro.Messages { }
