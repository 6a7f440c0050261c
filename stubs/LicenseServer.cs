// Stand-in for the vendor's licence server, which cannot be reached from here. It refuses every
// licence, whatever it is asked.
namespace NinjaTrader.NinjaScript.AddOns
{
    public static class LicenseServer
    {
        /// <summary>True when the server grants the product's licence to the machine.</summary>
        public static bool Validate(string product, string vendor, string licenseToken, string machineId)
        {
            return false;
        }
    }
}
