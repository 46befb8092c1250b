/*
 * Lets a sprite set up on a SpriteRenderer draw either as a world sprite or as a UI Image. The
 * choice depends on whether a Canvas sits on the object's root or under it. Awake picks the mode
 * once and stores it in _isInCanvas: without a canvas the renderer draws with a Sprites/Default
 * material, and with a canvas the renderer is hidden and its flips and pivot are moved onto the
 * RectTransform. Start chooses a SpriteMask or a UI Mask to match that mode, and Update copies the
 * renderer's sprite and color into the Image each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Sprites;

namespace utils.Animations
{
    public class IxtatiaImage: Image
    {
		SpriteRenderer _spr;
		SpriteMask _sprMask;
		Mask _msk;
		Material _matUI;
		Material _matSprite;
		bool _isInCanvas;

		protected override void Awake()
        {
            base.Awake();
			_spr = GetComponent<SpriteRenderer>();
			_sprMask = GetComponent<SpriteMask>();

			_matSprite = new Material(Shader.Find("Sprites/Default"));
			GameObject rootGO = gameObject.transform.root.gameObject;
			Canvas rootCanvas = rootGO.GetComponent<Canvas>();
			if (rootCanvas == null)
				rootCanvas = rootGO.GetComponentInChildren<Canvas>();

			if (rootCanvas != null)
				_isInCanvas = true;
			else
			{
				if (_spr != null)
				{
					_spr.enabled = true;
					_spr.sharedMaterial = _matSprite;
				}
				return;
			}
			

			_matUI = base.material;

			if (_spr != null)
			{
				_spr.enabled = false;
				_spr.sharedMaterial = null;

				// The renderer is disabled in UI mode, so its flip flags are cleared and turned
				// into a negative RectTransform scale; flipX with scale x 2 gives -2.
				RectTransform rt = GetComponent<RectTransform>();
				float flipX = 1;
				float flipY = 1;
				if (_spr.flipX)
				{
					_spr.flipX = false;
					flipX = -1f;
				}
				if (_spr.flipY)
				{
					_spr.flipY = false;
					flipY = -1f;
				}
				rt.localScale = new Vector3(
					rt.localScale.x * flipX,
					rt.localScale.y * flipY,
					rt.localScale.z);

				// Turns the sprite's pivot in pixels into a normalized RectTransform pivot: pivot
				// x 50 px, width 1 and 100 pixels per unit give 50 / 1 / 100 = 0.5.
				if (_spr.sprite != null)
					rt.pivot = new Vector2(
						_spr.sprite.pivot.x / rt.sizeDelta.x / _spr.sprite.pixelsPerUnit,
						_spr.sprite.pivot.y / rt.sizeDelta.y / _spr.sprite.pixelsPerUnit);
			}

	        
        }

		protected override void Start()
		{
			
			base.Start();

			_msk = GetComponent<Mask>();
			if (_sprMask != null)
			{
				if (!_isInCanvas)
				{
					_sprMask.enabled = true;
					_spr.enabled = false;
					if (_msk != null)
					{
						Destroy(_msk);
					}
				}
				else
				{
					_sprMask.enabled = false;
					if (_msk == null)
					{
						_msk = gameObject.AddComponent<Mask>();
					}
					
					_msk.showMaskGraphic = false;
				}
			}


		}

        /// <summary>
        /// Builds one quad over the pixel-adjusted rect in the corner order bottom-left, top-left,
        /// top-right, bottom-right. The quad uses the sprite's outer UVs and the renderer's color;
        /// with no sprite, every UV is zero.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = GetPixelAdjustedRect();
            Vector4 v = new Vector4(r.x, r.y, r.x + r.width, r.y + r.height);
            Vector4 outer = _spr.sprite != null ? DataUtility.GetOuterUV(_spr.sprite) : Vector4.zero;
			Color32 color32 = _spr.color;

            vh.Clear();
            vh.AddVert(new Vector3(v.x, v.y), color32, new Vector2(outer.x, outer.y));
            vh.AddVert(new Vector3(v.x, v.w), color32, new Vector2(outer.x, outer.w));
            vh.AddVert(new Vector3(v.z, v.w), color32, new Vector2(outer.z, outer.w));
            vh.AddVert(new Vector3(v.z, v.y), color32, new Vector2(outer.z, outer.y));

            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        public override Texture mainTexture
        {
            get
            {
                if (_spr != null && _spr.sprite != null)
                    return _spr.sprite.texture;
                return null;
            }
        }

        void Update()
        {
			sprite = _spr.sprite;
			color = _spr.color;
        }

		public override Material material
		{
			get
			{
				if (m_Material != null)
				{

					return m_Material;
				}
				
				if (!_isInCanvas)
				{
					return _matSprite;
				}
				else
				{
					return _matUI;
				}

			}
			// The assigned value is not stored; assigning pins m_Material to the material chosen
			// for the current mode.
			set
			{
				m_Material = _isInCanvas ? _matUI : _matSprite;
			}
		}
    }
}
