/*
 * Declares network checks: whether the device is online and whether it is on cellular.
 */
namespace Engine.Net {

    public interface IReachability {
        bool isOnline();
        bool isCellular();
    }
}
