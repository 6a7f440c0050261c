/*
 * Exposes the settings of several footprint features as properties of the partial indicator class:
 * imbalance reversal, market sweep, market weakness, the sequencing feature grouped under "Obvolio
 * Sequencing", POC slingshot and two prominent-POC levels. Most properties are thin views that
 * read and write one entry of _featureSettings, chosen by a feature key, so the property grid and
 * any code reading that entry share one stored value. Each Brush is paired with a hidden string
 * property that round-trips it through Serialize for XML saving. The Series properties look up
 * result series in _allSeries by name, and per-level prominent-POC tuning lives in three arrays
 * indexed by level.
 */
#region Using declarations
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Tools;
using SharpDX;
using SharpDX.DirectWrite;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using static NinjaTrader.NinjaScript.Indicators.SelmeRen;
#endregion

namespace NinjaTrader.NinjaScript.Indicators
{
    // CategoryOrder sorts the property-grid groups by their number, not by the order of these
    // attributes. For example, "Zero Print" (190) is listed near the top but appears after "Volume
    // imbalance" (185) and before "Unfinished Business" (200), and "Volume profile" (1200) comes
    // last. A Display GroupName below is placed by this order only when it matches one of these
    // strings exactly, including case and spacing.
    [CategoryOrder("License", 0)]
    [CategoryOrder("Global Settings", 10)]
    [CategoryOrder("Accumulation/Distribution", 15)]
    [CategoryOrder("Aligned POC", 17)]
    [CategoryOrder("Buying/selling Tail", 20)]
    [CategoryOrder("Delta Breakout", 25)]
    [CategoryOrder("Zero Print", 190)]
    [CategoryOrder("Delta Divergence", 30)]
    [CategoryOrder("DeltaTail", 35)]
    [CategoryOrder("Exhaustion Prints", 40)]
    [CategoryOrder("Imbalance Reload", 45)]
    [CategoryOrder("Imbalance Reversal", 50)]
    [CategoryOrder("Inverse Volume Imbalance", 60)]
    [CategoryOrder("Market Sweep Detector", 70)]
    [CategoryOrder("Market Weakness Detector", 80)]
    [CategoryOrder("Obvolio Sequencing", 90)]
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
    [CategoryOrder("Volume imbalance", 185)]
    [CategoryOrder("Unfinished Business", 200)]
    [CategoryOrder("Engulfing Value Area", 180)]
    [CategoryOrder("Garsavex Gaps", 87)]
    [CategoryOrder("Volume Decline", 183)]
    [CategoryOrder("Volume profile", 1200)]
    [CategoryOrder("Advanced Settings", 990)]
    [CategoryOrder("Ladder content", 1000)]
    [CategoryOrder("Garsavex Ratio", 100)]
    [CategoryOrder("Vertical Liquidity", 182)]
    [CategoryOrder("Summary content", 1100)]
    public partial class SelmeRen : SelreRaFootprintBase
    {
        // Imbalance Reversal
        [Display(GroupName = "Imbalance Reversal", Name = "Minimal Imbalance Reversal Volume", Order = 20), Range(1, int.MaxValue)]
        public int ImbalanceReversalMinimalVolume { get; set; }

        // Unlike the minimal-volume setting just above, which is an auto-property stored on the
        // indicator itself, the draw mode lives in the shared "Imbalance Reversal" entry of
        // _featureSettings. That entry is keyed here by a string literal rather than a Feature
        // constant, so the literal has to equal the key the entry is held under.
        [Display(GroupName = "Imbalance Reversal", Name = "Imbalance Reversal Draw Mode", Order = 30)]
        public LevelDrawMode ImbalanceReversalDrawMode
        {
            // Getter and setter go through the same key, so a value chosen in the grid is the
            // value any other reader of this entry sees.
            get => _featureSettings["Imbalance Reversal"].DrawMode;
            set => _featureSettings["Imbalance Reversal"].DrawMode = value;
        }

