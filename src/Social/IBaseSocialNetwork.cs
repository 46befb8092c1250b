namespace Social
{
    public interface IBaseSocialNetwork
    {
    }
}
