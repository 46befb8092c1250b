/*
 * Holds the booster XML nodes that the animation window shows. Setting items, directly or through
 * setData, raises OnChanged with field_items, and the presenter turns that into the view's
 * animation. When the view reports the end, finished closes the window and hands the same nodes
 * back as its result.
 */
namespace Kitchen
{
    using System;
    using System.Xml;
    using Engine;
    using Zenject;

    /// <summary>
    /// The boosters put into play, shown flying onto the kitchen; the window closes when their animation ends.
    /// </summary>
    public class BonusElementAnimationModel : IBonusElementAnimationModel
    {
        /// <summary>
        /// Field name the presenter compares against to recognise an items change.
        /// </summary>
        public const string field_items = "items";

        [Inject] private readonly IUIManager _uiManager;

        private XmlNode[] _items;

        public Action<string, object, object> OnChanged { get; set; }

        public XmlNode[] items
        {
            get { return _items; }
            set
            {
                var prevValue = _items;
                _items = value;
                // Fires even when the same array is set again, since the setter makes no equality
                // check.
                WindowModelHelper.safeCall(OnChanged, field_items, prevValue, _items);
            }
        }

        public void init()
        {
        }

        public void destroy()
        {
        }

        public void closeByTap()
        {
        }

        public void setData(XmlNode[] listItemsEvents)
        {
            items = listItemsEvents;
        }

        public void finished()
        {
            _uiManager.closeWindow(this, _items);
        }
    }
}
