// Stand-in for the NinjaTrader 8 platform (NinjaTrader.Core): only the members this project calls,
// written from its callers.
namespace NinjaTrader.Core
{
    public static class Globals
    {
        /// <summary>Crypto volumes are kept as whole units of 10^-8 of a coin.</summary>
        private const double CryptocurrencyVolumeUnit = 1e-8;

        private static SharpDX.DirectWrite.Factory _directWriteFactory;

        /// <summary>Created on first use; DirectWrite exists on Windows only.</summary>
        public static SharpDX.DirectWrite.Factory DirectWriteFactory
        {
            get { return _directWriteFactory ?? (_directWriteFactory = new SharpDX.DirectWrite.Factory()); }
        }

        public static double ToCryptocurrencyVolume(long volume)
        {
            return volume * CryptocurrencyVolumeUnit;
        }
    }
}
