/*
 * Fades a whole hierarchy by setting white with one shared alpha on every SpriteRenderer found in
 * Awake, inactive ones included.
 */
using UnityEngine;

namespace utils
{
	public class SpriteRendererGroup : MonoBehaviour
	{
		private Color32 baseColor = Color.white;
		private SpriteRenderer[] renderers;

		private void Awake()
		{
			renderers = GetComponentsInChildren<SpriteRenderer>(true);
		}

		public void SetAlpha(float alpha)
		{
			// Maps 0..1 to a byte by truncation: 0.5 gives 127.
			var byteAlpha = (byte)(255f * alpha);
			SetAlpha(byteAlpha);
		}

		public void SetAlpha(byte alpha)
		{
			baseColor.a = alpha;

			for (var i = renderers.Length - 1; i >= 0; i--)
			{
				renderers[i].color = baseColor;
			}
		}
	}
}
