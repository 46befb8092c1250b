/*
 * Defines a presenter exposing location type and price getters plus close and buy click.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public interface ILocationLosePresenter : IWindowPresenter
    {
        Models.LocationType GetLocationType();
        int GetPrice();
        void Close();
        void BuyClick();
    }
}
