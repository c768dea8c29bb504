#pragma warning disable 1591

namespace rCloudMobile.Droid {
	
	
	/// <summary>
	///  Wrapper nesting class for the resource IDs and layouts 
	/// </summary>
	public partial class Resource {
		
		public partial class Style
		{
			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Style()
			{
			}
		}
	}
}
#pragma warning restore 1591
