using System;
using System.Xml;
using Kitchen;

namespace utils
{
	/// <summary>
	/// A message of the player's inbox (gift, request or notice from a friend) and what to do once it is taken.
	/// </summary>
	public class MMessage
	{
		public string id { get; set; }
		public string key { get; set; }
		public string type { get; set; }
		public string item { get; set; }
		public XmlNode xml { get; set; }
		public string text { get; set; }
		public string buttonText { get; set; }
		public int actionType { get; set; }
		public string userName { get; set; }
		public string userIcon { get; set; }
		public string userGender { get; set; }

		public Action<MessageItemView, bool> giveHandler { get; set; }
	}
}
