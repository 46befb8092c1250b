using UnityEngine;

namespace Kitchen
{
	/// <summary>
	/// A task line of the continuation popup: its icon, two texts and the boosters it gives.
	/// </summary>
	public class ContinuationTaskData
	{
		public Sprite IconSprite { get; set; }
		public string DescriptionText1 { get; set; }
		public string DescriptionText2 { get; set; }
		public int BoosterCount { get; set; }
	}
}
