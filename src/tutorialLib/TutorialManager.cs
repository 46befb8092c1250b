/*
 * Runs a guided tutorial that, on each tick of a repeating timer, checks game and UI state and,
 * when a step's conditions hold, cuts a mask around a target object and shows a popup and arrow
 * through the injected Tutorial. Step actions are lambdas. Static ones are grouped under labels
 * from the tutorial XML and walked as an ordered chain through _stepLabel. Dynamic ones sit in one
 * flat dictionary that is tried in full on every tick. Whether a step may fire is decided by
 * CheckStep, using the shared _step counter and _activeCheckPoint, which are built from the
 * player's saved tutorialState: a label that is missing or holds an array is unfinished, and any
 * other value counts as finished. Progress is written to tutorialState, sent through
 * IServerFacade.tutorialUpdate and reported to analytics. Initialization builds everything in a
 * fixed order and then starts the timer; Stop, Restart and Reset control it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using app;
using DevToDev;
using kitchenLib;
using Kitchen;
using LitJson;
using Models;
using Net;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Zenject;
using Random = System.Random;
using Engine.Time;
using Engine.Localization;
using Engine;
using ui;
using mapLib;
using analytics;
using itemsLib;

namespace tutorialLib
{

	/// <summary>
	/// Holds the whole tutorial state machine. Initialization starts it, Stop and Restart detach
	/// and reattach the timer handler, and Reset discards the step tables so that Initialization
	/// can rebuild them.
	/// </summary>
	public class TutorialManager
    {
    #region Inject

		/// <summary>
		/// Filled by Zenject field injection, so these are null until the container has injected
		/// this instance. Initialization reads _tutorialXml, and the step actions read _uiManager,
		/// _tutorial and the others.
		/// </summary>
		[Inject] private readonly Engine.Localization.ILocalization _localization;
		[Inject] private readonly Engine.Time.ITimersManager _timerManager;
		[Inject] private readonly Engine.ILog _log;
		[Inject] private readonly IServerFacade _serverFacade;
		[Inject] private readonly Engine.IUIManager _uiManager;
		[Inject] private readonly Engine.IUIView _uiView;
		[Inject] private readonly Tutorial _tutorial;
		[Inject] private readonly TutorialXmlWrapper _tutorialXml;
		[Inject] private readonly Engine.ICoroutineHost _coroutineProvider;
		[Inject] private readonly IUnlocksAll _unlocksAll;
		[Inject] private readonly DiContainer _container;

		#endregion
		
        #region Выносим константы

        /// <summary>
        /// Tooltip type codes kept as strings, the same form as the popupType XML attribute that
        /// SetStep passes to SetTooltipViewByType.
        /// </summary>
        public const string TOOLTIP_TYPE_NONE = "0";
        public const string TOOLTIP_TYPE_1 = "1";
        public const string TOOLTIP_TYPE_2 = "2";
        public const string TOOLTIP_TYPE_3 = "3";
		#endregion

		#region Fields

		/// <summary>
		/// Taken from Game.instance during Initialization. The world-map steps ask it for the last
		/// unlocked building id.
		/// </summary>
		private TMapNavigator _mapNavigator;
		/// <summary>
		/// Null until StartTutorial runs, so Stop and Restart do nothing before then or when
		/// Initialization found no unfinished checkpoint.
		/// </summary>
		private Engine.Time.Timer _timer;
		/// <summary>
		/// Id of the step whose action may run next. SetCurrentStep sets it to -1 or to the first
		/// unfinished checkpoint's step, Next advances it, and SetStep overwrites it with the id it
		/// is given.
		/// </summary>
		private int _step;
		/// <summary>
		/// Id of the step currently on screen. SetStep compares it with _step so that repeated
		/// ticks on the same step do not rebuild the overlay.
		/// </summary>
		private int _currentStep;
		/// <summary>
		/// Label of the static chain that TimerTic runs. An empty string stops all static steps
		/// while dynamic steps keep running.
		/// </summary>
		private string _stepLabel;
		/// <summary>
		/// Checkpoint labels from the tutorial XML, scanned in array order by SetCurrentStep.
		/// </summary>
		private string[] _checkPoint;
		private bool _hasSteps;
		private XmlNode _stepXML;
		/// <summary>
		/// Maps a checkpoint's first step id to a pair: index 0 is the label string and index 1 is
		/// the boxed needLevel, or -1 when the node has none. CheckStep lets these ids fire
		/// regardless of _step. Entries are removed once reached or skipped.
		/// </summary>
		private Dictionary<int, object[]> _activeCheckPoint;
		/// <summary>
		/// Shared between dynamic steps 5040 and 5041. Step 5040 stores the building whose money
		/// button is highlighted, and step 5041 later checks whether that button is still
		/// available.
		/// </summary>
		private MapBuildingHolder _buildingWithIncome;

		/// <summary>
		/// Static labels in ascending stepOrder. GetNextStepLabel moves through this list one
		/// position at a time.
		/// </summary>
		private List<string> _sortedStaticSteps = new List<string>();
		/// <summary>
		/// Maps stepOrder to label, only for unfinished checkpoints whose node has a stepOrder
		/// attribute. When two checkpoints share an order, the first one scanned keeps it.
		/// </summary>
		private Dictionary<int, string> _staticStepsOrder = new Dictionary<int, string>();
		/// <summary>
		/// Every tutorial XML node keyed by its step attribute. SetStep looks up the node for the
		/// step it shows here.
		/// </summary>
		private Dictionary<int, XmlNode> _xmlSteps = new Dictionary<int, XmlNode>();
		/// <summary>
		/// Maps label to needLevel. Once CurrentLevel is above this value, TimerTic abandons the
		/// label and moves to the next one.
		/// </summary>
		private Dictionary<string, int> _staticStepsLevels = new Dictionary<string, int>();
		/// <summary>
		/// Subset of _allStaticSteps for the ordered labels. It holds the same inner dictionaries,
		/// not copies.
		/// </summary>
		private Dictionary<string, Dictionary<int, Action<int>>> _staticSteps = new Dictionary<string, Dictionary<int, Action<int>>>();
		/// <summary>
		/// Step ids registered with isTutorialAnalyticsEvent set. SetStep reports these through
		/// Analytics.Tutorial instead of the DevToDev custom event.
		/// </summary>
		private List<int> _mainTutorialSteps = new List<int>();
		private Dictionary<int, Action<int>> _dynamicSteps = new Dictionary<int, Action<int>>();
		/// <summary>
		/// One step table per label found in the XML, created empty in Initialization before
		/// CreateAllStaticSteps fills it.
		/// </summary>
		private Dictionary<string, Dictionary<int, Action<int>>> _allStaticSteps = new Dictionary<string, Dictionary<int, Action<int>>>();

		#endregion

        #region Action 

        /// <summary>
        /// Describes what one step highlights. APic is the object cut out by the main mask.
        /// AdditionalMask is a second cut-out. ArrowRectTransform is an arrow anchor in world
        /// space. MultiButton makes a click anywhere call Hide. IsScreenBlocked is passed to
        /// CreateMask.
        /// </summary>
        public struct StepData {
            public GameObject APic;
            public bool MultiButton;
            public GameObject AdditionalMask;
            public TutorialClickTypes ClickType;
            public RectTransform ArrowRectTransform;
            public bool IsScreenBlocked;
            /// <summary>
            /// SetStep widens the mask by AddSize minus RemoveSize on each axis. A positive
            /// difference pads the target and a negative one shrinks the cut-out.
            /// </summary>
            public Vector2 AddSize;
            public Vector2 RemoveSize;

            /// <summary>
            /// Any call with at least one argument runs this constructor and gets the 15-unit
            /// padding. A plain new StepData() instead zero-initialises every field, as the
            /// language does for structs, so it has no target, no padding and the enum's zero click
            /// type.
            /// </summary>
            public StepData(TutorialClickTypes type = TutorialClickTypes.NoneClick, GameObject pic = null, bool button = false, GameObject addMask = null, RectTransform arrowTransform = null, bool blocked = false) {
                APic = pic;
                MultiButton = button;
                AddSize = new Vector2(15f, 15f);
                RemoveSize = Vector2.zero;
                ClickType = type;
                AdditionalMask = addMask;
                ArrowRectTransform = arrowTransform;
                IsScreenBlocked = blocked;
            }
        }

		/// <summary>
		/// Static steps are stored under a label and run only while that label is current. Dynamic
		/// steps go into one dictionary that TimerTic runs on every tick.
		/// </summary>
		private enum StepsType {
			Static = 0,
			Dynamic = 1,
		}
		
        public Action<string, object, object> OnChanged { get; set; }

        #endregion
        
        /// <summary>
        /// Stops the timer and replaces each step collection with an empty one. _activeCheckPoint,
        /// _stepLabel and _step are left untouched here; SetCurrentStep and SortStaticSteps assign
        /// them again on the next Initialization.
        /// </summary>
        public void Reset()
		{
			Stop();
			_xmlSteps = new Dictionary<int, XmlNode>();
			_staticStepsOrder = new Dictionary<int, string>();
			_sortedStaticSteps = new List<string>();
			_staticStepsLevels = new Dictionary<string, int>();
			_staticSteps = new Dictionary<string, Dictionary<int, Action<int>>>();
			_mainTutorialSteps = new List<int>();
			_allStaticSteps = new Dictionary<string, Dictionary<int, Action<int>>>();
			_dynamicSteps = new Dictionary<int, Action<int>>();
		}
		
#region Инициализация

		/// <summary>
		/// The order matters. Checkpoints must be read before the XML loop, because they decide
		/// whether anything is built. The label tables must exist before steps are registered into
		/// them. Ordering needs both the tables and _staticStepsOrder, and the timer starts last.
		/// </summary>
		public void Initialization() {
			SetCurrentStep(); //устанавливаем текущий шаг по умолчанию (устанавливаем + XML)
			// With no unfinished checkpoint, nothing else is built and no timer is created.
			if(!_hasSteps) return;
			List<XmlNode> steps = _tutorialXml.GetTutorialChildNodes();
			foreach (XmlNode t in steps) {
				// Dictionary.Add throws if two XML nodes share a step value, which stops
				// initialization here.
				_xmlSteps.Add(XmlDataAdapter.attrAsInt(t, "step", false), t);
				// A label is added once even though many nodes carry it, so each label gets
				// exactly one shared step table.
				if(!_allStaticSteps.ContainsKey(XmlDataAdapter.attrAsString(t, "label")))
					_allStaticSteps.Add(XmlDataAdapter.attrAsString(t, "label"), new Dictionary<int, Action<int>>());
			}

			_mapNavigator = Game.instance.mapNavigator;
			// Static steps are added into the label tables created above. addStep logs and drops
			// any step whose label was not found in the XML.
			CreateAllStaticSteps();

			SortStaticSteps();
			// Runs after sorting because it inspects and may advance the first ordered label.
			CheckStaticSteps();
			CreateDynamicSteps();
			StartTutorial();
		}
		/// <summary>
		/// Reacts only to the "startWindowsEnded" field of a game change notification by opening
		/// TOpenBlockpostWindow; every other field is ignored.
		/// </summary>
		private void OnGameDataChange(string field, object arg2, object arg3) {
			if (field == "startWindowsEnded") {
				_uiManager.showWindow(typeof(TOpenBlockpostWindow));
			}
		}
		/// <summary>
		/// Detaches OnGameDataChange from Game.instance.OnChanged.
		/// </summary>
		private void Destroy() {
			Game.instance.OnChanged -= OnGameDataChange;
		}

		/// <summary>
		/// Sends a DevToDev "TutorialStep" event carrying the step id and the user's maximum open
		/// level. SetStep uses it for steps not listed in _mainTutorialSteps.
		/// </summary>
		private void SendAnalyticsEvent(int stepId)
		{
			var param = new CustomEventParams();
			param.AddParam("Step_id", stepId);
			param.AddParam("Max_user_level", Game.instance.user.maxOpenLevelId);
			DevToDevController.instance.customEvent("TutorialStep", param);
		}
		/// <summary>
		/// Reports a whole label as finished by sending {label: 1} to the server. Steps 5000 and
		/// 5020 use it to close their chains early. It leaves the local tutorialState unchanged.
		/// </summary>
		private void SaveFinishedStep(string step) {
			JsonData message = new JsonData();
			message[step] = 1;
			_serverFacade.tutorialUpdate(null, null, message.ToJson());
		} 
		private void CheckStaticSteps() {
			// Label t2 is always skipped when it comes first. t4 is skipped when the user already
			// owns item 5001 with an upgrade above zero. Skipping goes through GetNextStepLabel,
			// which also reports the skipped label as finished.
			if (_stepLabel == "t2" || (_stepLabel == "t4" && Game.instance.user.items.find(5001) != null && Game.instance.user.items.getItem(5001).upgrade > 0)) {
				_stepLabel = GetNextStepLabel();
			}
		}
		private void SortStaticSteps() {
			// Sorts by stepOrder. For example, orders {3:"t5", 1:"t1", 2:"t3"} give the chain t1,
			// t3, t5. Indexing _allStaticSteps throws if an ordered label has no XML node.
			foreach (KeyValuePair<int, string> keyValuePair in _staticStepsOrder.OrderBy(i => i.Key)) {
				_staticSteps.Add(keyValuePair.Value, _allStaticSteps[keyValuePair.Value]);
				_sortedStaticSteps.Add(keyValuePair.Value);
			}
			// An empty string here means no static chain runs at all.
			_stepLabel = _staticSteps.Count > 0 ? _staticSteps.Keys.First() : "";
		}
		
#endregion
#region Инициализация StaticSteps
		/// <summary>
		/// Returns the label after the current one and reports the current label as finished. For
		/// example, with chain [t1, t3, t5], "t3" gives "t5" and "t5" gives "". A label not in the
		/// list has index -1 and so yields the first label.
		/// </summary>
		private string GetNextStepLabel() {
			int stepLabelIndex = _sortedStaticSteps.IndexOf(_stepLabel);
			string result =  stepLabelIndex + 1 < _sortedStaticSteps.Count ? _sortedStaticSteps[stepLabelIndex + 1] : "";
			// The finish report is sent only when there is a current label, so advancing from an
			// empty label sends nothing.
			if (!string.IsNullOrEmpty(_stepLabel)) {
				JsonData message = new JsonData();
				message[_stepLabel] = 1;
				_serverFacade.tutorialUpdate(null, null, message.ToJson());
			}
			return result;
		}
		
		/// <summary>
		/// A window counts as ready only when it exists with a view and a game object, and its
		/// ShowPanelAnimation, if present, is not animating. This keeps masks from being placed
		/// over panels that are still sliding in.
		/// </summary>
		private bool IsWindowReady(Type windowType)
		{
			var ready = false;
			var window = _uiManager.findWindow(windowType);

			if ((window == null) || (window.view == null) || (window.view.getGameObject() == null))
				return ready;

			var animShowPanel = window.view.getGameObject().GetComponent<ShowPanelAnimation>();

			if (animShowPanel != null) ready = !animShowPanel.IsAnimating;
			else                       ready = true;

			return ready;
		}

		/// <summary>
		/// Checkpoint ids may fire whenever no game commands are pending, provided needLevel is -1
		/// or equals CurrentLevel. For example, with {5000: ["d11", -1]} and _step at 40,
		/// CheckStep(5000) is true once the command count is 0. Any other id fires only when it
		/// equals _step.
		/// </summary>
		private bool CheckStep(int step) {
			if (_activeCheckPoint.ContainsKey(step) && Game.instance.getCommandCount == 0)
				return (int)_activeCheckPoint[step][1] == -1 || (int)_activeCheckPoint[step][1] == CurrentLevel;
			return _step == step;
		}

		/// <summary>
		/// True only when the unlocks service has an active unlock whose isActived flag is set;
		/// false when there is none.
		/// </summary>
		private bool IsLastLocationLevel() {
			var active = false;
			if (_unlocksAll.activedUnlock != null)
				active = _unlocksAll.activedUnlock.isActived;
			return active;
		}

		/// <summary>
		/// Resolves the level in a fixed order: the open StartLevelWindow's model level, then the
		/// current level if QuestCompletePopupWindow is open, then the FinishLevelWindow's model
		/// level, then the running kitchen's location id, and finally the maximum open level. For
		/// example, with no windows and no kitchen the result is maxOpenLevelId.
		/// </summary>
		private int CurrentLevel {
			get {
				var level = -1;
				var startWindow = _uiManager.findWindow(typeof(StartLevelWindow));
				if(startWindow != null)
					level = ((StartLevelModel)startWindow.model).level;
				// A model level of -1 also falls through to the next source, because -1 marks "not
				// found".
				if (level == -1) {
					var extWindow = _uiManager.findWindow(typeof(QuestCompletePopupWindow));
					level = extWindow != null ? Game.instance.user.currentLevelId : -1;
				}
				if (level == -1) {
					var finishWindow = _uiManager.findWindow(typeof(FinishLevelWindow));
					if (finishWindow != null)
						level = ((FinishLevelModel) finishWindow.model).level;
				}
				if (level == -1) {
					if(TKitchen.instance != null)
						level = TKitchen.instance.loc.id;
					else
						level = Game.instance.user.maxOpenLevelId;
				}
				return level;
			}
		}
		
		#endregion
#region Текущий шаг

		/// <summary>
		/// Makes a step current and builds its overlay. It updates _step and _currentStep, records
		/// progress and analytics, resolves checkpoints, reads the XML node for texts and options,
		/// and passes geometry from stepData to the Tutorial view.
		/// </summary>
		private void SetStep(int step, StepData stepData) {
			// A negative step keeps the current _step. Every caller shown passes its own id, which
			// can move _step backwards or sideways, for example when a checkpoint id fires.
			if (step >= 0) _step = step;
			// Repeated ticks on a step already shown return here, so the mask, analytics and
			// server update happen once per step.
			if (_currentStep == _step) return;
			_currentStep = _step;
			// The step needs an XML node with the same step attribute. Otherwise the dictionary
			// indexer throws KeyNotFoundException.
			_stepXML = _xmlSteps[_currentStep];
			_log.log("STEP = " + _currentStep);

            // Steps registered with the analytics flag go to Analytics.Tutorial; all others go to
            // the DevToDev event.
            if (_mainTutorialSteps.Contains(_currentStep))
                Analytics.Tutorial(_currentStep);
            else
			    SendAnalyticsEvent(_currentStep);

			// The first step of an unfinished checkpoint makes sure tutorialState has an array for
			// its label. The step is then removed, so later CheckStep calls for it compare against
			// _step only.
			if (_activeCheckPoint.ContainsKey(_currentStep)) {
				string checkpoint = _activeCheckPoint[_currentStep][0].ToString();
				if (!app.Game.instance.user.tutorialState.hasOwnProperty(checkpoint)) {
					JsonData jdCheckPoint = new JsonData();
					jdCheckPoint.SetJsonType(JsonType.Array);
					// LitJson indexes by string only on object-typed data, so an empty array state
					// is switched to an object before the label key is written.
					if(Game.instance.user.tutorialState.IsArray && Game.instance.user.tutorialState.Count == 0)
						app.Game.instance.user.tutorialState.SetJsonType(JsonType.Object);
					app.Game.instance.user.tutorialState[checkpoint] = jdCheckPoint;
				}
				_activeCheckPoint.Remove(_currentStep);
			}
			bool newStep = true;
			string label = XmlDataAdapter.attrAsString(_stepXML, "label");
			// The state must already have an entry for the node's label, either from saved state
			// or from the checkpoint branch above. LitJson's string indexer throws for a missing
			// key.
			JsonData jd = Game.instance.user.tutorialState[label];
			// Checks whether the saved array already lists this step, so a step seen in an earlier
			// session is not recorded or sent again.
			for (int i = 0; i < jd.Count; i ++ ) {
				if (int.Parse(jd[i].ToString()) == _currentStep)
					newStep = false;
			}
			JsonData stepStatus = new JsonData();
			if (newStep) {
				Game.instance.user.tutorialState[label].Add(_currentStep);
				// For example, first reaching step 101 under t1 appends 101 locally and sends
				// {"t1": 101}. Nodes with hideTutorial skip that send.
				stepStatus[label] = _currentStep;
				if(!Convert.ToBoolean(XmlDataAdapter.attrAsInt(_stepXML, "hideTutorial", false)))
				    _serverFacade.tutorialUpdate(null, null, stepStatus.ToJson());
			}
			// A hideTutorial node finishes its label. Static labels move _stepLabel on, which also
			// reports the label done. Other labels are marked 1 locally and on the server, which
			// SetCurrentStep later treats as finished.
			if (Convert.ToBoolean(XmlDataAdapter.attrAsInt(_stepXML, "hideTutorial", false))) {
				if (_staticSteps.ContainsKey(XmlDataAdapter.attrAsString(_stepXML, "label"))) {
					_stepLabel = GetNextStepLabel();
				} else {
					Game.instance.user.tutorialState[XmlDataAdapter.attrAsString(_stepXML, "label")] = 1;
					stepStatus[XmlDataAdapter.attrAsString(_stepXML, "label")] = 1;
					_serverFacade.tutorialUpdate(null, null, stepStatus.ToJson());
				}
				// Hides the overlay, but the code below still builds mask, arrow and background
				// for this step.
				Free();
			} else {
				_tutorial.Visible = true;
			}
			// Without a target, the mask gets no position and zero size.
			Vector2? worldPosition = null;
			int width = 0;
			int height = 0;
			if (stepData.APic != null) {
				RectTransform rectTransform = stepData.APic.GetComponent<RectTransform>();
				worldPosition = rectTransform.position;
				// Size is the absolute sizeDelta plus AddSize minus RemoveSize. For example,
				// sizeDelta (100, -40) with the default padding gives 100+15 = 115 wide and 40+15
				// = 55 high. With RemoveSize 35 the width becomes 100 + (15-35) = 80.
				width = (int)(Mathf.Abs(rectTransform.sizeDelta.x) + (stepData.AddSize.x - stepData.RemoveSize.x));
				height = (int)(Mathf.Abs(rectTransform.sizeDelta.y) + (stepData.AddSize.y - stepData.RemoveSize.y));
			}
			// Popup text is looked up first as "TUTORIAL_" plus the step number, for example
			// TUTORIAL_101, and becomes empty when the key is missing.
			string popupText = _localization.containsString("TUTORIAL_" + XmlDataAdapter.attrAsInt(_stepXML, "step", false))
				? _localization["TUTORIAL_" + XmlDataAdapter.attrAsInt(_stepXML, "step", false)]
				: "";

			// default for string is null, so the popup gets no button text when the buttonText key
			// is not localized.
			string buttonNextClickFieldText = _localization.containsString(XmlDataAdapter.attrAsString(_stepXML, "buttonText"))
			                              ? _localization[XmlDataAdapter.attrAsString(_stepXML, "buttonText")]
			                              : default;

			// When there is no per-step text, the key is built from the node's popupText attribute
			// instead.
			if (string.IsNullOrEmpty(popupText)) {
				popupText = _localization.containsString("TUTORIAL_" + XmlDataAdapter.attrAsString(_stepXML, "popupText"))
					? _localization["TUTORIAL_" + XmlDataAdapter.attrAsString(_stepXML, "popupText")]
					: "";
			}

			// A non-zero next attribute gives the popup a Hide callback, which hides the overlay
			// and advances _step. Steps that never call Next rely on this or on MultiButton.
			Action action = null;
			if (XmlDataAdapter.attrAsInt(_stepXML, "next", false) != 0)
				action = Hide;
            
			string popupType = XmlDataAdapter.attrAsString(_stepXML, "popupType");
			_tutorial.tutorialView.ToolTipView.SetTooltipViewByType(popupType);
			// isMaskCircle must be exactly 1 to request a circular mask. popupPosition is passed
			// as an empty string when the node lacks it.
			_tutorial.CreateMask(stepData.ClickType,
			                     XmlDataAdapter.attrAsInt(_stepXML, "isMaskCircle", false) == 1,
			                     worldPosition,
			                     popupText,
			                     XmlDataAdapter.hasOwnProperty(_stepXML, "popupPosition") ? XmlDataAdapter.attrAsString(_stepXML, "popupPosition") : "",
			                     action,
			                     buttonNextClickFieldText,
			                     width,
			                     height,
			                     stepData.IsScreenBlocked);
			// An explicit arrow anchor places the arrow by world position and size. Otherwise the
			// arrow is placed from popupType and the mask size computed above.
			if (stepData.ArrowRectTransform != null) {
				Vector3 position = stepData.ArrowRectTransform.position;
				_tutorial.WorldArrowPositionSet(
					position,
					XmlDataAdapter.hasOwnProperty(_stepXML, "arrowPosition") ? XmlDataAdapter.attrAsString(_stepXML, "arrowPosition") : "",
					_tutorial.GetWorldWidth(stepData.ArrowRectTransform),
					_tutorial.GetWorldHeight(stepData.ArrowRectTransform));
			} else {
				_tutorial.ArrowPositionSet(popupType, XmlDataAdapter.hasOwnProperty(_stepXML, "arrowPosition") ? XmlDataAdapter.attrAsString(_stepXML, "arrowPosition") : "", width, height);
			}

			if (stepData.AdditionalMask != null) {
				RectTransform rectTransform = stepData.AdditionalMask.GetComponent<RectTransform>();
				// Uses the same padding arithmetic as the main mask, applied to the extra object's
				// RectTransform.
				int mWidth = (int)(Mathf.Abs(rectTransform.sizeDelta.x) + (stepData.AddSize.x - stepData.RemoveSize.x));
				int mHeight = (int)(Mathf.Abs(rectTransform.sizeDelta.y) + (stepData.AddSize.y - stepData.RemoveSize.y));
				_tutorial.CreateAdditionalMask(
					rectTransform.position,
					mWidth,
					mHeight);
			}
			if (XmlDataAdapter.hasOwnProperty(_stepXML, "bg")) {
				// The bg attribute's integer is converted straight to TutorialBackgroundType.
				// Without it, the background is reset to None, so one step's color does not carry
				// into the next.
				_tutorial.tutorialView.SetBgColor((TutorialView.TutorialBackgroundType)Enum.ToObject(typeof(TutorialView.TutorialBackgroundType), XmlDataAdapter.attrAsInt(_stepXML, "bg", false)));
			} else {
				_tutorial.tutorialView.SetBgColor(TutorialView.TutorialBackgroundType.None);
			}
			// With MultiButton, a click anywhere calls Hide and advances _step. Clearing the
			// callback otherwise stops an earlier step's handler from firing.
			if (stepData.MultiButton) {
				_tutorial.SetMultipleButton(Hide);
			} else {
				_tutorial.SetMultipleButton(null);
			}
		}

		#endregion
#region Static Steps

		/// <summary>
		/// Registers the static step actions for labels t1 to t106. Each action is polled on every
		/// tick while its label is current, does nothing unless CheckStep passes and its scene
		/// conditions hold, and then shows itself with SetStep. Most of them call Next so the
		/// following step can take over on a later condition.
		/// </summary>
		private void CreateAllStaticSteps() {
			addStep("t1", 101, id => {
				// First step of t1. It needs the kitchen running with exactly one window open. It
				// leaves only the first guest that CanServeGuest accepts for id 10001 in the state
				// SetClientStatus(false) sets, highlights kitchen view item 1 for a pointer-down,
				// and sets cookingFactorFromTutorial to 1000.
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					SetClientStatusesById(10001);
					var ingredientBtn1 = TKitchen.instance.KitchenView.GetItem(1);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, ingredientBtn1.gameObject));
					Next();
					TKitchen.instance.cookingFactorFromTutorial = 1000;
					// Sends an extra Analytics.Tutorial(-1) besides the per-step report SetStep
					// already made.
					Analytics.Tutorial(-1);
				}
			}, StepsType.Static, true);
			addStep("t1", 102,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					var grill = TKitchen.instance.GetItem(5001) as TItemDevice;
					// Keeps polling until the grill device 5001 has an occupied slot, then points
					// at its first slot without asking for a click and moves straight on to 103.
					if (!grill.HasBusySlot())
						return;
					var itemSlot = ((ItemDeviceView)grill.View).GetSlot(0);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, itemSlot.gameObject));
					Next();
				}
			}, StepsType.Static, true);
			addStep("t1", 103, id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					var grill = TKitchen.instance.GetItem(5001) as TItemDevice;
					// Waits for a burning slot on the same grill and asks for a pointer-down on
					// slot 0.
					if (!grill.HasBurningSlot())
						return;
					var itemSlot = ((ItemDeviceView)grill.View).GetSlot(0);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, itemSlot.gameObject));
					Next();
				}
			}, StepsType.Static, true);
			addStep("t1", 104, id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					var grill = TKitchen.instance.GetItem(5001) as TItemDevice;
					// The inverse check of 103: it proceeds only once no slot on the grill is
					// burning any more.
					if (grill.HasBurningSlot())
						return;
					var breadCrateButton = TKitchen.instance.KitchenView.GetItem(3);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, breadCrateButton.gameObject));
					Next();
				}
			}, StepsType.Static, true);
			addStep("t1", 105, id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					var plate = TKitchen.instance.KitchenView.GetDevice(5003) as PlateDeviceView;
					var guest = FindClientObjectByDishId(10001);
					// Needs exactly two ingredients on the first plate and a guest returned by
					// FindClientObjectByDishId(10001). That guest's TutorMask is passed as
					// AdditionalMask, so both the plate and the guest are cut out of the overlay.
					if (plate.IngridientsOnFirstPlate() != 2 || guest == null) 
						return;
					SetStep(id,
						new StepData(TutorialClickTypes.OnPointerDown, plate.gameObject, false,
							guest.clientClip.TutorMask.gameObject));
					Next();
				}
			}, StepsType.Static, true);
			addStep("t1", 106,id =>{
				
				if (CheckStep(id) && TKitchen.instance != null) {
					var plate = TKitchen.instance.KitchenView.GetDevice(5003) as PlateDeviceView;
					// Once the plate is empty, the active guest is switched to the one for id
					// 10008, and an empty step is shown so no target is highlighted.
					if (plate.IngridientsOnFirstPlate() != 0)
						return;
					SetClientStatusesById(10008);
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, true);
			addStep("t1", 107,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					var plate = TKitchen.instance.KitchenView.GetDevice(5003) as PlateDeviceView;
					var guest = FindClientObjectByDishId(10008);
					var shredder = TKitchen.instance.GetItem(5006) as TItemDevice;
					// Waits until the plate is empty, a guest for 10008 is present and the
					// shredder 5006 is idle, then highlights the shredder together with that
					// guest's mask.
					if (plate.IngridientsOnFirstPlate() != 0 || guest == null || shredder.HasBusySlot())
						return;
					var device = TKitchen.instance.GetItem(5006) as TItemDevice;
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, device.View.gameObject, false, guest.clientClip.TutorMask.gameObject));
					Next();
				}
			}, StepsType.Static, true);
			addStep("t1", 108, id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					var device = TKitchen.instance.GetItem(5006) as TItemDevice;
					if (!device.HasBusySlot())
						return;
					// When the shredder is busy, every guest is released from the tutorial pause
					// before the empty step is shown.
					for (int i = 0; i < TKitchen.instance.Guests.Count; i++) {
						var guest = TKitchen.instance.Guests[i];
						guest.PausedByTutorial = false;
						guest.pause(false);
					}
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, true);
			// Requires exactly two windows open, no pending commands, and both MainMenuWindow and
			// FinishLevelWindow finished animating. It does not call Next; MultiButton makes any
			// click run Hide, which advances to 202.
			addStep("t2", 201, id => {
				if (CheckStep(id) && _uiManager.openCount == 2 && Game.instance.getCommandCount == 0
				                   && IsWindowReady(typeof(MainMenuWindow)) && IsWindowReady(typeof(FinishLevelWindow))) {
					var finishWindowView = ((FinishLevelView)_uiManager.findWindow(typeof(FinishLevelWindow)).view);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, finishWindowView.StarsContainer, true));
				}
			}, StepsType.Static, true);
			addStep("t2", 202,id => {
				if (CheckStep(id) && _uiManager.openCount == 2
				                   && IsWindowReady(typeof(MainMenuWindow))
				                   && IsWindowReady(typeof(FinishLevelWindow))) {
					var finishWindowView = ((FinishLevelView)_uiManager.findWindow(typeof(FinishLevelWindow)).view);
					// Asks for a click on the finish window's next button, then advances.
					SetStep(id, new StepData(TutorialClickTypes.OnPointerClick, finishWindowView.NextButton));
					Next();
				}
			}, StepsType.Static, true);
			addStep("t2", 203,  id => {
				// Fires once the kitchen is gone and only one window remains, closing the t2 chain
				// with an empty step.
				if (CheckStep(id) && TKitchen.instance == null && _uiManager.openCount == 1) {
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, true);
			addStep("t3", 301, id => {
				if (CheckStep(id) && TKitchen.instance == null && TMapView.instance != null && Game.instance.getCommandCount == 0
				                   && _uiManager.openCount == 1) {
					// The door for location 1 may not exist yet; returning keeps polling until it
					// does. The step then waits for a pointer-up on its touch area.
					var door = TMapView.instance.doors.Find(x => x.locationId == 1);
					if (door == null) return;
					SetStep(id, new StepData(TutorialClickTypes.OnPointerUp, door.doorData.doorTouchArea));
					Next();
				}
			}, StepsType.Static, true);
			addStep("t3", 302, id => {
				if (CheckStep(id) && TKitchen.instance == null && _uiManager.openCount == 2) {
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, true);
			// Waits for StartLevelWindow to finish animating before its play button is
			// highlighted.
			addStep("t3", 303, id => {
				if (CheckStep(id) && TKitchen.instance == null && _uiManager.openCount == 2) {
					if (!IsWindowReady(typeof(StartLevelWindow)))
						return;
					var startLevelWindowView = ((StartLevelView)_uiManager.findWindow(typeof(StartLevelWindow)).view);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerClick, startLevelWindowView.buttonPlay.gameObject));
					Next();
				}
			}, StepsType.Static, true);
			addStep("t3", 304, id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					var button = TKitchen.instance.KitchenView.GetItem(2);
					if (button == null) return;
					// The chained assignment pauses both the kitchen and the game while the player
					// is pointed at kitchen view item 2.
					TKitchen.instance.paused = Game.instance.paused = true;
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, button.gameObject));
					Next();
				}
			}, StepsType.Static, true);
			addStep("t3", 305, id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					var toaster = TKitchen.instance.GetItem(5002) as TItemDevice;
					// Unpauses once the toaster 5002 has an occupied slot, which is taken as proof
					// that the player used it.
					if (!toaster.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, true);
			addStep("t4", 401, id => {
				// Only on the map with exactly one window, no pending commands, the main menu
				// settled and a maximum open level of exactly 2. It then points at the shop button
				// in the down panel.
				if (CheckStep(id) && TDownPanelView.instance != null && TMapView.instance != null && _uiManager.openCount == 1
				    && Game.instance.user.maxOpenLevelId == 2 && Game.instance.getCommandCount == 0 && IsWindowReady(typeof(MainMenuWindow))) {
					SetStep(id, new StepData(TutorialClickTypes.OnPointerClick, TDownPanelView.instance.ShopButton));
					Next();
				}
			}, StepsType.Static, true);
			addStep("t4", 402, id => {
				if (CheckStep(id) && IsWindowReady(typeof(MainMenuWindow)) && _uiManager.openCount == 2) {
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, true);
			addStep("t4", 403, id => {
				// Inside the shop, with the map and down panel gone.
				if (CheckStep(id) && TDownPanelView.instance == null && TMapView.instance == null && _uiManager.openCount == 1 
				    && IsWindowReady(typeof(ShopWindow))) {
					// When item 5001 is already upgraded, Next(2) moves _step past 404. SetStep
					// below writes this id back into _step, so the jump only holds when the method
					// returns early because the shop item is missing.
					if (Game.instance.user.items.find(5001) != null && Game.instance.user.items.getItem(5001).upgrade > 0) {
						Next(2);								
					}
					var shopView = ((ShopView)_uiManager.findWindow(typeof(ShopWindow)).view);

					if (shopView.GetShopItemById(5001) == null) return;
					// Counts one basics quest unit each time this step gets past the item lookup.
					QuestsManager.Instance.UpdateQuest(new QuestUpdateData{QuestName = QuestName.basics, QuestCount = 1});
					SetStep(id, new StepData(TutorialClickTypes.OnPointerClick, shopView.GetShopItemById(5001).gameObject));
					Next();
				}
			}, StepsType.Static, true);
			addStep("t4", 404, id => {
				if (CheckStep(id) && IsWindowReady(typeof(ShopWindow)) && IsWindowReady(typeof(TBuyInShop)) && _uiManager.openCount == 2) {
					var buyInShopView = ((BuyInShopView)_uiManager.findWindow(typeof(TBuyInShop)).view);
					// Masks the whole buy window and places the arrow at its upgrade button
					// instead of deriving it from the popup type.
					SetStep(id,
						new StepData(TutorialClickTypes.OnPointerClick, buyInShopView.gameObject, false, null, buyInShopView.UpgradeBtnRect));
					Next();
				}
			}, StepsType.Static, true);
			addStep("t4", 405, id => {
				if (CheckStep(id) && TDownPanelView.instance == null && TMapView.instance == null && _uiManager.openCount == 1 
				    && IsWindowReady(typeof(ShopWindow))) {
					var shopView = ((ShopView)_uiManager.findWindow(typeof(ShopWindow)).view);
					// Shop item 1 may not be built yet; the step polls until it exists.
					if (shopView.GetShopItemById(1) == null)
						return;
					SetStep(id, new StepData(TutorialClickTypes.OnPointerClick, shopView.GetShopItemById(1).gameObject));
					Next();
				}
			}, StepsType.Static, true);
			addStep("t4", 406, id => {
				if (CheckStep(id) && IsWindowReady(typeof(ShopWindow)) && IsWindowReady(typeof(TBuyInShop)) && _uiManager.openCount == 2) {
					var buyInShopView = ((BuyInShopView)_uiManager.findWindow(typeof(TBuyInShop)).view);
					SetStep(id,
						new StepData(TutorialClickTypes.OnPointerClick, buyInShopView.gameObject, false, null, buyInShopView.UpgradeBtnRect));
					Next();
				}
			}, StepsType.Static, true);
			addStep("t4", 407, id => {
				if (CheckStep(id) && IsWindowReady(typeof(ShopWindow)) && _uiManager.openCount == 1 && TUpPanel.instance != null) {
					SetStep(id,
						new StepData(TutorialClickTypes.NoneClick, TUpPanel.instance.BtBack.gameObject, true) {AddSize = Vector2.one * 50f});
				}
			}, StepsType.Static, true);
			addStep("t4", 408, id => {
				if (CheckStep(id) && IsWindowReady(typeof(ShopWindow)) && _uiManager.openCount == 1 && TUpPanel.instance != null) {
					SetStep(id, new StepData());
					Next();
					// Ends t4 with an empty step, asks QuestsManager to check completed quests,
					// and reports Analytics.Tutorial(-2).
					QuestsManager.Instance.CheckCompletedQuests();
					Analytics.Tutorial(-2);
				}
			}, StepsType.Static, true);
			// From t5 on, the labels follow two patterns and pass false for the analytics flag, so
			// they are reported through the DevToDev event. In this pattern, step one pauses
			// kitchen and game, points at a kitchen view item for a pointer-down and advances at
			// once.
			addStep("t5", 450, id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var teaMakerBtn = TKitchen.instance.KitchenView.GetItem(8);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, teaMakerBtn.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t5", 451, id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					var teaMaker = TKitchen.instance.GetItem(5005) as TItemDevice;
					// Pattern step two polls the matching device until one of its slots is
					// occupied, then unpauses and shows an empty step. A device id that does not
					// resolve to a TItemDevice would leave the cast null.
					if (!teaMaker.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			// Second pattern: the device is shown with NoneClick and no Next, so the game stays
			// paused until Hide runs from the popup's next button or a click.
			addStep("t6", 460, id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var coffeeMaker = TKitchen.instance.KitchenView.GetItem(5);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, coffeeMaker.gameObject));
				}
			}, StepsType.Static, false);
			// Unlike most second steps, this one also requires exactly one window before
			// unpausing.
			addStep("t6", 461,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t7", 470, id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var shaker = TKitchen.instance.KitchenView.GetItem(7);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, shaker.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t7", 471,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t8", 480,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					ItemView grinder = TKitchen.instance.KitchenView.GetItem(6);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, grinder.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t8", 481,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t9", 490,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var coctail = TKitchen.instance.KitchenView.GetItem(10);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, coctail.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t9", 491,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					var coctail = TKitchen.instance.GetItem(5007) as TItemDevice;
					if (!coctail.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t10", 500,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					ItemView fryer = TKitchen.instance.KitchenView.GetItem(14);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, fryer.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t10", 501,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice fryer = TKitchen.instance.GetItem(5008) as TItemDevice;
					if (!fryer.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t11", 510,id => {
				// Also requires the kitchen not to be paused yet, so it cannot fire while another
				// pause is in effect.
				if (CheckStep(id) && TKitchen.instance != null && !TKitchen.instance.paused && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					ItemView frappeDevice = TKitchen.instance.KitchenView.GetItem(18);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, frappeDevice.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t11", 511,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice frappeDevice = TKitchen.instance.GetItem(5011) as TItemDevice;
					if (!frappeDevice.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t12", 520,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					ItemView potSoup = TKitchen.instance.KitchenView.GetItem(12);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, potSoup.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t12", 521,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t13", 530,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					ItemView panCake = TKitchen.instance.KitchenView.GetItem(16);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, panCake.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t13", 531,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t14", 540,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					ItemView waffle = TKitchen.instance.KitchenView.GetItem(13);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, waffle.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t14", 541,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t15", 550,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					ItemView kebabGrill = TKitchen.instance.KitchenView.GetItem(17);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, kebabGrill.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t15", 551,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t16", 560,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					ItemView saladMaker = TKitchen.instance.KitchenView.GetItem(20);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, saladMaker.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t16", 561,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice saladMaker = TKitchen.instance.GetItem(5013) as TItemDevice;
					if (!saladMaker.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t17", 570,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					ItemView grill = TKitchen.instance.KitchenView.GetItem(24);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, grill.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t17", 571,id => {
				// This pointer-down chain also checks for exactly one open window in its second
				// step before checking the device 5014.
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TItemDevice grill = TKitchen.instance.GetItem(5014) as TItemDevice;
					if (!grill.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t18", 580,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					ItemView snackMaker = TKitchen.instance.KitchenView.GetItem(28);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, snackMaker.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t18", 581,id => {
				// The second step requires a single open window before checking device 5017, as
				// t17 does.
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TItemDevice snackMaker = TKitchen.instance.GetItem(5017) as TItemDevice;
					if (!snackMaker.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t19", 590,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					ItemView panGrill = TKitchen.instance.KitchenView.GetItem(22);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, panGrill.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t19", 591,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t20", 600,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					ItemView virtualDevice = TKitchen.instance.KitchenView.GetItem(26);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, virtualDevice.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t20", 601,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t21", 610, id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					ItemView virtualDevice = TKitchen.instance.KitchenView.GetItem(23);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, virtualDevice.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t21", 611,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t22", 620, id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					ItemView frypan = TKitchen.instance.KitchenView.GetItem(27);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, frypan.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t22", 621,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t23", 630,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var hotFrapPot = TKitchen.instance.KitchenView.GetItem(30);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, hotFrapPot.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t23", 631,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					var hotFrapPot = TKitchen.instance.GetItem(5019) as TItemDevice;
					if (!hotFrapPot.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t24", 640,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var friedPotatoMaker = TKitchen.instance.KitchenView.GetItem(35);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, friedPotatoMaker.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t24", 641,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					var friedPotatoMaker = TKitchen.instance.GetItem(5020) as TItemDevice;
					if (!friedPotatoMaker.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t25", 650,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var meatKettle = TKitchen.instance.KitchenView.GetItem(38);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, meatKettle.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t25", 651,id => {
				// Waits for one open window as well as a busy device 5021 before unpausing.
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					var meatKettle = TKitchen.instance.GetItem(5021) as TItemDevice;
					if (!meatKettle.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t26", 660,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var brazier = TKitchen.instance.KitchenView.GetItem(32);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, brazier.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t26", 661,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t27", 670,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var chickenGril = TKitchen.instance.KitchenView.GetItem(36);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, chickenGril.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t27", 671,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t28", 680,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var giper = TKitchen.instance.KitchenView.GetItem(33);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, giper.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t28", 681,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t29", 690,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var chafing = TKitchen.instance.KitchenView.GetItem(37);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, chafing.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t29", 691,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t30", 700,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var hotDogCooker = TKitchen.instance.KitchenView.GetItem(40);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, hotDogCooker.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t30", 701,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice hotDogCooker = TKitchen.instance.GetItem(5025) as TItemDevice;
					if (!hotDogCooker.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t31", 710,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var heater = TKitchen.instance.KitchenView.GetItem(44);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, heater.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t31", 711,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice heater = TKitchen.instance.GetItem(5026) as TItemDevice;
					if (!heater.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t32", 720,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var sandMaking = TKitchen.instance.KitchenView.GetItem(48);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, sandMaking.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t32", 721,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice sandMaking = TKitchen.instance.GetItem(5029) as TItemDevice;
					if (!sandMaking.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t33", 730,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var pasta = TKitchen.instance.KitchenView.GetItem(42);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, pasta.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t33", 731,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t34", 740,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var crepeMaker = TKitchen.instance.KitchenView.GetItem(46);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, crepeMaker.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t34", 741,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t35", 750,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var omeletCooker = TKitchen.instance.KitchenView.GetItem(43);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, omeletCooker.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t35", 751,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t36", 760,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var friedEggsMaker = TKitchen.instance.KitchenView.GetItem(47);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, friedEggsMaker.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t36", 761,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t37", 770,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var fryer = TKitchen.instance.KitchenView.GetItem(50);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, fryer.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t37", 771,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice fryer = TKitchen.instance.GetItem(5031) as TItemDevice;
					if (!fryer.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);

			// Label t38 follows the pointer-down pattern with kitchen view item 55 and device
			// 5032.
			addStep("t38", 780,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var fishFryingDevice = TKitchen.instance.KitchenView.GetItem(55);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, fishFryingDevice.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t38", 781,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice fishFryingDevice = TKitchen.instance.GetItem(5032) as TItemDevice;
					if (!fishFryingDevice.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t39", 790,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var streetFood = TKitchen.instance.KitchenView.GetItem(58);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, streetFood.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t39", 791,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice streetFood = TKitchen.instance.GetItem(5035) as TItemDevice;
					if (!streetFood.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t40", 800,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var blender = TKitchen.instance.KitchenView.GetItem(52);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, blender.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t40", 801,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t41", 810,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var product = TKitchen.instance.KitchenView.GetItem(56);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, product.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t41", 811,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t42", 820,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var syrupCabinet = TKitchen.instance.KitchenView.GetItem(53);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, syrupCabinet.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t42", 821,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t43", 830,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var shaker = TKitchen.instance.KitchenView.GetItem(57);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, shaker.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t43", 831,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t44", 840,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var kegCleaning = TKitchen.instance.KitchenView.GetItem(60);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, kegCleaning.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t44", 841,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice kegCleaning = TKitchen.instance.GetItem(5037) as TItemDevice;
					if (!kegCleaning.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t45", 850,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var brazierFry = TKitchen.instance.KitchenView.GetItem(64);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, brazierFry.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t45", 851,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice brazierFry = TKitchen.instance.GetItem(5038) as TItemDevice;
					if (!brazierFry.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t46", 860,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var straightWafles = TKitchen.instance.KitchenView.GetItem(68);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, straightWafles.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t46", 861,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice straightWafles = TKitchen.instance.GetItem(5041) as TItemDevice;
					if (!straightWafles.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t47", 870,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var cocktailPourer = TKitchen.instance.KitchenView.GetItem(62);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, cocktailPourer.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t47", 871,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t48", 880,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var potatoBoiler = TKitchen.instance.KitchenView.GetItem(66);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, potatoBoiler.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t48", 881,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t49", 890,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var ladderGrinder = TKitchen.instance.KitchenView.GetItem(63);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, ladderGrinder.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t49", 891,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t50", 900,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var mixer = TKitchen.instance.KitchenView.GetItem(67);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, mixer.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t50", 901,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t51", 910,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var streakCooker = TKitchen.instance.KitchenView.GetItem(70);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, streakCooker.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t51", 911,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice streakCooker = TKitchen.instance.GetItem(5043) as TItemDevice;
					if (!streakCooker.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t52", 920,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var wafflesMaking = TKitchen.instance.KitchenView.GetItem(74);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, wafflesMaking.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t52", 921,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice wafflesMaking = TKitchen.instance.GetItem(5044) as TItemDevice;
					if (!wafflesMaking.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t53", 930,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var waffleMaking = TKitchen.instance.KitchenView.GetItem(77);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, waffleMaking.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t53", 931,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice waffleMaking = TKitchen.instance.GetItem(5047) as TItemDevice;
					if (!waffleMaking.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t54", 940,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var fryerZapekanok = TKitchen.instance.KitchenView.GetItem(72);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, fryerZapekanok.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t54", 941,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t55", 950,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var fish = TKitchen.instance.KitchenView.GetItem(75);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, fish.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t55", 951,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t56", 960,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					ItemView cakePanThisti = TKitchen.instance.KitchenView.GetItem(73);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, cakePanThisti.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t56", 961,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t57", 970,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					ItemView batterMisser = TKitchen.instance.KitchenView.GetItem(76);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, batterMisser.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t57", 971,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t58", 980,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					ItemView kettle = TKitchen.instance.KitchenView.GetItem(79);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, kettle.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t58", 981,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice kettle = TKitchen.instance.GetItem(5049) as TItemDevice;
					if (!kettle.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			// Label t59 follows the pointer-down pattern; the game stays paused until device 5050
			// reports a busy slot.
			addStep("t59",990,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var potionPump = TKitchen.instance.KitchenView.GetItem(82);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, potionPump.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t59", 991,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice potionPump = TKitchen.instance.GetItem(5050) as TItemDevice;
					if (!potionPump.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t60",1000,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var panteraWaffles = TKitchen.instance.KitchenView.GetItem(86);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, panteraWaffles.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t60", 1001,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice panteraWaffles = TKitchen.instance.GetItem(5053) as TItemDevice;
					if (!panteraWaffles.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t61",1010,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var oliveCrusher = TKitchen.instance.KitchenView.GetItem(80);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, oliveCrusher.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t61", 1011,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t62",1020,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var wafflePan = TKitchen.instance.KitchenView.GetItem(84);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, wafflePan.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t62", 1021,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t63",1030,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var waffleMaker = TKitchen.instance.KitchenView.GetItem(81);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, waffleMaker.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t63", 1031,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t64",1040,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var bigOven = TKitchen.instance.KitchenView.GetItem(85);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, bigOven.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t64", 1041,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t65",1050,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var wafflesIron = TKitchen.instance.KitchenView.GetItem(88);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, wafflesIron.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t65", 1051,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice wafflesIron = TKitchen.instance.GetItem(5055) as TItemDevice;
					if (!wafflesIron.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t66",1060,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var wafflesStreetFood = TKitchen.instance.KitchenView.GetItem(92);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, wafflesStreetFood.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t66", 1061,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice wafflesStreetFood = TKitchen.instance.GetItem(5056) as TItemDevice;
					if (!wafflesStreetFood.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t67",1070,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var sweetPacking = TKitchen.instance.KitchenView.GetItem(95);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, sweetPacking.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t67", 1071,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice sweetPacking = TKitchen.instance.GetItem(5059) as TItemDevice;
					if (!sweetPacking.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t68",1080,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var rollersAppliances = TKitchen.instance.KitchenView.GetItem(90);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, rollersAppliances.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t68", 1081,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t69",1090,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var packagingMashine2 = TKitchen.instance.KitchenView.GetItem(93);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, packagingMashine2.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t69", 1091,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			// Label t70 uses the NoneClick pattern: the overlay on item 91 holds the pause until
			// Hide advances to 1101.
			addStep("t70",1100,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var packagingMachineAP5 = TKitchen.instance.KitchenView.GetItem(91);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, packagingMachineAP5.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t70", 1101,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t71",1110,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var friedEggCooker = TKitchen.instance.KitchenView.GetItem(94);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, friedEggCooker.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t71", 1111,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t72",1120,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var dishWasher = TKitchen.instance.KitchenView.GetItem(97);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, dishWasher.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t72", 1121,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice dishWasher = TKitchen.instance.GetItem(5061) as TItemDevice;
					if (!dishWasher.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t73",1130,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var fioletFryer = TKitchen.instance.KitchenView.GetItem(101);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, fioletFryer.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t73", 1131,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice fioletFryer = TKitchen.instance.GetItem(5062) as TItemDevice;
					if (!fioletFryer.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t74",1140,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var flowersPacking = TKitchen.instance.KitchenView.GetItem(105);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, flowersPacking.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t74", 1141,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice flowersPacking = TKitchen.instance.GetItem(5065) as TItemDevice;
					if (!flowersPacking.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t75",1150,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var ozerovMetall = TKitchen.instance.KitchenView.GetItem(99);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, ozerovMetall.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t75", 1151,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t76",1160,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var oziminaMaker1 = TKitchen.instance.KitchenView.GetItem(103);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, oziminaMaker1.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t76", 1161,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t77",1170,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var oziminaMaker2 = TKitchen.instance.KitchenView.GetItem(100);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, oziminaMaker2.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t77", 1171,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t78",1180,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var speezMachine2 = TKitchen.instance.KitchenView.GetItem(104);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, speezMachine2.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t78", 1181,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t79",1190,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var chilliPacking = TKitchen.instance.KitchenView.GetItem(107);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, chilliPacking.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t79", 1191,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice chilliPacking = TKitchen.instance.GetItem(5067) as TItemDevice;
					if (!chilliPacking.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t80",1200,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var juisePacking = TKitchen.instance.KitchenView.GetItem(111);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, juisePacking.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t80", 1201,id =>{
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice juisePacking = TKitchen.instance.GetItem(5068) as TItemDevice;
					if (!juisePacking.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			// Label t81 pairs kitchen view item 115 with device 5071 in the pointer-down pattern.
			addStep("t81",1210,id =>{
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var MachinePasta1 = TKitchen.instance.KitchenView.GetItem(115);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, MachinePasta1.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t81", 1211,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice MachinePasta1 = TKitchen.instance.GetItem(5071) as TItemDevice;
					if (!MachinePasta1.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t82",1220,id =>{
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var MachinePasta2 = TKitchen.instance.KitchenView.GetItem(109);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, MachinePasta2.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t82", 1221,id =>{
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t83",1230,id =>{
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var Machine3 = TKitchen.instance.KitchenView.GetItem(113);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, Machine3.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t83", 1231,id =>{
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t84",1240,id =>{
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var MachineCookingOil = TKitchen.instance.KitchenView.GetItem(110);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, MachineCookingOil.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t84", 1241,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t85",1250,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var Machine = TKitchen.instance.KitchenView.GetItem(114);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, Machine.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t85", 1251,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t86",1260,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var MachineSyrop = TKitchen.instance.KitchenView.GetItem(117);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, MachineSyrop.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t86", 1261,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice MachineSyrop = TKitchen.instance.GetItem(5073) as TItemDevice;
					if (!MachineSyrop.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t87",1270,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var MachineKrem = TKitchen.instance.KitchenView.GetItem(120);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, MachineKrem.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t87", 1271,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice MachineKrem = TKitchen.instance.GetItem(5074) as TItemDevice;
					if (!MachineKrem.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t88",1280,id =>{
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var MachinePancake = TKitchen.instance.KitchenView.GetItem(124);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, MachinePancake.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t88", 1281,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice MachinePancake = TKitchen.instance.GetItem(5077) as TItemDevice;
					if (!MachinePancake.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t89",1290,id =>{
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var MachineJui = TKitchen.instance.KitchenView.GetItem(118);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, MachineJui.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t89", 1291,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			// Label t90 uses the NoneClick pattern for kitchen view item 122.
			addStep("t90",1300,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var MachineSharSum = TKitchen.instance.KitchenView.GetItem(122);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, MachineSharSum.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t90", 1301,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t91",1310,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var MachineCuvetSum = TKitchen.instance.KitchenView.GetItem(119);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, MachineCuvetSum.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t91", 1311,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t92",1320,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var MachineBiskvitPaket = TKitchen.instance.KitchenView.GetItem(123);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, MachineBiskvitPaket.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t92", 1321,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t93",1330,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var MachineTories = TKitchen.instance.KitchenView.GetItem(126);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, MachineTories.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t93", 1331,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice MachineTories = TKitchen.instance.GetItem(5079) as TItemDevice;
					if (!MachineTories.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t94",1340,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var MachineTorutes = TKitchen.instance.KitchenView.GetItem(129);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, MachineTorutes.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t94", 1341,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice MachineTorutes = TKitchen.instance.GetItem(5080) as TItemDevice;
					if (!MachineTorutes.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			// Label t95 pairs kitchen view item 134 with device 5083 in the pointer-down pattern.
			addStep("t95",1350,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var Box = TKitchen.instance.KitchenView.GetItem(134);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, Box.gameObject));
					Next();
				}
			}, StepsType.Static, false);
			addStep("t95", 1351,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice Box = TKitchen.instance.GetItem(5083) as TItemDevice;
					if (!Box.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t96",1360,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var ChickenDevice = TKitchen.instance.KitchenView.GetItem(127);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, ChickenDevice.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t96", 1361,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t97",1370,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var gerschevik = TKitchen.instance.KitchenView.GetItem(131);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, gerschevik.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t97", 1371,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t98",1380,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var IceDevice = TKitchen.instance.KitchenView.GetItem(128);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, IceDevice.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t98", 1381,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);
			addStep("t99",1390,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var BelkaCapDevice = TKitchen.instance.KitchenView.GetItem(132);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, BelkaCapDevice.gameObject));
				}
			}, StepsType.Static, false);
			addStep("t99", 1391,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Static, false);


			// Labels t100 to t106 are registered by indexing _allStaticSteps directly. Unlike
			// addStep, a label missing from the XML throws KeyNotFoundException here, and these
			// ids are never added to _mainTutorialSteps.
			_allStaticSteps["t100"].Add(1392,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var VodkaDevice = TKitchen.instance.KitchenView.GetItem(136);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, VodkaDevice.gameObject));
					Next();
				}
			});
			// Unpauses when device 5085 is busy, ending the t100 pointer-down chain.
			_allStaticSteps["t100"].Add(1393,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice VodkaDevice = TKitchen.instance.GetItem(5085) as TItemDevice;
					if (!VodkaDevice.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			});
			_allStaticSteps["t101"].Add(1394,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var OmletDevice = TKitchen.instance.KitchenView.GetItem(140);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, OmletDevice.gameObject));
					Next();
				}
			});
			_allStaticSteps["t101"].Add(1395,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice OmletDevice = TKitchen.instance.GetItem(5086) as TItemDevice;
					if (!OmletDevice.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			});
			_allStaticSteps["t102"].Add(1396,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var KartofelDevice = TKitchen.instance.KitchenView.GetItem(144);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, KartofelDevice.gameObject));
					Next();
				}
			});
			_allStaticSteps["t102"].Add(1397,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TItemDevice KartofelDevice = TKitchen.instance.GetItem(5089) as TItemDevice;
					if (!KartofelDevice.HasBusySlot())
						return;
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			});
			// Labels t103 to t106 use the NoneClick pattern; each first step waits for Hide to
			// move on to its odd-numbered second step.
			_allStaticSteps["t103"].Add(1398,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var VegDevice = TKitchen.instance.KitchenView.GetItem(138);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, VegDevice.gameObject));
				}
			});
			_allStaticSteps["t103"].Add(1399,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			});
			_allStaticSteps["t104"].Add(1400,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var MeatDevice = TKitchen.instance.KitchenView.GetItem(139);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, MeatDevice.gameObject));
				}
			});
			_allStaticSteps["t104"].Add(1401,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			});
			_allStaticSteps["t105"].Add(1402,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var BurgerDevice = TKitchen.instance.KitchenView.GetItem(142);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, BurgerDevice.gameObject));
				}
			});
			_allStaticSteps["t105"].Add(1403,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			});
			_allStaticSteps["t106"].Add(1404,id => {
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					TKitchen.instance.paused = Game.instance.paused = true;
					var FishDevice = TKitchen.instance.KitchenView.GetItem(143);
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, FishDevice.gameObject));
				}
			});
			// Last static step. Its XML node decides, through hideTutorial, whether the chain
			// hands over to another label.
			_allStaticSteps["t106"].Add(1405,id => {
				if (CheckStep(id) && TKitchen.instance != null) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			});
		}

		#endregion
		
#region Outher

		/// <summary>
		/// Returns the first guest in list order that is enabled, needs the dish and can be served
		/// it, or null when none matches. Steps 105 and 107 poll until it is not null.
		/// </summary>
		private TGuest FindClientObjectByDishId(int dishId) {
			TGuest found = null;
			for (int i = 0; i < TKitchen.instance.Guests.Count; i++) {
				var guest = TKitchen.instance.Guests[i];
				if (guest.enabledClient && guest.ClientNeedThis(dishId) && guest.CanServeGuest(dishId)) {
					found = guest;
					break;
				}
			}
			return found;
		}

		/// <summary>
		/// Exactly the first guest that can serve the id gets SetClientStatus(false), and every
		/// other guest gets true. For example, with three guests where the second and third
		/// qualify, the second gets false and the first and third get true. With no match, all get
		/// true.
		/// </summary>
		private void SetClientStatusesById(int id) {
			int activeCount = 0;
			for (int i = 0; i < TKitchen.instance.Guests.Count; i++) {
				var guest = TKitchen.instance.Guests[i];
				if (guest.CanServeGuest(id) && activeCount < 1) {
					activeCount++;
					guest.SetClientStatus(false);
				} else {
					guest.SetClientStatus(true);
				}
			}
		}

		/// <summary>
		/// Depth-first search for a child tagged "TutorObject". When it has a TutorObjectHelper,
		/// the helper is initialised and the object is returned only when IsReady; otherwise null
		/// is returned at once.
		/// </summary>
		private GameObject FindTutorObject(Transform target, float initFrameTime = 0f) {
			for (int i = 0; i < target.childCount; i ++) {
				var child = target.GetChild(i);
				if (child.gameObject.CompareTag("TutorObject")) {
					var helper = child.GetComponent<TutorObjectHelper>();
					if (helper == null) {
						return child.gameObject;
					} else {
						helper.Init(initFrameTime);
						if (!helper.IsReady)
							return null;
						return helper.gameObject;
					}
					
				}
				// Returns whatever the first child with its own children yields, so siblings after
				// it are never examined. The nested call uses the default initFrameTime of 0.
				if (child.childCount > 0)
					return FindTutorObject(child);
			}
			return null;
		}
  
 		/// <summary>
 		/// Hides the overlay without touching _step, unlike Hide.
 		/// </summary>
 		private void Free() {
 			_tutorial.Visible = false;
 		}

		/// <summary>
		/// Advances the expected step id by incr. Step ids are consecutive within a chain, so the
		/// next action's CheckStep matches on a later tick.
		/// </summary>
		private void Next(int incr = 1) {
			_step += incr;
		}

		#endregion
#region TIMER'S

		private void StartTutorial() {
			// Set to -1 so the first SetStep call always passes its equality guard, whatever _step
			// holds.
			_currentStep = -1;
			// The handler is attached before start, so every tick from then on runs TimerTic.
			_timer = _timerManager.createTimer(100, 0);
			_timer.onTimer += TimerTic;
			_timer.start();
            // Gives the Tutorial view the UI root transform it builds its mask under.
            _tutorial.initialization(_uiView.transform);
		} 

		/// <summary>
		/// Finds the first checkpoint whose saved state is missing or still an array and uses its
		/// step as the starting _step. It also gathers each unfinished checkpoint's step, needLevel
		/// and stepOrder. For example, with tutorialState {"t1": 1, "t3": [301]}, t1 counts as
		/// finished and t3 does not.
		/// </summary>
		private void SetCurrentStep() {
			_checkPoint = _tutorialXml.GetTutorialCheckpoints();
			_activeCheckPoint = new Dictionary<int, object[]>();
			_step = -1;
			for (int i = 0; i < _checkPoint.Length; i++) {
				string s = _checkPoint[i];
				if (!Game.instance.user.tutorialState.hasOwnProperty(s) || (Game.instance.user.tutorialState.hasOwnProperty(s) && Game.instance.user.tutorialState[s].IsArray)) {
					var step = _tutorialXml.GetTutorialStepByLabel(s);
					// Only the first unfinished checkpoint sets _step; later ones can still fire
					// through _activeCheckPoint.
					if (_step == -1)
						_step = XmlDataAdapter.attrAsInt(step, "step", false);
					// needLevel is stored as an int, or -1 when absent. CheckStep unboxes it with
					// an int cast.
					_activeCheckPoint[XmlDataAdapter.attrAsInt(step, "step", false)] = new object[] { s, XmlDataAdapter.hasOwnProperty(step, "needLevel") ? XmlDataAdapter.attrAsInt(step, "needLevel", false) : -1 };
					if (XmlDataAdapter.hasOwnProperty(step, "stepOrder") && !_staticStepsOrder.ContainsKey(XmlDataAdapter.attrAsInt(step, "stepOrder", false)))
						_staticStepsOrder.Add(XmlDataAdapter.attrAsInt(step, "stepOrder", false), XmlDataAdapter.attrAsString(step, "label"));
					if (!_staticStepsLevels.ContainsKey(s) && XmlDataAdapter.hasOwnProperty(step, "needLevel"))
						_staticStepsLevels.Add(s, XmlDataAdapter.attrAsInt(step, "needLevel", false));
				}
			}
			// _hasSteps stays false only when every checkpoint is finished, which makes
			// Initialization stop early.
			_hasSteps = _step != -1;
		}

		/// <summary>
		/// Coroutine that waits until the end of the current frame and then runs the callback once.
		/// Step 5040 uses it to read positions after the map has been focused.
		/// </summary>
		private IEnumerator<WaitForEndOfFrame> delayedCall(Action callbackAction) {
			yield return new WaitForEndOfFrame();
			callbackAction();
		}

		private void TimerTic(TimerEvent type) {
			// Every dynamic action runs on every tick. CheckStep inside each one decides which may
			// act.
			foreach (KeyValuePair<int, Action<int>> dynamicStep in _dynamicSteps) {
				dynamicStep.Value(dynamicStep.Key);
			}	
			if (string.IsNullOrEmpty(_stepLabel)) {
				return; 
			}
			// Leaves a label once the current level is above its needLevel and no commands are
			// pending. For example, needLevel 3 at level 4 moves on and reports the label done.
			// Only one label is skipped per tick.
			if (_staticStepsLevels.ContainsKey(_stepLabel) && CurrentLevel > _staticStepsLevels[_stepLabel] && Game.instance.getCommandCount == 0) {
				_stepLabel = GetNextStepLabel();
			}
			// Checked again because the skip above can reach the end of the chain.
			if (string.IsNullOrEmpty(_stepLabel)) {
				return; 
			}
			// Runs each action of the current label in turn. When one calls Next, a later action
			// in the same loop can already see the advanced _step within this tick.
			foreach (KeyValuePair<int, Action<int>> step in _staticSteps[_stepLabel]) {
				step.Value(step.Key);
			}
		}

		/// <summary>
		/// Callback for popup buttons and MultiButton clicks: it hides the overlay and moves _step
		/// on by one, which lets steps that never call Next advance.
		/// </summary>
		private void Hide() {
			_tutorial.Visible = false;
			Next();
		}

		/// <summary>
		/// Detaches the handler before stopping, so a later start without Restart would not call
		/// TimerTic.
		/// </summary>
		public void Stop() {
			if (_timer == null)
				return;
			_timer.onTimer -= TimerTic;
			_timer.stop();
		}

		public void Restart() {
			if (_timer == null)
				return;
			// Removing before adding keeps exactly one TimerTic subscription, even if Restart runs
			// while the handler is already attached.
			_timer.onTimer -= TimerTic;
			_timer.onTimer += TimerTic;
			_timer.start();
		}
#endregion
#region Dynamic Steps Init
		/// <summary>
		/// Registers one action. Static steps go under an existing label and are logged and dropped
		/// when the label is unknown; a second static registration of the same id under one label
		/// throws from Dictionary.Add. Dynamic steps ignore key, and duplicates are logged and
		/// dropped.
		/// </summary>
		private void addStep(string key, int step, Action<int> action, StepsType type, bool isTutorialAnalyticsEvent = false) {
            if (isTutorialAnalyticsEvent)
                _mainTutorialSteps.Add(step);

            if (type == StepsType.Static) {
				if (_allStaticSteps.ContainsKey(key)) {
					_allStaticSteps[key].Add(step, action);
                } else {
					Debug.LogErrorFormat("Tutorial static step is missed!:: id = {0} / key = {1} ", step, key);
				}
			} else {
				if (!_dynamicSteps.ContainsKey(step)) {
					_dynamicSteps.Add(step, action);
				} else {
					Debug.LogErrorFormat("Tutorial dynamic step try to add second time!:: id = {0} ",step);
				}
			}
		}

		/// <summary>
		/// Registers the dynamic steps. Each chain starts only from a checkpoint id in
		/// _activeCheckPoint, or when _step already equals the id, and then runs through
		/// consecutive ids with Next.
		/// </summary>
		private void CreateDynamicSteps() {
			addStep("", 2, id => {
				// Needs a burned item in the kitchen and a mansCount of at least 2. It pauses the
				// game and asks for a pointer-down on the burned item.
				if (CheckStep(id) && TKitchen.instance != null && TKitchen.instance.BurnedItem != null && TKitchen.instance.mansCount >= 2) {
					TKitchen.instance.paused = Game.instance.paused = true;
					SetStep(id, new StepData(TutorialClickTypes.OnPointerDown, TKitchen.instance.BurnedItem.gameObject));
					Next();
				}
			}, StepsType.Dynamic);
			addStep("", 3, id => {
				// Unpauses once the burned item's state is Cooked again.
				if (CheckStep(id) && TKitchen.instance != null && TKitchen.instance.BurnedItem != null && TKitchen.instance.BurnedItem.CurrentState == CookingState.Cooked) {
					TKitchen.instance.paused = Game.instance.paused = false;
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Dynamic);
			addStep("", 40, id => {
				// On the map after a finish window for level 1 with maximum open level 2, and with
				// both windows settled and no commands pending, it asks for the close button.
				if (CheckStep(id) && TKitchen.instance == null && TMapView.instance != null && _uiManager.openCount == 2 && Game.instance.getCommandCount == 0 
				    && IsWindowReady(typeof(FinishLevelWindow))  && Game.instance.user.maxOpenLevelId == 2 && Game.instance.user.currentLevelId == 1) {
					var finishWindowView = ((FinishLevelView)_uiManager.findWindow(typeof(FinishLevelWindow)).view);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerClick, finishWindowView.CloseBtn));
					Next();
				}
			}, StepsType.Dynamic);
			addStep("", 41, id => {
				// Finishes the chain when only the map remains.
				if (CheckStep(id) && TKitchen.instance == null && TMapView.instance != null && _uiManager.openCount == 1) {
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Dynamic);
			addStep("", 70, id => {
				// On the level 6 start screen when 6 is also the highest open level.
				// SetTutorialBooster returns the booster object that the mask then cuts out.
				if (CheckStep(id) && TKitchen.instance == null && Game.instance.user.maxOpenLevelId == 6 && CurrentLevel == 6 && _uiManager.openCount == 2) {
					if(!IsWindowReady(typeof(StartLevelWindow)))
						return;
					var booster = ((StartLevelView)_uiManager.findWindow(typeof(StartLevelWindow)).view).SetTutorialBooster(ItemIds.FAST_FOOD);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerClick, booster));
					Next();
				}
			}, StepsType.Dynamic);
			addStep("", 71, id => {
				if (CheckStep(id) && TKitchen.instance == null && Game.instance.user.maxOpenLevelId == 6 && CurrentLevel == 6
				    && _uiManager.openCount == 2 && IsWindowReady(typeof(StartLevelWindow))) {
					var startLevelWindowView = ((StartLevelView)_uiManager.findWindow(typeof(StartLevelWindow)).view);
					// Keeps polling until the FAST_FOOD booster is selected, and only then points
					// at the play button.
					if(!startLevelWindowView.IsBoosterSelected(ItemIds.FAST_FOOD))
						return;
					SetStep(id, new StepData(TutorialClickTypes.OnPointerClick, startLevelWindowView.buttonPlay.gameObject));
					Next();
				}
			}, StepsType.Dynamic);
			addStep("", 72, id => {
				// Closes the booster chain once the kitchen is running with one window.
				if (CheckStep(id) && TKitchen.instance != null && _uiManager.openCount == 1) {
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Dynamic);
			addStep("", 80, id => {
				// Fires on the map with one window and an active unlock, while FinishLevelWindow
				// is not ready, that is missing or still animating. World and upgrade buttons are
				// shown with MultiButton and no Next.
				if (CheckStep(id) && TMapView.instance != null && Game.instance.getCommandCount == 0 
				    && !IsWindowReady(typeof(FinishLevelWindow)) && _uiManager.openCount == 1 && IsLastLocationLevel()) {
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, TDownPanelView.instance.WorldButton, true));
				}
			}, StepsType.Dynamic);
			addStep("", 81, id => {
				if (CheckStep(id) && TMapView.instance != null  && _uiManager.openCount == 1 && IsLastLocationLevel()) {
					SetStep(id, new StepData(TutorialClickTypes.NoneClick, TDownPanelView.instance.UpgradeButton, true));
				}
			}, StepsType.Dynamic);
			addStep("", 82, id => {
                if (CheckStep(id) && TMapView.instance != null && _uiManager.openCount == 1 && IsLastLocationLevel()) {
                    // Ends the unlock chain with an empty step.
                    SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Dynamic);
			addStep("", 90, id => {
				if (CheckStep(id) && _uiManager.openCount == 1 && TUpPanel.instance != null && IsWindowReady(typeof(WorldMapWindow))) {
					// Waits while Game.instance.unlockProcess is set, so the map is not focused
					// during an unlock.
					if(Game.instance.unlockProcess)
						return;
					var map = ((WorldMapView)_uiManager.findWindow(typeof(WorldMapWindow)).view);
					if (map != null) {
						map.FocusOnBuild(_mapNavigator.getLastUnlockedBuildId());
						// Focuses the map on the last unlocked building and shows a centred mark
						// with the screen blocked. MultiButton lets any click advance.
						SetStep(id, new StepData(TutorialClickTypes.NoneClick, _tutorial.tutorialView.GetPositionMarkByType(TutorialView.PositionMarkType.Center).gameObject, true, null, null, true));
					}
				}
			}, StepsType.Dynamic);
			addStep("", 91, id => {
				if (CheckStep(id) &&  _uiManager.openCount == 1 && IsWindowReady(typeof(WorldMapWindow))) {
					var map = ((WorldMapView)_uiManager.findWindow(typeof(WorldMapWindow)).view);
					if (map != null) {
						int buildId = _mapNavigator.getLastUnlockedBuildId();
						map.FocusOnBuild(buildId);
						int nexBuildId = buildId + 1;
						// The neighbour used as second mask is the next building, or the previous
						// one when the next id would be 15 or more. For example, building 14 gives
						// 13 and building 3 gives 4.
						if (nexBuildId >= 15) {
							nexBuildId = buildId - 1;
						}
						SetStep(id, new StepData(TutorialClickTypes.NoneClick, map.getMapBuildingById(buildId).BuildingObjectByType(MapBuildingHolder.MapBuildingTutorialHelpType.Building), true, map.getMapBuildingById(nexBuildId).BuildingObjectByType(MapBuildingHolder.MapBuildingTutorialHelpType.Building)));
					}
				}
			}, StepsType.Dynamic);
			addStep("", 92, id => {
				if (CheckStep(id) && _uiManager.openCount == 1 && IsWindowReady(typeof(WorldMapWindow))) {
					var map = ((WorldMapView)_uiManager.findWindow(typeof(WorldMapWindow)).view);
					if (map != null) {
						int buildId = _mapNavigator.getLastUnlockedBuildId();
						map.FocusOnBuild(buildId);
						SetStep(id, new StepData(TutorialClickTypes.NoneClick, map.getMapBuildingById(buildId).BuildingObjectByType(MapBuildingHolder.MapBuildingTutorialHelpType.Building)));
					}
				}
			}, StepsType.Dynamic);
			// RemoveSize 80 against the default padding of 15 shrinks the upgrade-button mask by
			// 65 per axis, so a 200-wide object gives 135.
			addStep("", 93, id =>{
				if (CheckStep(id) && _uiManager.openCount == 1  && IsWindowReady(typeof(WorldMapWindow))) {
					var map = ((WorldMapView)_uiManager.findWindow(typeof(WorldMapWindow)).view);
					if (map != null) {
						var stepData = new StepData(TutorialClickTypes.NoneClick,
							map.getMapBuildingById(
								 _mapNavigator.getLastUnlockedBuildId()).BuildingObjectByType(
								MapBuildingHolder.MapBuildingTutorialHelpType.UpgradeBtn)) {RemoveSize = Vector2.one * 80f};
						SetStep(id, stepData);
					}
				}
			}, StepsType.Dynamic);
			addStep("", 94, id => {
				if (CheckStep(id) && _uiManager.openCount == 1  && IsWindowReady(typeof(WorldMapWindow))) {
					var map = ((WorldMapView)_uiManager.findWindow(typeof(WorldMapWindow)).view);
					if (map != null) {
						SetStep(id, new StepData(TutorialClickTypes.NoneClick, map.getMapBuildingById(_mapNavigator.getLastUnlockedBuildId()).BuildingObjectByType(MapBuildingHolder.MapBuildingTutorialHelpType.PlayBtn)));
					}
				}
			}, StepsType.Dynamic);
			addStep("", 95, id => {
				// Needs only CheckStep. It ends the world-map chain and counts one world quest
				// unit.
				if (CheckStep(id)) {
					SetStep(id, new StepData());
					Next();
					QuestsManager.Instance.UpdateQuest(new QuestUpdateData {QuestName = QuestName.world, QuestCount = 1});
					QuestsManager.Instance.CheckCompletedQuests();
				}
			}, StepsType.Dynamic);
			/// <summary>
			/// Building Upgrade
			/// </summary>
			addStep("", 5000, id => {
				// Start of the building-upgrade chain. When the building's level is above 0 or the
				// player has fewer stars than the upgrade price, the chain is reported finished as
				// d11 and its checkpoint is dropped. Afterwards this id fires only if _step
				// reaches 5000.
				if (CheckStep(id) && _uiManager.openCount == 1 && IsWindowReady(typeof(UpgradeBuildingWindow))) {
					var buildingUpgradeView = ((BuildingUpgradeView)_uiManager.findWindow(typeof(UpgradeBuildingWindow)).view);
					if(buildingUpgradeView == null)
						return;
					var element = buildingUpgradeView.BuildingElement();
					if (element != null && buildingUpgradeView.BuildingUpgradePrice != null) {
						if (element.Level > 0 || buildingUpgradeView.StarsCount < buildingUpgradeView.BuildingUpgradePrice.Stars) {
							SaveFinishedStep("d11");
							_activeCheckPoint.Remove(5000);
							return;
						}
						// Shows the upper-right mark with the screen blocked. Any click advances
						// through MultiButton.
						SetStep(id, new StepData(TutorialClickTypes.NoneClick, _tutorial.tutorialView.GetPositionMarkByType(TutorialView.PositionMarkType.UpRight).gameObject, true, null, null, true));
					}
				}
			}, StepsType.Dynamic);
			addStep("", 5001, id => {
				if (CheckStep(id) && _uiManager.openCount == 1 && IsWindowReady(typeof(UpgradeBuildingWindow))) {
					var buildingUpgradeView = ((BuildingUpgradeView)_uiManager.findWindow(typeof(UpgradeBuildingWindow)).view);
					// Asks for a click on the level button while the info panel is closed, then
					// advances.
					if (buildingUpgradeView != null && buildingUpgradeView.InfoPanelOpened == false) {
						SetStep(id, new StepData(TutorialClickTypes.OnPointerClick, buildingUpgradeView.UpgradeObjectByType(BuildingUpgradeView.BuildingUpgradeTutorialHelpType.LevelBtn)));
						Next();
					}
				}
			}, StepsType.Dynamic);
			addStep("", 5002, id => {
				if (CheckStep(id) && _uiManager.openCount == 1 && IsWindowReady(typeof(UpgradeBuildingWindow))) {
					var buildingUpgradeView = ((BuildingUpgradeView)_uiManager.findWindow(typeof(UpgradeBuildingWindow)).view);
					// An empty step while the info panel is moving lets the animation finish
					// without a mask.
					if (buildingUpgradeView != null && buildingUpgradeView.InfoPanelMove) {
						SetStep(id, new StepData());
						Next();
					}
				}
			}, StepsType.Dynamic);
			addStep("", 5003, id => {
				if (CheckStep(id) && _uiManager.openCount == 1 && IsWindowReady(typeof(UpgradeBuildingWindow))) {
					var buildingUpgradeView = ((BuildingUpgradeView)_uiManager.findWindow(typeof(UpgradeBuildingWindow)).view);
					// Once the panel has opened and stopped, it highlights the level info with
					// MultiButton; 5004 does the same for daily income.
					if (buildingUpgradeView != null && buildingUpgradeView.InfoPanelOpened && buildingUpgradeView.InfoPanelMove == false) {
						SetStep(id, new StepData(TutorialClickTypes.NoneClick, buildingUpgradeView.UpgradeObjectByType(BuildingUpgradeView.BuildingUpgradeTutorialHelpType.LevelInfo), true));
					}
				}
			}, StepsType.Dynamic);
			addStep("", 5004, id => {
				if (CheckStep(id) && _uiManager.openCount == 1 && IsWindowReady(typeof(UpgradeBuildingWindow))) {
					var buildingUpgradeView = ((BuildingUpgradeView)_uiManager.findWindow(typeof(UpgradeBuildingWindow)).view);
					if (buildingUpgradeView != null && buildingUpgradeView.InfoPanelOpened && buildingUpgradeView.InfoPanelMove == false) {
						SetStep(id, new StepData(TutorialClickTypes.NoneClick, buildingUpgradeView.UpgradeObjectByType(BuildingUpgradeView.BuildingUpgradeTutorialHelpType.DailyIncome), true));
					}
				}
			}, StepsType.Dynamic);
			addStep("", 5005, id => {
				if (CheckStep(id) && _uiManager.openCount == 1 && IsWindowReady(typeof(UpgradeBuildingWindow))) {
					var buildingUpgradeView = ((BuildingUpgradeView)_uiManager.findWindow(typeof(UpgradeBuildingWindow)).view);
					if (buildingUpgradeView != null && buildingUpgradeView.InfoPanelOpened && buildingUpgradeView.InfoPanelMove == false) {
						// Asks for the level button again to close the panel.
						SetStep(id, new StepData(TutorialClickTypes.OnPointerClick, buildingUpgradeView.UpgradeObjectByType(BuildingUpgradeView.BuildingUpgradeTutorialHelpType.LevelBtn)));
						Next();
					}
				}
			}, StepsType.Dynamic);
			addStep("", 5006, id => {
				if (CheckStep(id) && _uiManager.openCount == 1 && IsWindowReady(typeof(UpgradeBuildingWindow))) {
					var buildingUpgradeView = ((BuildingUpgradeView)_uiManager.findWindow(typeof(UpgradeBuildingWindow)).view);
					if (buildingUpgradeView != null && buildingUpgradeView.InfoPanelMove) {
						SetStep(id, new StepData());
						Next();
					}
				}
			}, StepsType.Dynamic);
			addStep("", 5007, id => {
				if (CheckStep(id) && _uiManager.openCount == 1 && IsWindowReady(typeof(UpgradeBuildingWindow))) {
					var buildingUpgradeView = ((BuildingUpgradeView)_uiManager.findWindow(typeof(UpgradeBuildingWindow)).view);
					// With the panel closed and still, it asks for a click on the upgrade item.
					if (buildingUpgradeView != null && buildingUpgradeView.InfoPanelOpened == false && buildingUpgradeView.InfoPanelMove == false) {
						SetStep(id, new StepData(TutorialClickTypes.OnPointerClick, buildingUpgradeView.UpgradeObjectByType(BuildingUpgradeView.BuildingUpgradeTutorialHelpType.UpgradeItem)));
						Next();
					}
				}
			}, StepsType.Dynamic);
			addStep("", 5008, id => {
				if (CheckStep(id) && _uiManager.openCount == 1 && IsWindowReady(typeof(UpgradeBuildingWindow))) {
					var buildingUpgradeView = ((BuildingUpgradeView)_uiManager.findWindow(typeof(UpgradeBuildingWindow)).view);
					// Steps 5008 to 5010 walk through the upgrade popup's button, info and header
					// while the popup is active, each advanced by a click anywhere.
					if (buildingUpgradeView != null && buildingUpgradeView.IsUpgradePopupActive) {
						SetStep(id, new StepData(TutorialClickTypes.NoneClick, buildingUpgradeView.UpgradeObjectByType(BuildingUpgradeView.BuildingUpgradeTutorialHelpType.UpgradeBtn), true));
					}
				}
			}, StepsType.Dynamic);
			addStep("", 5009, id => {
				if (CheckStep(id) && _uiManager.openCount == 1 && IsWindowReady(typeof(UpgradeBuildingWindow))) {
					var buildingUpgradeView = ((BuildingUpgradeView)_uiManager.findWindow(typeof(UpgradeBuildingWindow)).view);
					if (buildingUpgradeView != null && buildingUpgradeView.IsUpgradePopupActive) {
						SetStep(id, new StepData(TutorialClickTypes.NoneClick, buildingUpgradeView.UpgradeObjectByType(BuildingUpgradeView.BuildingUpgradeTutorialHelpType.UpgradeInfo), true));
					}
				}
			}, StepsType.Dynamic);
			addStep("", 5010, id => {
				if (CheckStep(id) && _uiManager.openCount == 1 && IsWindowReady(typeof(UpgradeBuildingWindow))) {
					var buildingUpgradeView = ((BuildingUpgradeView)_uiManager.findWindow(typeof(UpgradeBuildingWindow)).view);
					if (buildingUpgradeView != null && buildingUpgradeView.IsUpgradePopupActive) {
						SetStep(id, new StepData(TutorialClickTypes.NoneClick, buildingUpgradeView.UpgradeObjectByType(BuildingUpgradeView.BuildingUpgradeTutorialHelpType.UpgradeHeader), true));
					}
				}
			}, StepsType.Dynamic);
			addStep("", 5011, id => {
				if (CheckStep(id) && _uiManager.openCount == 1 && IsWindowReady(typeof(UpgradeBuildingWindow))) {
					var buildingUpgradeView = ((BuildingUpgradeView)_uiManager.findWindow(typeof(UpgradeBuildingWindow)).view);
					if (buildingUpgradeView != null && buildingUpgradeView.IsUpgradePopupActive) {
						// Asks for a real click on the upgrade button this time and advances.
						SetStep(id, new StepData(TutorialClickTypes.OnPointerClick, buildingUpgradeView.UpgradeObjectByType(BuildingUpgradeView.BuildingUpgradeTutorialHelpType.UpgradeBtn)));
						Next();
					}
				}
			}, StepsType.Dynamic);
			addStep("", 5012, id => {
				if (CheckStep(id) && _uiManager.openCount == 1 && IsWindowReady(typeof(UpgradeBuildingWindow))) {
					var buildingUpgradeView = ((BuildingUpgradeView)_uiManager.findWindow(typeof(UpgradeBuildingWindow)).view);
					// Closes the chain once the upgrade popup is gone.
					if (buildingUpgradeView != null && buildingUpgradeView.IsUpgradePopupActive == false) {
						SetStep(id, new StepData());
						Next();
					}
				}
			}, StepsType.Dynamic);
			/// <summary>
			/// Building Income
			/// </summary>
			addStep("", 5020, id => {
				// Start of the income chain. A building above level 1 ends it as d12 and drops
				// checkpoint 5020. Otherwise it waits for a closed info panel and an active daily
				// income timer before asking for the level button.
				if (CheckStep(id) && _uiManager.openCount == 1 && IsWindowReady(typeof(UpgradeBuildingWindow))) {
					var buildingUpgradeView = ((BuildingUpgradeView)_uiManager.findWindow(typeof(UpgradeBuildingWindow)).view);
					if (buildingUpgradeView != null) {
						var element = buildingUpgradeView.BuildingElement();
						if (element != null) {
							if (element.Level > 1) {
								SaveFinishedStep("d12");
								_activeCheckPoint.Remove(5020);
								return;
							}
							if (buildingUpgradeView != null && buildingUpgradeView.InfoPanelOpened == false && buildingUpgradeView.IsDailyIncomeTimerActive) {
								SetStep(id, new StepData(TutorialClickTypes.OnPointerClick, buildingUpgradeView.UpgradeObjectByType(BuildingUpgradeView.BuildingUpgradeTutorialHelpType.LevelBtn)));
								Next();
							}
						}
					}
				}
			}, StepsType.Dynamic);
			addStep("", 5021, id => {
				if (CheckStep(id) && _uiManager.openCount == 1 && IsWindowReady(typeof(UpgradeBuildingWindow))) {
					var buildingUpgradeView = ((BuildingUpgradeView)_uiManager.findWindow(typeof(UpgradeBuildingWindow)).view);
					// Empty step while the panel moves, as in 5002.
					if (buildingUpgradeView != null && buildingUpgradeView.InfoPanelMove) {
						SetStep(id, new StepData());
						Next();
					}
				}
			}, StepsType.Dynamic);
			addStep("", 5022, id => {
				if (CheckStep(id) && _uiManager.openCount == 1 && IsWindowReady(typeof(UpgradeBuildingWindow))) {
					var buildingUpgradeView = ((BuildingUpgradeView)_uiManager.findWindow(typeof(UpgradeBuildingWindow)).view);
					if (buildingUpgradeView != null && buildingUpgradeView.InfoPanelOpened && buildingUpgradeView.InfoPanelMove == false) {
						RectTransform levelBtnRectTransform = buildingUpgradeView.UpgradeObjectByType(BuildingUpgradeView.BuildingUpgradeTutorialHelpType.LevelBtn).transform as RectTransform;
						// Masks the whole info panel for a click and puts the arrow on the level
						// button that will close it.
						SetStep(id, new StepData(TutorialClickTypes.OnPointerClick, buildingUpgradeView.UpgradeObjectByType(BuildingUpgradeView.BuildingUpgradeTutorialHelpType.InfoPanel), false, null, levelBtnRectTransform));
						Next();
					}
				}
			}, StepsType.Dynamic);
			addStep("", 5023, id => {
				if (CheckStep(id) && _uiManager.openCount == 1 && IsWindowReady(typeof(UpgradeBuildingWindow))) {
					var buildingUpgradeView = ((BuildingUpgradeView)_uiManager.findWindow(typeof(UpgradeBuildingWindow)).view);
					if (buildingUpgradeView != null && buildingUpgradeView.InfoPanelMove) {
						SetStep(id, new StepData());
						Next();
					}
				}
			}, StepsType.Dynamic);
			addStep("", 5024, id => {
				if (CheckStep(id) && _uiManager.openCount == 1 && TUpPanel.instance != null && IsWindowReady(typeof(UpgradeBuildingWindow))) {
					var buildingUpgradeView = ((BuildingUpgradeView)_uiManager.findWindow(typeof(UpgradeBuildingWindow)).view);
					if (buildingUpgradeView != null && buildingUpgradeView.InfoPanelOpened == false && buildingUpgradeView.InfoPanelMove == false) {
						// AddSize 40 pads the back button by 40 per axis, and MultiButton lets any
						// click advance.
						StepData stepData = new StepData(TutorialClickTypes.NoneClick, TUpPanel.instance.BtBack.gameObject, true) {AddSize = Vector2.one * 40f};
						SetStep(id, stepData);
					}
				}
			}, StepsType.Dynamic);
			addStep("", 5025, id => {
				if (CheckStep(id) && _uiManager.openCount == 1 && IsWindowReady(typeof(UpgradeBuildingWindow))) {
					var buildingUpgradeView = ((BuildingUpgradeView)_uiManager.findWindow(typeof(UpgradeBuildingWindow)).view);
					if (buildingUpgradeView != null) {
						// Highlights the play button with MultiButton and no Next.
						SetStep(id, new StepData(TutorialClickTypes.NoneClick, buildingUpgradeView.UpgradeObjectByType(BuildingUpgradeView.BuildingUpgradeTutorialHelpType.PlayBtn), true));
					}
				}
			}, StepsType.Dynamic);
			addStep("", 5026, id => {
				if (CheckStep(id) && _uiManager.openCount == 1 && IsWindowReady(typeof(UpgradeBuildingWindow)) && ((BuildingUpgradeView)_uiManager.findWindow(typeof(UpgradeBuildingWindow)).view) != null) {
					SetStep(id, new StepData());
					Next();
					
					// Ends the income chain and counts one upgrade quest unit.
					QuestsManager.Instance.UpdateQuest(new QuestUpdateData{QuestName = QuestName.upgrade, QuestCount = 1});
					QuestsManager.Instance.CheckCompletedQuests();
				}
			}, StepsType.Dynamic);
			addStep("", 5030, id => {
				// After a finish window on the map, with the down panel present and a maximum open
				// level of at least 5, it asks for the close button.
				if (CheckStep(id) && TKitchen.instance == null && TMapView.instance != null && TDownPanelView.instance != null 
				    && _uiManager.openCount == 2 && Game.instance.getCommandCount == 0 && Game.instance.user.maxOpenLevelId >= 5 && IsWindowReady(typeof(FinishLevelWindow))) {
					var finishWindowView = ((FinishLevelView)_uiManager.findWindow(typeof(FinishLevelWindow)).view);
					SetStep(id, new StepData(TutorialClickTypes.OnPointerClick, finishWindowView.CloseBtn));
					Next();
				}
			}, StepsType.Dynamic);
			addStep("", 5031, id => {
				if (CheckStep(id) && TMapView.instance != null && TDownPanelView.instance != null && _uiManager.openCount == 1) {
					// RemoveSize 35 against padding 15 shrinks the stars-button mask by 20 per
					// axis. MultiButton lets any click advance to the keys button.
					var stepData = new StepData(TutorialClickTypes.NoneClick, TDownPanelView.instance.StarsButton, true) {RemoveSize = Vector2.one * 35f};
					SetStep(id, stepData);
				}
			}, StepsType.Dynamic);
			addStep("", 5032, id => {
				if (CheckStep(id) && TMapView.instance != null && TDownPanelView.instance != null && _uiManager.openCount == 1) {
					var stepData = new StepData(TutorialClickTypes.NoneClick, TDownPanelView.instance.KeysButton, true) {RemoveSize = Vector2.one * 35f};
					SetStep(id, stepData);
				}
			}, StepsType.Dynamic);
			addStep("", 5033, id => {
				if (CheckStep(id) && TMapView.instance != null && TDownPanelView.instance != null && _uiManager.openCount == 1) {
					// Same shrink as 5032, but a real click on the keys button is required and
					// _step advances at once.
					var stepData = new StepData(TutorialClickTypes.OnPointerClick, TDownPanelView.instance.KeysButton) {RemoveSize = Vector2.one * 35f};
					SetStep(id, stepData);
					Next();
				}
			}, StepsType.Dynamic);
			addStep("", 5034, id => {
				// Waits for the down panel to report the keys button pressed, then closes the
				// chain.
				if (CheckStep(id) && TMapView.instance != null && TDownPanelView.instance != null
				    && TDownPanelView.instance.IsKeysBtnPressed) {
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Dynamic);
			
			/// <summary>
			/// No Internet
			/// </summary>
			
			addStep("", 5040, id => {
				// Runs only while no overlay is visible and Game.instance.isOnline is true. It
				// focuses the map on a building with money and defers the highlight to the end of
				// the frame.
				if (CheckStep(id) && !_tutorial.Visible 
				    && _uiManager.openCount == 1 && Game.instance.isOnline 
				    && IsWindowReady(typeof(WorldMapWindow))) {
					var map = ((WorldMapView)_uiManager.findWindow(typeof(WorldMapWindow)).view);
					if(map == null)
						return;
					_buildingWithIncome = map.getMapBuildingWithMoney();
					if (_buildingWithIncome != null) {
						map.FocusOnBuild(_buildingWithIncome.BuildingId);
						// Deferring means SetStep reads the money button's position after the
						// frame in which FocusOnBuild was called. Next also runs inside the
						// callback, not on this tick.
						_coroutineProvider.StartCoroutine(delayedCall(() => {
							var stepData = new StepData(TutorialClickTypes.OnPointerClick, _buildingWithIncome.BuildingObjectByType(MapBuildingHolder.MapBuildingTutorialHelpType.MoneyBtn)) {RemoveSize = Vector2.one * 20f};
							SetStep(id, stepData);
							Next();
						}));
					}
				}
			}, StepsType.Dynamic);
			addStep("", 5041, id => {
				if (CheckStep(id) && IsWindowReady(typeof(WorldMapWindow)) && ((WorldMapView)_uiManager.findWindow(typeof(WorldMapWindow)).view) != null) {
					// Uses the building stored by 5040. The chain ends when its income button is
					// no longer available or a NoConnectionWindow is ready.
					if (!_buildingWithIncome.IsIncomemeBtnAvailable || IsWindowReady(typeof(NoConnectionWindow))) {
						SetStep(id, new StepData());
						Next();
					}
				}
			}, StepsType.Dynamic);
			
			/// <summary>
			/// Chest
			/// </summary>
			
			addStep("", 5050, id => {
				// Needs a chest in Ready status. If a finish window is up with two windows open,
				// it asks for its close button; from a settled main menu it advances with no
				// highlight. Either way 5051 follows.
				if (CheckStep(id) && TChestIcon.instance != null && TChestIcon.instance.CurrentStatus == KitchenChestStatus.Ready) {
					if (_uiManager.openCount == 2 && Game.instance.getCommandCount == 0 && IsWindowReady(typeof(FinishLevelWindow))) {
						var finishWindowView = ((FinishLevelView)_uiManager.findWindow(typeof(FinishLevelWindow)).view);
						SetStep(id, new StepData(TutorialClickTypes.OnPointerClick, finishWindowView.CloseBtn));
						Next();
					} else if (_uiManager.openCount == 1 && IsWindowReady(typeof(MainMenuWindow))) {
						SetStep(id, new StepData());
						Next();
					}
				}
			}, StepsType.Dynamic);
			addStep("", 5051, id => {
				if (CheckStep(id) && IsWindowReady(typeof(MainMenuWindow)) && _uiManager.openCount == 1 && TChestIcon.instance != null && TChestIcon.instance.CurrentStatus == KitchenChestStatus.Ready) {
					// Points at the chest button with the mask shrunk by 5 per axis, from padding
					// 15 minus 20.
					var stepData = new StepData(TutorialClickTypes.OnPointerClick, TChestIcon.instance.ChestButton) {RemoveSize = Vector2.one * 20f};
					SetStep(id, stepData);
					Next();
				}
			}, StepsType.Dynamic);
			addStep("", 5052, id => {
				if (CheckStep(id) && _uiManager.openCount == 2 && IsWindowReady(typeof(ChestOpenWindow))) {
					var chestOpenWindow = ((ChestOpenView)_uiManager.findWindow(typeof(ChestOpenWindow)).view);
					// Masks the whole chest-open window for one click.
					SetStep(id, new StepData(TutorialClickTypes.OnPointerClick, chestOpenWindow.gameObject));
					Next();
				}
			}, StepsType.Dynamic);
			addStep("", 5053, id => {
				// Ends the chest chain once a single window remains.
				if (CheckStep(id) && _uiManager.openCount == 1) {
					SetStep(id, new StepData());
					Next();
				}
			}, StepsType.Dynamic);
		}

		#endregion
    }
}
