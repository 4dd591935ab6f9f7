using UnityEngine;

/// <summary>
/// Full-screen mask that blocks the game while an interstitial ad shows.
/// </summary>
public class MaskMgr : MonoBehaviour
{
    public static MaskMgr _Instance;
    public GameObject mask;

    /// <summary>
    /// The first instance becomes the persistent one; later instances are ignored.
    /// </summary>
    void Awake()
    {
        if (!_Instance)
        {
            _Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    public void Show()
    {
        mask.SetActive(true);
    }

    public void Hide()
    {
        mask.SetActive(false);
    }
}
