/*
 * Extension helpers on Transform: single-axis setters, child accessors and layer setting. Each
 * setter reads a Vector3, changes one axis and writes the whole vector back, because a Vector3
 * read from a Transform property is a copy.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TransformExtensions
{
    public static void SetLayerAndChildLayers(this Transform transform, int layer)
    {
        transform.gameObject.layer = layer;
        for (int i = 0; i < transform.childCount; i++)
        {
            // The recursion goes depth-first through every descendant, not only the direct
            // children.
            transform.GetChild(i).SetLayerAndChildLayers(layer);
        }
    }

    public static void SetLocalX(this Transform transform, float x)
    {
        Vector3 position = transform.localPosition;
        position.x = x;
        transform.localPosition = position;
    }

    public static void SetLocalZ(this Transform transform, float z)
    {
        Vector3 position = transform.localPosition;
        position.z = z;
        transform.localPosition = position;
    }

    /// <summary>
    /// Sets the world position's y.
    /// </summary>
    public static void SetYPosition(this Transform transform, float y)
    {
        Vector3 position = transform.position;
        position.y = y;
        // This is world space, unlike the local setters around it, so a parent's transform does
        // not shift the result.
        transform.position = position;
    }

    public static void SetLocalScaleX(this Transform transform, float x)
    {
        Vector3 scale = transform.localScale;
        scale.x = x;
        transform.localScale = scale;
    }

    public static void SetLocalEulerAnglesZ(this Transform transform, float z)
    {
        Vector3 angles = transform.localEulerAngles;
        angles.z = z;
        transform.localEulerAngles = angles;
    }

    public static Transform GetFirstChild(this Transform transform)
    {
        // GetChild throws when the index is out of range, so this fails on a transform with no
        // children.
        return transform.GetChild(0);
    }

    public static Transform GetLastChild(this Transform transform)
    {
        // With no children the index is -1, so this also throws.
        return transform.GetChild(transform.childCount - 1);
    }

    public static List<Transform> GetChildren(this Transform transform)
    {
        // The list is a snapshot: it does not change when children are added or removed later.
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            children.Add(transform.GetChild(i));
        }
        return children;
    }

    public static void ToggleChildren(this Transform transform, bool value)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // Only direct children change. Grandchildren keep their own active flags but follow
            // their parent in the hierarchy.
            transform.GetChild(i).gameObject.SetActive(value);
        }
    }
}
