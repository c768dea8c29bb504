/*
 * An immutable pair of doubles: the constructor fixes both values, and they are exposed only
 * through the read-only First and Second.
 */
using System;

namespace ZennoLia
{
    public class TwoPointCollectionPoint
    {
        private Double _pointOne;
        public Double First { get{ return _pointOne; } }

        private Double _pointTwo;
        public Double Second { get{ return _pointTwo; } }

        public TwoPointCollectionPoint(double theOne, double theTwo)
        {
            _pointOne = theOne;
            _pointTwo = theTwo;
        }
    }
}
