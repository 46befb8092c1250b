/*
 * Defines a presenter exposing its offer model and forwarding close and XML-node buy presses.
 */
using Engine;
using System.Xml;

namespace Kitchen
{
    public interface IBankWithOfferPresenter : IWindowPresenter
    {
        void closePressed();

        IBankWithOfferModel model { get; }

        void buyItem(XmlNode data);
    }
}
