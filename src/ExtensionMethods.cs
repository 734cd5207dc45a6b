/*
 * Static extension helpers for lists, arrays, hash sets, dictionaries, strings, Unity colours,
 * component arrays, scene-load operations and enums, keeping no state of their own. Many return a
 * caller-supplied default, or return early, when the collection is null, empty or the index is out
 * of range, but some, such as Sum, Average and Shuffle, dereference the target without a null
 * check. The enum helpers build on one another: next and previous wrap around by calling first and
 * last. Random picks use UnityEngine.Random, while Shuffle uses its own System.Random, so
 * shuffling does not advance Unity's random sequence.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class ExtensionMethods
{
    /// <summary>
    /// Plain loop total; in the default unchecked context an overflow wraps rather than throwing.
    /// </summary>
    public static int Sum(this List<int> target)
    {
        var sum = 0;

        foreach (var element in target)
            sum += element;

        return sum;
    }

    public static T GetElementOrDefault<T>(this List<T> target, int index, T defaultElement)
    {
        // Bounds check replaces the exception, so index -1 or Count both yield defaultElement; a
        // null list still throws.
        if (index < 0 || index >= target.Count)
            return defaultElement;

        return target[index];
    }

    public static void AddElementNTimes<T>(this List<T> target, T element, int n)
    {
        // A zero or negative n adds nothing, and for reference types the same instance is added n
        // times.
        for (var i = 0; i < n; i++)
            target.Add(element);
    }

    public static T GetElementOrDefault<T>(this T[] target, int index, T defaultElement)
    {
        if (index < 0 || index >= target.Length)
            return defaultElement;

        return target[index];
    }

    public static void DestroyAll(this Behaviour[] target)
    {
        if (target == null || target.Length == 0)
            return;

        // Iterates backwards over the array; Unity defers the actual destruction until the end of
        // the frame, so the objects remain usable for the rest of it.
        for (var i = target.Length - 1; i >= 0; i--)
            UnityEngine.Object.Destroy(target[i]);
    }

    public static void DestroyAll(this Component[] target)
    {
        if (target == null || target.Length == 0)
            return;

        for (var i = target.Length - 1; i >= 0; i--)
            UnityEngine.Object.Destroy(target[i]);
    }

    public static void AddRange<T>(this HashSet<T> target, HashSet<T> elements)
    {
        if (elements == null || elements.Count == 0)
            return;

        // Set semantics drop elements already present, so the target's count grows only by the new
        // distinct elements.
        foreach (var element in elements)
            target.Add(element);
    }

    public static void AddRange<T>(this HashSet<T> target, List<T> elements)
    {
        if (elements == null || elements.Count == 0)
            return;

        foreach (var element in elements)
            target.Add(element);
    }

    public static void AddIfNotNullOrEmpty(this HashSet<string> target, string element)
    {
        // Only null and "" are rejected; whitespace-only strings are still added.
        if (string.IsNullOrEmpty(element))
            return;

        target.Add(element);
    }

    public static bool IsNullOrEmpty<T>(this List<T> target)
    {
        return target == null || target.Count == 0;
    }

    public static T GetRandomElementOrDefault<T>(this List<T> target, T defaultValue)
    {
        if (target == null || target.Count == 0)
            return defaultValue;
        // A single element is returned without drawing a random number.
        if (target.Count == 1)
            return target[0];

        // The int overload of Range excludes its maximum, so with Count 4 the index is 0 to 3.
        var index = UnityEngine.Random.Range(0, target.Count);

        return target[index];
    }

    public static bool IsNullOrEmpty<T>(this HashSet<T> target)
    {
        return target == null || target.Count == 0;
    }

    public static bool IsNotNullAndDone(this AsyncOperation target)
    {
        return target != null && target.isDone;
    }

    public static int CountTrue(this List<bool> target)
    {
        var trueCount = 0;

        foreach (var element in target)
        {
            if (element)
                trueCount++;
        }

        return trueCount;
    }

    public static T GetOneOrDefault<T>(this HashSet<T> target, T defaultElement)
    {
        if (IsNullOrEmpty(target))
            return defaultElement;

        // Returns whichever element enumerates first; HashSet gives no ordering guarantee, so this
        // is any element, not a specific one.
        foreach (var element in target)
            return element;

        return defaultElement;
    }

    public static int GetMinOrDefault(this HashSet<int> target, int defaultElement)
    {
        if (IsNullOrEmpty(target))
            return defaultElement;

        // Nullable seed lets the first element become the minimum without a sentinel; {5, -3, 9}
        // yields -3.
        int? minElement = null;

        foreach (var element in target)
        {
            if (minElement == null || element < minElement)
                minElement = element;
        }

        return minElement ?? defaultElement;
    }

    public static int GetMaxOrDefault(this HashSet<int> target, int defaultElement)
    {
        if (IsNullOrEmpty(target))
            return defaultElement;

        int? maxElement = null;

        foreach (var element in target)
        {
            if (maxElement == null || element > maxElement)
                maxElement = element;
        }

        return maxElement ?? defaultElement;
    }

    public static bool IsNullOrEmpty<T1, T2>(this Dictionary<T1, T2> target)
    {
        return target == null || target.Count <= 0;
    }

    public static void Set<T1, T2>(this Dictionary<T1, T2> target, T1 key, T2 value)
    {
        // Same effect as assigning through the indexer: adds a missing key, overwrites an existing
        // one.
        if (!target.ContainsKey(key))
            target.Add(key, value);
        else
            target[key] = value;
    }

    public static void AddCount<T1>(this Dictionary<T1, int> target, T1 key, int amount)
    {
        // A missing key starts at amount; with {a: 2}, AddCount(a, 3) leaves 5.
        if (!target.ContainsKey(key))
            target.Add(key, amount);
        else
            target[key] = target[key] + amount;
    }

    public static string SubstringStart(this string target, int length)
    {
        if (target == null)
            return null;

        // Lengths at or past the end return the whole string; a negative length makes Substring
        // throw.
        if (length >= target.Length)
            return target;

        return target.Substring(0, length);
    }

    public static string ToNumbersOnly(this string target)
    {
        if (target == null)
            return null;

        var numbersArray = "0123456789".ToCharArray();
        var builder = new StringBuilder();

        for (var i = 0; i < target.Length; i++)
        {
            var currentCharacter = target[i];

            // Keeps only the ASCII digits 0-9, so "a1-2b3" becomes "123" and a string with no
            // digits becomes "".
            if (Array.IndexOf(numbersArray, currentCharacter) >= 0)
                builder.Append(currentCharacter);
        }

        return builder.ToString();
    }

    public static string ToTitleCase(this string target)
    {
        if (target == null)
            return null;

        // Case conversion uses the current culture; "hELLO" becomes "Hello" and "" stays "".
        if (target.Length <= 1)
            return target.ToUpper();

        return target.Substring(0, 1).ToUpper() + target.Substring(1).ToLower();
    }

    public static List<int> AllIndexesOf(this string str, string value)
    {
        if (string.IsNullOrEmpty(value))
            throw new ArgumentException("The string to find may not be empty", nameof(value));

        var indexes = new List<int>();

        // Each search resumes past the previous match, so matches never overlap: "aaaa" with "aa"
        // gives [0, 2]. The loop ends only when IndexOf returns -1.
        for (var index = 0;; index += value.Length)
        {
            index = str.IndexOf(value, index);

            if (index == -1)
                return indexes;

            indexes.Add(index);
        }
    }

    public static float Average(this List<float> target)
    {
        // An empty list averages to 0 rather than dividing by zero.
        if (target.Count <= 0)
            return 0f;

        var sum = 0f;

        foreach (var element in target)
            sum += element;

        sum /= target.Count;

        return sum;
    }

    public static void Shuffle<T>(this List<T> target)
    {
        if (target.Count <= 1)
            return;

        var randomProvider = new System.Random();

        // Fisher-Yates: each position i swaps with a random index in 0..i, since NextDouble is
        // below 1 and the cast truncates.
        for (var i = target.Count - 1; i > 0; i--)
        {
            var randomIndex = (int)(randomProvider.NextDouble() * (i + 1));

            var tempElement = target[i];
            target[i] = target[randomIndex];
            target[randomIndex] = tempElement;
        }
    }

    public static T2 GetValueOrDefault<T1, T2>(this Dictionary<T1, T2> target, T1 key, T2 defaultValue)
    {
        // Two lookups, ContainsKey then the indexer; a null key throws.
        if (target.ContainsKey(key))
            return target[key];

        return defaultValue;
    }

    public static Color SetSaturation(this Color target, float saturation)
    {
        // Unity's HSVToRGB returns alpha 1, so the input colour's alpha is not carried into any of
        // these three results.
        Color.RGBToHSV(target, out var h, out _, out var v);

        return Color.HSVToRGB(h, saturation, v);
    }

    public static Color SetHue(this Color target, float hue)
    {
        Color.RGBToHSV(target, out _, out var s, out var v);

        return Color.HSVToRGB(hue, s, v);
    }

    public static Color SetValue(this Color target, float value)
    {
        Color.RGBToHSV(target, out var h, out var s, out _);

        return Color.HSVToRGB(h, s, value);
    }

    public static int EnumCount<T>(this T target) where T : Enum
    {
        // Counts declared names, so two names sharing one value count twice.
        return Enum.GetNames(typeof(T)).Length;
    }

    public static T EnumFirstEntry<T>(this T target) where T : Enum
    {
        // GetValues orders by underlying value, not declaration order; an enum with no members
        // returns target itself.
        foreach (T element in Enum.GetValues(typeof(T)))
            return element;

        return target;
    }

    public static T EnumLastEntry<T>(this T target) where T : Enum
    {
        var element = target;

        foreach (T value in Enum.GetValues(typeof(T)))
            element = value;

        return element;
    }

    public static T EnumNextEntry<T>(this T target) where T : Enum
    {
        var lastElement = EnumLastEntry(target);

        // Wraps around: for members A, B, C, passing C returns A, and A returns B.
        if (target.Equals(lastElement))
            return EnumFirstEntry(target);

        var setNext = false;

        foreach (T value in Enum.GetValues(typeof(T)))
        {
            if (setNext)
                return value;

            if (target.Equals(value))
                setNext = true;
        }

        return target;
    }

    public static T EnumPrevEntry<T>(this T target) where T : Enum
    {
        var firstElement = EnumFirstEntry(target);

        // Wraps around the other way: for A, B, C, passing A returns C, and C returns B.
        if (target.Equals(firstElement))
            return EnumLastEntry(target);

        // Holds the element seen just before the current one, which is returned when target is
        // reached.
        var cachedElement = firstElement;

        foreach (T element in Enum.GetValues(typeof(T)))
        {
            if (target.Equals(element))
                return cachedElement;

            cachedElement = element;
        }

        return target;
    }
}
