using System;

namespace ui
{
	/// <summary>
	/// The player's friends list; at most MAX_FRIEND_COUNT friends are taken from the social network.
	/// </summary>
	public class TFriends : ITFriends
	{
		public const int MAX_FRIEND_COUNT = 100;

		public Action<string, object, object> OnChanged { get; set; }
	}
}
