using WelbeVel;

/// <summary>
/// Turns HUD parts on and off by their path under this object, e.g. "NewControls/Fire".
/// </summary>
public class GUIInputController : Singleton<GUIInputController>
{
    public void TurnOnByName(string name)
    {
        transform.Find(name).gameObject.SetActive(true);
    }

    public void TurnOffByName(string name)
    {
        transform.Find(name).gameObject.SetActive(false);
    }
}
