using System.Collections.Generic;

/// <summary>
/// A dictionary that also keeps its entries in arrival order and is read as a queue.
/// </summary>
public class DictionaryEX<K, V>
{
    private Dictionary<K, V> m_dict = new Dictionary<K, V>();
    private List<K> m_keys = new List<K>();

    public int Count
    {
        get { return m_keys.Count; }
    }

    public bool ContainsKey(K key)
    {
        return m_dict.ContainsKey(key);
    }

    public void Enqueue(K key, V value)
    {
        m_dict.Add(key, value);
        m_keys.Add(key);
    }

    public KeyValuePair<K, V> QueuePeek()
    {
        K key = m_keys[0];
        return new KeyValuePair<K, V>(key, m_dict[key]);
    }

    public KeyValuePair<K, V> Dequeue()
    {
        KeyValuePair<K, V> pair = QueuePeek();
        m_keys.RemoveAt(0);
        m_dict.Remove(pair.Key);
        return pair;
    }
}
