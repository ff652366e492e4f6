using System.Collections.Generic;

namespace ExpertFaceLib.Core
{
    /// <summary>A dictionary safe to use from several threads at once.</summary>
    public class DictionaryUnit<K, V>
    {
        private readonly Dictionary<K, V> dict = new Dictionary<K, V>();

        public int GetDictCount()
        {
            lock (dict) return dict.Count;
        }

        /// <summary>A copy of all elements.</summary>
        public IDictionary<K, V> GetAllElement()
        {
            lock (dict) return new Dictionary<K, V>(dict);
        }

        public bool ContainsKey(K key)
        {
            lock (dict) return dict.ContainsKey(key);
        }

        /// <summary>The element of the key, or default (null) when there is none.</summary>
        public V GetElementByKey(K key)
        {
            lock (dict) return dict.TryGetValue(key, out V value) ? value : default(V);
        }

        public void AddDictionaryElement(K key, V value)
        {
            lock (dict) dict[key] = value;
        }

        /// <summary>Sets the element of a key that is present; a missing key stays missing.</summary>
        public void UpdateDictionaryElement(K key, V value)
        {
            lock (dict) if (dict.ContainsKey(key)) dict[key] = value;
        }

        public void ClearAllElement()
        {
            lock (dict) dict.Clear();
        }

        /// <summary>Removes the elements whose keys are not in keep.</summary>
        public void RefreshElements(List<K> keep)
        {
            lock (dict)
            {
                foreach (K key in new List<K>(dict.Keys))
                    if (!keep.Contains(key)) dict.Remove(key);
            }
        }
    }
}
