/*
 * Defines a presenter with the same sprite and location getters, closed through Close.
 */
using UnityEngine;
using Engine;

namespace Kitchen
{
	public interface IGetGoldenDoorPresenter : IWindowPresenter
	{
		Sprite GetDoorwaySprite();
		Sprite GetDoorSprite();
		int GetLocationID();

		void Close();
	}
}
