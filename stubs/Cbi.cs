// Stand-in for the NinjaTrader 8 platform (NinjaTrader.Cbi): only the members this project calls,
// written from its callers.
using System;

namespace NinjaTrader.Cbi
{
    public enum LogLevel
    {
        Warning,
        Error
    }

    public enum InstrumentType
    {
        Future,
        Crypto
    }

    public class MasterInstrument
    {
        public double TickSize { get; set; }

        public InstrumentType InstrumentType { get; set; }

        /// <summary>The price at the nearest multiple of TickSize.</summary>
        public double RoundToTickSize(double price)
        {
            return Math.Round(Math.Round(price / TickSize) * TickSize, 10);
        }
    }

    public class Instrument
    {
        public string FullName { get; set; }

        public MasterInstrument MasterInstrument { get; set; }
    }
}
