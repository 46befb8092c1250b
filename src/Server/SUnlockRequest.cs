/*
 * Unlock request constants: received and sent status codes, default and buy place codes, and a
 * limit of three places.
 */
using LitJson;

namespace Server
{
    public class SUnlockRequest : SBaseUnlockRequest
    {
        // status
        public const int STATUS_UNLOCK_RECEIVE = 0;
        public const int STATUS_UNLOCK_SEND    = 1;

        // place
        public const int UNLOCK_PLACE_DEFAULT  = 0;
        public const int UNLOCK_PLACE_BUY      = 1;

        // places
        public const int MAX_UNLOCK_PLACES     = 3;

    }
}
