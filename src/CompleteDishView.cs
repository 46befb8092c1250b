/*
 * Builds a dish on a plate from ingredients added one at a time, checking priority order,
 * duplicates and an optional cap. The first accepted ingredient creates a dish object, and each
 * one turns on its view inside it. After every addition the plate is matched against the recipes
 * loaded in Init. Init must run first: it loads those recipes, sets up a click that hands the
 * matched dish to a client and a long tap that trashes it, and saves the scale used by the pulse.
 * ResetPlate empties the plate after either outcome.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using kitchenLib;
using System.Linq;

public class CompleteDishView : MonoBehaviour
{
    [SerializeField]
    private List<DishIngridientView> _dishIngridients = new List<DishIngridientView>();
    [SerializeField]
    private int _maxIngredients = -1;

    // List of needed recepies to complete current dish.
    private List<DishXmlData> _recipes;
    [SerializeField]
    private GameObject _dish;
    [SerializeField]
    private ClickReciever _clickReciever;
    [SerializeField]
    private LongTapReciever _longTapReciever;
    // This ingridients is on current plate.
    private List<int> _ingridientsInPlate = new List<int> ();
    // Id for current dish on this plate.
    private int _currentDishId = -1;
    // Current dish until complete
    private GameObject _currentDish;
    // Current dish priority.
    private int _currentPriopity = 0;

    [SerializeField]
    private AnimationCurve _curve;
    [SerializeField]
    private float _animationTime;

    private PlateDeviceView _parentView;

    private Vector3 _startScale;

    public void Init(PlateDeviceView view)
    {
        _parentView = view;
        _recipes = app.Game.instance.dishesXml.GetDishRecepiesByPlateId (_parentView.Id);
        _longTapReciever = gameObject.AddComponent<LongTapReciever> ();
        _clickReciever = GetComponent<ClickReciever> ();
        // Any press pulses the plate. A press down while a dish exists offers _currentDishId to a
        // client, and the plate is cleared only if the kitchen accepts it.
        _clickReciever.onClick.AddListener((isDown, evt, obj) => {
            StopCoroutine(TweenPlate());
            StartCoroutine(TweenPlate());
            if (isDown && _currentDish != null) {
                if (TKitchen.instance.GiveDishToClient (_currentDishId)) {
                    ResetPlate();
                }
            }
        });

        _longTapReciever.OnLongTap += DishToTrash;
        // TweenPlate multiplies this saved scale, so each pulse works from the scale at Init and
        // not from the current one.
        _startScale = transform.localScale;
    }

    // Get number of ingridients in the plate.
    public int IngridientsOnPlate()
    {
        return _ingridientsInPlate.Count;
    }

    // Dish go to trash.
    void DishToTrash()
    {
        TKitchen.instance.playTrashAnimation();
        ResetPlate();
    }

    // Add ingridient to the dish.
    public bool AddIngridient(int ingridientId, int ingridientPriority)
    {
        // An ingredient is refused when its priority is above the number already placed, when it
        // is already on the plate, or when the cap is reached. For example, with two ingredients
        // placed, priority 3 is refused and priority 2 or less is accepted.
        if (ingridientPriority > _currentPriopity || _ingridientsInPlate.Contains(ingridientId) || (_maxIngredients != -1 && _ingridientsInPlate.Count >= _maxIngredients)){
            return false;
        }

        StopCoroutine(TweenPlate());
        StartCoroutine(TweenPlate());
        if (_currentDish == null){
            _currentDish = Instantiate(_dish, transform);
            _currentDish.transform.localScale = Vector3.one;
            _currentDish.transform.localPosition = Vector3.zero;
            // The ingredient views come from the new dish instance, so the lookup below only finds
            // views under this plate's current dish.
            _dishIngridients = _currentDish.GetComponentsInChildren<DishIngridientView>().ToList();
        }

        _currentPriopity++;
        _ingridientsInPlate.Add(ingridientId);
        var ingredient = _dishIngridients.Find(ing => ing.PlateIngridientId == ingridientId);
        ingredient.Init();
        ingredient.gameObject.SetActive(true);
        CheckForDishComplete();
        return true;
    }

    // If we add new ingridient then check for dish complete.
    void CheckForDishComplete()
    {
        // Both lists are sorted in place so SequenceEqual compares contents in any order. With no
        // match the id stays -1, and if several recipes match, the last one's Id is kept.
        _currentDishId = -1;
        for (int i = 0; i < _recipes.Count; i++)
        {
            var data = _recipes[i].Recipe;
            data.Sort ();
            _ingridientsInPlate.Sort ();
            if (data.SequenceEqual (_ingridientsInPlate)) {
                _currentDishId = _recipes [i].Id;    
            }
        }
    }

    // Reset the plate.
    public void ResetPlate()
    {
        _currentPriopity = 0;
        _currentDishId = -1;
        _ingridientsInPlate.Clear();
        _dishIngridients.Clear();
        Destroy(_currentDish);
        _currentDish = null;
    }

    private void OnDestroy()
    {
        _longTapReciever.OnLongTap -= DishToTrash;
    }

    private IEnumerator TweenPlate()
    {
        float time = 0;
        // Scale follows the curve at time/_animationTime. With _animationTime 0.5 and 0.1 s frames
        // it samples 0.2, 0.4 … 1.0, and a zero duration skips the loop.
        while(time < _animationTime)
        {
            time += Time.deltaTime;
            float perc = time / _animationTime;
            transform.localScale = _startScale * _curve.Evaluate(perc);
            yield return null;
        }
    }
}
