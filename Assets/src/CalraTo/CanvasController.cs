/*
 * One instance registers itself in Awake and is reached through Get; it clears the registration
 * only if it is still the registered one. Each fade runs as a coroutine driving the CanvasGroup
 * alpha. Starting a new fade stops the running one and continues from the current alpha.
 */
using System.Collections;
using UnityEngine;

namespace CalraTo
{
	/// <summary>
	/// The full-screen cover that hides the UI while scenes swap: FadeIn shows it, FadeOut reveals the UI again.
	/// </summary>
	[RequireComponent(typeof(CanvasGroup))]
	public class CanvasController : MonoBehaviour
	{
		private static CanvasController _instance;
		private CanvasGroup _canvasGroup;
		private Coroutine _fade;

		public static CanvasController Get()
		{
			return _instance;
		}

		public float Alpha => Group.alpha;

		/// <summary>
		/// The group is found or added on first use and then cached, so Alpha works even before
		/// Awake.
		/// </summary>
		private CanvasGroup Group => _canvasGroup != null ? _canvasGroup : _canvasGroup = GetComponent<CanvasGroup>() ?? gameObject.AddComponent<CanvasGroup>();

		private void Awake()
		{
			_instance = this;
		}

		private void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
			}
		}

		public void FadeIn(float duration)
		{
			FadeTo(1f, duration);
		}

		public void FadeOut(float duration)
		{
			FadeTo(0f, duration);
		}

		private void FadeTo(float target, float duration)
		{
			if (_fade != null)
			{
				StopCoroutine(_fade);
				_fade = null;
			}
			// A zero duration, or an inactive object that cannot run coroutines, sets the final
			// alpha at once.
			if (duration <= 0f || !isActiveAndEnabled)
			{
				SetAlpha(target);
				return;
			}
			_fade = StartCoroutine(Fade(Group.alpha, target, duration));
		}

		private IEnumerator Fade(float from, float target, float duration)
		{
			// Unscaled time keeps fades running while Time.timeScale is 0. For example, fading 0
			// to 1 over 0.5 s gives alpha 0.5 at 0.25 s.
			for (float time = 0f; time < duration; time += Time.unscaledDeltaTime)
			{
				SetAlpha(Mathf.Lerp(from, target, time / duration));
				yield return null;
			}
			SetAlpha(target);
			_fade = null;
		}

		private void SetAlpha(float alpha)
		{
			Group.alpha = alpha;
		}
	}
}
