/*
 * Extension helpers for Transform: resetting local position, rotation and scale, optionally after
 * reparenting, setting single local axes, activation that ignores null, and searching roots or
 * descendants by name.
 */
using UnityEngine;

namespace Engine.Platforms.Unity {
public static class TransformExtension
{
    #region reset transform

    public static void Reset(this Transform transform)
    {
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    public static void ResetTo(this Transform transform, GameObject parent)
    {
        // worldPositionStays is false, so the local values are kept through the reparent, and
        // Reset then overwrites them with identity values.
        transform.SetParent(parent.transform, false);
        Reset(transform);
    }

    public static void ResetTo(this Transform transform, Transform parent)
    {
        transform.SetParent(parent, false);
        Reset(transform);
    }

    public static void ResetTo(this Transform transform, MonoBehaviour parent)
    {
        transform.SetParent(parent.transform, false);
        Reset(transform);
    }

    #endregion

    public static void LocalPositionX(this Transform transform, float x)
    {
        var pos = transform.localPosition;
        transform.localPosition = new Vector3(x, pos.y, pos.z);
    }

    public static void LocalPositionY(this Transform transform, float y)
    {
        var pos = transform.localPosition;
        transform.localPosition = new Vector3(pos.x, y, pos.z);
    }

    public static GameObject[] FindRootObject(this Transform transform){
        // Returns every parentless GameObject that FindObjectsOfType reports, which leaves out
        // inactive objects.
        return  System.Array.FindAll(GameObject.FindObjectsOfType<GameObject>(), item => item.transform.parent == null);
    }

    public static void SetActive(this Transform transform, bool active)
    {
        // A null transform is ignored instead of throwing.
        if (transform != null)
            transform.gameObject.SetActive(active);
    }


    public static Transform FindChildRecursive(this Transform parent, string nodeName)
    {
        // Checks direct children (or a path) first, then recurses depth-first into each child; the
        // first match in that order wins, and null means no match.
        Transform result = parent.Find(nodeName);

        if (result != null)
        {
            return result;
        }

        foreach (Transform child in parent)
        {
            result = FindChildRecursive(child, nodeName);

            if (result != null)
            {
                return result;
            }
        }

        return null;
    }

}
}
