/*
 * Finds a descendant by name. The direct child lookup comes first, then each child's subtree is
 * searched depth-first in child order, returning the first match or null.
 */
using UnityEngine;


public static class TransformDeepChildExtension {

    public static Transform FindDeepChild(this Transform aParent, string aName)
    {
        var result = aParent.Find(aName);
        if (result != null)
            return result;
        foreach(Transform child in aParent)
        {
            result = child.FindDeepChild(aName);
            if (result != null)
                return result;
        }
        return null;
    }

}
