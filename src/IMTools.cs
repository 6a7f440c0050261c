/*
 * Static helpers that count ticks between two prices and turn a long volume into display text,
 * optionally shortened with k, M and B suffixes.
 */
using System;
using NinjaTrader.Core;

namespace NinjaTrader.NinjaScript.Indicators
{
	public static class IMTools
	{
		/// <summary>
		/// The distance is absolute and rounded to whole ticks, e.g. 100.25 and 100.00 with tick
		/// size 0.25 gives 1; the decimal overloads convert to double first.
		/// </summary>
		public static int Ticks(double price1, double price2, double tickSize)
        {
            return (int)Math.Round(Math.Abs(price1 - price2) / tickSize);
        }

		public static int Ticks(decimal price1, double price2, double tickSize)
        {
			return Ticks((double)price1, price2, tickSize);
        }

		public static int Ticks(decimal price1, decimal price2, double tickSize)
        {
			return Ticks((double)price1, (double)price2, tickSize);
        }
        
        public static string FormatNumber(this long value, bool useKiloFormat, bool useCryptocurrencyVolume)
        {
            //convert to double
            double number = useCryptocurrencyVolume
                ? Globals.ToCryptocurrencyVolume(value)
                : value;

            // Cryptocurrency volume skips the suffix steps and keeps up to four decimals with kilo
            // format on, or twelve without it.
            if (useCryptocurrencyVolume)
            {
                return number.ToString(useKiloFormat ? 
                    "0.####" 
                    : "0.############");
            }

            //below 10k or inactive kFormat
            if (!useKiloFormat) return number.ToString();

            // Thresholds run from largest down, keeping one decimal from 100 of a unit and two
            // below, e.g. 1,234,567 gives "1.23M" and 123,456,789 gives "123.5M".
            if (Math.Abs(number) >= 100000000000)
            {
                return (number / 1000000000).ToString("0.#B");
            }

            if (Math.Abs(number) >= 1000000000)
            {
                return (number / 1000000000).ToString("0.##B");
            }

            if (Math.Abs(number) >= 100000000)
            {
                return (number / 1000000).ToString("0.#M");
            }

            if (Math.Abs(number) >= 1000000)
            {
                return (number / 1000000).ToString("0.##M");
            }

            if (Math.Abs(number) >= 100000)
            {
                return (number / 1000).ToString("0.#k");
            }

            if (Math.Abs(number) >= 10000)
            {
                return (number / 1000).ToString("0.##k");
            }

            // Values under 10,000 are printed unshortened.
            return number.ToString();
        }
        
	}
}
