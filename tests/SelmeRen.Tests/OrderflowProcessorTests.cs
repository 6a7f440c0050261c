using System;
using System.Linq;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.AddOns;
using NinjaTrader.NinjaScript.Indicators;
using Xunit;

namespace SelmeRen.Tests
{
    public class OrderflowProcessorTests
    {
        private static readonly DateTime Day1 = new DateTime(2026, 12, 1, 9, 30, 0);
        private static readonly DateTime Day2 = new DateTime(2026, 12, 2, 9, 30, 0);

        private readonly Indicator _indicator = new Indicator
        {
            Bars = new Bars(),
            Instrument = new Instrument { MasterInstrument = new MasterInstrument { TickSize = 0.25 } },
            State = State.DataLoaded
        };

        private OrderflowProcessorAgg Processor(double ladderTickSize = 0.25, int contractSize = 1, bool upDownTickMode = false)
        {
            var processor = new OrderflowProcessorAgg(_indicator)
            {
                ImbalanceThresholdInPercent = 300,
                ContractSize = contractSize,
                LadderTickSize = ladderTickSize,
                UpDownTickMode = upDownTickMode,
                ValueAreaInPercent = 70,
                EnableValueArea = true
            };
            processor.OnStateChange();
            return processor;
        }

        /// <summary>The host opens a bar, then hands the processor its trades.</summary>
        private BarData Bar(OrderflowProcessorAgg processor, DateTime time, params (double price, double bid, double ask, long volume)[] trades)
        {
            _indicator.Bars.Add(time, trades[0].price, trades.Max(t => t.price), trades.Min(t => t.price), trades.Last().price);
            _indicator.CurrentBar = _indicator.Bars.Count - 1;
            foreach (var trade in trades)
            {
                processor.OnMarketData(new MarketDataEventArgs { MarketDataType = MarketDataType.Last, Time = time, Price = trade.price, Bid = trade.bid, Ask = trade.ask, Volume = trade.volume });
            }
            return processor.BarOrderflowData.GetValueAt(_indicator.CurrentBar);
        }

        [Fact]
        public void TradesBuildTheBarLadder()
        {
            var bar = Bar(Processor(), Day1,
                (100.00, 100.00, 100.25, 5),
                (100.25, 100.00, 100.25, 12),
                (100.50, 100.25, 100.50, 3),
                (100.25, 100.25, 100.25, 4),
                (100.00, 100.00, 100.25, 6));

            Assert.Equal(11, bar.BarLadder[100.00m].VolumeBid);
            Assert.Equal(12, bar.BarLadder[100.25m].VolumeAsk);
            Assert.Equal(4, bar.BarLadder[100.25m].VolumeBetween);
            Assert.Equal(3, bar.BarLadder[100.50m].VolumeAsk);
            Assert.Equal((30L, 4L, 10L, -5L), (bar.Volume, bar.Delta, bar.DeltaMax, bar.DeltaMin));
            Assert.Equal((100.00m, 100.50m, 100.00m, 100.00m), (bar.Open, bar.High, bar.Low, bar.Close));
            Assert.Equal(100.25m, bar.PocPrice);
            Assert.Equal((100.00m, 100.25m), (bar.ValueAreaLow, bar.ValueAreaHigh));

            // Untraded prices inside the bar get empty rows; the traded ones alone set the rest.
            var gapped = Bar(Processor(), Day1, (100.75, 100.50, 100.75, 7), (100.00, 100.00, 100.25, 5), (100.75, 100.50, 100.75, 1));
            Assert.Equal(new[] { 100.00m, 100.25m, 100.50m, 100.75m }, gapped.BarLadder.Keys.ToArray());
            Assert.Equal((0L, 0L), (gapped.BarLadder[100.25m].Volume, gapped.BarLadder[100.50m].Volume));
            Assert.Equal((100.75m, 100.75m), (gapped.Open, gapped.PocPrice));
            Assert.Equal((100.00m, 100.75m), (gapped.ValueAreaLow, gapped.ValueAreaHigh));
        }

        [Fact]
        public void CumulativeVolumeAndDeltaCarryThroughTheSessionAndRestartWithTheNext()
        {
            var processor = Processor();
            var first = Bar(processor, Day1, (100.25, 100.00, 100.25, 10));
            var second = Bar(processor, Day1.AddMinutes(1), (100.00, 100.00, 100.25, 4));
            var nextSession = Bar(processor, Day2, (101.00, 101.00, 101.25, 3));

            Assert.Equal((10L, 10L), (first.VolumeCum, first.DeltaCum));
            Assert.Equal((14L, 6L), (second.VolumeCum, second.DeltaCum));
            Assert.Equal((3L, -3L), (nextSession.VolumeCum, nextSession.DeltaCum));
        }

