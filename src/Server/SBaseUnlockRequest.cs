/*
 * Declares an empty base class implementing ISUnlockRequest, adding no members.
 */
using LitJson;

namespace Server
{
    public class SBaseUnlockRequest : ISUnlockRequest
    {
        
    }
}
