namespace WelbeVel.UI
{
    /// <summary>
    /// Lets a component on a menu's rect know when another menu disables it.
    /// </summary>
    public interface IMenuDisable
    {
        void MenuDisable();
    }
}
