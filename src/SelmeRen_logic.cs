#region Using declarations
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;

using Brushes = System.Windows.Media.Brushes;
using DashStyleHelper = NinjaTrader.Gui.DashStyleHelper;
#endregion

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class SelmeRen : SelreRaFootprintBase
	{
		#region Detection

		/// <summary>
		/// Marks the price in an up bar (or down bar) where both this bar and the previous bar
		/// traded at least RestingLiquidityThreshold on the ask (or bid). The price with the
		/// largest volume in the current bar becomes a one-price zone.
		/// </summary>
		private void DetectRestingLiquidity(int barIndex, BarData barData, ZoneManager2 zones)
		{
		    // The first bar has no previous bar to compare with, so it never qualifies.
		    if (barIndex == 0)
		      return;
		    
		    if (!EnableRestingLiquidity) { return; }
			    
			BarData previousBarData = _processor.BarOrderflowData.GetValueAt(barIndex - 1);
			if (previousBarData == null) { return; }
			// The previous bar must point in the same direction as the current bar.
			
			if (barData.IsUpBar && !previousBarData.IsUpBar) { return; }
			if (barData.IsDownBar && !previousBarData.IsDownBar) { return; }
			
			    // With look back, the previous bar must set a new extreme. For an up bar, its high
			    // must be above every high of the GlobalLookBackPeriod + 1 bars ending two bars
			    // back; a down bar mirrors this with lows.
			    if (RestingLiquidityUseLookBack)
			    {
			      // The look-back reads two bars before barIndex, so fewer than two earlier bars
			      // cannot be checked.
			      if (barIndex < 2) { return; }
			      // barsAgo offsets: CurrentBar - barIndex is this bar, + 1 the previous bar, + 2
			      // the bar before that.
			      if (barData.IsUpBar) { if (MAX(High, GlobalLookBackPeriod + 1)[CurrentBar - barIndex + 2] >= High[CurrentBar - barIndex + 1]) { return; } }
			      if (barData.IsDownBar) { if (MIN(Low, GlobalLookBackPeriod + 1)[CurrentBar - barIndex + 2] <= Low[CurrentBar - barIndex + 1]) { return; } }
			    }

			// The same keys index previousBarData.BarLadder below, so that ladder must accept
			// every price of this bar.
			IList<decimal> ladderList = barData.BarLadder.Keys;
			
			// First find the biggest bid/ask resting liquidity
			_restingLiquidityBuyValue.Reset();
			_restingLiquiditySellValue.Reset();
			
			if(barData.IsUpBar)
			{
				long maxVolumeAsk = long.MinValue;
				decimal price = 0.0m;
				foreach( var ladderPrice in ladderList )
				{
					// At the end, the price belongs to the price with the biggest single ask volume.
					if( barData.BarLadder[ladderPrice].VolumeAsk >= RestingLiquidityThreshold && previousBarData.BarLadder[ladderPrice].VolumeAsk >= RestingLiquidityThreshold )
					{
						// Strict greater-than keeps the first of equal maxima in key order.
						if(barData.BarLadder[ladderPrice].VolumeAsk > maxVolumeAsk)
						{
							maxVolumeAsk = barData.BarLadder[ladderPrice].VolumeAsk;
							price = ladderPrice;
						}
					}
				}
				
				// maxVolumeAsk is still long.MinValue, which is below int.MinValue, when no price
				// passed the filter. The test is therefore true only if at least one price
				// matched.
				if( maxVolumeAsk > int.MinValue ) 
				{
					zones.AddZone(price, price, barIndex);
					SetValue(FeatureRestingLiquidity, FeatureBuy, barData.Low, false, barIndex);
					// Series are indexed in bars-ago, hence CurrentBar - barIndex.
					_restingLiquidityBuyValue[CurrentBar - barIndex] = (double)price;
				}
			}
			
			if(barData.IsDownBar)
			{
				long maxVolumeBid = long.MinValue;
				decimal price = 0.0m;
				foreach( var ladderPrice in ladderList )
				{
					// At the end, the price belongs to the price with the biggest single bid volume.
					if( barData.BarLadder[ladderPrice].VolumeBid >= RestingLiquidityThreshold && previousBarData.BarLadder[ladderPrice].VolumeBid >= RestingLiquidityThreshold )
					{
						if(barData.BarLadder[ladderPrice].VolumeBid > maxVolumeBid)
						{
							maxVolumeBid = barData.BarLadder[ladderPrice].VolumeBid;
							price = ladderPrice;
						}
					}
				}
				
				// Same sentinel test as the ask side: true only when some bid price passed both
				// thresholds.
				if( maxVolumeBid > int.MinValue ) 
				{
					zones.AddZone(price, price, barIndex, true);
					SetValue(FeatureRestingLiquidity, FeatureSell, barData.High, true, barIndex);
					_restingLiquiditySellValue[CurrentBar - barIndex] = (double)price;
				}
			}
			// We found the price with the biggest resting liquidity. If there is more than one
			// price with exactly the same ask/bid volume, we will only mark the first occurrence (from low to high).
		}

		/// <summary>
		/// Finds runs of consecutive ladder prices whose ask (up bar) or bid (down bar) volume
		/// reaches VerticalLiquidityThreshold. A run of at least VerticalLiquidityClusterSize
		/// prices becomes a zone.
		/// </summary>
		protected void DetectVerticalLiquidity(int barIndex, BarData barData, ZoneManager2 zones)
		{
		    if (!EnableVerticalLiquidity) { return; }

		    if (VerticalLiquidityUseLookBack)
		    {
		      // The look-back needs at least one earlier bar.
		      if (barIndex == 0) { return; }
		      // The bar itself must exceed the extreme of the GlobalLookBackPeriod + 1 bars before it.
		      if (barData.IsUpBar) { if (MAX(High, GlobalLookBackPeriod + 1)[CurrentBar - barIndex + 1] >= High[CurrentBar - barIndex]) { return; } }
		      if (barData.IsDownBar) { if (MIN(Low, GlobalLookBackPeriod + 1)[CurrentBar - barIndex + 1] <= Low[CurrentBar - barIndex]) { return; } }
		    }
		    // Scan the bar ladder and identify consecutive price levels where VolumeAsk (buy) or VolumeBid (sell) reaches the specified volume threshold.
		    // Group these consecutive price levels into clusters. For each cluster, create a liquidity zone from the first price level to the last price level (or full height of the bar).
		    // Only liquidity zones that meet or exceed VerticalLiquidityClusterSize will be added.
		    
		    bool isBuyCluster = false;
		    bool isSellCluster = false;
		    int resultsVl = 0;
		    int tickCountVl = 0;
		    decimal priceStartVl = 0.0m;
		    decimal priceEndVl = 0.0m;
 		    var ladderList = barData.BarLadder.Keys;
 		    
            // Buy and sell runs are tracked independently in one pass, so a price can extend both
            // runs at once.
            foreach (var ladderPrice in ladderList)
            {
            	// BUY CLUSTER
                if (barData.BarLadder[ladderPrice].VolumeAsk >= VerticalLiquidityThreshold)
                {
                    if (!isBuyCluster)
                    {
                        // Start of a cluster
                        isBuyCluster = true;
                        priceEndVl = ladderPrice;
                        // tickCountVl counts prices in the buy run. Runs are counted in keys, not
                        // in price distance, so a gap in the ladder does not break a run.
                        tickCountVl = 1;
                    }
                    else {tickCountVl++;}
                }
                else 
                {
                    // Check if we have a valid cluster to add as a zone as we have reached the end of the cluster
                    if (isBuyCluster && VerticalLiquidityClusterSize > 0 && tickCountVl >= VerticalLiquidityClusterSize && barData.IsUpBar)
                    {
                        // The run ended at the previous key. One tick below the current key is
                        // used as its top. Example: run starts at 100.00, tick 0.25, breaks at
                        // 101.00, so the zone is 100.00 to 100.75.
                        zones.AddZone(priceEndVl, ladderPrice - (decimal)LadderTickSize, barIndex);
                        SetValue(FeatureVerticalLiquidity, FeatureBuy, barData.Low, false, barIndex);
                    }

                    // Reset the cluster tracking
                    isBuyCluster = false;
                    // Resetting on every non-qualifying price means a single low-volume price
                    // splits a run.
                    tickCountVl = 0;
                }
                 // SELL CLUSTER
                if (barData.BarLadder[ladderPrice].VolumeBid >= VerticalLiquidityThreshold)
                {
                    if (!isSellCluster)
                    {
                        // Start of a cluster
                        isSellCluster = true;
                        priceStartVl = ladderPrice;
                        resultsVl = 1;
                    }
                    else {resultsVl++;}
                }
                else 
                {
                    // Check if we have a valid cluster to add as a zone as we have reached the end of the cluster
                    if (isSellCluster && VerticalLiquidityClusterSize > 0 && resultsVl >= VerticalLiquidityClusterSize && barData.IsDownBar)
                    {
                        // Same one-tick-back end as the buy side.
                        zones.AddZone(priceStartVl, ladderPrice - (decimal)LadderTickSize, barIndex, true);
                        SetValue(FeatureVerticalLiquidity, FeatureSell, barData.High, true, barIndex);
                    }

                    // Reset the cluster tracking
                    isSellCluster = false;
                    resultsVl = 0;
                }
            }
            
 		    // Edge case: clusters reaching up to the end of the list.
            if (barData.IsUpBar && tickCountVl >= VerticalLiquidityClusterSize) 
            {
            	zones.AddZone(priceEndVl, barData.High, barIndex); 
            	SetValue(FeatureVerticalLiquidity, FeatureBuy, barData.Low, false, barIndex);
            }
            
            if (barData.IsDownBar && resultsVl >= VerticalLiquidityClusterSize) 
            {
            	zones.AddZone(priceStartVl, barData.High, barIndex, true);
            	SetValue(FeatureVerticalLiquidity, FeatureSell, barData.High, true, barIndex);
            }
		}
		
		/// <summary>
		/// A tail is a one-tick extreme with no volume on the opposing side at the last two prices.
		/// A down bar's top with no bid signals at the high, and an up bar's bottom with no ask
		/// signals at the low.
		/// </summary>
		private void DetectBuyingSellingTails(int barIndex, BarData barData, ZoneManager2 zones)
		{
			if (!EnableTails) { return; }
			
			if (barIndex > 0)
			{
				// Check if we are using the Look back, when Local LookBackPeriod and global LookBackPeriod are enabled.
				if (!DetectSwing(barIndex, barData, TailsUseLookBack)) { return; }

				// The previous bar's data may be missing, so check for null.
				BarData prev = _processor.BarOrderflowData.GetValueAt(barIndex - 1);
				if (prev != null) 
				{
					bool filterMatched = true;
					
					if(TailsCheckEva)
					{
						// The optional filter requires the bar's value area to engulf the previous
						// bar's value area on both sides.
						if( !(barData.ValueAreaHigh > prev.ValueAreaHigh && barData.ValueAreaLow < prev.ValueAreaLow) )
						{
							filterMatched = false;
						}
					}

				if (barData.IsDownBar && filterMatched )
				{
					if ( !TailsCheckHhLl || (barData.High > prev.High))
					{
						// The tail reads two prices, High and High - tick, so at least two ladder
						// rows are required.
						if (barData.BarLadder.Keys.Count > 1)
						{
							// Single tick bars are skipped.
							if (barData.BarLadder[barData.High].VolumeBid == 0 && barData.BarLadder[barData.High - (decimal)LadderTickSize].VolumeBid == 0)
							{
								zones.AddZone(barData.High - (decimal)LadderTickSize, barData.High, barIndex, true);
								SetValue(FeatureTails, FeatureSell, barData.High, true, barIndex);
							}
						}
					}
				}
				
					
				if (barData.IsUpBar && filterMatched)
				{
					if ( !TailsCheckHhLl || (barData.Low < prev.Low))
					{
						if (barData.BarLadder.Keys.Count > 1)
						{
							// Single tick bars are skipped.
							if (barData.BarLadder[barData.Low].VolumeAsk == 0 && barData.BarLadder[barData.Low + (decimal)LadderTickSize].VolumeAsk == 0)
							{
								// Zone covers the low and the next tick up, the two prices that
								// were tested.
								zones.AddZone(barData.Low, barData.Low + (decimal)LadderTickSize, barIndex);
								SetValue(FeatureTails, FeatureBuy, barData.Low, false, barIndex);
							}
						}
					}
				}
				
				}	// End if, prev is null when no data exists
			}	// if index > 0
		}	// End Sub
		
		
		/// <summary>
		/// With OnlyDailyHighLow the precomputed divergence flags decide. Without it, an up bar
		/// with positive delta is a buy and a down bar with negative delta is a sell.
		/// </summary>
		private void DetectDeltaDivergence(int barIndex, BarData barData, ZoneManager2 zones)
		{
			if (!EnableDeltaDivergence) { return; }
			
			if (barIndex > 0)
			{
				// Check if we are using the Look back, when Local LookBackPeriod and global LookBackPeriod are enabled.
				if (!DetectSwing(barIndex, barData, DeltaDivergenceUseLookBack)) { return; }
			
				// If onlyDailyHighLow is false, we don't care whether the price was the highest or lowest low of the session.
				if (barData.DeltaDivergenceLow && DeltaDivergenceOnlyDailyHighLow || ( !DeltaDivergenceOnlyDailyHighLow && (barData.IsUpBar && barData.Delta > 0)) ) 
				{
					zones.AddZone(barData.Low, barData.Low + (decimal)LadderTickSize, barIndex);
					SetValue("Delta Divergence", FeatureBuy, barData.Low, false, barIndex);
				}			
				
				if (barData.DeltaDivergenceHigh && DeltaDivergenceOnlyDailyHighLow || ( !DeltaDivergenceOnlyDailyHighLow && (barData.IsDownBar && barData.Delta < 0)) )
				{
					zones.AddZone(barData.High - (decimal)LadderTickSize, barData.High, barIndex, true);
					SetValue("Delta Divergence", FeatureSell, barData.High, true, barIndex);
				}
			}
		}
		
		
		private void DetectPriceActionDivergence(int barIndex, BarData barData, ZoneManager2 zones)
		{
			if (!EnablePriceActionDivergence) { return; }
			
			if (barIndex > 0)
			{
				// Check if we are using the Look back, when Local LookBackPeriod and global LookBackPeriod are enabled.
				if (!DetectSwing(barIndex, barData, PriceActionDivergenceUseLookBack)) { return; }
			
				// If onlyDailyHighLow is false, we don't care whether the price was the highest or lowest low of the session.
				if (barData.PriceActionDivergenceLow && PriceActionDivergenceOnlyDailyHighLow || ( !PriceActionDivergenceOnlyDailyHighLow && (barData.IsUpBar && barData.Delta < 0)) ) 
				{
					zones.AddZone(barData.Low, barData.Low + (decimal)LadderTickSize, barIndex);
					SetValue(FeaturePriceActionDivergence, FeatureBuy, barData.Low, false, barIndex);
				}			
				
				if (barData.PriceActionDivergenceHigh && PriceActionDivergenceOnlyDailyHighLow || (!PriceActionDivergenceOnlyDailyHighLow && (barData.IsDownBar && barData.Delta > 0)) )
				{
					zones.AddZone(barData.High - (decimal)LadderTickSize, barData.High, barIndex, true);
					SetValue(FeaturePriceActionDivergence, FeatureSell, barData.High, true, barIndex);
				}
			}
		}
		
		/// <summary>
		/// Flags a small but non-zero print at the extreme against the bar direction. The size
		/// limit is inclusive.
		/// </summary>
		private void DetectExhaustionPrints(int barIndex, BarData barData, ZoneManager2 zones)
		{
			if (!EnableExhaustionPrints) { return; }
			// At least three earlier bars are required before this pattern is evaluated.
			if (barIndex < 3) { return; }
			if (!DetectSwing(barIndex, barData, ExhaustionPrintsUseLookBack) ) { return; }
			
			// Zero-volume and single-price bars are skipped, since their high and low rows
			// coincide or are empty.
			if ((barData.Volume > 0) && (barData.High != barData.Low))
			{
				if (barData.IsDownBar)
				{
					if ((barData.BarLadder[barData.High].VolumeAsk > 0) && (barData.BarLadder[barData.High].VolumeAsk <= ExhaustionPrintsSizeLimit) )
					{
						zones.AddZone(barData.High, barData.High, barIndex, true);
						SetValue("Exhaustion Prints", FeatureSell, barData.High, true, barIndex);
					}
				}

				if (barData.IsUpBar)
				{
					if ((barData.BarLadder[barData.Low].VolumeBid > 0) && (barData.BarLadder[barData.Low].VolumeBid <= ExhaustionPrintsSizeLimit) )
					{
						zones.AddZone(barData.Low, barData.Low, barIndex);
						SetValue("Exhaustion Prints", FeatureBuy, barData.Low, false, barIndex);
					}
				}
			}
		}
		
		private void DetectImbalanceReversal(int barIndex, BarData barData, ZoneManager2 zones)
		{
			if (!EnableImbalanceReversal) { return; }
			if (!DetectSwing(barIndex, barData, ImbalanceReversalUseLookBack) ) { return; }
			
			if (barData.IsUpBar)
			{
				// The bid imbalance check runs at the low and one tick above it, and either one is
				// enough.
				bool imbalanceL = barData.CheckBidImbalance(barData.Low, ImbalanceReversalMinimalVolume);
				bool imbalanceLPlus1 = barData.CheckBidImbalance(barData.Low + (decimal)LadderTickSize, ImbalanceReversalMinimalVolume);
				
				if (imbalanceL || imbalanceLPlus1)
				{
					zones.AddZone(barData.Low, barData.Low + (decimal)LadderTickSize, barIndex);
					SetValue("Imbalance Reversal", FeatureBuy, barData.Low, false, barIndex);
				}
			}
			
			if (barData.IsDownBar)
			{
				bool imbalanceH = barData.CheckAskImbalance(barData.High, ImbalanceReversalMinimalVolume);
				bool imbalanceHMinus1 = barData.CheckAskImbalance(barData.High - (decimal)LadderTickSize, ImbalanceReversalMinimalVolume);
				
				if (imbalanceH || imbalanceHMinus1)
				{
					zones.AddZone(barData.High - (decimal)LadderTickSize, barData.High, barIndex, true);
					SetValue("Imbalance Reversal", FeatureSell, barData.High, true, barIndex);
				}
			}			
		}
		
		/// <summary>
		/// Finds runs of prices whose opposing volume is at or below MarketSweepVolumeThreshold.
		/// Run length is measured in price distance, so gaps in the ladder count as covered ticks.
		/// </summary>
		private void DetectMarketSweep(int barIndex, BarData barData, ZoneManager2 zones)
		{
			if (!EnableMarketSweep) { return; }
			if (!DetectSwing(barIndex, barData, MarketSweepUseLookBack) ) { return; }
			
			var ladderList = new List<decimal>();
			foreach (var ladderPrice in barData.BarLadder.Keys) { ladderList.Add(ladderPrice); }
			// Sorting makes the start-to-end distance positive regardless of key order.
			ladderList.Sort();
			
			decimal? zoneStart = null;
			decimal? zoneEnd = null;
			
			if(barData.IsUpBar)
			{
				foreach (var ladderPrice in ladderList) 
				{
					LadderRow row = barData.BarLadder[ladderPrice];
					
					if (row.VolumeBid <= MarketSweepVolumeThreshold)
					{
						if (zoneStart == null) { zoneStart = ladderPrice; }
						zoneEnd = ladderPrice;
					}
					else
					{
						// Check cluster size.
						if (zoneStart != null && zoneEnd != null && ((zoneEnd - zoneStart) / (decimal)LadderTickSize >= (MarketSweepClusterSize - 1)))
						{
							zones.AddZone(zoneStart.Value, zoneEnd.Value, barIndex);
							SetValue(FeatureMarketSweep, FeatureBuy, barData.Low, false, barIndex);
						}
						
						// Reset the zone start/end
						zoneStart = null;
						zoneEnd = null;
					}
				}
				
				// Edge cases (zone would be created, but .AddZone() has never been called.)
				if (zoneStart != null && zoneEnd != null && ((zoneEnd - zoneStart) / (decimal)LadderTickSize >= (MarketSweepClusterSize - 1)))
				{
					zones.AddZone(zoneStart.Value, zoneEnd.Value, barIndex);
					SetValue(FeatureMarketSweep, FeatureBuy, barData.Low, false, barIndex);
				}

			}
						
			if(barData.IsDownBar)
			{
				foreach (var ladderPrice in ladderList) 
				{
					LadderRow row = barData.BarLadder[ladderPrice];
					
					if (row.VolumeAsk <= MarketSweepVolumeThreshold)
					{
						if (zoneStart == null) { zoneStart = ladderPrice; }
						zoneEnd = ladderPrice;
					}
					else
					{
						// Check cluster size.
						if (zoneStart != null && zoneEnd != null && ((zoneEnd - zoneStart) / (decimal)LadderTickSize >= (MarketSweepClusterSize - 1)))
						{
							zones.AddZone(zoneStart.Value, zoneEnd.Value, barIndex, true);
							SetValue(FeatureMarketSweep, FeatureSell, barData.High, true, barIndex);
						}
						
						// Reset the zone start/end
						zoneStart = null;
						zoneEnd = null;
					}
				}
				
				// Edge cases (zone would be created, but .AddZone() has never been called.)
				if (zoneStart != null && zoneEnd != null && ((zoneEnd - zoneStart) / (decimal)LadderTickSize >= (MarketSweepClusterSize - 1)))
				{
					zones.AddZone(zoneStart.Value, zoneEnd.Value, barIndex, true);
					SetValue(FeatureMarketSweep, FeatureSell, barData.High, true, barIndex);
				}		
			}		
		
		}
		
		/// <summary>
		/// Needs MarketWeaknessSequenceLength - 1 earlier bars whose delta keeps the same sign and
		/// moves toward zero bar by bar. Negative deltas shrinking toward zero give a buy, and
		/// positive deltas shrinking give a sell.
		/// </summary>
		private void DetectMarketWeakness(int barIndex, BarData barData, ZoneManager2 zones)
		{
			
			if (EnableMarketWeakness)
			{
				// barIndex - 1 >= length guarantees every index the loop reads is at least 1.
				if (barIndex - 1 >= MarketWeaknessSequenceLength)
				{
					// Check if we are using the Look back, when Local LookBackPeriod and global LookBackPeriod are enabled.
					if (!DetectSwing(barIndex, barData, MarketWeaknessUseLookBack)) { return; }
			
					bool multiBarBuyCondition = barData.IsUpBar;
					bool multiBarSellCondition = barData.IsDownBar;

					BarData currentBarData = barData;
					// Each step compares a bar with the one before it, walking backwards. Example:
					// deltas -50, -30, -10 ending at barIndex give a buy for length 3.
					for (int i = barIndex - 1; i >= barIndex - MarketWeaknessSequenceLength + 1; i--)
					{
						BarData priorBarData = _processor.BarOrderflowData.GetValueAt(i);
						// A missing prior bar aborts without any signal.
						if (priorBarData == null) { return; }

						// Delta must keep its sign and shrink towards zero bar by bar
						if (!(currentBarData.Delta < 0 && priorBarData.Delta < 0 && currentBarData.Delta > priorBarData.Delta)) { multiBarBuyCondition = false; }
						if (!(currentBarData.Delta > 0 && priorBarData.Delta > 0 && currentBarData.Delta < priorBarData.Delta)) { multiBarSellCondition = false; }
						
						// Once both directions have failed, the remaining bars cannot change the
						// result.
						if (multiBarBuyCondition == false && multiBarSellCondition == false) { break; }

						currentBarData = priorBarData;
					}
					
					if (multiBarBuyCondition == true)
					{
						zones.AddZone(barData.Low, barData.Low, barIndex);
						SetValue(FeatureMarketWeakness, FeatureBuy, barData.Low, false, barIndex);
					}
					
					if (multiBarSellCondition == true)
					{
						zones.AddZone(barData.High, barData.High, barIndex, true);
						SetValue(FeatureMarketWeakness, FeatureSell, barData.High, true, barIndex);
					}
				}
			}
		}
		
		private void DetectGarsavexSequencing(int barIndex, BarData barData, ZoneManager2 zones)
		{
			if (!EnableGarsavexSequencing) { return; }
			if (!DetectSwing(barIndex, barData, GarsavexSequencingUseLookBack) ) { return; }
			
			var ladderList = barData.BarLadder.Keys;
			
			decimal? sequenceStart = null;
			decimal? sequenceEnd = null;
			
			// A single variable serves both sides. The down side seeds it with long.MaxValue, so
			// the first price always starts a run; the up side seeds it with 0.
			long prevVolumeBid = 0;
			
			// DOWNBAR
			if(barData.IsDownBar)
			{
				prevVolumeBid = long.MaxValue;
				foreach( var ladderPrice in ladderList )
				{
					// Bid volume must decrease from price to price.
					LadderRow row = barData.BarLadder[ladderPrice];
					// A strictly decreasing bid, from the first key onward, extends the run. An
					// equal value breaks it.
					if( row.VolumeBid < prevVolumeBid)
					{
						if (sequenceStart == null) { sequenceStart = ladderPrice; }
						sequenceEnd = ladderPrice;
						prevVolumeBid = row.VolumeBid;
					}
					else
					{
						if (sequenceStart != null && sequenceEnd != null && ((sequenceEnd - sequenceStart) / (decimal)LadderTickSize >= (GarsavexSequencingClusterSize - 1)))
						{
							zones.AddZone(sequenceStart.Value, sequenceEnd.Value, barIndex, true);
							SetValue(FeatureGarsavexSequencing, FeatureSell, barData.High, true, barIndex);
						}
						
						// Reset the sequence
						sequenceStart = null;
						sequenceEnd = null;
						// After a break, the breaking price does not start a new run itself; only
						// the following price can.
						prevVolumeBid = long.MaxValue;
					}
				}
				
				// Edge case: sequence reaching the end of the ladder
				if (sequenceStart != null && sequenceEnd != null && ((sequenceEnd - sequenceStart) / (decimal)LadderTickSize >= (GarsavexSequencingClusterSize - 1)))
				{
					zones.AddZone(sequenceStart.Value, sequenceEnd.Value, barIndex, true);
					SetValue(FeatureGarsavexSequencing, FeatureSell, barData.High, true, barIndex);
				}
			}
			
			if(barData.IsUpBar)
			{				
				foreach( var ladderPrice in ladderList )
				{
					// Ask volume must increase from price to price.
					LadderRow row = barData.BarLadder[ladderPrice];
					// Despite its name, on up bars this holds the previous ask volume. A strictly
					// increasing ask extends the run.
					if( row.VolumeAsk > prevVolumeBid)
					{
						if (sequenceStart == null) { sequenceStart = ladderPrice; }
						sequenceEnd = ladderPrice;
						prevVolumeBid = row.VolumeAsk;
					}
					else
					{
						if (sequenceStart != null && sequenceEnd != null && ((sequenceEnd - sequenceStart) / (decimal)LadderTickSize >= (GarsavexSequencingClusterSize - 1)))
						{
							zones.AddZone(sequenceStart.Value, sequenceEnd.Value, barIndex);
							SetValue(FeatureGarsavexSequencing, FeatureBuy, barData.Low, false, barIndex);
						}
						
						// Reset the sequence
						sequenceStart = null;
						sequenceEnd = null;
						prevVolumeBid = 0;
					}
				}
				
				// Edge case: sequence reaching the end of the ladder
				if (sequenceStart != null && sequenceEnd != null && ((sequenceEnd - sequenceStart) / (decimal)LadderTickSize >= (GarsavexSequencingClusterSize - 1)))
				{
					zones.AddZone(sequenceStart.Value, sequenceEnd.Value, barIndex);
					SetValue(FeatureGarsavexSequencing, FeatureBuy, barData.Low, false, barIndex);
				}
			}
		}
		
		private void DetectPocSlingshot(int barIndex, BarData barData, ZoneManager2 zones)
		{
			if (!EnablePocSlingshot) { return; }
			if (!DetectSwing(barIndex, barData, PocSlingshotUseLookBack) ) { return; }
			
			if (barIndex > 0)
			{
				// The previous bar's data may be missing, so check for null.
				BarData prev = _processor.BarOrderflowData.GetValueAt(barIndex - 1);
				if (prev != null) 
				{
					if (barData.IsUpBar && prev.IsUpBar && barData.PocPrice < prev.PocPrice)
					{
						zones.AddZone(barData.PocPrice, barData.PocPrice, barIndex);
						SetValue("POC Slingshot", FeatureBuy, barData.Low, false, barIndex);
					}
					
					if (barData.IsDownBar && prev.IsDownBar && barData.PocPrice > prev.PocPrice)
					{
						zones.AddZone(barData.PocPrice, barData.PocPrice, barIndex, true);
						SetValue("POC Slingshot", FeatureSell, barData.High, true, barIndex);
					}
				}
			}
		}
		
		/// <summary>
		/// Walks the configured POC features in order and stops after the first one that signals,
		/// so one bar yields at most one prominent-POC signal.
		/// </summary>
		private void DetectProminentPoc(int barIndex, BarData barData)
		{						
			bool priceAlreadyAcknowledged = false;
			for (int i = 0; i < _prominentPocFeatureList.Length; i++) 
			{
				if (priceAlreadyAcknowledged) { break; }
				
				ZoneManagerSettings featureSetting = _featureSettings[_prominentPocFeatureList[i]];
				ZoneManager2 zones = _allZones[featureSetting.Order];
				
				// PocPrice -1 => does not exist - This feature needs a Poc!
				if (featureSetting.Enable && barData.PocPrice != -1)
				{
					// The bar must reach the high of the previous _lookBackBars[i] bars, with the
					// bar itself excluded by barIndex - 1.
					if (High.GetValueAt(barIndex) >= MaxOverLookBack(High, _lookBackBars[i], barIndex-1) && barData.IsDownBar)
					{
						// Distance from the high to the POC in ticks, rounded to six decimals to
						// absorb tick-size fractions. It must be at most _POCDistance[i] - 1.
						// Example: high 101.00, POC 100.50, tick 0.25 gives 2.
						if (Math.Round(((decimal)High.GetValueAt(barIndex) - barData.PocPrice) / (decimal)LadderTickSize, 6) <= (_POCDistance[i]-1))
						{
                        	if (!_checkDelta[i] || barData.BarLadder[barData.PocPrice].Delta < 0)
                        	{
								zones.AddZone(barData.PocPrice, barData.PocPrice, barIndex, true);
								SetValue(_prominentPocFeatureList[i], FeatureSell, barData.High, true, barIndex);

								priceAlreadyAcknowledged = true;								
                        	}
						}
					}
					
					if (Low.GetValueAt(barIndex) <= MinOverLookBack(Low, _lookBackBars[i], barIndex-1) && barData.IsUpBar)
					{
						if (Math.Round((barData.PocPrice - (decimal)Low.GetValueAt(barIndex)) / (decimal)LadderTickSize, 6) <= (_POCDistance[i]-1))
						{
                        	if (!_checkDelta[i] || barData.BarLadder[barData.PocPrice].Delta > 0)
                        	{
								zones.AddZone(barData.PocPrice, barData.PocPrice, barIndex);
								SetValue(_prominentPocFeatureList[i], FeatureBuy, barData.Low, false, barIndex);

								priceAlreadyAcknowledged = true;								
                        	}
						}
					}				
				}	// if feature is enabled
			}	// For each feature
		}
		
		/// <summary>
		/// Marks every interior price, excluding the first and last keys, whose opposing volume is
		/// at or below ThinPrintsMaximumVolume. Each match adds its own zone.
		/// </summary>
		private void DetectThinPrints(int barIndex, BarData barData, ZoneManager2 zones)
		{
			if (!EnableThinPrints) { return; }
			if (!DetectSwing(barIndex, barData, ThinPrintsUseLookBack) ) { return; }
			
			IList<decimal> ladderList = barData.BarLadder.Keys;
			
			// Starting at 1 and stopping before Count - 1 skips the extremes. Ladders with fewer
			// than three rows give nothing.
			for (int i = 1; i < ladderList.Count - 1; i++)
			{
				if (barData.IsUpBar)
				{
					bool imbalance = barData.BarLadder[ladderList[i]].VolumeBid <= ThinPrintsMaximumVolume;
					if (imbalance)
					{
						zones.AddZone(ladderList[i], ladderList[i], barIndex);
						SetValue("Thin Prints", FeatureBuy, barData.Low, false, barIndex);
					}
				}
				
				if (barData.IsDownBar)
				{
					bool imbalance = barData.BarLadder[ladderList[i]].VolumeAsk <= ThinPrintsMaximumVolume;
					if (imbalance)
					{
						zones.AddZone(ladderList[i], ladderList[i], barIndex, true);
						SetValue("Thin Prints", FeatureSell, barData.High, true, barIndex);
					}
				}
			}
			
		}	// End Sub Detect TPs

		/// <summary>
		/// Compares the opposing volume one tick inside the extreme with the volume at the extreme.
		/// A low ratio is a defense signal and a high ratio is an exhaustion signal, both placed
		/// one tick beyond the extreme.
		/// </summary>
		private void DetectGarsavexRatio(int barIndex, BarData barData, ZoneManager2 zonesDefense, ZoneManager2 zonesExhaustion)
		{
			if (!EnableGarsavexRatio) { return; }
			if (!DetectSwing(barIndex, barData, GarsavexRatioUseLookBack) ) { return; }
			
			if(barData.IsDownBar) 
			{
				// Sell
				// Ratio of the ask volume one tick below the high to the ask volume at the high
				double tickRatio = barData.BarLadder[barData.High].VolumeAsk == 0 ? -1 : (double)barData.BarLadder[barData.High - (decimal)LadderTickSize].VolumeAsk / barData.BarLadder[barData.High].VolumeAsk; 
				            
				// Only the active side keeps a value for this bar; the other series is cleared.
				_garsavexRatioBuyValue.Reset();
				_garsavexRatioSellValue[CurrentBar - barIndex] = tickRatio;
				
				if( tickRatio != -1 ) 
				{
					if( tickRatio < RatioBoundsLow ) { zonesDefense.AddZone(barData.High + (decimal)LadderTickSize, barData.High + (decimal)LadderTickSize, barIndex, true); SetValue(FeatureGarsavexRatioPxDefense, FeatureSell, barData.High, true, barIndex); }
					if( tickRatio > RatioBoundsHigh ) { zonesExhaustion.AddZone(barData.High + (decimal)LadderTickSize, barData.High + (decimal)LadderTickSize, barIndex, true); SetValue(FeatureGarsavexRatioPxExhaustion, FeatureSell, barData.High, true, barIndex); }
				}
			}
		
			if(barData.IsUpBar) 
			{
				// Buy 
				// Ratio of the bid volume one tick above the low to the bid volume at the low
				double tickRatio = barData.BarLadder[barData.Low].VolumeBid == 0 ? -1 : (double)barData.BarLadder[barData.Low + (decimal)LadderTickSize].VolumeBid / barData.BarLadder[barData.Low].VolumeBid;						
				_garsavexRatioBuyValue[CurrentBar - barIndex] = tickRatio;
				_garsavexRatioSellValue.Reset();
				
				if( tickRatio != -1 ) 
				{
					if( tickRatio < RatioBoundsLow ) { zonesDefense.AddZone(barData.Low - (decimal)LadderTickSize, barData.Low - (decimal)LadderTickSize, barIndex); SetValue(FeatureGarsavexRatioPxDefense, FeatureBuy, barData.Low, false, barIndex); }
					if( tickRatio > RatioBoundsHigh ) { zonesExhaustion.AddZone(barData.Low - (decimal)LadderTickSize, barData.Low - (decimal)LadderTickSize, barIndex); SetValue(FeatureGarsavexRatioPxExhaustion, FeatureBuy, barData.Low, false, barIndex); }
				}
			}			
		}		// End GarsavexRatio
		#endregion Detection
	}
}