        [Fact]
        public void SessionDataKeepsMaximaAndProfileAndIsFoundByTime()
        {
            var processor = Processor();
            Bar(processor, Day1, (100.25, 100.00, 100.25, 10), (100.00, 100.00, 100.25, 2));
            Bar(processor, Day1.AddMinutes(1), (100.25, 100.00, 100.25, 5), (100.00, 100.00, 100.25, 7));
            Bar(processor, Day2, (101.00, 101.00, 101.25, 3));

            var session = processor.GetSessionData(Day1.AddMinutes(5));
            Assert.Equal(15, session.VolumeProfile[100.25m].VolumeAsk);
            Assert.Equal(9, session.VolumeProfile[100.00m].VolumeBid);
            Assert.Equal(24, session.TotalVolume);
            Assert.Equal(15, session.MaxVolume);
            Assert.Equal(12, session.MaxVolumeInBar);
            Assert.Equal(24, session.MaxCumVolumeInBar);
            Assert.Equal(10, session.MaxAskInBar);
            Assert.Equal((100.00m, 100.25m), (session.Low, session.High));

            var nextSession = processor.GetSessionData(Day2.AddHours(1));
            Assert.NotSame(session, nextSession);
            Assert.Equal(3, nextSession.TotalVolume);

            var beforeAny = processor.GetSessionData(Day1.AddDays(-1));
            Assert.Equal(0, beforeAny.TotalVolume);
            Assert.Empty(beforeAny.VolumeProfile.Keys);
        }

        [Fact]
        public void AggregatedTicksGatherEqualRowsOnTheLadderStep()
        {
            // Two ticks a row: a midpoint rounds away from zero, never to the even row.
            var bar = Bar(Processor(ladderTickSize: 0.5), Day1,
                (99.75, 99.50, 99.75, 1), (100.00, 99.75, 100.00, 2), (100.25, 100.00, 100.25, 4),
                (100.50, 100.25, 100.50, 8), (100.75, 100.50, 100.75, 16), (101.00, 100.75, 101.00, 32));

            Assert.Equal(new[] { 100.0m, 100.5m, 101.0m }, bar.BarLadder.Keys.ToArray());
            Assert.Equal((3L, 12L, 48L), (bar.BarLadder[100.0m].VolumeAsk, bar.BarLadder[100.5m].VolumeAsk, bar.BarLadder[101.0m].VolumeAsk));
        }

        [Fact]
        public void UpDownTickModeSidesTradesByPriceDirection()
        {
            // The quotes say "at the bid" every time; in this mode only the price moves count.
            var bar = Bar(Processor(upDownTickMode: true), Day1,
                (100.00, 100.00, 100.25, 1),
                (100.25, 100.25, 100.50, 2),
                (100.25, 100.25, 100.50, 3),
                (100.00, 100.00, 100.25, 4),
                (100.00, 100.00, 100.25, 5));

            Assert.Equal(1, bar.BarLadder[100.00m].VolumeBetween);
            Assert.Equal((5L, 0L), (bar.BarLadder[100.25m].VolumeAsk, bar.BarLadder[100.25m].VolumeBid));
            Assert.Equal((9L, 0L), (bar.BarLadder[100.00m].VolumeBid, bar.BarLadder[100.00m].VolumeAsk));
        }

        [Fact]
        public void ContractSizeMultipliesEveryTrade()
        {
            var bar = Bar(Processor(contractSize: 10), Day1, (100.25, 100.00, 100.25, 3), (100.00, 100.00, 100.25, 1));

            Assert.Equal((30L, 10L, 40L), (bar.VolumeAsk, bar.VolumeBid, bar.VolumeCum));
        }

        [Fact]
        public void BuiltBarReportsImbalancesAndZeroPrints()
        {
            var bar = Bar(Processor(), Day1,
                (100.00, 100.00, 100.25, 2),
                (100.25, 100.00, 100.25, 10),
                (100.50, 100.50, 100.75, 9),
                (100.75, 100.75, 101.00, 1));

            // 10 at the ask against 2 at the bid below is 500 %, above the 300 % threshold.
            Assert.True(bar.CheckAskImbalance(100.25m));
            Assert.False(bar.CheckAskImbalance(100.00m));
            // 9 at the bid against no ask above counts against zero; 1 against none does too.
            Assert.True(bar.CheckBidImbalance(100.50m));
            Assert.False(bar.CheckBidImbalance(100.25m));
            Assert.Equal(1, bar.AskImbalancesCount);
            Assert.True(bar.CheckZeroPrintAsk(100.50m));
            Assert.False(bar.CheckZeroPrintAsk(100.25m));
            Assert.True(bar.CheckZeroPrintBid(100.25m));
            Assert.False(bar.CheckZeroPrintBid(101.00m));
        }

        [Fact]
        public void LicensedProcessorIsRefusedLogsItAndBuildsNoBar()
        {
            var processor = new OrderflowProcessorAggWithLicenseManager(_indicator, "SelmeRen", "Garsavex", null, null) { LadderTickSize = 0.25, ContractSize = 1 };
            processor.OnStateChange();

            Assert.Null(Bar(processor, Day1, (100.25, 100.00, 100.25, 10)));
            Assert.Contains(_indicator.Logged, entry => entry.StartsWith("Error: ") && entry.Contains("licence was refused"));
        }
    }
}
