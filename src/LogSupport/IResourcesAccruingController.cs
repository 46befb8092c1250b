/*
 * Declares a controller that is initialized, polls a server, processes response data and reports
 * whether a request may be sent.
 */
namespace LogSupport {
    public interface IResourcesAccruingController {
        void init();
        void startPollingServer();
        void processResponse(object data);
        bool allowSendRequest { get; }
    }
}
