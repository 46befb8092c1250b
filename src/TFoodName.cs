/*
 * Shows the name and result image of the kitchen's current food and clears them when there is
 * none. It rebuilds only when the current food object changes, destroying any recipe items it
 * created before.
 */
using System.Collections.Generic;
using Engine.Localization;
using kitchenLib;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class TFoodName : MonoBehaviour
{
    [Inject] private ILocalization _localization;
    [Inject] private app.ILibrary _library;

    [SerializeField] private Transform  _receipesContainer;
    public Transform ReceipesContainer
    {
        get { return _receipesContainer; }
    }

    [SerializeField] private List<RecipeItem> _receipeItemPrefabs;
    [SerializeField] private Image _receipeResultImage;
    [SerializeField] private Text _receipeName;

    private ItemXmlData _lastFood;
    private ItemXmlData _cachedKitchenCurrentFood;
    
    private List<RecipeItem> _receipeItems = new List<RecipeItem>();

    /// <summary>
    /// Hides the name and result image, destroys the spawned recipe items and empties the list.
    /// </summary>
    private void remove()
    {
        _receipeName.transform.parent.gameObject.SetActive(false);
        _receipeResultImage.gameObject.SetActive(false);


        for (int i = 0; i < _receipeItems.Count; i++)
        {
            Destroy(_receipeItems[i].gameObject);
        }
        _receipeItems.Clear();
    }

    public void show()
    {
        _cachedKitchenCurrentFood = TKitchen.instance.currentFood;
        // The same food object as last time, compared by reference, skips the rebuild. A null food
        // still falls through so the display gets cleared.
        if(_cachedKitchenCurrentFood != null && _lastFood == _cachedKitchenCurrentFood)
            return;
        remove();
        if (_cachedKitchenCurrentFood == null)
        {
            // Forgetting the last food makes the next non-null food rebuild even if it is the same
            // object as before.
            _lastFood = null;
            return;
        }
        // The text comes from the localization key "ITEMS_PROD_ID_" plus the food id, and the same
        // string is also assigned to this object's name.
        _receipeName.text = name = _localization["ITEMS_PROD_ID_" + _cachedKitchenCurrentFood.Id];
        _receipeName.transform.parent.gameObject.SetActive(true);
        _receipeResultImage.gameObject.SetActive(true);
        _lastFood = _cachedKitchenCurrentFood;

        showSubRecipe(_lastFood);
    }

    private void showSubRecipe(ItemXmlData foodNode)
    {
    }

}
