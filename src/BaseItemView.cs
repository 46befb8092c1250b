/*
 * Base view component that exposes an item's inspector-set id, priority and cooking flags as
 * read-only values, plus virtual Init, Connect and SlotCount hooks for subclasses to override;
 * here the hooks do nothing and SlotCount reports zero slots.
 */
using itemsLib;
using kitchenLib;
using UnityEngine;

public class BaseItemView : MonoBehaviour
{
	[SerializeField] private int _id;

    public int Id
    {
	    get
	    {
		    return _id;
	    }
	    private set
	    {
		    _id = value;
	    }
    }

    public TItem ItemData
    {
        get
        {
            return _item;
        }
    }

    /// <summary>
    /// Stays null unless a subclass assigns it, because the base Connect ignores its argument.
    /// </summary>
    protected TItem _item;

    [SerializeField] private bool _autoCooking;
    [SerializeField] private bool _giveClient;
    [SerializeField] private bool _multicook;
    [SerializeField] private bool _paralelCook;
    [SerializeField] private int _priority;

    public bool AutoCooking
    {
	    get
	    {
		    return _autoCooking;
	    }
    }

    public bool GiveClient
    {
	    get
	    {
		    return _giveClient;
	    }
    }

    public bool Multicook
    {
	    get
	    {
		    return _multicook;
	    }
    }

    public bool ParalelCook
    {
	    get
	    {
		    return _paralelCook;
	    }
    }

    public int Priority
    {
	    get
	    {
		    return _priority;
	    }
    }

    public virtual void Init()
    {
    }

    public virtual void Connect(TItem item)
    {
    }

    public virtual int SlotCount()
    {
        return 0;
    }
}
