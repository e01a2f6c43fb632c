/*
 * The dictionary wrapper copies Keys and Values into two lists in the same enumeration order, so
 * index i of each list is one entry. ToDictionary rebuilds a new dictionary from those pairs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// JsonUtility 不能直接序列化 List 与 Dictionary，用以下类包装

[Serializable]
public class Serialization<T>
{
    [SerializeField]
    List<T> target;

    public Serialization(List<T> target)
    {
        this.target = target;
    }

    public List<T> ToList()
    {
        return target;
    }
}

[Serializable]
public class Serialization<TKey, TValue>
{
    [SerializeField]
    List<TKey> keys;
    [SerializeField]
    List<TValue> values;

    public Serialization(Dictionary<TKey, TValue> target)
    {
        keys = new List<TKey>(target.Keys);
        values = new List<TValue>(target.Values);
    }

    public Dictionary<TKey, TValue> ToDictionary()
    {
        Dictionary<TKey, TValue> target = new Dictionary<TKey, TValue>();
        // A null keys list gives an empty dictionary.
        for (int i = 0; keys != null && i < keys.Count; ++i)
        {
            target[keys[i]] = values[i];
        }
        return target;
    }
}
