/*
 * Shows one cooking slot of a device: its state animation, its progress bar and the dish item. The
 * slot logic drives it through StartCooking, DishBurn, FinishCooking and DishBurned. Every state
 * change fires an animator trigger named after the state and passes CookTime to the speed scaler.
 * Clicking a Finished or Burn dish either gives it to a client or puts it on a plate, depending on
 * the parent device, and clicking a Burned dish throws it away. After a successful click the slot
 * is Free, and OnClick reports that back to the logic.
 */
using System;
using Animations;
using itemsLib;
using kitchenLib;
using UnityEngine;
using UnityEngine.UI;
using utils;

public class DeviceItemSlot : MonoBehaviour
{
    public Transform Slot;
    public bool mouseEnabled { set; get; }
    public CoockingProgressBar ProgressBar {
        get
        {
            return _progressBar;
        }
    }
    public DeviceSlotState CurrentState;

    [SerializeField]
    private AnimatorControllerHelper _animator;
    [SerializeField]
    private ItemView _completeDish;
    [SerializeField]
    private bool _createDishOnStartCook;
    [SerializeField]
    private ClickReciever _clickReciever;
    [SerializeField]
    private Animator[] _animConfig;
    [SerializeField]
    private bool _createAnimation;
    private string _animName;
    private int _baseFrame;
    private int _baseFrameIndex;
    [SerializeField]
    private CoockingProgressBar _progressBarPrefab;
    [SerializeField]
    private Transform _progressBarParent;

    [SerializeField]
    private CoockingProgressBar _progressBar;

    private ItemView _currentDish;
    private ItemDeviceView _parentView;
    [SerializeField]
    private Animator _animatorController;

    /// <summary>
    /// Called only after a successful click, and then always with Free, because every successful
    /// path sets that state first.
    /// </summary>
    public Action<DeviceSlotState> OnClick;
    [SerializeField]
    private AnimationSpeedScaler _animationSpeedScaler;
    /// <summary>
    /// Cook duration from the slot logic, passed to the speed scaler on each state change.
    /// </summary>
    public float CookTime;

    [SerializeField]
    private Image _image;
    [SerializeField]
    private TeapotDeviceAnimator _teapotAnimator;
    [SerializeField]
    private int _slotId;
    
    public void Init(ItemDeviceView view)
    {
        _parentView = view;
    }

    private void Start()
    {
        // A progress bar set in the scene is kept; otherwise one is created from the prefab under
        // _progressBarParent.
        if (_progressBar == null)
        {
            _progressBar = Instantiate(_progressBarPrefab, _progressBarParent);
            _progressBar.transform.localPosition = Vector3.zero;
            _progressBar.transform.localScale = Vector3.one;
        }
        if (_clickReciever != null)
        {
            _clickReciever.onClick.AddListener((isDown, evt, obj) =>
            {
                // StartGive is set here and cleared at the end of SlotClick, so a press that comes
                // while the flag is set is ignored.
                if (isDown && !_parentView.StartGive)
                {
                    _parentView.StartGive = true;
                    if (SlotClick())
                    {
                        OnClick(CurrentState);
                    }
                }
            });
        }
    }

    bool SlotClick()
    {
        bool giveToClient = false;
        switch (CurrentState)
        {
            case DeviceSlotState.Finished:
            case DeviceSlotState.Burn:
                // The parent's GiveClient decides whether the dish goes to a client or onto a
                // plate. In both branches the dish stays in the slot if the kitchen refuses it.
                if (_parentView.GiveClient)
                {
                    if (TKitchen.instance.GiveDishToClient (_currentDish.Id))
                    {
                        Destroy(_currentDish.gameObject);
                        _currentDish = null;
                        ChangeState(DeviceSlotState.Free);
                        _parentView.StartGive = false;
                        giveToClient = true;
                    }
                }
                else if(TKitchen.instance.AddDishToPlate(_currentDish.Id, _currentDish.CookDeviceId, 
                    _currentDish.Priority))
                {
                    Destroy(_currentDish.gameObject);
                    _currentDish = null;
                    ChangeState(DeviceSlotState.Free);
                    _parentView.StartGive = false;
                    giveToClient = true;
                }
                break;
            // A burned dish is thrown away without asking the kitchen, so this branch always
            // reports success.
            case DeviceSlotState.Burned:
                Destroy(_currentDish.gameObject);
                _currentDish = null;
                ChangeState(DeviceSlotState.Free);
                _parentView.StartGive = false;
                giveToClient = true;
                TKitchen.instance.playTrashAnimation();
                break;
        }
        _parentView.StartGive = false;

        return giveToClient;
    }

