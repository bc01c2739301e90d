// Stand-in for the Mixpanel analytics SDK (mixpanel): events, super properties and people properties are printed, not sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace mixpanel
{
    // A property value: a string, number or bool, or an object of named values kept in insertion order.
    public class Value
    {
        private readonly object primitive;
        private readonly List<KeyValuePair<string, Value>> properties;

        public Value()
        {
            properties = new List<KeyValuePair<string, Value>>();
        }

        private Value(object primitive)
        {
            this.primitive = primitive;
        }

        /// <summary>
        /// Only string, int, double and bool convert, fewer types than the Mixpanel SDK's Value
        /// takes. A float or long argument still compiles because it widens to double, but other
        /// types do not convert.
        /// </summary>
        public static implicit operator Value(string value) => new Value(value);
        public static implicit operator Value(int value) => new Value(value);
        public static implicit operator Value(double value) => new Value(value);
        public static implicit operator Value(bool value) => new Value(value);

        public Value this[string key]
        {
            get
            {
                int i = IndexOf(key);
                return i < 0 ? null : properties[i].Value;
            }
            set
            {
                int i = IndexOf(key);
                KeyValuePair<string, Value> entry = new KeyValuePair<string, Value>(key, value);
                if (i < 0) properties.Add(entry);
                else properties[i] = entry;
            }
        }

        internal IEnumerable<KeyValuePair<string, Value>> Entries => properties ?? new List<KeyValuePair<string, Value>>();

        internal void Remove(string key)
        {
            int i = IndexOf(key);
            if (i >= 0) properties.RemoveAt(i);
        }

        private int IndexOf(string key)
        {
            if (properties == null) throw new InvalidOperationException("Not an object value: " + this);
            return properties.FindIndex(p => p.Key == key);
        }

        public override string ToString()
        {
            if (properties == null)
            {
                if (primitive is string s) return "\"" + s + "\"";
                if (primitive is bool b) return b ? "true" : "false";
                return Convert.ToString(primitive, CultureInfo.InvariantCulture);
            }
            StringBuilder text = new StringBuilder("{");
            foreach (KeyValuePair<string, Value> p in properties)
            {
                if (text.Length > 1) text.Append(", ");
                text.Append(p.Key).Append('=').Append(p.Value == null ? "null" : p.Value.ToString());
            }
            return text.Append('}').ToString();
        }
    }

    public static class Mixpanel
    {
        // Super properties: sent with every later event.
        private static readonly Value superProperties = new Value();

        public static readonly People people = new People();

        public static void Track(string eventName)
        {
            Track(eventName, new Value());
        }

        public static void Track(string eventName, Value properties)
        {
            Value sent = new Value();
            foreach (KeyValuePair<string, Value> p in properties.Entries) sent[p.Key] = p.Value;
            foreach (KeyValuePair<string, Value> p in superProperties.Entries)
            {
                if (sent[p.Key] == null) sent[p.Key] = p.Value;
            }
            Console.WriteLine("[Mixpanel] Track \"" + eventName + "\" " + sent);
        }

        public static void Register(string key, Value value)
        {
            superProperties[key] = value;
            Console.WriteLine("[Mixpanel] Register " + key + "=" + value);
        }

        public static void Unregister(string key)
        {
            superProperties.Remove(key);
            Console.WriteLine("[Mixpanel] Unregister " + key);
        }

        // Properties of the user's profile.
        public class People
        {
            internal People()
            {
            }

            public void Set(string key, Value value)
            {
                Value properties = new Value();
                properties[key] = value;
                Set(properties);
            }

            public void Set(Value properties)
            {
                Console.WriteLine("[Mixpanel] people.Set " + properties);
            }
        }
    }
}
