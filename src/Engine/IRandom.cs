/*
 * Declares an integer random source that returns a value for a from–to range.
 */
namespace Engine
{
    public interface IRandom
    {
        int Range(int from, int to);
    }
}