        // XmlIgnore keeps the Brush object itself out of the saved XML. The hidden string property
        // right after it is what actually persists this color.
        [Display(GroupName = "Imbalance Reversal", Name = "Buying Imbalance Reversal Zone Color", Order = 40), XmlIgnore]
        public Brush BuyingImbalanceReversalZoneColor
        {
            get => _featureSettings["Imbalance Reversal"].ColorBuy;
            set => _featureSettings["Imbalance Reversal"].ColorBuy = value;
        }

        [Browsable(false)]
        public string BuyingImbalanceReversalZoneColorSerialize
        {
            // When settings are saved, this getter turns the current buy brush into text. When
            // they are loaded, the setter parses that text back into a Brush and writes it to the
            // same ColorBuy slot the visible property uses. Because of this, both properties
            // always reflect one value.
            get => Serialize.BrushToString(_featureSettings["Imbalance Reversal"].ColorBuy);
            set => _featureSettings["Imbalance Reversal"].ColorBuy = Serialize.StringToBrush(value);
        }

        // This mirrors the buy color but targets ColorSell. Swapping ColorBuy and ColorSell in
        // either this pair or its serialize companion would save or show one side's color as the
        // other's.
        [Display(GroupName = "Imbalance Reversal", Name = "Selling Imbalance Reversal Zone Color", Order = 50), XmlIgnore]
        public Brush SellingImbalanceReversalZoneColor
        {
            get => _featureSettings["Imbalance Reversal"].ColorSell;
            set => _featureSettings["Imbalance Reversal"].ColorSell = value;
        }

        [Browsable(false)]
        public string SellingImbalanceReversalZoneColorSerialize
        {
            // This performs the same text round trip as the buy companion, reading and writing
            // ColorSell only.
            get => Serialize.BrushToString(_featureSettings["Imbalance Reversal"].ColorSell);
            set => _featureSettings["Imbalance Reversal"].ColorSell = Serialize.StringToBrush(value);
        }

        // Range(0, 100) limits what the property grid accepts. The setter copies the byte
        // unchanged into ZoneOpacity, so an assignment made in code is stored exactly as given.
        [Display(GroupName = "Imbalance Reversal", Name = "Imbalance Reversal Color Opacity", Order = 60), Range(0, 100)]
        public byte ImbalanceReversalZoneColorOpacity
        {
            get => _featureSettings["Imbalance Reversal"].ZoneOpacity;
            set => _featureSettings["Imbalance Reversal"].ZoneOpacity = value;
        }

        // ZoneSize has no Range attribute and no clamping in the accessor, so whatever int is
        // assigned is what the feature entry holds.
        [Display(GroupName = "Imbalance Reversal", Name = "Imbalance Reversal Zone Size", Order = 70)]
        public int ImbalanceReversalZoneSize
        {
            get => _featureSettings["Imbalance Reversal"].ZoneSize;
            set => _featureSettings["Imbalance Reversal"].ZoneSize = value;
        }

        // Browsable(false) hides this from the grid and XmlIgnore keeps it out of the saved
        // settings. The Series is fetched from _allSeries by name on every access, so the name
        // must match the key the series is stored under, and each read returns whatever series
        // that key holds at that moment.
        [Browsable(false), XmlIgnore]
        public Series<double> ImbalanceReversalBuy => _allSeries["Imbalance Reversal Buy"];

        // This is the sell counterpart. The Buy and Sell names differ only in their last word, and
        // that word is part of the lookup key.
        [Browsable(false), XmlIgnore]
        public Series<double> ImbalanceReversalSell => _allSeries["Imbalance Reversal Sell"];

        // Market Sweep
        [Display(GroupName = "Market Sweep Detector", Name = "Enable Market Sweep", Order = 0)]
        public bool EnableMarketSweep
        {
            // Market sweep keys _featureSettings with the FeatureMarketSweep constant rather than
            // a literal. Its Enable flag sits in that one entry alongside the draw mode, both
            // colors, the opacity and the zone size.
            get => _featureSettings[FeatureMarketSweep].Enable;
            set => _featureSettings[FeatureMarketSweep].Enable = value;
        }

