/*
 * List item for a recipe. It holds either an MItem model or an XML node. From the node it reads an
 * image key, and it marks the item as new when the node's unlock level equals the player's current
 * level. itemPressed raises OnClick with this view, and getSource exposes the view to bindings
 * under the name "itemView".
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
using Models;
using System.Xml;
using app;
using Engine.Bindings;
using utils;
using Xmls;
using kitchenLib.uiLib;
using UnityEngine.UI;

namespace Kitchen
{
    public class RecipeItemView : MonoBehaviour,
        ISourceProvider
    {
        public Action<RecipeItemView> OnClick;

        public Image recipeItemImage;
        public Image newIconImage;
        
        private string _itemImageKey;

        public string itemImageKey
        {
            get { return _itemImageKey; }
        }

        private bool _isNew;

        [Inject]
        private ILibrary _library;

        private MItem _model;
        public XmlNode xmlData;

        public bool isNew
        {
            get { return _isNew; }
        }

        public MItem model
        {
            get { return _model; }
        }
        
        /// <summary>
        /// Sets only the model. xmlData, itemImageKey and isNew are left unchanged and come only
        /// from the XmlNode overload.
        /// </summary>
        public void setData(MItem model)
        {
            _model = model;
        }

        public void setData(XmlNode model)
        {
            xmlData = model;

            // Falls back to "pic" when "icon" is missing or empty. If both are empty, the key
            // stays empty.
            _itemImageKey = XmlDataAdapter.attrAsString(xmlData, "icon");
            if (string.IsNullOrEmpty(_itemImageKey))
            {
                _itemImageKey = XmlDataAdapter.attrAsString(xmlData, "pic");
            }

            // Exact match only: openAt 5 with user level 5 gives true, and at level 6 gives false.
            _isNew = XmlDataAdapter.attrAsInt(xmlData, "openAt") == app.Game.instance.user.level;
        }

        public void itemPressed()
        {
            if (OnClick != null)
            {
                OnClick(this);
            }
        }

        /// <summary>
        /// Any name other than "itemView" returns null.
        /// </summary>
        public object getSource(string name)
        {
            if (name == "itemView")
                return this;

            return null;
        }
    }
}
