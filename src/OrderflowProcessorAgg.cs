using System;
using System.Collections.Generic;
using NinjaTrader.Data;
using NinjaTrader.NinjaScript.Indicators;

namespace NinjaTrader.NinjaScript.AddOns
{
    /// <summary>
    /// Builds the order flow of its indicator from trades: one BarData ladder per bar, with volume
    /// and delta carried through the session, and one SessionData per session.
    /// </summary>
    public class OrderflowProcessorAgg
    {
        protected readonly Indicator _indicator;
        /// <summary>
        /// Sessions in the order they began, each with the time of its first bar.
        /// </summary>
        private readonly List<KeyValuePair<DateTime, SessionData>> _sessions = new List<KeyValuePair<DateTime, SessionData>>();
        private SessionData _currentSession;
        private double? _lastTradePrice;
        /// <summary>
        /// Side of the last trade in UpDownTickMode: true ask, false bid, null while no trade has
        /// moved the price yet (such a trade counts as between).
        /// </summary>
        private bool? _lastTradeAtAsk;

        public OrderflowProcessorAgg(Indicator indicator)
        {
            _indicator = indicator;
        }

        public int ImbalanceThresholdInPercent { get; set; }

        /// <summary>
        /// Every trade's volume is multiplied by this.
        /// </summary>
        public int ContractSize { get; set; }

        /// <summary>
        /// Ladder step; with a 0.25 tick and 4 ticks aggregated it is 1.0.
        /// </summary>
        public double LadderTickSize { get; set; }

        /// <summary>
        /// Sides trades by the direction of price instead of by the quote.
        /// </summary>
        public bool UpDownTickMode { get; set; }

        public int ValueAreaInPercent { get; set; }

        public bool EnableValueArea { get; set; }

        /// <summary>
        /// The ladder of each bar by bar index; null for a bar that has had no trade.
        /// </summary>
        public Series<BarData> BarOrderflowData { get; private set; }

        public virtual void OnStateChange()
        {
            if (_indicator.State == State.DataLoaded)
            {
                BarOrderflowData = new Series<BarData>(_indicator, MaximumBarsLookBack.Infinite);
            }
        }

        /// <summary>
        /// Bars and sessions are begun by their first trade in OnMarketData, so a bar update has
        /// nothing to add.
        /// </summary>
        public void OnBarUpdate()
        {
        }

        /// <summary>
        /// Adds one trade to the bar at CurrentBar and to its session.
        /// </summary>
        public virtual void OnMarketData(MarketDataEventArgs e)
        {
            int barIndex = _indicator.CurrentBar;
            decimal price = RoundToTickSize(e.Price);
            long volume = e.Volume * ContractSize;

            BarData barData = BarOrderflowData.GetValueAt(barIndex);
            if (barData == null)
            {
                barData = new BarData(_indicator.Time.GetValueAt(barIndex), (decimal)LadderTickSize, 0, ImbalanceThresholdInPercent, ValueAreaInPercent, EnableValueArea);
                if (_currentSession == null || _indicator.Bars.IsFirstBarOfSessionByIndex(barIndex))
                {
                    _currentSession = new SessionData((decimal)LadderTickSize);
                    _sessions.Add(new KeyValuePair<DateTime, SessionData>(barData.TimeStamp, _currentSession));
                }
                else
                {
                    BarData previous = BarOrderflowData.GetValueAt(barIndex - 1);
                    if (previous != null)
                    {
                        barData.VolumeCum = previous.VolumeCum;
                        barData.DeltaCum = previous.DeltaCum;
                    }
                }
                BarOrderflowData[0] = barData;
            }

            if (UpDownTickMode)
            {
                e = SideByTick(e);
            }

            // The bar's first trade must find the ladder empty, as it seeds Open and the POCs.
            if (barData.BarLadder.Keys.Count > 0)
            {
                barData.BarLadder.FillBlank(price);
            }
            barData.AddTick(price, e, volume);
            _currentSession.UpdateValues(barData, price, e, volume);
        }

        /// <summary>
        /// The session that contains the time: the last one begun at or before it, or an empty one
        /// when none has begun yet.
        /// </summary>
        public SessionData GetSessionData(DateTime time)
        {
            for (int i = _sessions.Count - 1; i >= 0; i--)
            {
                if (_sessions[i].Key <= time)
                {
                    return _sessions[i].Value;
                }
            }
            return new SessionData((decimal)LadderTickSize);
        }

        /// <summary>
        /// The price at the nearest multiple of LadderTickSize; a midpoint rounds away from zero, so
        /// every ladder row gathers the same number of ticks.
        /// </summary>
        public decimal RoundToTickSize(double price)
        {
            decimal step = (decimal)LadderTickSize;
            return Math.Round((decimal)price / step, MidpointRounding.AwayFromZero) * step;
        }

        /// <summary>
        /// A copy of the trade whose quote puts it at the ask when price rose from the last trade,
        /// at the bid when it fell, and on the last trade's side when it did not move.
        /// </summary>
        private MarketDataEventArgs SideByTick(MarketDataEventArgs e)
        {
            if (_lastTradePrice.HasValue && e.Price != _lastTradePrice.Value)
            {
                _lastTradeAtAsk = e.Price > _lastTradePrice.Value;
            }
            _lastTradePrice = e.Price;

            var sided = new MarketDataEventArgs { MarketDataType = e.MarketDataType, Time = e.Time, Price = e.Price, Volume = e.Volume, Bid = e.Price, Ask = e.Price };
            if (_lastTradeAtAsk == true)
            {
                sided.Bid = e.Price - LadderTickSize;
            }
            else if (_lastTradeAtAsk == false)
            {
                sided.Ask = e.Price + LadderTickSize;
            }
            return sided;
        }
    }
}
