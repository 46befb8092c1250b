/*
 * Declares a single init method and nothing else.
 */
namespace Server
{
    public interface ISyncProgressManager
    {
        void init();
    }
}