        // The swing-filter flag, level count and threshold are plain auto-properties held on the
        // indicator, not in _featureSettings. As public properties without XmlIgnore, they are
        // saved with the indicator's settings directly.
        [Display(GroupName = "Market Sweep Detector", Name = "Enable Swing Filter", Order = 5)]
        public bool MarketSweepUseLookBack { get; set; }

        // Range(1, int.MaxValue) makes 1 the smallest number of sweep levels the grid accepts. An
        // assignment made in code is not checked here.
        [Display(GroupName = "Market Sweep Detector", Name = "Sweep Levels", Order = 10), Range(1, int.MaxValue)]
        public int MarketSweepClusterSize { get; set; }

        // The threshold has the same lower bound of 1 in the grid and the same lack of a setter
        // check.
        [Display(GroupName = "Market Sweep Detector", Name = "Sweep Threshold", Order = 20), Range(1, int.MaxValue)]
        public int MarketSweepVolumeThreshold { get; set; }

        [Display(GroupName = "Market Sweep Detector", Name = "Market Sweep Draw Mode", Order = 30)]
        public LevelDrawMode MarketSweepDrawMode
        {
            // The draw mode and the color, opacity and size properties below all route through
            // FeatureMarketSweep. Changing that key in only some accessors would split one
            // feature's settings across two entries.
            get => _featureSettings[FeatureMarketSweep].DrawMode;
            set => _featureSettings[FeatureMarketSweep].DrawMode = value;
        }

        [Display(GroupName = "Market Sweep Detector", Name = "Buying Market Sweep Zone Color", Order = 40), XmlIgnore]
        public Brush BuyingMarketSweepZoneColor
        {
            get => _featureSettings[FeatureMarketSweep].ColorBuy;
            set => _featureSettings[FeatureMarketSweep].ColorBuy = value;
        }

        [Browsable(false)]
        public string BuyingMarketSweepZoneColorSerialize
        {
            // This is the same save/load pair as for the other features, converting ColorBuy
            // through Serialize.BrushToString and Serialize.StringToBrush.
            get => Serialize.BrushToString(_featureSettings[FeatureMarketSweep].ColorBuy);
            set => _featureSettings[FeatureMarketSweep].ColorBuy = Serialize.StringToBrush(value);
        }

        [Display(GroupName = "Market Sweep Detector", Name = "Selling Market Sweep Zone Color", Order = 50), XmlIgnore]
        public Brush SellingMarketSweepZoneColor
        {
            get => _featureSettings[FeatureMarketSweep].ColorSell;
            set => _featureSettings[FeatureMarketSweep].ColorSell = value;
        }

        [Browsable(false)]
        public string SellingMarketSweepZoneColorSerialize
        {
            // This is the sell-side companion, bound to ColorSell of the market sweep entry.
            get => Serialize.BrushToString(_featureSettings[FeatureMarketSweep].ColorSell);
            set => _featureSettings[FeatureMarketSweep].ColorSell = Serialize.StringToBrush(value);
        }

        [Display(GroupName = "Market Sweep Detector", Name = "Market Sweep Color Opacity", Order = 60), Range(0, 100)]
        public byte MarketSweepZoneColorOpacity
        {
            get => _featureSettings[FeatureMarketSweep].ZoneOpacity;
            set => _featureSettings[FeatureMarketSweep].ZoneOpacity = value;
        }

        [Display(GroupName = "Market Sweep Detector", Name = "Market Sweep Zone Size", Order = 70)]
        public int MarketSweepZoneSize
        {
            get => _featureSettings[FeatureMarketSweep].ZoneSize;
            set => _featureSettings[FeatureMarketSweep].ZoneSize = value;
        }

        // These series keys are "Market Sweep Buy" and "Market Sweep Sell". They do not use the
        // FeatureMarketSweep constant, so renaming that constant leaves these lookups unchanged.
        [Browsable(false), XmlIgnore]
        public Series<double> MarketSweepBuy => _allSeries["Market Sweep Buy"];
        
