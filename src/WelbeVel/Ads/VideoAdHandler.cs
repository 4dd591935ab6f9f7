using System;
using UnityEngine;

namespace WelbeVel.Ads
{
    /// <summary>
    /// Shows rewarded videos through the SDK (UnityCallSDK's repair ad).
    /// </summary>
    public class VideoAdHandler : Singleton<VideoAdHandler>
    {
        /// <summary>
        /// onComplete runs once the SDK reports the video watched. The SDK pauses the game for the
        /// ad; the pause is lifted and the time scale put back before onComplete.
        /// </summary>
        public void ShowRewardVideo(Action onComplete)
        {
            float timeScale = Time.timeScale;
            SingleData<UnityCallSDK>.Instance.Repair(() =>
            {
                PlayerPrefsManager.isPause = false;
                Time.timeScale = timeScale;
                onComplete();
            });
        }
    }
}
