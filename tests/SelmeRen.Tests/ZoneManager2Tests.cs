using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.NinjaScript.Indicators;
using Xunit;

namespace SelmeRen.Tests
{
    public class ZoneManager2Tests
    {
        private static Indicator IndicatorWithBars(params (double open, double high, double low)[] bars)
        {
            var indicator = new Indicator { Bars = new Bars(), Instrument = new Instrument { MasterInstrument = new MasterInstrument { TickSize = 0.25 } } };
            var time = new DateTime(2026, 12, 1, 9, 30, 0);
            foreach (var bar in bars)
            {
                indicator.Bars.Add(time, bar.open, bar.high, bar.low, bar.open);
                time = time.AddMinutes(1);
            }
            return indicator;
        }

        /// <summary>
        /// Both constructors read WPF brushes, which cannot load here, so the fields that the zone
        /// bookkeeping uses are set as the constructor sets them.
        /// </summary>
        internal static ZoneManager2 NewZoneManager(Indicator indicator, LevelDrawMode drawMode, int zoneSize)
        {
            var zones = (ZoneManager2)RuntimeHelpers.GetUninitializedObject(typeof(ZoneManager2));
            void Set(string field, object value) => typeof(ZoneManager2).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(zones, value);
            Set("_indicator", indicator);
            Set("_drawMode", drawMode);
            Set("_boxSize", zoneSize);
            Set("_zonesOpen", new SortedDictionary<int, List<DrawZone>>());
            Set("_zonesFinalized", new SortedDictionary<int, List<DrawZone>>());
            Set("_zonesLock", new ReaderWriterLockSlim());
            return zones;
        }

        private static void BarUpdate(Indicator indicator, ZoneManager2 zones, int barIndex)
        {
            indicator.CurrentBar = barIndex;
            zones.OnBarUpdate(barIndex);
        }

        [Fact]
        public void FixedZoneEndsAfterItsSizeInBarsAndCountsBySide()
        {
            var indicator = IndicatorWithBars((100, 101, 99), (100, 101, 99), (100, 101, 99));
            var zones = NewZoneManager(indicator, LevelDrawMode.Fixed, 3);

            BarUpdate(indicator, zones, 2);
            zones.AddZone(100.5m, 101m, 2, true);
            zones.AddZone(99m, 99.5m, 2);

            var stored = zones.GetZonesForBar(2);
            Assert.Equal(2, stored.Count);
            Assert.All(stored, zone => Assert.Equal(4, zone.BarIndexEnd));
            Assert.Equal(1, zones.GetZonesCountForBar(2, true));
            Assert.Equal(1, zones.GetZonesCountForBar(2, false));

            // A second update of the same bar drops the zones it had, so a rerun adds them anew.
            BarUpdate(indicator, zones, 2);
            Assert.Empty(zones.GetZonesForBar(2));
        }

        [Fact]
        public void UntilTestedZoneStaysOpenUntilALaterBarTradesIntoIt()
        {
            var indicator = IndicatorWithBars((100, 101, 99), (103, 104, 102.5), (103, 103.5, 100.5));
            var zones = NewZoneManager(indicator, LevelDrawMode.UntilTested, 1);

            BarUpdate(indicator, zones, 0);
            zones.AddZone(100m, 101m, 0, false);

            BarUpdate(indicator, zones, 1);
            Assert.Equal(DrawZone.OpenEnd, Assert.Single(zones.GetZonesForBar(0)).BarIndexEnd);

            BarUpdate(indicator, zones, 2);
            Assert.Equal(1, Assert.Single(zones.GetZonesForBar(0)).BarIndexEnd);
        }
    }
}
