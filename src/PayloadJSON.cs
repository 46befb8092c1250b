/// <summary>
/// Field-only data class holding purchase order, product, token, package, time, state and renewal
/// values.
/// </summary>
public class PayloadJSON
{
    public string orderId;
    public string productId;
    public string purchaseToken;
    public string packageName;
    public string developerPayload;

    public long purchaseTime;
    public int purchaseState;

    public bool autoRenewing;
    public bool acknowledged;
}