        [Browsable(false), XmlIgnore]
        public Series<double> MarketSweepSell => _allSeries["Market Sweep Sell"];

        // Market Weakness
        [Display(GroupName = "Market Weakness Detector", Name = "Enable Market Weakness", Order = 0)]
        public bool EnableMarketWeakness
        {
            // Market weakness follows the same layout, keyed by FeatureMarketWeakness. The enable
            // switch, draw mode, colors, opacity and zone size all share that entry.
            get => _featureSettings[FeatureMarketWeakness].Enable;
            set => _featureSettings[FeatureMarketWeakness].Enable = value;
        }

        // As with market sweep, the swing filter and sequence length are stored on the indicator
        // rather than in the feature entry.
        [Display(GroupName = "Market Weakness Detector", Name = "Enable Swing Filter", Order = 5)]
        public bool MarketWeaknessUseLookBack { get; set; }

        // Range(2, 10) restricts the sequence length entered in the grid to between 2 and 10
        // inclusive. The auto-property has no check of its own, so assignments made in code are
        // kept as given.
        [Display(GroupName = "Market Weakness Detector", Name = "Sequence Length", Order = 10), Range(2, 10)]
        public int MarketWeaknessSequenceLength { get; set; }

        [Display(GroupName = "Market Weakness Detector", Name = "Market Weakness Draw Mode", Order = 20)]
        public LevelDrawMode MarketWeaknessDrawMode
        {
            get => _featureSettings[FeatureMarketWeakness].DrawMode;
            set => _featureSettings[FeatureMarketWeakness].DrawMode = value;
        }

        [Display(GroupName = "Market Weakness Detector", Name = "Buying Market Weakness Zone Color", Order = 30), XmlIgnore]
        public Brush BuyingMarketWeaknessZoneColor
        {
            get => _featureSettings[FeatureMarketWeakness].ColorBuy;
            set => _featureSettings[FeatureMarketWeakness].ColorBuy = value;
        }

        [Browsable(false)]
        public string BuyingMarketWeaknessZoneColorSerialize
        {
            // The buy brush is persisted as text through this hidden property and restored into
            // ColorBuy of the market weakness entry on load.
            get => Serialize.BrushToString(_featureSettings[FeatureMarketWeakness].ColorBuy);
            set => _featureSettings[FeatureMarketWeakness].ColorBuy = Serialize.StringToBrush(value);
        }

        [Display(GroupName = "Market Weakness Detector", Name = "Selling Market Weakness Zone Color", Order = 40), XmlIgnore]
        public Brush SellingMarketWeaknessZoneColor
        {
            get => _featureSettings[FeatureMarketWeakness].ColorSell;
            set => _featureSettings[FeatureMarketWeakness].ColorSell = value;
        }

        [Browsable(false)]
        public string SellingMarketWeaknessZoneColorSerialize
        {
            // The sell brush goes through the same round trip, restored into ColorSell.
            get => Serialize.BrushToString(_featureSettings[FeatureMarketWeakness].ColorSell);
            set => _featureSettings[FeatureMarketWeakness].ColorSell = Serialize.StringToBrush(value);
        }

        [Display(GroupName = "Market Weakness Detector", Name = "Market Weakness Color Opacity", Order = 50), Range(0, 100)]
        public byte MarketWeaknessZoneColorOpacity
        {
            get => _featureSettings[FeatureMarketWeakness].ZoneOpacity;
            set => _featureSettings[FeatureMarketWeakness].ZoneOpacity = value;
        }

        [Display(GroupName = "Market Weakness Detector", Name = "Market Weakness Zone Size", Order = 60)]
        public int MarketWeaknessZoneSize
        {
            get => _featureSettings[FeatureMarketWeakness].ZoneSize;
            set => _featureSettings[FeatureMarketWeakness].ZoneSize = value;
        }

