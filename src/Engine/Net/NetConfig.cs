/*
 * Loads a JSON array of server records from a resource and keeps the index of the first record
 * marked active, which getActiveServer returns.
 */
using System;

namespace Engine.Net {

    /// <summary>
    /// Конфиг для работы с серверами, в котором определяется
    /// текущий сервер
    /// </summary>
    public class NetConfig {

        public class ServerRecord {
            public bool active;
            public string type;
            public string name;
            public string serverUrl;
            public string storageUrl;
            /// <summary>
            /// Only the exact type string "prod" counts as production.
            /// </summary>
            public bool isProduction { get { return type == "prod"; } }
            public override string ToString() {
                return string.Format("{0}({1}): server={2}, storage={3}, active={4}", type, name, serverUrl, storageUrl, active);
            }
        }

        public int activeServer;
        public ServerRecord[] servers;

        public NetConfig(string configPath, IResourceManager resourceManager) {
            servers      = externalLib.Json.ToObject<ServerRecord[]>(resourceManager.loadText(configPath));

            // FindIndex gives -1 when no record is active, and getActiveServer then throws
            // IndexOutOfRangeException.
            activeServer = Array.FindIndex(servers, x => x.active);
        }

        public ServerRecord getActiveServer() {
            return servers[activeServer];
        }
    }
}
