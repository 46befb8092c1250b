/*
 * Drives the tutorial overlay: it positions and shapes a main and an additional mask cutout,
 * chooses the background look, and exposes the arrow, tooltip and block mask for a controller to
 * place. Clicks come back through two Action fields, and the next-button handler is cleared after
 * it runs. Click forwarding itself happens in TutorialMaskView, which SetMask configures by giving
 * it the name of the method to send.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace tutorialLib
{
    public class TutorialView : MonoBehaviour
    {
        [SerializeField]
        private TutorialMaskView _tutorMask;
        [SerializeField]
        private TutorialMaskView _tutorAdditionalMask;
        [SerializeField]
        private Image background;
        [SerializeField]
        private TutorialTooltipView _toolTipView;
        [SerializeField]
        private RectTransform _arrow;
        [SerializeField]
        private RectTransform _arrowChild;
        [SerializeField]
        private GameObject _blockMask;
        [SerializeField]
        private List<TooltipPositionMark> _tooltipPositionMarks;

        public Action tutorialMaskClicked;
        public Action nextButtonHandler;

        [Serializable]
        public class TooltipPositionMark
        {
            public PositionMarkType Type;
            public RectTransform PositionMark;
        }

        public RectTransform GetPositionMarkByType(PositionMarkType markType)
        {
           // List.Find yields null when no mark has the type, and reading PositionMark then
           // throws, so each requested type needs an entry. With duplicate entries, the first one
           // wins.
           return _tooltipPositionMarks.Find(x => x.Type == markType).PositionMark;
        }

        [Header("Mask Sprites")]
        [SerializeField] Sprite rectMask;
        [SerializeField] Sprite circleMask;
        [SerializeField] Sprite rectOutline;
        [SerializeField] Sprite circleOutline;
        [SerializeField] Color32 outlineColor;
        [SerializeField] Color32 _additionalOutlineColor;
        [SerializeField] Color32 _enabledBackgroundColor;
        [SerializeField] Color32 _disabledBackgroundColor;

        public enum TutorialBackgroundType
        {
            None = -1,
            Transparent = 0
        }

        public enum PositionMarkType
        {
            Center = 0,
            UpRight = 1
        }

        public RectTransform TutorMask { get { return _tutorMask.Rtransform; } }
        public RectTransform AdditionalTutorMask { get { return _tutorAdditionalMask.Rtransform; } }

        public RectTransform Arrow { get { return _arrow; } }
        public RectTransform ArrowChild { get { return _arrowChild; } }
        public TutorialTooltipView ToolTipView { get { return _toolTipView; } }
        /// <summary>
        /// Returns whichever layout SetTooltipViewByType last made current, or null before that.
        /// </summary>
        public RectTransform ToolTip { get { return _toolTipView.EnabledTooltipRect; } }
        public Image Background { get { return background; } }
        public Text TooltipText { get { return _toolTipView.EnabledTooltipText; } }
        public GameObject BlockMask { get { return _blockMask; } }


        /// <summary>
        /// Unlike nextButtonHandler, this handler stays assigned after it is called.
        /// </summary>
        public void OnTutorMaskClicked()
        {
            if (tutorialMaskClicked != null)
            {
                tutorialMaskClicked();
            }
        }

        public void OnNextButtonClick()
        {
            // The handler is cleared after it runs, so each assigned handler fires at most once. A
            // handler that assigns a new nextButtonHandler during its own call has that one
            // cleared here too.
            if (nextButtonHandler != null)
            {
                nextButtonHandler();
                nextButtonHandler = null;
            }
        }

        /// <summary>
        /// Turning this off makes the mask image ignore raycasts, so TutorialMaskView stops
        /// receiving pointer events through it.
        /// </summary>
        public bool maskRaycast
        {
            get { return _tutorMask.Mask.raycastTarget; }
            set { _tutorMask.Mask.raycastTarget = value; }
        }

        public void SetMask(TutorialClickTypes clickType, bool circle, Vector2 pos, int width, int height, bool worldPos = false)
        {
            // None maps to a null method name, so TutorialMaskView raises only its OnClick; any
            // other value sends a message named after the enum member.
            _tutorMask.OnClickMethodName = clickType == TutorialClickTypes.None ? null : clickType.ToString();
            _tutorMask.Mask.overrideSprite = circle ? circleMask : rectMask;
            _tutorMask.Outline.overrideSprite = circle ? circleOutline : rectOutline;
            _tutorMask.Outline.color = outlineColor;

            // Only circular masks keep their aspect ratio.
            _tutorMask.Mask.preserveAspect = _tutorMask.Outline.preserveAspect = circle;

            // The minimum applies only when both sides are under 60: 40x50 becomes 60x60, while
            // 40x100 is kept as it is.
            if (width < 60 && height < 60)
                width = height = 60;

            _tutorMask.Rtransform.sizeDelta = new Vector2(width, height);

            // worldPos selects a world position; otherwise pos is used as an anchored position.
            if (worldPos)
                _tutorMask.Rtransform.position = pos;
            else
                _tutorMask.Rtransform.anchoredPosition = pos;
        }

        public void SetAdditionalMask(Vector2 pos, int width, int height)
        {
            // This mask is always rectangular, uses its own outline color and takes pos as a world
            // position; its click forwarding is left unchanged.
            _tutorAdditionalMask.Mask.overrideSprite = rectMask;
            _tutorAdditionalMask.Outline.overrideSprite = rectOutline;
            _tutorAdditionalMask.Outline.color = _additionalOutlineColor;

            _tutorAdditionalMask.Mask.preserveAspect = _tutorAdditionalMask.Outline.preserveAspect = false;

            if (width < 60 && height < 60)
                width = height = 60;

            _tutorAdditionalMask.Rtransform.sizeDelta = new Vector2(width, height);
            _tutorAdditionalMask.Rtransform.position = pos;
        }

        public void SetBgColor(TutorialBackgroundType type)
        {
            // None uses the enabled background color and shows the outline; Transparent uses the
            // disabled color and hides the outline. Any other value changes nothing.
            switch (type)
            {
                case TutorialBackgroundType.None:
                    {
                        background.color = _enabledBackgroundColor;
                        _tutorMask.Outline.enabled = true;
                        break;
                    }
                    case TutorialBackgroundType.Transparent:
                    {
                        background.color = _disabledBackgroundColor;
                        _tutorMask.Outline.enabled = false;
                        break;
                    }
            }

        }

    }
}
