/*
 * Drives a client's status widget in the kitchen: hearts, optional plus and multiplier labels, an
 * AFK arrow and a row of dish icons the client is waiting for. SetClientDish loads a dish prefab
 * from Library and places it inside a plate wrapper under DishParent. It records the wrapper in
 * items keyed by dish id, so RemoveDish can later find and destroy it. The heart display switches
 * between the booster and usual heart arrays depending on the kitchen's patient-guests mode. Click
 * and popup requests are forwarded to whatever callbacks the owner assigned.
 */
using System;
using System.Collections.Generic;
using DevToDev;
using utils;
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using analytics;
using app;
using Engine;
using kitchenLib;
using ObjT = System.IComparable<int>;

public class ClientProgress : MonoBehaviour
{
    [HideInInspector]
    public GameObject hpClip;
    public Transform DishParent;
    public GameObject usualHearts;
    public GameObject boosterHearts;
    public GameObject[] state;
    public GameObject[] color;
    public GameObject[] hearts;
    public GameObject[] heartsBooster;
    public GameObject lovedMode;
    public GameObject heartsProgressBarGreen;
    public GameObject heartsProgressBarOrange;
    public GameObject heartsProgressBarRed;
    public Text plus;
    public Text multiple;
    [SerializeField] private Image _afkArrow;
    public List<KeyValuePair<int, GameObject>> items;
    public Action onClick;
    public GameObject itemPrefab;

    public Action onShowPopup;

    public int countHeart;
    public Action<string, object, object> OnChanged { get; set; }

    public bool IsAfkArrowActive
    {
        get { return _afkArrow.gameObject.activeSelf; }
        set { _afkArrow.gameObject.SetActive(value); }
    }

    public ILibrary Library;

    public void onClientProgressClick()
    {
        if (onClick != null)
            onClick();
    }

    public void onShowRecipePopup()
    {
        if (onShowPopup != null)
        {
            onShowPopup();
        }
    }

    public const string field_plus_text = "plus_text";
    private string _plus_text;

    /// <summary>
    /// The setter updates the label only when the text actually changes. Null or empty hides the
    /// label, and any other value shows it.
    /// </summary>
    public string plus_text
    {
        get { return _plus_text; }
        set
        {
            if (_plus_text != value)
            {
                _plus_text = value;
                plus.gameObject.SetActive(!string.IsNullOrEmpty(_plus_text));
                plus.text = _plus_text;
            }
        }
    }

    public const string field_multiple_text = "multiple_text";
    private string _multiple_text;

    public string multiple_text
    {
        get { return _multiple_text; }
        set
        {
            if (_multiple_text != value)
            {
                _multiple_text = value;
                multiple.gameObject.SetActive(!string.IsNullOrEmpty(_multiple_text));
                multiple.text = _multiple_text;
            }
        }
    }

    public void hp_mc_toGray()
    {
    }

    public void hp_mc_resetFilter()
    {
    }

    /// <summary>
    /// Stores hp in countHeart and lights the first hp hearts; for example, hp 2 with five hearts
    /// enables indices 0 and 1. Booster hearts toggle whole objects, while usual hearts only toggle
    /// their Image component.
    /// </summary>
    public void hp_mc_gotoAndStop(int hp)
    {
        countHeart = hp;
        if (TKitchen.instance.patientGuestsMode)
        {
            for (int i = 0; i < heartsBooster.Length; i++)
                heartsBooster[i].SetActive(i < hp);
        }
        else
        {
            for (int i = 0; i < hearts.Length; i++)
                hearts[i].GetComponent<Image>().enabled = i < hp;
        }
    }

    /// <summary>
    /// Destroys the wrapper object of a matching entry and takes it out of items. Nothing happens
    /// if no dish was ever added, because items is still null.
    /// </summary>
    public void RemoveDish(int id)
    {
        if (items != null)
        {
            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                if (item.Key == id)
                {
                    Destroy(item.Value);
                    items.Remove(item);
                }
            }
        }
    }

    /// <summary>
    /// Library and itemPrefab must be set before this runs. The items list is created on the first
    /// call.
    /// </summary>
    public void SetClientDish(int dishId)
    {
        if (items == null)
            items = new List<KeyValuePair<int, GameObject>>();

        // The prefab key is "id" followed by the dish id, so dish 12 loads "id12". The plate
        // sprite key adds "_0" to the plate id.
        var dishObject = Instantiate(Library.createObject<GameObject>("id" + dishId));
        var wrap = Instantiate(itemPrefab);
        var data = Game.instance.dishesXml.GetDishData(dishId);

        var image = wrap.GetComponent<Image>();
        // A PlateId of zero or below hides the plate image instead of leaving an empty sprite.
        if (data.PlateId > 0)
            image.sprite = Library.createObject<Sprite>("id" + data.PlateId + "_0");
        else
            image.enabled = false;

        // The dish is parented under the wrapper, so destroying the wrapper in RemoveDish removes
        // the dish as well.
        wrap.transform.SetParent(DishParent);
        dishObject.transform.SetParent(wrap.transform);

        dishObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        dishObject.transform.localPosition = Vector3.zero;

        items.Add(new KeyValuePair<int, GameObject>(dishId, wrap));

        wrap.SetActive(true);
        wrap.transform.localScale = Vector3.one;

        // A dish with a DishItemInitializer receives its whole recipe list. Otherwise an ItemView
        // is connected to the kitchen item for the first recipe entry only.
        var itemInitializer = dishObject.GetComponent<DishItemInitializer>();
        if (itemInitializer != null)
            itemInitializer.Init(Game.instance.dishesXml.GetDishRecepiesById(dishId));
        else
        {
            var itemView = dishObject.GetComponent<ItemView>();
            if (itemView != null)
            {
                int itemId = Game.instance.dishesXml.GetDishRecepiesById(dishId)[0];
                itemView.Connect(TKitchen.instance.GetItem(itemId));
            }
        }

    }
}
