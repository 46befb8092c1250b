// Stand-in for the UBootstrap.Webp plugin: WebP art is not decoded headless, so every image it shows is blank.
using UnityEngine;
using UnityEngine.UI;

namespace UBootstrap.Webp
{
	// Shows a WebP TextAsset in the Image on the same object.
	public class UIImageWebp : MonoBehaviour
	{
		private TextAsset _webpAsset;

		public Image Image
		{
			get { return GetComponent<Image>() ?? gameObject.AddComponent<Image>(); }
		}

		public TextAsset WebpAsset
		{
			get { return _webpAsset; }
			set
			{
				_webpAsset = value;
				Image.sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
			}
		}
	}

	// Draws a WebP texture on a sprite; with nothing decoded there is no texture.
	public class SpriteRendererWebp : MonoBehaviour
	{
		public Texture2D BaseTexture { get; private set; }
		public Rect uvRect { get; private set; }
	}
}
