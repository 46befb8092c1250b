/*
 * Adds no members to ISocialNetwork; it is a distinct type.
 */
namespace Social
{
    public interface IBaseSocialNetwork : ISocialNetwork
    {
    }
}
