// Stand-in for NValidate's typed checks: each check throws an ArgumentException naming the value
// when it fails and returns the check for the next one otherwise.
using System;
using System.Collections.Generic;

namespace NValidate.Framework
{
    public class Demand<T>
    {
        private readonly T m_value;
        private readonly string m_name;

        internal Demand(T value, string name)
        {
            m_value = value;
            m_name = name;
        }

        private Demand<T> Check(bool ok, string what)
        {
            if (!ok)
                throw new ArgumentException(m_name + " " + what + " (value: " + (m_value == null ? "null" : m_value.ToString()) + ")", m_name);
            return this;
        }

        private int Compare(T other)
        {
            return Comparer<T>.Default.Compare(m_value, other);
        }

        public Demand<T> IsTrue() { return Check(Equals(m_value, true), "must be true"); }
        public Demand<T> IsFalse() { return Check(Equals(m_value, false), "must be false"); }
        public Demand<T> IsNotNull() { return Check(m_value != null, "must not be null"); }
        public Demand<T> IsNotNullOrEmpty() { return Check(m_value is System.Collections.ICollection ? ((System.Collections.ICollection)m_value).Count > 0 : !string.IsNullOrEmpty(m_value as string), "must not be null or empty"); }
        public Demand<T> IsEqualTo(T other) { return Check(EqualityComparer<T>.Default.Equals(m_value, other), "must equal " + other); }
        public Demand<T> IsNotEqualTo(T other) { return Check(!EqualityComparer<T>.Default.Equals(m_value, other), "must not equal " + other); }
        public Demand<T> IsGreaterThan(T other) { return Check(Compare(other) > 0, "must be greater than " + other); }
        public Demand<T> IsGreaterThanOrEqualTo(T other) { return Check(Compare(other) >= 0, "must be at least " + other); }
        public Demand<T> IsLessThan(T other) { return Check(Compare(other) < 0, "must be less than " + other); }
        public Demand<T> IsLessThanOrEqualTo(T other) { return Check(Compare(other) <= 0, "must be at most " + other); }
        public Demand<T> Contains(string part) { return Check(m_value is string && ((string)(object)m_value).Contains(part), "must contain " + part); }
        public Demand<T> IsPositive() { return Check(Compare(default(T)) > 0, "must be positive"); }
        public Demand<T> IsOneOf(params T[] values) { return Check(Array.IndexOf(values, m_value) >= 0, "must be one of the allowed values"); }
        public Demand<T> IsValid() { return Check(m_value != null && (!typeof(T).IsEnum || Enum.IsDefined(typeof(T), m_value)), "must be a defined value"); }
        public Demand<T> IsInRange(T min, T max) { return Check(Compare(min) >= 0 && Compare(max) <= 0, "must be between " + min + " and " + max); }
    }
}
