/*
 * Empty marker attribute for string fields that hold menu Ids.
 */
using UnityEngine;

namespace WelbeVel.UI
{
    public class MenuNameAttribute : PropertyAttribute
    {
    }
}
