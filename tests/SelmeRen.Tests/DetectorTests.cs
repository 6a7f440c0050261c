/*
 * Runs three of the footprint indicator's private detectors by reflection, on an indicator built
 * without its constructor. The test constructor fills in the private fields the detectors read.
 * For each of five features it registers a ZoneManagerSettings, a ZoneManager2 and a buy and a
 * sell series. Bar appends a bar whose prices come from its trades, points CurrentBar at it, and
 * feeds each trade to the processor. Detect then resets that bar's values, advances every zone
 * manager, and invokes the named detector. Each test builds its bars in order and checks the zones
 * and series values left on the last one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.AddOns;
using NinjaTrader.NinjaScript.Indicators;
using Xunit;
using FootprintIndicator = NinjaTrader.NinjaScript.Indicators.SelmeRen;

namespace SelmeRen.Tests
{
    /// <summary>
    /// The indicator's defaults are WPF brushes, which cannot load here, so the detectors run on an
    /// indicator whose fields are set as its Configure and DataLoaded states set them, for the
    /// features under test. Trades go through the processor; each detector then runs on the bar
    /// as DetectZones runs it, after the bar's values are reset and the zone managers updated.
    /// </summary>
    public class DetectorTests
    {
        /// <summary>
        /// Bars are stamped this day one minute apart, so all of them fall in one session and
        /// IsFirstBarOfSessionByIndex is true only for bar 0.
        /// </summary>
        private static readonly DateTime Day1 = new DateTime(2026, 12, 1, 9, 30, 0);
        /// <summary>
        /// GetUninitializedObject skips every constructor and field initializer. Each field a
        /// detector reads must therefore be set by reflection below; anything left out stays null
        /// or zero.
        /// </summary>
        private readonly FootprintIndicator _indicator = (FootprintIndicator)RuntimeHelpers.GetUninitializedObject(typeof(FootprintIndicator));
        private readonly OrderflowProcessorAgg _processor;
        private readonly Dictionary<string, ZoneManagerSettings> _featureSettings = new Dictionary<string, ZoneManagerSettings>();
        private readonly List<ZoneManager2> _allZones = new List<ZoneManager2>();
        private readonly Dictionary<string, Series<double>> _allSeries = new Dictionary<string, Series<double>>();

        public DetectorTests()
        {
            _indicator.Bars = new Bars();
            _indicator.Instrument = new Instrument { MasterInstrument = new MasterInstrument { TickSize = 0.25 } };
            _indicator.State = State.DataLoaded;
            _processor = new OrderflowProcessorAgg(_indicator) { ImbalanceThresholdInPercent = 300, ContractSize = 1, LadderTickSize = 0.25 };
            // OnStateChange runs only after State is DataLoaded and the threshold, contract size
            // and ladder tick are set, so it sees those values.
            _processor.OnStateChange();
            Set(typeof(SelreRaFootprintBase), "_processor", _processor);
            // LadderTickSize is a non-public property of the base class, not a field, so it goes
            // through GetProperty rather than Set.
            typeof(SelreRaFootprintBase).GetProperty("LadderTickSize", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_indicator, 0.25);
            // Values has no setter and its initializer never ran, so its backing field is given a
            // fresh list.
            Set(typeof(Indicator), "<Values>k__BackingField", new List<Series<double>>());
            Set(typeof(FootprintIndicator), "_featureSettings", _featureSettings);
            Set(typeof(FootprintIndicator), "_allZones", _allZones);
            Set(typeof(FootprintIndicator), "_allSeries", _allSeries);
            foreach (var feature in new[] { "Stacked Imbalance", "Inverse Imbalance", "Garsavex Ratio Px Defense", "Garsavex Ratio Px Exhaustion", "RestingLiquidity" })
            {
                // Order is read before the Add, so it equals the index the feature's manager gets
                // in _allZones, the index Zones uses.
                _featureSettings[feature] = new ZoneManagerSettings { Order = _allZones.Count };
                _allZones.Add(ZoneManager2Tests.NewZoneManager(_indicator, LevelDrawMode.Fixed, 1));
                Series(feature + " Buy");
                Series(feature + " Sell");
            }
            foreach (var field in new[] { "_garsavexRatioBuyValue", "_garsavexRatioSellValue", "_restingLiquidityBuyValue", "_restingLiquiditySellValue" })
                Set(typeof(FootprintIndicator), field, new Series<double>(_indicator, MaximumBarsLookBack.Infinite));
            _indicator.SignalSpacing = 1;
        }

        private void Set(Type type, string field, object value)
        {
            type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_indicator, value);
        }

        /// <summary>
        /// Besides the entry in _allSeries, each call adds two series to Values, so the five
        /// features add twenty in all.
        /// </summary>
        private void Series(string id)
        {
            _allSeries[id] = new Series<double>(_indicator, MaximumBarsLookBack.Infinite);
            _indicator.Values.Add(new Series<double>(_indicator, MaximumBarsLookBack.Infinite));
            _indicator.Values.Add(new Series<double>(_indicator, MaximumBarsLookBack.Infinite));
        }

        /// <summary>Opens a bar with these trades (none leaves it without order flow) and returns its ladder.</summary>
        private BarData Bar(params (double price, double bid, double ask, long volume)[] trades)
        {
            // A bar with no trades is a flat 100.0 bar the processor never sees. Otherwise the
            // open is the first trade price, the close the last, and the high and low are the
            // extremes: upBar below opens at 100.00 and closes at its 100.50 high.
            var prices = trades.Length == 0 ? new[] { 100.0 } : trades.Select(t => t.price).ToArray();
            _indicator.Bars.Add(Day1.AddMinutes(_indicator.Bars.Count), prices.First(), prices.Max(), prices.Min(), prices.Last());
            // CurrentBar must move to the new bar before the trades go in, since the ladder is
            // then read at CurrentBar.
            _indicator.CurrentBar = _indicator.Bars.Count - 1;
            foreach (var trade in trades)
                _processor.OnMarketData(new MarketDataEventArgs { MarketDataType = MarketDataType.Last, Time = Day1, Price = trade.price, Bid = trade.bid, Ask = trade.ask, Volume = trade.volume });
            return _processor.BarOrderflowData.GetValueAt(_indicator.CurrentBar);
        }

        private void Detect(string detector, BarData barData, params ZoneManager2[] zones)
        {
            // ResetValues and each manager's OnBarUpdate run before every detector call. This lets
            // a test run Detect twice on one bar and expect only the second run's results.
            typeof(FootprintIndicator).GetMethod("ResetValues", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_indicator, new object[] { _indicator.CurrentBar });
            foreach (var zone in _allZones)
                zone.OnBarUpdate(_indicator.CurrentBar);
            // Arguments are the bar index, its ladder, then the zone managers in the order given;
            // DetectImbalanceClustersWithInverse is called with none.
            var args = new object[] { _indicator.CurrentBar, barData }.Concat(zones).ToArray();
            typeof(FootprintIndicator).GetMethod(detector, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_indicator, args);
        }

        private ZoneManager2 Zones(string feature)
        {
            return _allZones[_featureSettings[feature].Order];
        }

        private bool Signalled(Series<double> series)
        {
            // A signal counts only if the series was set at the current bar; a bar that was reset
            // or never set reads as invalid.
            return series.IsValidDataPointAt(_indicator.CurrentBar);
        }

        [Fact]
        public void StackedImbalanceMarksARunThatFollowsTheBarAndNothingAtClusterSizeZero()
        {
            _indicator.EnableStackedImbalance = true;
            _indicator.ImbalanceClusterSize = 2;
            // Two bars without order flow come first, so the bar under test has index 2.
            Bar();
            Bar();
            // An up bar whose ask imbalances at 100.25 and 100.50 run to its high.
            var upBar = Bar((100.00, 100.00, 100.25, 2), (100.25, 100.00, 100.25, 10), (100.50, 100.25, 100.50, 10));

            Detect("DetectImbalanceClustersWithInverse", upBar);
            var zone = Assert.Single(Zones("Stacked Imbalance").GetZonesForBar(2));
            // The run covers 100.25 to 100.50 with IsAsk false, and the buy series takes 100.00,
            // this bar's low.
            Assert.Equal((100.25m, 100.50m, false), (zone.StartPrice, zone.EndPrice, zone.IsAsk.Value));
            Assert.Equal(100.00, _indicator.StackedImbalanceBuy.GetValueAt(2));
            Assert.False(Signalled(_indicator.StackedImbalanceSell));

            // Zero switches the detection off, also for the run still open at the high.
            _indicator.ImbalanceClusterSize = 0;
            // Same bar again with cluster size 0; the preceding reset leaves only what this run
            // writes.
            Detect("DetectImbalanceClustersWithInverse", upBar);
            Assert.Empty(Zones("Stacked Imbalance").GetZonesForBar(2));
            Assert.False(Signalled(_indicator.StackedImbalanceBuy));
            Assert.False(Signalled(_indicator.StackedImbalanceSell));
        }

        [Fact]
        public void GarsavexRatioMarksDefenseOnlyWhereTheExtremeTradedAtTheAsk()
        {
            _indicator.EnableGarsavexRatio = true;
            _indicator.RatioBoundsLow = 0.5f;
            // Ratios below 0.5 or above 2 lie outside these bounds; the bar below gives 1 / 4 =
            // 0.25.
            _indicator.RatioBoundsHigh = 2f;
            Bar();
            Bar();
            // Down bar: 4 at the ask on the high, 1 a tick below: ratio 0.25, a defense.
            var defended = Bar((100.50, 100.25, 100.50, 4), (100.25, 100.00, 100.25, 1), (100.00, 100.00, 100.25, 3));
            Detect("DetectGarsavexRatio", defended, Zones("Garsavex Ratio Px Defense"), Zones("Garsavex Ratio Px Exhaustion"));
            Assert.Equal(0.25, _indicator.GarsavexRatioSellValue.GetValueAt(2));
            // The defense zone starts at 100.75, one 0.25 tick above the bar's 100.50 high.
            Assert.Equal(100.75m, Assert.Single(Zones("Garsavex Ratio Px Defense").GetZonesForBar(2)).StartPrice);

            // Nothing traded at the ask on the high: no ratio, so neither signal.
            var untraded = Bar((100.50, 100.50, 100.75, 4), (100.25, 100.00, 100.25, 1), (100.00, 100.00, 100.25, 3));
            // At 100.50 the trade price equals the bid, so nothing is at the ask on the high, and
            // bar 3 gets neither zone.
            Detect("DetectGarsavexRatio", untraded, Zones("Garsavex Ratio Px Defense"), Zones("Garsavex Ratio Px Exhaustion"));
            Assert.Empty(Zones("Garsavex Ratio Px Defense").GetZonesForBar(3));
            Assert.Empty(Zones("Garsavex Ratio Px Exhaustion").GetZonesForBar(3));
            Assert.False(Signalled(_indicator.GarsavexRatioPxDefenseSell));
        }

        [Fact]
        public void RestingLiquidityNeedsThePreviousBarsOrderFlow()
        {
            _indicator.EnableRestingLiquidity = true;
            // Both later bars take 6 at the ask on 100.25, above this threshold of 5.
            _indicator.RestingLiquidityThreshold = 5;
            // Bar 0 has no trades, so bar 1 has no order flow to compare with.
            Bar();
            // The previous bar has no order flow (no trades): nothing to compare, no signal.
            var afterEmpty = Bar((100.00, 100.00, 100.25, 1), (100.25, 100.00, 100.25, 6), (100.50, 100.25, 100.50, 1));
            Detect("DetectRestingLiquidity", afterEmpty, Zones("RestingLiquidity"));
            Assert.False(Signalled(_indicator.RestingLiquidityBuy));

            // Two up bars that both took 6 at the ask on 100.25.
            var resting = Bar((100.00, 100.00, 100.25, 1), (100.25, 100.00, 100.25, 6), (100.50, 100.25, 100.50, 1));
            Detect("DetectRestingLiquidity", resting, Zones("RestingLiquidity"));
            // Bar 2 compares with bar 1's 6 at 100.25, and its one zone starts at that price.
            Assert.Equal(100.25m, Assert.Single(Zones("RestingLiquidity").GetZonesForBar(2)).StartPrice);
        }
    }
}
