/*
 * Binds an Image's sprite to a string property of the source object: the string is passed to the
 * injected library to create a Sprite, and ItemIcon.getIcon turns that into the sprite assigned
 * whenever the watched property changes.
 */
using app;
using Engine.Bindings;
using kitchenLib.uiLib;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.Bindings
{
    public class LibraryImageBinding : UIBinding<Image>
    {
        public string valuePropertyName;

        [Inject]
        private ILibrary _library;

        protected override bool needToUpdate(string field)
        {
            return valuePropertyName == field;
        }

        protected override void applyBinding()
        {
            var refName = (string)BindingHelper.getData(_sourceObject, valuePropertyName);
            _component.sprite = ItemIcon.getIcon(_library.createObject<Sprite>(refName));
        }
    }
}
