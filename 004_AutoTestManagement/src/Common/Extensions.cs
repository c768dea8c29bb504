namespace AutoTestManagement.Common
{
	public static class Extensions
	{
		/// <summary>
		/// Checks to see if the Test Point is incomplete, usually due to the Gauge being disconnected.
		/// </summary>
		internal static bool IsIncompleteOrGaugeDisconnected(this TestReading reading)
		{
			// All three values must equal the 9999 marker; a real reading hitting one alone is not
			// flagged.
			return reading.PrA == 9999 && reading.PrB == 9999 && reading.Flow == 9999;
		}
	}
}
