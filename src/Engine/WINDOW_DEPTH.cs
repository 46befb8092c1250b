/*
 * Window depth levels; UIManager closes windows below WINDOW_5 on scene load.
 */
namespace Engine
{
    public static class WINDOW_DEPTH
    {
        public const int DEFAULT = 1;
        public const int WINDOW_4 = 4;
        public const int WINDOW_5 = 5;
    }
}
