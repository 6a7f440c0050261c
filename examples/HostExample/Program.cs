// Does the host's part that NinjaTrader does: loads the indicator on an instrument, moves it
// through its states and hands it a few bars of trades. What the indicator prints and logs goes
// to the console.
using System;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.Indicators;

namespace HostExample
{
    public static class Program
    {
        public static void Main()
        {
            var indicator = new SelmeRen
            {
                Instrument = new Instrument { FullName = "ES 03-27", MasterInstrument = new MasterInstrument { TickSize = 0.25 } },
                Bars = new Bars()
            };
            indicator.SetState(State.SetDefaults);
            indicator.SetState(State.Configure);
            indicator.SetState(State.DataLoaded);
            indicator.SetState(State.Historical);

            var time = new DateTime(2026, 12, 1, 9, 30, 0);
            for (int bar = 0; bar < 3; bar++, time = time.AddMinutes(1))
            {
                double open = 5000 + bar;
                indicator.Bars.Add(time, open, open + 1, open - 0.5, open + 0.75);
                indicator.CurrentBar = bar;
                for (int trade = 0; trade < 6; trade++)
                {
                    double price = open - 0.5 + trade * 0.25;
                    indicator.IsFirstTickOfBar = trade == 0;
                    indicator.MarketData(new MarketDataEventArgs { MarketDataType = MarketDataType.Last, Time = time, Price = price, Bid = price, Ask = price + 0.25, Volume = 10 });
                }
                indicator.BarUpdate();
            }

            indicator.SetState(State.Terminated);
        }
    }
}
