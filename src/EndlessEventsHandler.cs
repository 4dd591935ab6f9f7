/*
 * Toggles groups of scene objects in response to EventManager wave events: a cleared or failed
 * wave activates one array, and the matching animation-finished event deactivates another.
 * Handlers attach in OnEnable and detach in OnDisable, so a disabled handler ignores every event.
 */
using UnityEngine;
public class EndlessEventsHandler : MonoBehaviour
{    
    public GameObject[] EnableOnWaveEnd;
    public GameObject[] EnableOnWaveFailed;
    public GameObject[] DisableOnWaveClearAnimationFinished;
    public GameObject[] DisableOnWaveFailedAnimationFinished;

    private void OnEnable()
    {
        // Each subscription here is paired with a removal in OnDisable; a handler left attached
        // would keep running on this component after it is disabled.
        EventManager.OnWaveClear += EventManager_OnWaveEnd;
        EventManager.OnWaveFailed += EventManager_OnWaveFailed;
        EventManager.OnWaveClearAnimationFinished += EventManager_OnWaveClearAnimationFinished;
        EventManager.OnWaveFailAnimationFinished += EventManager_OnWaveFailAnimationFinished;
    }

    private void OnDisable()
    {
        EventManager.OnWaveClear -= EventManager_OnWaveEnd;
        EventManager.OnWaveFailed -= EventManager_OnWaveFailed;
        EventManager.OnWaveClearAnimationFinished -= EventManager_OnWaveClearAnimationFinished;
        EventManager.OnWaveFailAnimationFinished -= EventManager_OnWaveFailAnimationFinished;
    }

    /// <summary>
    /// Disables nothing itself; the DisableOnWaveClearAnimationFinished objects change only when
    /// EventManager_OnWaveClearAnimationFinished runs.
    /// </summary>
    public void WaveClearedAnimationFinished()
    {
        EventManager.WaveClearAnimationFinished();
    }

    public void WaveFailedAnimationFinished()
    {
        EventManager.WaveFailAnimationFinished();
    }

    private void EventManager_OnWaveFailAnimationFinished()
    {
        DisableCollection(DisableOnWaveFailedAnimationFinished);
    }

    private void EventManager_OnWaveClearAnimationFinished()
    {
        DisableCollection(DisableOnWaveClearAnimationFinished);
    }

    /// <summary>
    /// The int argument is ignored; only the event kind selects which array is activated.
    /// </summary>
    private void EventManager_OnWaveFailed(int item)
    {
        EnableCollection(EnableOnWaveFailed);
    }

    private void EventManager_OnWaveEnd(int item)
    {
        EnableCollection(EnableOnWaveEnd);
    }

    private void EnableCollection(GameObject[] collection)
    {
        // An empty array does nothing, and every element must be an assigned object.
        for (int i = 0; i < collection.Length; i++)
        {
            collection[i].SetActive(true);
        }
    }

    private void DisableCollection(GameObject[] collection)
    {
        for (int i = 0; i < collection.Length; i++)
        {
            collection[i].SetActive(false);
        }
    }

}
