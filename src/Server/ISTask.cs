/*
 * Server-side task interface that declares no members.
 */
namespace Server
{
    public interface ISTask
    {
    }
}
