using System;
using System.Globalization;

namespace TeldaTix
{
    /// <summary>
    /// A range of numbers, from Start to End with both ends included, that a KPI image stands for.
    /// Two ranges with the same start and end are equal, so a new instance finds an existing
    /// entry of a KpiImageMap.
    /// </summary>
    public struct KpiRange : IEquatable<KpiRange>
    {
        private decimal _start;
        private decimal _end;

        /// <summary>
        /// Creates a range.
        /// </summary>
        /// <param name="start">Start of the range.</param>
        /// <param name="end">End of the range.</param>
        public KpiRange(decimal start, decimal end)
        {
            this._start = start;
            this._end = end;
        }

        /// <summary>
        /// Gets the start of the range.
        /// </summary>
        public decimal Start
        {
            get { return this._start; }
        }

        /// <summary>
        /// Gets the end of the range.
        /// </summary>
        public decimal End
        {
            get { return this._end; }
        }

        /// <summary>
        /// Tells whether the number lies in the range, both ends included. A range given with its
        /// end below its start covers the same numbers as the reversed range.
        /// </summary>
        /// <param name="number">The number to test.</param>
        public bool Contains(decimal number)
        {
            decimal low = Math.Min(this._start, this._end);
            decimal high = Math.Max(this._start, this._end);
            return number >= low && number <= high;
        }

        /// <summary>
        /// Two ranges are equal when their starts and their ends are equal.
        /// </summary>
        public bool Equals(KpiRange other)
        {
            return this._start == other._start && this._end == other._end;
        }

        /// <summary>
        /// Two ranges are equal when their starts and their ends are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is KpiRange && this.Equals((KpiRange)obj);
        }

        /// <summary>
        /// Hash code from the start and the end.
        /// </summary>
        public override int GetHashCode()
        {
            return (this._start.GetHashCode() * 397) ^ this._end.GetHashCode();
        }

        /// <summary>
        /// Compares two ranges by start and end.
        /// </summary>
        public static bool operator ==(KpiRange left, KpiRange right)
        {
            return left.Equals(right);
        }

        /// <summary>
        /// Compares two ranges by start and end.
        /// </summary>
        public static bool operator !=(KpiRange left, KpiRange right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// Returns the range as "start - end".
        /// </summary>
        public override string ToString()
        {
            return this._start.ToString(CultureInfo.InvariantCulture) + " - " + this._end.ToString(CultureInfo.InvariantCulture);
        }
    }
}
