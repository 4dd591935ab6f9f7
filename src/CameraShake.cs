/*
 * Shakes this transform's local position with DOTween whenever guns fire, subscribing to the fire
 * event only while enabled and compounding each new shake with the previous one.
 */
using UnityEngine;
using DG.Tweening;

public class CameraShake : MonoBehaviour
{
    public float Duration = 0.5f;
    public float Intensity = 5f;
    public int Vibrato = 20;
    public float Randomness = 40f;

    float prevIntensity;

    Tween shake;

    void OnEnable()
    {
        EventManager.OnGunsFired += EventManager_OnGunsFired;
    }
    void OnDisable()
    {
        EventManager.OnGunsFired -= EventManager_OnGunsFired;
    }

    private void EventManager_OnGunsFired(float intensity)
    {
        if(shake != null)
        {
            // Once any shake exists, half the last intensity carries over: firing 1 then 1 shakes
            // at 1.5.
            intensity += prevIntensity / 2f;
            shake.Kill();
            // Killing mid-shake leaves the offset applied, so position resets first.
            transform.localPosition = Vector3.zero;
        }
        shake = transform.DOShakePosition(Duration, intensity * Intensity, Vibrato, Randomness);
        prevIntensity = intensity;
    }
}
