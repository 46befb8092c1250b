/*
 * Times one device slot through cooking, then a burn window, then burning, and drives a
 * DeviceItemSlot view through each stage. While the state is Cooking or Finished, a coroutine on
 * the host ticks every 0.05 s and measures elapsed time with _time. Kitchen pauses move the start
 * time forward so paused time is not counted. Clicks on the view come back through ChangeState,
 * and an auto-cook slot starts again each time it becomes Free.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Engine.Time;
using utils;
using tutorialLib;
using Engine;
using kitchenLib;

public class TItemDeviceSlot {
        
        public DeviceItemSlot slotView { private set; get; }
        public DeviceSlotState CurrentState;

        private ICoroutineHost _coroutineHost;
        private Coroutine _cookingProcessor;

        private bool _autoCook;

        //elapsed - time since _startTime
        private float _startTime = 0;
        private float _lastTime = 0;
        private float _maxOutTime =0;
        private int _cookTime;
        private int _burnTime;
        private ITime _time;
        private Tutorial _tutorial;
        private ItemXmlData _itemXml;
        private TSounds _tSounds;

        public void Init(int cookTime, int burnTime, DeviceItemSlot slot, ICoroutineHost host, ITime time, bool autoCook, Tutorial tutorial, 
            ItemXmlData itemData, TSounds sounds){
            _cookTime = cookTime;
            slot.CookTime = cookTime;
            _burnTime = burnTime;

            // Burn time is multiplied by 1000 to match the timer units used in onEnterFrame; for
            // example, 3 becomes 3000.
            _maxOutTime = burnTime * 1000;
            slotView = slot;
            _tutorial = tutorial;
            _itemXml = itemData;
            _tSounds = sounds;

            if(slotView != null) {
                slotView.OnClick += ChangeState;
            }

            _coroutineHost = host;
            _time = time;
            _autoCook = autoCook;
            if(_autoCook){
                StartCooking();
            }
        }

        void ChangeState(DeviceSlotState state) {
            CurrentState = state;
            if (state == DeviceSlotState.Free) {
                slotView.ProgressBar.gameObject.SetActive(false);
                if (_autoCook) {
                    StartCooking();
                }
            }
        }

        public void StartCooking(){
            if (TKitchen.instance == null)
            {
                return;
            }
            // While the kitchen is paused and the tutorial is not shown, cooking waits until the
            // paused field turns false.
            if(TKitchen.instance.paused && !_tutorial.Visible){
                TKitchen.instance.OnChanged += OnKitchenDataChange;
            } else {
                Cook();
            }
        }

        private void OnKitchenDataChange(string field, object oldValue, object newValue){
            // The handler removes itself before cooking so that a later unpause does not start a
            // second cook.
            if(field == "paused" && (bool) newValue == false){
                TKitchen.instance.OnChanged -= OnKitchenDataChange;
                Cook();
            }
        }

        void Cook()
        {
            if(!string.IsNullOrEmpty(_itemXml.Sound))
            {
                _tSounds.PlaySound(_itemXml.Sound, 0, true, 1f);
            }
            CurrentState = DeviceSlotState.Cooking;
            slotView.StartCooking();
            
            Progress(0f);

            // cookingFactor scales the duration, so cook time 5 with factor 0.5 gives 2500. A
            // tutorial value replaces the duration outright and is reset to 0, so only this cook
            // uses it.
            maxProcessTime = _cookTime * 1000;
            if(TKitchen.instance.cookingFactor > 0){
                maxProcessTime *= TKitchen.instance.cookingFactor;
            } 
            if(TKitchen.instance.cookingFactorFromTutorial > 0) {
                maxProcessTime = TKitchen.instance.cookingFactorFromTutorial;
                TKitchen.instance.cookingFactorFromTutorial = 0;
            }

            _startTime = _time.getTimer();    
            _lastTime = _startTime;

            _cookingProcessor = _coroutineHost.StartCoroutine(coockingProcessor());
        }

        private IEnumerator coockingProcessor()
        {
            var delay = new WaitForSeconds(0.05f);
            // The loop ends once the state leaves Cooking and Finished, that is, after burning or
            // after the dish is taken.
            while(CurrentState == DeviceSlotState.Cooking || CurrentState == DeviceSlotState.Finished) 
            {
                yield return delay;
                onEnterFrame();
            }
            _coroutineHost.StopCoroutine(_cookingProcessor);
        }
        private float maxProcessTime;
        void onEnterFrame() {
            if (TKitchen.instance == null) {
                return;
            }

            // A tick that comes 50 timer units or less after the previous one does nothing.
            if (_time.getTimer() - _lastTime <= 50) {
                return;
            }
            var elapsed = _time.getTimer() - _startTime;
            // During a pause the start time moves forward by the time since the last tick, so
            // elapsed time resumes where it stopped.
            if(TKitchen.instance.paused){
                _startTime += _time.getTimer() - _lastTime;
                _lastTime = _time.getTimer();
                return;
            }

            if(CurrentState == DeviceSlotState.Cooking) {

                if (elapsed <= maxProcessTime) {
                    // Progress is the share of the cook time that has passed; for example, 1000 of
                    // 2500 shows 40.
                    Progress(elapsed / maxProcessTime * 100);   
                } else {
                    completeRes();
                }

            } else if (CurrentState == DeviceSlotState.Finished) {

                // While the tutorial is shown, the burn timer restarts on every tick, so the dish
                // cannot burn.
                if(_tutorial.Visible){
                    _startTime = _time.getTimer();
                    elapsed = _time.getTimer() - _startTime;
                }
                
                if(elapsed <= _maxOutTime) {
                    // The burn countdown is drawn with firstBar set to false.
                    Progress(elapsed / _maxOutTime * 100, false);
                }else {
                    FireRes();
                }
            }
            _lastTime = _time.getTimer();
        }

        public void FireRes() {
            if (TKitchen.instance == null) {
                return;
            }
            // Burning flags the antiBurn quest data for reset and tells the kitchen which slot
            // burned.
            TKitchen.instance.IngameQuestUpdateDatas [QuestName.antiBurn].NeedReset = true;    
            CurrentState = DeviceSlotState.Burned;
            slotView.DishBurned();
            TKitchen.instance.dishBurned ();
            TKitchen.instance.BurnedItem = slotView;

            if(slotView.ProgressBar != null)
            {
                slotView.ProgressBar.gameObject.SetActive(false);
            }
            
        }

        public void completeRes() {
            CurrentState = DeviceSlotState.Finished;
            // The timer restarts so the Finished stage measures the burn window from zero.
            _startTime = _time.getTimer();
            _lastTime = _startTime;

            // With no burn time, the tick coroutine stops and the dish is simply finished.
            // Otherwise the view enters Burn and ticks continue toward FireRes.
            if(_burnTime == 0){ 
                if(slotView.ProgressBar != null)
                {
                    slotView.ProgressBar.gameObject.SetActive(false);
                }
                _coroutineHost.StopCoroutine(_cookingProcessor);
                slotView.FinishCooking();
            } else {
                slotView.DishBurn();
            }
        }

        private void Progress(float percent, bool firstBar = true)
        {
            // Values above 100 are clamped, and with no progress bar nothing is shown.
            if (percent > 100)
                percent = 100;

            if(slotView.ProgressBar == null)
                return;

            slotView.ProgressBar.gameObject.SetActive(true);
            slotView.ProgressBar.setProgress(percent, firstBar);
        }

        public void Clear() {
            if(_cookingProcessor != null)
            {
                _coroutineHost.StopCoroutine(_cookingProcessor);
            }
        }

        
    
}
