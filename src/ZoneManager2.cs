/*
 * Records price zones against chart bars, decides when each zone ends, and paints them as shaded
 * boxes, with a ReaderWriterLockSlim keeping bar updates and rendering apart. For each bar,
 * OnBarUpdate must run first: it resets that bar's zone list and, in UntilTested mode, closes open
 * zones the tested bar has reached. AddZone then appends to that list. In Fixed mode each
 * zone gets a fixed end bar and is stored as finalized at once; otherwise it stays open, reaching
 * to the right edge of the chart, until a later bar touches it. DrawZones walks both stores in
 * ascending bar order and hands each visible zone to DrawRectangle for the pixel maths.
 */
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript;
using SharpDX;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Media;

namespace NinjaTrader.NinjaScript.Indicators
{
    public class ZoneManager2
    {
        /// <summary>
        /// Zones with no end bar yet, keyed by the bar they were added on. SortedDictionary keeps
        /// the keys ascending, and both the finalizing loop and the drawing loop rely on that to
        /// stop early.
        /// </summary>
        private SortedDictionary<int, List<DrawZone>> _zonesOpen;
        /// <summary>
        /// Zones with a fixed end bar: every Fixed zone, plus UntilTested zones once a bar has
        /// touched them.
        /// </summary>
        private SortedDictionary<int, List<DrawZone>> _zonesFinalized;
        /// <summary>
        /// Zones for the bar in _lastBarIndex. The same list object is stored in one of the
        /// dictionaries, so adding to it also updates the stored entry.
        /// </summary>
        private List<DrawZone> _currentZones;
        private LevelDrawMode _drawMode;
        private Indicator _indicator;
        /// <summary>
        /// Length in bars of a Fixed zone; zero turns AddZone into a no-op.
        /// </summary>
        private int _boxSize;
        private byte _signalBoxOpacity;
        /// <summary>
        /// Distance in ticks added to a zone's start price when drawing, multiplied by TickSize: -2
        /// on a 0.25 tick lowers that edge by 0.5.
        /// </summary>
        private decimal _signalBoxOffsetLow;
        private decimal _signalBoxOffsetHigh;
        private bool _drawOnlyOneSide;
        private bool _inverseOneSideDrawing;
        private Brush _colorSell;
        private Brush _colorBuy;
        private int _lastBarIndex;
        public ZoneManagerSettings Settings { get; private set; }

        /// <summary>
        /// Write lock for OnBarUpdate and AddZone, read lock for drawing and counting. The default
        /// policy allows no recursion, so a method holding it must not call another method that
        /// takes it.
        /// </summary>
        private readonly ReaderWriterLockSlim _zonesLock = new ReaderWriterLockSlim();


        /// <summary>
        /// Leaves both one-side options false and Settings at a fresh ZoneManagerSettings, which
        /// then supplies DrawStartOffset, ColorDoji and OutlineOnly.
        /// </summary>
        public ZoneManager2(Indicator indicator, LevelDrawMode drawMode, Brush colorSell, Brush colorBuy, int boxSize, byte signalBoxOpacity, decimal signalBoxOffsetLow, decimal signalBoxOffsetHigh)
        {
            _indicator = indicator;
            _drawMode = drawMode;
            _boxSize = boxSize;
            _signalBoxOpacity = signalBoxOpacity;
            _signalBoxOffsetLow = signalBoxOffsetLow;
            _signalBoxOffsetHigh = signalBoxOffsetHigh;
            _colorSell = colorSell;
            _colorBuy = colorBuy;
            _zonesOpen = new SortedDictionary<int, List<DrawZone>>();
            _zonesFinalized = new SortedDictionary<int, List<DrawZone>>();
            Settings = new ZoneManagerSettings();
        }

