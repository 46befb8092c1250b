/*
 * Extension that casts any Unity object to Sprite, giving null when it is not one.
 */
using Models;
using Engine.Localization;
using utils;
using itemsLib;
using UnityEngine;

namespace kitchenLib.uiLib {
	public static class ItemIcon{
		public static Sprite getIcon(this Object obj) {
			return obj as Sprite;
		}
	}
}
