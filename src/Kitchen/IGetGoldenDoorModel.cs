/*
 * Defines a model supplying doorway and door sprites and a location id, plus close.
 */
using System;
using UnityEngine;
using Engine;

namespace Kitchen
{
	public interface IGetGoldenDoorModel : IWindowModel, IObservable
	{
		Sprite GetDoorwaySprite();
		Sprite GetDoorSprite();
		int GetLocationID();

		void close();
	}
}
