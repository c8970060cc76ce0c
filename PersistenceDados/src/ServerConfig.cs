/*
 * Holds one shared configuration value in a single instance that is created the first time
 * Instance is read and then reused.
 */
namespace Persistence.Dados
{
    public class ServerConfig
    {
        private static ServerConfig instance = null;

        public static ServerConfig Instance
        {
            get
            {
                if (instance == null)
                    instance = new ServerConfig();
                return instance;
            }
        }

        public string ConfigValue { get; set; }
    }
}