        // Series lookups use the literal names "Market Weakness Buy" and "Market Weakness Sell",
        // which must match the keys in _allSeries.
        [Browsable(false), XmlIgnore]
        public Series<double> MarketWeaknessBuy => _allSeries["Market Weakness Buy"];
        
        [Browsable(false), XmlIgnore]
        public Series<double> MarketWeaknessSell => _allSeries["Market Weakness Sell"];

        // Garsavex Sequencing
        [Display(GroupName = "Obvolio Sequencing", Name = "Enable Garsavex Sequencing", Order = 0)]
        public bool EnableGarsavexSequencing
        {
            // The display group is "Obvolio Sequencing" while the properties, the key constant
            // and the series names all use "Garsavex Sequencing". The GroupName must match the
            // CategoryOrder entry "Obvolio Sequencing" exactly for the group to be ordered, so
            // leave these names as they are.
            get => _featureSettings[FeatureGarsavexSequencing].Enable;
            set => _featureSettings[FeatureGarsavexSequencing].Enable = value;
        }

        // The swing filter and cluster size for this feature are auto-properties stored on the
        // indicator, outside the FeatureGarsavexSequencing entry.
        [Display(GroupName = "Obvolio Sequencing", Name = "Enable Swing Filter", Order = 5)]
        public bool GarsavexSequencingUseLookBack { get; set; }

        // Range(2, int.MaxValue) makes 2 the smallest cluster size accepted in the grid, whereas
        // market sweep's level count starts at 1.
        [Display(GroupName = "Obvolio Sequencing", Name = "Cluster Size", Order = 10), Range(2, int.MaxValue)]
        public int GarsavexSequencingClusterSize { get; set; }

        [Display(GroupName = "Obvolio Sequencing", Name = "Garsavex Sequencing Draw Mode", Order = 20)]
        public LevelDrawMode GarsavexSequencingDrawMode
        {
            // Draw mode, colors, opacity and zone size for this group all read and write the
            // FeatureGarsavexSequencing entry, the same entry that holds its Enable flag.
            get => _featureSettings[FeatureGarsavexSequencing].DrawMode;
            set => _featureSettings[FeatureGarsavexSequencing].DrawMode = value;
        }

        [Display(GroupName = "Obvolio Sequencing", Name = "Buying Garsavex Sequencing Zone Color", Order = 30), XmlIgnore]
        public Brush BuyingGarsavexSequencingZoneColor
        {
            get => _featureSettings[FeatureGarsavexSequencing].ColorBuy;
            set => _featureSettings[FeatureGarsavexSequencing].ColorBuy = value;
        }

        [Browsable(false)]
        public string BuyingGarsavexSequencingZoneColorSerialize
        {
            // The buy brush is saved as text and parsed back into ColorBuy of the
            // FeatureGarsavexSequencing entry.
            get => Serialize.BrushToString(_featureSettings[FeatureGarsavexSequencing].ColorBuy);
            set => _featureSettings[FeatureGarsavexSequencing].ColorBuy = Serialize.StringToBrush(value);
        }

        [Display(GroupName = "Obvolio Sequencing", Name = "Selling Garsavex Sequencing Zone Color", Order = 40), XmlIgnore]
        public Brush SellingGarsavexSequencingZoneColor
        {
            get => _featureSettings[FeatureGarsavexSequencing].ColorSell;
            set => _featureSettings[FeatureGarsavexSequencing].ColorSell = value;
        }

        [Browsable(false)]
        public string SellingGarsavexSequencingZoneColorSerialize
        {
            // The sell brush is saved and restored the same way, bound to ColorSell.
            get => Serialize.BrushToString(_featureSettings[FeatureGarsavexSequencing].ColorSell);
            set => _featureSettings[FeatureGarsavexSequencing].ColorSell = Serialize.StringToBrush(value);
        }

        [Display(GroupName = "Obvolio Sequencing", Name = "Garsavex Sequencing Color Opacity", Order = 50), Range(0, 100)]
        public byte GarsavexSequencingZoneColorOpacity
        {
            get => _featureSettings[FeatureGarsavexSequencing].ZoneOpacity;
            set => _featureSettings[FeatureGarsavexSequencing].ZoneOpacity = value;
        }

