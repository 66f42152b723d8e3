using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// List and array helpers. Random picks use UnityEngine.Random, so a saved Random.state replays
/// them; addRandomness reseeds from the clock first (see ExtRandom).
/// </summary>
public static class ListExtensions
{
    public static T First<T>(this IList<T> list)
    {
        return list[0];
    }

    public static T Last<T>(this IList<T> list)
    {
        return list[list.Count - 1];
    }

    /// <summary>
    /// Shallow copy: the items are shared with the source.
    /// </summary>
    public static List<T> Duplicate<T>(this List<T> list)
    {
        return new List<T>(list);
    }

    public static T PickRandom<T>(this List<T> list, bool addRandomness = false)
    {
        if (addRandomness) ExtRandom.RandomizeSeed();
        return list[Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Picks amount different items (fewer when the list is shorter); the list is not changed.
    /// </summary>
    public static List<T> PickRandom<T>(this List<T> list, int amount, bool addRandomness = false)
    {
        return list.Duplicate().PopRandom(amount, addRandomness);
    }

    public static List<T> PickRandomCanPickMoreThanOnce<T>(this List<T> list, int amount)
    {
        List<T> picked = new List<T>();
        for (int i = 0; i < amount; i++)
        {
            picked.Add(list.PickRandom());
        }
        return picked;
    }

    public static T PopRandom<T>(this List<T> list, bool addRandomness = false)
    {
        if (addRandomness) ExtRandom.RandomizeSeed();
        int index = Random.Range(0, list.Count);
        T item = list[index];
        list.RemoveAt(index);
        return item;
    }

    /// <summary>
    /// Removes and returns amount random items, or every item when the list is shorter.
    /// </summary>
    public static List<T> PopRandom<T>(this List<T> list, int amount, bool addRandomness = false)
    {
        if (addRandomness) ExtRandom.RandomizeSeed();
        List<T> popped = new List<T>();
        while (popped.Count < amount && list.Count > 0)
        {
            popped.Add(list.PopRandom());
        }
        return popped;
    }

    public static T PopFirst<T>(this List<T> list)
    {
        T item = list[0];
        list.RemoveAt(0);
        return item;
    }

    /// <summary>
    /// Fisher-Yates shuffle in place.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list, bool addRandomness = false)
    {
        if (addRandomness) ExtRandom.RandomizeSeed();
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }

    public static void SwitchPlaces<T>(this IList<T> list, int indexA, int indexB)
    {
        T item = list[indexA];
        list[indexA] = list[indexB];
        list[indexB] = item;
    }

    public static void MoveElementFromIndexToIndex<T>(this List<T> list, int fromIndex, int toIndex)
    {
        T item = list[fromIndex];
        list.RemoveAt(fromIndex);
        list.Insert(toIndex, item);
    }

    /// <summary>
    /// Also removes destroyed engine objects, which compare equal to null.
    /// </summary>
    public static void RemoveNullObjects<T>(this List<T> list)
    {
        list.RemoveAll(item => item == null || (item is UnityEngine.Object obj && obj == null));
    }

    public static void InteractThroughItems<T>(this IList<T> list, Action<T> action)
    {
        for (int i = 0; i < list.Count; i++)
        {
            action(list[i]);
        }
    }

    public static void AddIfNotAlreadyOnList<T>(this List<T> list, T item)
    {
        if (!list.Contains(item)) list.Add(item);
    }

    public static void AddItemsIfNotAlreadyOnList<T>(this List<T> list, List<T> items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            list.AddIfNotAlreadyOnList(items[i]);
        }
    }
}
