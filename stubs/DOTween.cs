// Replacement for the DOTween library (DG.Tweening), which can't be had here: own code written from
// src/'s calls, with only those members. Tweens are linear and run from one updater that is kept
// across scene loads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening {

	public enum LoopType { Restart, Yoyo }

	public enum LogBehaviour { Default, Verbose, ErrorsOnly }

	public class Tween {
		internal float delay, duration, elapsed;
		internal Func<Vector3> getter;
		internal Action<Vector3> setter;
		internal Vector3 value, axes, start, end;
		internal int vibrato;
		int loops = 1;
		LoopType loopType;
		bool relative, started;

		public Tween SetRelative () { relative = true; return this; }

		public Tween SetDelay (float delay) { this.delay = delay; return this; }

		// loops -1 repeats for ever.
		public Tween SetLoops (int loops, LoopType loopType) {
			this.loops = loops;
			this.loopType = loopType;
			return this;
		}

		// Puts the tween at a time since it was made, delay included; true once it has ended.
		internal bool Goto (float time) {
			if (time < delay) {
				if (started) Apply(0);
				return false;
			}
			if (!started) Begin();
			started = true;
			float position = (time - delay) / duration;
			int loop = (int)position;
			bool ended = loops >= 0 && loop >= loops;
			if (ended) loop = loops - 1;
			float t = ended ? 1 : position - loop;
			Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t);
			return ended;
		}

		internal virtual void Begin () {
			start = getter();
			end = relative ? start + value : value;
		}

		// Sets only the axes the tween names; a punch swings about the start and dies away on it.
		internal virtual void Apply (float t) {
			Vector3 to = vibrato > 0 ? start + value * (Mathf.Sin(t * vibrato * 2 * Mathf.PI) * (1 - t)) : start + (end - start) * t;
			Vector3 now = getter();
			setter(new Vector3(axes.x > 0 ? to.x : now.x, axes.y > 0 ? to.y : now.y, axes.z > 0 ? to.z : now.z));
		}
	}

	public class Sequence : Tween {
		List<KeyValuePair<float, Tween>> tweens = new List<KeyValuePair<float, Tween>>();
		float lastAppend;

		public Sequence Append (Tween tween) {
			lastAppend = duration;
			return Insert(duration, tween);
		}

		public Sequence Join (Tween tween) { return Insert(lastAppend, tween); }

		public Sequence Insert (float atPosition, Tween tween) {
			DOTween.tweens.Remove(tween);
			tweens.Add(new KeyValuePair<float, Tween>(atPosition, tween));
			duration = Math.Max(duration, atPosition + tween.delay + tween.duration);
			return this;
		}

		// One loop's length.
		public float Duration () { return duration; }

		internal override void Begin () {}

		internal override void Apply (float t) {
			foreach (KeyValuePair<float, Tween> tween in tweens) tween.Value.Goto(t * duration - tween.Key);
		}
	}

	public static class DOTween {
		internal static List<Tween> tweens = new List<Tween>();
		static GameObject updater;

		/// <summary>
		/// The three arguments are ignored here, whereas DOTween uses them for recycling, safe mode
		/// and logging; a second call does nothing.
		/// </summary>
		public static void Init (bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) {
			if (updater != null) return;
			updater = new GameObject("[DOTween]");
			updater.AddComponent<Updater>();
			UnityEngine.Object.DontDestroyOnLoad(updater);
		}

		/// <summary>
		/// Handles only Vector3 values, on all three axes; DOTween's To also has forms for other
		/// value types.
		/// </summary>
		public static Tween To (Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) {
			return Add(new Tween(), getter, setter, endValue, new Vector3(1, 1, 1), duration);
		}

		public static Sequence Sequence () { return Add(new Sequence(), null, null, new Vector3(), new Vector3(), 0); }

		internal static T Add<T> (T tween, Func<Vector3> getter, Action<Vector3> setter, Vector3 value, Vector3 axes, float duration) where T : Tween {
			Init(false, true, LogBehaviour.ErrorsOnly);
			tween.getter = getter;
			tween.setter = setter;
			tween.value = value;
			tween.axes = axes;
			tween.duration = duration;
			tweens.Add(tween);
			return tween;
		}

		class Updater : MonoBehaviour {
			void Update () {
				foreach (Tween tween in tweens.ToList()) {
					tween.elapsed += Time.deltaTime;
					if (tween.Goto(tween.elapsed)) tweens.Remove(tween);
				}
			}
		}
	}

	public static class ShortcutExtensions {
		static readonly Vector3 X = new Vector3(1, 0, 0), Y = new Vector3(0, 1, 0), XYZ = new Vector3(1, 1, 1);

		public static Tween DOMove (this Transform target, Vector3 endValue, float duration) { return Move(target, endValue, XYZ, duration); }

		public static Tween DOMoveX (this Transform target, float endValue, float duration) { return Move(target, X * endValue, X, duration); }

		public static Tween DOMoveY (this Transform target, float endValue, float duration) { return Move(target, Y * endValue, Y, duration); }

		public static Tween DOLocalMoveX (this Transform target, float endValue, float duration) { return LocalMove(target, X * endValue, X, duration); }

		public static Tween DOLocalMoveY (this Transform target, float endValue, float duration) { return LocalMove(target, Y * endValue, Y, duration); }

		public static Tween DOScale (this Transform target, float endValue, float duration) { return Scale(target, XYZ * endValue, XYZ, duration); }

		public static Tween DOScaleY (this Transform target, float endValue, float duration) { return Scale(target, Y * endValue, Y, duration); }

		// elasticity is not modelled: the swing goes as far to either side.
		public static Tween DOPunchScale (this Transform target, Vector3 punch, float duration, int vibrato, float elasticity) {
			Tween tween = Scale(target, punch, XYZ, duration);
			tween.vibrato = vibrato;
			return tween;
		}

		/// <summary>
		/// Each Euler angle moves straight from its start to its end value; DOTween's default
		/// rotate mode instead takes the shortest way round.
		/// </summary>
		public static Tween DORotate (this Transform target, Vector3 endValue, float duration) {
			return DOTween.Add(new Tween(), () => target.eulerAngles, v => target.eulerAngles = v, endValue, XYZ, duration);
		}

		static Tween Move (Transform target, Vector3 value, Vector3 axes, float duration) {
			return DOTween.Add(new Tween(), () => target.position, v => target.position = v, value, axes, duration);
		}

		static Tween LocalMove (Transform target, Vector3 value, Vector3 axes, float duration) {
			return DOTween.Add(new Tween(), () => target.localPosition, v => target.localPosition = v, value, axes, duration);
		}

		static Tween Scale (Transform target, Vector3 value, Vector3 axes, float duration) {
			return DOTween.Add(new Tween(), () => target.localScale, v => target.localScale = v, value, axes, duration);
		}
	}
}
