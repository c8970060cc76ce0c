/*
 * Proxy settings deserialized from Proxy.json, whose non-empty values are passed through D before
 * use.
 */
namespace _ixvivex.Tauro.Components.WebAPIConnection.Models
{
    public class Proxy
    {
        public string Host { get; set; }
        public string Port { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
