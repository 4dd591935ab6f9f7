/*
 * Makes TargetGameobject's active state follow this component's enabled state.
 */
using UnityEngine;

public class LinkEnable : MonoBehaviour
{

    public GameObject TargetGameobject;

    void OnEnable()
    {
        TargetGameobject.SetActive(true);
    }

    void OnDisable()
    {
        TargetGameobject.SetActive(false);
    }
}
