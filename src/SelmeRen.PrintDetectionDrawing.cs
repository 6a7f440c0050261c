/*
 * Detection methods examine one bar's order-flow data and, when a pattern matches, add a price
 * zone to the given ZoneManager2 and record a buy or sell signal through SetValue or
 * SetFixedValue. RenderChart draws the grid, then every enabled zone set, then each visible bar
 * that has data, then the optional volume profile and the summary header. DrawBar paints the
 * ladder rows and recolors fonts from signal series and zones filled in during detection, so
 * drawing depends on detection having run for that bar. The extreme imbalance outline is drawn
 * before the thin print outline, and its result tells the thin print outline to inset itself
 * inside it.
 */
using NinjaTrader.NinjaScript.Indicators;
using NinjaTrader.NinjaScript;
using SharpDX.DirectWrite;
using SharpDX;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Tools;
using SharpDX.Direct2D1;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Media;
using System.Xml.Serialization;
using NinjaTrader.Gui;
using Brush = SharpDX.Direct2D1.Brush;
using SolidColorBrush = SharpDX.Direct2D1.SolidColorBrush;
using WpfBrush = System.Windows.Media.Brush;

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class SelmeRen : SelreRaFootprintBase
	{
		#region Detection
		
		/// <summary>
		/// Returns early unless the feature is enabled and DetectSwing accepts the bar with this
		/// feature's look-back setting. An up bar is tested on the bid side at its low, and a down
		/// bar on the ask side at its high.
		/// </summary>
		private void DetectZeroPrint(int barIndex, BarData barData, ZoneManager2 zones)
		{
			if (!EnableZeroPrint) return;

			if (!DetectSwing(barIndex, barData, ZeroPrintUseLookBack, 0)) return;
			if (barData.IsUpBar)
			{
				// Two rows are tested, the extreme and the one a tick inside it. For example, with
				// a tick of 0.25 and a low of 100.00, rows 100.00 and 100.25 are checked, and the
				// zone spans that one-tick band.
				var isZeroPrint = barData.CheckZeroPrintBid(barData.Low) || barData.CheckZeroPrintBid(barData.Low + (decimal)LadderTickSize);
				if (isZeroPrint)
				{
					zones.AddZone(barData.Low, barData.Low + (decimal)LadderTickSize, barIndex, false);
					SetValue("Zero Print", FeatureBuy, barData.Low, false, barIndex);
				}
			}
			if (barData.IsDownBar)
			{
				var isZeroPrint = barData.CheckZeroPrintAsk(barData.High) || barData.CheckZeroPrintAsk(barData.High - (decimal)LadderTickSize);
				if (isZeroPrint)
				{
					zones.AddZone(barData.High - (decimal)LadderTickSize, barData.High, barIndex, true);
					SetValue("Zero Print", FeatureSell, barData.High, true, barIndex);
				}
			}
		}
		
		private void DetectValueArea(int barIndex, BarData barData, ZoneManager2 zones)
		{
			if (!EnableValueArea) return;
			
			// The direction flag is true for a down bar, false for an up bar, and null when the
			// bar is neither.
			zones.AddZone(barData.ValueAreaLow, barData.ValueAreaHigh, barIndex, barData.IsDownBar ? true : barData.IsUpBar ? false : (bool?)null);
			// Both edges are recorded with SetFixedValue whatever the bar's direction, unlike the
			// other detections here, which call SetValue for one side only.
			SetFixedValue("Value Area", FeatureBuy, barData.ValueAreaLow, false, barIndex);
			SetFixedValue("Value Area", FeatureSell, barData.ValueAreaHigh, true, barIndex);
		}
		
		private void DetectEngulfingValueArea(int barIndex, BarData barData, ZoneManager2 zones)
		{
			
			// A previous bar is needed, so bar 0 is skipped. Engulfing is strict on both sides: a
			// previous value area of 100.00–102.00 is engulfed by 99.75–102.25, but not by
			// 99.75–102.00.
			if (EnableEngulfingValueArea && barIndex >= 1)
			{
				var previousBarData = _processor.BarOrderflowData.GetValueAt(barIndex - 1);
				if (previousBarData == null) return;

				if (barData.ValueAreaHigh > previousBarData.ValueAreaHigh && barData.ValueAreaLow < previousBarData.ValueAreaLow)
				{
					if (barData.IsUpBar)
					{
						zones.AddZone(barData.ValueAreaLow, barData.ValueAreaHigh, barIndex, false);
						// The signal is placed at the bar's low (or high for a sell), not at the
						// value area edge that bounds the zone.
						SetValue("Engulfing Value Area", FeatureBuy, barData.Low, false, barIndex);
					}
					
					if (barData.IsDownBar)
					{
						zones.AddZone(barData.ValueAreaLow, barData.ValueAreaHigh, barIndex, true);
						SetValue("Engulfing Value Area", FeatureSell, barData.High, true, barIndex);
					}
				}
			}
		}
		


		private void DetectMultipleImbalances(int barIndex, BarData barData, ZoneManager2 zones)
		{
			if (!EnableMultipleImbalances) { return; }
			if (!DetectSwing(barIndex, barData, MultipleImbalancesUseLookBack, 0)) { return; }

			var bidsImbalances = 0;
			var asksImbalances = 0;
			// Rows are walked upward from the low in tick steps, and the counts accumulate across
			// rows. With a threshold of 3, the third ask imbalance found on an up bar adds a
			// zero-height zone at the bar's high, and higher rows are not examined.
			for (var price = barData.Low; price <= barData.High; price += (decimal)LadderTickSize)
			{
				var isBidImbalance = barData.CheckBidImbalance(price, MinimalImbalanceVolume);
				var isAskImbalance = barData.CheckAskImbalance(price, MinimalImbalanceVolume);
				if (isAskImbalance) { asksImbalances++; }
				if (isBidImbalance) { bidsImbalances++; }
				
				// An up bar is tested against the ask count and a down bar against the bid count.
				// The first price that reaches the threshold adds the one zone and ends the walk.
				if (barData.IsUpBar && asksImbalances >= ExtremeImbalanceThreshold)
				{
					zones.AddZone(barData.High, barData.High, barIndex, false);
					SetValue(FeatureMultipleImbalances, FeatureBuy, barData.Low, false, barIndex);
					break;
				}

				if (barData.IsDownBar && bidsImbalances >= ExtremeImbalanceThreshold)
				{
					zones.AddZone(barData.Low, barData.Low, barIndex, true);
					SetValue(FeatureMultipleImbalances, FeatureSell, barData.High, true, barIndex);
					break;
				}
			}
		}
		#endregion
		
		#region Drawing
		/// <summary>
		/// The override has an empty body, so a call to this method on this indicator draws and
		/// records nothing.
		/// </summary>
		protected override void DetectImbalanceClusters()
		{
		}
		
		
		protected override void DrawBar(ChartControl chartControl, ChartScale chartScale,
			int barIndex, BarData barData, SessionData sessionData)
		{
			// Bars with no ladder are skipped entirely, including their POC, value area and
			// outlines.
			if (barData == null || barData.BarLadder == null)
				return;

			DrawPoc(chartControl, chartScale, barIndex, barData);
			DrawValueAreaOutline(chartControl, chartScale, barIndex, barData);

			var bidsImbalances = 0;
			var asksImbalances = 0;

			// Drawing the Vertical Liquidity Zone manually since this is not a global setting that impacts all ladder features
			var verticalLiquidityZones = _allZones[_featureSettings[FeatureVerticalLiquidity].Order].GetZonesForBar(barIndex);
			
			// Drawing the ladder rows
			for (var price = barData.Low; price <= barData.High; price += (decimal)LadderTickSize)
			{
				// Imbalances are counted before the visibility check below, so rows scrolled off
				// screen still count toward the totals passed to DrawExtremeImbalance.
				bool isBidImbalance = barData.CheckBidImbalance(price, MinimalImbalanceVolume);
				bool isAskImbalance = barData.CheckAskImbalance(price, MinimalImbalanceVolume);
				if (isAskImbalance) { asksImbalances++; }
				if (isBidImbalance) { bidsImbalances++; }
				if ((double)price > chartScale.MaxValue || (double)price < chartScale.MinValue) { continue; }
				
				var bounds = GetCellRectangle(chartControl, chartScale, barIndex, (double)price);
				var barLadder = barData.BarLadder[price];
				// Left null when no feature touches this row. Each later block reuses the object
				// through ??=, so several features can combine on one row. Where two set the same
				// side, the later block wins; for example, vertical liquidity replaces a resting
				// liquidity bid font on the same row.
				FontOverride fontOverride = null;

				// Accumulation/Distribution
				if (AccumulationDistributionBuy.IsValidDataPointAt(barIndex) && barData.PocPriceBid == price)
				{
					// The accumulation/distribution font goes on the bid column only at the row
					// equal to the bid POC price. The sell-side block below does the same for the
					// ask column at the ask POC.
					fontOverride = new FontOverride() { BidFont = AccumulationDistributionFont, BidColor = AccumulationDistributionBidFontColor };
				}
				if (AccumulationDistributionSell.IsValidDataPointAt(barIndex) && barData.PocPriceAsk == price)
				{
					fontOverride ??= new FontOverride();
					fontOverride.AskFont = AccumulationDistributionFont;
					fontOverride.AskColor = AccumulationDistributionAskFontColor;
				}
				
				// Resting Liquidity
				if ((decimal)_restingLiquidityBuyValue.GetValueAt(barIndex) == price)
				{
					// The series value is converted to decimal and must equal the row price
					// exactly. A buy signal restyles the ask column here, and a sell signal
					// restyles the bid column in the next block.
					fontOverride ??= new FontOverride();
					fontOverride.AskFont = RestingLiquidityFont;
					fontOverride.AskColor = RestingLiquidityAskFontColor;
				}
				if ((decimal)_restingLiquiditySellValue.GetValueAt(barIndex) == price)
				{
					fontOverride ??= new FontOverride();
					fontOverride.BidFont = RestingLiquidityFont;
					fontOverride.BidColor = RestingLiquidityBidFontColor;
				}
				
				// Vertical Liquidity
				if (VerticalLiquiditySell.IsValidDataPointAt(barIndex) && verticalLiquidityZones.Any(x => x.IsAsk == true && price >= x.StartPrice && price <= x.EndPrice))
				{
					// A sell signal restyles the bid font only on rows that fall inside an
					// ask-side vertical liquidity zone for this bar, with both ends of the zone
					// included.
					fontOverride ??= new FontOverride();
					fontOverride.BidFont = VerticalLiquidityFont;
					fontOverride.BidColor = VerticalLiquidityBidFontColor;
				}
				if (VerticalLiquidityBuy.IsValidDataPointAt(barIndex) && verticalLiquidityZones.Any(x => x.IsAsk == false && price >= x.StartPrice && price <= x.EndPrice))
				{
					fontOverride ??= new FontOverride();
					fontOverride.AskFont = VerticalLiquidityFont;
					fontOverride.AskColor = VerticalLiquidityAskFontColor;
				}


				_barRenderer.RenderCell(RenderTarget,
					barLadder,
					bounds,
					isBidImbalance,
					isAskImbalance,
					sessionData,
					fontOverride);
			}
			// Unfinished business and the bar body are drawn after every cell, and the outlines
			// come last so they sit on top of the ladder.
			DrawUnfinishedBusiness(chartControl, chartScale, barIndex, barData);
			_barRenderer.RenderBar(chartControl, chartScale, ChartBars, RenderTarget, barIndex);

			// The result is true only when an extreme imbalance outline was drawn. It makes the
			// thin print outline draw inset so the two stay visible.
			var isExtremeImbalance = DrawExtremeImbalance(chartControl, chartScale, barIndex, barData, bidsImbalances, asksImbalances);
			DrawMultipleThinPrints(chartControl, chartScale, barIndex, barData, isExtremeImbalance);
			DrawPOCWaveOutline(chartControl, chartScale, barIndex);
			DrawDeltaBreakoutOutline(chartControl, chartScale, barIndex);
		}

		private void DrawValueAreaOutline(ChartControl chartControl, ChartScale chartScale,
			int barIndex, BarData barData)
		{
			if (!EnableValueArea) return;

			// The base color follows the bar's direction. A strict engulfing of the previous bar's
			// value area then replaces it with the bullish or bearish engulfing color.
			var color = barData.IsUpBar ? BuyingValueAreaOutlineColor : barData.IsDownBar ? SellingValueAreaOutlineColor : ValueAreaOutlineColor;
			if (EnableEngulfingValueArea && barIndex > 0)
			{
				var previousBarData = _processor.BarOrderflowData.GetValueAt(barIndex - 1);
				// If the previous bar has no data, this bar's value area outline is not drawn at
				// all.
				if(previousBarData == null) return;
				
				if (barData.ValueAreaHigh > previousBarData.ValueAreaHigh && barData.ValueAreaLow < previousBarData.ValueAreaLow)
				{
					if (barData.IsUpBar)
					{
						color = BullishEngulfingValueAreaOutlineColor;
					}
					
					if (barData.IsDownBar)
					{
						color = BearishEngulfingValueAreaOutlineColor;
					}
				}
			}
			
			// The chosen brush is cast to a WPF SolidColorBrush, so each configured outline color
			// has to be a solid color brush, or the cast throws.
			DrawRectangle(chartControl, chartScale,
				barData.ValueAreaLow, barData.ValueAreaHigh,
				barIndex, barIndex, (System.Windows.Media.SolidColorBrush)color, 1, 255, -1);
		}
		
		private bool DrawExtremeImbalance(ChartControl chartControl, ChartScale chartScale,
			int barIndex, BarData barData, int bidImbalances, int askImbalances)
		{
			if (!EnableMultipleImbalances) return false;

			// The outline follows the signal series stored during detection, not the imbalance
			// counts passed in, and only the side that matches the bar's direction is checked.
			if (barData.IsUpBar && MultipleImbalancesBuy.IsValidDataPointAt(barIndex))
			{
				DrawBarOutline(chartControl, chartScale, barIndex, barData, ExtremeImbalanceAtAskOutline, 2, 0);
				return true;
			}
			
			if (barData.IsDownBar && MultipleImbalancesSell.IsValidDataPointAt(barIndex))
			{
				DrawBarOutline(chartControl, chartScale, barIndex, barData, ExtremeImbalanceAtBidOutline, 2, 0);
				return true;
			}

			return false;
		}
		
		/// <summary>
		/// Draw an outline when the number of Thin Prints in a single bar reaches the threshold.
		/// The outline is inset when an Extreme Imbalance outline is already drawn.
		/// </summary>
		private void DrawMultipleThinPrints(ChartControl chartControl, ChartScale chartScale,
			int barIndex, BarData barData, bool thinOutline)
		{
			// Counts this bar's buy-side thin print zones, the ones whose ask flag is false, in
			// the zone set found by the feature's Order. The width is 2 either way, and the offset
			// grows from 0 to 2 when an extreme imbalance outline is already present.
			if (barData.IsUpBar &&
			    _allZones[_featureSettings["Thin Prints"].Order].GetZonesCountForBar(barIndex, false) >= MultipleThinPrintsThreshold)
			{
				DrawBarOutline(chartControl, chartScale, barIndex, barData,
					MultipleBuyingThinPrintsOutline,
					thinOutline ? 2 : 2,
					thinOutline ? 2 : 0);
			}

			if (barData.IsDownBar &&
			    _allZones[_featureSettings["Thin Prints"].Order].GetZonesCountForBar(barIndex, true) >= MultipleThinPrintsThreshold)
			{
				DrawBarOutline(chartControl, chartScale, barIndex, barData,
					MultipleSellingThinPrintsOutline,
					thinOutline ? 2 : 2,
					thinOutline ? 2 : 0);
			}
		}

		private void DrawPOCWaveOutline(ChartControl chartControl, ChartScale chartScale,
			int barIndex)
		{
			// The outline covers three bars, from two bars back through the signal bar.
			if (POCWaveBuy.IsValidDataPointAt(barIndex))
			{
				DrawBarsOutline(chartControl, chartScale, barIndex - 2, barIndex, BuyingPOCWaveZoneColor, 1, 0);
			}
			if (POCWaveSell.IsValidDataPointAt(barIndex))
			{
				DrawBarsOutline(chartControl, chartScale, barIndex - 2, barIndex, SellingPOCWaveZoneColor, 1, 0);
			}
		}

		private void DrawDeltaBreakoutOutline(ChartControl chartControl, ChartScale chartScale,
			int barIndex)
		{
			// The outline covers two bars, the previous bar and the signal bar.
			if (DeltaBreakoutBuy.IsValidDataPointAt(barIndex))
			{
				DrawBarsOutline(chartControl, chartScale, barIndex - 1, barIndex, BuyingDeltaBreakoutZoneColor, 1, 0);
			}
			if (DeltaBreakoutSell.IsValidDataPointAt(barIndex))
			{
				DrawBarsOutline(chartControl, chartScale, barIndex - 1, barIndex, SellingDeltaBreakoutZoneColor, 1, 0);
			}
		}

		/// <summary>
		/// The rectangle runs from the top of the High cell to the bottom of the Low cell and is
		/// inset by offset on each side. For example, with offset 2, width 2 and a cell at X 100
		/// that is 40 wide, it starts at X 102 and is 34 wide.
		/// </summary>
		private void DrawBarOutline(ChartControl chartControl, ChartScale chartScale,
			int barIndex, BarData barData, WpfBrush outline, int width, int offset)
		{
			var boundsTop = GetCellRectangle(chartControl, chartScale, barIndex, (double)barData.High);
			var boundsBottom = GetCellRectangle(chartControl, chartScale, barIndex, (double)barData.Low);
			using (var brush = outline.ToDxBrush(RenderTarget))
			{
				RenderTarget.DrawRectangle(
					new RectangleF(boundsTop.X + offset,
						boundsTop.Y + offset,
						boundsTop.Width - (2 * offset) - width,
						boundsBottom.Bottom - boundsTop.Top - (2 * offset)),
					brush,
					width);
			}
		}
		
		
		
		private void DrawBarsOutline(ChartControl chartControl, ChartScale chartScale,
			int barIndexFrom, int barIndexTo, WpfBrush outline, int width, int offset)
		{
			// The starting values are the type's extremes, so the first bar in the range sets both
			// bounds. After that, the range's lowest Low and highest High are kept.
			double bottom = double.MaxValue;
			double top = double.MinValue;
			for (int barIndex = barIndexFrom; barIndex <= barIndexTo; barIndex++)
			{
				bottom = Math.Min(bottom, Low.GetValueAt(barIndex));
				top = Math.Max(top, High.GetValueAt(barIndex));
			}
			// The left edge comes from the first bar's cell, and the right edge from the last
			// bar's cell.
			var boundsTop = GetCellRectangle(chartControl, chartScale, barIndexFrom, top);
			var boundsBottom = GetCellRectangle(chartControl, chartScale, barIndexTo, bottom);	// NOTE: using barIndexTo since bars can have there width changed, which they can't for chart bars
			using (var brush = outline.ToDxBrush(RenderTarget))
			{
				RenderTarget.DrawRectangle(
					new RectangleF(boundsTop.X + offset,
						boundsTop.Y + offset,
						boundsBottom.Right - boundsTop.Left - (2 * offset) - width,
						boundsBottom.Bottom - boundsTop.Top - (2 * offset)),
					brush,
					width);
			}
		}
		
		
		
		protected void DrawImbalanceClusters(ChartControl chartControl, ChartScale chartScale,
			SortedDictionary<int, List<DrawZone>> imbalanceClusters)
		{
		}
		
		protected override void RenderChart(ChartControl chartControl, ChartScale chartScale, SessionData currentSession, Color4 bgColor)
		{
			DrawGrid(chartControl, chartScale);

			// Zone sets are drawn before any bar, so ladders and outlines paint over them.
			foreach (var zones in _allZones)
			{
				if (zones.Settings.Enable)
				{
					zones.DrawZones(chartControl, chartScale);
				}
			}
			
			// FromIndex is clamped to 0. Bars without order-flow data are skipped, and so are
			// their ratio and summary.
			for (int barIndex = Math.Max(0, ChartBars.FromIndex); barIndex <= ChartBars.ToIndex; barIndex++)
			{
				BarData barData = _processor.BarOrderflowData.GetValueAt(barIndex);
				if(barData == null) continue;
				
				DrawRatio(chartControl, chartScale, barIndex, barData);
				DrawBar(chartControl, chartScale, barIndex, barData, currentSession);
				DrawSummaryData(chartControl, bgColor, GetCellRectangle(chartControl, chartScale, barIndex, LadderTickSize), barData, currentSession);
			}
			
			if (DisplayVolumeProfile)
			{
				DrawVolumeProfile(chartControl, chartScale, bgColor, currentSession);
			}
			DrawSummaryHeader(chartControl, chartScale);
		}
		
		#endregion
	}
}
