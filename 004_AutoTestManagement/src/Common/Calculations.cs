/*
 * Converts two channel pressures into a flow value from the selected device and range
 * coefficients, returning 0 for a null device or range, readings below the range thresholds, or a
 * NaN result. The device name picks how the flow pressure is derived, and the range picks a
 * power-law or cubic polynomial formula.
 */
using DM32SDKBase;
using System;
using static AutoTestManagement.Common.Extensions;
using Range = DM32SDKBase.Range;

namespace AutoTestManagement.Common
{
	public static class Calculations
	{
		#region Methods
		
		public static double CalculateDM32CFM(int dm32FirmwareInt, double prA, double prB, Device device, Range range, double holeAreaSQIN = 0)
		{
			if(device is null || range is null)
			{
				return 0;
			}

			if(dm32FirmwareInt >= 202050)
			{
				//Change device/range for negative flow condition
				if(device.Name == "340" && range.Name == "Open" && prA < 0)
				{
					// Swapping the range here means the replacement's K2, MF and coefficients
					// drive every later step.
					range = device.FindRange(12);
				}
				else if(device.Name == "450" && range.Name == "74" && prA < 0)
				{
					range = device.FindRange(11);
				}
			}

			double flow;
			double cfp;

			if (device.Name == "200" || device.Name == "240" || device.Name == "3000SR" || device.Name == "300" || device.Name == "340" || device.Name == "350" || device.Name == "360" || device.Name == "450")
			{
				cfp = prB;
			}
			else if (device.Name == "4000")
			{
				if (prA < 0)
				{
					cfp = Math.Abs(prB) - Math.Abs(prA);
				}
				else
				{
					cfp = prB;
				}
			}
			else if (device.Name == "5000" || device.Name == "6000")
			{
				if (prA > 0)
				{
					cfp = Math.Abs(prB) - prA;
				}
				else
				{
					cfp = prB;
				}
			}
			else
			{
				if (prA < 0)
				{
					cfp = prB;
				}
				else
				{
					cfp = Math.Abs(prB) - Math.Abs(prA);
				}
			}

			// From here prA is a magnitude, so -30 and 30 give the same threshold and formula
			// result.
			prA = Math.Abs(prA);

			if (cfp < range.K2 * Math.Abs(prA) || cfp < range.MF)
			{
				return 0;
			}

			if (device.Name == "Hole Flow" && holeAreaSQIN > 0)
			{
				flow = holeAreaSQIN * Math.Sqrt(prB) * 1.0755;
			}
			else if (range.IsPolynomial)
			{
				flow = CalculateCFMPolynomial(prA, cfp, range);
			}
			else
			{
				flow = Math.Pow(cfp - prA * range.K1, range.N) * (range.K + range.K3 * cfp) * range.K4;
			}

			// A negative base under a fractional N, or a negative prB under Math.Sqrt, gives NaN,
			// reported as zero flow.
			if (double.IsNaN(flow))
			{
				flow = 0;
			}

			return flow;
		}

		private static double CalculateCFMPolynomial(double prA, double CFP, Range range)
		{
			return Math.Pow(CFP, 3) * range.A + Math.Pow(CFP, 2) * range.B + CFP * range.C + range.D + (range.G - Math.Abs(prA)) * range.F;
		}
		#endregion Methods
	}
}
