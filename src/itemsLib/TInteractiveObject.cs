/*
 * Base for clickable scene objects: a click updates the selection flag, OnSelect lets subclasses
 * react, and the callback given to init is then called with the object itself. Position and scale
 * read and write the subclass-supplied ViewTransform, which is null here.
 */
using System;
using kitchenLib;
using UnityEngine;

namespace itemsLib 
{
	
	public class TInteractiveObject 
	{
		public bool canUnselect;

		protected Transform _checkMark;
		protected Transform _clickEffect;
		
		protected Transform _shiningEffect;

		private bool _selected;

		protected Action<object> _onPress;
		
		protected Vector2 _checkShift = new Vector2();
		
		
		public virtual Transform ViewTransform { get { return null;	} }
		
		public virtual bool  select {
			get { return _selected; }
			set {
				_selected = value;
				OnSelect(value);
			}
		}

		public virtual void init (Transform obj, Action<object> onPress) {
			_onPress = onPress;
		}

		/// <summary>
		/// Toggles selection when canUnselect is set, otherwise always selects; the selection
		/// change happens before the callback runs.
		/// </summary>
		public void clicked() 
		{
			if (canUnselect) {
				select = !select;
			} else {
				select = true;
			}
			if (_onPress != null) {
				_onPress(this);
			}
		}
      
		protected virtual void showClickState() {
		}

		protected virtual void OnSelect(bool selected)
		{
		}

		public virtual Vector2 position {
			get { return ViewTransform.localPosition; }
			set {
				Vector3 pos = ViewTransform.localPosition;
				// Only x and y are written, keeping z, and the transform is touched only when they
				// differ.
				if (pos.x != value.x || pos.y != value.y) {
					pos.x = value.x;
					pos.y = value.y;
					ViewTransform.localPosition = pos;
				}
			}
		}

		public virtual Vector2 scale {
			get {
				return ViewTransform.localScale;
			}
			set {
				Vector3 pos = ViewTransform.localScale;
				if (pos.x != value.x || pos.y != value.y) {
					pos.x = value.x;
					pos.y = value.y;
					ViewTransform.localScale = pos;
				}
			}
		}

		public virtual void Reset ()
		{
			
		}

		public virtual void free(object e = null) {

		}
	}
}
