/*
 * Holds a minimum and maximum of any type; DoubleRange adds a flag for each end that makes that
 * bound exclusive.
 */
using System;

namespace rCloud.Model
{

    public class RangeMinMax<T>
    {
        public T Minimum;
        public T Maximum;

        public RangeMinMax(T min, T max)
        {
            Minimum = min;
            Maximum = max;
        }
    }

    public class DoubleRange : RangeMinMax<Double>
    {
        public bool ExcludeMinimum { get; private set; }
        public bool ExcludeMaximum { get; private set; }

        public DoubleRange(Double min, Double max, bool excludeMin = false, bool excludeMax = false) : base(min, max)
        {
            ExcludeMinimum = excludeMin;
            ExcludeMaximum = excludeMax;
        }

        /// <summary>
        /// Example: new DoubleRange(0, 1, excludeMin: true) rejects 0 but accepts 1; a NaN value
        /// fails both comparisons and is never within range.
        /// </summary>
        public bool IsWithinRange(Double value)
        {
            Boolean hasAllowedMin = ExcludeMinimum ? (value > Minimum) : (value >= Minimum);
            Boolean hasAllowedMax = ExcludeMaximum ? (value < Maximum) : (value <= Maximum);
            return hasAllowedMin && hasAllowedMax;
        }
    }
}
