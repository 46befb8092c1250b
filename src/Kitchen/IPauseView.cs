/*
 * Defines a view that lays out boosters from an ordered list and refreshes a single booster entry.
 */
using Engine;
using System.Collections.Generic;

namespace Kitchen
{
    public interface IPauseView : IWindowView
    {
        void SetPausePanelView(List<BoosterData> boostersOrder);
        void UpdateBoosterItemView(BoosterData boosterData);
    }
}
