// Stand-in for the DOTween tweening plug-in (DG.Tweening): a small working replacement that moves, scales and
// shakes transforms over the engine's frames (scaled time), driven by a hidden "[DOTween]" object as the plug-in is.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public class Tween
    {
        internal Transform target;
        internal float duration, elapsed;
        internal bool paused;
        internal Action<float> apply;
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent runner;

        public static void Restart(string id)
        {
            foreach (var a in Object.FindObjectsOfType<DOTweenAnimation>().Where(a => a.id == id)) a.DORestart();
        }

        internal static Tween Play(Transform target, float duration, Action<float> apply)
        {
            if (runner == null)
            {
                tweens.Clear();
                runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            var tween = new Tween { target = target, duration = duration, apply = apply };
            tweens.Add(tween);
            return tween;
        }
    }

    class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            foreach (var t in DOTween.tweens.ToArray())
            {
                if (t.target == null) { DOTween.tweens.Remove(t); continue; }
                if (t.paused) continue;
                t.elapsed += Time.deltaTime;
                // In this stub progress is linear in elapsed time, unlike DOTween, whose default
                // ease is OutQuad.
                var p = t.duration > 0 ? Mathf.Min(1, t.elapsed / t.duration) : 1;
                t.apply(p);
                if (p >= 1) DOTween.tweens.Remove(t);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            var from = target.localScale;
            return DOTween.Play(target, duration, p => target.localScale = from + (Vector3.one * endValue - from) * p);
        }

        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            var from = target.position;
            return DOTween.Play(target, duration, p => target.position = from + (endValue - from) * p);
        }

        /// <summary>
        /// This stub ignores vibrato, randomness and snapping, which DOTween uses to shape the
        /// shake.
        /// </summary>
        public static Tween DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false)
        {
            var from = target.position;
            return DOTween.Play(target, duration, p => target.position = p >= 1 ? from
                : from + Vector3.Scale(strength, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f))) * (1 - p));
        }

        public static int DOPause(this Component target)
        {
            var paused = DOTween.tweens.Where(t => t.target == target.transform).ToArray();
            foreach (var t in paused) t.paused = true;
            return paused.Length;
        }
    }

    /// <summary>A tween set up on an object in the scene: this one scales its object in from nothing.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public string id;
        public float duration = 0.5f;

        /// <summary>
        /// This stub's restart always scales the object from zero to one, unlike DOTween, which
        /// replays whatever animation was set up on the component.
        /// </summary>
        public void DORestart()
        {
            transform.localScale = Vector3.zero;
            transform.DOScale(1, duration);
        }
    }
}
