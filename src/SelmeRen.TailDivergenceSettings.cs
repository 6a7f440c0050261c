/*
 * Declares part of the settings for the SelmeRen footprint indicator, along with the public series
 * that expose each feature's buy and sell signals. A feature's switch, draw mode, zone colors,
 * opacity and zone size are not kept in fields here. Each accessor reads and writes the entry in
 * _featureSettings stored under a category string, so the property grid, XML loading and the rest
 * of the class all share one record per feature. Signal series are fetched from _allSeries with a
 * key made by joining a feature name to " Buy" or " Sell". Every Brush property is kept out of XML
 * and paired with a hidden string property that converts it, which lets colors be saved as text.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Tools;
using NinjaTrader.NinjaScript.DrawingTools;


namespace NinjaTrader.NinjaScript.Indicators
{
    // The panel sorts groups by these numbers, not by the order of these attributes. For example,
    // "Garsavex Gaps" (87) shows before "Ordeflows Sequencing" (90), and "Open POC" (85) before
    // both. Each name must match a GroupName used on the properties letter for letter, or the
    // order is not applied to that group.
    [CategoryOrder("License", 0)]
    [CategoryOrder("Global Settings", 10)]
    [CategoryOrder("Accumulation/Distribution", 15)]
	[CategoryOrder("Aligned POC", 17)]
    [CategoryOrder("Buying/selling Tail", 20)]
	[CategoryOrder("Delta Breakout", 25)]
    [CategoryOrder("Delta Divergence", 30)]
    [CategoryOrder("DeltaTail", 35)]
    [CategoryOrder("Exhaustion Prints", 40)]
    [CategoryOrder("Imbalance Reload", 45)]
	[CategoryOrder("Imbalance Reversal", 50)]
    [CategoryOrder("Inverse Volume Imbalance", 60)]
	[CategoryOrder("Market Sweep Detector", 70)]
    [CategoryOrder("Market Weakness Detector", 80)]
	[CategoryOrder("Ordeflows Sequencing", 90)]
    [CategoryOrder("Garsavex Gaps", 87)]
    [CategoryOrder("Garsavex Ratio", 100)]
    [CategoryOrder("Open POC", 85)]
	[CategoryOrder("POC Slingshot", 110)]
    [CategoryOrder("POC Wave", 115)]
	[CategoryOrder("Prominent POC - Level 1", 120)]
    [CategoryOrder("Prominent POC - Level 2", 130)]
    [CategoryOrder("Prominent POC - Level 3", 140)]
    [CategoryOrder("Resting Liquidity", 145)]
    [CategoryOrder("Retail Suck", 147)]
	[CategoryOrder("Stacked Imbalance", 150)]
    [CategoryOrder("Thin Prints", 160)]
    [CategoryOrder("Value Area", 170)]
    [CategoryOrder("Engulfing Value Area", 180)]
    [CategoryOrder("Volume imbalance", 185)] 
    [CategoryOrder("Volume Decline", 183)] 
    [CategoryOrder("Vertical Liquidity", 182)]    
    [CategoryOrder("Unfinished Business", 200)]
    [CategoryOrder("Zero Print", 190)]
     [CategoryOrder("Advanced Settings", 990)]
    [CategoryOrder("Volume profile", 1200)]
    [CategoryOrder("Ladder content", 1000)]
	[CategoryOrder("Summary content", 1100)]
    public partial class SelmeRen : SelreRaFootprintBase
	{
		// These category strings are the lookup keys for _featureSettings, and most of them also
		// match a CategoryOrder name above. The Display attributes below repeat the group text as
		// literals instead of using these constants. Changing a constant therefore moves the
		// settings lookup key but leaves the panel group name unchanged.
		private const string GroupGlobalSettings = "Global Settings";
		private const string AccumulationDistributionCategory = "Accumulation/Distribution";
		private const string BuyingSellingTailsCategory = "Buying/selling Tail";
		private const string DeltaDivergenceCategory = "Delta Divergence";
		private const string ExhaustionPrintsCategory = "Exhaustion Prints";
		private const string ImbalanceReversalCategory = "Imbalance Reversal";
        private const string MarketSweepCategory = "Market Sweep Detector";
        private const string MarketWeaknessCategory = "Market Weakness Detector";
        private const string GarsavexSequencingCategory = "Ordeflows Sequencing";
		private const string PocSlingshotCategory = "POC Slingshot";
		private const string ProminentPocLevel1Category = "Prominent POC - Level 1";
        private const string ProminentPocLevel2Category = "Prominent POC - Level 2";
        private const string ProminentPocLevel3Category = "Prominent POC - Level 3";
        private const string ZeroPrintCategory = "Zero Print";
		private const string ThinPrintsCategory = "Thin Prints";
		private const string ValueAreaCategory = "Value Area";
        private const string EngulfingValueAreaCategory = "Engulfing Value Area";
        private const string StackedImbalanceCategory = "Stacked Imbalance";
		private const string InverseVolumeImbalanceCategory = "Inverse Volume Imbalance";
        private const string GarsavexRatioCategory = "Garsavex Ratio"; 
        private const string OpenPOCCategory = "Open POC";
		private const string AlignedPOCCategory = "Aligned POC";
        private const string GarsavexGapsCategory = "Garsavex Gaps"; 
        private const string ImbalanceReloadCategory = "Imbalance Reload";
        private const string VolumeDeclineCategory = "Volume Decline";
		private const string POCWaveCategory = "POC Wave";
		private const string DeltaTailCategory = "DeltaTail";
		private const string DeltaBreakoutCategory = "Delta Breakout";
        private const string RetailSuckCategory = "Retail Suck";
        private const string RestingLiquidityCategory = "Resting Liquidity";
        private const string VerticalLiquidityCategory = "Vertical Liquidity";
        private const string PriceActionDivergenceCategory = "Price Action Divergence";

        // The feature names are the stems of the _allSeries keys. A series getter builds its key
        // by appending FeatureBuy or FeatureSell, so the stem "Tails" gives "Tails Buy" and "Tails
        // Sell". Some stems differ from the category of the same feature, such as "Inverse
        // Imbalance" against "Inverse Volume Imbalance", so the two sets of constants are not
        // interchangeable.
        private const string FeatureAccumulationDistribution = "Accumulation/Distribution";
		// The leading space is part of the key. "Exhaustion Prints" + " Buy" gives "Exhaustion
		// Prints Buy", and without the space the result would be "Exhaustion PrintsBuy", a
		// different key.
		private const string FeatureBuy = " Buy";
		private const string FeatureSell = " Sell";
		// The tails settings below also use "Tails" as their _featureSettings key, not the
		// "Buying/selling Tail" category string.
		private const string FeatureTails = "Tails";
		private const string FeatureDeltaDivergence = "Delta Divergence";
		private const string FeatureExhaustionPrints = "Exhaustion Prints";
		private const string FeatureImbalanceReversal = "Imbalance Reversal";
        private const string FeatureMarketSweep = "Market Sweep";
        private const string FeatureMarketWeakness = "Market Weakness";
        private const string FeatureGarsavexSequencing = "Garsavex Sequencing";
        private const string FeaturePocSlingshot = "POC Slingshot";
		private const string FeatureZeroPrint = "Zero Print";
		private const string FeatureProminentPocLevel1 = "Prominent POC Level 1";
        private const string FeatureProminentPocLevel2 = "Prominent POC Level 2";
        private const string FeatureProminentPocLevel3 = "Prominent POC Level 3";
        private const string FeatureValueArea = "Value Area";
        private const string FeatureEngulfingValueArea = "Engulfing Value Area";
        private const string FeatureInverseVolumeImbalance = "Inverse Imbalance";
		private const string FeatureStackedImbalance = "Stacked Imbalance";
		private const string FeatureThinPrints = "Thin Prints";
        // Garsavex Ratio has two separate stems, one for exhaustion and one for defense, instead
        // of a single stem shared by buy and sell.
        private const string FeatureGarsavexRatioPxExhaustion = "Garsavex Ratio Px Exhaustion"; 
        private const string FeatureGarsavexRatioPxDefense = "Garsavex Ratio Px Defense";

        // This is the stem for the MultipleImbalancesBuy and MultipleImbalancesSell series below.
        private const string FeatureMultipleImbalances = "Multiple Imbalances";
        private const string FeatureOpenPOC = "Open POC";
		private const string FeatureAlignedPOC = "Aligned POC";
        private const string FeatureGarsavexGaps = "Garsavex Gaps";
        private const string FeatureImbalanceReload = "Imbalance Reload";
        private const string FeatureVolumeDecline = "Volume Decline";
        private const string FeaturePOCWave = "POC Wave";
		private const string FeatureDeltaTail = "DeltaTail";
		private const string FeatureDeltaBreakout = "DeltaBreakout";
        private const string FeatureRetailSuck = "RetailSuck";
        private const string FeatureRestingLiquidity = "RestingLiquidity";
        private const string FeatureVerticalLiquidity = "VerticalLiquidity";
        private const string FeaturePriceActionDivergence = "PriceActionDivergence";

        private int _currentBarSignalCounterHigh;
		private int _currentBarSignalCounterLow;

        // Stored as a plain string and saved with the other settings. Its group has order 0 in the
        // CategoryOrder list, so it appears first in the panel.
        [Display(GroupName = "License", Name = "License token")]
        public string LicenseToken { get; set; }

        // XmlIgnore keeps XmlSerializer away from the Brush, which it cannot write. The hidden
        // string property that follows carries the value instead.
        [XmlIgnore]
        [Display(GroupName = "Ladder content", Name = "POC 2 Color Outline")]
        public Brush Poc2ColorOutline { get; set; }
        // Browsable(false) hides this twin from the grid but leaves it public and read/write, so
        // XmlSerializer still saves and loads it. On save, BrushToString turns the brush into
        // text, and on load, StringToBrush rebuilds it and assigns it through the visible
        // property.
        [Browsable(false)]
        public string Poc2ColorOutlineSerialize
        {
            get { return Serialize.BrushToString(Poc2ColorOutline); }
            set { Poc2ColorOutline = Serialize.StringToBrush(value); }
        }


        // This uses the same brush and string pairing as the POC 2 outline, applied to the POC 3
        // outline.
        [XmlIgnore]
        [Display(GroupName = "Ladder content", Name = "POC 3 Color Outline")]
        public Brush Poc3ColorOutline { get; set; }
        [Browsable(false)]
        public string Poc3ColorOutlineSerialize
        {
            get { return Serialize.BrushToString(Poc3ColorOutline); }
            set { Poc3ColorOutline = Serialize.StringToBrush(value); }
        }


        // This is the same pairing again, for the POC 2 background brush.
        [XmlIgnore]
        [Display(GroupName = "Ladder content", Name = "POC 2 Background Color")]
        public Brush Poc2Color { get; set; }
        [Browsable(false)]
        public string Poc2ColorSerialize
        {
            get { return Serialize.BrushToString(Poc2Color); }
            set { Poc2Color = Serialize.StringToBrush(value); }
        }

        // This is the same pairing again, for the POC 3 background brush.
        [XmlIgnore]
        [Display(GroupName = "Ladder content", Name = "POC 3 Background Color")]
        public Brush Poc3Color { get; set; }
        [Browsable(false)]
        public string Poc3ColorSerialize
        {
            get { return Serialize.BrushToString(Poc3Color); }
            set { Poc3Color = Serialize.StringToBrush(value); }
        }

        // No Range attribute applies here, so the grid does not restrict the value.
        [Display(GroupName = "Ladder content", Name = "Ticks aggregation")]
        public int TicksAggregated { get; set; }

        [Display(GroupName = "Ladder content", Name = "Up / Down tick mode")]
        public bool UpDownTickMode { get; set; }

        // This is a read-only view of the _allSeries entry "Multiple Imbalances Buy". It is hidden
        // from the grid and excluded from XML because it holds computed bar values, not a setting.
        [Browsable(false)]
        [XmlIgnore]
		public Series<double> MultipleImbalancesBuy
		{
			get { return _allSeries[FeatureMultipleImbalances + FeatureBuy]; }
		}

        // This is the sell twin of the series above, keyed "Multiple Imbalances Sell".
        [XmlIgnore]
        [Browsable(false)]
        public Series<double> MultipleImbalancesSell
		{
			get { return _allSeries[FeatureMultipleImbalances + FeatureSell]; }
		}

        // These series are private fields kept outside _allSeries, so no public getter in this
        // file exposes them.
        private Series<double> _garsavexRatioBuyValue;
		private Series<double> _garsavexRatioSellValue;
        private Series<double> _restingLiquidityBuyValue;
        private Series<double> _restingLiquiditySellValue;

        //-----------------------------------------------------------------------------//

        [Display(GroupName = "Accumulation/Distribution", Name = "Enable Accumulation/Distribution", Order = 0)]
        public bool EnableAccumulationDistribution { get { return _featureSettings[AccumulationDistributionCategory].Enable; } set { _featureSettings[AccumulationDistributionCategory].Enable = value; } }

		// The Enable switch just above writes straight into the _featureSettings entry for this
		// category. This option and the ones after it are plain auto-properties stored on the
		// indicator itself, so XML saves them directly.
		[Display(GroupName = "Accumulation/Distribution", Name = "Passive Traders In Control", Order = 10)]
		public bool AccumulationDistributionPassiveTradersInControl { get; set; }

        [Display(GroupName = "Accumulation/Distribution", Name = "Enable Swing Filter", Order = 10)]
        public bool AccumulationDistributionUseLookBack { get; set; }

		// The font applies only to this feature's text, and the two brushes below set its bid and
		// ask colors.
		[Display(GroupName = "Accumulation/Distribution", Name = "Accumulation/Distribution Font", Order = 20)]
		public SimpleFont AccumulationDistributionFont { get; set; }
		
		// The bid and ask font brushes are ordinary auto-properties, not _featureSettings slots,
		// but they still need the string twin to survive saving.
		[XmlIgnore]
		[Display(GroupName = "Accumulation/Distribution", Name = "Accumulation/Distribution Bid Font Color", Order = 30)]
		public Brush AccumulationDistributionBidFontColor { get; set; }
		[Browsable(false)]
		public string AccumulationDistributionBidFontColorSerialize
		{
			get { return Serialize.BrushToString(AccumulationDistributionBidFontColor); }
			set { AccumulationDistributionBidFontColor = Serialize.StringToBrush(value); }
		}

		[XmlIgnore]
		[Display(GroupName = "Accumulation/Distribution", Name = "Accumulation/Distribution Ask Font Color", Order = 35)]
		public Brush AccumulationDistributionAskFontColor { get; set; }
		[Browsable(false)]
		public string AccumulationDistributionAskFontColorSerialize
		{
			get { return Serialize.BrushToString(AccumulationDistributionAskFontColor); }
			set { AccumulationDistributionAskFontColor = Serialize.StringToBrush(value); }
		}

		// The draw mode is forwarded to the category entry's DrawMode, so code reading
		// _featureSettings sees the same value the grid shows.
		[Display(GroupName = "Accumulation/Distribution", Name = "Accumulation/Distribution Draw Mode", Order = 30)]
        public LevelDrawMode AccumulationDistributionDrawMode { get { return _featureSettings[AccumulationDistributionCategory].DrawMode; } set { _featureSettings[AccumulationDistributionCategory].DrawMode = value; } }

		// The getter, the setter and the serializer below all go through the same ColorBuy slot of
		// the category entry, with no separate backing field. A color loaded from XML therefore
		// appears in the grid, and a grid edit is what gets saved.
		[XmlIgnore]
		[Display(GroupName = "Accumulation/Distribution", Name = "Buying Accumulation/Distribution Zone Color", Order = 40)]
        public Brush BuyingAccumulationDistributionZoneColor { get { return _featureSettings[AccumulationDistributionCategory].ColorBuy; } set { _featureSettings[AccumulationDistributionCategory].ColorBuy = value; } }
        [Browsable(false)]
        public string BuyingAccumulationDistributionZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings[AccumulationDistributionCategory].ColorBuy); }
            set { _featureSettings[AccumulationDistributionCategory].ColorBuy = Serialize.StringToBrush(value); }
        }

		// This is the sell-side counterpart, sharing the entry's ColorSell slot with its
		// serializer.
		[XmlIgnore]
		[Display(GroupName = "Accumulation/Distribution", Name = "Selling Accumulation/Distribution Zone Color", Order = 50)]
        public Brush SellingAccumulationDistributionZoneColor { get { return _featureSettings[AccumulationDistributionCategory].ColorSell; } set { _featureSettings[AccumulationDistributionCategory].ColorSell = value; } }
        [Browsable(false)]
        public string SellingAccumulationDistributionZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings[AccumulationDistributionCategory].ColorSell); }
            set { _featureSettings[AccumulationDistributionCategory].ColorSell = Serialize.StringToBrush(value); }
        }

		// Range(0, 100) makes the grid refuse values above 100, even though a byte can hold up to
		// 255. The attribute is not checked when the property is assigned in code.
		[Display(GroupName = "Accumulation/Distribution", Name = "Accumulation/Distribution Color Opacity", Order = 60)]
        [Range(0, 100)]
        public byte AccumulationDistributionZoneColorOpacity { get { return _featureSettings[AccumulationDistributionCategory].ZoneOpacity; } set { _featureSettings[AccumulationDistributionCategory].ZoneOpacity = value; } }
 
        // The zone size is forwarded to the entry's ZoneSize and has no Range attribute, so the
        // grid accepts any int.
        [Display(GroupName = "Accumulation/Distribution", Name = "Accumulation/Distribution Zone Size", Order = 70)]
        public int AccumulationDistributionZoneSize { get { return _featureSettings[AccumulationDistributionCategory].ZoneSize; } set { _featureSettings[AccumulationDistributionCategory].ZoneSize = value; } }

        // The key resolves to "Accumulation/Distribution Buy", because the feature stem and the
        // category string share the same text.
        [XmlIgnore]
        [Browsable(false)]
        public Series<double> AccumulationDistributionBuy
		{
			get { return _allSeries[FeatureAccumulationDistribution + FeatureBuy]; }
		}

		// The key resolves to "Accumulation/Distribution Sell".
		[Browsable(false)]
        [XmlIgnore]
        public Series<double> AccumulationDistributionSell
		{
			get { return _allSeries[FeatureAccumulationDistribution + FeatureSell]; }
		}
//-----------------------------------------------------------------------------//
		[Display(GroupName = "Buying/selling Tail", Name = "Enable Tails", Order = 0)]
        public bool EnableTails { get { return _featureSettings[FeatureTails].Enable; } set { _featureSettings[FeatureTails].Enable = value; } }

        // EnableTails above, and this group's draw mode, colors, opacity and zone size, all look
        // up the key "Tails" (FeatureTails), not BuyingSellingTailsCategory. That is the entry
        // _featureSettings must hold for this group. These two checks are plain bools on the
        // indicator.
        [Display(GroupName = "Buying/selling Tail", Name = "Check EVA", Order = 10)]
		public bool TailsCheckEva { get; set; }

        [Display(GroupName = "Buying/selling Tail", Name = "Check Higher High / Lower Low", Order = 20)]
		public bool TailsCheckHhLl { get; set; }

        // The swing filter flag is stored on the indicator, separately for each feature, and is
        // not shared through _featureSettings.
        [Display(GroupName = "Buying/selling Tail", Name = "Enable Swing Filter", Order = 25)]
        public bool TailsUseLookBack { get; set; }

        [Display(GroupName = "Buying/selling Tail", Name = "Tails Draw Mode", Order = 30)]
        public LevelDrawMode TailsDrawMode { get { return _featureSettings[FeatureTails].DrawMode; } set { _featureSettings[FeatureTails].DrawMode = value; } }

		// The buying tails brush shares the "Tails" entry's ColorBuy slot with its serializer
		// below.
		[XmlIgnore]
		[Display(GroupName = "Buying/selling Tail", Name = "Buying Tails Zone Color", Order = 40)]
	    public Brush BuyingTailsZoneColor { get { return _featureSettings[FeatureTails].ColorBuy; } set { _featureSettings[FeatureTails].ColorBuy = value; } }
        [Browsable(false)]
		public string BuyingTailsZoneColorSerialize
		{
			// The serializer reads the same ColorBuy slot as BuyingTailsZoneColor, so the saved
			// text always reflects the current brush.
			get { return Serialize.BrushToString(_featureSettings[FeatureTails].ColorBuy); }
			set { _featureSettings[FeatureTails].ColorBuy = Serialize.StringToBrush(value); }
		}

		[XmlIgnore]
        [Display(GroupName = "Buying/selling Tail", Name = "Selling Tails Zone Color", Order = 50)]
        public Brush SellingTailsZoneColor { get { return _featureSettings[FeatureTails].ColorSell; } set { _featureSettings[FeatureTails].ColorSell = value; } }
        [Browsable(false)]
		public string SellingTailsZoneColorSerialize
		{
			get { return Serialize.BrushToString(_featureSettings[FeatureTails].ColorSell); }
			set { _featureSettings[FeatureTails].ColorSell = Serialize.StringToBrush(value); }
		}

		// As with the other opacities, the grid limits this value to the range 0 to 100.
		[Display(GroupName = "Buying/selling Tail", Name = "Tails Color Opacity", Order = 60)]
        [Range(0, 100)]
        public byte TailsZoneColorOpacity { get { return _featureSettings[FeatureTails].ZoneOpacity; } set { _featureSettings[FeatureTails].ZoneOpacity = value; } }
 
 
		[Display(GroupName = "Buying/selling Tail", Name = "Tails Zone Size", Order = 70)]
        public int TailsZoneSize { get { return _featureSettings[FeatureTails].ZoneSize; } set { _featureSettings[FeatureTails].ZoneSize = value; } }


        // The key is "Tails" + " Buy", which gives "Tails Buy".
        [XmlIgnore]
        [Browsable(false)]
		public Series<double> TailsBuy
		{
			get { return _allSeries[FeatureTails + FeatureBuy]; }
		}

        // The key is "Tails Sell".
        [Browsable(false)]
        [XmlIgnore]
		public Series<double> TailsSell
		{
			get { return _allSeries[FeatureTails + FeatureSell]; }
		}
//-----------------------------------------------------------------------------//                
		[Display(GroupName = "Delta Divergence", Name = "Enable Delta Divergence", Order = 0)]
        public bool EnableDeltaDivergence { get { return _featureSettings[DeltaDivergenceCategory].Enable; } set { _featureSettings[DeltaDivergenceCategory].Enable = value; } }

        // This is a plain bool kept on the indicator, next to the shared Enable switch stored in
        // the Delta Divergence entry.
        [Display(GroupName = "Delta Divergence", Name = "Only Daily High/Low", Order = 1)]
		public bool DeltaDivergenceOnlyDailyHighLow { get; set; }

        [Display(GroupName = "Delta Divergence", Name = "Enable Swing Filter", Order = 2)]
        public bool DeltaDivergenceUseLookBack { get; set; }

        // From here down to the zone size, each accessor reads or writes the _featureSettings
        // entry keyed "Delta Divergence", so that entry must exist whenever the grid or the XML
        // loader touches these properties.
        [Display(GroupName = "Delta Divergence", Name = "Delta Divergence Draw Mode", Order = 3)]
        public LevelDrawMode DeltaDivergenceDrawMode { get { return _featureSettings[DeltaDivergenceCategory].DrawMode; } set { _featureSettings[DeltaDivergenceCategory].DrawMode = value; } }

		// The buying brush shares the entry's ColorBuy slot with its string twin below.
		[XmlIgnore]
        [Display(GroupName = "Delta Divergence", Name = "Buying Delta Divergence Zone Color", Order = 4)]
        public Brush BuyingDeltaDivergenceZoneColor { get { return _featureSettings[DeltaDivergenceCategory].ColorBuy; } set { _featureSettings[DeltaDivergenceCategory].ColorBuy = value; } }
        [Browsable(false)]
		public string BuyingDeltaDivergenceZoneColorSerialize
		{
			get { return Serialize.BrushToString(_featureSettings[DeltaDivergenceCategory].ColorBuy); }
			set { _featureSettings[DeltaDivergenceCategory].ColorBuy = Serialize.StringToBrush(value); }
		}

		// The selling brush shares the entry's ColorSell slot with its string twin below.
		[XmlIgnore]
        [Display(GroupName = "Delta Divergence", Name = "Selling Delta Divergence Zone Color", Order = 5)]
        public Brush SellingDeltaDivergenceZoneColor { get { return _featureSettings[DeltaDivergenceCategory].ColorSell; } set { _featureSettings[DeltaDivergenceCategory].ColorSell = value; } }
        [Browsable(false)]
		public string SellingDeltaDivergenceZoneColorSerialize
		{
			get { return Serialize.BrushToString(_featureSettings[DeltaDivergenceCategory].ColorSell); }
			set { _featureSettings[DeltaDivergenceCategory].ColorSell = Serialize.StringToBrush(value); }
		}

		// The grid limits this opacity to the range 0 to 100, the same as for the other features.
		[Display(GroupName = "Delta Divergence", Name = "Delta Divergence Color Opacity", Order = 6)]
        [Range(0, 100)]
        public byte DeltaDivergenceZoneColorOpacity { get { return _featureSettings[DeltaDivergenceCategory].ZoneOpacity; } set { _featureSettings[DeltaDivergenceCategory].ZoneOpacity = value; } }
 
 
        [Display(GroupName = "Delta Divergence", Name = "Delta Divergence Zone Size", Order = 7)]
        public int DeltaDivergenceZoneSize { get { return _featureSettings[DeltaDivergenceCategory].ZoneSize; } set { _featureSettings[DeltaDivergenceCategory].ZoneSize = value; } }


        // The key is "Delta Divergence Buy", built from the feature stem, which here has the same
        // text as the category.
        [XmlIgnore]
        [Browsable(false)]
		public Series<double> DeltaDivergenceBuy
		{
			get { return _allSeries[FeatureDeltaDivergence + FeatureBuy]; }
		}

        // The key is "Delta Divergence Sell".
        [Browsable(false)]
        [XmlIgnore]
		public Series<double> DeltaDivergenceSell
		{
			get { return _allSeries[FeatureDeltaDivergence + FeatureSell]; }
		}
//-----------------------------------------------------------------------------//
		[Display(GroupName = "Exhaustion Prints", Name = "Enable Exhaustion Prints", Order = 0)]
        public bool EnableExhaustionPrints { get { return _featureSettings[ExhaustionPrintsCategory].Enable; } set { _featureSettings[ExhaustionPrintsCategory].Enable = value; } }

        // The swing filter for exhaustion prints is a plain bool on the indicator.
        [Display(GroupName = "Exhaustion Prints", Name = "Enable Swing Filter", Order = 1)]
        public bool ExhaustionPrintsUseLookBack { get; set; }

		// Range(1, int.MaxValue) makes the grid refuse zero and negative limits. A value assigned
		// in code or read from XML is not checked against the attribute.
		[Display(GroupName = "Exhaustion Prints", Name = "Exhaustion Prints Volume Limit", Order = 2)]
        [Range(1, int.MaxValue)]
        public int ExhaustionPrintsSizeLimit { get; set; }

        // This group's draw mode, colors, opacity and zone size all forward to the
        // _featureSettings entry keyed "Exhaustion Prints".
        [Display(GroupName = "Exhaustion Prints", Name = "Exhaustion Prints Draw Mode", Order = 3)]
        public LevelDrawMode ExhaustionPrintsDrawMode { get { return _featureSettings[ExhaustionPrintsCategory].DrawMode; } set { _featureSettings[ExhaustionPrintsCategory].DrawMode = value; } }

		// The buying brush and its serializer both use the entry's ColorBuy slot.
		[XmlIgnore]
        [Display(GroupName = "Exhaustion Prints", Name = "Buying Exhaustion Prints Zone Color", Order = 4)]
        public Brush BuyingExhaustionPrintsZoneColor { get { return _featureSettings[ExhaustionPrintsCategory].ColorBuy; } set { _featureSettings[ExhaustionPrintsCategory].ColorBuy = value; } }
        [Browsable(false)]
		public string BuyingExhaustionPrintsZoneColorSerialize
		{
			get { return Serialize.BrushToString(_featureSettings[ExhaustionPrintsCategory].ColorBuy); }
			set { _featureSettings[ExhaustionPrintsCategory].ColorBuy = Serialize.StringToBrush(value); }
		}

		// The selling brush and its serializer both use the entry's ColorSell slot.
		[XmlIgnore]
        [Display(GroupName = "Exhaustion Prints", Name = "Selling Exhaustion Prints Zone Color", Order = 5)]
        public Brush SellingExhaustionPrintsZoneColor { get { return _featureSettings[ExhaustionPrintsCategory].ColorSell; } set { _featureSettings[ExhaustionPrintsCategory].ColorSell = value; } }
        [Browsable(false)]
		public string SellingExhaustionPrintsZoneColorSerialize
		{
			get { return Serialize.BrushToString(_featureSettings[ExhaustionPrintsCategory].ColorSell); }
			set { _featureSettings[ExhaustionPrintsCategory].ColorSell = Serialize.StringToBrush(value); }
		}

		// The grid limits this opacity to the range 0 to 100.
		[Display(GroupName = "Exhaustion Prints", Name = "Exhaustion Prints Color Opacity", Order = 6)]
        [Range(0, 100)]
        public byte ExhaustionPrintsZoneColorOpacity { get { return _featureSettings[ExhaustionPrintsCategory].ZoneOpacity; } set { _featureSettings[ExhaustionPrintsCategory].ZoneOpacity = value; } }
 
 
        [Display(GroupName = "Exhaustion Prints", Name = "Exhaustion Prints Zone Size", Order = 7)]
        public int ExhaustionPrintsZoneSize { get { return _featureSettings[ExhaustionPrintsCategory].ZoneSize; } set { _featureSettings[ExhaustionPrintsCategory].ZoneSize = value; } }


        // The key is "Exhaustion Prints Buy".
        [Browsable(false)]
        [XmlIgnore]
		public Series<double> ExhaustionPrintsBuy
		{
			get { return _allSeries[FeatureExhaustionPrints + FeatureBuy]; }
		}

        // The key is "Exhaustion Prints Sell".
        [Browsable(false)]
        [XmlIgnore]
		public Series<double> ExhaustionPrintsSell
		{
			get { return _allSeries[FeatureExhaustionPrints + FeatureSell]; }
		}
//-----------------------------------------------------------------------------//
		[Display(GroupName = "Imbalance Reversal", Name = "Enable Imbalance Reversal", Order = 0)]
        public bool EnableImbalanceReversal { get { return _featureSettings[ImbalanceReversalCategory].Enable; } set { _featureSettings[ImbalanceReversalCategory].Enable = value; } }
		// The Enable switch just above writes into the "Imbalance Reversal" entry, while this
		// swing filter flag stays a plain bool on the indicator.
		[Display(GroupName = "Imbalance Reversal", Name = "Enable Swing Filter", Order = 10)]
		public bool ImbalanceReversalUseLookBack { get; set; }
 
	}
}