    void ChangeState(DeviceSlotState state)
    {
        CurrentState = state;
        if (_animatorController != null)
        {
            // The trigger name is the enum name, for example DeviceSlotState.Cooking fires
            // "Cooking", so the animator's triggers must match the enum names.
            _animatorController.SetTrigger(state.ToString());    
        }
        if (_animationSpeedScaler != null)
        {
            _animationSpeedScaler.UpdateAnimatorSpeed(CookTime);
        }
    }

    public void SetAnimationScalerState(bool isPaused)
    {
        if (_animationSpeedScaler == null)
        {
            return;
        }
        _animationSpeedScaler.SetAnimatorState(isPaused);
    }

    public void StartCooking()
    {
        // The animator is chosen once, using the completed dish item's current level as an index
        // into _animConfig, and is then given to the speed scaler.
        if (_animatorController == null && _animConfig.Length > 0)
        {
            if (TKitchen.instance.GetItem(_completeDish.Id) != null)
            {
                _animatorController = _animConfig[TKitchen.instance.GetItem(_completeDish.Id).CurrentLevel];
                _animatorController.gameObject.SetActive(true);
                _animationSpeedScaler._animator = _animatorController;
            }
            else
            {
                Debug.LogErrorFormat("Error : dish with id = {0} not found!", _completeDish.Id);
            }
        }
        if (_animatorController != null)
        {
            // ItemSynchronize.Sync flips its objects on or off, so this call and the one in
            // FinishCooking first show them and then hide them.
            var sync = _animatorController.GetComponent<ItemSynchronize>();
            if (sync != null)
            {
                sync.Sync();
            }
        }
        ChangeState(DeviceSlotState.Cooking);
        // Depending on _createDishOnStartCook, the dish item appears now in its Cooking look, or
        // only later in FinishCooking.
        if(_createDishOnStartCook)
        {
            CreateDish();
            if (_currentDish != null)
            {
                _currentDish.SetDishState(IngridientState.Cooking);
            }
        }

        // The image is hidden while cooking and shown again in FinishCooking.
        if (_image != null)
        {
            _image.enabled = false;
        }
        if (_teapotAnimator != null)
        {
            _teapotAnimator.AddPoint(_slotId);
        }
    }

    public void DishBurn()
    {
        // Burn is the stage after cooking when the dish can still be taken before it becomes
        // Burned.
        ChangeState(DeviceSlotState.Burn);
        _currentDish.SetDishState(IngridientState.Burn);
    }

    public void FinishCooking()
    {
        
        ChangeState(DeviceSlotState.Finished);
        if (_currentDish != null)
        {
            _currentDish.SetDishState(IngridientState.Finished);
        }
        if (!_createDishOnStartCook)
        {
            CreateDish();
        }
        if (_animatorController != null)
        {
            var sync = _animatorController.GetComponent<ItemSynchronize>();
            if (sync != null)
            {
                sync.Sync();
            }
        }

        if (_image != null)
        {
            _image.enabled = true;
        }
    }

    public void DishBurned()
    {
        ChangeState(DeviceSlotState.Burned);
        if (_currentDish != null)
        {
            _currentDish.SetDishState(IngridientState.Burned);
        }
    }

    public void CreateDish()
    {
        if (_completeDish == null)
        {
            if (TKitchen.instance == null)
            {
                return;
            }
        }
        var item = Instantiate(_completeDish, Slot);
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = Vector3.zero;
        // Putting the dish first among Slot's children makes it draw behind its siblings in the
        // UI.
        item.transform.SetSiblingIndex (0);
        var tItem = TKitchen.instance.GetItem(item.Id);
        if (tItem == null)
        {
            Debug.LogError ("Cant fint item " + item.Id);
            return;
        }
        // Connect runs ItemView.Init, which shows the level look and sets up its click. The dish
        // is stored only when the kitchen item exists.
        item.Connect(tItem);
        _currentDish = item;
    }
}
