namespace Kitchen
{
    // the "subtype" of a bundle payment: the main reward it carries
    public enum BankBundleType
    {
        money,
        gold,
        energy
    }
}
