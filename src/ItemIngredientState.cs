/*
 * Fires an animator trigger named after the ingredient state; with no animator nothing happens.
 */
using UnityEngine;

public class ItemIngredientState : MonoBehaviour
{
    [SerializeField]
    private Animator _animatorController;

    public void SwitchState(IngridientState state)
    {
        if (_animatorController != null)
        {
            _animatorController.SetTrigger(state.ToString());
        }
    }
}
