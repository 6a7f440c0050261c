/*
 * Runs per-bar order-flow pattern detection for the footprint indicator and draws the ratio text
 * beside a bar. DetectZones picks the bar to evaluate, resets its values, advances every zone
 * manager, and then passes that bar's ladder data to a fixed sequence of detectors. The detectors
 * defined below check their Enable flag and most also pass a DetectSwing gate. They then read
 * BarLadder volumes and deltas, or neighbouring bars from _processor.BarOrderflowData. On a match
 * a detector adds a price zone to the ZoneManager2 found at the feature's Order index in
 * _allZones, and records a marker through SetValue at the High for sell signals (flag true) or the
 * Low for buy signals (flag false).
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Tools;
using NinjaTrader.Gui.Chart;
using SharpDX;
using System.ComponentModel.DataAnnotations;

namespace NinjaTrader.NinjaScript.Indicators
{
    public partial class SelmeRen : SelreRaFootprintBase
    {
        /// <summary>
        /// Draws one ratio label for a bar: the sell ratio one tick above a down bar's High, or the
        /// buy ratio one tick below an up bar's Low. A bar with Open equal to Close gets no label.
        /// </summary>
        private void DrawRatio(ChartControl chartControl, ChartScale chartScale, int idx, BarData barData)
        {
            // Down bars only, and only when the sell-ratio series holds a value for this bar
            // index.
            if (barData.Open > barData.Close &&
                _garsavexRatioSellValue.IsValidDataPointAt(idx))
            {
                var priceRatio = _garsavexRatioSellValue.GetValueAt(idx);
                RectangleF cellRectangle = GetCellRectangle(chartControl, chartScale, idx, (double)(barData.High + (decimal)LadderTickSize));
                // The "0.##" format keeps at most two decimals and drops trailing zeros, so 1.234
                // prints "1.23" and 3.0 prints "3".
                var ratioTextString = priceRatio.ToString("0.##");

                // With no ask volume at the High, the label is forced to "0" whatever the stored
                // ratio is.
                if (barData.BarLadder[barData.High].VolumeAsk == 0)
                {
                    ratioTextString = "0";
                }

                Brush textColor = RegularRatioTextColor;

                // A ratio of -1 keeps the regular color, because it skips both bound checks below.
                if (priceRatio != -1)
                {
                    // The two checks are independent, so if both bounds were crossed the
                    // exhaustion color set second would win.
                    if (priceRatio < RatioBoundsLow)
                    {
                        textColor = _featureSettings[FeatureGarsavexRatioPxDefense].ColorSell;
                    }

                    if (priceRatio > RatioBoundsHigh)
                    {
                        textColor = _featureSettings[FeatureGarsavexRatioPxExhaustion].ColorSell;
                    }
                }

                // Trailing spaces right-align the text with a gap before the bar; the buy branch
                // uses leading spaces with left alignment for the mirror layout below the Low.
                DrawString(ratioTextString + "    ", cellRectangle, TextAlignment.Right, TextAlignment.Center, textColor, RatioFont);
            }

            // Mirror of the sell branch for up bars, driven by bid volume at the Low and the buy
            // colors.
            if (barData.Open < barData.Close &&
                _garsavexRatioBuyValue.IsValidDataPointAt(idx))
            {
                var priceRatio = _garsavexRatioBuyValue.GetValueAt(idx);
                RectangleF cellRectangle = GetCellRectangle(chartControl, chartScale, idx, (double)(barData.Low - (decimal)LadderTickSize));
                var ratioTextString = priceRatio.ToString("0.##");

                if (barData.BarLadder[barData.Low].VolumeBid == 0)
                {
                    ratioTextString = "0";
                }

                Brush textColor = RegularRatioTextColor;

                if (priceRatio != -1)
                {
                    if (priceRatio < RatioBoundsLow)
                    {
                        textColor = _featureSettings[FeatureGarsavexRatioPxDefense].ColorBuy;
                    }

                    if (priceRatio > RatioBoundsHigh)
                    {
                        textColor = _featureSettings[FeatureGarsavexRatioPxExhaustion].ColorBuy;
                    }
                }

                DrawString("    " + ratioTextString, cellRectangle, TextAlignment.Left, TextAlignment.Center, textColor, RatioFont);
            }
        }

        /// <summary>
        /// Entry point for detection on each update; every detector below works on the same bar
        /// index and the same BarData instance.
        /// </summary>
        protected override void DetectZones()
        {
            int actualCurrentBarInUse = CurrentBar;
            int barsAgoDiff = 0;

            // In fast historical processing during the Transition state, only the first tick of a
            // bar is handled, and it evaluates the bar that just closed. For example, at
            // CurrentBar 50 it processes bar 49 with barsAgoDiff 1, and any later tick of bar 50
            // returns at once.
            if (FastHistoricalDataProcessing && State == State.Transition)
            {
                if (IsFirstTickOfBar)
                {
                    actualCurrentBarInUse = actualCurrentBarInUse - 1;
                    barsAgoDiff = 1;
                }
                else
                {
                    return;
                }
            }

            // Guards the first tick of bar 0 in that mode, where the adjusted index would be -1.
            if (actualCurrentBarInUse < 0)
                return;

            // Values are reset and all zones advanced before the ladder check, so zones keep
            // updating even for bars with no order-flow data.
            ResetValues(actualCurrentBarInUse);

            foreach (var zone in _allZones)
            {
                zone.OnBarUpdate(actualCurrentBarInUse, barsAgoDiff);
            }

            BarData barData = _processor.BarOrderflowData.GetValueAt(actualCurrentBarInUse);

            // Every detector below indexes BarLadder directly, so a bar without a populated ladder
            // stops here.
            if (barData == null || barData.BarLadder == null || barData.BarLadder.Keys.Count == 0)
                return;

            // Each zone manager is found by using the feature's Order setting as an index into
            // _allZones, so feature names and Order values must match how _allZones was filled.
            DetectAccumulationDistribution(actualCurrentBarInUse, barData, _allZones[_featureSettings["Accumulation/Distribution"].Order]);
            DetectBuyingSellingTails(actualCurrentBarInUse, barData, _allZones[_featureSettings[FeatureTails].Order]);
            DetectDeltaDivergence(actualCurrentBarInUse, barData, _allZones[_featureSettings["Delta Divergence"].Order]);
            DetectExhaustionPrints(actualCurrentBarInUse, barData, _allZones[_featureSettings["Exhaustion Prints"].Order]);
            DetectImbalanceReversal(actualCurrentBarInUse, barData, _allZones[_featureSettings["Imbalance Reversal"].Order]);
            DetectMarketSweep(actualCurrentBarInUse, barData, _allZones[_featureSettings[FeatureMarketSweep].Order]);
            DetectMarketWeakness(actualCurrentBarInUse, barData, _allZones[_featureSettings[FeatureMarketWeakness].Order]);
            DetectGarsavexSequencing(actualCurrentBarInUse, barData, _allZones[_featureSettings[FeatureGarsavexSequencing].Order]);
            DetectPocSlingshot(actualCurrentBarInUse, barData, _allZones[_featureSettings["POC Slingshot"].Order]);
            DetectZeroPrint(actualCurrentBarInUse, barData, _allZones[_featureSettings["Zero Print"].Order]);
            // These two calls take no zone manager; the cluster detector looks up its two managers
            // itself by feature name.
            DetectProminentPoc(actualCurrentBarInUse, barData);
            DetectValueArea(actualCurrentBarInUse, barData, _allZones[_featureSettings["Value Area"].Order]);
            DetectEngulfingValueArea(actualCurrentBarInUse, barData, _allZones[_featureSettings["Engulfing Value Area"].Order]);
            DetectImbalanceClustersWithInverse(actualCurrentBarInUse, barData);
            DetectThinPrints(actualCurrentBarInUse, barData, _allZones[_featureSettings["Thin Prints"].Order]);
            DetectGarsavexRatio(actualCurrentBarInUse, barData, _allZones[_featureSettings[FeatureGarsavexRatioPxDefense].Order], _allZones[_featureSettings[FeatureGarsavexRatioPxExhaustion].Order]);
            DetectMultipleImbalances(actualCurrentBarInUse, barData, _allZones[_featureSettings[FeatureMultipleImbalances].Order]);
            DetectOpenPOC(actualCurrentBarInUse, barData, _allZones[_featureSettings["Open POC"].Order]);
            DetectAlignedPOC(actualCurrentBarInUse, barData, _allZones[_featureSettings["Aligned POC"].Order]);
            DetectGarsavexGaps(actualCurrentBarInUse, barData, _allZones[_featureSettings["Garsavex Gaps"].Order]);
            DetectImbalanceReload(actualCurrentBarInUse, barData, _allZones[_featureSettings["Imbalance Reload"].Order]);
            DetectVolumeDecline(actualCurrentBarInUse, barData, _allZones[_featureSettings["Volume Decline"].Order]);
            DetectPOCWave(actualCurrentBarInUse, barData, _allZones[_featureSettings["POC Wave"].Order]);
            DetectDeltaTail(actualCurrentBarInUse, barData, _allZones[_featureSettings["DeltaTail"].Order]);
            DetectDeltaBreakout(actualCurrentBarInUse, barData, _allZones[_featureSettings[FeatureDeltaBreakout].Order]);
            DetectRetailSuck(actualCurrentBarInUse, barData, _allZones[_featureSettings[FeatureRetailSuck].Order]);
            DetectRestingLiquidity(actualCurrentBarInUse, barData, _allZones[_featureSettings[FeatureRestingLiquidity].Order]);
            DetectVerticalLiquidity(actualCurrentBarInUse, barData, _allZones[_featureSettings[FeatureVerticalLiquidity].Order]);
            DetectPriceActionDivergence(actualCurrentBarInUse, barData, _allZones[_featureSettings[FeaturePriceActionDivergence].Order]);
        }

        /// <summary>
        /// Finds runs of consecutive ask or bid imbalances in one pass over the ladder prices and
        /// turns runs of enough length into Stacked Imbalance zones (run in the bar's direction) or
        /// Inverse Volume Imbalance zones (run against it).
        /// </summary>
        protected void DetectImbalanceClustersWithInverse(int barIndex, BarData barData)
        {
            if (!EnableInverseVolumeImbalance && !EnableStackedImbalance)
                return;

            // Each enabled feature's own swing lookback must pass before any scanning starts.
            if (EnableInverseVolumeImbalance && !DetectSwing(barIndex, barData, InverseVolumeImbalanceUseLookBack))
                return;

            if (EnableStackedImbalance && !DetectSwing(barIndex, barData, StackedImbalanceUseLookBack))
                return;

            // Bullish (ask) and bearish (bid) runs are tracked separately, so one price can extend
            // both runs at once.
            bool bullishImbalance = false;
            bool bearishImbalance = false;
            int bullishImbalanceCount = 0;
            int bearishImbalanceCount = 0;
            
            decimal bullishImbalanceStartBottom = 0;
            decimal bearishImbalanceStartTop = 0;

            var priceList = barData.BarLadder.Keys;


            var clusterZoneSettings = _featureSettings[FeatureInverseVolumeImbalance];
            var stackedImbalanceZoneSettings = _featureSettings["Stacked Imbalance"];
            ZoneManagerSettings zoneToUse = null;
            
            bool isClusterZoneShort = false;
            
            // A run's first price is recorded as its start, and the price that breaks the run is
            // where the candidate zone is closed, one tick below it.
            foreach (var price in priceList)
            {
                // Cleared before each side so the bid-side check never reuses the zone chosen on
                // the ask side.
                zoneToUse = null;
                
                if (barData.CheckAskImbalance(price, MinimalImbalanceVolume))
                {
                    if (!bullishImbalance)
                    {
                        bullishImbalance = true;
                        bullishImbalanceStartBottom = price;
                        bullishImbalanceCount = 1;
                    }
                    else
                    {
                        bullishImbalanceCount++;
                    }
                }
                else
                {
                    // Worked case: tick 0.25, ask imbalances at 100.00, 100.25 and 100.50, none at
                    // 100.75, ImbalanceClusterSize 3. The count reaches 3, so on an up bar a
                    // Stacked Imbalance buy zone from 100.00 to 100.50 is added when 100.75 is
                    // reached.
                    if (EnableStackedImbalance && barData.IsUpBar && ImbalanceClusterSize > 0 && bullishImbalanceCount >= ImbalanceClusterSize)
                    {
                        zoneToUse = stackedImbalanceZoneSettings;
                        SetValue("Stacked Imbalance", FeatureBuy, barData.Low, false, barIndex);
                        isClusterZoneShort = false;
                    }

                    // Checked after the stacked test, so if both match, the inverse settings and
                    // the sell direction overwrite the stacked choice.
                    if (EnableInverseVolumeImbalance && barData.IsDownBar && bullishImbalanceCount >= InverseVolumeImbalanceClusterSize)
                    {
                        zoneToUse = clusterZoneSettings;
                        SetValue(FeatureInverseVolumeImbalance, FeatureSell, barData.High, true, barIndex);
                        isClusterZoneShort = true;
                    }

                    if (zoneToUse != null)
                    {
                        _allZones[zoneToUse.Order].AddZone(bullishImbalanceStartBottom, price - (decimal)LadderTickSize, barIndex, isClusterZoneShort);
                    }

                    // The run ends at any non-imbalance price whether or not a zone was added, so
                    // the next run starts fresh.
                    bullishImbalance = false;
                    bullishImbalanceCount = 0;
                }

                zoneToUse = null;

                if (barData.CheckBidImbalance(price, MinimalImbalanceVolume))
                {
                    if (!bearishImbalance)
                    {
                        bearishImbalance = true;
                        bearishImbalanceStartTop = price;
                        bearishImbalanceCount = 1;
                    }
                    else
                    {
                        bearishImbalanceCount++;
                    }
                }
                else
                {
                    // Bid-side mirror: a bid run on a down bar is a stacked sell signal, and on an
                    // up bar an inverse buy signal.
                    if (EnableStackedImbalance && barData.IsDownBar && ImbalanceClusterSize > 0 && bearishImbalanceCount >= ImbalanceClusterSize)
                    {
                        zoneToUse = stackedImbalanceZoneSettings;
                        SetValue("Stacked Imbalance", FeatureSell, barData.High, true, barIndex);
                        isClusterZoneShort = true;
                    }

                    if (EnableInverseVolumeImbalance && barData.IsUpBar && bearishImbalanceCount >= InverseVolumeImbalanceClusterSize)
                    {
                        zoneToUse = clusterZoneSettings;
                        SetValue(FeatureInverseVolumeImbalance, FeatureBuy, barData.Low, false, barIndex);
                        isClusterZoneShort = false;
                    }

                    if (zoneToUse != null)
                    {
                        _allZones[zoneToUse.Order].AddZone(bearishImbalanceStartTop, price - (decimal)LadderTickSize, barIndex, isClusterZoneShort);
                    }

                    bearishImbalance = false;
                    bearishImbalanceCount = 0;
                }
            }

            // After the loop, runs still open at the last ladder price are closed here, with the
            // bar's High as their upper bound.
            zoneToUse = null;

            // This catches a bullish run still open at the top of the ladder, with the same
            // ImbalanceClusterSize > 0 guard as the in-loop check.
            if (EnableStackedImbalance && barData.IsUpBar && ImbalanceClusterSize > 0 && bullishImbalanceCount >= ImbalanceClusterSize)
            {
                zoneToUse = stackedImbalanceZoneSettings;
                SetValue("Stacked Imbalance", FeatureBuy, barData.Low, false, barIndex);
                isClusterZoneShort = false;
            }

            if (EnableInverseVolumeImbalance && barData.IsDownBar && barData.IsDownBar && bullishImbalanceCount >= InverseVolumeImbalanceClusterSize)
            {
                zoneToUse = clusterZoneSettings;
                SetValue(FeatureInverseVolumeImbalance, FeatureSell, barData.High, true, barIndex);
                isClusterZoneShort = true;
            }

            if (zoneToUse != null)
            {
                _allZones[zoneToUse.Order].AddZone(bullishImbalanceStartBottom, barData.High, barIndex, isClusterZoneShort);
            }

            zoneToUse = null;

            // Same closing step for a bid run still open after the last ladder price.
            if (EnableStackedImbalance && barData.IsDownBar && ImbalanceClusterSize > 0 && bearishImbalanceCount >= ImbalanceClusterSize)
            {
                zoneToUse = stackedImbalanceZoneSettings;
                SetValue("Stacked Imbalance", FeatureSell, barData.High, true, barIndex);
                isClusterZoneShort = true;
            }

            if (EnableInverseVolumeImbalance && barData.IsUpBar && bearishImbalanceCount >= InverseVolumeImbalanceClusterSize)
            {
                zoneToUse = clusterZoneSettings;
                SetValue(FeatureInverseVolumeImbalance, FeatureBuy, barData.Low, false, barIndex);
                isClusterZoneShort = false;
            }

            if (zoneToUse != null)
            {
                _allZones[zoneToUse.Order].AddZone(bearishImbalanceStartTop, barData.High, barIndex, isClusterZoneShort);
            }
        }

        /// <summary>
        /// Compares ask volume at the ask POC with bid volume at the bid POC and marks the POC
        /// price of the side that outweighs the other against the bar's direction.
        /// </summary>
        private void DetectAccumulationDistribution(int barIndex, BarData barData, ZoneManager2 zones)
        {
            if (!EnableAccumulationDistribution)
                return;
            
            // Needs at least three earlier bars before any signal is considered.
            if (barIndex < 3)
                return;

            if (!DetectSwing(barIndex, barData, AccumulationDistributionUseLookBack))
                return;

            if (barData.IsDownBar)
            {
                long? maxBidVolume = null;

                // With the passive-traders option, the value is the second-highest ask volume on
                // the ladder (sorted descending, skip the top one). A one-level ladder yields 0
                // through FirstOrDefault, so the value is never null once this runs.
                if (AccumulationDistributionPassiveTradersInControl)
                {
                    maxBidVolume = barData.BarLadder.Data.Values.Select(x => x.VolumeAsk).OrderByDescending(x => x).Skip(1).FirstOrDefault();
                }

                var existing = barData.BarLadder[barData.PocPriceBid].VolumeBid;
                // Down-bar example: ask volume 400 at the ask POC beats bid volume 250 at the bid
                // POC. With the option on, ask volumes of 500, 300 and 120 give 300, which also
                // beats 250, so a sell zone is added at the ask POC.
                if (barData.BarLadder[barData.PocPriceAsk].VolumeAsk > existing)
                {
                    if (!AccumulationDistributionPassiveTradersInControl || (maxBidVolume != null && maxBidVolume > existing))
                    {
                        zones.AddZone(barData.PocPriceAsk, barData.PocPriceAsk, barIndex, true);
                        SetValue("Accumulation/Distribution", FeatureSell, barData.High, true, barIndex);
                    }
                }
            }

            // Mirror for up bars: bid volume at the bid POC must exceed ask volume at the ask POC,
            // and optionally the second-highest bid volume must too.
            if (barData.IsUpBar)
            {
                long? maxAskVolume = null;

                if (AccumulationDistributionPassiveTradersInControl)
                {
                    maxAskVolume = barData.BarLadder.Data.Values.Select(x => x.VolumeBid).OrderByDescending(x => x).Skip(1).FirstOrDefault();
                }

                var existing = barData.BarLadder[barData.PocPriceAsk].VolumeAsk;
                if (barData.BarLadder[barData.PocPriceBid].VolumeBid > existing)
                {
                    if (!AccumulationDistributionPassiveTradersInControl || (maxAskVolume != null && maxAskVolume > existing))
                    {
                        zones.AddZone(barData.PocPriceBid, barData.PocPriceBid, barIndex, false);
                        SetValue("Accumulation/Distribution", FeatureBuy, barData.Low, false, barIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Marks a bar whose POC lies outside the range of the preceding OpenPOCLookBackBars bars:
        /// below their lowest Low on a down bar, above their highest High on an up bar.
        /// </summary>
        private void DetectOpenPOC(int barIndex, BarData barData, ZoneManager2 zones)
        {
            if (!EnableOpenPOC)
                return;

            if (barIndex > 1)
            {
                // CurrentBar - barIndex is 0 normally and 1 in fast historical mode, so the +1
                // always reads the MIN/MAX value of the bar before barIndex. For example,
                // CurrentBar 100 and barIndex 99 give barsAgo 2, which is bar 98's window.
                if (barData.IsDownBar && barData.PocPrice < (decimal)MIN(Low, OpenPOCLookBackBars)[CurrentBar - barIndex + 1])
                {
                    zones.AddZone(barData.PocPrice, barData.PocPrice, barIndex, true);
                    SetValue("Open POC", FeatureSell, barData.High, true, barIndex);
                }

                if (barData.IsUpBar && barData.PocPrice > (decimal)MAX(High, OpenPOCLookBackBars)[CurrentBar - barIndex + 1])
                {
                    zones.AddZone(barData.PocPrice, barData.PocPrice, barIndex, false);
                    SetValue("Open POC", FeatureBuy, barData.Low, false, barIndex);
                }
            }
        }

        /// <summary>
        /// Signals when this bar's POC sits at exactly the same price as the previous bar's POC, in
        /// the direction of the current bar.
        /// </summary>
        private void DetectAlignedPOC(int barIndex, BarData barData, ZoneManager2 zones)
        {
            if (!EnableAlignedPOC)
                return;

            if (barIndex > 0)
            {
                // The previous bar's data may be missing, so check for null.
                var previousBarData = _processor.BarOrderflowData.GetValueAt(barIndex - 1);
                if (previousBarData == null)
                    return;

                if (barData.IsDownBar && barData.PocPrice == previousBarData.PocPrice)
                {
                    zones.AddZone(barData.PocPrice, barData.PocPrice, barIndex, true);
                    SetValue("Aligned POC", FeatureSell, barData.High, true, barIndex);
                }

                if (barData.IsUpBar && barData.PocPrice == previousBarData.PocPrice)
                {
                    zones.AddZone(barData.PocPrice, barData.PocPrice, barIndex, false);
                    SetValue("Aligned POC", FeatureBuy, barData.Low, false, barIndex);
                }
            }
        }

        /// <summary>
        /// Finds a gap between this bar's value area and the previous bar's value area and zones
        /// the untouched prices between them.
        /// </summary>
        private void DetectGarsavexGaps(int barIndex, BarData barData, ZoneManager2 zones)
        {
            if (!EnableGarsavexGaps)
                return;

            if (barIndex > 0)
            {
                // The swing check here passes an extra argument of 1, unlike the default call used
                // by most detectors.
                if (!DetectSwing(barIndex, barData, GarsavexGapsUseLookBack, 1))
                    return;

                var previousBarData = _processor.BarOrderflowData.GetValueAt(barIndex - 1);
                if (previousBarData == null)
                    return;

                // Example with tick 0.25: this down bar's ValueAreaHigh is 100.00 and the previous
                // ValueAreaLow is 100.75. IMTools.Ticks must report more than one tick, and the
                // zone then spans 100.25 to 100.50, excluding both value-area edges.
                if (barData.IsDownBar && barData.ValueAreaHigh < previousBarData.ValueAreaLow 
                    && IMTools.Ticks(barData.ValueAreaHigh, previousBarData.ValueAreaLow, LadderTickSize) > 1)
                {
                    zones.
                        AddZone((double)barData.ValueAreaHigh + LadderTickSize, (double)previousBarData.ValueAreaLow - LadderTickSize, barIndex, true);
                    SetValue("Garsavex Gaps", FeatureSell, barData.High, true, barIndex);
                }

                // Up-bar mirror: this bar's ValueAreaLow must sit above the previous
                // ValueAreaHigh, and the zone spans the prices strictly between them.
                if (barData.IsUpBar && barData.ValueAreaLow > previousBarData.ValueAreaHigh
                    && IMTools.Ticks(barData.ValueAreaLow, previousBarData.ValueAreaHigh, LadderTickSize) > 1)
                {
                    zones.AddZone((double) previousBarData.ValueAreaHigh + LadderTickSize, (double) barData.ValueAreaLow - LadderTickSize, barIndex, false);
                    SetValue("Garsavex Gaps", FeatureBuy, barData.Low, false, barIndex);
                }
            }
        }

        /// <summary>
        /// For two consecutive bars in the same direction, adds a one-price zone at every price
        /// where both bars show an imbalance on the side of that direction.
        /// </summary>
        private void DetectImbalanceReload(int barIndex, BarData barData, ZoneManager2 zones)
        {
            if (!EnableImbalanceReload)
                return;

            if (barIndex > 0)
            {
                var previousBarData = _processor.BarOrderflowData.GetValueAt(barIndex - 1);
                if (previousBarData == null)
                    return;

                if (barData.IsDownBar && previousBarData.IsDownBar)
                {
                    // Scans only the overlap of the two bars' ranges in tick steps; with no
                    // overlap the loop body never runs. Decimal stepping keeps prices such as
                    // 100.25 exact.
                    for (var p = Math.Max(barData.Low, previousBarData.Low); p <= Math.Min(barData.High, previousBarData.High); p += (decimal)LadderTickSize)
                    {
                        if (barData.CheckBidImbalance(p, MinimalImbalanceVolume) && previousBarData.CheckBidImbalance(p, MinimalImbalanceVolume))
                        {
                            zones.AddZone(p, p, barIndex, true);
                            // SetValue runs once per matching price, so several matches in one bar
                            // each add a zone and repeat the marker.
                            SetValue("Imbalance Reload", FeatureSell, barData.High, true, barIndex);
                        }
                    }
                }

                if (barData.IsUpBar && previousBarData.IsUpBar)
                {
                    for (var p = Math.Max(barData.Low, previousBarData.Low); p <= Math.Min(barData.High, previousBarData.High); p += (decimal)LadderTickSize)
                    {
                        if (barData.CheckAskImbalance(p, MinimalImbalanceVolume) && previousBarData.CheckAskImbalance(p, MinimalImbalanceVolume))
                        {
                            zones.AddZone(p, p, barIndex, false);
                            SetValue("Imbalance Reload", FeatureBuy, barData.Low, false, barIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks at the three prices at the bar's far end against its direction and signals when
        /// volume grows strictly tick by tick moving into the bar.
        /// </summary>
        private void DetectVolumeDecline(int barIndex, BarData barData, ZoneManager2 zones)
        {
            if (!EnableVolumeDecline)
                return;

            // Three ladder levels are required because the checks read three adjacent prices from
            // one end.
            if (barData.BarLadder.Data.Count < 3)
                return;

            if (!DetectSwing(barIndex, barData, VolumeDeclineUseLookBack))
                return;

            if (barData.IsDownBar)
            {
                var step1 = barData.BarLadder[barData.High].VolumeAsk;
                var step2 = barData.BarLadder[barData.High - (decimal)LadderTickSize].VolumeAsk;
                var threeCandlePrice = barData.High - 2 * (decimal)LadderTickSize;
                var step3 = barData.BarLadder[threeCandlePrice].VolumeAsk;

                // Down-bar example: ask volumes 40 at the High, 90 one tick lower and 150 two
                // ticks lower satisfy 40 < 90 < 150, giving a sell zone from High minus two ticks
                // up to High.
                if (step1 < step2 && step2 < step3)
                {
                    zones.AddZone(threeCandlePrice, barData.High, barIndex, true);
                    SetValue("Volume Decline", FeatureSell, barData.High, true, barIndex);
                }
            }

            // Up-bar mirror using bid volume from the Low upward; the zone runs from Low to Low
            // plus two ticks.
            if (barData.IsUpBar)
            {
                var step1 = barData.BarLadder[barData.Low].VolumeBid;
                var step2 = barData.BarLadder[barData.Low + (decimal)LadderTickSize].VolumeBid;
                var threeCandlePrice = barData.Low + 2 * (decimal)LadderTickSize;
                var step3 = barData.BarLadder[threeCandlePrice].VolumeBid;

                if (step1 < step2 && step2 < step3)
                {
                    zones.AddZone(barData.Low, threeCandlePrice, barIndex, false);
                    SetValue("Volume Decline", FeatureBuy, barData.Low, false, barIndex);
                }
            }
        }


        /// <summary>
        /// Same three-price window as DetectVolumeDecline, but requires volume to fall strictly
        /// moving into the bar.
        /// </summary>
        private void DetectRetailSuck(int barIndex, BarData barData, ZoneManager2 zones)
        {
            if (!EnableRetailSuck)
                return;

            if (barData.BarLadder.Data.Count < 3)
                return;

            if (!DetectSwing(barIndex, barData, RetailSuckUseLookBack))
                return;

            if (barData.IsDownBar)
            {
                var step1 = barData.BarLadder[barData.High].VolumeAsk;
                var step2 = barData.BarLadder[barData.High - (decimal)LadderTickSize].VolumeAsk;
                var threeCandlePrice = barData.High - 2 * (decimal)LadderTickSize;
                var step3 = barData.BarLadder[threeCandlePrice].VolumeAsk;

                // Down-bar example: ask volumes 150, 90 and 40 from the High downward satisfy 150
                // > 90 > 40.
                if (step1 > step2 && step2 > step3)
                {
                    zones.AddZone(threeCandlePrice, barData.High, barIndex, true);
                    SetValue(FeatureRetailSuck, FeatureSell, barData.High, true, barIndex);
                }
            }

            if (barData.IsUpBar)
            {
                var step1 = barData.BarLadder[barData.Low].VolumeBid;
                var step2 = barData.BarLadder[barData.Low + (decimal)LadderTickSize].VolumeBid;
                var threeCandlePrice = barData.Low + 2 * (decimal)LadderTickSize;
                var step3 = barData.BarLadder[threeCandlePrice].VolumeBid;

                if (step1 > step2 && step2 > step3)
                {
                    zones.AddZone(barData.Low, threeCandlePrice, barIndex, false);
                    SetValue(FeatureRetailSuck, FeatureBuy, barData.Low, false, barIndex);
                }
            }
        }

        /// <summary>
        /// Checks a three-bar pattern where the first bar's POC lies between the POCs of the next
        /// two bars, which share a direction opposite to the first.
        /// </summary>
        private void DetectPOCWave(int barIndex, BarData barData, ZoneManager2 zones)
        {
            if (!EnablePOCWave)
                return;

            if (barIndex < 3)
                return;

            if (barData.BarLadder.Data.Count < 3)
                return;

            // The swing check takes two extra arguments here, 1 and true, unlike most other
            // detectors.
            if (!DetectSwing(barIndex, barData, POCWaveUseLookBack, 1, true))
                return;

            BarData barData1 = _processor.BarOrderflowData.GetValueAt(barIndex - 2);
            BarData barData2 = _processor.BarOrderflowData.GetValueAt(barIndex - 1);
            // barData3 is the same bar DetectZones already null-checked, so only the two earlier
            // bars need the check.
            BarData barData3 = _processor.BarOrderflowData.GetValueAt(barIndex);
            if (barData1 == null || barData2 == null)
                return;

            // Sell example: up bar with POC 100.50, then down bars with POCs 101.00 and 100.00.
            // 100.50 lies between them, so a zone is placed at the middle bar's High.
            if (barData1.IsUpBar && barData2.IsDownBar && barData3.IsDownBar)
            {
                if (barData1.PocPrice < barData2.PocPrice && barData1.PocPrice > barData3.PocPrice)
                {
                    zones.AddZone(barData2.High, barData2.High, barIndex, true);
                    SetValue("POC Wave", FeatureSell, barData.High, true, barIndex);
                }
            }

            // Buy mirror: down bar, then two up bars, with the first POC above the middle POC and
            // below the current POC; the zone goes at the middle bar's Low.
            if (barData1.IsDownBar && barData2.IsUpBar && barData3.IsUpBar)
            {
                if (barData1.PocPrice > barData2.PocPrice && barData1.PocPrice < barData3.PocPrice)
                {
                    zones.AddZone(barData2.Low, barData2.Low, barIndex, false);
                    SetValue("POC Wave", FeatureBuy, barData.Low, false, barIndex);
                }
            }
        }

        /// <summary>
        /// Signals when the single level at the bar's far end against its direction has delta
        /// opposite to every other level on the ladder.
        /// </summary>
        private void DetectDeltaTail(int barIndex, BarData barData, ZoneManager2 zones)
        {
            if (!EnableDeltaTail)
                return;

            if (barData.BarLadder.Data.Count < 3)
                return;

            if (!DetectSwing(barIndex, barData, DeltaTailUseLookBack))
                return;

            if (barData.IsUpBar)
            {
                // IdxLong converts the Low price to the long key used by BarLadder.Data, so the
                // All check can skip that one entry.
                var low = barData.BarLadder.IdxLong(barData.Low);
                // Every other level must have strictly positive delta, so one level with zero
                // delta blocks the signal.
                if (barData.BarLadder[barData.Low].Delta < 0 && barData.BarLadder.Data.All(x => x.Key == low || x.Value.Delta > 0))
                {
                    zones.AddZone(barData.Low, barData.Low, barIndex, false);
                    SetValue("DeltaTail", FeatureBuy, barData.Low, false, barIndex);
                }
            }

            if (barData.IsDownBar)
            {
                var high = barData.BarLadder.IdxLong(barData.High);
                if (barData.BarLadder[barData.High].Delta > 0 && barData.BarLadder.Data.All(x => x.Key == high || x.Value.Delta < 0))
                {
                    zones.AddZone(barData.High, barData.High, barIndex, true);
                    SetValue("DeltaTail", FeatureSell, barData.High, true, barIndex);
                }
            }
        }

        /// <summary>
        /// Flags two same-direction bars whose deltas share that direction and whose delta grows by
        /// at least DeltaBreakoutThreshold.
        /// </summary>
        private void DetectDeltaBreakout(int barIndex, BarData barData, ZoneManager2 zones)
        {
            if (!EnableDeltaBreakout)
                return;

            if (barIndex > 1)
            {
                // Passes if either swing form holds: the default call or the one with the extra
                // argument 1.
                if (!DetectSwing(barIndex, barData, DeltaBreakoutUseLookBack) && !DetectSwing(barIndex, barData, DeltaBreakoutUseLookBack, 1))
                    return;

                var previousBarData = _processor.BarOrderflowData.GetValueAt(barIndex - 1);
                if (previousBarData == null)
                    return;

                // Up example: previous delta 200 and current delta 650 give 450; with a threshold
                // of 400 that qualifies, and a buy zone is placed at the current Low.
                if (barData.IsUpBar && previousBarData.IsUpBar
                    && barData.Delta > 0 && previousBarData.Delta > 0
                    && barData.Delta - previousBarData.Delta >= DeltaBreakoutThreshold)
                {
                    zones.AddZone(barData.Low, barData.Low, barIndex, false);
                    SetValue(FeatureDeltaBreakout, FeatureBuy, barData.Low, false, barIndex);
                }

                // Down mirror: previous delta -200 and current delta -650 give -450, which is at
                // or below -400 and qualifies.
                if (barData.IsDownBar && previousBarData.IsDownBar && barData.Delta < 0 && previousBarData.Delta < 0
                    && barData.Delta - previousBarData.Delta <= -DeltaBreakoutThreshold)
                {
                    zones.AddZone(barData.High, barData.High, barIndex, true);
                    SetValue(FeatureDeltaBreakout, FeatureSell, barData.High, true, barIndex);
                }
            }
        }
    }
}
