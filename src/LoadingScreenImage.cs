/*
 * Shows a different texture on each enable, stepping through Screens in order and wrapping back to
 * the first.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreenImage : MonoBehaviour {

    public Texture[] Screens;
    int lastIndex;

    RawImage image;

    void Awake()
    {
        image = GetComponent<RawImage>();
    }

    void OnEnable()
    {
        image.texture = Screens[lastIndex];

        lastIndex++;
        if (lastIndex == Screens.Length)
        {
            lastIndex = 0;
        }
    }

}
