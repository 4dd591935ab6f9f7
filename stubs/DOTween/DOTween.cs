// Stand-in for the DOTween tween engine's manager (plugin not available here).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenUpdater updater;

        static DOTween()
        {
            EngineHost.Resetting += () => KillAll();
        }

        public static int KillAll(bool complete = false)
        {
            Tween[] all = tweens.FindAll(t => t.active).ToArray();
            foreach (Tween t in all)
            {
                t.Stop(complete);
            }
            tweens.RemoveAll(t => !t.active);
            return all.Length;
        }

        // Every new tween is driven by one hidden object, made again if something destroyed it.
        internal static T Add<T>(T tween) where T : Tween
        {
            if (updater == null)
            {
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<DOTweenUpdater>();
            }
            tweens.Add(tween);
            return tween;
        }

        internal static void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active)
                {
                    // Tweens run only from this MonoBehaviour Update in this stub, while DOTween
                    // also offers late, fixed and manual update types through SetUpdate.
                    t.Advance(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }

    internal sealed class DOTweenUpdater : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update();
        }
    }
}
