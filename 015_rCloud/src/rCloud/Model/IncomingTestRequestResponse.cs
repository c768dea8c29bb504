/*
 * Internal readiness flag and message for an incoming test request.
 */
namespace rCloud.Model
{
	internal class IncomingTestRequestResponse
	{
		internal bool IsReadyToTest { get; set; }
		internal string ResponseMessage { get; set; }
	}
}
