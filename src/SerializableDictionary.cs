/*
 * Lets a Dictionary survive Unity serialization by copying it into parallel keys and values arrays
 * before saving, and rebuilding it from them after loading. The arrays are cleared once the
 * dictionary is rebuilt, so between those callbacks dictionary is the only live store.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class SerializableDictionary<K, V> : ISerializationCallbackReceiver {
    [SerializeField]
    private K[] keys;

    [SerializeField]
    private V[] values;

    public Dictionary<K, V> dictionary;

    public static T New<T>() where T : SerializableDictionary<K, V>, new()
    {
        T d = new T();
        d.dictionary = new Dictionary<K, V>();
        return d;
    }

    public void OnAfterDeserialize() {
        int count = keys.Length;
        dictionary = new Dictionary<K, V>(count);

        for (int i = 0; i < count; i++) {
            // Uses the indexer rather than Add, so a repeated key keeps the last value instead of
            // throwing.
            dictionary[keys[i]] = values[i];     
        }

        keys = null;
        values = null;
    }

    public void OnBeforeSerialize() {
        int count = dictionary.Count;
        keys = new K[count];
        values = new V[count];

        int i = 0;
        foreach (var kvp in dictionary) {
            keys[i] = kvp.Key;
            values[i] = kvp.Value;
            ++i;
        }
    }
}

[Serializable]
public class StringIntDictionary : SerializableDictionary<String, int> { }
[Serializable]
public class GameObjectFloatDictionary : SerializableDictionary<GameObject, float> { }
