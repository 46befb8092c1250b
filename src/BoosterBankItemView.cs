/*
 * Shows one booster in the bank. The price comes from the booster node's "money" attribute, the
 * buy button reports this view's serialized booster id to the caller, and the counter shows how
 * many of that item the user owns.
 */
using Engine;
using UnityEngine;
using System.Xml;
using app;
using utils;
using UnityEngine.UI;

public class BoosterBankItemView : MonoBehaviour
{
    [SerializeField]
    private Text _boosterPrice;

    [SerializeField]
    private int _boosterId;

    public int BoosterId
    {
        get { return _boosterId; }
    }

    [SerializeField]
    private Button _buyButton;

    [SerializeField]
    private Text _counter;

    public void setData(XmlNode boosterNode, System.Action<int> onButtonClick)
    {
        _boosterPrice.text = XmlDataAdapter.attrAsString(boosterNode, "money");
        // The lambda passes the serialized _boosterId, not any id read from the XML node.
        _buyButton.onClick.AddListener(() => onButtonClick(_boosterId));
        updateCounter();
    }

    public void updateCounter()
    {
        _counter.text = Game.instance.user.items.find(_boosterId).count.ToString();
    }
}
