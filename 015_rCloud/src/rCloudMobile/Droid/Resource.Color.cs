/*
 * Holds color resource IDs; the static constructor asks the Android runtime to refresh ID values
 * before first use.
 */
#pragma warning disable 1591

namespace rCloudMobile.Droid
{
	public partial class Resource
	{
		public partial class Color
		{
			static Color()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			/// <summary>
			/// Private, so the class cannot be instantiated.
			/// </summary>
			private Color()
			{
			}
		}
	}
}
#pragma warning restore 1591
