using System;
using System.Linq;
using System.Collections.Generic;

using System.Globalization;

namespace CommonCalcApp
{
	public class Conversion
	{
		// default Provider for number conversions from input, 
		// allows resetting via properties of this class to set it to something else
		static IFormatProvider _theNumbersConversionProvider = null;
		public static IFormatProvider NeutralNumbersConversionProvider = NumberFormatInfo.InvariantInfo;


		#region public methods

		/// <summary>
		/// Performs the conversion of a "per" value (numerator units per denominator units) and returns the converted double value
		/// </summary>
		/// <param name="NullableInputValue">Double value to be converted</param>
		/// <param name="InputUnitsNumerator">Numerator unit to convert FROM</param>
		/// <param name="TargetUnitsNumerator">Numerator unit to convert INTO</param>
		/// <param name="InputUnitsDenominator">Denominator unit to convert FROM</param>
		/// <param name="TargetUnitsDenominator">Denominator unit to convert INTO</param>
		/// <returns></returns>
		public static double UnitConvertPer(
			double? NullableInputValue,
			Units InputUnitsNumerator, 
			Units TargetUnitsNumerator,
			Units InputUnitsDenominator,
			Units TargetUnitsDenominator)
		{
			return Conversion.UnitConvert(UnitConvert(NullableInputValue, InputUnitsNumerator, TargetUnitsNumerator), TargetUnitsDenominator, InputUnitsDenominator);
		}

		public static double UnitConvert(string StringInputValue, Units InputUnits, Units TargetUnits, bool UserInput = false)
		{
			return UnitConvert(ToNullableDouble(StringInputValue, 0.0, UserInput), InputUnits, TargetUnits);
		}
		
		public static double UnitConvert(double? NullableInputValue, Units InputUnits, Units TargetUnits)
		{
			double InputValue = 0.0;
			if (NullableInputValue.HasValue)
				InputValue = NullableInputValue.Value;

			if (InputUnits == TargetUnits)
				return InputValue;

			double factor = 0;			double converted = 0;
			bool noConversionPossible = false;
			if (InputUnits == Units.Celsius || TargetUnits == Units.Celsius || InputUnits == Units.Farenheit || TargetUnits == Units.Farenheit || InputUnits == Units.Kelvin || TargetUnits == Units.Kelvin)
			{
				try { converted = returnConvertedTemperature(InputValue, InputUnits, TargetUnits); }
				catch (Exception ex) { if (ex.Message.StartsWith("Error")) noConversionPossible = true; }
			}
			else 
			{
				try { factor = returnBaseConversionFactor(InputUnits, TargetUnits); }
				catch (Exception ex) { if (ex.Message.StartsWith("Error")) noConversionPossible = true; }
			}
			
			if (noConversionPossible)
				throw new Exception("Error Convert(): cannot convert from " + InputUnits.ToString() + " to " + TargetUnits.ToString());
			if (converted == 0.0) // no temperature conversion result, apply the factor
				converted = InputValue * factor;

			return converted;
		}

		/// <summary>
		/// This is a special case, since temperature needs complex calculation rather than a factor table based conversion
		/// </summary>
		/// <param name="InputValue"></param>
		/// <param name="input"></param>
		/// <param name="TargetUnits"></param>
		/// <returns></returns>
		static double returnConvertedTemperature(double InputValue, Units input, Units TargetUnits)
		{
			if (input == TargetUnits)
				return 1;
	
			double returnValue = 0;
			bool conversionNotPossible = false;
			switch (input)
			{
				case Units.Celsius :
					switch (TargetUnits)
					{
						case Units.Farenheit : returnValue = InputValue * 9 / 5 + 32; break;
						case Units.Celsius : returnValue = InputValue; break;
						case Units.Kelvin : returnValue = InputValue + 273.15; break;
						default : conversionNotPossible = true; break;
					}
				break;

				case Units.Farenheit :
					switch (TargetUnits)
					{
						case Units.Celsius : returnValue = (InputValue - 32) * 5 / 9; break;
						case Units.Farenheit : returnValue = InputValue; break;
						case Units.Kelvin : returnValue = ((InputValue - 32) * 5 / 9) + 273.15; break;
						default : conversionNotPossible = true; break;
					}
				break;

				case Units.Kelvin :
					switch (TargetUnits)
					{
						case Units.Celsius : returnValue = InputValue - 273.15; break;
						case Units.Farenheit : returnValue = ((InputValue - 273.15) * 9 / 5) + 32; break;
						case Units.Kelvin : returnValue = InputValue; break;
						default : conversionNotPossible = true; break;
					}
				break;
			}
			
			if (conversionNotPossible)
				throw new Exception("Error Convert(): cannot convert from " + input.ToString() + " to " + TargetUnits.ToString());

			return returnValue;
		}
		
