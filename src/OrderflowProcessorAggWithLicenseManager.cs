using System;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.NinjaScript.Indicators;

namespace NinjaTrader.NinjaScript.AddOns
{
    /// <summary>
    /// The order-flow processor behind the vendor's licence: when the indicator reaches
    /// DataLoaded it asks the licence server, and while the licence is not granted it processes
    /// no trade.
    /// </summary>
    public class OrderflowProcessorAggWithLicenseManager : OrderflowProcessorAgg
    {
        private readonly string _product;
        private readonly string _vendor;
        private readonly string _licenseToken;
        private readonly string _machineId;
        private bool _licensed;

        /// <summary>
        /// A null licenseToken means the indicator's LicenseToken setting, a null machineId this
        /// machine's name.
        /// </summary>
        public OrderflowProcessorAggWithLicenseManager(Indicator indicator, string product, string vendor, string licenseToken, string machineId)
            : base(indicator)
        {
            _product = product;
            _vendor = vendor;
            _licenseToken = licenseToken;
            _machineId = machineId;
        }

        public override void OnStateChange()
        {
            if (_indicator.State == State.DataLoaded)
            {
                string licenseToken = _licenseToken ?? _indicator.GetType().GetProperty("LicenseToken")?.GetValue(_indicator) as string;
                string machineId = _machineId ?? Environment.MachineName;
                _licensed = LicenseServer.Validate(_product, _vendor, licenseToken, machineId);
                if (!_licensed)
                {
                    _indicator.Log(string.Format("{0}: the licence was refused by the {1} licence server for machine {2}; no order flow is processed.", _product, _vendor, machineId), LogLevel.Error);
                }
            }
            base.OnStateChange();
        }

        public override void OnMarketData(MarketDataEventArgs e)
        {
            if (_licensed)
            {
                base.OnMarketData(e);
            }
        }
    }
}
