/*
 * Options for OpenMenu: closeParent changes the previous top menu's state, and saveInHistory
 * records the opened menu.
 */
namespace WelbeVel.UI
{
    public class MenuSettings
    {
        public bool closeParent;
        public bool saveInHistory=true;
    }
}
