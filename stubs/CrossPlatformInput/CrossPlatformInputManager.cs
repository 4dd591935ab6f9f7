// Stand-in for Unity Standard Assets' CrossPlatformInputManager (virtual buttons only).
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, VirtualButton> buttons = new Dictionary<string, VirtualButton>();

        static CrossPlatformInputManager()
        {
            EngineHost.Resetting += buttons.Clear;
        }

        public static bool ButtonExists(string name)
        {
            return buttons.ContainsKey(name);
        }

        public static void RegisterVirtualButton(VirtualButton button)
        {
            buttons[button.name] = button;
        }

        public static VirtualButton VirtualButtonReference(string name)
        {
            return buttons[name];
        }

        // Presses the named button, registering it first if nothing has.
        public static void SetButtonDown(string name)
        {
            if (!ButtonExists(name))
            {
                RegisterVirtualButton(new VirtualButton(name));
            }
            buttons[name].Pressed();
        }

        // True in the frame after the named button was pressed, as in Unity.
        public static bool GetButtonDown(string name)
        {
            return ButtonExists(name) && buttons[name].pressedFrame == EngineHost.frame - 1;
        }

        public class VirtualButton
        {
            internal int pressedFrame = int.MinValue;

            public VirtualButton(string name)
            {
                this.name = name;
            }

            public string name { get; }

            public void Pressed()
            {
                pressedFrame = EngineHost.frame;
            }

            // Only presses are read (GetButtonDown), so a release changes nothing here.
            public void Released()
            {
            }
        }
    }
}
