/*
 * Maps first value to second; adding a point whose first value already exists overwrites it rather
 * than throwing.
 */
using System.Collections.Generic;

namespace ZennoLia
{
	public class TwoPointCollection : Dictionary<double, double>
	{
		public TwoPointCollection()
		{		
		}

		public void Add(TwoPointCollectionPoint incomingPoint)
		{
			this[incomingPoint.First] = incomingPoint.Second;
		}
	}
}
