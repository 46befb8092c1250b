/*
 * Binding source holding a booster's open level; returns itself for any requested name.
 */
using Engine.Bindings;
using UnityEngine;

public class BoosterTooltip : MonoBehaviour, ISourceProvider
{
    public int boosterOpenLevel { get; set; }

    public object getSource(string name)
    {
        return this;
    }
}
