/*
 * Shows the start-offer button when a user action with key "1008" or "1016" is active. It
 * registers itself as a static instance, hides both offer objects at Start, and re-checks on
 * enable and on both offer triggers.
 */
using app;
using ui;
using UnityEngine;
using UnityEngine.UI;

public class OffersPanel : MonoBehaviour
{
    [SerializeField] private GameObject _saleButton;
    [SerializeField] private GameObject _getForFreeBtn;
	[SerializeField] private Text _saleCount;
	[SerializeField] private GameObject[] _discountIcons;
    [SerializeField] private TStartOffer _btOffer;
    [SerializeField] private TDynamicOffer _dynamicOffer;
    [SerializeField] private Image _bgImage;

    public static OffersPanel instance;

    private void Start()
    {
        instance = this;
        _btOffer.gameObject.SetActive(false);
        _dynamicOffer.gameObject.SetActive(false);
        _bgImage.enabled = false;
        updateActionsButton();
    }

    public void OnEnable()
    {
        // OnEnable runs before Start on the first activation, so this first check happens before
        // the objects are hidden; Start checks again afterward.
        updateActionsButton();
    }

	public void updateActionsButton()
	{
        if (Game.instance.user.activeActionsList.Count > 0)
        {
            
            foreach (string key in Game.instance.user.activeActionsList.Keys)
            {
                // The first matching key ends the loop whether or not it is initialised: an
                // existing start offer is hidden, and _btOffer is set up only while that one-time
                // offer is still active.
                if (key == "1008" || key == "1016")
                {
                    if (TStartOffer.instance)
                    {
                        TStartOffer.instance.hide();                     
                    }

                    if (Game.instance.user.isOneTimeOfferActive(key) == false)
                    {
                        break;
                    }
                       
                    _btOffer.initStartOffer(key);
                    break;
                }
            }
            // The background turns on whenever any action is active, even if no matching key was
            // found.
            _bgImage.enabled = true;
        }
	}

    public void startOffer()
    {
        updateActionsButton();
    }

    public void startDynamicOffer()
    {
        updateActionsButton();
    }

    public void setViralButtonStatus(bool status)
    {
        _getForFreeBtn.SetActive(status);
    }
}