        [Display(GroupName = "Obvolio Sequencing", Name = "Garsavex Sequencing Zone Size", Order = 60)]
        public int GarsavexSequencingZoneSize
        {
            get => _featureSettings[FeatureGarsavexSequencing].ZoneSize;
            set => _featureSettings[FeatureGarsavexSequencing].ZoneSize = value;
        }

        // Series names keep the "Garsavex Sequencing" prefix, like the properties and the key
        // constant.
        [Browsable(false), XmlIgnore]
        public Series<double> GarsavexSequencingBuy => _allSeries["Garsavex Sequencing Buy"];
        
        [Browsable(false), XmlIgnore]
        public Series<double> GarsavexSequencingSell => _allSeries["Garsavex Sequencing Sell"];

        // POC Slingshot
        [Display(GroupName = "POC Slingshot", Name = "Enable POC Slingshot", Order = 0)]
        public bool EnablePocSlingshot
        {
            // POC Slingshot keys _featureSettings with the literal "POC Slingshot". This is the
            // same text as its CategoryOrder group and the prefix of its Series names, but each of
            // these uses is a separate string.
            get => _featureSettings["POC Slingshot"].Enable;
            set => _featureSettings["POC Slingshot"].Enable = value;
        }

        // Only the swing filter is stored on the indicator for this feature. Everything else in
        // this group lives in the "POC Slingshot" entry.
        [Display(GroupName = "POC Slingshot", Name = "Enable Swing Filter", Order = 5)]
        public bool PocSlingshotUseLookBack { get; set; }

        // The Display Order values in this group jump from 5 to 11. Only their relative order
        // matters for how the grid lists the items.
        [Display(GroupName = "POC Slingshot", Name = "POC Slingshot Draw Mode", Order = 11)]
        public LevelDrawMode PocSlingshotDrawMode
        {
            get => _featureSettings["POC Slingshot"].DrawMode;
            set => _featureSettings["POC Slingshot"].DrawMode = value;
        }

        [Display(GroupName = "POC Slingshot", Name = "Buying POC Slingshot Zone Color", Order = 12), XmlIgnore]
        public Brush BuyingPocSlingshotZoneColor
        {
            get => _featureSettings["POC Slingshot"].ColorBuy;
            set => _featureSettings["POC Slingshot"].ColorBuy = value;
        }

        [Browsable(false)]
        public string BuyingPocSlingshotZoneColorSerialize
        {
            // This is the usual text round trip for the buy brush, restored into ColorBuy of the
            // "POC Slingshot" entry.
            get => Serialize.BrushToString(_featureSettings["POC Slingshot"].ColorBuy);
            set => _featureSettings["POC Slingshot"].ColorBuy = Serialize.StringToBrush(value);
        }

        [Display(GroupName = "POC Slingshot", Name = "Selling POC Slingshot Zone Color", Order = 13), XmlIgnore]
        public Brush SellingPocSlingshotZoneColor
        {
            get => _featureSettings["POC Slingshot"].ColorSell;
            set => _featureSettings["POC Slingshot"].ColorSell = value;
        }

        [Browsable(false)]
        public string SellingPocSlingshotZoneColorSerialize
        {
            // The sell brush follows the same pattern, restored into ColorSell.
            get => Serialize.BrushToString(_featureSettings["POC Slingshot"].ColorSell);
            set => _featureSettings["POC Slingshot"].ColorSell = Serialize.StringToBrush(value);
        }

        [Display(GroupName = "POC Slingshot", Name = "POC Slingshot Color Opacity", Order = 14), Range(0, 100)]
        public byte PocSlingshotZoneColorOpacity
        {
            get => _featureSettings["POC Slingshot"].ZoneOpacity;
            set => _featureSettings["POC Slingshot"].ZoneOpacity = value;
        }

