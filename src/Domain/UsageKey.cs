namespace CYLATRO.Wawi.UsageData.Domain
{
    /// <summary>
    /// Schlüssel einer Nutzung; sein Hashcode ist die Id des Eintrags.
    /// </summary>
    public class UsageKey
    {
        private readonly int _value;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public UsageKey(int value) => _value = value;

        public override int GetHashCode() => _value;

        public override bool Equals(object obj) => obj is UsageKey other && other._value == _value;
    }
}
