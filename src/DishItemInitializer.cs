/*
 * Initializes the ingredient view that matches each id in a recipe; ids with no view in
 * _ingridients are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class DishItemInitializer : MonoBehaviour
{
    [SerializeField]
    private List<DishIngridientView> _ingridients;

    public void Init (List<int> recipe)
    {
        for (int i = 0; i < recipe.Count; i++)
        {
            var ingridient = _ingridients.Find (x => x.PlateIngridientId == recipe [i]);
            if (ingridient != null) {
                ingridient.Init ();
            }
        }
    }
}
