/*
 * Steps through page objects one at a time. Awake hides all pages and shows the first, Next hides
 * the current page and shows the following one, and SkipTo jumps to a chosen page. Going past the
 * last page calls the overridable OnFinished hook.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPageSequence : MonoBehaviour
{
    int currentIndex;

    public GameObject[] Pages;

    void Awake()
    {
        if (Pages != null && Pages.Length > 0)
        {
            foreach (GameObject page in Pages)
                page.SetActive(false);

            Pages[0].SetActive(true);
        }
    }

    public void SkipTo(int page)
    {
        // Accepted targets run from 1 to Pages.Length - 1; page 0 and out-of-range values leave
        // the pages unchanged.
        if (currentIndex < Pages.Length && page < Pages.Length && page > 0)
        {
            Pages[currentIndex].SetActive(false);
            Pages[page].SetActive(true);
            currentIndex = page;
        }

    }

    public void Next()
    {
        // After the end, currentIndex equals Pages.Length, so each further call only calls
        // OnFinished again.
        if (currentIndex >= Pages.Length)
        {
            OnFinished();
            return;
        }

        Pages[currentIndex].SetActive(false);
        currentIndex++;

        if (currentIndex < Pages.Length)
        {
            Pages[currentIndex].SetActive(true);
        }
        else
        {
            OnFinished();
        }
    }

    protected virtual void OnFinished()
    {
    }

}
