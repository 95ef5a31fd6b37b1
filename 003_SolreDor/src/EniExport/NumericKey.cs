using System.Collections.Generic;

namespace EniExport
{
    /// <summary>
    /// Grouping key around one value: two keys are equal when their values are equal, so
    /// GroupBy puts items with the same value into one group. akj() gives the value back.
    /// </summary>
    internal class NumericKey<T1>
    {
        private readonly T1 value;

        public NumericKey(T1 value)
        {
            this.value = value;
        }

        public T1 akj()
        {
            return this.value;
        }

        public override bool Equals(object obj)
        {
            NumericKey<T1> other = obj as NumericKey<T1>;
            return other != null && EqualityComparer<T1>.Default.Equals(this.value, other.value);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<T1>.Default.GetHashCode(this.value);
        }
    }
}
