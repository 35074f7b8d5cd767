using UnityEngine;

public class AnimatorSiblingIndexSetter : MonoBehaviour
{
    /// <summary>
    /// Animation event handler. The event's string names the descendant to move, and its int is the
    /// new sibling index.
    /// </summary>
    public void SetSiblingIndex(AnimationEvent e)
    {
        Transform objectToTranslate = FindDeepChild(transform, e.stringParameter);
        int siblingIndex = e.intParameter;
        // A name that matches no descendant leaves null here.
        objectToTranslate.SetSiblingIndex(siblingIndex);
    }

    /// <summary>
    /// Recursively search for a child inside the given parent, will search from top to bottom
    /// </summary>
    /// <returns>The transform that was found or null if aName was not found</returns>
    /// <param name="aParent">The parent to search from</param>
    /// <param name="aName">The name of the child to search for</param>
    public Transform FindDeepChild(Transform aParent, string aName)
    {
        // Find checks direct children first. The search then recurses depth-first, and the first
        // match wins.
        Transform result = aParent.Find(aName);

        if (result != null)
        {
            return result;
        }

        foreach (Transform child in aParent)
        {
            result = FindDeepChild(child, aName);
            if (result != null)
            {
                return result;
            }
        }
        return null;
    }
}
