using System;

namespace CYLATRO.Wawi.UsageData.Domain
{
    /// <summary>
    /// Zusätzlicher Parameter einer Nutzung
    /// </summary>
    public class UsageParameter : IEquatable<UsageParameter>
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public UsageParameter(string key, object value)
        {
            Key = key;
            Value = value;
        }

        /// <summary>
        /// Name des Parameters im Inhalt
        /// </summary>
        public string Key { get; }

        /// <summary>
        /// Wert des Parameters
        /// </summary>
        public object Value { get; }

        public bool Equals(UsageParameter other) => other != null && Key == other.Key && Equals(Value, other.Value);

        public override bool Equals(object obj) => Equals(obj as UsageParameter);

        public override int GetHashCode() => HashCode.Combine(Key, Value);
    }
}
