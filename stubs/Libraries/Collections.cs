// Stand-in for the Rotorz ordered dictionary (Rotorz.Extras.Collections): a dictionary that keeps insertion order, and its editor markers.
using System;

namespace Rotorz.Extras.Collections
{
    [Serializable]
    public class OrderedDictionary<TKey, TValue> : System.Collections.Generic.OrderedDictionary<TKey, TValue>
    {
    }

    // Marks the editor entry of a dictionary class; nothing reads it here.
    public class EditableEntry<T>
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class EditableEntryAttribute : Attribute
    {
        public EditableEntryAttribute(Type entryType)
        {
        }
    }
}
