/*
 * Draws a countdown bar and a "description - Ns" label for a timed objective.
 * SetObjectiveTimeLimit, received from EventManager, records the limit and back-dates startTime,
 * so Update can work out the remaining time from Time.time each frame. The bar and label hide when
 * the time reaches zero or when the hide event arrives. SetActive toggles the three Image and Text
 * components rather than the GameObject, so Update keeps running while they are hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class MissionTimeSliderUI : MonoBehaviour
{
    public Text ObjectiveDescriptionText;

    public Image TimeSlider;

    private Image sliderBack;

    private float timeLimit = 0;

    private string objectiveDescription;

    private float startTime = 0;

    private bool active = false;

    private StringBuilder objectiveStringBuilder;

    private void OnEnable()
    {
        // Each enable subscribes once; the bar keeps listening while hidden until it is destroyed.
        EventManager.OnSetObjectiveTimeLimit -= SetObjectiveTimeLimit;
        EventManager.OnSetObjectiveTimeLimit += SetObjectiveTimeLimit;

        EventManager.OnHideObjectiveTimeLimit -= OnHideObjectiveTimeLmit;
        EventManager.OnHideObjectiveTimeLimit += OnHideObjectiveTimeLmit;
    }

    private void OnDestroy()
    {
        EventManager.OnSetObjectiveTimeLimit -= SetObjectiveTimeLimit;

        EventManager.OnHideObjectiveTimeLimit -= OnHideObjectiveTimeLmit;
    }

    private void Awake()
    {
        sliderBack = GetComponent<Image>();
        // Starts hidden; Awake runs before OnEnable, so sliderBack is set before any event can
        // call SetActive.
        SetActive(false);
    }

    private void Update()
    {
        if (active && TimeSlider != null)
        {
            float remainingTime = timeLimit - (Time.time - startTime);

            TimeSlider.fillAmount = Mathf.Clamp01(remainingTime / timeLimit);

            objectiveStringBuilder = new System.Text.StringBuilder(objectiveDescription, 30);
            objectiveStringBuilder.Append(" - ");
            objectiveStringBuilder.Append((int)remainingTime);
            objectiveStringBuilder.Append("s");

            ObjectiveDescriptionText.text = objectiveStringBuilder.ToString();

            if (remainingTime <= 0)
                SetActive(false);
        }
    }

    private void SetObjectiveTimeLimit(float _timeLimit, float _remainingTime, string _objectiveDescription)
    {
        timeLimit = _timeLimit;

        objectiveDescription = _objectiveDescription;

        // Back-dating by the elapsed part makes Update resume from the given remaining time. A
        // limit of 60 with 45 remaining at Time.time 100 gives startTime 85, so the bar starts at
        // 0.75 and the label at 45s.
        startTime = Time.time - (_timeLimit - _remainingTime);

        SetActive(true);
    }

    private void OnHideObjectiveTimeLmit()
    {
        SetActive(false);
    }

    private void SetActive(bool value)
    {
        active = value;

        TimeSlider.enabled = value;
        ObjectiveDescriptionText.enabled = value;
        sliderBack.enabled = value;
    }
}
