namespace Purchases
{
    /// <summary>
    /// isSnadbox tests a receipt string; tester accounts can be set as an array or added one at a
    /// time.
    /// </summary>
    public interface SandboxDetector
    {
        bool isSnadbox(string receipt);
        void setTesterAccount(string[] accounts);
        void addTesterAccount(string account);
    }
}
