/*
 * Window view shown when a location is lost. Its presenter, handed over in init, supplies the loss
 * type and the price. The view maps the type to an icon and localized text, and passes buy and
 * close clicks back to the presenter. init must run before Start, since Start asks the presenter
 * for the type.
 */
using Engine;
using Engine.Localization;
using Kitchen;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class LocationLoseView : MonoBehaviour, IWindowView
{
    [SerializeField]
    private Image _loseIcon;

    [SerializeField]
    private Text _loseText;

    [SerializeField]
    private Text _price;

    [SerializeField]
    private Sprite[] _icons;

    [Inject]
    private readonly ILocalization _localization;

    private LocationLosePresenter _presenter;

    public GameObject getGameObject()
    {
        return gameObject;
    }

    public void init(IWindowPresenter presenter)
    {
        // The cast throws if a presenter of a different type is passed.
        _presenter = (LocationLosePresenter) presenter;
    }

	void Start ()
	{
	    SetData(_presenter.GetLocationType());
	}

    public void SetData(Models.LocationType type)
    {
        // Icons are read in the order burn, client leave, trash at indices 0 to 2. Any other type
        // leaves the icon and text as they were but still refreshes the price.
        switch (type)
        {
            case Models.LocationType.burn:
                _loseIcon.sprite = _icons[0];
                _loseText.text = _localization["LOSE_LOCATION_BURN"];
                break;
            case Models.LocationType.clientLeave:
                _loseIcon.sprite = _icons[1];
                _loseText.text = _localization["LOSE_LOCATION_CLIENT"];
                break;
            case Models.LocationType.trash:
                _loseIcon.sprite = _icons[2];
                _loseText.text = _localization["LOSE_LOCATION_TRASH"];
                break;
        }

        _price.text = _presenter.GetPrice().ToString();
    }

    public void BuyClick()
    {
        _presenter.BuyClick();
    }

    public void Close()
    {
        _presenter.Close();
    }
}
