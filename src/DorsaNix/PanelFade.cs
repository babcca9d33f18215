/*
 * Fades a UI panel in or out by animating CanvasGroupComponent's alpha along FadeSmoothness, using
 * unscaled time so fades run while the game is paused. FadeIn activates the panel first, and
 * FadeOut deactivates it once alpha reaches zero. The Coroutine wrappers start the fades
 * themselves, while the IEnumerator methods can be yielded from other coroutines.
 */
using System.Collections;
using UnityEngine;

namespace DorsaNix
{
	[RequireComponent(typeof(CanvasGroup))]
	public class PanelFade : MonoBehaviour
	{
		private void Start()
		{
			// Only negative durations are replaced; a zero duration is kept and means an instant
			// fade.
			if (this.FadeInDuration < 0f)
			{
				this.FadeInDuration = 2f;
				Debug.Log("Fade duration set to default 2f");
			}
			if (this.FadeSmoothness == null)
			{
				Debug.LogError("Warning! Fade smoothness not set in the inspector!");
			}
		}

		public Coroutine FadeIn()
		{
			if (!base.gameObject.activeSelf)
			{
				base.gameObject.SetActive(true);
			}
			// Activation must come first, because a coroutine cannot be started on an inactive
			// object.
			return base.StartCoroutine(this.FadeInCoroutine());
		}

		public Coroutine FadeOut()
		{
			return base.StartCoroutine(this.FadeOutCoroutine());
		}

		public IEnumerator FadeInCoroutine()
		{
			if (!base.gameObject.activeSelf)
			{
				base.gameObject.SetActive(true);
			}
			float timer = 0f;
			if (this.FadeInDuration != 0f)
			{
				while (timer < this.FadeInDuration)
				{
					timer += Time.unscaledDeltaTime;
					// The loop exits once the timer reaches the duration, so the final alpha is
					// the curve sampled at a ratio that can be slightly above 1.
					this.CanvasGroupComponent.alpha = Mathf.Lerp(0f, 1f, this.FadeSmoothness.Evaluate(timer / this.FadeInDuration));
					yield return null;
				}
			}
			else
			{
				this.CanvasGroupComponent.alpha = 1f;
			}
			yield break;
		}

		public IEnumerator FadeOutCoroutine()
		{
			float timer = 0f;
			if (this.FadeOutDuration != 0f)
			{
				while (timer < this.FadeOutDuration)
				{
					timer += Time.unscaledDeltaTime;
					this.CanvasGroupComponent.alpha = Mathf.Lerp(1f, 0f, this.FadeSmoothness.Evaluate(timer / this.FadeOutDuration));
					yield return null;
				}
			}
			// Alpha is forced to zero before deactivating, so a zero duration still hides the
			// panel.
			this.CanvasGroupComponent.alpha = 0f;
			base.gameObject.SetActive(false);
			yield break;
		}

		public float FadeInDuration;

		public float FadeOutDuration;

		public AnimationCurve FadeSmoothness;

		public CanvasGroup CanvasGroupComponent;
	}
}