        /// <summary>
        /// Takes everything except the tick offsets from settings and keeps the object. Its
        /// DrawStartOffset, ColorDoji and OutlineOnly are read at draw time, so later changes to
        /// them show on the next render.
        /// </summary>
        public ZoneManager2(Indicator indicator, ZoneManagerSettings settings, decimal signalBoxOffsetLow, decimal signalBoxOffsetHigh)
        {
            Settings = settings;
            _indicator = indicator;
            _drawMode = settings.DrawMode;
            _boxSize = settings.ZoneSize;
            _signalBoxOpacity = settings.ZoneOpacity;
            _signalBoxOffsetLow = signalBoxOffsetLow;
            _signalBoxOffsetHigh = signalBoxOffsetHigh;
            _colorSell = settings.ColorSell;
            _colorBuy = settings.ColorBuy;
            _drawOnlyOneSide = settings.DrawOnlyOneSide;
            _inverseOneSideDrawing = settings.InverseOneSideDrawing;
            _zonesOpen = new SortedDictionary<int, List<DrawZone>>();
            _zonesFinalized = new SortedDictionary<int, List<DrawZone>>();
        }

        /// <summary>
        /// barOffset picks which bar, counted back from CurrentBars[0], is tested against open
        /// zones. Any zones already stored under lastBarIndex are dropped, so repeated calls for
        /// the same bar must add its zones again.
        /// </summary>
        public void OnBarUpdate(int lastBarIndex, int barOffset = 0)
        {
            _zonesLock.EnterWriteLock();
            _lastBarIndex = lastBarIndex;
            //clean old list
            try
            {
                _currentZones = new List<DrawZone>();
                if (_drawMode == LevelDrawMode.UntilTested)
                    FinalizeClustersWithoutCurrentBar(barOffset);
                // The list is still empty here, so this removes any entry under _lastBarIndex from
                // the store for the current mode.
                SetLastBarZones(_currentZones);
            }
            finally
            {
                _zonesLock.ExitWriteLock();
            }
        }


        public void AddZone(double low, double high, int barIndexStart, bool? isAsk)
        {
            AddZone((decimal)low, (decimal)high, barIndexStart, isAsk);
        }

