/*
 * Defines a model storing a location type and price through setData, read back by getters, with
 * buy click and close.
 */
using Engine;
using System;

namespace Kitchen
{
    public interface ILocationLoseModel : IWindowModel, IObservable
    {
        void Close();
        void setData(Models.LocationType type,int price);
        Models.LocationType GetLocationType();
        int GetPrice();
        void BuyClick();
    }
}