        [Display(GroupName = "POC Slingshot", Name = "POC Slingshot Zone Size", Order = 15)]
        public int PocSlingshotZoneSize
        {
            get => _featureSettings["POC Slingshot"].ZoneSize;
            set => _featureSettings["POC Slingshot"].ZoneSize = value;
        }

        // "POC Slingshot Buy" and "POC Slingshot Sell" are looked up in _allSeries on each access.
        [Browsable(false), XmlIgnore]
        public Series<double> PocSlingshotBuy => _allSeries["POC Slingshot Buy"];
        
        [Browsable(false), XmlIgnore]
        public Series<double> PocSlingshotSell => _allSeries["POC Slingshot Sell"];

        // Prominent POC Level 1
        [Display(GroupName = "Prominent POC - Level 1", Name = "Enable Prominent POC Level 1", Order = 0)]
        public bool EnableProminentPocLevel1
        {
            // Prominent POC level 1 keeps its enable switch, draw mode, colors, opacity and zone
            // size in the FeatureProminentPocLevel1 entry. Its look-back, strength and delta
            // settings go into separate arrays instead.
            get => _featureSettings[FeatureProminentPocLevel1].Enable;
            set => _featureSettings[FeatureProminentPocLevel1].Enable = value;
        }

        // The three parallel arrays hold per-level tuning, with index 0 for level 1 and index 1
        // for level 2. The setter clamps negatives to zero, so assigning -5 stores 0 and assigning
        // 20 stores 20. This property shares Order 0 with the Enable switch.
        [Display(Name = "Look Back Bars", GroupName = "Prominent POC - Level 1", Order = 0)]
        public int ProminentPocLevel1LookBackBars
        {
            get => _lookBackBars[0];
            set => _lookBackBars[0] = Math.Max(0, value);
        }

        // POC strength is clamped to at least 1, so assigning 0 or -3 stores 1 while assigning 4
        // stores 4. The grid label reads "POC strength", but the saved name is the property name,
        // ProminentPocLevel1POCDistance.
        [Display(Name="POC strength", GroupName = "Prominent POC - Level 1", Order = 1)]
        public int ProminentPocLevel1POCDistance
        {
            get => _POCDistance[0];
            set => _POCDistance[0] = Math.Max(1, value);
        }

        // The delta-check flag is stored unclamped at index 0 of _checkDelta, next to the other
        // level 1 values.
        [Display(Name = "Check Delta", GroupName = "Prominent POC - Level 1", Order = 2)]
        public bool ProminentPocLevel1CheckDelta
        {
            get => _checkDelta[0];
            set => _checkDelta[0] = value;
        }

        [Display(GroupName = "Prominent POC - Level 1", Name = "Draw Mode", Order = 11)]
        public LevelDrawMode ProminentPocLevel1DrawMode
        {
            // From here on, level 1 returns to the FeatureProminentPocLevel1 entry, the same entry
            // its Enable switch uses.
            get => _featureSettings[FeatureProminentPocLevel1].DrawMode;
            set => _featureSettings[FeatureProminentPocLevel1].DrawMode = value;
        }

        [Display(GroupName = "Prominent POC - Level 1", Name = "Buying Zone Color", Order = 12), XmlIgnore]
        public Brush BuyingProminentPocLevel1ZoneColor
        {
            get => _featureSettings[FeatureProminentPocLevel1].ColorBuy;
            set => _featureSettings[FeatureProminentPocLevel1].ColorBuy = value;
        }

        [Browsable(false)]
        public string BuyingProminentPocLevel1ZoneColorSerialize
        {
            // The buy brush for level 1 is saved as text and restored into ColorBuy of
            // FeatureProminentPocLevel1.
            get => Serialize.BrushToString(_featureSettings[FeatureProminentPocLevel1].ColorBuy);
            set => _featureSettings[FeatureProminentPocLevel1].ColorBuy = Serialize.StringToBrush(value);
        }

