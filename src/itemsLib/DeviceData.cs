/*
 * Holds inspector-set references and animation settings for a device and has no behaviour of its
 * own.
 */
using UnityEngine;
using UnityEngine.UI;
namespace itemsLib
{
	public class DeviceData : MonoBehaviour
	{
		
		public ClickReciever 	clickReciever;
		
		public int		animationCount;
		public AnimConfig[]	animConfig;
		
		public GameObject[]	cups;
		public bool anchorItemToBottom;
	}
}
