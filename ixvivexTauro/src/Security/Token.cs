/*
 * Carries the fields serialized into an access token; DataHoraServidor is date-time text that
 * StringIsValid parses to enforce the ten-minute age limit.
 */
namespace _ixvivex.Tauro.Security {
    public class Token {
        public string NuCnpj { get; set; }
        public string NmUnidgestora { get; set; }
        public string DtAno { get; set; }
        public string NuCpfUsuario { get; set; }
        public string DsSenha { get; set; }
        public int SqSistema { get; set; }
        public int? SqGrupoEmpresa { get; set; }
        public string DataHoraServidor { get; set; }
    }
}