        [Display(GroupName = "Prominent POC - Level 1", Name = "Selling Zone Color", Order = 13), XmlIgnore]
        public Brush SellingProminentPocLevel1ZoneColor
        {
            get => _featureSettings[FeatureProminentPocLevel1].ColorSell;
            set => _featureSettings[FeatureProminentPocLevel1].ColorSell = value;
        }

        [Browsable(false)]
        public string SellingProminentPocLevel1ZoneColorSerialize
        {
            // The sell brush for level 1 follows the same round trip into ColorSell.
            get => Serialize.BrushToString(_featureSettings[FeatureProminentPocLevel1].ColorSell);
            set => _featureSettings[FeatureProminentPocLevel1].ColorSell = Serialize.StringToBrush(value);
        }

        [Display(GroupName = "Prominent POC - Level 1", Name = "Color Opacity", Order = 14), Range(0, 100)]
        public byte ProminentPocLevel1ZoneColorOpacity
        {
            // As with the other features, Range(0, 100) applies only to grid input, and the byte
            // is passed straight into ZoneOpacity.
            get => _featureSettings[FeatureProminentPocLevel1].ZoneOpacity;
            set => _featureSettings[FeatureProminentPocLevel1].ZoneOpacity = value;
        }

        [Display(GroupName = "Prominent POC - Level 1", Name = "Zone Size", Order = 15)]
        public int ProminentPocLevel1ZoneSize
        {
            get => _featureSettings[FeatureProminentPocLevel1].ZoneSize;
            set => _featureSettings[FeatureProminentPocLevel1].ZoneSize = value;
        }

        // Series keys spell the level as "Prominent POC Level 1", without the hyphen used in the
        // group name.
        [Browsable(false), XmlIgnore]
        public Series<double> ProminentPocLevel1Buy => _allSeries["Prominent POC Level 1 Buy"];
        
        [Browsable(false), XmlIgnore]
        public Series<double> ProminentPocLevel1Sell => _allSeries["Prominent POC Level 1 Sell"];

        // Prominent POC Level 2
        [Display(GroupName = "Prominent POC - Level 2", Name = "Enable Prominent POC Level 2", Order = 0)]
        public bool EnableProminentPocLevel2
        {
            // Level 2 uses its own FeatureProminentPocLevel2 entry, so enabling or restyling one
            // level leaves the other untouched.
            get => _featureSettings[FeatureProminentPocLevel2].Enable;
            set => _featureSettings[FeatureProminentPocLevel2].Enable = value;
        }

        [Display(Name = "Look Back Bars", GroupName = "Prominent POC - Level 2", Order = 0)]
        public int ProminentPocLevel2LookBackBars
        {
            // Level 2 reads and writes index 1 of the shared arrays and uses the same clamp, so
            // assigning -1 stores 0. Pointing this at index 0 would make both levels edit one
            // value.
            get => _lookBackBars[1];
            set => _lookBackBars[1] = Math.Max(0, value);
        }

        [Display(Name = "POC strength", GroupName = "Prominent POC - Level 2", Order = 1)]
        public int ProminentPocLevel2POCDistance
        {
            // This uses the same minimum of 1 as level 1, so assigning 0 stores 1, kept at index 1
            // of _POCDistance.
            get => _POCDistance[1];
            set => _POCDistance[1] = Math.Max(1, value);
        }

        [Display(Name = "Check Delta", GroupName = "Prominent POC - Level 2", Order = 2)]
        public bool ProminentPocLevel2CheckDelta
        {
            // Level 2's delta check is stored at index 1 of _checkDelta, independent of level 1's
            // flag at index 0.
            get => _checkDelta[1];
            set => _checkDelta[1] = value;
        }

        [Display(GroupName = "Prominent POC - Level 2", Name = "Draw Mode", Order = 11)]
        public LevelDrawMode ProminentPocLevel2DrawMode
        {
            // The draw mode for level 2 is read from and written to the FeatureProminentPocLevel2
            // entry.
            get => _featureSettings[FeatureProminentPocLevel2].DrawMode;
            set => _featureSettings[FeatureProminentPocLevel2].DrawMode = value;
        }
    }
}
