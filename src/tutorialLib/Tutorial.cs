/*
 * Runs a tutorial overlay. It creates one TutorialView prefab through the Zenject container under
 * a given parent. Each step hides the view's parts, then redraws a dimming background with a hole
 * and places an optional tooltip and arrow around that hole. initialization must run before
 * CreateMask, CreateAdditionalMask, ArrowPositionSet, WorldArrowPositionSet or SetMultipleButton,
 * because those use _tutorView without a null check. Visible and blockUserInput work without a
 * view: Visible is stored and applied when the view is created. Each part is offset from the hole
 * centre by half the hole size plus half the part size, so it sits just outside the hole's edge.
 */
using System;
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using app;

namespace tutorialLib
{
    public class Tutorial
    {
        /// <summary>
        /// Zenject fills this field. initialization binds and resolves the view prefab through it,
        /// and OnDestroy removes that binding.
        /// </summary>
        [Inject]
        readonly DiContainer _container;
        
        //Arrow constants
        public const string ARROW_POSITION_LEFT = "left";
        /// <summary>
        /// Both arrow methods switch on these strings. Any other non-empty value leaves the arrow
        /// on its base point with no rotation or flip.
        /// </summary>
        public const string ARROW_POSITION_UP = "up";
        public const string ARROW_POSITION_RIGHT = "right";
        public const string ARROW_POSITION_DOWN = "down";

        //Tooltip constants
        public const string TOOLTIP_POSITION_LEFT = "left";
        /// <summary>
        /// The left, up, right and down values are the same strings as the arrow values, so one
        /// string can drive both the tooltip and the arrow.
        /// </summary>
        public const string TOOLTIP_POSITION_UP = "up";
        public const string TOOLTIP_POSITION_UP_LEFT = "up_left";
        public const string TOOLTIP_POSITION_UP_RIGHT = "up_right";
        public const string TOOLTIP_POSITION_RIGHT = "right";
        public const string TOOLTIP_POSITION_DOWN = "down";
        public const string TOOLTIP_POSITION_DOWN_RIGHT = "down_right";
        public const string TOOLTIP_POSITION_DOWN_LEFT = "down_left";

        /// <summary>
        /// Resources.Load resolves this path relative to a Resources folder.
        /// </summary>
        private const string TutorViewPrefabPath = "Tutorial/TutorialView";
        
