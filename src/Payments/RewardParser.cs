/*
 * Declares a parser that turns one payment XML node into a list of PaymentReward.
 */
using System.Collections.Generic;
using System.Xml;
using kitchenLib;

namespace Payments
{
    public interface RewardParser
    {
        List<PaymentReward> getRewards(XmlNode payment);
    }
}
