/*
 * Declares server purchase validation: init takes a user id and a callback url, and both ping and
 * validate report through result handlers rather than return values.
 */
using System;

namespace Purchases
{
    public interface IPurchaseValidator
    {
        void init(string userId, string callbackUrl);
        void updateSignature(string signatureKey);
        void PingValidationServer(Action<string> resultHandler);
        void ValidatePurchaseOnServer(PurchaseReceipt receipt, Action<PurchaseValidationResult> resultHandler);
    }
}
