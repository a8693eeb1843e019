/*
 * Lets Unity serialize a dictionary by mirroring it in two parallel lists: before serializing, the
 * pairs are copied out in enumeration order, and after deserializing, the dictionary is rebuilt
 * from them by index.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class SerializableDictionary<TKey, TValue> : ISerializationCallbackReceiver
{
    [SerializeField]
    private List<TKey> m_Keys = new List<TKey>();
    [SerializeField]
    private List<TValue> m_Values = new List<TValue>();

    private Dictionary<TKey, TValue> m_Dictionary = new Dictionary<TKey, TValue>();

    public Dictionary<TKey, TValue> dictionary
    {
        get { return m_Dictionary; }
    }

    public void OnBeforeSerialize()
    {
        m_Keys.Clear();
        m_Values.Clear();

        foreach (KeyValuePair<TKey, TValue> pair in m_Dictionary)
        {
            m_Keys.Add(pair.Key);
            m_Values.Add(pair.Value);
        }
    }

    public void OnAfterDeserialize()
    {
        m_Dictionary.Clear();
        for (int i = 0; i < m_Keys.Count; ++i)
        {
            // Index i pairs m_Keys[i] with m_Values[i]; a repeated key makes Add throw.
            m_Dictionary.Add(m_Keys[i], m_Values[i]);
        }
    }
}
