/*
 * Drags the object horizontally with the mouse. Pressing the button records the offset between the
 * pointer and the object's screen position. While held, the object lerps toward the pointer minus
 * that offset, with world y forced to 0. Local x is then clamped to the border computed in init.
 */
using UnityEngine;
using UBootstrap.Webp;

public class WMScroller : MonoBehaviour
{

	[SerializeField]
	private float moveSpeed;

	private bool _mouseState;

	private bool following = false;

	private Vector3 dist;
	private float posX;
	private float posY;

	private float _rightBorder;

	private SpriteRendererWebp spWebp;

	private void Start()
	{
		init();
	}

	private void init()
	{
		spWebp = gameObject.GetComponentInChildren<SpriteRendererWebp>();
		if (spWebp != null && spWebp.BaseTexture != null)
		{
			// A 4096-pixel texture with uv width 0.5 on a 1080-pixel screen gives 2048 - 1080 =
			// 968. The border stays 0 when there is no renderer or texture.
			_rightBorder = spWebp.BaseTexture.width * Mathf.Abs(spWebp.uvRect.width) - Screen.width;
		}
	}

	private void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			dist = Camera.main.WorldToScreenPoint(transform.position);
			posX = Input.mousePosition.x - dist.x;
			posY = Input.mousePosition.y - dist.y;
			_mouseState = true;
		}

		if (Input.GetMouseButtonUp(0))
		{
			_mouseState = false;
		}

		if (_mouseState)
		{
			// Screen-space x is capped at 0, so dragging right stops once the offset position
			// reaches the screen's left edge.
			float newX = Input.mousePosition.x - posX > 0 ? 0 : Input.mousePosition.x - posX;
			Vector3 curPosition = new Vector3(newX, Input.mousePosition.y - posY, 0f);
			Vector3 worldPosition = Camera.main.ScreenToWorldPoint(curPosition);
			worldPosition.y = 0;
			// moveSpeed is the Lerp factor, which Unity clamps to 0..1: 1 snaps to the target and
			// smaller values ease toward it. Assigning a Vector2 also sets z to 0.
			transform.position = Vector2.Lerp(transform.position, worldPosition, moveSpeed);
			// Beyond the border on either side, x is reset to -_rightBorder.
			if (Mathf.Abs(transform.localPosition.x) > _rightBorder)
			{
				transform.localPosition = new Vector3(-_rightBorder, transform.localPosition.y, transform.localPosition.z);
			}
		}
	}
}
