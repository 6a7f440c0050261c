/*
 * Holds the setup, signal-plotting and drawing side of an order-flow footprint indicator. At
 * SetDefaults every feature in _featureList gets a buy and a sell plot plus a matching series. At
 * Configure, CreateZones gives each feature its Order (its position in _featureList) and a zone
 * manager. SetValue and SetFixedValue then use that Order to find the feature's plot pair, so they
 * only work after Configure, and only while the registration order and the list order stay the
 * same. DrawPoc outlines the top three volume rows of a bar, and MinOverLookBack and
 * MaxOverLookBack scan a series backwards over a look-back window.
 */
using System;
using System.Linq;
using System.Windows.Media;
using NinjaTrader.Cbi;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Tools;
using NinjaTrader.NinjaScript;

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class SelmeRen : SelreRaFootprintBase
	{
		#region OnStateChange

		/// <summary>
		/// Records a feature's signal price at absolute bar barIndex. It writes the raw value to
		/// the feature's series, and writes an offset copy to the plot that draws the marker.
		/// Markers for highs are pushed above the price and markers for lows below it. The distance
		/// grows with the number of different features already marked on that side, so markers from
		/// different features do not overlap.
		/// </summary>
		private void SetValue(string featureId, string buySell, decimal value, bool isHigh, int barIndex)
		{
			var settings = _featureSettings[featureId];
			var id = featureId + buySell;

			// CurrentBar - barIndex turns the absolute bar number into a bars-ago index. For
			// example, with CurrentBar 500 and barIndex 497 the value lands 3 bars back. The
			// series key here is featureId + buySell and does not consult the name overrides.
			_allSeries[id][CurrentBar - barIndex] = (double)value;

			const int symbolDistance = 1;

			if (isHigh)
			{
				// The counter only moves when the feature changes from the previous call. Repeated
				// calls for the same feature therefore share one offset slot instead of stacking
				// further out.
				if (_lastFeature != featureId)
				{
					_currentBarSignalCounterHigh++;
				}

				// The odd plot of the pair (2 * Order + 1) is the TriangleDown plot registered
				// second. Example: value 100, counter now 1, SignalSpacing 1 and LadderTickSize
				// 0.25 give 100 + (1 + 1) * 1 * 0.25 = 100.5.
				Values[2 * settings.Order + 1][CurrentBar - barIndex] = (double)value + (_currentBarSignalCounterHigh + symbolDistance) * SignalSpacing * LadderTickSize;
			}
			else
			{
				if (_lastFeature != featureId)
				{
					_currentBarSignalCounterLow++;
				}

				// The even plot (2 * Order) is the TriangleUp plot. It sits below the price by the
				// same formula, so value 100 with the same settings is drawn at 99.5.
				Values[2 * settings.Order][CurrentBar - barIndex] = (double)value - (_currentBarSignalCounterLow + symbolDistance) * SignalSpacing * LadderTickSize;
			}

			// Remembering the last feature is what lets the next call decide whether to open a new
			// offset slot.
			_lastFeature = featureId;
		}
		/// <summary>
		/// Like SetValue, but the marker is drawn exactly at the given price with no offset. The
		/// series key follows the same name overrides as RegisterPlotsAndSeries, so a feature whose
		/// plots were registered under an override name is written to that same series.
		/// </summary>
		private void SetFixedValue(string featureId, string buySell, decimal value, bool isHigh, int barIndex)
		{
			var settings = _featureSettings[featureId];
			var id = featureId + buySell;

			// Use the name override of the selected side, if one is set.
			if (!string.IsNullOrEmpty(settings.BuyingNameOverride) && buySell == FeatureBuy)
			{
				id = settings.BuyingNameOverride;
			}

			if (!string.IsNullOrEmpty(settings.SellingNameOverride) && buySell == FeatureSell)
			{
				id = settings.SellingNameOverride;
			}

			// The overrides are checked against the FeatureBuy and FeatureSell constants. Any
			// other buySell value keeps the featureId + buySell key.
			_allSeries[id][CurrentBar - barIndex] = (double)value;

			if (isHigh)
			{
				// The counters increase on every call here, whatever the previous feature was. Any
				// SetValue markers placed later on the same side are pushed one slot further out.
				_currentBarSignalCounterHigh++;
				Values[2 * settings.Order + 1][CurrentBar - barIndex] = (double)value;
			}
			else
			{
				_currentBarSignalCounterLow++;
				Values[2 * settings.Order][CurrentBar - barIndex] = (double)value;
			}
		}

		protected override void OnStateChange()
		{
			// The processor is created on the first call, whatever the state, and the null check
			// keeps that single instance across all later state transitions.
			if (_processor == null)
            {
				_processor =
					new AddOns.OrderflowProcessorAggWithLicenseManager(this, "SelmeRen", "Garsavex", null, null);
			}

			base.OnStateChange();

			// Everything below only runs once, in the SetDefaults state, so these are the starting
			// values a user sees before editing the settings.
			if (State == State.SetDefaults)
			{
				Name = " SelmeRen";

				// Summary Panel
				DisplaySummaryPanelCumDelta = true;
				DisplaySummaryPanelMinDelta = true;
				DisplaySummaryPanelMaxDelta = true;
				DisplaySummaryPanelDelta = true;
				DisplaySummaryPanelBid = false;
				DisplaySummaryPanelAsk = false;
				DisplaySummaryPanelTotalVolume = false;
				DisplaySummaryPanelBarVolume = true;
				DisplaySummaryPanelCumDeltaByVolume = true;
				SummaryFont = new SimpleFont("Arial", 14);

				// Ladder Panel
				LadderFont = new SimpleFont("Arial", 14);
				VolumeImbalanceFont = new SimpleFont("Arial", 14) { Bold = true };
				DetectUnfinishedBusiness = false;
				ImbalanceTextColorBid = Brushes.Red;
				MinimalImbalanceVolume = 10;
				GridColor = Brushes.Transparent;
				DisplayVolumeProfile = false;
				GlobalLookBackPeriod = 5;
				Poc2ColorOutline = Brushes.Transparent;
				Poc3ColorOutline = Brushes.Transparent;
				Poc2Color = Brushes.Transparent;
				Poc3Color = Brushes.Transparent;

				// Global Settings
				UseKiloFormat = true;
				UseCryptoCurrencyVolume = true;
				FastHistoricalDataProcessing = true;
				SignalSpacing = 1;

				// Accumulation/Distribution
				EnableAccumulationDistribution = false;
				BuyingAccumulationDistributionZoneColor = Brushes.DarkBlue;
				SellingAccumulationDistributionZoneColor = Brushes.DarkRed;
				AccumulationDistributionDrawMode = LevelDrawMode.UntilTested;
				AccumulationDistributionZoneColorOpacity = 35;
				AccumulationDistributionZoneSize = 1;
				AccumulationDistributionFont = new SimpleFont("Arial", 15) { Bold = true };
				AccumulationDistributionBidFontColor = Brushes.Black;
				AccumulationDistributionAskFontColor = Brushes.Black;

				// Buying/selling Tail
				EnableTails = false;
				BuyingTailsZoneColor = Brushes.DarkBlue;
				SellingTailsZoneColor = Brushes.DarkRed;
				TailsCheckHhLl= false;
				TailsCheckEva = false;
				TailsDrawMode = LevelDrawMode.Fixed;
				TailsZoneColorOpacity = 20;
				TailsZoneSize = 1;

				// Delta Divergence
				EnableDeltaDivergence = true;
				DeltaDivergenceOnlyDailyHighLow = true;
				BuyingDeltaDivergenceZoneColor = Brushes.Gold;
				SellingDeltaDivergenceZoneColor = Brushes.Gold;
				DeltaDivergenceDrawMode = LevelDrawMode.UntilTested;
				DeltaDivergenceZoneColorOpacity = 20;
				DeltaDivergenceZoneSize = 1;

				// Exhaustion Prints
				EnableExhaustionPrints = false;
				ExhaustionPrintsSizeLimit = 9;
				ExhaustionPrintsDrawMode = LevelDrawMode.UntilTested;
				BuyingExhaustionPrintsZoneColor = Brushes.Green;
				SellingExhaustionPrintsZoneColor = Brushes.Red;
				ExhaustionPrintsZoneColorOpacity = 20;
				ExhaustionPrintsZoneSize = 1;

				// Imbalance Reversal
				EnableImbalanceReversal = false;
				ImbalanceReversalMinimalVolume = 10;
				BuyingImbalanceReversalZoneColor = Brushes.LightGreen;
				SellingImbalanceReversalZoneColor = Brushes.Red;
				ImbalanceReversalDrawMode = LevelDrawMode.UntilTested;
				ImbalanceReversalZoneColorOpacity = 50;
				ImbalanceReversalZoneSize = 1;

				// Inverse Volume Imbalance
				EnableInverseVolumeImbalance = false;
				InverseVolumeImbalanceDrawMode = LevelDrawMode.UntilTested;
				BuyingInverseVolumeImbalanceZoneColor = Brushes.Blue;
				SellingInverseVolumeImbalanceZoneColor = Brushes.Red;
				InverseVolumeImbalanceZoneColorOpacity = 20;
				InverseVolumeImbalanceZoneSize = 1;
				InverseVolumeImbalanceClusterSize = 2;

				// Market Sweep Detector
				EnableMarketSweep = false;
				MarketSweepClusterSize = 3;
				MarketSweepVolumeThreshold = 5;
				BuyingMarketSweepZoneColor = Brushes.DarkGreen;
				SellingMarketSweepZoneColor = Brushes.DarkRed;
				MarketSweepDrawMode = LevelDrawMode.UntilTested;
				MarketSweepZoneColorOpacity = 20;
				MarketSweepZoneSize = 5;

				// Market Weakness Detector
				EnableMarketWeakness = false;
				MarketWeaknessSequenceLength = 3;
				BuyingMarketWeaknessZoneColor = Brushes.BlueViolet;
				SellingMarketWeaknessZoneColor = Brushes.DarkOrange;
				MarketWeaknessDrawMode = LevelDrawMode.UntilTested;
				MarketWeaknessZoneColorOpacity = 20;
				MarketWeaknessZoneSize = 5;

				// Garsavex Sequencing
				EnableGarsavexSequencing = false;
				GarsavexSequencingClusterSize = 5;
				GarsavexSequencingDrawMode = LevelDrawMode.Fixed;
				BuyingGarsavexSequencingZoneColor = Brushes.Cyan;
				SellingGarsavexSequencingZoneColor = Brushes.Magenta;
				GarsavexSequencingZoneColorOpacity = 30;
				GarsavexSequencingZoneSize = 1;

				// Garsavex Ratio
				EnableGarsavexRatio = true;
				RatioFont = new SimpleFont("Arial", 15) { Bold = true };
				RegularRatioTextColor = Brushes.Transparent;
				RatioBoundsHigh = 30;
				RatioBoundsLow = 0.69f;
				GarsavexRatioDrawMode = LevelDrawMode.Fixed;
				BuyingGarsavexRatioPxExhaustionZoneColor = Brushes.Blue;
				SellingGarsavexRatioPxExhaustionZoneColor = Brushes.Red;
				BuyingGarsavexRatioPxDefenseZoneColor = Brushes.Blue;
				SellingGarsavexRatioPxDefenseZoneColor = Brushes.Red;
				GarsavexRatioZoneColorOpacity = 25;
				GarsavexRatioZoneSize = 0;

				// Prominent POC - Level 1
				EnableProminentPocLevel1 = true;
				ProminentPocLevel1DrawMode = LevelDrawMode.UntilTested;
				BuyingProminentPocLevel1ZoneColor = Brushes.Cyan;
				SellingProminentPocLevel1ZoneColor = Brushes.Magenta;
				ProminentPocLevel1ZoneColorOpacity = 20;
				ProminentPocLevel1ZoneSize = 1;

				// Prominent POC - Level 2
				EnableProminentPocLevel2 = true;
				ProminentPocLevel2DrawMode = LevelDrawMode.UntilTested;
				BuyingProminentPocLevel2ZoneColor = Brushes.Cyan;
				SellingProminentPocLevel2ZoneColor = Brushes.Magenta;
				ProminentPocLevel2ZoneColorOpacity = 20;
				ProminentPocLevel2ZoneSize = 1;

				// Prominent POC - Level 3
				EnableProminentPocLevel3 = true;
				ProminentPocLevel3DrawMode = LevelDrawMode.UntilTested;
				BuyingProminentPocLevel3ZoneColor = Brushes.Cyan;
				SellingProminentPocLevel3ZoneColor = Brushes.Magenta;
				ProminentPocLevel3ZoneColorOpacity = 20;
				ProminentPocLevel3ZoneSize = 1;

				// Stacked Imbalance
				EnableStackedImbalance = true;
				ImbalanceClusterSize = 3;
				StackedImbalanceDrawMode = LevelDrawMode.UntilTested;
				BuyingStackedImbalanceZoneColor = Brushes.LightGreen;
				SellingStackedImbalanceZoneColor = Brushes.LightCoral;
				StackedImbalanceZoneColorOpacity = 35;
				StackedImbalanceZoneSize = 1;

				// Thin Prints
				EnableThinPrints = false;
				ThinPrintsMaximumVolume = 1;
				ThinPrintsDrawMode = LevelDrawMode.UntilTested;
				BuyingThinPrintsZoneColor = Brushes.Navy;
				SellingThinPrintsZoneColor = Brushes.DarkRed;
				ThinPrintsZoneColorOpacity = 35;
				ThinPrintsZoneSize = 1;
				MultipleThinPrintsThreshold = 3;
				MultipleSellingThinPrintsOutline = Brushes.DarkRed;
				MultipleBuyingThinPrintsOutline = Brushes.DarkGreen;

				// Value Area
				ValueAreaInPercent = 70;
				EnableValueArea = true;
				ValueAreaDrawMode = LevelDrawMode.UntilTested;
				ValueAreaColor = Brushes.Black;
				ValueAreaOutlineColor = Brushes.Black;
				BuyingValueAreaZoneColor = Brushes.Green;
				BuyingValueAreaOutlineColor = Brushes.Black;
				SellingValueAreaZoneColor = Brushes.Red;
				SellingValueAreaOutlineColor = Brushes.Black;
				ValueAreaZoneColorOpacity = 15;
				ValueAreaZoneSize = 1;

				// Engulfing Value Area
				EnableEngulfingValueArea = true;
				EngulfingValueAreaDrawMode = LevelDrawMode.UntilTested;
				BuyingEngulfingValueAreaZoneColor = Brushes.Blue;
				SellingEngulfingValueAreaZoneColor = Brushes.Red;
				BullishEngulfingValueAreaOutlineColor = Brushes.Black;
				BearishEngulfingValueAreaOutlineColor = Brushes.Black;
				EngulfingValueAreaZoneColorOpacity = 30;
				EngulfingValueAreaZoneSize = 1;

				// Zero Print
				EnableZeroPrint = false;
				ZeroPrintDrawMode = LevelDrawMode.Fixed;
				BuyingZeroPrintZoneColor = Brushes.DarkGreen;
				SellingZeroPrintZoneColor = Brushes.DarkRed;
				ZeroPrintZoneColorOpacity = 70;
				ZeroPrintZoneSize = 1;

				// POC Slingshot
				EnablePocSlingshot = false;
				PocSlingshotDrawMode = LevelDrawMode.UntilTested;
				BuyingPocSlingshotZoneColor = Brushes.Green;
				SellingPocSlingshotZoneColor = Brushes.Red;
				PocSlingshotZoneColorOpacity = 50;
				PocSlingshotZoneSize = 1;

				// Multiple Imbalances
				EnableMultipleImbalances = false;
				MultipleImbalancesZoneColorOpacity = 20;
				MultipleImbalancesZoneDrawMode = LevelDrawMode.UntilTested;
				// Default 1
				MultipleImbalancesZoneSize = 1;
				ExtremeImbalanceAtAskOutline = Brushes.OliveDrab;
				ExtremeImbalanceAtBidOutline = Brushes.Chocolate;

				// Open POC
				EnableOpenPOC = false;
				OpenPOCLookBackBars = 5;
				OpenPOCZoneColorOpacity = 50;
				OpenPOCDrawMode = LevelDrawMode.UntilTested;
				BuyingOpenPOCZoneColor = Brushes.Blue;
				SellingOpenPOCZoneColor = Brushes.Magenta;
				OpenPOCZoneSize = 1;

				//Aligned POC
				EnableAlignedPOC = false;
				AlignedPOCDrawMode = LevelDrawMode.UntilTested;
				BuyingAlignedPOCZoneColor = Brushes.Green;
				SellingAlignedPOCZoneColor = Brushes.Red;
				AlignedPOCZoneColorOpacity = 35;
				AlignedPOCZoneSize = 1;

				//Garsavex Gaps
				EnableGarsavexGaps = false;
				GarsavexGapsZoneColorOpacity = 20;
				GarsavexGapsDrawMode = LevelDrawMode.Fixed;
				BuyingGarsavexGapsZoneColor = Brushes.Blue;
				SellingGarsavexGapsZoneColor = Brushes.DeepPink;
				GarsavexGapsZoneSize = 1;

				// Imbalance Reload
				EnableImbalanceReload = false;
				ImbalanceReloadZoneColorOpacity = 35;
				ImbalanceReloadDrawMode = LevelDrawMode.UntilTested;
				BuyingImbalanceReloadZoneColor = Brushes.Blue;
				SellingImbalanceReloadZoneColor = Brushes.Red;
				ImbalanceReloadZoneSize = 1;

				// Volume Decline
				EnableVolumeDecline = false;
				VolumeDeclineZoneColorOpacity = 20;
				VolumeDeclineDrawMode = LevelDrawMode.Fixed;
				BuyingVolumeDeclineZoneColor = Brushes.Green;
				SellingVolumeDeclineZoneColor = Brushes.Red;
				VolumeDeclineZoneSize = 1;

				// POC Wave
				EnablePOCWave = false;
				POCWaveZoneColorOpacity = 20;
				POCWaveDrawMode = LevelDrawMode.Fixed;
				BuyingPOCWaveZoneColor = Brushes.Blue;
				SellingPOCWaveZoneColor = Brushes.Red;
				POCWaveZoneSize = 1;

				// Delta Tail
				EnableDeltaTail = false;
				DeltaTailZoneColorOpacity = 35;
				DeltaTailDrawMode = LevelDrawMode.UntilTested;
				BuyingDeltaTailZoneColor = Brushes.DarkGreen;
				SellingDeltaTailZoneColor = Brushes.Maroon;
				DeltaTailZoneSize = 1;

				// Delta Breakout
				EnableDeltaBreakout = false;
				DeltaBreakoutThreshold = 200;
				DeltaBreakoutUseLookBack = false;
				DeltaBreakoutZoneColorOpacity = 30;
				DeltaBreakoutDrawMode = LevelDrawMode.Fixed;
				BuyingDeltaBreakoutZoneColor = Brushes.Blue;
				SellingDeltaBreakoutZoneColor = Brushes.DeepPink;
				DeltaBreakoutZoneSize = 1;

				// Retail Suck
				EnableRetailSuck = false;
				RetailSuckDrawMode = LevelDrawMode.UntilTested;
				BuyingRetailSuckZoneColor = Brushes.Chartreuse;
				SellingRetailSuckZoneColor = Brushes.MediumOrchid;
				RetailSuckZoneColorOpacity = 35;
				RetailSuckZoneSize = 1;

				// Resting Liquidity
				EnableRestingLiquidity = false;
				RestingLiquidityThreshold = 200;
				RestingLiquidityZoneColorOpacity = 50;
				RestingLiquidityDrawMode = LevelDrawMode.Fixed;
				BuyingRestingLiquidityZoneColor = Brushes.RoyalBlue;
				SellingRestingLiquidityZoneColor = Brushes.OrangeRed;
				RestingLiquidityZoneSize = 1;
				RestingLiquidityFont = new SimpleFont("Arial", 15) { Bold = true };
				RestingLiquidityBidFontColor = Brushes.Black;
				RestingLiquidityAskFontColor = Brushes.Black;

				// Vertical Liquidity
				EnableVerticalLiquidity = false;
				VerticalLiquidityClusterSize = 3;
				VerticalLiquidityThreshold = 250;
				VerticalLiquidityZoneColorOpacity = 30;
				VerticalLiquidityDrawMode = LevelDrawMode.Fixed;
				BuyingVerticalLiquidityZoneColor = Brushes.Green;
				SellingVerticalLiquidityZoneColor = Brushes.Red;
				VerticalLiquidityZoneSize = 1;
				VerticalLiquidityFont = new SimpleFont("Arial", 15) { Bold = true };
				VerticalLiquidityBidFontColor = Brushes.Black;
				VerticalLiquidityAskFontColor = Brushes.Black;

				// Delta Divergence
				EnableDeltaDivergence = true;
				BuyingDeltaDivergenceZoneColor = Brushes.Gold;
				SellingDeltaDivergenceZoneColor = Brushes.Gold;
				DeltaDivergenceDrawMode = LevelDrawMode.UntilTested;
				DeltaDivergenceZoneColorOpacity = 50;
				DeltaDivergenceZoneSize = 1;

				// Price Action Divergence
				EnablePriceActionDivergence = false;
				PriceActionDivergenceZoneColorOpacity = 20;
				PriceActionDivergenceDrawMode = LevelDrawMode.Fixed;
				BuyingPriceActionDivergenceZoneColor = Brushes.Green;
				SellingPriceActionDivergenceZoneColor = Brushes.Red;
				PriceActionDivergenceZoneColorOpacity = 50;
				PriceActionDivergenceZoneSize = 1;

				//Register Plots and series
				foreach (var featureId in _featureList)
				{
					// This adds two plots per feature in _featureList order. That order is what
					// makes the Values index 2 * Order (buy) and 2 * Order + 1 (sell) valid once
					// CreateZones sets Order to the same list position.
					RegisterPlotsAndSeries(featureId);
				}

				// Infinite look-back keeps every bar's slot addressable, so values can be written
				// to any earlier bar by bars-ago index, as SetValue does.
				_garsavexRatioBuyValue = new Series<double>(this, maximumBarsLookBack: MaximumBarsLookBack.Infinite);
				_garsavexRatioSellValue = new Series<double>(this, maximumBarsLookBack: MaximumBarsLookBack.Infinite);
				_restingLiquidityBuyValue = new Series<double>(this, maximumBarsLookBack: MaximumBarsLookBack.Infinite);
				_restingLiquiditySellValue = new Series<double>(this, maximumBarsLookBack: MaximumBarsLookBack.Infinite);
			}
			else
			{
                if (State == State.Configure)
                {
					// The processor takes its tick mode and value-area percentage from the user
					// settings once they are final, in Configure.
					_processor.UpDownTickMode = UpDownTickMode;
					_processor.ValueAreaInPercent = ValueAreaInPercent;
					// Value-area computation is switched on if any of the three features that use
					// it is enabled. Turning off only EnableValueArea still leaves it computed
					// when engulfing value area or gaps are on.
					_processor.EnableValueArea = EnableValueArea || EnableEngulfingValueArea || EnableGarsavexGaps;
					// Zones are built here rather than in SetDefaults, so they see the user's
					// final settings and not the defaults.
					CreateZones();
				}
			}
		}

		void CreateZones()
		{
			// Walks the features in _featureList order, the same order in which
			// RegisterPlotsAndSeries added their plots. Each feature's index i therefore addresses
			// its plot pair at 2 * i and 2 * i + 1.
			for (int i = 0; i < _featureList.Count; i++)
			{
				var settings = _featureSettings[_featureList[i]];
				// Order is written into the shared settings object. SetValue and SetFixedValue
				// read it back later to pick the feature's plots.
				settings.Order = i;
				var zone = new ZoneManager2(this, settings, signalBoxOffsetLow: -0.5M, signalBoxOffsetHigh: 0.5M);
				// Plots are created transparent. Unless the feature asks to keep them so, its buy
				// and sell colours are applied here so the markers become visible.
				if (! settings.KeepPlotsTransparent)
				{
					Plots[2 * i].Brush = settings.ColorBuy;
					Plots[2 * i + 1].Brush = settings.ColorSell;
				}
				_allZones.Add(zone);
			}
		}

		#endregion

		#region Series

		/// <summary>
		/// The plot names and series keys are featureId plus the buy or sell suffix, unless the
		/// feature's settings give an override name for that side. Two features that end up with
		/// the same key would share one dictionary entry, because the indexer assignment replaces
		/// it.
		/// </summary>
		void RegisterPlotsAndSeries(string featureId)
		{
			var settings = _featureSettings[featureId];
			var buyId = featureId + FeatureBuy;
			var sellId = featureId + FeatureSell;
            if (! string.IsNullOrEmpty(settings.BuyingNameOverride))
            {
				buyId = settings.BuyingNameOverride;
			}
			if (!string.IsNullOrEmpty(settings.SellingNameOverride))
			{
				sellId = settings.SellingNameOverride;
			}
			// The buy plot is added before the sell plot. This fixes buy at even index 2 * Order
			// and sell at odd index 2 * Order + 1.
			AddPlot(new Stroke(Brushes.Transparent, 4), PlotStyle.TriangleUp, buyId);
			AddPlot(new Stroke(Brushes.Transparent, 4), PlotStyle.TriangleDown, sellId);
			plotIds.Add(sellId);
			plotIds.Add(buyId);
			var seriesBuy = new Series<double>(this, maximumBarsLookBack: MaximumBarsLookBack.Infinite);
			var seriesSell = new Series<double>(this, maximumBarsLookBack: MaximumBarsLookBack.Infinite);
			// The series are stored under the same keys as the plot names, which is how
			// SetFixedValue finds them through the overrides.
			_allSeries[buyId] = seriesBuy;
			_allSeries[sellId] = seriesSell;
		}

		#endregion

		protected override void OnBarUpdate()
		{
			// Any exception from the base update is written to the log and swallowed. A failure on
			// one bar does not stop processing of the bars that follow.
			try
			{
				base.OnBarUpdate();
			}
			catch (Exception ex)
			{
				Log(ex.ToString(), LogLevel.Error);
			}
		}

		protected override void SetLadderTickSize()
		{
			// A ladder tick size of 0 means it has not been set. It falls back to the instrument
			// tick size, times TicksAggregated when aggregation is used, so a 0.25 tick with 4
			// aggregated ticks gives 1.0.
			if (LadderTickSize == 0)
			{
				if (TicksAggregated == 0)
				{
					LadderTickSize = TickSize;
				}
				else
				{
					LadderTickSize = TickSize * TicksAggregated;
				}
			}

			// A ladder size that needs more decimal places than the instrument tick size, such as
			// 0.125 against 0.25, is replaced by the tick size. The same happens if the size is
			// still 0 at this point.
			if (GetPriceDecimalPlaces(LadderTickSize) > GetPriceDecimalPlaces(TickSize) || LadderTickSize == 0)
			{
				LadderTickSize = TickSize;
			}
		}

		protected void DrawPoc(ChartControl chartControl, ChartScale chartScale, int barIndex, BarData barData)
		{
			if (barData == null)
			{
				return;
			}

			// Pairs each ladder price with its row and keeps the three rows with the highest
			// volume. The highest comes first. Because OrderByDescending is stable, rows with
			// equal volume keep the ladder's key order.
			var pocs = barData.BarLadder.Keys
				.Select(x => new Tuple<decimal, LadderRow>(x, barData.BarLadder[x]))
				.OrderByDescending(x => x.Item2.Volume).Take(3).ToArray();

			if (pocs.Length == 0)
			{
				return;
			}

			if (pocs.Length > 0)
			{
				// Index 0 is the bar's highest-volume row and uses the primary POC colours.
				// Indexes 1 and 2 use the second and third colour sets, which default to
				// transparent.
				DrawPoc(chartControl, chartScale, barIndex, pocs, 0, PocColor, PocColorOutline, PocOutlineWidth, PocColorOpacity);
			}

			if (pocs.Length > 1)
			{
				DrawPoc(chartControl, chartScale, barIndex, pocs, 1, Poc2Color, Poc2ColorOutline, PocOutlineWidth, PocColorOpacity);
			}

			if (pocs.Length > 2)
			{
				DrawPoc(chartControl, chartScale, barIndex, pocs, 2, Poc3Color, Poc3ColorOutline, PocOutlineWidth, PocColorOpacity);
			}
		}

		#region Helpers

		private double MinOverLookBack(ISeries<double> series, int lookBack, int startIndex)
		{
			// Returns the smallest value among the lookBack values ending at absolute index
			// startIndex, moving back toward index 0. Example: lookBack 3 and startIndex 10 read
			// indexes 10, 9 and 8. With startIndex 1 only indexes 1 and 0 are read. A zero or
			// negative lookBack, or a negative startIndex, returns double.MaxValue.
			if (lookBack == 0)
			{
				return double.MaxValue;
			}

			var result = double.MaxValue;
			while (startIndex >= 0)
			{
				if (lookBack <= 0)
				{
					break;
				}

				result = Math.Min(result, series.GetValueAt(startIndex));
				startIndex--;
				lookBack--;
			}

			return result;
		}

		private double MaxOverLookBack(ISeries<double> series, int lookBack, int startIndex)
		{
			// Mirrors MinOverLookBack. It returns the largest value in the same window, and
			// double.MinValue when the window is empty.
			if (lookBack == 0)
			{
				return double.MinValue;
			}

			var result = double.MinValue;
			while (startIndex >= 0)
			{
				if (lookBack <= 0)
				{
					break;
				}

				result = Math.Max(result, series.GetValueAt(startIndex));
				startIndex--;
				lookBack--;
			}

			return result;
		}

		#endregion
	}
}
