/*
 * One download server row; each property is filled from the column named in its attribute.
 */
using _ixvivex.Dados.Utils;

namespace _ixvivex.Tauro.Components
{
    public class Up3AsyncServidor
    {
        [ColumnDb("id_servidor")]
        public int IdServidor { get; set; }

        [ColumnDb("ds_url")]
        public string DsUrl { get; set; }

        [ColumnDb("ds_usuario")]
        public string DsUsuario { get; set; }

        [ColumnDb("ds_senha")]
        public string DsSenha { get; set; }

        [ColumnDb("nu_prioridade")]
        public int NuPrioridade { get; set; }

        /// <summary>
        /// Up3Async only acts on "google", "http" or "ftp"; any other value skips the server.
        /// </summary>
        [ColumnDb("tp_protocolo")]
        public string TpProtocolo { get; set; }
    }
}
