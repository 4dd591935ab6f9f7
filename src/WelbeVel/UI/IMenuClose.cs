namespace WelbeVel.UI
{
    /// <summary>
    /// Lets a component on a menu's rect know when the menu closes.
    /// </summary>
    public interface IMenuClose
    {
        void MenuClose();
    }
}
