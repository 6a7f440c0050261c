/*
 * Exposes the settings of several chart features of the SelmeRen footprint indicator as properties
 * for the NinjaTrader property grid and for XML saving. Nearly every property is a thin
 * pass-through to one entry of _featureSettings, looked up by a feature key on each get and set. A
 * visible Brush property and its hidden string twin therefore read and write the same ColorBuy or
 * ColorSell value. The swing-filter flags and the delta threshold are the exceptions: they are
 * plain auto-properties held on the class itself. Each group also publishes its buy and sell
 * output series from _allSeries, hidden from the grid and kept out of XML.
 */
#region Using declarations
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Tools;
using NinjaTrader.NinjaScript.DrawingTools;
using System.Windows.Media;

using NinjaTrader.NinjaScript.Indicators;
using SharpDX.DXGI;
using TextAlignment = SharpDX.DirectWrite.TextAlignment;

using NinjaTrader.NinjaScript;
#endregion
using SharpDX.DirectWrite;
using SharpDX;
using System.Windows;

namespace NinjaTrader.NinjaScript.Indicators
{
    public partial class SelmeRen : SelreRaFootprintBase
    {
        #region Aligned POC

        /// <summary>
        /// Hidden string twin of the buying Aligned POC brush. The Brush side is marked XmlIgnore
        /// elsewhere, so this string is what gets written out. On load, its setter rebuilds the
        /// brush through Serialize.StringToBrush and stores it in the same ColorBuy that the
        /// visible property returns.
        /// </summary>
        [Browsable(false)]
        public string BuyingAlignedPOCZoneColorSerialize
        {
            // The brush is converted on every read, so the saved string always reflects the colour
            // currently held in the entry, not a cached copy.
            get { return Serialize.BrushToString(_featureSettings["Aligned POC"].ColorBuy); }
            set { _featureSettings["Aligned POC"].ColorBuy = Serialize.StringToBrush(value); }
        }
        /// <summary>
        /// XmlIgnore keeps the Brush itself out of saved settings. Its value survives a save and
        /// reload only through SellingAlignedPOCZoneColorSerialize, which shares the same
        /// ColorSell.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "Aligned POC", Name = "Selling Aligned POC Zone Color", Order = 13)]
        public Brush SellingAlignedPOCZoneColor
        {
            get { return _featureSettings["Aligned POC"].ColorSell; }
            set { _featureSettings["Aligned POC"].ColorSell = value; }
        }
        /// <summary>
        /// The getter and setter must touch the same ColorSell field as SellingAlignedPOCZoneColor;
        /// otherwise a reloaded colour would not reach the visible property.
        /// </summary>
        [Browsable(false)]
        public string SellingAlignedPOCZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings["Aligned POC"].ColorSell); }
            set { _featureSettings["Aligned POC"].ColorSell = Serialize.StringToBrush(value); }
        }
        /// <summary>
        /// Range caps the grid input at 100 even though a byte could hold up to 255. The setter
        /// itself does no clamping and stores the value as given in ZoneOpacity.
        /// </summary>
        [Display(GroupName = "Aligned POC", Name = "Aligned POC Color Opacity", Order = 14)]
        [Range(0, 100)]
        public byte AlignedPOCZoneColorOpacity
        {
            get { return _featureSettings["Aligned POC"].ZoneOpacity; }
            set { _featureSettings["Aligned POC"].ZoneOpacity = value; }
        }
        /// <summary>
        /// There is no Range attribute here, so any int, including zero or a negative number, is
        /// passed straight into ZoneSize.
        /// </summary>
        [Display(GroupName = "Aligned POC", Name = "Aligned POC Zone Size", Order = 15)]
        public int AlignedPOCZoneSize
        {
            get { return _featureSettings["Aligned POC"].ZoneSize; }
            set { _featureSettings["Aligned POC"].ZoneSize = value; }
        }

        /// <summary>
        /// Read-only view of the series registered under the feature name plus " Buy", for example
        /// "Aligned POC" gives "Aligned POC Buy". The lookup runs on every access, so it returns
        /// whatever series _allSeries holds under that key at that moment. Browsable(false) and
        /// XmlIgnore keep it out of both the grid and saved settings.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> AlignedPOCBuy => _allSeries["Aligned POC Buy"];

        /// <summary>
        /// Sell-side counterpart, keyed as the feature name plus " Sell". It follows the same
        /// per-access lookup and hiding rules as the buy series.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> AlignedPOCSell => _allSeries["Aligned POC Sell"];

        #endregion

        #region Garsavex Gaps
        /// <summary>
        /// Every property in this group indexes _featureSettings by the literal "Garsavex Gaps".
        /// All of these literals, and the GroupName, have to be changed together if the feature is
        /// renamed.
        /// </summary>
        [Display(GroupName = "Garsavex Gaps", Name = "Enable Garsavex Gaps", Order = 0)]
        public bool EnableGarsavexGaps { get => _featureSettings["Garsavex Gaps"].Enable; set => _featureSettings["Garsavex Gaps"].Enable = value; }

        /// <summary>
        /// Unlike the neighbouring settings, this swing filter flag is an auto-property on the
        /// class itself. It is not stored in the shared "Garsavex Gaps" settings entry, so code
        /// reading only _featureSettings will not see it.
        /// </summary>
        [Display(GroupName = "Garsavex Gaps", Name = "Enable Swing Filter", Order = 10)]
        public bool GarsavexGapsUseLookBack { get; set; }

        /// <summary>
        /// The Order values follow one layout in each group: 0 enable, 10 swing filter, 11 draw
        /// mode, 12 and 13 buy and sell colour, 14 opacity, 15 size. The grid sorts by these
        /// numbers within the group, so a new setting needs an unused Order to land where intended.
        /// </summary>
        [Display(GroupName = "Garsavex Gaps", Name = "Garsavex Gaps Draw Mode", Order = 11)]
        public LevelDrawMode GarsavexGapsDrawMode { get => _featureSettings["Garsavex Gaps"].DrawMode; set => _featureSettings["Garsavex Gaps"].DrawMode = value; }

        /// <summary>
        /// Visible colour picker for buying gaps. Like the other Brush properties, it is excluded
        /// from XML and persisted only through the string property that follows.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "Garsavex Gaps", Name = "Buying Garsavex Gaps Zone Color", Order = 12)]
        public Brush BuyingGarsavexGapsZoneColor { get => _featureSettings["Garsavex Gaps"].ColorBuy; set => _featureSettings["Garsavex Gaps"].ColorBuy = value; }
        /// <summary>
        /// The persisted form of BuyingGarsavexGapsZoneColor. It is hidden from the grid, and its
        /// setter writes the parsed brush back into the shared ColorBuy.
        /// </summary>
        [Browsable(false)]
        public string BuyingGarsavexGapsZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings["Garsavex Gaps"].ColorBuy); }
            set { _featureSettings["Garsavex Gaps"].ColorBuy = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Sell-side colour picker. It writes ColorSell, the same value that
        /// SellingGarsavexGapsZoneColorSerialize saves and restores.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "Garsavex Gaps", Name = "Selling Garsavex Gaps Zone Color", Order = 13)]
        public Brush SellingGarsavexGapsZoneColor { get => _featureSettings["Garsavex Gaps"].ColorSell; set => _featureSettings["Garsavex Gaps"].ColorSell = value; }
        /// <summary>
        /// Round-trips ColorSell through Serialize.BrushToString and StringToBrush so the selling
        /// colour survives a reload.
        /// </summary>
        [Browsable(false)]
        public string SellingGarsavexGapsZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings["Garsavex Gaps"].ColorSell); }
            set { _featureSettings["Garsavex Gaps"].ColorSell = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Grid input is limited to 0–100 by Range. The byte type alone would allow values up to
        /// 255.
        /// </summary>
        [Display(GroupName = "Garsavex Gaps", Name = "Garsavex Gaps Color Opacity", Order = 14)]
        [Range(0, 100)]
        public byte GarsavexGapsZoneColorOpacity { get => _featureSettings["Garsavex Gaps"].ZoneOpacity; set => _featureSettings["Garsavex Gaps"].ZoneOpacity = value; }

        /// <summary>
        /// The value goes unchecked into the entry's ZoneSize.
        /// </summary>
        [Display(GroupName = "Garsavex Gaps", Name = "Garsavex Gaps Zone Size", Order = 15)]
        public int GarsavexGapsZoneSize { get => _featureSettings["Garsavex Gaps"].ZoneSize; set => _featureSettings["Garsavex Gaps"].ZoneSize = value; }

        /// <summary>
        /// Series key is "Garsavex Gaps Buy", the feature name plus " Buy". It is resolved on each
        /// access.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> GarsavexGapsBuy => _allSeries["Garsavex Gaps Buy"];

        /// <summary>
        /// Matching sell series under "Garsavex Gaps Sell".
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> GarsavexGapsSell => _allSeries["Garsavex Gaps Sell"];

        #endregion

        #region Imbalance Reload

        /// <summary>
        /// Imbalance Reload has no swing-filter property, so this group jumps from Order 0 to Order
        /// 11. Every member here uses the literal "Imbalance Reload" as its settings key.
        /// </summary>
        [Display(GroupName = "Imbalance Reload", Name = "Enable Imbalance Reload", Order = 0)]
        public bool EnableImbalanceReload { get => _featureSettings["Imbalance Reload"].Enable; set => _featureSettings["Imbalance Reload"].Enable = value; }

        /// <summary>
        /// Stored in the shared entry's DrawMode, like the draw mode of every other feature in this
        /// file.
        /// </summary>
        [Display(GroupName = "Imbalance Reload", Name = "Imbalance Reload Draw Mode", Order = 11)]
        public LevelDrawMode ImbalanceReloadDrawMode { get => _featureSettings["Imbalance Reload"].DrawMode; set => _featureSettings["Imbalance Reload"].DrawMode = value; }

        /// <summary>
        /// Excluded from XML; saved through BuyingImbalanceReloadZoneColorSerialize, which shares
        /// ColorBuy.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "Imbalance Reload", Name = "Buying Imbalance Reload Zone Color", Order = 12)]
        public Brush BuyingImbalanceReloadZoneColor { get => _featureSettings["Imbalance Reload"].ColorBuy; set => _featureSettings["Imbalance Reload"].ColorBuy = value; }
        /// <summary>
        /// Hidden string form of the buying colour, converted in both directions by the Serialize
        /// helper.
        /// </summary>
        [Browsable(false)]
        public string BuyingImbalanceReloadZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings["Imbalance Reload"].ColorBuy); }
            set { _featureSettings["Imbalance Reload"].ColorBuy = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Excluded from XML; its value is persisted through
        /// SellingImbalanceReloadZoneColorSerialize.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "Imbalance Reload", Name = "Selling Imbalance Reload Zone Color", Order = 13)]
        public Brush SellingImbalanceReloadZoneColor { get => _featureSettings["Imbalance Reload"].ColorSell; set => _featureSettings["Imbalance Reload"].ColorSell = value; }
        /// <summary>
        /// Hidden string form of the selling colour. It reads and writes the same ColorSell as the
        /// visible brush.
        /// </summary>
        [Browsable(false)]
        public string SellingImbalanceReloadZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings["Imbalance Reload"].ColorSell); }
            set { _featureSettings["Imbalance Reload"].ColorSell = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Range limits grid entry to 0–100. The byte is stored as given.
        /// </summary>
        [Display(GroupName = "Imbalance Reload", Name = "Imbalance Reload Color Opacity", Order = 14)]
        [Range(0, 100)]
        public byte ImbalanceReloadZoneColorOpacity { get => _featureSettings["Imbalance Reload"].ZoneOpacity; set => _featureSettings["Imbalance Reload"].ZoneOpacity = value; }

        /// <summary>
        /// No range check; any int reaches ZoneSize.
        /// </summary>
        [Display(GroupName = "Imbalance Reload", Name = "Imbalance Reload Zone Size", Order = 15)]
        public int ImbalanceReloadZoneSize { get => _featureSettings["Imbalance Reload"].ZoneSize; set => _featureSettings["Imbalance Reload"].ZoneSize = value; }

        /// <summary>
        /// Series under "Imbalance Reload Buy", resolved on every access and neither shown nor
        /// saved.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> ImbalanceReloadBuy => _allSeries["Imbalance Reload Buy"];

        /// <summary>
        /// Sell series under "Imbalance Reload Sell".
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> ImbalanceReloadSell => _allSeries["Imbalance Reload Sell"];

        #endregion

        #region Volume Decline
        /// <summary>
        /// Every member of this group indexes _featureSettings by the literal "Volume Decline".
        /// </summary>
        [Display(GroupName = "Volume Decline", Name = "Enable Volume Decline", Order = 0)]
        public bool EnableVolumeDecline { get => _featureSettings["Volume Decline"].Enable; set => _featureSettings["Volume Decline"].Enable = value; }

        /// <summary>
        /// An auto-property on the class, not a field of the shared entry. Code that reads only
        /// _featureSettings will not see this flag. It carries no XmlIgnore, so it is serialized on
        /// its own.
        /// </summary>
        [Display(GroupName = "Volume Decline", Name = "Enable Swing Filter", Order = 10)]
        public bool VolumeDeclineUseLookBack { get; set; }

        /// <summary>
        /// Draw mode for this feature, kept in the shared entry.
        /// </summary>
        [Display(GroupName = "Volume Decline", Name = "Volume Decline Draw Mode", Order = 11)]
        public LevelDrawMode VolumeDeclineDrawMode { get => _featureSettings["Volume Decline"].DrawMode; set => _featureSettings["Volume Decline"].DrawMode = value; }

        /// <summary>
        /// Visible brush, excluded from XML; its persisted form is the string property below.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "Volume Decline", Name = "Buying Volume Decline Zone Color", Order = 12)]
        public Brush BuyingVolumeDeclineZoneColor { get => _featureSettings["Volume Decline"].ColorBuy; set => _featureSettings["Volume Decline"].ColorBuy = value; }
        /// <summary>
        /// Converts ColorBuy to and from text so the buying colour is saved and restored.
        /// </summary>
        [Browsable(false)]
        public string BuyingVolumeDeclineZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings["Volume Decline"].ColorBuy); }
            set { _featureSettings["Volume Decline"].ColorBuy = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Selling brush, excluded from XML and paired with SellingVolumeDeclineZoneColorSerialize.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "Volume Decline", Name = "Selling Volume Decline Zone Color", Order = 13)]
        public Brush SellingVolumeDeclineZoneColor { get => _featureSettings["Volume Decline"].ColorSell; set => _featureSettings["Volume Decline"].ColorSell = value; }
        /// <summary>
        /// String form of ColorSell, hidden from the grid.
        /// </summary>
        [Browsable(false)]
        public string SellingVolumeDeclineZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings["Volume Decline"].ColorSell); }
            set { _featureSettings["Volume Decline"].ColorSell = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Grid input is capped at 100 by Range. The byte alone would allow up to 255.
        /// </summary>
        [Display(GroupName = "Volume Decline", Name = "Volume Decline Color Opacity", Order = 14)]
        [Range(0, 100)]
        public byte VolumeDeclineZoneColorOpacity { get => _featureSettings["Volume Decline"].ZoneOpacity; set => _featureSettings["Volume Decline"].ZoneOpacity = value; }

        /// <summary>
        /// ZoneSize accepts any int without a check.
        /// </summary>
        [Display(GroupName = "Volume Decline", Name = "Volume Decline Zone Size", Order = 15)]
        public int VolumeDeclineZoneSize { get => _featureSettings["Volume Decline"].ZoneSize; set => _featureSettings["Volume Decline"].ZoneSize = value; }

        /// <summary>
        /// Series under "Volume Decline Buy", looked up on each access.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> VolumeDeclineBuy => _allSeries["Volume Decline Buy"];

        /// <summary>
        /// Series under "Volume Decline Sell".
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> VolumeDeclineSell => _allSeries["Volume Decline Sell"];

        #endregion

        #region POC Wave

        /// <summary>
        /// Every member of this group indexes _featureSettings by the literal "POC Wave".
        /// </summary>
        [Display(GroupName = "POC Wave", Name = "Enable POC Wave", Order = 0)]
        public bool EnablePOCWave { get => _featureSettings["POC Wave"].Enable; set => _featureSettings["POC Wave"].Enable = value; }

        /// <summary>
        /// Held on the class rather than in the "POC Wave" entry, like the other swing-filter
        /// flags.
        /// </summary>
        [Display(GroupName = "POC Wave", Name = "Enable Swing Filter", Order = 10)]
        public bool POCWaveUseLookBack { get; set; }

        /// <summary>
        /// Draw mode stored in the shared entry.
        /// </summary>
        [Display(GroupName = "POC Wave", Name = "POC Wave Draw Mode", Order = 11)]
        public LevelDrawMode POCWaveDrawMode { get => _featureSettings["POC Wave"].DrawMode; set => _featureSettings["POC Wave"].DrawMode = value; }

        /// <summary>
        /// Brush excluded from XML; restored only through BuyingPOCWaveZoneColorSerialize.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "POC Wave", Name = "Buying POC Wave Zone Color", Order = 12)]
        public Brush BuyingPOCWaveZoneColor { get => _featureSettings["POC Wave"].ColorBuy; set => _featureSettings["POC Wave"].ColorBuy = value; }
        /// <summary>
        /// Hidden text form of the buying colour, sharing ColorBuy with the visible brush.
        /// </summary>
        [Browsable(false)]
        public string BuyingPOCWaveZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings["POC Wave"].ColorBuy); }
            set { _featureSettings["POC Wave"].ColorBuy = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Selling brush, persisted through the string property below.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "POC Wave", Name = "Selling POC Wave Zone Color", Order = 13)]
        public Brush SellingPOCWaveZoneColor { get => _featureSettings["POC Wave"].ColorSell; set => _featureSettings["POC Wave"].ColorSell = value; }
        /// <summary>
        /// Converts ColorSell to and from a string for saving.
        /// </summary>
        [Browsable(false)]
        public string SellingPOCWaveZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings["POC Wave"].ColorSell); }
            set { _featureSettings["POC Wave"].ColorSell = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Range stops the grid at 100; the setter stores the byte unchanged.
        /// </summary>
        [Display(GroupName = "POC Wave", Name = "POC Wave Color Opacity", Order = 14)]
        [Range(0, 100)]
        public byte POCWaveZoneColorOpacity { get => _featureSettings["POC Wave"].ZoneOpacity; set => _featureSettings["POC Wave"].ZoneOpacity = value; }

        /// <summary>
        /// No bounds check on ZoneSize.
        /// </summary>
        [Display(GroupName = "POC Wave", Name = "POC Wave Zone Size", Order = 15)]
        public int POCWaveZoneSize { get => _featureSettings["POC Wave"].ZoneSize; set => _featureSettings["POC Wave"].ZoneSize = value; }

        /// <summary>
        /// Series under "POC Wave Buy", resolved per access.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> POCWaveBuy => _allSeries["POC Wave Buy"];

        /// <summary>
        /// Series under "POC Wave Sell".
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> POCWaveSell => _allSeries["POC Wave Sell"];

        #endregion

        #region DeltaTail
        /// <summary>
        /// This group's key is written "DeltaTail" with no space, and the GroupName matches it. The
        /// display names use "Delta Tail" instead, so searching by display name will not find the
        /// key.
        /// </summary>
        [Display(GroupName = "DeltaTail", Name = "Enable Delta Tail", Order = 0)]
        public bool EnableDeltaTail { get => _featureSettings["DeltaTail"].Enable; set => _featureSettings["DeltaTail"].Enable = value; }

        /// <summary>
        /// An auto-property outside the "DeltaTail" entry, so it is not part of the shared feature
        /// settings.
        /// </summary>
        [Display(GroupName = "DeltaTail", Name = "Enable Swing Filter", Order = 10)]
        public bool DeltaTailUseLookBack { get; set; }

        /// <summary>
        /// Draw mode stored in the "DeltaTail" entry.
        /// </summary>
        [Display(GroupName = "DeltaTail", Name = "Delta Tail Draw Mode", Order = 11)]
        public LevelDrawMode DeltaTailDrawMode { get => _featureSettings["DeltaTail"].DrawMode; set => _featureSettings["DeltaTail"].DrawMode = value; }

        /// <summary>
        /// Buying brush, excluded from XML and saved through its string twin.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "DeltaTail", Name = "Buying Delta Tail Zone Color", Order = 12)]
        public Brush BuyingDeltaTailZoneColor { get => _featureSettings["DeltaTail"].ColorBuy; set => _featureSettings["DeltaTail"].ColorBuy = value; }
        /// <summary>
        /// String form of ColorBuy for the "DeltaTail" entry.
        /// </summary>
        [Browsable(false)]
        public string BuyingDeltaTailZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings["DeltaTail"].ColorBuy); }
            set { _featureSettings["DeltaTail"].ColorBuy = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Selling brush, excluded from XML and paired with SellingDeltaTailZoneColorSerialize.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "DeltaTail", Name = "Selling Delta Tail Zone Color", Order = 13)]
        public Brush SellingDeltaTailZoneColor { get => _featureSettings["DeltaTail"].ColorSell; set => _featureSettings["DeltaTail"].ColorSell = value; }
        /// <summary>
        /// Text round-trip of ColorSell so the selling colour survives a reload.
        /// </summary>
        [Browsable(false)]
        public string SellingDeltaTailZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings["DeltaTail"].ColorSell); }
            set { _featureSettings["DeltaTail"].ColorSell = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Range caps grid input at 100; the stored value is a byte.
        /// </summary>
        [Display(GroupName = "DeltaTail", Name = "Delta Tail Color Opacity", Order = 14)]
        [Range(0, 100)]
        public byte DeltaTailZoneColorOpacity { get => _featureSettings["DeltaTail"].ZoneOpacity; set => _featureSettings["DeltaTail"].ZoneOpacity = value; }

        /// <summary>
        /// Any int is accepted for ZoneSize.
        /// </summary>
        [Display(GroupName = "DeltaTail", Name = "Delta Tail Zone Size", Order = 15)]
        public int DeltaTailZoneSize { get => _featureSettings["DeltaTail"].ZoneSize; set => _featureSettings["DeltaTail"].ZoneSize = value; }

        /// <summary>
        /// Series key "DeltaTail Buy", written without a space like the settings key.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> DeltaTailBuy => _allSeries["DeltaTail Buy"];

        /// <summary>
        /// Series key "DeltaTail Sell".
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> DeltaTailSell => _allSeries["DeltaTail Sell"];

        #endregion

        #region Delta Breakout

        /// <summary>
        /// The settings key here is FeatureDeltaBreakout rather than a string literal, so this
        /// group's key lives in one place. The series keys further down are still the literals
        /// "DeltaBreakout Buy" and "DeltaBreakout Sell", written without a space, and do not follow
        /// that member if it changes.
        /// </summary>
        [Display(GroupName = "Delta Breakout", Name = "Enable Delta Breakout", Order = 0)]
        public bool EnableDeltaBreakout { get => _featureSettings[FeatureDeltaBreakout].Enable; set => _featureSettings[FeatureDeltaBreakout].Enable = value; }

        /// <summary>
        /// A plain int on the class, not stored in the feature entry, with no range limit. Order 5
        /// places it between the enable switch and the swing filter in the grid.
        /// </summary>
        [Display(GroupName = "Delta Breakout", Name = "Delta Threshold", Order = 5)]
        public int DeltaBreakoutThreshold { get; set; }

        /// <summary>
        /// Held on the class, outside the FeatureDeltaBreakout entry.
        /// </summary>
        [Display(GroupName = "Delta Breakout", Name = "Enable Swing Filter", Order = 10)]
        public bool DeltaBreakoutUseLookBack { get; set; }

        /// <summary>
        /// Draw mode stored in the entry found through FeatureDeltaBreakout.
        /// </summary>
        [Display(GroupName = "Delta Breakout", Name = "Delta Breakout Draw Mode", Order = 11)]
        public LevelDrawMode DeltaBreakoutDrawMode { get => _featureSettings[FeatureDeltaBreakout].DrawMode; set => _featureSettings[FeatureDeltaBreakout].DrawMode = value; }

        /// <summary>
        /// Buying brush, excluded from XML and saved through BuyingDeltaBreakoutZoneColorSerialize.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "Delta Breakout", Name = "Buying Delta Breakout Zone Color", Order = 12)]
        public Brush BuyingDeltaBreakoutZoneColor { get => _featureSettings[FeatureDeltaBreakout].ColorBuy; set => _featureSettings[FeatureDeltaBreakout].ColorBuy = value; }
        /// <summary>
        /// Hidden string form of ColorBuy, converted by the Serialize helper in both directions.
        /// </summary>
        [Browsable(false)]
        public string BuyingDeltaBreakoutZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings[FeatureDeltaBreakout].ColorBuy); }
            set { _featureSettings[FeatureDeltaBreakout].ColorBuy = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Selling brush, persisted only through the string property below.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "Delta Breakout", Name = "Selling Delta Breakout Zone Color", Order = 13)]
        public Brush SellingDeltaBreakoutZoneColor { get => _featureSettings[FeatureDeltaBreakout].ColorSell; set => _featureSettings[FeatureDeltaBreakout].ColorSell = value; }
        /// <summary>
        /// Text round-trip of ColorSell for this feature.
        /// </summary>
        [Browsable(false)]
        public string SellingDeltaBreakoutZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings[FeatureDeltaBreakout].ColorSell); }
            set { _featureSettings[FeatureDeltaBreakout].ColorSell = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Range limits the grid to 0–100, although the byte allows up to 255.
        /// </summary>
        [Display(GroupName = "Delta Breakout", Name = "Delta Breakout Color Opacity", Order = 14)]
        [Range(0, 100)]
        public byte DeltaBreakoutZoneColorOpacity { get => _featureSettings[FeatureDeltaBreakout].ZoneOpacity; set => _featureSettings[FeatureDeltaBreakout].ZoneOpacity = value; }

        /// <summary>
        /// No check on ZoneSize.
        /// </summary>
        [Display(GroupName = "Delta Breakout", Name = "Delta Breakout Zone Size", Order = 15)]
        public int DeltaBreakoutZoneSize { get => _featureSettings[FeatureDeltaBreakout].ZoneSize; set => _featureSettings[FeatureDeltaBreakout].ZoneSize = value; }

        /// <summary>
        /// Series key "DeltaBreakout Buy". It is not built from FeatureDeltaBreakout, so renaming
        /// that member does not change this key.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> DeltaBreakoutBuy => _allSeries["DeltaBreakout Buy"];

        /// <summary>
        /// Series key "DeltaBreakout Sell", resolved on every access.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> DeltaBreakoutSell => _allSeries["DeltaBreakout Sell"];

        #endregion

        #region Retail Suck

        /// <summary>
        /// Looked up through FeatureRetailSuck rather than a literal, in the same way as the Delta
        /// Breakout group.
        /// </summary>
        [Display(GroupName = "Retail Suck", Name = "Enable Retail Suck", Order = 0)]
        public bool EnableRetailSuck { get => _featureSettings[FeatureRetailSuck].Enable; set => _featureSettings[FeatureRetailSuck].Enable = value; }

        /// <summary>
        /// An auto-property on the class, outside the FeatureRetailSuck entry.
        /// </summary>
        [Display(GroupName = "Retail Suck", Name = "Enable Swing Filter", Order = 10)]
        public bool RetailSuckUseLookBack { get; set; }

        /// <summary>
        /// Draw mode stored in the FeatureRetailSuck entry.
        /// </summary>
        [Display(GroupName = "Retail Suck", Name = "Retail Suck Draw Mode", Order = 11)]
        public LevelDrawMode RetailSuckDrawMode { get => _featureSettings[FeatureRetailSuck].DrawMode; set => _featureSettings[FeatureRetailSuck].DrawMode = value; }

        /// <summary>
        /// Buying brush, excluded from XML. Its saved form is BuyingRetailSuckZoneColorSerialize.
        /// </summary>
        [XmlIgnore]
        [Display(GroupName = "Retail Suck", Name = "Buying Retail Suck Zone Color", Order = 12)]
        public Brush BuyingRetailSuckZoneColor { get => _featureSettings[FeatureRetailSuck].ColorBuy; set => _featureSettings[FeatureRetailSuck].ColorBuy = value; }
        /// <summary>
        /// Hidden string twin that writes the parsed brush back into the same ColorBuy the visible
        /// property reads.
        /// </summary>
        [Browsable(false)]
        public string BuyingRetailSuckZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings[FeatureRetailSuck].ColorBuy); }
            set { _featureSettings[FeatureRetailSuck].ColorBuy = Serialize.StringToBrush(value); }
        }

        #endregion
    }
}
