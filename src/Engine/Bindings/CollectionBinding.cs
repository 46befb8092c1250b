/*
 * Mirrors an array or IList property as children of a Transform named "item_0", "item_1" and so
 * on. Existing children are reused or renamed, missing ones are cloned from the first child, and
 * leftovers are deactivated. Each element then goes to its child's ICollectionItem.init together
 * with owner. ensureCapacity must run before fill, because fill finds items only by those names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Engine.Bindings
{
    public class CollectionBinding : UIBinding<Transform>
    {
        public string valuePropertyName;
        /// <summary>
        /// Passed to every item's init; HostsItemView casts it to DevConsoleView, so its type must
        /// match what the item prefab expects.
        /// </summary>
        public MonoBehaviour owner;

        protected override bool needToUpdate(string field)
        {
            return valuePropertyName == field;
        }

        protected override void applyBinding()
        {
            object data = BindingHelper.getData(_sourceObject, valuePropertyName);

            int count = 0;
            IEnumerable collection = null;

            // Arrays are tested first, then IList; any other value, including null, skips the
            // update and only logs an error.
            Array array = data as Array;
            if (array != null)
            {
                count = array.Length;
                collection = array;
            }
            else
            {
                IList il = data as IList;
                if (il != null)
                {
                    count = il.Count;
                    collection = il;
                }
            }

            if (collection != null)
            {
                ensureCapacity(count);
                fill(collection);
                return;
            }

            _log.logErrorFormat("wrong property type: objectType={0}, property={1}", _sourceObject.GetType().FullName, valuePropertyName);
        }

        /// <summary>
        /// First pass collects the existing "item_i" children; second pass fills each gap by
        /// renaming a child not yet claimed, or by cloning child 0. Example: count 3 with children
        /// item_0 and item_5 gives item_0 kept, item_5 renamed to item_1, and a clone named item_2.
        /// The Transform must have at least one child for cloning to work.
        /// </summary>
        private void ensureCapacity(int count)
        {
            Transform[] readyItems = new Transform[count];
            for (int i = 0; i < count; i++)
            {
                readyItems[i] = _component.Find("item_" + i);
            }

            for (int i = 0; i < count; i++)
            {
                Transform child = readyItems[i];
                if (child == null)
                {
                    string childName = "item_" + i;

                    Transform unusedItem = findUnusedItem(readyItems);
                    if (unusedItem != null)
                    {
                        unusedItem.gameObject.name = childName;
                    }
                    else
                    {
                        GameObject newGo = GameObject.Instantiate(_component.GetChild(0).gameObject);
                        newGo.name = childName;
                        newGo.transform.SetParent(_component, false);
                        unusedItem = newGo.transform;
                    }

                    readyItems[i] = unusedItem;
                }
            }

            // Unclaimed children are hidden rather than destroyed, so a later refresh can reuse
            // them; with count 0 every child is hidden.
            for (int i = 0; i < _component.childCount; i++)
            {
                Transform child = _component.GetChild(i);
                child.gameObject.SetActive(Array.IndexOf(readyItems, child) >= 0);
            }
        }

        private void fill(IEnumerable content)
        {
            int index = 0;
            foreach (object o in content)
            {
                // Depends on ensureCapacity having created and named every index, and on each item
                // carrying an ICollectionItem component.
                Transform go = _component.Find("item_" + index);
                var bindable = go.GetComponent<ICollectionItem>();
                bindable.init(o, owner);
                ++index;
            }
        }

        /// <summary>
        /// Returns the first child in sibling order that is not yet in readyItems; because a
        /// renamed child is stored back into readyItems, it cannot be handed out twice.
        /// </summary>
        private Transform findUnusedItem(Transform[] readyItems)
        {
            for (int i = 0; i < _component.childCount; i++)
            {
                Transform child = _component.GetChild(i);
                if (Array.IndexOf(readyItems, child) < 0)
                    return child;
            }

            return null;
        }
    }
}