        private bool _visible;
        /// <summary>
        /// Setting this before initialization only stores the value. initialization then applies
        /// it, so the view starts inactive unless Visible was set to true first.
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; OnVisibilityChanged(); }
        }

        private int _sign;

        private TutorialView _tutorView;
        public TutorialView tutorialView {
            get {
                return _tutorView;
            }
        }

        /// <summary>
        /// The null check lets Visible be set before the view exists.
        /// </summary>
        private void OnVisibilityChanged()
        {
            if(_tutorView != null)
                _tutorView.gameObject.SetActive(_visible);
        }

        /// <summary>
        /// The background is turned on even when position is null. The hole mask is configured and
        /// shown only when a position is given.
        /// </summary>
        private void createCover(bool isCircle, Vector2? position, int holeWidth, int holeHeight, TutorialClickTypes clickType)
        {

            _tutorView.Background.gameObject.SetActive(true);
            
            if(position == null)
                return;
            
            _tutorView.SetMask(clickType, isCircle, position.Value, holeWidth, holeHeight, true);
            _tutorView.TutorMask.gameObject.SetActive(true);
        }

        /// <summary>
        /// Background and BlockMask are left as they are. Of the parts hidden here, only ToolTip is
        /// checked for null.
        /// </summary>
        private void HideAllParts()
        {
            _tutorView.Arrow.gameObject.SetActive(false);
            if(_tutorView.ToolTip != null)
                _tutorView.ToolTip.gameObject.SetActive(false);
            _tutorView.TutorMask.gameObject.SetActive(false);
            _tutorView.AdditionalTutorMask.gameObject.SetActive(false);
        }

        /// <summary>
        /// HideAllParts hides this extra hole, so call this after CreateMask to keep it for the
        /// current step. A null position leaves it hidden.
        /// </summary>
        public void CreateAdditionalMask(Vector2? position, int holeWidth = 0, int holeHeight = 0)
        {
            if(position == null)
                return;
            
            _tutorView.SetAdditionalMask(position.Value, holeWidth, holeHeight);
            _tutorView.AdditionalTutorMask.gameObject.SetActive(true);
        }

        /// <summary>
        /// The handler and label are set first, then HideAllParts clears the previous step before
        /// the cover, block and tooltip are drawn. No arrow is shown; call ArrowPositionSet
        /// afterwards. An empty nextButtonText falls back to the localized "GET_ALL_BUTTON" text.
        /// </summary>
        public void CreateMask(TutorialClickTypes clickType, bool isCircle, Vector2? position, string text,
            string popupPosition, Action nextButtonHandler = null, string nextButtonText = "", int holeWidth = 0, 
            int holeHeight = 0, bool isBlocked = false)
        {
            _tutorView.nextButtonHandler = nextButtonHandler;
            _tutorView.ToolTipView.EnabledTooltipNextButtonLabel.text = 
                !String.IsNullOrEmpty(nextButtonText) ? nextButtonText : Game.instance.getText("GET_ALL_BUTTON");
            HideAllParts();
            createCover(isCircle, position, holeWidth, holeHeight, clickType);

            // A blocked step keeps the dim background and removes the hole, so nothing below can
            // be reached through it.
            if (isBlocked)
            {
                _tutorView.Background.gameObject.SetActive(true);
                _tutorView.TutorMask.gameObject.SetActive(false);
            }
            
            // The tooltip shows only when both text and popupPosition are non-empty (see
            // updateTooltip).
            if(!String.IsNullOrEmpty(text))
                updateTooltip(text, popupPosition, holeWidth, holeHeight);
            else
                _tutorView.ToolTip.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shorter step: always a circular hole, no tooltip or arrow, and background type None. It
        /// leaves nextButtonHandler as the previous step set it.
        /// </summary>
        public void CreateMask(TutorialClickTypes clickType, Vector2? position, int holeWidth, int holeHeight)
        {
            HideAllParts();
            createCover(true, position, holeWidth, holeHeight, clickType);
            tutorialView.SetBgColor(TutorialView.TutorialBackgroundType.None);
        }

        /// <summary>
        /// popupType "0" or "1" places the arrow in anchored units next to the mask hole, using
        /// holeWidth and holeHeight. Any other value places it in world space next to the tooltip's
        /// next button and ignores the hole sizes passed in.
        /// </summary>
        public void ArrowPositionSet(string popupType, string arrowPosition, int holeWidth, int holeHeight)
        {
            if (String.IsNullOrEmpty(arrowPosition))
            {
                _tutorView.Arrow.gameObject.SetActive(false);
                return;
            }

            // Rotate and the scale flip below work relative to the current state, so they are
            // reset here. Without the reset, two "left" calls would rotate by -80 degrees and flip
            // the scale back.
            _tutorView.Arrow.anchoredPosition = Vector2.zero;

            _tutorView.Arrow.rotation = Quaternion.identity;
            _tutorView.ArrowChild.rotation = Quaternion.identity;
            _tutorView.Arrow.localScale = Vector3.one;
            
            _tutorView.Arrow.gameObject.SetActive(true);

            Vector2 arrowBasePosition;
            if (popupType == "0" || popupType == "1")
            {
                arrowBasePosition = _tutorView.TutorMask.anchoredPosition;
            }
            else
            {
                // WorldArrowPositionSet does not reset Arrow's rotation or scale itself; it relies
                // on the reset above.
                arrowBasePosition = _tutorView.ToolTipView.EnabledTooltipNextButtonRect.position;
                WorldArrowPositionSet(arrowBasePosition, arrowPosition,
                    GetWorldWidth(_tutorView.ToolTipView.EnabledTooltipNextButtonRect), 
                    GetWorldHeight(_tutorView.ToolTipView.EnabledTooltipNextButtonRect));
                return;
            }

            // Example: hole 200 wide, arrow rect 80 wide, "left": x decreases by 100 + 40 = 140,
            // so the arrow's edge meets the hole's left edge. Left and up mirror the x scale. Down
            // turns only the child by -35 degrees.
            switch (arrowPosition)
            {
                case ARROW_POSITION_LEFT:
                    _tutorView.Arrow.Rotate(Vector3.forward * -40);
                    _tutorView.Arrow.localScale = new Vector3(-_tutorView.Arrow.localScale.x, 
                        _tutorView.Arrow.localScale.y);
                    arrowBasePosition.x -= holeWidth / 2f + _tutorView.Arrow.rect.width / 2;
                    break;
                case ARROW_POSITION_UP:
                    _tutorView.Arrow.Rotate(Vector3.forward * 180);
                    _tutorView.Arrow.localScale = new Vector3(-_tutorView.Arrow.localScale.x, 
                        _tutorView.Arrow.localScale.y);
                    arrowBasePosition.y += holeHeight / 2f + _tutorView.Arrow.rect.height / 2;
                    break;
                case ARROW_POSITION_RIGHT:
                    _tutorView.Arrow.Rotate(Vector3.forward * 40);
                    arrowBasePosition.x += holeWidth / 2f + _tutorView.Arrow.rect.width / 2;
                    break;
                case ARROW_POSITION_DOWN:
                    _tutorView.Arrow.Rotate(Vector3.zero);
                    _tutorView.ArrowChild.Rotate(Vector3.forward * -35);
                    arrowBasePosition.y -= holeHeight / 2f + _tutorView.Arrow.rect.height / 2;
                    break;
            }
            _tutorView.Arrow.anchoredPosition = arrowBasePosition;
        }

        /// <summary>
        /// GetWorldCorners fills the corners as bottom-left, top-left, top-right, bottom-right.
        /// Width is c0 to c3 in world units, which includes parent scaling. Vector2.Distance
        /// ignores z.
        /// </summary>
        public float GetWorldWidth(RectTransform rtr)
        {
            Vector3[] c = new Vector3[4];
            rtr.GetWorldCorners(c);
            return Vector2.Distance(c[0], c[3]);
        }
        
        /// <summary>
        /// Height is the distance from bottom-left (c0) to top-left (c1).
        /// </summary>
        public float GetWorldHeight(RectTransform rtr)
        {
            Vector3[] c = new Vector3[4];
            rtr.GetWorldCorners(c);
            return Vector2.Distance(c[0], c[1]);
        }
        
        /// <summary>
        /// World-space version of the arrow switch. It sets Arrow.position instead of
        /// anchoredPosition and measures the arrow with GetWorldWidth/GetWorldHeight. It resets
        /// only ArrowChild's rotation, so calling it directly adds to any rotation or flip already
        /// on Arrow.
        /// </summary>
        public void WorldArrowPositionSet(Vector2 positionVector, string arrowPosition, float holeWidth, 
            float holeHeight)
        {
            _tutorView.ArrowChild.rotation = Quaternion.identity;
            Vector2 arrowBasePosition = positionVector;
            float arrowWorldWidth = GetWorldWidth(_tutorView.Arrow);
            float arrowWorldHeight = GetWorldHeight(_tutorView.Arrow);
            switch (arrowPosition)
            {
                case ARROW_POSITION_LEFT:
                    _tutorView.Arrow.Rotate(Vector3.forward * -40);
                    _tutorView.Arrow.localScale = new Vector3(-_tutorView.Arrow.localScale.x, 
                        _tutorView.Arrow.localScale.y);
                    // The hole sizes are floats here, so /2 is float division and needs no 2f as
                    // the integer version does.
                    arrowBasePosition.x -= holeWidth / 2 + arrowWorldWidth / 2;
                    break;
                case ARROW_POSITION_UP:
                    _tutorView.Arrow.Rotate(Vector3.forward * 180);
                    _tutorView.Arrow.localScale = new Vector3(-_tutorView.Arrow.localScale.x, 
                        _tutorView.Arrow.localScale.y);
                    arrowBasePosition.y += holeHeight / 2 + arrowWorldHeight / 2;
                    break;
                case ARROW_POSITION_RIGHT:
                    _tutorView.Arrow.Rotate(Vector3.forward * 40);
                    arrowBasePosition.x += holeWidth / 2 + arrowWorldWidth / 2;
                    break;
                case ARROW_POSITION_DOWN:
                    _tutorView.Arrow.Rotate(Vector3.zero);
                    _tutorView.ArrowChild.Rotate(Vector3.forward * -35);
                    arrowBasePosition.y -= holeHeight / 2 + arrowWorldHeight / 2;
                    break;
            }
                
            _tutorView.Arrow.position = arrowBasePosition;

            _tutorView.Arrow.gameObject.SetActive(true);
        }

        /// <summary>
        /// The offsets start from TutorMask's anchored position even when isBlocked hid the mask.
        /// Example "up_right" with a 200x100 hole and a 300x150 tooltip: x += 100 + 150 = 250 and y
        /// += 50 + 75 = 125. An unknown value leaves the tooltip centred on the hole.
        /// </summary>
        private void updateTooltip(string text, string popupPosition, int holeWidth, int holeHeight)
        {
            if (String.IsNullOrEmpty(popupPosition))
            {
                _tutorView.ToolTip.gameObject.SetActive(false);
                return;
            }
            
            _tutorView.TooltipText.text = text;
            _tutorView.ToolTip.anchoredPosition = Vector2.zero;
            _tutorView.ToolTip.gameObject.SetActive(true);
            
            
            Vector2 tooltipPosition = _tutorView.TutorMask.anchoredPosition;
            switch (popupPosition)
            {
                case TOOLTIP_POSITION_LEFT:
                    tooltipPosition.x -= holeWidth / 2f + _tutorView.ToolTip.rect.width / 2;
                    break;
                case TOOLTIP_POSITION_UP:
                    tooltipPosition.y += holeHeight / 2f + _tutorView.ToolTip.rect.height / 2;
                    break;
                case TOOLTIP_POSITION_UP_LEFT:
                    tooltipPosition.x -= holeWidth / 2f + _tutorView.ToolTip.rect.width / 2;
                    tooltipPosition.y += holeHeight / 2f + _tutorView.ToolTip.rect.height / 2;
                    break;
                case TOOLTIP_POSITION_UP_RIGHT:
                    tooltipPosition.x += holeWidth / 2f + _tutorView.ToolTip.rect.width / 2;
                    tooltipPosition.y += holeHeight / 2f + _tutorView.ToolTip.rect.height / 2;
                    break;
                case TOOLTIP_POSITION_RIGHT:
                    tooltipPosition.x += holeWidth / 2f + _tutorView.ToolTip.rect.width / 2;
                    break;
                case TOOLTIP_POSITION_DOWN:
                    tooltipPosition.y -= holeHeight / 2f + _tutorView.ToolTip.rect.height / 2;
                    break;
                case TOOLTIP_POSITION_DOWN_RIGHT:
                    tooltipPosition.x += holeWidth / 2f + _tutorView.ToolTip.rect.width / 2;
                    tooltipPosition.y -= holeHeight / 2f + _tutorView.ToolTip.rect.height / 2;
                    break;
                case TOOLTIP_POSITION_DOWN_LEFT:
                    tooltipPosition.x -= holeWidth / 2f + _tutorView.ToolTip.rect.width / 2;
                    tooltipPosition.y -= holeHeight / 2f + _tutorView.ToolTip.rect.height / 2;
                    break;
            }
            _tutorView.ToolTip.anchoredPosition = tooltipPosition;
        }
        
        /// <summary>
        /// Does nothing before initialization. HideAllParts does not touch BlockMask, so input
        /// stays blocked across steps until this is called with false.
        /// </summary>
        public void blockUserInput(bool status){
            if(_tutorView == null) return;
            _tutorView.BlockMask.SetActive(status);
        }

        /// <summary>
        /// Repeated calls return early, so at most one view exists per Tutorial.
        /// </summary>
        public void initialization(Transform parent)
        {
            if (_tutorView != null)
                return;
            
            TutorialView tutorPrefab = Resources.Load<TutorialView>(TutorViewPrefabPath);

            // FromComponentInNewPrefab creates a new copy of the prefab on Resolve, and Zenject
            // injects the view's own dependencies.
            _container.Bind<TutorialView>().FromComponentInNewPrefab(tutorPrefab).AsTransient();
            var tutorialModule = _container.Resolve<TutorialView>();
            GameObject tutor = tutorialModule.gameObject;

            tutor.transform.SetParent(parent);
            // Scale is forced to one after reparenting so the view does not keep a stretched scale
            // from the move under the new parent.
            tutor.transform.localScale = Vector3.one;

            RectTransform rt = tutor.GetComponent<RectTransform>();
            // Zero offsets make the rect match its anchors inside the parent.
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;

            _tutorView = tutor.GetComponent<TutorialView>();
            // Starts with every part hidden, then shows or hides the whole view according to the
            // stored Visible.
            HideAllParts();
            OnVisibilityChanged();

        }
        
        /// <summary>
        /// Removes the TutorialView binding that initialization added to the container.
        /// </summary>
        private void OnDestroy()
        {
            _container.Unbind<TutorialView>();
        }

        /// <summary>
        /// Assignment replaces any earlier handler instead of adding to it. CreateMask does not
        /// clear it.
        /// </summary>
        public void SetMultipleButton(Action OnClickHandler)
        {
            _tutorView.tutorialMaskClicked = OnClickHandler;
        }
    }
}
