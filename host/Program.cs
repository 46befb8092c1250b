// The host: does Unity's part and no more (see README).
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
