// Stand-in for DOTween (DG.Tweening): not DOTween, but tweens and sequences written from the game's
// calls. They run on game time (Host.Frame), take their start value when they start, end exactly on
// their end value, and nothing plays until Play().
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public enum Ease { Linear, InBack }

	public class Tween
	{
		internal float duration;
		/// <summary>
		/// Ease starts as Linear here, whereas DOTween's default ease for tweens is OutQuad unless
		/// changed in its settings.
		/// </summary>
		internal Ease ease;
		internal bool complete;
		readonly Func<Action<float>> begin;
		Action<float> apply;
		float elapsed;

		/// <summary>begin runs when the tween starts, reads the start value and returns the setter.</summary>
		internal Tween(float duration, Func<Action<float>> begin) {
			this.duration = duration;
			this.begin = begin;
		}

		/// <summary>Puts the tween at the given time since its start.</summary>
		internal virtual void Goto(float time) {
			if (complete) {
				return;
			}
			if (apply == null) {
				apply = begin();
			}
			var t = duration <= 0f ? 1f : Math.Min(1f, time / duration);
			complete = t >= 1f;
			apply(complete || ease == Ease.Linear ? t : t * t * (2.70158f * t - 1.70158f));
		}

		internal void Advance(float deltaTime) {
			elapsed += deltaTime;
			Goto(elapsed);
		}

		public CustomYieldInstruction WaitForCompletion() { return new Completion(this); }

		sealed class Completion : CustomYieldInstruction
		{
			readonly Tween tween;
			public Completion(Tween tween) { this.tween = tween; }
			public override bool keepWaiting { get { return !tween.complete; } }
		}
	}

	public sealed class Sequence : Tween
	{
		readonly List<KeyValuePair<float, object>> items = new List<KeyValuePair<float, object>>();
		readonly HashSet<object> called = new HashSet<object>();
		float lastPosition;

		internal Sequence() : base(0f, null) { }

		public Sequence Append(Tween tween) { return Insert(duration, tween); }
		public Sequence Join(Tween tween) { return Insert(lastPosition, tween); }

		public Sequence AppendInterval(float interval) {
			lastPosition = duration;
			duration += interval;
			return this;
		}

		public Sequence AppendCallback(Action callback) { return Insert(duration, callback); }

		Sequence Insert(float position, object item) {
			lastPosition = position;
			items.Add(new KeyValuePair<float, object>(position, item));
			duration = Math.Max(duration, position + ((item as Tween)?.duration ?? 0f));
			return this;
		}

		/// <summary>Runs, in the order they were added, the tweens and callbacks whose time has come.</summary>
		internal override void Goto(float time) {
			foreach (var item in items.Where(i => i.Key <= time || time >= duration)) {
				var tween = item.Value as Tween;
				if (tween != null) {
					tween.Goto(time - item.Key);
				}
				else if (called.Add(item.Value)) {
					((Action)item.Value)();
				}
			}
			complete = time >= duration;
		}
	}

	public static class DOTween
	{
		static readonly List<Tween> playing = new List<Tween>();

		public static Sequence Sequence() { return new Sequence(); }

		internal static void Play(Tween tween) { playing.Add(tween); }

		internal static void Update(float deltaTime) {
			foreach (var tween in playing.ToArray()) {
				tween.Advance(deltaTime);
			}
			playing.RemoveAll(tween => tween.complete);
		}
	}

	public static class TweenExtensions
	{
		public static T Play<T>(this T tween) where T : Tween {
			DOTween.Play(tween);
			return tween;
		}

		public static T SetEase<T>(this T tween, Ease ease) where T : Tween {
			tween.ease = ease;
			return tween;
		}
	}

	public static class ShortcutExtensions
	{
		static readonly System.Random random = new System.Random();

		static float Lerp(float from, float to, float t) { return t >= 1f ? to : from + (to - from) * t; }

		public static Tween DOFade(this Image image, float endValue, float duration) {
			return new Tween(duration, () => {
				var from = image.color.a;
				return t => {
					var color = image.color;
					color.a = Lerp(from, endValue, t);
					image.color = color;
				};
			});
		}

		public static Tween DOFade(this CanvasGroup canvasGroup, float endValue, float duration) {
			return new Tween(duration, () => {
				var from = canvasGroup.alpha;
				return t => canvasGroup.alpha = Lerp(from, endValue, t);
			});
		}

		public static Tween DOLocalMoveX(this Transform transform, float endValue, float duration) {
			return new Tween(duration, () => {
				var from = transform.localPosition.x;
				return t => transform.localPosition.x = Lerp(from, endValue, t);
			});
		}

		public static Tween DOScale(this Transform transform, Vector3 endValue, float duration) {
			return new Tween(duration, () => {
				var from = transform.localScale;
				return t => transform.localScale = new Vector3(Lerp(from.x, endValue.x, t), Lerp(from.y, endValue.y, t), Lerp(from.z, endValue.z, t));
			});
		}

		public static Tween DOScaleY(this Transform transform, float endValue, float duration) {
			return new Tween(duration, () => {
				var from = transform.localScale.y;
				return t => transform.localScale.y = Lerp(from, endValue, t);
			});
		}

		/// <summary>
		/// Moves to a random offset within strength on each step (shrinking when fadeOut, whole
		/// units when snapping), and ends where it began.
		/// </summary>
		public static Tween DOShakePosition(this Transform transform, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) {
			// vibrato and randomness are ignored here, and a fresh random offset is taken on every
			// frame; DOTween uses vibrato to set how many shakes occur and randomness to vary
			// their direction.
			return new Tween(duration, () => {
				var from = transform.localPosition;
				return t => {
					var range = t >= 1f ? 0f : fadeOut ? strength * (1f - t) : strength;
					Func<float> offset = () => {
						var value = (float)(random.NextDouble() * 2.0 - 1.0) * range;
						return snapping ? (float)Math.Round(value) : value;
					};
					transform.localPosition = new Vector3(from.x + offset(), from.y + offset(), from.z);
				};
			});
		}
	}
}
