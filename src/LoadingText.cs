/*
 * Cycles one, two and then three dots after the starting text, holding each for two seconds, and
 * repeats for as long as the object runs coroutines.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadingText : MonoBehaviour
{
    public Text textComponent;
    public float waitTime = 3.0f; // this is the value that will be changed in the Inspector
    protected string text;


    // Use this for initialization
    public void Start()
    {
        text = textComponent.text;

        StartCoroutine(loadingTextEffect(2f));
    }


    /// <summary>
    /// The waitTime parameter hides the field, and both calls pass 2f.
    /// </summary>
    private IEnumerator loadingTextEffect(float waitTime)
    {
        textComponent.text = text + ".";
        yield return new WaitForSeconds(waitTime);
        textComponent.text = text + "..";
        yield return new WaitForSeconds(waitTime);
        textComponent.text = text + "...";
        yield return new WaitForSeconds(waitTime);

        // Each pass starts a fresh coroutine to loop forever.
        StartCoroutine(loadingTextEffect(2f));
    }
}
