/*
 * Category title with a test count and latest timestamp; the title can be given at construction.
 */
using System;
namespace rCloud.Model
{
	public class FanTestCategory
	{
		public int TestCount { get; set; }
		public DateTimeOffset MostRecent { get; set; }
		public string Title { get; set; }

		public FanTestCategory()
		{

		}

		public FanTestCategory(string title)
		{
			this.Title = title;
		}
	}
}
