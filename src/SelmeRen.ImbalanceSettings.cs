/*
 * Exposes the indicator's user-facing settings and output series for several order-flow features:
 * stacked imbalance, inverse volume imbalance, Garsavex ratio, multiple imbalances, open POC and
 * aligned POC. Most properties hold no state of their own. Their getters and setters read or write
 * a field of the _featureSettings entry keyed by the feature's name or a Feature… constant, so the
 * property grid and the feature entry share one value. Brush properties are kept out of XML with
 * XmlIgnore, and hidden string properties carry them through Serialize instead. The Series
 * properties only look up outputs by fixed names, and several Garsavex setters write one value
 * into two feature entries at once.
 */
using NinjaTrader.Gui;
using NinjaTrader.Gui.Tools;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Media;
using System.Xml.Serialization;

namespace NinjaTrader.NinjaScript.Indicators
{
    public partial class SelmeRen : SelreRaFootprintBase
    {
        /// <summary>
        /// Hidden from the property grid, this string form carries MultipleSellingThinPrintsOutline
        /// in saved settings. It is converted with Serialize.BrushToString on save and
        /// Serialize.StringToBrush on load.
        /// </summary>
        [Browsable(false)]
        public string MultipleSellingThinPrintsOutlineSerialize
        {
            get { return Serialize.BrushToString(MultipleSellingThinPrintsOutline); }
            set { MultipleSellingThinPrintsOutline = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Read-only view onto the series stored in _allSeries under "Thin Prints Buy". XmlIgnore
        /// and Browsable(false) keep it out of both the saved settings and the grid. The lookup
        /// depends on the string key alone, not on the property name.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> ThinPrintsBuy
        {
            get { return _allSeries["Thin Prints Buy"]; }
        }

        /// <summary>
        /// Sell-side twin of ThinPrintsBuy, keyed "Thin Prints Sell".
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> ThinPrintsSell
        {
            get { return _allSeries["Thin Prints Sell"]; }
        }

        /// <summary>
        /// The flag lives in the "Stacked Imbalance" entry of _featureSettings rather than in a
        /// field here. Toggling it in the grid therefore changes the entry directly, and code
        /// reading the entry sees the change with no copy step.
        /// </summary>
        [Display(GroupName = "Stacked Imbalance", Name = "Enable Stacked Imbalance", Order = 0)]
        public bool EnableStackedImbalance
        {
            get { return _featureSettings["Stacked Imbalance"].Enable; }
            set { _featureSettings["Stacked Imbalance"].Enable = value; }
        }

        /// <summary>
        /// Unlike the properties routed through _featureSettings, this swing filter switch and the
        /// cluster size below are plain auto-properties on the indicator itself. They are not part
        /// of the Stacked Imbalance feature entry.
        /// </summary>
        [Display(GroupName = "Stacked Imbalance", Name = "Enable Swing Filter", Order = 5)]
        public bool StackedImbalanceUseLookBack { get; set; }

        [Display(GroupName = "Stacked Imbalance", Name = "Stacked Imbalance Minimal Cluster Size", Order = 10)]
        public int ImbalanceClusterSize { get; set; }

        /// <summary>
        /// The draw mode is stored in the feature entry. Order 11 places it after the cluster size
        /// (10) within the group.
        /// </summary>
        [Display(GroupName = "Stacked Imbalance", Name = "Stacked Imbalance Draw Mode", Order = 11)]
        public LevelDrawMode StackedImbalanceDrawMode
        {
            get { return _featureSettings["Stacked Imbalance"].DrawMode; }
            set { _featureSettings["Stacked Imbalance"].DrawMode = value; }
        }

        /// <summary>
        /// XmlIgnore keeps this Brush out of XML persistence.
        /// BuyingStackedImbalanceZoneColorSerialize carries the same value as text, and both
        /// properties write the same ColorBuy field, so whichever is set last wins.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "Stacked Imbalance", Name = "Bullish Stacked Imbalance Zone Color", Order = 12)]
        public Brush BuyingStackedImbalanceZoneColor
        {
            get { return _featureSettings["Stacked Imbalance"].ColorBuy; }
            set { _featureSettings["Stacked Imbalance"].ColorBuy = value; }
        }

        /// <summary>
        /// String twin of the bullish zone colour. On save the getter converts the entry's ColorBuy
        /// with Serialize.BrushToString; on load the setter rebuilds the brush with
        /// Serialize.StringToBrush and writes it straight into the entry.
        /// </summary>
        [Browsable(false)]
        public string BuyingStackedImbalanceZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings["Stacked Imbalance"].ColorBuy); }
            set { _featureSettings["Stacked Imbalance"].ColorBuy = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Bearish counterpart, stored in ColorSell of the same entry and persisted through
        /// SellingStackedImbalanceZoneColorSerialize.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "Stacked Imbalance", Name = "Bearish Stacked Imbalance Zone Color", Order = 13)]
        public Brush SellingStackedImbalanceZoneColor
        {
            get { return _featureSettings["Stacked Imbalance"].ColorSell; }
            set { _featureSettings["Stacked Imbalance"].ColorSell = value; }
        }

        [Browsable(false)]
        public string SellingStackedImbalanceZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings["Stacked Imbalance"].ColorSell); }
            set { _featureSettings["Stacked Imbalance"].ColorSell = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Range(0, 100) narrows accepted input to 0 through 100, although a byte could hold up to
        /// 255. The value is stored as ZoneOpacity in the feature entry.
        /// </summary>
        [Range(0, 100)]
        [Display(GroupName = "Stacked Imbalance", Name = "Stacked Imbalance Color Opacity", Order = 14)]
        public byte StackedImbalanceZoneColorOpacity
        {
            get { return _featureSettings["Stacked Imbalance"].ZoneOpacity; }
            set { _featureSettings["Stacked Imbalance"].ZoneOpacity = value; }
        }

        /// <summary>
        /// Stored as ZoneSize in the entry. Unlike opacity, no Range attribute is applied here.
        /// </summary>
        [Display(GroupName = "Stacked Imbalance", Name = "Stacked Imbalance Zone Size", Order = 15)]
        public int StackedImbalanceZoneSize
        {
            get { return _featureSettings["Stacked Imbalance"].ZoneSize; }
            set { _featureSettings["Stacked Imbalance"].ZoneSize = value; }
        }

        /// <summary>
        /// Bullish stacked imbalance output, looked up by name in _allSeries on each access. Like
        /// every Series accessor in this file, it has no setter.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> StackedImbalanceBuy
        {
            get { return _allSeries["Stacked Imbalance Buy"]; }
        }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> StackedImbalanceSell
        {
            get { return _allSeries["Stacked Imbalance Sell"]; }
        }

        #region Inverse Volume Imbalance
        /// <summary>
        /// From here the entry is addressed through the FeatureInverseVolumeImbalance constant
        /// instead of a string literal, so the properties in this region all resolve to one key.
        /// </summary>
        [Display(GroupName = "Inverse Volume Imbalance", Name = "Enable Inverse Volume Imbalance", Order = 0)]
        public bool EnableInverseVolumeImbalance
        {
            get { return _featureSettings[FeatureInverseVolumeImbalance].Enable; }
            set { _featureSettings[FeatureInverseVolumeImbalance].Enable = value; }
        }

        /// <summary>
        /// Stored on the indicator, not in the feature entry, like the stacked imbalance swing
        /// filter. Both share the display name "Enable Swing Filter" but sit in different groups.
        /// </summary>
        [Display(GroupName = "Inverse Volume Imbalance", Name = "Enable Swing Filter", Order = 5)]
        public bool InverseVolumeImbalanceUseLookBack { get; set; }

        /// <summary>
        /// Minimal cluster size for this feature, also a plain auto-property kept apart from the
        /// feature entry.
        /// </summary>
        [Display(GroupName = "Inverse Volume Imbalance", Name = "Inverse Volume Imbalance Minimal Cluster Size", Order = 10)]
        public int InverseVolumeImbalanceClusterSize { get; set; }

        [Display(GroupName = "Inverse Volume Imbalance", Name = "Inverse Volume Imbalance Draw Mode", Order = 11)]
        public LevelDrawMode InverseVolumeImbalanceDrawMode
        {
            get { return _featureSettings[FeatureInverseVolumeImbalance].DrawMode; }
            set { _featureSettings[FeatureInverseVolumeImbalance].DrawMode = value; }
        }

        /// <summary>
        /// Bullish zone brush kept in the entry's ColorBuy. XmlIgnore leaves its persistence to the
        /// string property that follows.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "Inverse Volume Imbalance", Name = "Bullish Inverse Volume Imbalance Zone Color", Order = 12)]
        public Brush BuyingInverseVolumeImbalanceZoneColor
        {
            get { return _featureSettings[FeatureInverseVolumeImbalance].ColorBuy; }
            set { _featureSettings[FeatureInverseVolumeImbalance].ColorBuy = value; }
        }

        /// <summary>
        /// Converts the entry's ColorBuy to and from text with Serialize when settings are saved
        /// and loaded.
        /// </summary>
        [Browsable(false)]
        public string BuyingInverseVolumeImbalanceZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings[FeatureInverseVolumeImbalance].ColorBuy); }
            set { _featureSettings[FeatureInverseVolumeImbalance].ColorBuy = Serialize.StringToBrush(value); }
        }

        [XmlIgnore]
        [Display(GroupName = "Inverse Volume Imbalance", Name = "Bearish Inverse Volume Imbalance Zone Color", Order = 13)]
        public Brush SellingInverseVolumeImbalanceZoneColor
        {
            get { return _featureSettings[FeatureInverseVolumeImbalance].ColorSell; }
            set { _featureSettings[FeatureInverseVolumeImbalance].ColorSell = value; }
        }

        /// <summary>
        /// Converts the entry's ColorSell to and from text in the same way as the bullish twin
        /// above.
        /// </summary>
        [Browsable(false)]
        public string SellingInverseVolumeImbalanceZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings[FeatureInverseVolumeImbalance].ColorSell); }
            set { _featureSettings[FeatureInverseVolumeImbalance].ColorSell = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Limited to 0 through 100 by Range and stored as ZoneOpacity in the entry.
        /// </summary>
        [Range(0, 100)]
        [Display(GroupName = "Inverse Volume Imbalance", Name = "Inverse Volume Imbalance Color Opacity", Order = 14)]
        public byte InverseVolumeImbalanceZoneColorOpacity
        {
            get { return _featureSettings[FeatureInverseVolumeImbalance].ZoneOpacity; }
            set { _featureSettings[FeatureInverseVolumeImbalance].ZoneOpacity = value; }
        }

        [Display(GroupName = "Inverse Volume Imbalance", Name = "Inverse Volume Imbalance Zone Size", Order = 15)]
        public int InverseVolumeImbalanceZoneSize
        {
            get { return _featureSettings[FeatureInverseVolumeImbalance].ZoneSize; }
            set { _featureSettings[FeatureInverseVolumeImbalance].ZoneSize = value; }
        }

        /// <summary>
        /// These series keys read "Inverse Imbalance" without "Volume", so the string passed to
        /// _allSeries differs from the property name. The lookup uses the key exactly as written.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> InverseVolumeImbalanceBuy
        {
            get { return _allSeries["Inverse Imbalance Buy"]; }
        }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> InverseVolumeImbalanceSell
        {
            get { return _allSeries["Inverse Imbalance Sell"]; }
        }
        #endregion

        /// <summary>
        /// One switch drives two feature entries. The setter writes the same flag into the
        /// exhaustion and the defense entries, but the getter reports only the exhaustion entry. If
        /// the defense flag is changed on its own elsewhere, the grid still shows the exhaustion
        /// value.
        /// </summary>
        [Display(GroupName = "Garsavex Ratio", Name = "Enable Garsavex Ratio", Order = 0)]
        public bool EnableGarsavexRatio
        {
            get { return _featureSettings[FeatureGarsavexRatioPxExhaustion].Enable; }
            set
            {
                _featureSettings[FeatureGarsavexRatioPxExhaustion].Enable = value;
                _featureSettings[FeatureGarsavexRatioPxDefense].Enable = value;
            }
        }

        /// <summary>
        /// Swing filter for the Garsavex group, an auto-property outside both feature entries.
        /// </summary>
        [Display(GroupName = "Garsavex Ratio", Name = "Enable Swing Filter", Order = 5)]
        public bool GarsavexRatioUseLookBack { get; set; }

        /// <summary>
        /// Font and text colour apply to the ratio labels and are not part of either Garsavex
        /// feature entry.
        /// </summary>
        [Display(GroupName = "Garsavex Ratio", Name = "Ratio Font", Order = 7)]
        public SimpleFont RatioFont { get; set; }

        /// <summary>
        /// The label text colour is an auto-property on the indicator, not a feature entry field.
        /// XmlIgnore leaves its persistence to RegularRatioTextColorSerialize.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "Garsavex Ratio", Name = "Regular Ratio Text Color", Order = 8)]
        public Brush RegularRatioTextColor { get; set; }

        /// <summary>
        /// String form of RegularRatioTextColor through Serialize, so this brush is saved and
        /// restored without touching any feature entry.
        /// </summary>
        [Browsable(false)]
        public string RegularRatioTextColorSerialize
        {
            get { return Serialize.BrushToString(RegularRatioTextColor); }
            set { RegularRatioTextColor = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Upper ratio threshold, labelled for price exhaustion, stored on the indicator. Range
        /// bounds the float to 0 through 1000 in the grid.
        /// </summary>
        [Range(0, 1000)]
        [Display(GroupName = "Garsavex Ratio", Name = "Ratio Bounds High - Px Exhaustion", Order = 10)]
        public float RatioBoundsHigh { get; set; }

        /// <summary>
        /// Lower threshold, labelled for price defense, with the same 0 through 1000 range and also
        /// stored outside the feature entries.
        /// </summary>
        [Range(0, 1000)]
        [Display(GroupName = "Garsavex Ratio", Name = "Ratio Bounds Low - Px Defense", Order = 20)]
        public float RatioBoundsLow { get; set; }

        /// <summary>
        /// Same pairing as EnableGarsavexRatio: the draw mode is written to both the exhaustion and
        /// defense entries and read back from the exhaustion entry alone. Adding a third Garsavex
        /// feature means adding it to every paired setter here.
        /// </summary>
        [Display(GroupName = "Garsavex Ratio", Name = "Garsavex Ratio Draw Mode", Order = 30)]
        public LevelDrawMode GarsavexRatioDrawMode
        {
            get 
            { 
                return _featureSettings[FeatureGarsavexRatioPxExhaustion].DrawMode; 
            }
            set 
            { 
                _featureSettings[FeatureGarsavexRatioPxExhaustion].DrawMode = value; 
                _featureSettings[FeatureGarsavexRatioPxDefense].DrawMode = value; 
            }
        }

        /// <summary>
        /// Unlike the enable flag, draw mode, opacity and size, the four zone colours are not
        /// mirrored. Each Garsavex colour property targets exactly one entry and one side, so
        /// exhaustion and defense keep separate bullish and bearish colours.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "Garsavex Ratio", Name = "Bullish Px Exhaustion Zone Color", Order = 40)]
        public Brush BuyingGarsavexRatioPxExhaustionZoneColor
        {
            get { return _featureSettings[FeatureGarsavexRatioPxExhaustion].ColorBuy; }
            set { _featureSettings[FeatureGarsavexRatioPxExhaustion].ColorBuy = value; }
        }

        /// <summary>
        /// String twin that persists the exhaustion entry's ColorBuy through Serialize.
        /// </summary>
        [Browsable(false)]
        public string BuyingGarsavexRatioPxExhaustionZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings[FeatureGarsavexRatioPxExhaustion].ColorBuy); }
            set { _featureSettings[FeatureGarsavexRatioPxExhaustion].ColorBuy = Serialize.StringToBrush(value); }
        }

        [XmlIgnore]
        [Display(GroupName = "Garsavex Ratio", Name = "Bearish Px Exhaustion Zone Color", Order = 50)]
        public Brush SellingGarsavexRatioPxExhaustionZoneColor
        {
            get { return _featureSettings[FeatureGarsavexRatioPxExhaustion].ColorSell; }
            set { _featureSettings[FeatureGarsavexRatioPxExhaustion].ColorSell = value; }
        }

        /// <summary>
        /// String twin that persists the exhaustion entry's ColorSell.
        /// </summary>
        [Browsable(false)]
        public string SellingGarsavexRatioPxExhaustionZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings[FeatureGarsavexRatioPxExhaustion].ColorSell); }
            set { _featureSettings[FeatureGarsavexRatioPxExhaustion].ColorSell = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Bullish colour for the defense entry. It is written only here and through its Serialize
        /// twin, never by the exhaustion colour properties.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "Garsavex Ratio", Name = "Bullish Px Defense Zone Color", Order = 60)]
        public Brush BuyingGarsavexRatioPxDefenseZoneColor
        {
            get { return _featureSettings[FeatureGarsavexRatioPxDefense].ColorBuy; }
            set { _featureSettings[FeatureGarsavexRatioPxDefense].ColorBuy = value; }
        }

        /// <summary>
        /// String twin that persists the defense entry's ColorBuy.
        /// </summary>
        [Browsable(false)]
        public string BuyingGarsavexRatioPxDefenseZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings[FeatureGarsavexRatioPxDefense].ColorBuy); }
            set { _featureSettings[FeatureGarsavexRatioPxDefense].ColorBuy = Serialize.StringToBrush(value); }
        }

        [XmlIgnore]
        [Display(GroupName = "Garsavex Ratio", Name = "Bearish Px Defense Zone Color", Order = 70)]
        public Brush SellingGarsavexRatioPxDefenseZoneColor
        {
            get { return _featureSettings[FeatureGarsavexRatioPxDefense].ColorSell; }
            set { _featureSettings[FeatureGarsavexRatioPxDefense].ColorSell = value; }
        }

        /// <summary>
        /// String twin that persists the defense entry's ColorSell.
        /// </summary>
        [Browsable(false)]
        public string SellingGarsavexRatioPxDefenseZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings[FeatureGarsavexRatioPxDefense].ColorSell); }
            set { _featureSettings[FeatureGarsavexRatioPxDefense].ColorSell = Serialize.StringToBrush(value); }
        }


        /// <summary>
        /// Opacity set once for both Garsavex entries: the setter writes ZoneOpacity into
        /// exhaustion, then defense, and the getter reads exhaustion only. For example, setting 40
        /// leaves both entries at 40, and the grid reads 40 back from the exhaustion entry.
        /// </summary>
        [Range(0, 100)]
        [Display(GroupName = "Garsavex Ratio", Name = "Garsavex Ratio Color Opacity", Order = 80)]
        public byte GarsavexRatioZoneColorOpacity
        {
            get 
            { 
                return _featureSettings[FeatureGarsavexRatioPxExhaustion].ZoneOpacity;
            }
            set 
            { 
                _featureSettings[FeatureGarsavexRatioPxExhaustion].ZoneOpacity = value;
                _featureSettings[FeatureGarsavexRatioPxDefense].ZoneOpacity = value;
            }
        }

        /// <summary>
        /// Zone size is mirrored into both Garsavex entries, as with opacity and draw mode.
        /// </summary>
        [Display(GroupName = "Garsavex Ratio", Name = "Garsavex Ratio Zone Size", Order = 90)]
        public int GarsavexRatioZoneSize
        {
            get 
            { 
                return _featureSettings[FeatureGarsavexRatioPxExhaustion].ZoneSize; 
            }
            set 
            { 
                _featureSettings[FeatureGarsavexRatioPxExhaustion].ZoneSize = value;
                _featureSettings[FeatureGarsavexRatioPxDefense].ZoneSize = value;
            }
        }

        /// <summary>
        /// First of four outputs, one per entry and side, each fetched from _allSeries under its
        /// full "Garsavex Ratio Px …" key.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> GarsavexRatioPxExhaustionBuy
        {
            get { return _allSeries["Garsavex Ratio Px Exhaustion Buy"]; }
        }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> GarsavexRatioPxExhaustionSell
        {
            get { return _allSeries["Garsavex Ratio Px Exhaustion Sell"]; }
        }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> GarsavexRatioPxDefenseBuy
        {
            get { return _allSeries["Garsavex Ratio Px Defense Buy"]; }
        }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> GarsavexRatioPxDefenseSell
        {
            get { return _allSeries["Garsavex Ratio Px Defense Sell"]; }
        }

        /// <summary>
        /// Unlike the other Series accessors here, the ratio values come from the
        /// _garsavexRatioBuyValue field rather than from a name-keyed _allSeries lookup.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> GarsavexRatioBuyValue
        {
            get { return _garsavexRatioBuyValue; }
        }

        /// <summary>
        /// Sell-side counterpart, returning the _garsavexRatioSellValue field.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> GarsavexRatioSellValue
        {
            get { return _garsavexRatioSellValue; }
        }

        /// <summary>
        /// Enable flag for the multiple-imbalances entry, addressed by the
        /// FeatureMultipleImbalances constant.
        /// </summary>
        [Display(GroupName = "Volume imbalance", Name = "Enable Multiple Imbalances", Order = 45)]
        public bool EnableMultipleImbalances
        {
            get { return _featureSettings[FeatureMultipleImbalances].Enable; }
            set { _featureSettings[FeatureMultipleImbalances].Enable = value; }
        }

        /// <summary>
        /// Order 5 sorts this swing filter ahead of the enable flag (45) inside the "Volume
        /// imbalance" group.
        /// </summary>
        [Display(GroupName = "Volume imbalance", Name = "Enable Swing Filter", Order = 5)]
        public bool MultipleImbalancesUseLookBack { get; set; }

        [Display(GroupName = "Volume imbalance", Name = "Multiple Imbalances Zone Draw Mode", Order = 46)]
        public LevelDrawMode MultipleImbalancesZoneDrawMode
        {
            get { return _featureSettings[FeatureMultipleImbalances].DrawMode; }
            set { _featureSettings[FeatureMultipleImbalances].DrawMode = value; }
        }

        /// <summary>
        /// Overrides a base-class outline brush and reroutes it into ColorBuy of the
        /// multiple-imbalances entry. Code reaching it through the base type and code reading the
        /// feature entry therefore share one brush. The getter and setter order has no effect.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "Volume imbalance", Name = "Multiple Imbalances At Ask In Bar Outline", Order = 50)]
        public override Brush ExtremeImbalanceAtAskOutline
        {
            set { _featureSettings[FeatureMultipleImbalances].ColorBuy = value; }
            get { return _featureSettings[FeatureMultipleImbalances].ColorBuy; }
        }

        /// <summary>
        /// The serialized override points at the same ColorBuy field as the Brush override above.
        /// Loading this string therefore sets the brush the grid shows.
        /// </summary>
        [Browsable(false)]
        public override string ExtremeImbalanceAtAskOutlineSerialize
        {
            get { return Serialize.BrushToString(_featureSettings[FeatureMultipleImbalances].ColorBuy); }
            set { _featureSettings[FeatureMultipleImbalances].ColorBuy = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Bid-side override, mapped to ColorSell of the same entry.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "Volume imbalance", Name = "Multiple Imbalances At Bid In Bar Outline", Order = 51)]
        public override Brush ExtremeImbalanceAtBidOutline
        {
            get { return _featureSettings[FeatureMultipleImbalances].ColorSell; }
            set { _featureSettings[FeatureMultipleImbalances].ColorSell = value; }
        }

        /// <summary>
        /// Serialized form of the bid outline, also bound to ColorSell, so saving and loading
        /// round-trips the same brush.
        /// </summary>
        [Browsable(false)]
        public override string ExtremeImbalanceAtBidOutlineSerialize
        {
            get { return Serialize.BrushToString(_featureSettings[FeatureMultipleImbalances].ColorSell); }
            set { _featureSettings[FeatureMultipleImbalances].ColorSell = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Limited to 0 through 100 by Range and stored as ZoneOpacity of the multiple-imbalances
        /// entry.
        /// </summary>
        [Range(0, 100)]
        [Display(GroupName = "Volume imbalance", Name = "Multiple Imbalances Zone Opacity", Order = 53)]
        public byte MultipleImbalancesZoneColorOpacity
        {
            get { return _featureSettings[FeatureMultipleImbalances].ZoneOpacity; }
            set { _featureSettings[FeatureMultipleImbalances].ZoneOpacity = value; }
        }

        /// <summary>
        /// Stored as ZoneSize of the multiple-imbalances entry without a Range bound.
        /// </summary>
        [Display(GroupName = "Volume imbalance", Name = "Multiple Imbalances Zone Size", Order = 54)]
        public int MultipleImbalancesZoneSize
        {
            get { return _featureSettings[FeatureMultipleImbalances].ZoneSize; }
            set { _featureSettings[FeatureMultipleImbalances].ZoneSize = value; }
        }

        /// <summary>
        /// Open POC settings address their entry by the literal key "Open POC". Every property in
        /// this group spells the key identically, so they all resolve to the same entry.
        /// </summary>
        [Display(GroupName = "Open POC", Name = "Enable Open POC", Order = 0)]
        public bool EnableOpenPOC
        {
            get { return _featureSettings["Open POC"].Enable; }
            set { _featureSettings["Open POC"].Enable = value; }
        }

        /// <summary>
        /// The look-back count is kept on the indicator. Range sets a minimum of 1, so zero or
        /// negative counts fail validation in the grid.
        /// </summary>
        [Display(GroupName = "Open POC", Name = "Look Back Bars", Order = 5)]
        [Range(1, int.MaxValue)]
        public int OpenPOCLookBackBars { get; set; }

        /// <summary>
        /// Draw mode stored in the "Open POC" entry.
        /// </summary>
        [Display(GroupName = "Open POC", Name = "Open POC Draw Mode", Order = 11)]
        public LevelDrawMode OpenPOCDrawMode
        {
            get { return _featureSettings["Open POC"].DrawMode; }
            set { _featureSettings["Open POC"].DrawMode = value; }
        }

        /// <summary>
        /// Buying colour kept in ColorBuy of the "Open POC" entry and persisted through the string
        /// property below.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "Open POC", Name = "Buying Open POC Zone Color", Order = 12)]
        public Brush BuyingOpenPOCZoneColor
        {
            get { return _featureSettings["Open POC"].ColorBuy; }
            set { _featureSettings["Open POC"].ColorBuy = value; }
        }

        /// <summary>
        /// Converts the entry's ColorBuy with Serialize for saving and loading.
        /// </summary>
        [Browsable(false)]
        public string BuyingOpenPOCZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings["Open POC"].ColorBuy); }
            set { _featureSettings["Open POC"].ColorBuy = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Selling colour kept in ColorSell of the same entry.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "Open POC", Name = "Selling Open POC Zone Color", Order = 13)]
        public Brush SellingOpenPOCZoneColor
        {
            get { return _featureSettings["Open POC"].ColorSell; }
            set { _featureSettings["Open POC"].ColorSell = value; }
        }

        /// <summary>
        /// String twin that persists the entry's ColorSell.
        /// </summary>
        [Browsable(false)]
        public string SellingOpenPOCZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings["Open POC"].ColorSell); }
            set { _featureSettings["Open POC"].ColorSell = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Limited to 0 through 100 by Range and stored as ZoneOpacity of the "Open POC" entry.
        /// </summary>
        [Range(0, 100)]
        [Display(GroupName = "Open POC", Name = "Open POC Color Opacity", Order = 14)]
        public byte OpenPOCZoneColorOpacity
        {
            get { return _featureSettings["Open POC"].ZoneOpacity; }
            set { _featureSettings["Open POC"].ZoneOpacity = value; }
        }

        [Display(GroupName = "Open POC", Name = "Open POC Zone Size", Order = 15)]
        public int OpenPOCZoneSize
        {
            get { return _featureSettings["Open POC"].ZoneSize; }
            set { _featureSettings["Open POC"].ZoneSize = value; }
        }

        /// <summary>
        /// Buying Open POC output, keyed "Open POC Buy" in _allSeries.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public Series<double> OpenPOCBuy
        {
            get { return _allSeries["Open POC Buy"]; }
        }

        /// <summary>
        /// Selling Open POC output, keyed "Open POC Sell".
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public Series<double> OpenPOCSell
        {
            get { return _allSeries["Open POC Sell"]; }
        }

        #region Aligned POC
        /// <summary>
        /// Aligned POC routes its enable flag through the "Aligned POC" entry, following the
        /// pattern of the other features.
        /// </summary>
        [Display(GroupName = "Aligned POC", Name = "Enable Aligned POC", Order = 0)]
        public bool EnableAlignedPOC
        {
            get { return _featureSettings["Aligned POC"].Enable; }
            set { _featureSettings["Aligned POC"].Enable = value; }
        }

        /// <summary>
        /// Draw mode stored in the "Aligned POC" entry.
        /// </summary>
        [Display(GroupName = "Aligned POC", Name = "Aligned POC Draw Mode", Order = 11)]
        public LevelDrawMode AlignedPOCDrawMode
        {
            get { return _featureSettings["Aligned POC"].DrawMode; }
            set { _featureSettings["Aligned POC"].DrawMode = value; }
        }

        /// <summary>
        /// Buying colour for aligned POC zones, stored as ColorBuy of the entry. XmlIgnore excludes
        /// the Brush from XML.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "Aligned POC", Name = "Buying Aligned POC Zone Color", Order = 12)]
        public Brush BuyingAlignedPOCZoneColor
        {
            get { return _featureSettings["Aligned POC"].ColorBuy; }
            set { _featureSettings["Aligned POC"].ColorBuy = value; }
        }
        #endregion

    }
}
