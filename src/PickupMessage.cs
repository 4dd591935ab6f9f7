/*
 * Shows a floating "+amount label" text for each pickup event. The text slides up a tenth of the
 * screen over three seconds, then hides and returns to its start height.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;

public class PickupMessage : MonoBehaviour
{
    public Text Message;
    RectTransform rect;
    float tweenHeight;
    float startY;

    Tween moveTween;

    void OnEnable()
    {
        EventManager.OnPickup += EventManager_OnPickup;
        rect = Message.GetComponent<RectTransform>();
        startY = rect.localPosition.y;
        // This is integer division, so a 1080-pixel screen gives 108.
        tweenHeight = Screen.height / 10;
        Message.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        EventManager.OnPickup -= EventManager_OnPickup;
    }
    
    void EventManager_OnPickup(PickupType type, float amount)
    {
        // Any running tween is stopped first so that a new pickup restarts from the start height.
        TweenReset();
        string set = type.ToString();
        // The label falls back to the enum name. Gold and Cash use localized labels, while Repair
        // and Torpedo get fixed literals.
        switch (type)
        {
            case PickupType.Repair:
                set = "修理";
                break;
            case PickupType.Gold:
                set = ScriptLocalization.Get("Daily Spins/Gold Reward");
                break;
            case PickupType.Cash:
                set = ScriptLocalization.Get("Daily Spins/Cash Reward");
                break;
            case PickupType.Torpedo:
                set = "喷火器";
                break;
            default:
                break;
        }
        string FuLai = "Flamethrower";
        // A Flamethrower pickup's enum name is swapped for the same literal as Torpedo.
        if (set == FuLai)
        {
            set = "喷火器";
        }
        Debug.Log("text = " + set);
        Message.text = "+" + amount + " " + set;
        Message.gameObject.SetActive(true);
        moveTween = rect.DOLocalMoveY(startY + tweenHeight, 3f).OnComplete(TweenReset);       
    }

    void TweenReset()
    {
        if (moveTween != null)
            moveTween.Kill();

        Message.gameObject.SetActive(false);
        rect.localPosition = new Vector3(rect.localPosition.x, startY, 0);
    }
}