		static double returnBaseConversionFactor(Units input, Units TargetUnits)
		{
			if (input == TargetUnits)
				return 1;
	
			double returnValue = 0;
			bool conversionNotPossible = false;
			
			try
			{

				switch (input)
				{
					case Units.LitersPerSecond :

						switch (TargetUnits)
						{
							case Units.CubicMetersPerSecond : returnValue = 0.001; break;
							case Units.CubicMetersPerMinute : returnValue = 0.05999; break;
							case Units.CubicMetersPerHour : returnValue = 3.6; break;
							case Units.CFM : returnValue = 2.11888; break;
							case Units.LitersPerSecond : returnValue = 1; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.CubicMetersPerSecond : 

						switch (TargetUnits)
						{
							case Units.CubicMetersPerMinute : returnValue = 60; break;
							case Units.CubicMetersPerHour : returnValue = 3600; break;
							case Units.CFM : returnValue = 2118.8799728; break;
							case Units.CubicMetersPerSecond : returnValue = 1; break;
							case Units.LitersPerSecond : returnValue = 1000; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.CubicMetersPerMinute :

						switch (TargetUnits)
						{
							case Units.CubicMetersPerHour : returnValue = 60; break;
							case Units.CFM : returnValue = 35.314666213 ; break;
							case Units.CubicMetersPerSecond : returnValue = 0.016666666666666666 ; break;
							case Units.CubicMetersPerMinute : returnValue = 1 ; break;
							case Units.LitersPerSecond : returnValue = 16.666666666666668 ; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.CubicMetersPerHour :

						switch (TargetUnits)
						{
							case Units.CubicMetersPerSecond : returnValue = 0.0002777777777777778 ; break;
							case Units.CubicMetersPerMinute : returnValue = 0.016666666666666666 ; break;
							case Units.CFM : returnValue = 0.58857777866 ; break;
							case Units.CubicMetersPerHour : returnValue = 1 ; break;
							case Units.LitersPerSecond : returnValue = 0.2777777777777778 ; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.CFM :

						switch (TargetUnits)
						{
							case Units.CubicMetersPerSecond : returnValue = 0.00047194745 ; break;
							case Units.CubicMetersPerMinute : returnValue = 0.028316846999 ; break;
							case Units.CubicMetersPerHour : returnValue = 1.69901082 ; break;
							case Units.CFM : returnValue = 1 ; break;
							case Units.LitersPerSecond : returnValue = 0.47194745 ; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.CFMPer1000SqFt :

						switch (TargetUnits)
						{
							case Units.CubicMetersPerHourPerSqM : returnValue = 0.018288000235110527 ; break;
							case Units.CubicMetersPerSecondPerSqM : returnValue = 5.0800000653084794E-06 ; break;
							case Units.LitersPerSecondPerSqM : returnValue = 0.005080000065308479 ; break;
							case Units.CFMPerSqFt : returnValue = 0.001 ; break;
							case Units.CFMPer100SqFt : returnValue = 0.1 ; break;
							case Units.CFMPer1000SqFt : returnValue = 1 ; break;
							case Units.CFMPerSqIn : returnValue = 6.944444444444445E-06 ; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.CFMPer100SqFt :

						switch (TargetUnits)
						{
							case Units.CubicMetersPerHourPerSqM : returnValue = 0.18288000235110527 ; break;
							case Units.CubicMetersPerSecondPerSqM : returnValue = 0.000050800000653084806 ; break;
							case Units.LitersPerSecondPerSqM : returnValue = 0.0508000006530848 ; break;
							case Units.CFMPerSqFt : returnValue = 0.01 ; break;
							case Units.CFMPer100SqFt : returnValue = 1 ; break;
							case Units.CFMPer1000SqFt : returnValue = 10 ; break;
							case Units.CFMPerSqIn : returnValue = 6.944444444444444E-05 ; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.CFMPerSqFt :

						switch (TargetUnits)
						{
							case Units.CubicMetersPerHourPerSqM : returnValue = 18.288000235110527 ; break;
							case Units.CubicMetersPerSecondPerSqM : returnValue = 0.005080000065308479 ; break;
							case Units.LitersPerSecondPerSqM : returnValue = 5.08000006530848 ; break;
							case Units.CFMPerSqFt : returnValue = 1 ; break;
							case Units.CFMPer100SqFt : returnValue = 100 ; break;
							case Units.CFMPer1000SqFt : returnValue = 1000 ; break;
							case Units.CFMPerSqIn : returnValue = 0.006944444444444444 ; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.CFMPerSqIn :

						switch (TargetUnits)
						{
							case Units.CubicMetersPerHourPerSqM : returnValue = 2633.472033855916 ; break;
							case Units.CubicMetersPerSecondPerSqM : returnValue = 0.7315200094044211 ; break;
							case Units.LitersPerSecondPerSqM : returnValue = 731.5200094044211 ; break;
							case Units.CFMPerSqFt : returnValue = 144 ; break;
							case Units.CFMPer100SqFt : returnValue = 14400 ; break;
							case Units.CFMPer1000SqFt : returnValue = 144000 ; break;
							case Units.CFMPerSqIn : returnValue = 1 ; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.CubicMetersPerSecondPerSqM :

						switch (TargetUnits)
						{
							case Units.CubicMetersPerHourPerSqM : returnValue = 3600 ; break;
							case Units.CubicMetersPerSecondPerSqM : returnValue = 1 ; break;
							case Units.LitersPerSecondPerSqM : returnValue = 1000 ; break;
							case Units.CFMPerSqFt : returnValue = 196.8503911700788 ; break;
							case Units.CFMPerSqIn : returnValue = 1.3670166055555555 ; break;
							case Units.CFMPer100SqFt : returnValue = 19685.039117007876 ; break;
							case Units.CFMPer1000SqFt : returnValue = 196850.3911700788 ; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.CubicMetersPerHourPerSqM :

						switch (TargetUnits)
						{
							case Units.CubicMetersPerHourPerSqM : returnValue = 1 ; break;
							case Units.CubicMetersPerSecondPerSqM : returnValue = 0.0002777777777777778 ; break;
							case Units.LitersPerSecondPerSqM : returnValue = 0.2777777777777778 ; break;
							case Units.CFMPerSqFt : returnValue = 0.054680664213910775 ; break;
							case Units.CFMPerSqIn : returnValue = 0.000379726834818825 ; break;
							case Units.CFMPer100SqFt : returnValue = 5.468066421391077 ; break;
							case Units.CFMPer1000SqFt : returnValue = 54.680664213910774 ; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.LitersPerSecondPerSqM :

						switch (TargetUnits)
						{
							case Units.CubicMetersPerHourPerSqM : returnValue = 3.6 ; break;
							case Units.CubicMetersPerSecondPerSqM : returnValue = 0.001 ; break;
							case Units.LitersPerSecondPerSqM : returnValue = 1 ; break;
							case Units.CFMPerSqFt : returnValue = 0.1968503911700788 ; break;
							case Units.CFMPerSqIn : returnValue = 0.0013670166053477695 ; break;
							case Units.CFMPer100SqFt : returnValue = 19.68503911700788 ; break;
							case Units.CFMPer1000SqFt : returnValue = 196.8503911700788 ; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.SquareInches :

						switch (TargetUnits)
						{
							case Units.SquareMeters : returnValue = 0.0006452 ; break;
							case Units.SquareCentimeters : returnValue = 6.452 ; break;
							case Units.SquareMillimeters : returnValue = 645.2 ; break;
							case Units.SquareFeet : returnValue = 0.006944 ; break;
							case Units.SquareInches : returnValue = 1 ; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.SquareFeet :

						switch (TargetUnits)
						{
							case Units.SquareInches : returnValue = 144 ; break;
							case Units.SquareMeters : returnValue = 0.0929030401442212 ; break;
							case Units.SquareCentimeters : returnValue = 929 ; break;
							case Units.SquareMillimeters : returnValue = 92900 ; break;
							case Units.SquareFeet : returnValue = 1 ; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.SquareMeters :

						switch (TargetUnits)
						{
							case Units.SquareInches : returnValue = 1550 ; break;
							case Units.SquareCentimeters : returnValue = 10000 ; break;
							case Units.SquareMillimeters : returnValue = 1000000 ; break;
							case Units.SquareFeet : returnValue = 10.7639104 ; break;
							case Units.SquareMeters : returnValue = 1 ; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.SquareCentimeters :

						switch (TargetUnits)
						{
							case Units.SquareInches : returnValue = 0.155 ; break;
							case Units.SquareMeters : returnValue = 0.0001 ; break;
							case Units.SquareFeet : returnValue = 0.001076 ; break;
							case Units.SquareCentimeters : returnValue = 1 ; break;
							case Units.SquareMillimeters : returnValue = 100 ; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.SquareMillimeters :

						switch (TargetUnits)
						{
							case Units.SquareInches : returnValue = 0.00155 ; break;
							case Units.SquareMeters : returnValue = 0.000001 ; break;
							case Units.SquareFeet : returnValue = 0.00001076 ; break;
							case Units.SquareCentimeters : returnValue = 0.01 ; break;
							case Units.SquareMillimeters : returnValue = 1 ; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.CubicFeet :

						switch (TargetUnits)
						{
							case Units.CubicMeters : returnValue = 0.0283168 ; break;
							case Units.Liters : returnValue = 28.3168 ; break;
							case Units.CubicFeet : returnValue = 1 ; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.CubicMeters :

						switch (TargetUnits)
						{
							case Units.CubicFeet : returnValue = 35.31472482766414 ; break;
							case Units.CubicMeters : returnValue = 1 ; break;
							case Units.Liters : returnValue = 1000 ; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.Liters :

						switch (TargetUnits)
						{
							case Units.CubicMeters : returnValue = 0.001 ; break;
							case Units.CubicFeet : returnValue = 0.035314724827664144 ; break;
							case Units.Liters : returnValue = 1 ; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.Feet :

						switch (TargetUnits)
						{
							case Units.Feet : returnValue = 1 ; break;
							case Units.Inches : returnValue = 12 ; break;
							case Units.Meters : returnValue = 0.304799999536704 ; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.Inches :

						switch (TargetUnits)
						{
							case Units.Feet : returnValue = 0.08333333333333333 ; break;
							case Units.Inches : returnValue = 1 ; break;
							case Units.Meters : returnValue = 0.0253999999613920 ; break;
							default : conversionNotPossible = true; break;
						}
					break;

					case Units.Meters :

						switch (TargetUnits)
						{
							case Units.Feet : returnValue = 3.2808399 ; break;
							case Units.Inches : returnValue = 39.3700788 ; break;
							case Units.Meters : returnValue = 1 ; break;
							default : conversionNotPossible = true; break;
						}
					break;


					case Units.Knots :

						switch (TargetUnits)
						{
							case Units.MetersPerSecond : returnValue = 0.5144 ; break;
							case Units.KilometersPerHour : returnValue = 1.852 ; break;
							case Units.MilesPerHour : returnValue = 1.151 ; break;
							case Units.FeetPerSecond : returnValue = 1.688 ; break;
							case Units.Knots : returnValue = 1 ; break;
							default : conversionNotPossible = true; break;
						}
					break;

					case Units.MetersPerSecond :

						switch (TargetUnits)
						{
							case Units.Knots : returnValue = 1.944 ; break;
							case Units.KilometersPerHour : returnValue = 3.6 ; break;
							case Units.MilesPerHour : returnValue = 2.237 ; break;
							case Units.FeetPerSecond : returnValue = 3.281 ; break;
							case Units.MetersPerSecond : returnValue = 1 ; break;
							default : conversionNotPossible = true; break;
						}
					break;

					case Units.KilometersPerHour :

						switch (TargetUnits)
						{
							case Units.Knots : returnValue = 0.54 ; break;
							case Units.MetersPerSecond : returnValue = 0.2778 ; break;
							case Units.MilesPerHour : returnValue = 0.6214 ; break;
							case Units.FeetPerSecond : returnValue = 0.9113 ; break;
							case Units.KilometersPerHour : returnValue = 1 ; break;
							default : conversionNotPossible = true; break;
						}
					break;

					case Units.MilesPerHour :

						switch (TargetUnits)
						{
							case Units.Knots : returnValue = 0.869 ; break;
							case Units.MetersPerSecond : returnValue = 0.447 ; break;
							case Units.KilometersPerHour : returnValue = 1.609 ; break;
							case Units.FeetPerSecond : returnValue = 1.467 ; break;
							case Units.MilesPerHour : returnValue = 1; break;
							default : conversionNotPossible = true; break;
						}
					break;

					case Units.FeetPerSecond :

						switch (TargetUnits)
						{
							case Units.Knots : returnValue = 0.5925 ; break;
							case Units.MetersPerSecond : returnValue = 0.3048 ; break;
							case Units.KilometersPerHour : returnValue = 1.097 ; break;
							case Units.MilesPerHour : returnValue = 0.6818 ; break;
							case Units.FeetPerSecond : returnValue = 1; break;
							default : conversionNotPossible = true; break;
						}
					break;
					

					case Units.InchesOfWater :

						switch (TargetUnits)
						{
							case Units.Pascals : returnValue = 249.1 ; break;
							case Units.PoundsPerSquareFoot : returnValue = 5.202 ; break;
							case Units.PoundsPerSquareInch : returnValue = 0.036127167630057806 ; break;
							case Units.KiloPascals : returnValue = 0.24906600249066005 ; break;
							case Units.InchesOfMercury : returnValue = 0.07352941176470588 ; break;
							case Units.Millibars : returnValue = 2.491 ; break;
							case Units.InchesOfWater : returnValue = 1 ; break;
							default : conversionNotPossible = true; break;
						}
					break;

					case Units.Pascals :

						switch (TargetUnits)
						{
							case Units.InchesOfWater : returnValue = 0.004014452027298274 ; break;
							case Units.PoundsPerSquareFoot : returnValue = 0.020885547201336674 ; break;
							case Units.PoundsPerSquareInch : returnValue = 0.000145032632342277 ; break;
							case Units.KiloPascals : returnValue = 0.001 ; break;
							case Units.InchesOfMercury : returnValue = 0.00029533372711163615 ; break;
							case Units.Millibars : returnValue = 0.01 ; break;
							case Units.Pascals : returnValue = 1 ; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.PoundsPerSquareFoot :

						switch (TargetUnits)
						{
							case Units.Pascals : returnValue = 47.88 ; break;
							case Units.InchesOfWater : returnValue = 0.1922337562475971 ; break;
							case Units.PoundsPerSquareInch : returnValue = 0.006944444444444444 ; break;
							case Units.KiloPascals : returnValue = 0.04786979415988511 ; break;
							case Units.InchesOfMercury : returnValue = 0.014138272303124557 ; break;
							case Units.Millibars : returnValue = 0.47869794159885115 ; break;
							case Units.PoundsPerSquareFoot : returnValue = 1 ; break;
							default : conversionNotPossible = true; break;
						}
					break;

					case Units.PoundsPerSquareInch :

						switch (TargetUnits)
						{
							case Units.Pascals : returnValue = 6895 ; break;
							case Units.InchesOfWater : returnValue = 27.68 ; break;
							case Units.PoundsPerSquareFoot : returnValue = 144 ; break;
							case Units.KiloPascals : returnValue = 6.895 ; break;
							case Units.InchesOfMercury : returnValue = 2.036 ; break;
							case Units.Millibars : returnValue = 68.95 ; break;
							case Units.PoundsPerSquareInch : returnValue = 1 ; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.KiloPascals :

						switch (TargetUnits)
						{
							case Units.Pascals : returnValue = 1000 ; break;
							case Units.InchesOfWater : returnValue = 4.015 ; break;
							case Units.PoundsPerSquareFoot : returnValue = 20.89 ; break;
							case Units.PoundsPerSquareInch : returnValue = 0.14503263234227703 ; break;
							case Units.InchesOfMercury : returnValue = 0.29533372711163614 ; break;
							case Units.Millibars : returnValue = 10 ; break;
							case Units.KiloPascals : returnValue = 1 ; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.InchesOfMercury :

						switch (TargetUnits)
						{
							case Units.Pascals : returnValue = 3386 ; break;
							case Units.InchesOfWater : returnValue = 13.6 ; break;
							case Units.PoundsPerSquareFoot : returnValue = 70.73 ; break;
							case Units.PoundsPerSquareInch : returnValue = 0.4911591355599214 ; break;
							case Units.KiloPascals : returnValue = 3.386 ; break;
							case Units.Millibars : returnValue = 33.86 ; break;
							case Units.InchesOfMercury : returnValue = 1 ; break;
							default : conversionNotPossible = true; break;
						}
					break;
					
					case Units.Millibars :

						switch (TargetUnits)
						{
							case Units.Pascals : returnValue = 100 ; break;
							case Units.InchesOfWater : returnValue = 0.4014452027298274; break;
							case Units.PoundsPerSquareFoot : returnValue = 2.089 ; break;
							case Units.PoundsPerSquareInch : returnValue = 0.0145032632342277 ; break;
							case Units.KiloPascals : returnValue = 0.1 ; break;
							case Units.InchesOfMercury : returnValue = 0.029533372711163616 ; break;
							case Units.Millibars : returnValue = 1 ; break;
							default : conversionNotPossible = true; break;
						}
					break;

					case Units.Pounds :

						switch (TargetUnits)
						{
							case Units.Kilograms : returnValue = 0.4535147392290249; break;
							case Units.Pounds : returnValue = 1; break;
							default : conversionNotPossible = true; break;
						}
					break;

					case Units.Kilograms :

						switch (TargetUnits)
						{
							case Units.Kilograms : returnValue = 1; break;
							case Units.Pounds : returnValue = 2.205; break;
							default : conversionNotPossible = true; break;
						}
					break;

					case Units.KilogramsPerSecond :

						switch (TargetUnits)
						{
							case Units.PoundsPerMinute : returnValue = 132.3; break;
							case Units.KilogramsPerMinute : returnValue = 60; break;
							case Units.KilogramsPerSecond : returnValue = 1; break;
							case Units.PoundsPerSecond : returnValue = 2.205; break;
							default : conversionNotPossible = true; break;
						}
					break;

					case Units.KilogramsPerMinute :

						switch (TargetUnits)
						{
							case Units.PoundsPerMinute : returnValue = 2.205; break;
							case Units.KilogramsPerMinute : returnValue = 1; break;
							case Units.KilogramsPerSecond : returnValue = 0.016666666666666666; break;
							case Units.PoundsPerSecond : returnValue = 0.03675; break;
							default : conversionNotPossible = true; break;
						}
					break;

					case Units.PoundsPerMinute :

						switch (TargetUnits)
						{
							case Units.PoundsPerMinute : returnValue = 1; break;
							case Units.PoundsPerSecond : returnValue = 0.016666666666666666; break;
							case Units.KilogramsPerMinute : returnValue = 0.4535147392290249; break;
							case Units.KilogramsPerSecond : returnValue = 0.007558578987150415; break;
							default : conversionNotPossible = true; break;
						}
					break;

					case Units.PoundsPerSecond :

						switch (TargetUnits)
						{
							case Units.PoundsPerSecond : returnValue = 1; break;
							case Units.PoundsPerMinute : returnValue = 60; break;
							case Units.KilogramsPerMinute : returnValue = 27.210884353741495 ; break;
							case Units.KilogramsPerSecond : returnValue = 0.4535147392290249 ; break;
							default : conversionNotPossible = true; break;
						}
					break;

					default : conversionNotPossible = true; break;
				} // switch (from)

				if (conversionNotPossible)
					throw new Exception("Error Convert(): cannot convert from " + input.ToString() + " to " + TargetUnits.ToString());
			}
			catch
			{
			}

			return returnValue;
		}
		#endregion
		#region public string conversion methods


		public static System.Globalization.NumberFormatInfo CurrentNumberConversionProvider
		{
			get
			{
				if (_theNumbersConversionProvider == null)
					_theNumbersConversionProvider = CultureInfo.CurrentCulture.NumberFormat;
				return (System.Globalization.NumberFormatInfo)_theNumbersConversionProvider;
			}
			set { _theNumbersConversionProvider = value; }
		}
		#region numbers
		public static bool IsNumeric(string Value)
		{
			if (String.IsNullOrWhiteSpace(Value))
				return false;

			// test the profiled value because TryParse can't handle group separators
			string GroupSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
			string profiledValue = Value.Replace(GroupSeparator, "");
			string GroupSeparatorUI = System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.NumberGroupSeparator;
			profiledValue = profiledValue.Replace(GroupSeparatorUI, "");
			profiledValue = profiledValue.Replace(" ", "");

			bool returnValue = false;
			if (String.IsNullOrWhiteSpace(profiledValue))
				return returnValue;
			try
			{
				double parsedDouble;
				returnValue = Double.TryParse(profiledValue, NumberStyles.Any, CurrentNumberConversionProvider, out parsedDouble);
			}
			catch
			{
				returnValue = false;
			}
			return returnValue;
		}

		public static double ToDouble(double? DoubleValue)
		{
			double returnValue = 0;
			try
			{
				returnValue = DoubleValue.Value;
			}
			catch 
			{}
			return returnValue;
		}

		// success test all 3 cultures/selected number format for OSenvironment decimal creation
		// UserInput indicates presence of both UI and environment decimal and grouping provider interpretation
		public static double ToDouble(string DoubleString,  double DefaultValue = 0.0, bool UserInput = false)
		{
			if (String.IsNullOrWhiteSpace(DoubleString))
				return DefaultValue;

			// for edit box input, profile to remove group separators for current culture
			// and current ui group setting before converting the double value
			// then reset to current culture to use it, below
			System.Globalization.NumberFormatInfo FormatInfoForConverdion = new System.Globalization.NumberFormatInfo();
			string profiledValueString = DoubleString;
			if (UserInput)
			{
				string GroupSeparator = CurrentNumberConversionProvider.NumberGroupSeparator;
				string GroupSeparatorUI = System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.NumberGroupSeparator;
				profiledValueString = DoubleString.Replace(GroupSeparator, "");
				profiledValueString = profiledValueString.Replace(GroupSeparatorUI, "");
				profiledValueString = profiledValueString.Replace(" ", "");

				FormatInfoForConverdion = CurrentNumberConversionProvider;
			}
			else // NOT UserInput
			{
				FormatInfoForConverdion.NumberDecimalSeparator = (DoubleString.IndexOf(",") > -1) ? "," : ".";
				
				//negative num char swap, evently required by system : 
				string negativeSign = (((DoubleString.IndexOf("−")) > -1) ? "−" : "");
				if (negativeSign != string.Empty)
					FormatInfoForConverdion.NegativeSign = negativeSign;
			}

			if (String.IsNullOrWhiteSpace(profiledValueString))
				return DefaultValue;

			double returnValue = DefaultValue; //default double value
			try { returnValue = System.Convert.ToDouble(profiledValueString, FormatInfoForConverdion); }
			catch {}
			
			return returnValue;
		}

		public static double ToDouble(object DoubleValue)
		{
			double returnValue = 0.0;
			try { returnValue = ToDouble(DoubleValue.ToString(), 0.0); }
			catch { }

			return returnValue;
		}

		public static double? ToNullableDouble(string DoubleString, double DefaultValue = 0.0, bool UserInput = false)
		{
			if (String.IsNullOrWhiteSpace(DoubleString))
				return DefaultValue;

			double? returnValue = DefaultValue;
			try { returnValue = ToDouble(DoubleString, DefaultValue, UserInput); }
			catch { }

			return returnValue;
		}

		/// <summary>
		/// returns a string from a Double with the CurrentCultures number format provider unles overloaded with provider
		/// </summary>
		/// <param name="DoubleValue"></param>
		/// <param name="Format"></param>
		/// <returns></returns>
		public static string ToString(double? DoubleValue, string Format, System.Globalization.NumberFormatInfo theNumberFormat = null)
		{
			if (!DoubleValue.HasValue) 
				return "";

			if (theNumberFormat == null)
				theNumberFormat = CurrentNumberConversionProvider;

			return DoubleValue.Value.ToString(Format, theNumberFormat);
		}

		public static int ToInt(string IntString,  int defaultVal = 0, bool userInput = false)
		{
			if (String.IsNullOrWhiteSpace(IntString))
				return defaultVal;

			// for edit box input, profile to remove group separators for FIRST input for 
			// current culture, THEN current ui NEXT group setting prior to converting the double value
			// then reset to current culture to use it, below
			System.Globalization.NumberFormatInfo theNumberFormat = new System.Globalization.NumberFormatInfo();
			string profiledValue = IntString;
			if (userInput)
			{
				string GroupSeparatorUI = System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.NumberGroupSeparator;
				string GroupSeparator = CurrentNumberConversionProvider.NumberGroupSeparator; 

				profiledValue = IntString.Replace(GroupSeparator, "");
				profiledValue = profiledValue.Replace(GroupSeparatorUI, "");
				profiledValue = profiledValue.Replace(" ", "");

				theNumberFormat = CurrentNumberConversionProvider;
			} 
			else
				theNumberFormat.NumberDecimalSeparator = (IntString.IndexOf(",") > -1) ? "," : ".";
			
			if (String.IsNullOrWhiteSpace(profiledValue))
				return defaultVal;

			int retVal = defaultVal;  //return default val on any and all exceptions
			try { retVal = System.Convert.ToInt32(profiledValue, theNumberFormat); }
			catch { }

			return retVal;
		}

		public static int ToInt(object IntValue)
		{
			int returnValue = 0;
			try { returnValue = ToInt(IntValue.ToString(), 0); }
			catch (Exception ) {}
			return returnValue;
		}

		public static int? ToNullableInt(string IntString, int DefaultValue = 0, bool UserInput = false)
		{
			if (String.IsNullOrWhiteSpace(IntString))
				return DefaultValue;

			int? returnValue = DefaultValue;
			try { returnValue = ToInt(IntString, DefaultValue, UserInput); }
			catch { }

			return returnValue;
		}
		#endregion

		/// <summary>
		/// Converts string to date time, supporting US formatted dates
		/// </summary>
		/// <param name="dateTimeStr_yyyyMMdd">date string, DateTime.MinValue is returned on conversion error or empty value</param>
		/// <returns></returns>
		public static DateTime ToDateTime(string dateTimeStr_yyyyMMdd)
		{
			DateTime returnValue = DateTime.MinValue;
			if (String.IsNullOrWhiteSpace(dateTimeStr_yyyyMMdd))
				return returnValue; 

			if (dateTimeStr_yyyyMMdd.IndexOf("/") > -1) // ugly test for date string in USA form
			{
				System.Globalization.CultureInfo culture;
				if (dateTimeStr_yyyyMMdd.EndsWith("AM") || dateTimeStr_yyyyMMdd.EndsWith("PM")) // USA
					culture = new System.Globalization.CultureInfo("en-US");
				else
					culture = new System.Globalization.CultureInfo("fr-FR");
				try
				{
					returnValue = DateTime.Parse(dateTimeStr_yyyyMMdd, culture, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
				}
				catch { }
			}
			else // system culture
			{
				try { returnValue = DateTime.Parse(dateTimeStr_yyyyMMdd); }
				catch {}
			}
			return returnValue;
		}

		public static DateTime ToDateTimeUTC(string dateTimeStr_yyyyMMdd)
		{
			DateTime returnValue = DateTime.MinValue;
#if !UNIVERSAL_APP
			if (String.IsNullOrWhiteSpace(dateTimeStr_yyyyMMdd))
				return returnValue;

			System.Globalization.CultureInfo culture;
			if (dateTimeStr_yyyyMMdd.IndexOf("/") > -1) // ugly test for date string in USA form
			{
				if (dateTimeStr_yyyyMMdd.EndsWith("AM") || dateTimeStr_yyyyMMdd.EndsWith("PM")) // USA
					culture = new System.Globalization.CultureInfo("en-US");
				else
					culture = new System.Globalization.CultureInfo("fr-FR");
				try
				{
					returnValue = DateTime.Parse(dateTimeStr_yyyyMMdd, culture, System.Globalization.DateTimeStyles.AssumeUniversal);
				}
				catch{}
			}
			else // system culture
			{
				if (dateTimeStr_yyyyMMdd.IndexOf(".") > -1)
				{
					culture = new System.Globalization.CultureInfo("de");
					bool succeeded = false;
					try{ succeeded = DateTime.TryParse(dateTimeStr_yyyyMMdd, culture, System.Globalization.DateTimeStyles.AssumeUniversal, out returnValue); }
					catch{}
					finally
					{
						if (!succeeded)
						{
							culture = new System.Globalization.CultureInfo("fr");
							try { returnValue = DateTime.Parse(dateTimeStr_yyyyMMdd, culture, System.Globalization.DateTimeStyles.AssumeUniversal); }
							catch{}
						}
					}
				}
				else
				{
					try{ DateTime.TryParse(dateTimeStr_yyyyMMdd, out returnValue); }
					catch{}
				}
			}
#endif
			return returnValue;
		}

		public static bool ParseEnteredDateString(string dateString, bool assumeLocal, System.Globalization.CultureInfo dateProvider, out DateTime retval, out string logMsg)
		{
			bool succeeded = false;
			logMsg = "";
			retval = DateTime.MinValue;
			if (String.IsNullOrWhiteSpace(dateString))
				return succeeded;

			System.Globalization.DateTimeStyles dateStyle;
			dateStyle = (assumeLocal) ? System.Globalization.DateTimeStyles.AssumeLocal : System.Globalization.DateTimeStyles.AssumeUniversal;
			dateStyle |= System.Globalization.DateTimeStyles.AllowWhiteSpaces;
			System.Globalization.DateTimeFormatInfo df = (dateProvider != null) ? dateProvider.DateTimeFormat : System.Globalization.DateTimeFormatInfo.CurrentInfo;

			string[] dateSourcePatterns = df.GetAllDateTimePatterns('u');
			try
			{
				dateSourcePatterns = dateSourcePatterns.Concat(df.GetAllDateTimePatterns()).ToArray();

				succeeded = DateTime.TryParseExact(dateString, dateSourcePatterns, dateProvider, dateStyle, out retval);
				if (!succeeded)
				{
					logMsg += "Conversion.ParseEnteredDateTimeString unable to parse: " + dateString + " for culture: " + ((dateProvider != null) ? dateProvider.Name : CultureInfo.CurrentCulture.Name) + " using any of: " + Environment.NewLine;
					foreach (string p in dateSourcePatterns) 
						logMsg += p + ",";
					retval = DateTime.MinValue;
				}
			}
			catch (Exception ex) 
			{
				logMsg += "Conversion.ParseEnteredDateTimeString EXCEPTION: " + ex.ToString() + Environment.NewLine + "parsing: " + dateString + " for culture: " + ((dateProvider != null) ? dateProvider.Name : CultureInfo.CurrentCulture.Name) + " using any of: " + Environment.NewLine;
				foreach (string p in dateSourcePatterns)
					logMsg += p + ",";
				succeeded = false;
				retval = DateTime.MinValue;
			}
			

			return succeeded;
		}

		#region conversions
		/// <summary>
		/// Returns a bool from a usual Boolean string ("True"), or returns a supplied DefaultBool value (default false) if the types are incorrect or for any other reason it cannot convert.
		/// </summary>
		/// <param name="BoolValue"></param>
		/// <param name="DefaultValue"></param>
		/// <returns></returns>
		public static bool ToBool(string BoolValue, bool DefaultValue)
		{
			if (BoolValue == "" || BoolValue == null)
				return DefaultValue;

			bool returnValue = DefaultValue;
			try 
			{
				returnValue = System.Convert.ToBoolean( BoolValue.ToLower() ); // ToBoolean not recognizing title casing "True" etc. workaround
			}  
			catch  
			{}
			return returnValue;
		} 

		public static bool ToBool(string BoolValue)
		{
			return ToBool(BoolValue, false /* indicates empty or failure cast */);
		}

		public static bool ToBool(object BoolValue, bool DefaultValue)
		{
			return ToBool(BoolValue.ToString(), DefaultValue);
		}

		public static bool ToBool(object BoolValue)
		{
			return ToBool(BoolValue, false /* indicates empty or failure cast */);
		}

		public static object ToEnum(Type EnumType, string StringValue, string defaultVal = "Error")
		{
			object returnEnum = null;
			if (StringValue == "" || StringValue == null)
				return ToEnum(EnumType, "NA", defaultVal);
	
			try { returnEnum = Enum.Parse(EnumType, StringValue, true); }
			catch
			{
				try { returnEnum = Enum.Parse(EnumType, defaultVal, true); }
				catch { } // all fails inc. defaultval something like "Error"  other than NA, means not handled in the enum provided
			}
			return returnEnum;
		}
		#endregion
		#endregion

        #region thermal based metthods

        public static double AirDensityAtSTP
        {
            get
            {
                return AirDensityOnBarometric(Constants.StandardTemperature, Constants.StandardHumidity, Constants.StandardPressure);
            }
        }

        /// <summary>
        /// Return Air Viscocity (MN · Sm2) based upon temperature (deg C)
        /// </summary>
        /// <param name="tempC"></param>
        /// <returns></returns>
        public static double ViscosityOnTemperature(double tempC)
        {
            // N • s / m2

            double Temperature = tempC + 273;

            double Av = 1.458e-6 * (Math.Pow(Temperature, 0.5));
            double A2 = 1 + (110.4 / Temperature);
            return Av / A2;
        }

        #region Spreadsheet Function Calcs

        public static double AirDensityOnBarometric(double temp, double RH, double Baro)
        {
            // pascal

            if (RH < 1)
                RH = RH * 100; // ensure whole value
            // Ha 	=EXP(59.484085-6790.4985/($C15+273.15)-5.02802*LOG($C15+273.15))*$D15/100
            double Humidity = Math.Exp(59.484085 - (6790.4985 / (temp + 273.15)) - 5.02802 * Math.Log(temp + 273.15)) * RH / 100;

            // R = 287.055  // dry air	

            return (Baro - 0.37802 * Humidity) / (287.055 * (temp + 273.15));
        }

        public static double AirDensityOnTemperatureOnly(double tempC)
        {
            return 1 / (tempC + 273.15);
        }

        /// <summary>
        /// requires temp (deg), elevation (altitude in Metres) 
        /// </summary>
        /// <param name="temp"></param>
        /// <param name="elevation"></param>
        /// <returns></returns>
        public static double AirDensityOnTemperatureAndElevation(double temp, double elevation)
        {
            if (temp <= -273)
                throw new ArgumentOutOfRangeException("temp", "Parameter 'temp' must be greater than -273.");

            // Pa
            double PressCurv = AltitudePressure(elevation) / Constants.StandardPressure;

            return 1.2041 * PressCurv * (293 / (temp + 273));
        }

        /// <summary>
        /// Required Height supplied in metres
        /// </summary>
        /// <param name="Height"></param>
        /// <returns></returns>
        public static double AltitudePressure(double? Height)
        {
			if (!Height.HasValue)
				Height = 0;

            return Constants.StandardPressure * Math.Pow(1 - Height.Value * 0.0065 / 293, 5.2553);
		}
		#endregion

		#endregion

		#region correction factor methods

		const int ElevationThresholdFeet = 5000;

		public static double CorrectionFactorLookup(double temperatureInside_C, double temperatureOutside_C, double? elevationMetres, bool isDepressurize)
		{
			int temperatureInside_F = (int)Math.Round(Conversion.UnitConvert(temperatureInside_C, Units.Celsius, Units.Farenheit));
			int temperatureOutside_F = (int)Math.Round(Conversion.UnitConvert(temperatureOutside_C, Units.Celsius, Units.Farenheit));

			double retVal_tempFactor = 1;
			double retVal_altitudeCorrectionFactor = 1;

			int ElevationFeetInt = (elevationMetres.HasValue) ? (int)Math.Round(Conversion.UnitConvert(elevationMetres.Value, Units.Meters, Units.Feet)) : 0 ;
			if (Math.Abs(temperatureInside_F - temperatureOutside_F) > 30 || ElevationFeetInt > ElevationThresholdFeet)
			{
				retVal_tempFactor = TemperatureFactorLookup_Imperial(temperatureInside_F, temperatureOutside_F, isDepressurize);

				if (elevationMetres.HasValue)
					retVal_altitudeCorrectionFactor = AltitudeCorrectionFactor(ElevationFeetInt);
			}
			return retVal_tempFactor * retVal_altitudeCorrectionFactor;
		}

		private static double TemperatureFactorLookup_Imperial(double temperatureInside_F, double temperatureOutside_F, bool isDepressurize)
		{
			int interiorTemp = (int)temperatureInside_F;
			int exteriorTemp = (int)temperatureOutside_F;


			return ASTMTemperatureCorrectionFactors.EstimateTemperatureFactor(interiorTemp, exteriorTemp, isDepressurize);
		}


		public static double CorrectionFactorLookup_Imperial(double temperatureInside_F, double temperatureOutside_F, double? elevationFeet, bool isDepressurize)
		{
			double retVal_tempFactor = 1;
			double retVal_altitudeCorrectionFactor = 1;

			int ElevationFeetInt = (elevationFeet.HasValue) ? (int)Math.Round(elevationFeet.Value,0) : 0;
			if (Math.Abs(temperatureInside_F - temperatureOutside_F) > 30 || ElevationFeetInt > ElevationThresholdFeet)
			{
				retVal_tempFactor = TemperatureFactorLookup_Imperial(temperatureInside_F, temperatureOutside_F, isDepressurize);

				if (elevationFeet.HasValue)
					retVal_altitudeCorrectionFactor = AltitudeCorrectionFactor(ElevationFeetInt);
			}
			return retVal_tempFactor * retVal_altitudeCorrectionFactor;
		}

		// temperature correction tables of ASTM 779 standard, values for interior temp 50°F - 90°F and outdoor temp -20°F - 110°F
		// altitude conversion factor is 1 + 0.000006h
		private static double AltitudeCorrectionFactor(int? altitudeFeet)
		{
			if (altitudeFeet.HasValue)
			{
				if (altitudeFeet.Value > ElevationThresholdFeet)
					return 1 + (0.000006 * altitudeFeet.Value);
				else
					return 1; 
			}
			else 
				return 1; 
		}
		

		public static class ASTMTemperatureCorrectionFactors
		{
			#region Factors

			public static List<TemperatureCorrelationDataRow> PressurizationFactors = new List<TemperatureCorrelationDataRow>()
	{
			new TemperatureCorrelationDataRow(-20, 50, 1.062),
			new TemperatureCorrelationDataRow(-20, 55, 1.072),
			new TemperatureCorrelationDataRow(-20, 60, 1.081),
			new TemperatureCorrelationDataRow(-20, 65, 1.090),
			new TemperatureCorrelationDataRow(-20, 70, 1.099),
			new TemperatureCorrelationDataRow(-20, 75, 1.108),
			new TemperatureCorrelationDataRow(-20, 80, 1.117),
			new TemperatureCorrelationDataRow(-20, 85, 1.127),
			new TemperatureCorrelationDataRow(-20, 90, 1.136),
			new TemperatureCorrelationDataRow(-15, 50, 1.056),
			new TemperatureCorrelationDataRow(-15, 55, 1.066),
			new TemperatureCorrelationDataRow(-15, 60, 1.075),
			new TemperatureCorrelationDataRow(-15, 65, 1.084),
			new TemperatureCorrelationDataRow(-15, 70, 1.093),
			new TemperatureCorrelationDataRow(-15, 75, 1.102),
			new TemperatureCorrelationDataRow(-15, 80, 1.111),
			new TemperatureCorrelationDataRow(-15, 85, 1.120),
			new TemperatureCorrelationDataRow(-15, 90, 1.129),
			new TemperatureCorrelationDataRow(-10, 50, 1.051),
			new TemperatureCorrelationDataRow(-10, 55, 1.060),
			new TemperatureCorrelationDataRow(-10, 60, 1.069),
			new TemperatureCorrelationDataRow(-10, 65, 1.078),
			new TemperatureCorrelationDataRow(-10, 70, 1.087),
			new TemperatureCorrelationDataRow(-10, 75, 1.096),
			new TemperatureCorrelationDataRow(-10, 80, 1.105),
			new TemperatureCorrelationDataRow(-10, 85, 1.114),
			new TemperatureCorrelationDataRow(-10, 90, 1.123),
			new TemperatureCorrelationDataRow(-5, 50, 1.045),
			new TemperatureCorrelationDataRow(-5, 55, 1.054),
			new TemperatureCorrelationDataRow(-5, 60, 1.063),
			new TemperatureCorrelationDataRow(-5, 65, 1.072),
			new TemperatureCorrelationDataRow(-5, 70, 1.081),
			new TemperatureCorrelationDataRow(-5, 75, 1.090),
			new TemperatureCorrelationDataRow(-5, 80, 1.099),
			new TemperatureCorrelationDataRow(-5, 85, 1.108),
			new TemperatureCorrelationDataRow(-5, 90, 1.117),
			new TemperatureCorrelationDataRow(0, 50, 1.039),
			new TemperatureCorrelationDataRow(0, 55, 1.048),
			new TemperatureCorrelationDataRow(0, 60, 1.057),
			new TemperatureCorrelationDataRow(0, 65, 1.066),
			new TemperatureCorrelationDataRow(0, 70, 1.075),
			new TemperatureCorrelationDataRow(0, 75, 1.084),
			new TemperatureCorrelationDataRow(0, 80, 1.093),
			new TemperatureCorrelationDataRow(0, 85, 1.102),
			new TemperatureCorrelationDataRow(0, 90, 1.111),
			new TemperatureCorrelationDataRow(5, 50, 1.033),
			new TemperatureCorrelationDataRow(5, 55, 1.042),
			new TemperatureCorrelationDataRow(5, 60, 1.051),
			new TemperatureCorrelationDataRow(5, 65, 1.060),
			new TemperatureCorrelationDataRow(5, 70, 1.069),
			new TemperatureCorrelationDataRow(5, 75, 1.078),
			new TemperatureCorrelationDataRow(5, 80, 1.087),
			new TemperatureCorrelationDataRow(5, 85, 1.096),
			new TemperatureCorrelationDataRow(5, 90, 1.105),
			new TemperatureCorrelationDataRow(10, 50, 1.028),
			new TemperatureCorrelationDataRow(10, 55, 1.037),
			new TemperatureCorrelationDataRow(10, 60, 1.046),
			new TemperatureCorrelationDataRow(10, 65, 1.055),
			new TemperatureCorrelationDataRow(10, 70, 1.064),
			new TemperatureCorrelationDataRow(10, 75, 1.072),
			new TemperatureCorrelationDataRow(10, 80, 1.081),
			new TemperatureCorrelationDataRow(10, 85, 1.090),
			new TemperatureCorrelationDataRow(10, 90, 1.099),
			new TemperatureCorrelationDataRow(15, 50, 1.023),
			new TemperatureCorrelationDataRow(15, 55, 1.031),
			new TemperatureCorrelationDataRow(15, 60, 1.040),
			new TemperatureCorrelationDataRow(15, 65, 1.049),
			new TemperatureCorrelationDataRow(15, 70, 1.058),
			new TemperatureCorrelationDataRow(15, 75, 1.067),
			new TemperatureCorrelationDataRow(15, 80, 1.076),
			new TemperatureCorrelationDataRow(15, 85, 1.084),
			new TemperatureCorrelationDataRow(15, 90, 1.093),
			new TemperatureCorrelationDataRow(20, 50, 1.017),
			new TemperatureCorrelationDataRow(20, 55, 1.026),
			new TemperatureCorrelationDataRow(20, 60, 1.035),
			new TemperatureCorrelationDataRow(20, 65, 1.044),
			new TemperatureCorrelationDataRow(20, 70, 1.052),
			new TemperatureCorrelationDataRow(20, 75, 1.061),
			new TemperatureCorrelationDataRow(20, 80, 1.070),
			new TemperatureCorrelationDataRow(20, 85, 1.079),
			new TemperatureCorrelationDataRow(20, 90, 1.087),
			new TemperatureCorrelationDataRow(25, 50, 1.012),
			new TemperatureCorrelationDataRow(25, 55, 1.021),
			new TemperatureCorrelationDataRow(25, 60, 1.029),
			new TemperatureCorrelationDataRow(25, 65, 1.038),
			new TemperatureCorrelationDataRow(25, 70, 1.047),
			new TemperatureCorrelationDataRow(25, 75, 1.056),
			new TemperatureCorrelationDataRow(25, 80, 1.064),
			new TemperatureCorrelationDataRow(25, 85, 1.073),
			new TemperatureCorrelationDataRow(25, 90, 1.082),
			new TemperatureCorrelationDataRow(30, 50, 1.007),
			new TemperatureCorrelationDataRow(30, 55, 1.015),
			new TemperatureCorrelationDataRow(30, 60, 1.024),
			new TemperatureCorrelationDataRow(30, 65, 1.033),
			new TemperatureCorrelationDataRow(30, 70, 1.041),
			new TemperatureCorrelationDataRow(30, 75, 1.050),
			new TemperatureCorrelationDataRow(30, 80, 1.059),
			new TemperatureCorrelationDataRow(30, 85, 1.067),
			new TemperatureCorrelationDataRow(30, 90, 1.076),
			new TemperatureCorrelationDataRow(35, 50, 1.002),
			new TemperatureCorrelationDataRow(35, 55, 1.010),
			new TemperatureCorrelationDataRow(35, 60, 1.019),
			new TemperatureCorrelationDataRow(35, 65, 1.028),
			new TemperatureCorrelationDataRow(35, 70, 1.036),
			new TemperatureCorrelationDataRow(35, 75, 1.045),
			new TemperatureCorrelationDataRow(35, 80, 1.054),
			new TemperatureCorrelationDataRow(35, 85, 1.062),
			new TemperatureCorrelationDataRow(35, 90, 1.071),
			new TemperatureCorrelationDataRow(40, 50, 0.997),
			new TemperatureCorrelationDataRow(40, 55, 1.005),
			new TemperatureCorrelationDataRow(40, 60, 1.014),
			new TemperatureCorrelationDataRow(40, 65, 1.023),
			new TemperatureCorrelationDataRow(40, 70, 1.031),
			new TemperatureCorrelationDataRow(40, 75, 1.040),
			new TemperatureCorrelationDataRow(40, 80, 1.048),
			new TemperatureCorrelationDataRow(40, 85, 1.057),
			new TemperatureCorrelationDataRow(40, 90, 1.065),
			new TemperatureCorrelationDataRow(45, 50, 0.992),
			new TemperatureCorrelationDataRow(45, 55, 1.000),
			new TemperatureCorrelationDataRow(45, 60, 1.009),
			new TemperatureCorrelationDataRow(45, 65, 1.017),
			new TemperatureCorrelationDataRow(45, 70, 1.026),
			new TemperatureCorrelationDataRow(45, 75, 1.035),
			new TemperatureCorrelationDataRow(45, 80, 1.043),
			new TemperatureCorrelationDataRow(45, 85, 1.051),
			new TemperatureCorrelationDataRow(45, 90, 1.060),
			new TemperatureCorrelationDataRow(50, 50, 0.987),
			new TemperatureCorrelationDataRow(50, 55, 0.995),
			new TemperatureCorrelationDataRow(50, 60, 1.004),
			new TemperatureCorrelationDataRow(50, 65, 1.012),
			new TemperatureCorrelationDataRow(50, 70, 1.021),
			new TemperatureCorrelationDataRow(50, 75, 1.029),
			new TemperatureCorrelationDataRow(50, 80, 1.038),
			new TemperatureCorrelationDataRow(50, 85, 1.046),
			new TemperatureCorrelationDataRow(50, 90, 1.055),
			new TemperatureCorrelationDataRow(55, 50, 0.982),
			new TemperatureCorrelationDataRow(55, 55, 0.990),
			new TemperatureCorrelationDataRow(55, 60, 0.999),
			new TemperatureCorrelationDataRow(55, 65, 1.008),
			new TemperatureCorrelationDataRow(55, 70, 1.016),
			new TemperatureCorrelationDataRow(55, 75, 1.024),
			new TemperatureCorrelationDataRow(55, 80, 1.033),
			new TemperatureCorrelationDataRow(55, 85, 1.041),
			new TemperatureCorrelationDataRow(55, 90, 1.050),
			new TemperatureCorrelationDataRow(60, 50, 0.977),
			new TemperatureCorrelationDataRow(60, 55, 0.986),
			new TemperatureCorrelationDataRow(60, 60, 0.994),
			new TemperatureCorrelationDataRow(60, 65, 1.003),
			new TemperatureCorrelationDataRow(60, 70, 1.011),
			new TemperatureCorrelationDataRow(60, 75, 1.019),
			new TemperatureCorrelationDataRow(60, 80, 1.028),
			new TemperatureCorrelationDataRow(60, 85, 1.036),
			new TemperatureCorrelationDataRow(60, 90, 1.045),
			new TemperatureCorrelationDataRow(65, 50, 0.973),
			new TemperatureCorrelationDataRow(65, 55, 0.981),
			new TemperatureCorrelationDataRow(65, 60, 0.989),
			new TemperatureCorrelationDataRow(65, 65, 0.998),
			new TemperatureCorrelationDataRow(65, 70, 1.006),
			new TemperatureCorrelationDataRow(65, 75, 1.015),
			new TemperatureCorrelationDataRow(65, 80, 1.023),
			new TemperatureCorrelationDataRow(65, 85, 1.031),
			new TemperatureCorrelationDataRow(65, 90, 1.040),
			new TemperatureCorrelationDataRow(70, 50, 0.968),
			new TemperatureCorrelationDataRow(70, 55, 0.976),
			new TemperatureCorrelationDataRow(70, 60, 0.985),
			new TemperatureCorrelationDataRow(70, 65, 0.993),
			new TemperatureCorrelationDataRow(70, 70, 1.001),
			new TemperatureCorrelationDataRow(70, 75, 1.010),
			new TemperatureCorrelationDataRow(70, 80, 1.018),
			new TemperatureCorrelationDataRow(70, 85, 1.026),
			new TemperatureCorrelationDataRow(70, 90, 1.035),
			new TemperatureCorrelationDataRow(75, 50, 0.963),
			new TemperatureCorrelationDataRow(75, 55, 0.972),
			new TemperatureCorrelationDataRow(75, 60, 0.980),
			new TemperatureCorrelationDataRow(75, 65, 0.988),
			new TemperatureCorrelationDataRow(75, 70, 0.997),
			new TemperatureCorrelationDataRow(75, 75, 1.005),
			new TemperatureCorrelationDataRow(75, 80, 1.013),
			new TemperatureCorrelationDataRow(75, 85, 1.022),
			new TemperatureCorrelationDataRow(75, 90, 1.030),
			new TemperatureCorrelationDataRow(80, 50, 0.959),
			new TemperatureCorrelationDataRow(80, 55, 0.967),
			new TemperatureCorrelationDataRow(80, 60, 0.976),
			new TemperatureCorrelationDataRow(80, 65, 0.984),
			new TemperatureCorrelationDataRow(80, 70, 0.992),
			new TemperatureCorrelationDataRow(80, 75, 1.000),
			new TemperatureCorrelationDataRow(80, 80, 1.009),
			new TemperatureCorrelationDataRow(80, 85, 1.017),
			new TemperatureCorrelationDataRow(80, 90, 1.025),
			new TemperatureCorrelationDataRow(85, 50, 0.955),
			new TemperatureCorrelationDataRow(85, 55, 0.963),
			new TemperatureCorrelationDataRow(85, 60, 0.971),
			new TemperatureCorrelationDataRow(85, 65, 0.979),
			new TemperatureCorrelationDataRow(85, 70, 0.988),
			new TemperatureCorrelationDataRow(85, 75, 0.996),
			new TemperatureCorrelationDataRow(85, 80, 1.004),
			new TemperatureCorrelationDataRow(85, 85, 1.012),
			new TemperatureCorrelationDataRow(85, 90, 1.020),
			new TemperatureCorrelationDataRow(90, 50, 0.950),
			new TemperatureCorrelationDataRow(90, 55, 0.958),
			new TemperatureCorrelationDataRow(90, 60, 0.967),
			new TemperatureCorrelationDataRow(90, 65, 0.975),
			new TemperatureCorrelationDataRow(90, 70, 0.983),
			new TemperatureCorrelationDataRow(90, 75, 0.991),
			new TemperatureCorrelationDataRow(90, 80, 0.999),
			new TemperatureCorrelationDataRow(90, 85, 1.008),
			new TemperatureCorrelationDataRow(90, 90, 1.016),
			new TemperatureCorrelationDataRow(95, 50, 0.946),
			new TemperatureCorrelationDataRow(95, 55, 0.954),
			new TemperatureCorrelationDataRow(95, 60, 0.962),
			new TemperatureCorrelationDataRow(95, 65, 0.970),
			new TemperatureCorrelationDataRow(95, 70, 0.979),
			new TemperatureCorrelationDataRow(95, 75, 0.987),
			new TemperatureCorrelationDataRow(95, 80, 0.995),
			new TemperatureCorrelationDataRow(95, 85, 1.003),
			new TemperatureCorrelationDataRow(95, 90, 1.011),
			new TemperatureCorrelationDataRow(100, 50, 0.942),
			new TemperatureCorrelationDataRow(100, 55, 0.950),
			new TemperatureCorrelationDataRow(100, 60, 0.958),
			new TemperatureCorrelationDataRow(100, 65, 0.966),
			new TemperatureCorrelationDataRow(100, 70, 0.970),
			new TemperatureCorrelationDataRow(100, 75, 0.982),
			new TemperatureCorrelationDataRow(100, 80, 0.990),
			new TemperatureCorrelationDataRow(100, 85, 0.998),
			new TemperatureCorrelationDataRow(100, 90, 1.007),
			new TemperatureCorrelationDataRow(105, 50, 0.938),
			new TemperatureCorrelationDataRow(105, 55, 0.946),
			new TemperatureCorrelationDataRow(105, 60, 0.954),
			new TemperatureCorrelationDataRow(105, 65, 0.962),
			new TemperatureCorrelationDataRow(105, 70, 0.970),
			new TemperatureCorrelationDataRow(105, 75, 0.978),
			new TemperatureCorrelationDataRow(105, 80, 0.986),
			new TemperatureCorrelationDataRow(105, 85, 0.994),
			new TemperatureCorrelationDataRow(105, 90, 1.002),
			new TemperatureCorrelationDataRow(110, 50, 0.933),
			new TemperatureCorrelationDataRow(110, 55, 0.942),
			new TemperatureCorrelationDataRow(110, 60, 0.950),
			new TemperatureCorrelationDataRow(110, 65, 0.952),
			new TemperatureCorrelationDataRow(110, 70, 0.966),
			new TemperatureCorrelationDataRow(110, 75, 0.974),
			new TemperatureCorrelationDataRow(110, 80, 0.982),
			new TemperatureCorrelationDataRow(110, 85, 0.990),
			new TemperatureCorrelationDataRow(110, 90, 0.998)
	};

			public static List<TemperatureCorrelationDataRow> DepressurizationFactors = new List<TemperatureCorrelationDataRow>()
	{
		new TemperatureCorrelationDataRow(-20, 50,0.865),
		new TemperatureCorrelationDataRow(-20, 55,0.861),
		new TemperatureCorrelationDataRow(-20, 60,0.857),
		new TemperatureCorrelationDataRow(-20, 65,0.853),
		new TemperatureCorrelationDataRow(-20, 70,0.849),
		new TemperatureCorrelationDataRow(-20, 75,0.845),
		new TemperatureCorrelationDataRow(-20, 80,0.841),
		new TemperatureCorrelationDataRow(-20, 85,0.837),
		new TemperatureCorrelationDataRow(-20, 90,0.833),
		new TemperatureCorrelationDataRow(-15, 50,0.874),
		new TemperatureCorrelationDataRow(-15, 55,0.870),
		new TemperatureCorrelationDataRow(-15, 60,0.866),
		new TemperatureCorrelationDataRow(-15, 65,0.862),
		new TemperatureCorrelationDataRow(-15, 70,0.858),
		new TemperatureCorrelationDataRow(-15, 75,0.854),
		new TemperatureCorrelationDataRow(-15, 80,0.850),
		new TemperatureCorrelationDataRow(-15, 85,0.846),
		new TemperatureCorrelationDataRow(-15, 90,0.842),
		new TemperatureCorrelationDataRow(-10, 50,0.883),
		new TemperatureCorrelationDataRow(-10, 55,0.879),
		new TemperatureCorrelationDataRow(-10, 60,0.874),
		new TemperatureCorrelationDataRow(-10, 65,0.870),
		new TemperatureCorrelationDataRow(-10, 70,0.866),
		new TemperatureCorrelationDataRow(-10, 75,0.862),
		new TemperatureCorrelationDataRow(-10, 80,0.858),
		new TemperatureCorrelationDataRow(-10, 85,0.854),
		new TemperatureCorrelationDataRow(-10, 90,0.850),
		new TemperatureCorrelationDataRow(-5, 50,0.892),
		new TemperatureCorrelationDataRow(-5, 55,0.887),
		new TemperatureCorrelationDataRow(-5, 60,0.883),
		new TemperatureCorrelationDataRow(-5, 65,0.879),
		new TemperatureCorrelationDataRow(-5, 70,0.875),
		new TemperatureCorrelationDataRow(-5, 75,0.871),
		new TemperatureCorrelationDataRow(-5, 80,0.867),
		new TemperatureCorrelationDataRow(-5, 85,0.863),
		new TemperatureCorrelationDataRow(-5, 90,0.859),
		new TemperatureCorrelationDataRow(0, 50,0.900),
		new TemperatureCorrelationDataRow(0, 55,0.896),
		new TemperatureCorrelationDataRow(0, 60,0.892),
		new TemperatureCorrelationDataRow(0, 65,0.887),
		new TemperatureCorrelationDataRow(0, 70,0.883),
		new TemperatureCorrelationDataRow(0, 75,0.879),
		new TemperatureCorrelationDataRow(0, 80,0.875),
		new TemperatureCorrelationDataRow(0, 85,0.871),
		new TemperatureCorrelationDataRow(0, 90,0.867),
		new TemperatureCorrelationDataRow(5, 50,0.909),
		new TemperatureCorrelationDataRow(5, 55,0.905),
		new TemperatureCorrelationDataRow(5, 60,0.900),
		new TemperatureCorrelationDataRow(5, 65,0.896),
		new TemperatureCorrelationDataRow(5, 70,0.892),
		new TemperatureCorrelationDataRow(5, 75,0.888),
		new TemperatureCorrelationDataRow(5, 80,0.883),
		new TemperatureCorrelationDataRow(5, 85,0.879),
		new TemperatureCorrelationDataRow(5, 90,0.875),
		new TemperatureCorrelationDataRow(10, 50,0.918),
		new TemperatureCorrelationDataRow(10, 55,0.913),
		new TemperatureCorrelationDataRow(10, 60,0.909),
		new TemperatureCorrelationDataRow(10, 65,0.905),
		new TemperatureCorrelationDataRow(10, 70,0.900),
		new TemperatureCorrelationDataRow(10, 75,0.896),
		new TemperatureCorrelationDataRow(10, 80,0.892),
		new TemperatureCorrelationDataRow(10, 85,0.888),
		new TemperatureCorrelationDataRow(10, 90,0.884),
		new TemperatureCorrelationDataRow(15, 50,0.927),
		new TemperatureCorrelationDataRow(15, 55,0.922),
		new TemperatureCorrelationDataRow(15, 60,0.918),
		new TemperatureCorrelationDataRow(15, 65,0.913),
		new TemperatureCorrelationDataRow(15, 70,0.909),
		new TemperatureCorrelationDataRow(15, 75,0.905),
		new TemperatureCorrelationDataRow(15, 80,0.900),
		new TemperatureCorrelationDataRow(15, 85,0.896),
		new TemperatureCorrelationDataRow(15, 90,0.892),
		new TemperatureCorrelationDataRow(20, 50,0.935),
		new TemperatureCorrelationDataRow(20, 55,0.931),
		new TemperatureCorrelationDataRow(20, 60,0.926),
		new TemperatureCorrelationDataRow(20, 65,0.922),
		new TemperatureCorrelationDataRow(20, 70,0.917),
		new TemperatureCorrelationDataRow(20, 75,0.913),
		new TemperatureCorrelationDataRow(20, 80,0.909),
		new TemperatureCorrelationDataRow(20, 85,0.905),
		new TemperatureCorrelationDataRow(20, 90,0.900),
		new TemperatureCorrelationDataRow(25, 50,0.944),
		new TemperatureCorrelationDataRow(25, 55,0.939),
		new TemperatureCorrelationDataRow(25, 60,0.935),
		new TemperatureCorrelationDataRow(25, 65,0.930),
		new TemperatureCorrelationDataRow(25, 70,0.926),
		new TemperatureCorrelationDataRow(25, 75,0.922),
		new TemperatureCorrelationDataRow(25, 80,0.917),
		new TemperatureCorrelationDataRow(25, 85,0.913),
		new TemperatureCorrelationDataRow(25, 90,0.909),
		new TemperatureCorrelationDataRow(30, 50,0.952),
		new TemperatureCorrelationDataRow(30, 55,0.948),
		new TemperatureCorrelationDataRow(30, 60,0.943),
		new TemperatureCorrelationDataRow(30, 65,0.939),
		new TemperatureCorrelationDataRow(30, 70,0.934),
		new TemperatureCorrelationDataRow(30, 75,0.930),
		new TemperatureCorrelationDataRow(30, 80,0.926),
		new TemperatureCorrelationDataRow(30, 85,0.921),
		new TemperatureCorrelationDataRow(30, 90,0.917),
		new TemperatureCorrelationDataRow(35, 50,0.961),
		new TemperatureCorrelationDataRow(35, 55,0.956),
		new TemperatureCorrelationDataRow(35, 60,0.952),
		new TemperatureCorrelationDataRow(35, 65,0.947),
		new TemperatureCorrelationDataRow(35, 70,0.943),
		new TemperatureCorrelationDataRow(35, 75,0.938),
		new TemperatureCorrelationDataRow(35, 80,0.934),
		new TemperatureCorrelationDataRow(35, 85,0.930),
		new TemperatureCorrelationDataRow(35, 90,0.926),
		new TemperatureCorrelationDataRow(40, 50,0.970),
		new TemperatureCorrelationDataRow(40, 55,0.965),
		new TemperatureCorrelationDataRow(40, 60,0.960),
		new TemperatureCorrelationDataRow(40, 65,0.956),
		new TemperatureCorrelationDataRow(40, 70,0.951),
		new TemperatureCorrelationDataRow(40, 75,0.947),
		new TemperatureCorrelationDataRow(40, 80,0.942),
		new TemperatureCorrelationDataRow(40, 85,0.938),
		new TemperatureCorrelationDataRow(40, 90,0.934),
		new TemperatureCorrelationDataRow(45, 50,0.978),
		new TemperatureCorrelationDataRow(45, 55,0.974),
		new TemperatureCorrelationDataRow(45, 60,0.967),
		new TemperatureCorrelationDataRow(45, 65,0.964),
		new TemperatureCorrelationDataRow(45, 70,0.960),
		new TemperatureCorrelationDataRow(45, 75,0.955),
		new TemperatureCorrelationDataRow(45, 80,0.951),
		new TemperatureCorrelationDataRow(45, 85,0.946),
		new TemperatureCorrelationDataRow(45, 90,0.942),
		new TemperatureCorrelationDataRow(50, 50,0.987),
		new TemperatureCorrelationDataRow(50, 55,0.982),
		new TemperatureCorrelationDataRow(50, 60,0.977),
		new TemperatureCorrelationDataRow(50, 65,0.973),
		new TemperatureCorrelationDataRow(50, 70,0.968),
		new TemperatureCorrelationDataRow(50, 75,0.963),
		new TemperatureCorrelationDataRow(50, 80,0.959),
		new TemperatureCorrelationDataRow(50, 85,0.955),
		new TemperatureCorrelationDataRow(50, 90,0.950),
		new TemperatureCorrelationDataRow(55, 50,0.995),
		new TemperatureCorrelationDataRow(55, 55,0.990),
		new TemperatureCorrelationDataRow(55, 60,0.986),
		new TemperatureCorrelationDataRow(55, 65,0.981),
		new TemperatureCorrelationDataRow(55, 70,0.976),
		new TemperatureCorrelationDataRow(55, 75,0.972),
		new TemperatureCorrelationDataRow(55, 80,0.967),
		new TemperatureCorrelationDataRow(55, 85,0.963),
		new TemperatureCorrelationDataRow(55, 90,0.958),
		new TemperatureCorrelationDataRow(60, 50,1.004),
		new TemperatureCorrelationDataRow(60, 55,0.999),
		new TemperatureCorrelationDataRow(60, 60,0.994),
		new TemperatureCorrelationDataRow(60, 65,0.989),
		new TemperatureCorrelationDataRow(60, 70,0.985),
		new TemperatureCorrelationDataRow(60, 75,0.980),
		new TemperatureCorrelationDataRow(60, 80,0.976),
		new TemperatureCorrelationDataRow(60, 85,0.971),
		new TemperatureCorrelationDataRow(60, 90,0.967),
		new TemperatureCorrelationDataRow(65, 50,1.012),
		new TemperatureCorrelationDataRow(65, 55,1.008),
		new TemperatureCorrelationDataRow(65, 60,1.003),
		new TemperatureCorrelationDataRow(65, 65,0.998),
		new TemperatureCorrelationDataRow(65, 70,0.993),
		new TemperatureCorrelationDataRow(65, 75,0.988),
		new TemperatureCorrelationDataRow(65, 80,0.984),
		new TemperatureCorrelationDataRow(65, 85,0.979),
		new TemperatureCorrelationDataRow(65, 90,0.975),
		new TemperatureCorrelationDataRow(70, 50,1.021),
		new TemperatureCorrelationDataRow(70, 55,1.016),
		new TemperatureCorrelationDataRow(70, 60,1.011),
		new TemperatureCorrelationDataRow(70, 65,1.006),
		new TemperatureCorrelationDataRow(70, 70,1.001),
		new TemperatureCorrelationDataRow(70, 75,0.997),
		new TemperatureCorrelationDataRow(70, 80,0.992),
		new TemperatureCorrelationDataRow(70, 85,0.988),
		new TemperatureCorrelationDataRow(70, 90,0.983),
		new TemperatureCorrelationDataRow(75, 50,1.029),
		new TemperatureCorrelationDataRow(75, 55,1.024),
		new TemperatureCorrelationDataRow(75, 60,1.019),
		new TemperatureCorrelationDataRow(75, 65,1.015),
		new TemperatureCorrelationDataRow(75, 70,1.010),
		new TemperatureCorrelationDataRow(75, 75,1.005),
		new TemperatureCorrelationDataRow(75, 80,1.000),
		new TemperatureCorrelationDataRow(75, 85,0.996),
		new TemperatureCorrelationDataRow(75, 90,0.991),
		new TemperatureCorrelationDataRow(80, 50,1.038),
		new TemperatureCorrelationDataRow(80, 55,1.033),
		new TemperatureCorrelationDataRow(80, 60,1.028),
		new TemperatureCorrelationDataRow(80, 65,1.023),
		new TemperatureCorrelationDataRow(80, 70,1.018),
		new TemperatureCorrelationDataRow(80, 75,1.013),
		new TemperatureCorrelationDataRow(80, 80,1.009),
		new TemperatureCorrelationDataRow(80, 85,1.004),
		new TemperatureCorrelationDataRow(80, 90,0.999),
		new TemperatureCorrelationDataRow(85, 50,1.046),
		new TemperatureCorrelationDataRow(85, 55,1.041),
		new TemperatureCorrelationDataRow(85, 60,1.036),
		new TemperatureCorrelationDataRow(85, 65,1.031),
		new TemperatureCorrelationDataRow(85, 70,1.026),
		new TemperatureCorrelationDataRow(85, 75,1.022),
		new TemperatureCorrelationDataRow(85, 80,1.017),
		new TemperatureCorrelationDataRow(85, 85,1.012),
		new TemperatureCorrelationDataRow(85, 90,1.008),
		new TemperatureCorrelationDataRow(90, 50,1.055),
		new TemperatureCorrelationDataRow(90, 55,1.050),
		new TemperatureCorrelationDataRow(90, 60,1.045),
		new TemperatureCorrelationDataRow(90, 65,1.040),
		new TemperatureCorrelationDataRow(90, 70,1.035),
		new TemperatureCorrelationDataRow(90, 75,1.030),
		new TemperatureCorrelationDataRow(90, 80,1.025),
		new TemperatureCorrelationDataRow(90, 85,1.020),
		new TemperatureCorrelationDataRow(90, 90,1.016),
		new TemperatureCorrelationDataRow(95, 50,1.063),
		new TemperatureCorrelationDataRow(95, 55,1.058),
		new TemperatureCorrelationDataRow(95, 60,1.053),
		new TemperatureCorrelationDataRow(95, 65,1.048),
		new TemperatureCorrelationDataRow(95, 70,1.043),
		new TemperatureCorrelationDataRow(95, 75,1.038),
		new TemperatureCorrelationDataRow(95, 80,1.033),
		new TemperatureCorrelationDataRow(95, 85,1.028),
		new TemperatureCorrelationDataRow(95, 90,1.024),
		new TemperatureCorrelationDataRow(100, 50,1.072),
		new TemperatureCorrelationDataRow(100, 55,1.066),
		new TemperatureCorrelationDataRow(100, 60,1.061),
		new TemperatureCorrelationDataRow(100, 65,1.056),
		new TemperatureCorrelationDataRow(100, 70,1.051),
		new TemperatureCorrelationDataRow(100, 75,1.046),
		new TemperatureCorrelationDataRow(100, 80,1.041),
		new TemperatureCorrelationDataRow(100, 85,1.037),
		new TemperatureCorrelationDataRow(100, 90,1.032),
		new TemperatureCorrelationDataRow(105, 50,1.080),
		new TemperatureCorrelationDataRow(105, 55,1.075),
		new TemperatureCorrelationDataRow(105, 60,1.070),
		new TemperatureCorrelationDataRow(105, 65,1.064),
		new TemperatureCorrelationDataRow(105, 70,1.059),
		new TemperatureCorrelationDataRow(105, 75,1.054),
		new TemperatureCorrelationDataRow(105, 80,1.050),
		new TemperatureCorrelationDataRow(105, 85,1.045),
		new TemperatureCorrelationDataRow(105, 90,1.040),
		new TemperatureCorrelationDataRow(110, 50,1.088),
		new TemperatureCorrelationDataRow(110, 55,1.083),
		new TemperatureCorrelationDataRow(110, 60,1.078),
		new TemperatureCorrelationDataRow(110, 65,1.073),
		new TemperatureCorrelationDataRow(110, 70,1.068),
		new TemperatureCorrelationDataRow(110, 75,1.063),
		new TemperatureCorrelationDataRow(110, 80,1.058),
		new TemperatureCorrelationDataRow(110, 85,1.053),
		new TemperatureCorrelationDataRow(110, 90,1.048)
	};
			#endregion // factors

			/// <summary>
			/// looks up the factor for the temperatures rounded to 5 degree intervals, limited to the table range
			/// </summary>
			/// <param name="insideTempF"></param>
			/// <param name="outsideTempF"></param>
			/// <param name="isDepressurize"></param>
			/// <returns></returns>
			public static double EstimateTemperatureFactor(int insideTempF, int outsideTempF, bool isDepressurize)
			{
				double returnFactor = 1;
				int roundedInsideTemp = Convert.ToInt32((Math.Round((double)insideTempF / 5) * 5));
				int roundedOutsideTemp = Convert.ToInt32(Math.Round((double)outsideTempF / 5) * 5);

				if (roundedInsideTemp < 50) roundedInsideTemp = 50;
				else if (roundedInsideTemp > 90) roundedInsideTemp = 90;

				if (roundedOutsideTemp < -20) roundedOutsideTemp = -20;
				else if (roundedOutsideTemp > 110) roundedOutsideTemp = 110;

				if (isDepressurize)
					returnFactor = DepressurizationFactors.Where(f => f.InsideTempF == roundedInsideTemp && f.OutsideTempF == roundedOutsideTemp).FirstOrDefault().Factor;
				else
					returnFactor = PressurizationFactors.Where(f => f.InsideTempF == roundedInsideTemp && f.OutsideTempF == roundedOutsideTemp).FirstOrDefault().Factor;

				return returnFactor;
			}


			public class TemperatureCorrelationDataRow
			{
				public int InsideTempF { get; set; }
				public int OutsideTempF { get; set; }
				public double Factor { get; set; }

				public TemperatureCorrelationDataRow(int outside, int inside, double factor)
				{
					this.OutsideTempF = outside;
					this.InsideTempF = inside;
					this.Factor = factor;
				}
			}
		}
		#endregion
    }

	
}
