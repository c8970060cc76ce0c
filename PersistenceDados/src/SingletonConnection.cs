/*
 * Keeps one shared string setting in a single instance that Instance builds on first access.
 */
using System;

namespace Persistence.Dados
{
    public class SingletonConnection
    {
        private static SingletonConnection instance = null;
        public static SingletonConnection Instance
        {
            get
            {
                if (instance == null)
                    instance = new SingletonConnection();
                return instance;
            }
        }

        /// <summary>
        /// Stays null until some caller assigns it.
        /// </summary>
        public string String { get; set; }
    }
}
