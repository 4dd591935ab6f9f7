using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A text that shakes whenever it is given a new value.
/// </summary>
public class TextShakeEffect : MonoBehaviour
{
    public Text Text;
    public float Duration = 0.5f;
    public float Strength = 10f;

    protected Tweener _shake;

    public void SetTextValue(string value)
    {
        Text.text = value;
        // Completing the last shake puts the text back where it started before the next one.
        if (_shake != null)
        {
            _shake.Kill(true);
        }
        _shake = transform.DOShakePosition(Duration, Strength).SetUpdate(true);
    }
}
