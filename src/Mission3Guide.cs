/*
 * Shows targetGameobject once the Mission reaches objective index 1 and hides it whenever an
 * objective succeeds after that. The flag makes sure the handler is added only once.
 */
using UnityEngine;

public class Mission3Guide : MonoBehaviour
{
    private Mission mission;
    public GameObject targetGameobject;

    void Start()
    {
        mission = GetComponent<Mission>();
    }

    bool _isMission2;
    void Update()
    {
        if (mission.CurrentObjectiveIndex == 1 && !_isMission2)
        {
            targetGameobject.SetActive(true);
            _isMission2 = true;
            mission.ObjectiveSuccess += () =>
            {
                targetGameobject.SetActive(false);
            };
        }
    }
}
