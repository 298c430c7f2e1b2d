// Stand-in for DOTween (DG.Tweening, a tween library): DOTween.To moves a float, Vector2 or Vector3
// value from its current value to the end value over the duration, driven by the player loop, ends
// exactly at the end value and then runs OnComplete.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public abstract class Tween
	{
		internal TweenCallback onComplete;
		internal float duration;
		internal float elapsed;
		internal abstract void Apply(float t);
	}

	public sealed class Tweener : Tween
	{
		private readonly Action<float> _apply;

		internal Tweener(Action<float> apply, float duration)
		{
			_apply = apply;
			this.duration = duration;
		}

		internal override void Apply(float t) { _apply(t); }
	}

	public static class DOTween
	{
		private sealed class Runner : MonoBehaviour
		{
			internal readonly List<Tween> tweens = new List<Tween>();

			private void Update()
			{
				foreach (var tween in tweens.ToArray())
				{
					tween.elapsed += Time.deltaTime;
					// Progress here is linear in elapsed time, unlike DOTween, whose default ease
					// is OutQuad, so values in this stub move at a steady rate instead of slowing
					// toward the end.
					var t = tween.duration <= 0f ? 1f : Mathf.Clamp01(tween.elapsed / tween.duration);
					tween.Apply(t);
					if (t < 1f) continue;
					tweens.Remove(tween);
					if (tween.onComplete != null) tween.onComplete();
				}
			}
		}

		private static Runner _runner;

		private static Tweener Start(Action<float> apply, float duration)
		{
			if (_runner == null)
			{
				_runner = new GameObject("[DOTween]").AddComponent<Runner>();
				UnityEngine.Object.DontDestroyOnLoad(_runner);
			}
			var tween = new Tweener(apply, duration);
			_runner.tweens.Add(tween);
			return tween;
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			var start = getter();
			return Start(t => setter(t >= 1f ? endValue : start + (endValue - start) * t), duration);
		}

		public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
		{
			var start = getter();
			return Start(t => setter(t >= 1f ? endValue : start + (endValue - start) * t), duration);
		}

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			var start = getter();
			return Start(t => setter(t >= 1f ? endValue : start + (endValue - start) * t), duration);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}
	}
}
