/*
 * Declares one method that takes a string listing item ids.
 */
namespace Server
{
    public interface ISItem
    {
        void useItems(string idsList);
    }
}
