/*
 * Shows one recipe row as ingredient sprites, an optional combine sprite and the resulting dish.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RecipeItem : MonoBehaviour
{
    [SerializeField] private List<Image> _foodIngridients;
    [SerializeField] private Image _foodCombine;
    [SerializeField] private Image _resultDish;

    public void setRecipeItem(List<Sprite> foodIngridients, Sprite resultDish, Sprite foodCombine = null)
    {
        // Sprites are copied by index for each ingredient slot, so the given list needs at least
        // as many entries as there are slots; extra entries are ignored.
        for (int i = 0; i < _foodIngridients.Count; i++)
        {
            _foodIngridients[i].sprite = foodIngridients[i];
        }

        // A null combine sprite leaves the previous one in place.
        if (foodCombine != null)
            _foodCombine.sprite = foodCombine;

        _resultDish.sprite = resultDish;
    }
}
