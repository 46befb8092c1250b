/*
 * Declares the service that sends URLRequests. Callers set the session and the error and response
 * handlers, and init takes a key and a request attempt count.
 */
using System;

namespace Engine.Net {

    public interface IHTTPService {
        string session { get; set; }
        Action<string> onError { get; set; }
        Action<string> onServerResponse { get; set; }
        void init(string key, int requestAttempts);
        void sendRequest(URLRequest request, bool startImmediatelly = false);
        void updateSignature(string signatureKey);
        void setOnlineMode(bool value);
        void setWhiteListCommands(string[] value);
    }
}
