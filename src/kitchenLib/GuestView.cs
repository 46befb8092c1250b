using System;
using Animations;
using Engine;
using UnityEngine;
using Zenject;

namespace kitchenLib
{
	/// <summary>
	/// Guest view that shows one animator per state and tints all of its sprites with a shared
	/// color.
	/// </summary>
	public class GuestView : MonoBehaviour
	{
		[Inject]
		private ILog _log;

		public AnimatorInfo[] animatorControllers;
		public AnimationCurve YposCurve;
		public Transform recipePoint;
		public Transform bottomMarker;
		public bool mouseEnabled { get; set; }
		private Action _OnAnimationFinishCallback;
		private TGuest _guest;

		[SerializeField]
		private GameObject _tutorMask;

		public GameObject TutorMask
		{
			get { return _tutorMask; }
		}

		void Awake()
		{
			// The reward marker is always placed at (0, -75) in its parent's anchored space.
			bottomMarker.GetComponent<RectTransform>().anchoredPosition = RewardPointPos;
			 
			for (int i = 0; i < animatorControllers.Length; i++)
	        {
	            animatorControllers[i].animator.gameObject.SetActive(false);
	        }
		}

		private static Vector2 RewardPointPos = new Vector2(0, -75);
		/// <summary>
		/// Конец анимации вызывать не нужно, компонент сам отслеживает 
		/// </summary>
		/// <param name="guest"></param>
		public void connect(TGuest guest)
		{
			_guest = guest;
		}

		public void onClick()
		{
			if (mouseEnabled)
				_guest.clicked();
		}

		/// <summary>
		/// Обработка события анимации
		/// </summary>
		/// <param name="labelFrame"></param>
		public void OnEnterFrameHandler(string labelFrame)
		{
			// Only the exact label "happy_end" fires the callback. The callback is not cleared, so
			// it can fire again.
			if (labelFrame == "happy_end")
			{
				if (_OnAnimationFinishCallback != null)
				{
					_OnAnimationFinishCallback();
				}

			}
		}

		/// <summary>
		/// Запуск нужной анимации
		/// </summary>
		/// <param name="anim"></param>
		/// <param name="onCompleted"></param>
		public void gotoAndStop(int anim, Action onCompleted = null)
		{
			// anim is one higher than the GuestState value; for example, anim 3 becomes
			// (GuestState)2.
			GuestState state = (GuestState)(anim - 1);

			// Passing null keeps the previously stored callback instead of clearing it.
			if (onCompleted != null)
			{
				_OnAnimationFinishCallback = onCompleted;
			}

			if (state != GuestState.None)
			{
				PlayAnimator(state.ToString());
			}
			else
			{
				_log.logError("Animator wrong state ");
			}
		}

		UnityEngine.Animator currentAnimator; //"клиент который прописан в компоненте

		void PlayAnimator(string name)
		{
			if (currentAnimator != null)
			{
				currentAnimator.enabled = false;
				currentAnimator.gameObject.SetActive(false);
				spriteRenderers = null;
				currentAnimator = null;
			}
			for (int i = 0; i < animatorControllers.Length; i++)
			{
				//**Ищем нужный объект **Дело в том что компонент "клиент" разделён на аниматоры которые покрывают все пары перса и посетителя но в игре при просмотре на экраен нужен только один
				//**Один кадр  это в аниматоре блок "Client"
				if (animatorControllers[i].name.Trim() == name)
				{
					currentAnimator = animatorControllers[i].animator;
					if (currentAnimator == null)
					{
						_log.logError("Animator is null!");
						return;
					}
					currentAnimator.gameObject.SetActive(true);
					currentAnimator.enabled = true;
					spriteRenderers = currentAnimator.gameObject.GetComponentsInChildren<SpriteRenderer>();
					break;
				}
			}

			// After a failed lookup, no animator is visible and play, stop and color changes do
			// nothing.
			if (currentAnimator == null)
			{
				Debug.LogError("Animation not found " + name + " client - " + gameObject.name);
			}
		}
		private Color32 _color = Color.white;
		public Color color
		{
			get { return _color; }
			set
			{
				_color = value;
				ChangeCurrentAnimatorColor();
			}
		}

		/// <summary>
		/// устанавливает цвет activeAnimator в currentState
		/// </summary>
		private void ChangeCurrentAnimatorColor()
		{
			if (currentAnimator != null)
			{
			//**Получаем все видимые спрайты клиента
				spriteRenderers = currentAnimator.gameObject.GetComponentsInChildren<SpriteRenderer>(true);
			//**цветом и прозрачностью  весь клиент заливается
				for (int i = 0; i < spriteRenderers.Length; i++) {
					spriteRenderers[i].color = _color;
				}
			}
		}

		/// <summary>
		/// Задаёт прозрачность клиента
		/// </summary>
		/// <param name="alpha"></param>
		public void setAlpha(float alpha)
		{
			// Uses the stored color, so only alpha changes and RGB is kept.
			var color = this.color;
			color.a = alpha;
			this.color = color;
		}

		/// <summary>
		/// Начинает проигрываться текущая анимация
		/// </summary>
		public void play()
		{
			if (currentAnimator)
			{
				currentAnimator.enabled = true;
			}
		}

		/// <summary>
		/// Останавливает проигрываетия текущая анимация
		/// </summary>
		public void stop()
		{
			if (currentAnimator)
			{
				currentAnimator.enabled = false;	
			}
		}

		public Vector3 getRecipePoint()
		{
			return recipePoint.position;
		}

		public const string field_color = "color";
		public GameObject ClientGraphic;

		public bool LookRight;

		SpriteRenderer[] spriteRenderers;
	}
}
