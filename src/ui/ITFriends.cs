/*
 * Contract exposing a settable OnChanged callback that takes a string and two objects.
 */
using System;

namespace ui
{
	public interface ITFriends
	{
		Action<string, object, object> OnChanged { get; set; }
	}
}
