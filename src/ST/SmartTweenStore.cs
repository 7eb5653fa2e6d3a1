/*
 * Remembers one value per Unity object, keyed by instance ID. On first use Get computes the
 * current value, stores it and returns it, and later calls return the stored value; Save
 * overwrites the entry. No entry is ever removed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ST.Utils{
    public class SmartTweenStore<T>
    {
        private readonly Dictionary<int, T> values = new Dictionary<int, T>();

        public T Get(Object target, System.Func<T> current)
        {
            T value;
            int id = target.GetInstanceID();
            if (!values.TryGetValue(id, out value))
            {
                // The delegate is called only when no value is stored yet, so later changes to the
                // object are not seen until Save is called.
                value = current();
                values[id] = value;
            }
            return value;
        }

        public void Save(Object target, T value)
        {
            values[target.GetInstanceID()] = value;
        }
    }
}
