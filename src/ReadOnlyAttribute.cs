using UnityEngine;

/// <summary>
/// Marks a field the inspector shows but does not let edit; it is set by code.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
}
