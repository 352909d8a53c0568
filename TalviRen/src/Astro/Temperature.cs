using System;

namespace TalviRen.Astro
{

	/// <summary>
	/// A temperature record; this implementation interally saves Celsius and allows
	/// conversion to Fahrenheit.
	/// </summary>
	public struct Temperature
	{
		/// <summary>
		/// This is the only state, so a default Temperature is 0 C.
		/// </summary>
		double _celsius;
		private Temperature(double celsius)
		{
			_celsius = celsius;
		}

		/// <summary>
		/// Temperature from Celsius
		/// </summary>
		/// <param name="celsius">Celsius</param>
		/// <returns>Temperature</returns>
		public static Temperature FromCelsius(double celsius)
		{
			return new Temperature(celsius);
		}

		/// <summary>
		/// Temperature from Fahrenheit.
		/// </summary>
		/// <param name="fahrenheit">Fahrenheit</param>
		/// <returns>Temperature</returns>
		public static Temperature FromFahrenheit(double fahrenheit)
		{
			return new Temperature(FahrenheitToCelsius(fahrenheit));
		}

		/// <summary>
		/// Get/set Celsius
		/// </summary>
		public double Celsius
		{
			get { return _celsius; }
			private set { _celsius = value; }
		}

		/// <summary>
		/// Get Fahrenheit
		/// </summary>
		public double Fahrenheit
		{
			get { return CelsiusToFahrenheit(Celsius); }
		}

		/// <summary>
		/// Equality comparison
		/// </summary>
		/// <param name="obj">Object to check equality with</param>
		/// <returns>Equality</returns>
		public override bool Equals(object obj)
		{
			// Boxed Temperature values only; any other type, or null, gives false.
			return obj is Temperature && Equals((Temperature)obj);
		}

		/// <summary>
		/// Equality comparison
		/// </summary>
		/// <param name="other">Other</param>
		/// <returns>Equality</returns>
		public bool Equals(Temperature other)
		{
			// object.Equals boxes both values, so NaN equals NaN here, unlike the == operator.
			return object.Equals(_celsius, other._celsius);
		}

		/// <summary>
		/// Hash code.
		/// </summary>
		/// <returns>Hash code</returns>
		public override int GetHashCode()
		{
			int hash = 0;
			// Multiplying keeps equal values equal and lets the int overflow wrap silently.
			hash += 1000000007 * _celsius.GetHashCode();
			return hash;
		}

		/// <summary>
		/// Addition operator
		/// </summary>
		/// <param name="left">Left</param>
		/// <param name="right">Right</param>
		/// <returns>Result</returns>
		public static Temperature operator +(Temperature left, Temperature right)
		{
			// Adding absolute temperatures in Celsius: 10 C + 10 C gives 20 C.
			return new Temperature(left.Celsius + right.Celsius);
		}

		/// <summary>
		/// Subtraction operator
		/// </summary>
		/// <param name="left">Left</param>
		/// <param name="right">Right</param>
		/// <returns>Result</returns>
		public static Temperature operator -(Temperature left, Temperature right)
		{
			return new Temperature(left.Celsius - right.Celsius);
		}

		/// <summary>
		/// Less than
		/// </summary>
		/// <param name="left">Left</param>
		/// <param name="right">Right</param>
		/// <returns>Truth</returns>
		public static bool operator <(Temperature left, Temperature right)
		{
			return left.Celsius < right.Celsius;
		}

		/// <summary>
		/// Greater than
		/// </summary>
		/// <param name="left">Left</param>
		/// <param name="right">Right</param>
		/// <returns>Truth</returns>
		public static bool operator >(Temperature left, Temperature right)
		{
			return left.Celsius > right.Celsius;
		}

		/// <summary>
		/// Equality
		/// </summary>
		/// <param name="left">Left</param>
		/// <param name="right">Right</param>
		/// <returns>Truth</returns>
		public static bool operator ==(Temperature left, Temperature right)
		{
			// This uses double ==, so NaN is unequal to itself and 0.0 equals -0.0.
			return (left.Celsius == right.Celsius);
		}

		/// <summary>
		/// Inequality
		/// </summary>
		/// <param name="left">Left</param>
		/// <param name="right">Right</param>
		/// <returns>Truth</returns>
		public static bool operator !=(Temperature left, Temperature right)
		{
			return !(left.Celsius == right.Celsius);
		}

		/// <summary>
		/// Convert Fahrenheit to Celsius.
		/// </summary>
		/// <param name="fahrenheit">Fahrenheit</param>
		/// <returns>Celsius</returns>
		public static double FahrenheitToCelsius(double fahrenheit)
		{
			// For example 212 F gives (212 - 32) * 5 / 9, which is 100 C.
			return (fahrenheit - 32) * 5 / 9;
		}

		/// <summary>
		/// Convert Celsius to Fahrenheit.
		/// </summary>
		/// <param name="celsius">Celsius</param>
		/// <returns>Fahrenheit</returns>
		public static double CelsiusToFahrenheit(double celsius)
		{
			return celsius * 9 / 5 + 32;
		}

		/// <summary>
		/// Convert delta temperature from Celsius to Fahrenheit.
		/// </summary>
		/// <param name="deltaCelsius">Delta in Celsius</param>
		/// <returns>Delta in Fahrenheit</returns>
		public static double DeltaCelsiusToFahrenheit(double deltaCelsius)
		{
			// Differences need no 32 offset; a change of 10 C is a change of 18 F.
			return deltaCelsius * 9 / 5;
		}

		/// <summary>
		/// Convert delta temperature from Fahrenheit to Celsius.
		/// </summary>
		/// <param name="deltaFahrenheit">Delta in Fahrenheit</param>
		/// <returns>Delta in Celsius</returns>
		public static double DeltaFahrenheitToCelsius(double deltaFahrenheit)
		{
			return deltaFahrenheit * 5 / 9;
		}
	}
}
