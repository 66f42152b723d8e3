/*
 * Extension methods on arrays that copy elements one by one into a new array or list, pick a
 * uniformly random element through UnityEngine.Random, or read an index that is clamped at the
 * end.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ArrayExtensions
{
    public static T[] Duplicate<T>(this T[] array)
    {
        T[] newArray = new T[array.Length];
        for (int i = 0; i < array.Length; i++)
        {
            newArray[i] = array[i];
        }
        return newArray;
    }

    public static List<T> DuplicateAsList<T>(this T[] array)
    {
        List<T> newArray = new List<T>();
        for (int i = 0; i < array.Length; i++)
        {
            newArray.Add(array[i]);
        }

        return newArray;
    }

    public static T PickRandom<T>(this T[] array)
    {
        // The int overload of Random.Range excludes its maximum, so results run from 0 to
        // Length-1. An empty array throws.
        return array[Random.Range(0, array.Length)];
    }

    public static T GetItemCheckingArrayLength<T>(this T[] array, int index)
    {
        // Only the upper bound is clamped. Index 7 on a 5-element array reads element 4, but a
        // negative index still throws.
        if(index > array.Length - 1)
        {
            index = array.Length - 1;
        }

        return array[index];
    }
}
