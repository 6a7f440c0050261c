/*
 * Exposes the user settings and signal outputs of an order-flow indicator and holds the
 * per-feature state behind them. Most zone settings (enable flag, colours, opacity, size, draw
 * mode) are not stored on the indicator. They are forwarded into the shared _featureSettings
 * dictionary, keyed by feature name, so one ZoneManagerSettings object per feature holds what zone
 * drawing reads, while thresholds, fonts and filters are plain properties. Brushes are kept out of
 * XML and persisted through string twins built with Serialize. Buy and sell signal series live in
 * _allSeries and are published read-only by key, and ResetValues clears one bar across those
 * series and every plot.
 */
#region Using declarations

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using NinjaTrader.Core;
using NinjaTrader.NinjaScript.DrawingTools;
using NinjaTrader.Cbi;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Tools;
using NinjaTrader.NinjaScript.AddOns;
#endregion

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class SelmeRen : SelreRaFootprintBase
	{
		/// <summary>
		/// Three per-slot values starting at 0, 0 and 3; like the other three-element arrays here,
		/// it has the same count as _prominentPocFeatureList.
		/// </summary>
		private int[] _lookBackBars = { 0, 0, 3 };

		/// <summary>
		/// Starts at 1, 2 and 3, rising by one per slot.
		/// </summary>
		private int[] _POCDistance = { 1, 2, 3 };

		/// <summary>
		/// Allocated with no initializer, so all three entries start false.
		/// </summary>
		private bool[] _checkDelta = new bool[3];

		/// <summary>
		/// All three slots start enabled.
		/// </summary>
		private bool[] _enablePOCTrader = { true, true, true };

		#region Retail Suck
		/// <summary>
		/// The Brush is XmlIgnore'd because WPF brushes do not serialize to XML; the string twin
		/// below carries it into the saved settings instead.
		/// </summary>
		[XmlIgnore]
		[Display(Name = "Selling Retail Suck Zone Color", Order = 13, GroupName = "Retail Suck")]
		public Brush SellingRetailSuckZoneColor
		{
			// Reads and writes go straight to the shared settings object for this feature, so a
			// value set here is exactly what the zone drawing sees; no copy is kept on the
			// indicator.
			get { return _featureSettings[FeatureRetailSuck].ColorSell; }
			set { _featureSettings[FeatureRetailSuck].ColorSell = value; }
		}
				
		/// <summary>
		/// Hidden from the property grid; it exists only so the XML serializer can save and restore
		/// the brush as text through Serialize.BrushToString and StringToBrush.
		/// </summary>
		[Browsable(false)]
		public string SellingRetailSuckZoneColorSerialize
		{
			get { return Serialize.BrushToString(_featureSettings[FeatureRetailSuck].ColorSell); }
			set { _featureSettings[FeatureRetailSuck].ColorSell = Serialize.StringToBrush(value); }
		}
		
		/// <summary>
		/// Range limits input to 0 to 100 as a percentage, although a byte could hold up to 255.
		/// </summary>
		[Display(Name = "Retail Suck Color Opacity", Order = 14, GroupName = "Retail Suck"), Range(0, 100)]
		public byte RetailSuckZoneColorOpacity
		{
			get { return _featureSettings[FeatureRetailSuck].ZoneOpacity; }
			set { _featureSettings[FeatureRetailSuck].ZoneOpacity = value; }
		}
		
		[Display(Name = "Retail Suck Zone Size", Order = 15, GroupName = "Retail Suck")]
		public int RetailSuckZoneSize
		{
			get { return _featureSettings[FeatureRetailSuck].ZoneSize; }
			set { _featureSettings[FeatureRetailSuck].ZoneSize = value; }
		}

		/// <summary>
		/// A read-only view for other scripts; the getter looks up a fixed key, so _allSeries must
		/// already hold that exact key or the Dictionary indexer throws KeyNotFoundException.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public Series<double> RetailSuckBuy	{ get { return _allSeries["RetailSuck Buy"]; } }
		
		[Browsable(false)]
		[XmlIgnore]
		public Series<double> RetailSuckSell { get { return _allSeries["RetailSuck Sell"]; } }
		#endregion

		#region Resting Liquidity
		/// <summary>
		/// Like the other Enable properties, this writes the feature's shared settings entry rather
		/// than a local field, so every reader of that entry sees the change.
		/// </summary>
		[Display(Name = "Enable Resting Liquidity", Order = 0, GroupName = "Resting Liquidity")]
		public bool EnableRestingLiquidity
		{
			get { return _featureSettings[FeatureRestingLiquidity].Enable; }
			set { _featureSettings[FeatureRestingLiquidity].Enable = value; }
		}
		
		/// <summary>
		/// A plain auto-property kept and saved on the indicator itself, unlike the zone settings
		/// that forward into _featureSettings.
		/// </summary>
		[Display(Name = "Volume Threshold", Order = 10, GroupName = "Resting Liquidity")]
		public int RestingLiquidityThreshold { get; set; }
		
		/// <summary>
		/// Each feature has its own swing filter switch, while the period it pairs with is the
		/// single GlobalLookBackPeriod in the global settings.
		/// </summary>
		[Display(Name = "Enable Swing Filter", Order = 10, GroupName = "Resting Liquidity")]
        public bool RestingLiquidityUseLookBack { get; set; }

		/// <summary>
		/// SimpleFont is saved as-is with no string twin, unlike the brushes.
		/// </summary>
		[Display(Name = "Resting Liquidity Font", Order = 20, GroupName = "Resting Liquidity")]
		public SimpleFont RestingLiquidityFont { get; set; }

		[XmlIgnore]
		[Display(Name = "Resting Liquidity Bid Font Color", Order = 30, GroupName = "Resting Liquidity")]
        public Brush RestingLiquidityBidFontColor { get; set; }

        /// <summary>
        /// Same text round trip as the zone colours, but backed by an auto-property instead of the
        /// settings dictionary.
        /// </summary>
        [Browsable(false)]
        public string RestingLiquidityBidFontColorSerialize
        {
            get { return Serialize.BrushToString(RestingLiquidityBidFontColor); }
            set { RestingLiquidityBidFontColor = Serialize.StringToBrush(value); }
        }

		[XmlIgnore]
		[Display(Name = "Resting Liquidity Ask Font Color", Order = 35, GroupName = "Resting Liquidity")]
		public Brush RestingLiquidityAskFontColor { get; set; }

		[Browsable(false)]
		public string RestingLiquidityAskFontColorSerialize
		{
			get { return Serialize.BrushToString(RestingLiquidityAskFontColor); }
			set { RestingLiquidityAskFontColor = Serialize.StringToBrush(value); }
		}
		
		/// <summary>
		/// The draw mode is per feature and is held in the same settings entry as that feature's
		/// colours and size.
		/// </summary>
		[Display(Name = "Resting Liquidity Draw Mode", Order = 30, GroupName = "Resting Liquidity")]
		public LevelDrawMode RestingLiquidityDrawMode
		{
			get { return _featureSettings[FeatureRestingLiquidity].DrawMode; }
			set { _featureSettings[FeatureRestingLiquidity].DrawMode = value; }
		}
		
		[XmlIgnore]
		[Display(Name = "Buying Resting Liquidity Zone Color", Order = 40, GroupName = "Resting Liquidity")]
		public Brush BuyingRestingLiquidityZoneColor
		{
			get { return _featureSettings[FeatureRestingLiquidity].ColorBuy; }
			set { _featureSettings[FeatureRestingLiquidity].ColorBuy = value; }
		}
				
		[Browsable(false)]
		public string BuyingRestingLiquidityZoneColorSerialize
		{
			get { return Serialize.BrushToString(_featureSettings[FeatureRestingLiquidity].ColorBuy); }
			set { _featureSettings[FeatureRestingLiquidity].ColorBuy = Serialize.StringToBrush(value); }
		}
		
		[XmlIgnore]
		[Display(Name = "Selling Resting Liquidity Zone Color", Order = 50, GroupName = "Resting Liquidity")]
		public Brush SellingRestingLiquidityZoneColor
		{
			get { return _featureSettings[FeatureRestingLiquidity].ColorSell; }
			set { _featureSettings[FeatureRestingLiquidity].ColorSell = value; }
		}
				
		[Browsable(false)]
		public string SellingRestingLiquidityZoneColorSerialize
		{
			get { return Serialize.BrushToString(_featureSettings[FeatureRestingLiquidity].ColorSell); }
			set { _featureSettings[FeatureRestingLiquidity].ColorSell = Serialize.StringToBrush(value); }
		}
		
		[Display(Name = "Resting Liquidity Color Opacity", Order = 60, GroupName = "Resting Liquidity"), Range(0, 100)]
		public byte RestingLiquidityZoneColorOpacity
		{
			get { return _featureSettings[FeatureRestingLiquidity].ZoneOpacity; }
			set { _featureSettings[FeatureRestingLiquidity].ZoneOpacity = value; }
		}
		
		[Display(Name = "Resting Liquidity Zone Size", Order = 70, GroupName = "Resting Liquidity")]
		public int RestingLiquidityZoneSize
		{
			get { return _featureSettings[FeatureRestingLiquidity].ZoneSize; }
			set { _featureSettings[FeatureRestingLiquidity].ZoneSize = value; }
		}

		/// <summary>
		/// Same fixed-key lookup as the other public series; the key text must match the name the
		/// series was registered under.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public Series<double> RestingLiquidityBuy	{ get { return _allSeries["RestingLiquidity Buy"]; } }
		
		[Browsable(false)]
		[XmlIgnore]
		public Series<double> RestingLiquiditySell { get { return _allSeries["RestingLiquidity Sell"]; } }
		#endregion

		#region VerticalLiquidity

		[Display(Name = "Enable Vertical Liquidity", Order = 0, GroupName = "Vertical Liquidity")]
		public bool EnableVerticalLiquidity
		{
			get { return _featureSettings[FeatureVerticalLiquidity].Enable; }
			set { _featureSettings[FeatureVerticalLiquidity].Enable = value; }
		}

		/// <summary>
		/// Threshold and cluster size are plain ints with no Range attribute, so the grid accepts
		/// zero or negative values.
		/// </summary>
		[Display(Name = "Volume Threshold", Order = 5, GroupName = "Vertical Liquidity")]
		public int VerticalLiquidityThreshold { get; set; }

		[Display(Name = "Minimal Cluster Size", Order = 7, GroupName = "Vertical Liquidity")]
		public int VerticalLiquidityClusterSize { get; set; }

		[Display(Name = "Enable Swing Filter", Order = 10, GroupName = "Vertical Liquidity")]
		public bool VerticalLiquidityUseLookBack { get; set; }

		[Display(Name = "Vertical Liquidity Font", Order = 20, GroupName = "Vertical Liquidity")]
		public SimpleFont VerticalLiquidityFont { get; set; }

		[XmlIgnore]
		[Display(Name = "Vertical Liquidity Bid Font Color", Order = 30, GroupName = "Vertical Liquidity")]
		public Brush VerticalLiquidityBidFontColor { get; set; }

		[Browsable(false)]
		public string VerticalLiquidityBidFontColorSerialize
		{
			get { return Serialize.BrushToString(VerticalLiquidityBidFontColor); }
			set { VerticalLiquidityBidFontColor = Serialize.StringToBrush(value); }
		}

		[XmlIgnore]
		[Display(Name = "Vertical Liquidity Ask Font Color", Order = 35, GroupName = "Vertical Liquidity")]
		public Brush VerticalLiquidityAskFontColor { get; set; }

		[Browsable(false)]
		public string VerticalLiquidityAskFontColorSerialize
		{
			get { return Serialize.BrushToString(VerticalLiquidityAskFontColor); }
			set { VerticalLiquidityAskFontColor = Serialize.StringToBrush(value); }
		}

		/// <summary>
		/// Written through to the vertical liquidity settings entry, which is created with
		/// DrawOnlyOneSide set.
		/// </summary>
		[Display(Name = "Vertical Liquidity Draw Mode", Order = 30, GroupName = "Vertical Liquidity")]
		public LevelDrawMode VerticalLiquidityDrawMode
		{
			get { return _featureSettings[FeatureVerticalLiquidity].DrawMode; }
			set { _featureSettings[FeatureVerticalLiquidity].DrawMode = value; }
		}

		[XmlIgnore]
		[Display(Name = "Buying Vertical Liquidity Zone Color", Order = 40, GroupName = "Vertical Liquidity")]
		public Brush BuyingVerticalLiquidityZoneColor
		{
			get { return _featureSettings[FeatureVerticalLiquidity].ColorBuy; }
			set { _featureSettings[FeatureVerticalLiquidity].ColorBuy = value; }
		}

		[Browsable(false)]
		public string BuyingVerticalLiquidityZoneColorSerialize
		{
			get { return Serialize.BrushToString(_featureSettings[FeatureVerticalLiquidity].ColorBuy); }
			set { _featureSettings[FeatureVerticalLiquidity].ColorBuy =Serialize.StringToBrush(value); }
		}

		[XmlIgnore]
		[Display(Name = "Selling Vertical Liquidity Zone Color", Order = 50, GroupName = "Vertical Liquidity")]
		public Brush SellingVerticalLiquidityZoneColor
		{
			get { return _featureSettings[FeatureVerticalLiquidity].ColorSell; }
			set { _featureSettings[FeatureVerticalLiquidity].ColorSell = value; }
		}

		[Browsable(false)]
		public string SellingVerticalLiquidityZoneColorSerialize
		{
			get { return Serialize.BrushToString(_featureSettings[FeatureVerticalLiquidity].ColorSell); }
			set { _featureSettings[FeatureVerticalLiquidity].ColorSell = Serialize.StringToBrush(value); }
		}

		[Display(Name = "Vertical Liquidity Color Opacity", Order = 60, GroupName = "Vertical Liquidity"), Range(0, 100)]
		public byte VerticalLiquidityZoneColorOpacity
		{
			get { return _featureSettings[FeatureVerticalLiquidity].ZoneOpacity; }
			set { _featureSettings[FeatureVerticalLiquidity].ZoneOpacity = value; }
		}

		[Display(Name = "Vertical Liquidity Zone Size", Order = 70, GroupName = "Vertical Liquidity")]
		public int VerticalLiquidityZoneSize
		{
			get { return _featureSettings[FeatureVerticalLiquidity].ZoneSize; }
			set { _featureSettings[FeatureVerticalLiquidity].ZoneSize = value; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> VerticalLiquidityBuy { get { return _allSeries["VerticalLiquidity Buy"]; } }

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> VerticalLiquiditySell { get { return _allSeries["VerticalLiquidity Sell"]; } }
        #endregion


		#region PriceActionDivergence

		[Display(Name = "Enable Price Action Divergence", Order = 0, GroupName = "Price Action Divergence")]
		public bool EnablePriceActionDivergence
		{
			get { return _featureSettings[FeaturePriceActionDivergence].Enable; }
			set { _featureSettings[FeaturePriceActionDivergence].Enable = value; }
		}

		/// <summary>
		/// A plain flag kept on the indicator rather than in the feature's settings entry.
		/// </summary>
		[Display(Name = "Only Daily High/Low", Order = 1, GroupName = "Price Action Divergence")]
		public bool PriceActionDivergenceOnlyDailyHighLow { get; set; }

		[Display(Name = "Enable Swing Filter", Order = 10, GroupName = "Price Action Divergence")]
        public bool PriceActionDivergenceUseLookBack { get; set; }

		[Display(Name = "Price Action Divergence Draw Mode", Order = 30, GroupName = "Price Action Divergence")]
        public LevelDrawMode PriceActionDivergenceDrawMode
        {
			get { return _featureSettings[FeaturePriceActionDivergence].DrawMode; }
			set { _featureSettings[FeaturePriceActionDivergence].DrawMode = value; }
        }

		[XmlIgnore]
		[Display(Name = "Buying Price Action Divergence Zone Color", Order = 40, GroupName = "Price Action Divergence")]
        public Brush BuyingPriceActionDivergenceZoneColor
        {
			get { return _featureSettings[FeaturePriceActionDivergence].ColorBuy; }
			set { _featureSettings[FeaturePriceActionDivergence].ColorBuy = value; }
        }

		[Browsable(false)]
		public string BuyingPriceActionDivergenceZoneColorSerialize
		{
			get { return Serialize.BrushToString(_featureSettings[FeaturePriceActionDivergence].ColorBuy); }
			set { _featureSettings[FeaturePriceActionDivergence].ColorBuy = Serialize.StringToBrush(value); }
		}

		[XmlIgnore]
		[Display(Name = "Selling Price Action Divergence Zone Color", Order = 50, GroupName = "Price Action Divergence")]
        public Brush SellingPriceActionDivergenceZoneColor
        {
			get { return _featureSettings[FeaturePriceActionDivergence].ColorSell; }
			set { _featureSettings[FeaturePriceActionDivergence].ColorSell = value; }
        }

		[Browsable(false)]
		public string SellingPriceActionDivergenceZoneColorSerialize
		{
			get { return Serialize.BrushToString(_featureSettings[FeaturePriceActionDivergence].ColorSell); }
			set { _featureSettings[FeaturePriceActionDivergence].ColorSell = Serialize.StringToBrush(value); }
		}

		[Display(Name = "Price Action Divergence Color Opacity", Order = 60, GroupName = "Price Action Divergence"), Range(0, 100)]
        public byte PriceActionDivergenceZoneColorOpacity
        {
			get { return _featureSettings[FeaturePriceActionDivergence].ZoneOpacity; }
			set { _featureSettings[FeaturePriceActionDivergence].ZoneOpacity = value; }
        }

		[Display(Name = "Price Action Divergence Zone Size", Order = 70, GroupName = "Price Action Divergence")]
        public int PriceActionDivergenceZoneSize
        {
			get { return _featureSettings[FeaturePriceActionDivergence].ZoneSize; }
			set { _featureSettings[FeaturePriceActionDivergence].ZoneSize = value; }
        }

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> PriceActionDivergenceBuy	{ get { return _allSeries["PriceActionDivergence Buy"]; } }
		
		[Browsable(false)]
		[XmlIgnore]
		public Series<double> PriceActionDivergenceSell { get { return _allSeries["PriceActionDivergence Sell"]; } }
		#endregion
        #region Global Settings
		/// <summary>
		/// The options in this group are shared by all features, not stored per feature.
		/// </summary>
		[Display(Name = "Fast Historical Data Processing", Order = 90, GroupName="Global Settings")]
		public bool FastHistoricalDataProcessing { get; set; }
				
		/// <summary>
		/// Measured in ticks; the type is double, so fractional spacing is accepted.
		/// </summary>
		[Display(Name = "Signal Spacing in Ticks", Order = 100, GroupName="Global Settings")]
		public double SignalSpacing { get; set; }
		
		/// <summary>
		/// Range restricts the grid to 0 to 100, a percentage of volume.
		/// </summary>
		[Display(Name = "Value Area Percent", Order = 101, GroupName="Global Settings"), Range(0, 100)]
		public int ValueAreaInPercent { get; set; }
		
		[Display(Name = "Minimal Imbalance Volume", Order = 102, GroupName="Global Settings")]
		public int MinimalImbalanceVolume { get; set; }
		
		/// <summary>
		/// Overrides the base member so that it appears in this group under this label.
		/// </summary>
		[Display(Name = "Imbalance Trigger In Percent", Order = 103, GroupName="Global Settings")]
		public override int ImbalanceInPercent { get; set; }
		
		/// <summary>
		/// Browsable(true) shows the base's look-back period in the grid under the name Swing
		/// Period.
		/// </summary>
		[Display(Name = "Swing Period", Order = 104, GroupName="Global Settings")]
		[Browsable(true)]
		public override int GlobalLookBackPeriod { get; set; }
		
		/// <summary>
		/// Hidden and XmlIgnore'd, so it is neither shown nor saved and holds only what code
		/// assigns at run time; the same holds for the other imbalance cluster properties below.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public bool DisplayImbalanceClusters { get; set; }
		
		[Browsable(false)]
		[XmlIgnore]
		public LevelDrawMode ImbalanceLevelDrawMode { get; set; }
		
		[Browsable(false)]
		[XmlIgnore]
		public Brush ImbalanceClusterAskColor { get; set; }

		/// <summary>
		/// Also marked XmlIgnore, so unlike the other string twins this one does not carry the
		/// colour into saved settings.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public string ImbalanceClusterAskColorSerialize
		{
			get { return Serialize.BrushToString(ImbalanceClusterAskColor); }
			set { ImbalanceClusterAskColor = Serialize.StringToBrush(value); }
		}
		
		[Browsable(false)]
		[XmlIgnore]
		public Brush ImbalanceClusterBidColor { get; set; }

		[Browsable(false)]
		[XmlIgnore]
		public string ImbalanceClusterBidColorSerialize
		{
			get { return Serialize.BrushToString(ImbalanceClusterBidColor); }
			set { ImbalanceClusterBidColor = Serialize.StringToBrush(value); }
		}
		
		[Browsable(false)]
		[XmlIgnore]
		public int ImbalanceClusterBoxSize { get; set; }
		
		[Browsable(false)]
		[XmlIgnore]
		public byte ImbalanceClusterOpacity { get; set; }
        #endregion
		
		/// <summary>
		/// Holds every buy and sell signal series by name, such as RestingLiquidity Buy; the public
		/// Series getters index it with fixed keys, so each key must be registered exactly as spelt
		/// there.
		/// </summary>
		private Dictionary<string, Series<double>> _allSeries = new Dictionary<string, Series<double>>();
		
		/// <summary>
		/// An ordered list of every feature name, 33 in all. Each name also has an entry in
		/// _featureSettings, and a new feature needs a name in both because the property accessors
		/// index the dictionary directly and would throw KeyNotFoundException.
		/// </summary>
		private List<string> _featureList = new List<string>{
			"Accumulation/Distribution",
			"Prominent POC Level 1",
			"Prominent POC Level 2",
			"Prominent POC Level 3",
			"Tails",
            "Delta Divergence",
            "Exhaustion Prints",
            "Imbalance Reversal",
            "Market Sweep",
            "Market Weakness",
            "Garsavex Sequencing",
            "POC Slingshot",
            "Zero Print",
            "Engulfing Value Area",
            "Inverse Imbalance",
            "Stacked Imbalance",
            "Thin Prints",
            "Garsavex Ratio Px Exhaustion",
            "Garsavex Ratio Px Defense",
            "Multiple Imbalances",
			"Open POC",
			"Aligned POC",
			"Garsavex Gaps",
			"Imbalance Reload",
			"Volume Decline",
			"POC Wave",
			"DeltaTail",
			"DeltaBreakout",
			FeatureRetailSuck,
			FeatureRestingLiquidity,
			FeatureVerticalLiquidity,
			FeaturePriceActionDivergence,
			"Value Area"
		};

		/// <summary>
		/// The three prominent POC level names, a subset of _featureList, with the same count as
		/// the three-element per-slot arrays at the top.
		/// </summary>
		private string[] _prominentPocFeatureList =
		{
			"Prominent POC Level 1",
			"Prominent POC Level 2",
			"Prominent POC Level 3"
		};

		/// <summary>
		/// One ZoneManagerSettings per feature, shared by reference with the property accessors.
		/// Field initializers run before the base constructor, so the dictionary is filled before
		/// any setter can reach it. The collection initializer calls Add, so a feature constant
		/// equal to another key throws ArgumentException when an instance is created. Entries
		/// differ only in the flags set here, such as one-side drawing, an outline, a start offset
		/// of -1 or the Value Area Low and High labels.
		/// </summary>
		private Dictionary<string, ZoneManagerSettings> _featureSettings = new Dictionary<string, ZoneManagerSettings>
		{
			{"Accumulation/Distribution", new ZoneManagerSettings() },
            {"Tails", new ZoneManagerSettings
                {
                    DrawOnlyOneSide = true,
                    InverseOneSideDrawing = false
                }
            },
            {"Delta Divergence", new ZoneManagerSettings() },
            {"Exhaustion Prints", new ZoneManagerSettings
                {
                    DrawOnlyOneSide = true,
                    InverseOneSideDrawing = true
                }
            },
            {"Imbalance Reversal", new ZoneManagerSettings
                {
                    DrawOnlyOneSide = true,
                    InverseOneSideDrawing = true
                }
            },
            {"Market Sweep", new ZoneManagerSettings() },
            {"Market Weakness", new ZoneManagerSettings() },
            {"Garsavex Sequencing", new ZoneManagerSettings
                {
                    DrawOnlyOneSide = true
                }
            },
            {"POC Slingshot", new ZoneManagerSettings() },
            {"Zero Print", new ZoneManagerSettings
                {
                    DrawOnlyOneSide = true,
                    InverseOneSideDrawing = true
                }
            },
            {"Prominent POC Level 1", new ZoneManagerSettings() },
            {"Prominent POC Level 2", new ZoneManagerSettings() },
            {"Prominent POC Level 3", new ZoneManagerSettings() },
            {"Value Area", new ZoneManagerSettings
                {
                    KeepPlotsTransparent = true,
                    BuyingNameOverride = "Value Area Low",
                    SellingNameOverride = "Value Area High"
                }
            },
            {"Engulfing Value Area", new ZoneManagerSettings() },
            {"Inverse Imbalance", new ZoneManagerSettings() },
            {"Stacked Imbalance", new ZoneManagerSettings() },
            {"Thin Prints", new ZoneManagerSettings() },
            {"Garsavex Ratio Px Exhaustion", new ZoneManagerSettings() },
            {"Garsavex Ratio Px Defense", new ZoneManagerSettings() },
            {"Multiple Imbalances", new ZoneManagerSettings() },
			{"Open POC", new ZoneManagerSettings() },
			{"Aligned POC", new ZoneManagerSettings { DrawStartOffset = -1 }},
			{"Garsavex Gaps", new ZoneManagerSettings { OutlineOnly = true, DrawStartOffset = -1 }},
			{"Imbalance Reload", new ZoneManagerSettings { DrawStartOffset = -1 }},
			{"Volume Decline", new ZoneManagerSettings { DrawOnlyOneSide = true, InverseOneSideDrawing = true }},
			{"POC Wave", new ZoneManagerSettings{ DrawStartOffset = -1 }},
			{"DeltaBreakout",  new ZoneManagerSettings() },
			{"DeltaTail",  new ZoneManagerSettings() },
			{FeatureRetailSuck, new ZoneManagerSettings() },
			{FeatureRestingLiquidity, new ZoneManagerSettings { DrawStartOffset = -1 }},
			{FeatureVerticalLiquidity, new ZoneManagerSettings { DrawOnlyOneSide = true }},
			{FeaturePriceActionDivergence, new ZoneManagerSettings() },
		};
		
		/// <summary>
		/// Starts empty with each new instance.
		/// </summary>
		private List<ZoneManager2> _allZones = new List<ZoneManager2>();
		
		public SelmeRen() : base()
		{
			// Set in the constructor, so the flag is already in place before the base receives any
			// later call on this instance.
			PostponeBaseOnRender = true;
		}
		
		/// <summary>
		/// Used as the indicator's label; it tolerates a missing instrument or bars by substituting
		/// empty strings.
		/// </summary>
		public override string DisplayName
		{
        	// With both Instrument and Bars null, as before data is loaded, the format yields the
        	// Name followed by ( ()).
        	get { return string.Format("{0} ({1} ({2}))", Name, Instrument == null ? "" : Instrument.FullName, Bars == null ? "" : Bars.BarsSeries.BarsType.Name); }
		}
		
		/// <summary>
		/// Cleared to an empty string by ResetValues each time a bar is reset.
		/// </summary>
		private string _lastFeature = "";
		/// <summary>
		/// Clears every named signal series and every plot at one bar so that the bar can be
		/// evaluated again from a blank state. barIndex is an absolute bar number, not a bars-ago
		/// offset, and it must not exceed CurrentBar.
		/// </summary>
		private void ResetValues(int barIndex)
		{
			// The per-bar signal counters for the high and low sides go back to zero together with
			// the series values.
			_currentBarSignalCounterHigh = 0;
			_currentBarSignalCounterLow = 0;
			_lastFeature = "";
			// CurrentBar - barIndex converts the absolute index into bars-ago; with CurrentBar 500
			// and barIndex 498, slot 2 is cleared, and barIndex equal to CurrentBar clears the
			// current bar.
			foreach (var value in _allSeries.Values)
			{
				// The slot is first set to zero so that it holds zero rather than an earlier
				// signal value.
				value[CurrentBar - barIndex] = 0;
				// Reset then marks the slot as unset, so IsValidDataPoint reports false for it and
				// no plot is drawn there.
				value.Reset(CurrentBar - barIndex);
			}
			// Values holds the indicator's plots; they are cleared the same way, so a plot and its
			// named series never keep a stale value for the reset bar.
			foreach (var value in Values)
			{
				value[CurrentBar - barIndex] = 0;
				value.Reset(CurrentBar - barIndex);
			}
		}
		
		/// <summary>
		/// Empty at construction; because it is a HashSet, adding the same id twice leaves a single
		/// entry.
		/// </summary>
		private HashSet<string> plotIds = new HashSet<string>();
        
	}
}
