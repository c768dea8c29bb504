/*
 * Wraps a list of fan test location categories; both constructors create a list, so it starts
 * non-null, and the enumerable one copies its input.
 */
using System.Collections.Generic;

namespace rCloud.Model
{
	public class FanTestLocationCategoryContainer
	{
		public List<FanTestLocationCategory> FanTestLocationCategories { get; set; }

		public FanTestLocationCategoryContainer(IEnumerable<FanTestLocationCategory> categories) {
			this.FanTestLocationCategories = new List<FanTestLocationCategory>(categories);
		}

        public FanTestLocationCategoryContainer()
        {
			this.FanTestLocationCategories = new List<FanTestLocationCategory>();
        }
    }
}
