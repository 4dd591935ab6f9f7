using System;
using System.Collections;
using UnityEngine;

namespace WelbeVel.LoadingScreen
{
    /// <summary>
    /// The loading screen shown over scene changes; a fake load fills Progress over FakeLoadTime
    /// seconds of real time.
    /// </summary>
    public class LoadingScreen : Singleton<LoadingScreen>
    {
        /// <summary>
        /// The screen's visible part, a child, so hiding it keeps this object running.
        /// </summary>
        public GameObject Content;
        public float FakeLoadTime = 2f;

        /// <summary>
        /// From 0 to 1, read by the ProgressBar.
        /// </summary>
        public float Progress { get; protected set; }

        public void ShowLoadingScreen()
        {
            Progress = 0;
            Content.SetActive(true);
        }

        public void HideLoadingScreen()
        {
            Content.SetActive(false);
        }

        /// <summary>
        /// When done, runs onComplete, or without one hides the screen.
        /// </summary>
        public void LoadFake(Action onComplete = null, bool showLoadingScreen = false)
        {
            if (showLoadingScreen)
            {
                ShowLoadingScreen();
            }
            StartCoroutine(FakeLoading(onComplete));
        }

        protected IEnumerator FakeLoading(Action onComplete)
        {
            Progress = 0;
            while (Progress < 1)
            {
                yield return null;
                // Unscaled, as menus may have set the time scale to 0.
                Progress = Mathf.Min(1, Progress + Time.unscaledDeltaTime / FakeLoadTime);
            }
            if (onComplete != null)
            {
                onComplete();
            }
            else
            {
                HideLoadingScreen();
            }
        }
    }
}
