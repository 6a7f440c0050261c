// Stand-in for the NinjaTrader 8 platform (NinjaTrader.Data): only the members this project calls,
// written from its callers. The host (a test or the example) fills Bars and hands in trades.
using System;
using System.Collections.Generic;

namespace NinjaTrader.Data
{
    public enum MarketDataType
    {
        Ask,
        Bid,
        Last
    }

    public class MarketDataEventArgs : EventArgs
    {
        public MarketDataType MarketDataType { get; set; }

        public double Price { get; set; }

        public double Bid { get; set; }

        public double Ask { get; set; }

        public long Volume { get; set; }

        public DateTime Time { get; set; }
    }

    public class BarsType
    {
        public string Name { get; set; }
    }

    public class BarsSeries
    {
        public BarsType BarsType { get; set; } = new BarsType { Name = "Tick" };
    }

    /// <summary>
    /// The bars of one data series. A session starts on the first bar and on every bar whose date
    /// differs from the bar before it.
    /// </summary>
    public class Bars
    {
        private struct Bar
        {
            public DateTime Time;
            public double Open, High, Low, Close;
        }

        private readonly List<Bar> _bars = new List<Bar>();

        public BarsSeries BarsSeries { get; } = new BarsSeries();

        public int Count
        {
            get { return _bars.Count; }
        }

        public void Add(DateTime time, double open, double high, double low, double close)
        {
            _bars.Add(new Bar { Time = time, Open = open, High = high, Low = low, Close = close });
        }

        public DateTime GetTime(int index) { return _bars[index].Time; }

        public double GetOpen(int index) { return _bars[index].Open; }

        public double GetHigh(int index) { return _bars[index].High; }

        public double GetLow(int index) { return _bars[index].Low; }

        public double GetClose(int index) { return _bars[index].Close; }

        public bool IsFirstBarOfSessionByIndex(int index)
        {
            return index == 0 || _bars[index].Time.Date != _bars[index - 1].Time.Date;
        }
    }
}
