/*
 * Contract for checking and creating Unity objects by string name.
 */
using System;
using UnityEngine;

namespace app
{
	public interface ILibrary
	{
		bool isPathAvailable(string name);
		Transform createMovieClip(string name);
		T createObject<T>(string name) where T : UnityEngine.Object;
	}
}
