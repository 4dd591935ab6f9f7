namespace WelbeVel.UI
{
    /// <summary>
    /// Which of the ButtonStateGroup's buttons is shown; None leaves them as they are.
    /// </summary>
    public enum State
    {
        None,
        Active,
        InActive,
        Selected,
    }

    /// <summary>
    /// The UIButton state a MenuButton drives from the current menu; None follows nothing.
    /// </summary>
    public enum ButtonState
    {
        None,
        Interactable,
        Selected,
        Active,
    }

    /// <summary>
    /// Name of the virtual input button a CrossPlatformButton presses: Fire is the HUD's fire
    /// button, which the player's guns read.
    /// </summary>
    public enum ButtonInputs
    {
        None,
        Fire,
    }
}
