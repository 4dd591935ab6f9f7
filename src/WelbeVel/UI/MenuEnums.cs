namespace WelbeVel.UI
{
    public enum MenuState
    {
        Close,
        Open,
        Disable,
    }

    /// <summary>
    /// Active state an effect gives its object; None leaves it as it is.
    /// </summary>
    public enum ActiveState
    {
        None,
        Enable,
        Disable,
    }

    public enum CoordinateType
    {
        Local,
        World,
    }

    /// <summary>
    /// Default asks to confirm or cancel; Okay only acknowledges.
    /// </summary>
    public enum MessageType
    {
        Default,
        Okay,
    }
}
