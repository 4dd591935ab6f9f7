namespace WelbeVel.UI
{
    /// <summary>
    /// Lets a component on a menu's rect know when the menu opens.
    /// </summary>
    public interface IMenuOpen
    {
        void MenuOpen();
    }
}