        /// <summary>
        /// Appends to the list created by OnBarUpdate, so OnBarUpdate must already have run. isAsk
        /// true draws in the sell colour, false in the buy colour, and null in ColorDoji when it is
        /// set. Left out, the side is buy.
        /// </summary>
        public void AddZone(decimal low, decimal high, int barIndexStart, bool? isAsk = false)
        {
            _zonesLock.EnterWriteLock();
            try
            {
                if (_boxSize == 0)
                    return;

                // Fixed ends the zone _boxSize bars after it starts, counting the start bar:
                // start 100 with size 3 ends at 102. Other modes leave it open (OpenEnd).
                int barIndexFinish = _drawMode == LevelDrawMode.Fixed ? barIndexStart + _boxSize - 1 : DrawZone.OpenEnd;
                DrawZone zone = new DrawZone(low, high, barIndexStart, barIndexFinish, isAsk, null);
                _currentZones.Add(zone);
                // Stores the list again because SetLastBarZones removed the key while the list was
                // empty.
                SetLastBarZones(_currentZones);
            }
            finally
            {
                _zonesLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Returns a new list holding both stores' zones for that key, finalized zones first.
        /// </summary>
        public List<DrawZone> GetZonesForBar(int barIndex)
        {
            _zonesLock.EnterReadLock();
            try
            {
                List<DrawZone> result = new List<DrawZone>();

                if (_zonesFinalized.ContainsKey(barIndex))
                    result.AddRange(_zonesFinalized[barIndex]);

                if (_zonesOpen.ContainsKey(barIndex))
                    result.AddRange(_zonesOpen[barIndex]);
            
                return result;
            }
            finally
            {
                _zonesLock.ExitReadLock();
            }
        }

        public void DrawZones(ChartControl chartControl, ChartScale chartScale)
        {
            DrawZones(chartControl, chartScale, _zonesOpen);
            DrawZones(chartControl, chartScale, _zonesFinalized);
        }

        /// <summary>
        /// Counts zones of the given side keyed at barNumber in both stores. Zones whose IsAsk is
        /// null match neither true nor false and are never counted.
        /// </summary>
        public int GetZonesCountForBar(int barNumber, bool atAsk)
        {
            _zonesLock.EnterReadLock();
            try
            {
                int count = 0;

                List<DrawZone> zonesForBar;
                if (_zonesOpen.TryGetValue(barNumber, out zonesForBar))
                    count += zonesForBar.Count(x => x.IsAsk == atAsk);

                if (_zonesFinalized.TryGetValue(barNumber, out zonesForBar))
                    count += zonesForBar.Count(x => x.IsAsk == atAsk);

                return count;
            }
            finally
            {
                _zonesLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Keys ascend, so the first key past the last visible bar ends the loop. A zone is skipped
        /// when it ended more than one bar before the first visible bar, and open zones are drawn
        /// up to ToIndex.
        /// </summary>
        private void DrawZones(ChartControl chartControl, ChartScale chartScale, SortedDictionary<int, List<DrawZone>> barZones)
        {
            _zonesLock.EnterReadLock();
            try
            {
                foreach (var barIndex in barZones.Keys)
                {
                    if (barIndex > _indicator.ChartBars.ToIndex)
                        break;
                    var zones = barZones[barIndex];
                    foreach (var zone in zones)
                    {
                        if (zone.BarIndexEnd != DrawZone.OpenEnd && zone.BarIndexEnd < _indicator.ChartBars.FromIndex - 1)
                            continue;

                        int barIndexEnd = zone.BarIndexEnd;
                        if (zone.BarIndexEnd == DrawZone.OpenEnd)
                            barIndexEnd = _indicator.ChartBars.ToIndex;
                        // Width is counted from the shifted start, so the right edge still lands
                        // on the end bar: start 100, offset 1 and end 105 give idx 101 and width
                        // 4. Colour: IsAsk true gives sell, false gives buy, and null gives
                        // ColorDoji, or buy when ColorDoji is null.
                        DrawRectangle(chartControl, chartScale, zone.StartPrice + _signalBoxOffsetLow * (decimal)_indicator.TickSize, zone.EndPrice + _signalBoxOffsetHigh * (decimal)_indicator.TickSize, zone.BarIndex + Settings.DrawStartOffset, barIndexEnd - zone.BarIndex - Settings.DrawStartOffset, zone.IsAsk == true ? _colorSell : (zone.IsAsk == false || Settings.ColorDoji == null ? _colorBuy : Settings.ColorDoji), _signalBoxOpacity, zone.IsAsk);
                    }
                }
            }
            finally
            {
                _zonesLock.ExitReadLock();
            }
        }

        /// <summary>
        /// x1 is the midpoint between bars idx-1 and idx, and x2 the midpoint between idx+width and
        /// idx+width+1, so the box covers whole bars. y0 comes from priceStart and y1 from
        /// priceEnd, and y0 - y1 is the height.
        /// </summary>
        private void DrawRectangle(ChartControl chartControl, ChartScale chartScale, decimal priceStart, decimal priceEnd, int idx, int width, Brush color, int signalBoxOpacity, bool? isAsk)
        {
            int y0 = chartScale.GetYByValue((double)priceStart) - 1;
            int y1 = chartScale.GetYByValue((double)priceEnd) - 1;
            int x1 = (chartControl.GetXByBarIndex(_indicator.ChartBars, idx) + chartControl.GetXByBarIndex(_indicator.ChartBars, idx - 1)) / 2;
            int x2 = (chartControl.GetXByBarIndex(_indicator.ChartBars, idx + width + 1) + chartControl.GetXByBarIndex(_indicator.ChartBars, idx + width)) / 2;

            // For one-bar Fixed zones with DrawOnlyOneSide, each side takes half the bar.
            // Without inversion, ask zones keep the left half and bid zones the right; inversion
            // swaps them. A null isAsk equals neither bool, so such a zone keeps full width.
            if (_drawOnlyOneSide && _boxSize == 1 && _drawMode == LevelDrawMode.Fixed)
            {
                if (isAsk == !_inverseOneSideDrawing)
                    x2 += (x1 - x2) / 2;
                if (isAsk == _inverseOneSideDrawing)
                    x1 += (x2 - x1) / 2;
            }

            //fill
            Brush mediaBrush = color.CloneCurrentValue();
            // The clone taken above lets Opacity be set without changing the configured brush,
            // which may be frozen. The percentage becomes 0–1, so 40 gives 0.4.
            mediaBrush.Opacity = signalBoxOpacity / 100.0;
            // The Direct2D brush is made for the current RenderTarget and disposed right after the
            // fill. OutlineOnly zones get no fill.
            if (!Settings.OutlineOnly)
                using (SharpDX.Direct2D1.Brush renderBrush = mediaBrush.ToDxBrush(_indicator.RenderTarget))
                    _indicator.RenderTarget.FillRectangle(new SharpDX.RectangleF(x1, y1, x2 - x1 - 1, y0 - y1), renderBrush);
            //outline
            if (Settings.OutlineOnly)
            {
                // The outline uses twice the fill opacity, so 40 gives 0.8.
                mediaBrush.Opacity = signalBoxOpacity / 50.0;
                using (SharpDX.Direct2D1.Brush renderBrush = mediaBrush.ToDxBrush(_indicator.RenderTarget))
                    _indicator.RenderTarget.DrawRectangle(new SharpDX.RectangleF(x1, y1, x2 - x1 - 1, y0 - y1), renderBrush, 1);
            }
            
        }

        /// <summary>
        /// A zone counts as reached when the tested bar opened at or above its start price and its
        /// low came down to its end price, or opened at or below the end price and its high rose to
        /// the start price. With zone 100–101, open 103 and low 100.5, the zone is reached and ends
        /// at barIndex - 1. It then moves to the finalized store under the same key.
        /// </summary>
        private void FinalizeClustersWithoutCurrentBar(int barOffset)
        {
            int barIndex = _indicator.CurrentBars[0] - barOffset;
            decimal open = (decimal)_indicator.Opens[0].GetValueAt(barIndex);
            decimal low = (decimal)_indicator.Lows[0].GetValueAt(barIndex);
            decimal high = (decimal)_indicator.Highs[0].GetValueAt(barIndex);
            // The ToArray copies let zones and keys be removed during the loop.
            foreach (var keyvaluepair in _zonesOpen.ToArray())
            {
                var zonesForBar = keyvaluepair.Value;
                foreach (var zone in zonesForBar.ToArray())
                {
                    // Keys ascend, so once a zone starts at or after the tested bar the whole
                    // method returns and leaves later zones untested.
                    if (zone.BarIndex >= barIndex)
                        return;
                    if (open >= zone.StartPrice && low <= zone.EndPrice || open <= zone.EndPrice && high >= zone.StartPrice)
                    {
                        zone.BarIndexEnd = barIndex - 1;
                        zonesForBar.Remove(zone);
                        List<DrawZone> finalizedZones;
                        if (!_zonesFinalized.TryGetValue(keyvaluepair.Key, out finalizedZones))
                        {
                            finalizedZones = new List<DrawZone>();
                            _zonesFinalized[keyvaluepair.Key] = finalizedZones;
                        }
                        finalizedZones.Add(zone);
                        if (zonesForBar.Count == 0)
                            _zonesOpen.Remove(keyvaluepair.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the list under _lastBarIndex in the store for the current mode, or removes that
        /// key when the list is empty so no empty lists are kept.
        /// </summary>
        private void SetLastBarZones(List<DrawZone> zones)
        {
            if (_drawMode == LevelDrawMode.Fixed)
            {
                if (zones.Count > 0)
                    _zonesFinalized[_lastBarIndex] = zones;
                else
                    _zonesFinalized.Remove(_lastBarIndex);
            }
            else
            {
                if (zones.Count > 0)
                    _zonesOpen[_lastBarIndex] = zones;
                else
                    _zonesOpen.Remove(_lastBarIndex);
            }
        }
    }
}
