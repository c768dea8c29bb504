#pragma warning disable 1591, 420

namespace rCloudMobile.Droid {
	
	
	/// <summary>
	///  Repräsentiert eine zusammenführbare Sammlung von Anwendungsressourcen, die zur Entwicklungszeit kompiliert werden
	/// </summary>
	public partial class Resource {
		
		public partial class String {
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
