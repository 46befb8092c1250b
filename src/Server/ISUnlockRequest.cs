/*
 * Server-side unlock request interface that declares no members.
 */
namespace Server
{
    public interface ISUnlockRequest
    {
    }
}
