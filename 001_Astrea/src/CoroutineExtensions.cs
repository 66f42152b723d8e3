/*
 * Collects running coroutines in an array and stops them through a MonoBehaviour, which in Unity
 * must be the one that started them.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CoroutineExtensions 
{
    /// <summary>
    /// Builds a new array one longer than the input, treating null as empty, so the caller must
    /// keep the returned array.
    /// </summary>
    public static Coroutine[] ExtendArray(this Coroutine[] array, Coroutine newElement)
    {
        if (array == null)
            array = new Coroutine[] { };
             
        List<Coroutine> list = new List<Coroutine>(array);
        list.Add(newElement);
        return list.ToArray();
    }

    public static void StopAll(this Coroutine[] array, MonoBehaviour stopperScript)
    {
        for (int i = 0; i < array.Length; i++)
        {
            stopperScript.StopCoroutine(array[i]);
        }
    }
}
