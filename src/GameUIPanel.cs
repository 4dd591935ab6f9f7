/*
 * Offers an ad-rewarded attack boost during play. The offer object is shown for scenes other than
 * 1, 2 and 3. A tap requests an ad through the SDK singleton, and its callback hides the offer,
 * unpauses time and multiplies the player tank's damage by 1.5.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUIPanel : MonoBehaviour
{
    public GameObject airPenetrator;

    void OnEnable()
    {
        EnableAirPenetrator();
    }

    void EnableAirPenetrator()
    {
        if (PlayerPrefsManager.SelectSceneIndex != 1
            && PlayerPrefsManager.SelectSceneIndex != 2
            && PlayerPrefsManager.SelectSceneIndex != 3) {
            airPenetrator.SetActive(true);
        }
        else
        {
            airPenetrator.SetActive(false);
        }
    }

    public void AirPenetratorAds()
    {
        SingleData<UnityCallSDK>.Instance.AirPenetrator(AirPenetratorAdsCallBack);
    }

    public void AirPenetratorAdsCallBack()
    {
        airPenetrator.SetActive(false);
        PlayerPrefsManager.isPause = false;
        Time.timeScale = 1;
        // Each callback multiplies the current damage again, so a second call gives 2.25 times the
        // starting value.
        GameObject.Find("TankPlayer(Clone)").GetComponent<PlayerFireable>().damage *= 1.5f;
        DialogMgr.Instance.ShowText("攻击力+50%激活成功，本关有效");
    }
}
