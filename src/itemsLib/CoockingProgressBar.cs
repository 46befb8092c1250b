/*
 * Drives a fill-style progress bar and shows exactly one of two background objects on each call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace itemsLib 
{
	public class CoockingProgressBar : MonoBehaviour 
	{
		
		public GameObject fone1; //фон под стаканчиком большим
		public GameObject fone2; //под стаканчиком малюсеньким
		public Image progress;
		

		/// <summary>
		/// percent is on a 0–100 scale, so 50 gives fillAmount 0.5; firstBar shows fone1, otherwise
		/// fone2.
		/// </summary>
		public void setProgress(float percent, bool firstBar)
		{
			if (firstBar)
			{
				progress.fillAmount = percent / 100;
				fone1.SetActive(true);
				fone2.SetActive(false);
			}
			else 
			{
				progress.fillAmount = percent / 100;
				fone1.SetActive(false);
				fone2.SetActive(true);
			}
		}

	}
}
