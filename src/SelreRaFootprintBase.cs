#region Using declarations
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Xml.Serialization;

using NinjaTrader.Cbi;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Tools;
using NinjaTrader.NinjaScript.DrawingTools;
using SharpDX;
using SharpDX.DirectWrite;
using SharpDX.Direct2D1;
using SharpDX.Direct2D1.Effects;
using System.Windows.Threading;
using NinjaTrader.Data;
using NinjaTrader.NinjaScript.AddOns;
using SharpDX.Mathematics.Interop;
using Brush = System.Windows.Media.Brush;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;
#endregion

namespace NinjaTrader.NinjaScript.Indicators
{
    public abstract class SelreRaFootprintBase : Indicator, IFootprintChartSettings
    {
        /// <summary>
        /// Both alpha calculator fields start as the same instance, so summary rows and the cells
        /// given to `BarRenderer` scale their opacity the same way unless a subclass assigns a
        /// different calculator to one of them before `OnCellTextChange` builds the renderers.
        /// </summary>
        internal SelreRaFootprintBase()
        {
            _summaryAlphaCalculator = new LinearAlphaCalculator(150.0 / 255, 1);
            _cellsAlphaCalculator = _summaryAlphaCalculator;
        }

        #region Properties

        #region Unfinished business
        /// <summary>
        /// Unfinished-business levels still untouched by later bars, keyed by the index of the bar
        /// that formed them. `DetectUnfinishedBusinessOnBarClose` moves an entry to
        /// `_unfinishedBusinessFinalized` under the same key once a later bar trades beyond its
        /// price. Both dictionaries are created in the SetDefaults branch.
        /// </summary>
        protected SortedDictionary<int, UnfinishedBusinessLine> _unfinishedBusinessOpen;
        protected SortedDictionary<int, UnfinishedBusinessLine> _unfinishedBusinessFinalized;
        #endregion

        #region imbalances
        /// <summary>
        /// Holds stacked-imbalance zones found at each bar close, passed in through
        /// `SetLastBarZones`. `DrawZoneManager` reads its `Open`, `Finalized` and `Current`
        /// collections back out.
        /// </summary>
        protected ZoneManager _imbalanceClusters;
        #endregion
        
        #region Volume profile
        /// <summary>
        /// Widest extent of the volume profile so far, measured in pixels from the canvas left
        /// edge. `DrawVolumeProfile` only ever raises it through `Math.Max`. `DrawSummaryHeader`
        /// uses it as the minimum width of the label column, so the labels sit under a column at
        /// least as wide as the profile.
        /// </summary>
        private int _volumeProfileWidth = 0;
        #endregion

        /// <summary>
        /// The window, the search cursor and the menu are set by `AddControls` and cleared by
        /// `OnTermination`. `ChartWindow` must be the actual chart window found up the visual tree,
        /// or no menu is added.
        /// </summary>
        private NinjaTrader.Gui.Chart.Chart ChartWindow;
        private DependencyObject SearchObject = null;
        private Menu FootprintMenu;
        protected ITextLayoutFactory _textLayoutFactory;
        /// <summary>
        /// Price step of one ladder row. It stays 0 until the DataLoaded branch calls
        /// `SetLadderTickSize`. After that it is copied to the processor and to both renderers, and
        /// it drives cell geometry, the min/max padding and the volume-profile step.
        /// </summary>
        protected double LadderTickSize { get; set; }
        /// <summary>
        /// Reference to the chart window's main menu collection, kept so `OnTermination` can remove
        /// the same menu it added.
        /// </summary>
        protected ObservableCollection<object> _mainMenu;
        private List<Control> _menuItems;

        #region Categories

        protected const string GroupDisplaySummaryContent = "Summary content";
        protected const string GroupLadderContent = "Ladder content";
        protected const string VolumeProfileCategory = "Volume profile";
        protected const string VolumeImbalanceCategory = "Volume imbalance";
        #endregion

        /// <summary>
        /// Rebuilt as a pair by `OnCellTextChange`. `_barRenderer` is the entry picked by
        /// `LadderType`, and `DrawPoc` takes its cell geometry from it.
        /// </summary>
        protected Dictionary<LadderTypeEnum, IBarRenderer> _barRenderers;
        protected IBarRenderer _barRenderer;
        protected IAlphaCalculator _summaryAlphaCalculator;
        protected IAlphaCalculator _cellsAlphaCalculator;

        private ConcurrentQueue<MarketDataEventArgs> _marketDataQueue = new ConcurrentQueue<MarketDataEventArgs>();
        /// <summary>
        /// Every state change, bar update and last-trade tick is forwarded here. The SetDefaults
        /// branch dereferences it first, so it has to be assigned before the first state change.
        /// Otherwise the exception is logged and the rest of the defaults are skipped.
        /// </summary>
        protected OrderflowProcessorAgg _processor;
        
        /// <summary>
        /// The chart style's own brushes, saved at DataLoaded before they are made transparent, so
        /// the Terminated branch can put them back.
        /// </summary>
        protected Brush _chartStyleDownBrush;
        protected Brush _chartStyleUpBrush;
        protected Brush _chartStyleStrokeBrush;
        protected Brush _chartStyleStroke2Brush;
        #region Unfinished business

        protected const string GroupUnfinishedBusiness = "Unfinished Business";

        #region Unfinished business
        /// <summary>
        /// Gates only the drawing in `DrawUnfinishedBusiness`. `DetectUnfinishedBusinessOnBarClose`
        /// fills the dictionaries whatever this is set to.
        /// </summary>
        [Display(GroupName = GroupUnfinishedBusiness, Name = "Detect Unfinished Business", Order = 10)]
        public bool DetectUnfinishedBusiness { get; set; }

        /// <summary>
        /// Passed as `useLookBack` to `DetectSwing`. When it is false, every bar past the first two
        /// is treated as a swing.
        /// </summary>
        [Display(GroupName = GroupUnfinishedBusiness, Name = "Enable Swing Filter", Order = 20)]
        public bool UnfinishedBusinessUseLookBack { get; set; }

        [Display(GroupName = GroupUnfinishedBusiness, Name = "High line color", Order = 30)]
        public Stroke UnfinishedBusinessLineHigh { get; set; }

        [Display(GroupName = GroupUnfinishedBusiness, Name = "Low line color", Order = 40)]
        public Stroke UnfinishedBusinessLineLow { get; set; }

        /// <summary>
        /// When true, `DrawUnfinishedBusiness` skips its scan for later bars beyond the level and
        /// draws the line anyway.
        /// </summary>
        [Display(GroupName = GroupUnfinishedBusiness, Name = "Draw broken levels", Order = 50)]
        public virtual bool DrawBrokenUnfinishedBusiness { get; set; }
        #endregion 
        #endregion
                
        #region Summary panel

        /// <summary>
        /// Each flag enables one row in both `DrawSummaryHeader` and `DrawSummaryData`. Both stack
        /// their rows bottom-up in the same order, so a disabled row drops out of the label column
        /// and the value columns together. The Display menu toggles these flags too.
        /// </summary>
        [Display(GroupName = GroupDisplaySummaryContent, Name = "Cum. Delta", Order = 0)]
        public bool DisplaySummaryPanelCumDelta { get; set; }
        [Display(GroupName = GroupDisplaySummaryContent, Name = "Min. Delta", Order = 0)]
        public bool DisplaySummaryPanelMinDelta { get; set; }
        [Display(GroupName = GroupDisplaySummaryContent, Name = "Max. Delta", Order = 0)]
        public bool DisplaySummaryPanelMaxDelta { get; set; }
        [Display(GroupName = GroupDisplaySummaryContent, Name = "Delta", Order = 0)]
        public bool DisplaySummaryPanelDelta { get; set; }
        [Display(GroupName = GroupDisplaySummaryContent, Name = "Bid", Order = 0)]
        public bool DisplaySummaryPanelBid { get; set; }
        [Display(GroupName = GroupDisplaySummaryContent, Name = "Ask", Order = 0)]
        public bool DisplaySummaryPanelAsk { get; set; }
        [Display(GroupName = GroupDisplaySummaryContent, Name = "Total volume", Order = 0)]
        public bool DisplaySummaryPanelTotalVolume { get; set; }
        [Display(GroupName = GroupDisplaySummaryContent, Name = "Volume", Order = 0)]
        public bool DisplaySummaryPanelBarVolume { get; set; }
        [Display(GroupName = GroupDisplaySummaryContent, Name = "Delta / Volume", Order = 0)]
        public bool DisplaySummaryPanelCumDeltaByVolume { get; set; }

        /// <summary>
        /// Pixel gap between the bottom of the chart panel and the lowest summary row. Rows stack
        /// upward from there.
        /// </summary>
        [Display(GroupName = GroupDisplaySummaryContent, Name = "Bottom offset in pixels", Order = 1)]
        public int SummaryPanelBottomOffsetInPixels { get; set; }

        [Display(GroupName = GroupDisplaySummaryContent, Name = "Color", Order = 1)]
        [XmlIgnore]
        public Brush SummaryPanelColor { get; set; }

        /// <summary>
        /// Each `Brush` setting is marked `XmlIgnore` and has a hidden string twin like this one,
        /// which converts through `Serialize.BrushToString` and `StringToBrush`. The string is what
        /// gets written to and read from the saved workspace XML.
        /// </summary>
        [Browsable(false)]
        public string SummaryPanelColorSerialize
        {
            get { return Serialize.BrushToString(SummaryPanelColor); }
            set { SummaryPanelColor = Serialize.StringToBrush(value); }
        }

        [Display(GroupName = GroupDisplaySummaryContent, Name = "Font", Order = 1)]
        public SimpleFont SummaryFont { get; set; }
        #endregion

        #region Ladder

        [XmlIgnore]
        [Display(GroupName = GroupLadderContent, Name = "Text Color", Order = 1)]
        public Brush TextColor { get; set; }

        [Browsable(false)]
        public string TextColorSerialize
        {
            get { return Serialize.BrushToString(TextColor); }
            set { TextColor = Serialize.StringToBrush(value); }
        }
        
        [Display(GroupName = GroupLadderContent, Name = "Candle Wick Stroke", Order = 1)]
        public virtual Stroke WickStroke { get; set; }

        [Display(GroupName = GroupLadderContent, Name = "Candle Outline Stroke", Order = 1)]
        public virtual Stroke CandleOutlineStroke { get; set; }

        /// <summary>
        /// Hidden from the property grid but still serialized through `VolumeColorSerialize`. The
        /// SetDefaults branch gives it a default.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        [Display(GroupName = GroupLadderContent, Name = "Volume Background Color", Order = 1)]
        public virtual Brush VolumeColor { get; set; }

        [Browsable(false)]
        public string VolumeColorSerialize
        {
            get { return Serialize.BrushToString(VolumeColor); }
            set { VolumeColor = Serialize.StringToBrush(value); }
        }
        #endregion

        #region Summary 
        [XmlIgnore]
        [Display(GroupName = GroupDisplaySummaryContent, Name = "Text Color", Order = 1)]
        public Brush SummaryTextColor { get; set; }

        [Browsable(false)]
        public string SummaryTextColorSerialize
        {
            get { return Serialize.BrushToString(SummaryTextColor); }
            set { SummaryTextColor = Serialize.StringToBrush(value); }
        }

        [XmlIgnore]
        [Display(GroupName = GroupDisplaySummaryContent, Name = "Volume Cells Color", Order = 2)]
        public Brush SummaryVolumeColor { get; set; }

        [Browsable(false)]
        public string SummaryVolumeColorSerialize
        {
            get { return Serialize.BrushToString(SummaryVolumeColor); }
            set { SummaryVolumeColor = Serialize.StringToBrush(value); }
        }

        [Display(GroupName = GroupDisplaySummaryContent, Name = "Ask Cells Color", Order = 3)]
        [XmlIgnore]
        public Brush SummaryAskColor { get; set; }

        [Browsable(false)]
        public string SummaryAskColorSerialize
        {
            get { return Serialize.BrushToString(SummaryAskColor); }
            set { SummaryAskColor = Serialize.StringToBrush(value); }
        }

        [Display(GroupName = GroupDisplaySummaryContent, Name = "Bid Cells Color", Order = 4)]
        [XmlIgnore]
        public Brush SummaryBidColor { get; set; }

        [Browsable(false)]
        public string SummaryBidColorSerialize
        {
            get { return Serialize.BrushToString(SummaryBidColor); }
            set { SummaryBidColor = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// `DrawSummaryData` compares Delta as a percentage of DeltaMax when both are positive, or
        /// of DeltaMin when both are negative. For example, Delta 96 with DeltaMax 100 gives 96,
        /// which meets the default 95, so the delta row takes `ExtremeMaxDeltaColor`.
        /// </summary>
        [Display(GroupName = GroupDisplaySummaryContent, Name = "Extreme Delta Threshold in %", Order = 5)]
        public int ExtremeDeltaThresholdInPercent { get; set; }

        [Display(GroupName = GroupDisplaySummaryContent, Name = "Extreme Max. Delta Color", Order = 6)]
        [XmlIgnore]
        public Brush ExtremeMaxDeltaColor { get; set; }

        [Browsable(false)]
        public string ExtremeMaxDeltaColorSerialize
        {
            get { return Serialize.BrushToString(ExtremeMaxDeltaColor); }
            set { ExtremeMaxDeltaColor = Serialize.StringToBrush(value); }
        }

        [Display(GroupName = GroupDisplaySummaryContent, Name = "Extreme Min. Delta Color", Order = 7)]
        [XmlIgnore]
        public Brush ExtremeMinDeltaColor { get; set; }

        [Browsable(false)]
        public string ExtremeMinDeltaColorSerialize
        {
            get { return Serialize.BrushToString(ExtremeMinDeltaColor); }
            set { ExtremeMinDeltaColor = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// A Min. Delta or Max. Delta row whose absolute value is at or below this takes
        /// `SmallMinMaxDeltaColor`. With the default 3, a DeltaMin of -3 qualifies and -4 does not.
        /// </summary>
        [Display(GroupName = GroupDisplaySummaryContent, Name = "Small Min./Max. Delta Threshold", Order = 8)]
        public int SmallMinMaxDeltaThreshold { get; set; }

        [Display(GroupName = GroupDisplaySummaryContent, Name = "Small Min./Max. Delta Color", Order = 9)]
        [XmlIgnore]
        public Brush SmallMinMaxDeltaColor { get; set; }

        [Browsable(false)]
        public string SmallMinMaxDeltaColorSerialize
        {
            get { return Serialize.BrushToString(SmallMinMaxDeltaColor); }
            set { SmallMinMaxDeltaColor = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Tested as 100 * |Delta| / Volume. Delta -30 on Volume 100 gives 30, which meets the
        /// default 25, so the Delta / Volume row turns `ExtremeSellingDeltaByVolumeColor`.
        /// </summary>
        [Display(GroupName = GroupDisplaySummaryContent, Name = "Extreme Delta/Volume Threshold in %", Order = 5)]
        public int ExtremeDeltaByVolumeThresholdInPercent { get; set; }

        [XmlIgnore]
        [Display(GroupName = GroupDisplaySummaryContent, Name = "Extreme Buying Delta/Volume Color", Order = 6)]
        public Brush ExtremeBuyingDeltaByVolumeColor { get; set; }

        [Browsable(false)]
        public string ExtremeBuyingDeltaByVolumeColorSerialize
        {
            get { return Serialize.BrushToString(ExtremeBuyingDeltaByVolumeColor); }
            set { ExtremeBuyingDeltaByVolumeColor = Serialize.StringToBrush(value); }
        }

        [XmlIgnore]
        [Display(GroupName = GroupDisplaySummaryContent, Name = "Extreme Selling Delta/Volume Color", Order = 7)]
        public Brush ExtremeSellingDeltaByVolumeColor { get; set; }

        [Browsable(false)]
        public string ExtremeSellingDeltaByVolumeColorSerialize
        {
            get { return Serialize.BrushToString(ExtremeSellingDeltaByVolumeColor); }
            set { ExtremeSellingDeltaByVolumeColor = Serialize.StringToBrush(value); }
        }
        #endregion
        
        #region Basic rendering 

        /// <summary>
        /// Copied to the processor in the Configure branch. A value changed after that reaches the
        /// processor only when Configure runs again.
        /// </summary>
        [Display(GroupName = "Ladder content", Name = "Contract size")]
        public int ContractSize { get; set; }

        [Display(GroupName = "Ladder content", Name = "Font")]
        public SimpleFont LadderFont { get; set; }

        [XmlIgnore]
        [Display(GroupName = "Ladder content", Name = "Down candle color")]
        public Brush DownCandleColor { get; set; }

        [Browsable(false)]
        public string DownCandleColorSerialize
        {
            get { return Serialize.BrushToString(DownCandleColor); }
            set { DownCandleColor = Serialize.StringToBrush(value); }
        }

        [XmlIgnore]
        [Display(GroupName = "Ladder content", Name = "Up candle color")]
        public Brush UpCandleColor { get; set; }

        [Browsable(false)]
        public string UpCandleColorSerialize
        {
            get { return Serialize.BrushToString(UpCandleColor); }
            set { UpCandleColor = Serialize.StringToBrush(value); }
        }

        [Display(GroupName = "Ladder content", Name = "Doji candle color")]
        [XmlIgnore]
        public Brush DojiCandleColor { get; set; }

        [Browsable(false)]
        public string DojiCandleColorSerialize
        {
            get { return Serialize.BrushToString(DojiCandleColor); }
            set { DojiCandleColor = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Selects which of the two renderers built in `OnCellTextChange` becomes `_barRenderer`.
        /// The choice is made when the renderers are rebuilt at DataLoaded.
        /// </summary>
        [Display(GroupName = "Ladder content", Name = "Ladder Type")]
        public LadderTypeEnum LadderType { get; set; }
     
        /// <summary>
        /// Passed unchanged to the constructors of both the candle renderer and the bar renderer.
        /// </summary>
        [Display(GroupName = "Ladder content", Name = "Cell text")]
        public RendererType CellText { get; set; }

        [Browsable(false)]
        [Display(GroupName = "Ladder content", Name = "Cell background")]
        public CellBackgroundRendererType CellBackground { get; set; }

        [Display(GroupName = "Ladder content", Name = "Candle width")]
        public float FixedBarWidth { get; set; }

        [Display(GroupName = "Ladder content", Name = "POC Color Outline")]
        [XmlIgnore]
        public Brush PocColorOutline { get; set; }

        [Browsable(false)]
        public string Poc1ColorOutlineSerialize
        {
            get { return Serialize.BrushToString(PocColorOutline); }
            set { PocColorOutline = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Passed to `IMTools.FormatNumber` for every numeric summary row.
        /// </summary>
        [Display(GroupName = "Ladder content", Name = "Shorten big numbers")]
        public bool UseKiloFormat { get; set; }

        /// <summary>
        /// Has an effect only through `DisplayCryptoVolume`, which also requires a crypto
        /// instrument.
        /// </summary>
        [Browsable(false)]
        public bool UseCryptoCurrencyVolume { get; set; }

        [Display(GroupName = "Ladder content", Name = "POC Outline Width")]
        [Range(1, 10)]
        public float PocOutlineWidth { get; set; }

        [Display(GroupName = "Ladder content", Name = "POC Background Color")]
        [XmlIgnore]
        public Brush PocColor { get; set; }

        [Browsable(false)]
        public string Poc1ColorSerialize
        {
            get { return Serialize.BrushToString(PocColor); }
            set { PocColor = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Used as the alpha byte for the POC fill. 0 is fully transparent and 255 is opaque.
        /// </summary>
        [Display(GroupName = "Ladder content", Name = "POC Background Opacity")]
        [Range(0, 255)]
        public byte PocColorOpacity { get; set; }

        [Display(Name = "Grid Color", GroupName = "Ladder content")]
        [XmlIgnore]
        public Brush GridColor { get; set; }

        [Browsable(false)]
        public string GridColorSerialize
        {
            get { return Serialize.BrushToString(GridColor); }
            set { GridColor = Serialize.StringToBrush(value); }
        }
        #endregion

        #region Volume profile

        [Display(Name = "Display Volume Profile", GroupName = "Volume profile")]
        public bool DisplayVolumeProfile { get; set; }

        /// <summary>
        /// Moves the volume profile and the summary label column to the right canvas edge. In
        /// `DrawVolumeProfile` it also rewrites the chart's `BarMarginRight` so the bars stay clear
        /// of the profile.
        /// </summary>
        [Display(Name = "Display On Right", GroupName = "Volume profile")]
        public bool VolumeProfileOnRight { get; set; }

        [Display(Name = "Display Prices", GroupName = "Volume profile")]
        public bool VolumeProfileDisplayPrices { get; set; }

        [Display(Name = "Volume color", GroupName = "Volume profile")]
        [XmlIgnore]
        public Brush VolumeProfileTotalColor { get; set; }

        [Browsable(false)]
        public string VolumeProfileTotalColorSerialize
        {
            get { return Serialize.BrushToString(VolumeProfileTotalColor); }
            set { VolumeProfileTotalColor = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Full pixel width of the bid/ask histogram column. A price row holding the session's
        /// maximum volume fills all of it, and other rows scale down in proportion.
        /// </summary>
        [Display(Name = "Width in pixels", GroupName = "Volume profile")]
        public int BidAskHistogramSize { get; set; }

        [XmlIgnore]
        [Display(Name = "Volume at ask color", GroupName = "Volume profile")]
        public Brush VolumeProfileAskBrush { get; set; }

        [Browsable(false)]
        public string VolumeProfileAskBrushSerialize
        {
            get { return Serialize.BrushToString(VolumeProfileAskBrush); }
            set { VolumeProfileAskBrush = Serialize.StringToBrush(value); }
        }

        [Display(Name = "Volume at bid color", GroupName = "Volume profile")]
        [XmlIgnore]
        public Brush VolumeProfileBidBrush { get; set; }

        [Browsable(false)]
        public string VolumeProfileBidBrushSerialize
        {
            get { return Serialize.BrushToString(VolumeProfileBidBrush); }
            set { VolumeProfileBidBrush = Serialize.StringToBrush(value); }
        }
        #endregion

        #region Volume Imbalance

        /// <summary>
        /// Checked by the render-time `DetectImbalanceClusters` overload. The parameterless
        /// bar-close detector runs whatever this is set to.
        /// </summary>
        [Display(GroupName = "Volume imbalance", Name = "Display Stacked Imbalance", Order = 27)]
        public bool DisplayImbalanceClusters { get; set; }

        /// <summary>
        /// In Fixed mode, `CreateCluster` gives each zone an end `ImbalanceClusterBoxSize` bars
        /// after its own bar. In UntilTested mode, the bar-close detector asks the zone manager to
        /// finalize clusters before adding new ones.
        /// </summary>
        [Display(GroupName = "Volume imbalance", Name = "Stacked Imbalance Box Draw Mode", Order = 28)]
        public LevelDrawMode ImbalanceLevelDrawMode { get; set; }

        [XmlIgnore]
        [Display(GroupName = "Volume imbalance", Name = "Stacked Imbalance At Ask Line Color", Order = 29)]
        public Brush ImbalanceClusterAskColor { get; set; }

        [Browsable(false)]
        public string ImbalanceClusterAskColorSerialize
        {
            get { return Serialize.BrushToString(ImbalanceClusterAskColor); }
            set { ImbalanceClusterAskColor = Serialize.StringToBrush(value); }
        }

        [XmlIgnore]
        [Display(GroupName = "Volume imbalance", Name = "Stacked Imbalance At Bid Line Color", Order = 30)]
        public Brush ImbalanceClusterBidColor { get; set; }

        [Browsable(false)]
        public string ImbalanceClusterBidColorSerialize
        {
            get { return Serialize.BrushToString(ImbalanceClusterBidColor); }
            set { ImbalanceClusterBidColor = Serialize.StringToBrush(value); }
        }
        
        [Display(GroupName = "Volume imbalance", Name = "Stacked Imbalance Box Size", Order = 32)]
        public int ImbalanceClusterBoxSize { get; set; }

        [global::System.ComponentModel.DataAnnotations.Range(0, 255)]
        [Display(GroupName = "Volume imbalance", Name = "Stacked Imbalance Opacity", Order = 33)]
        public byte ImbalanceClusterOpacity { get; set; }

        /// <summary>
        /// Minimum number of consecutive imbalanced price rows that count as a cluster. Both
        /// detectors do nothing when it is below 1.
        /// </summary>
        [Display(GroupName = "Volume imbalance", Name = "Stacked Imbalance Size", Description = "1 or less switches the detection off", Order = 34)]
        public int ImbalanceClusterSize { get; set; }

        /// <summary>
        /// Minimum volume passed to `CheckAskImbalance` and `CheckBidImbalance` for each price row.
        /// </summary>
        [Display(GroupName = "Volume imbalance", Name = "Minimal Imbalance Volume", Order = 35)]
        public int MinimalImbalanceVolume { get; set; }

        /// <summary>
        /// Copied to the processor as `ImbalanceThresholdInPercent` in the Configure branch, so an
        /// edit takes effect only after Configure runs again.
        /// </summary>
        [Display(GroupName = "Volume imbalance", Name = "Imbalance Trigger In Percent", Order = 36)]
        public virtual int ImbalanceInPercent { get; set; }

        [Display(GroupName = "Volume imbalance", Name = "Volume Imbalance Font", Order = 37)]
        public SimpleFont VolumeImbalanceFont { get; set; }

        /// <summary>
        /// `DetectSwing` compares the tested bar with the highest high or lowest low over this many
        /// bars plus one.
        /// </summary>
        [Display(Name = "Swing Period", GroupName = "Global Settings", Order = 104)]
        [Browsable(false)]
        public virtual int GlobalLookBackPeriod { get; set; }
        #endregion Volume Imbalance

        #region Imbalance High/Med/Low

        [XmlIgnore]
        [Display(GroupName = "Volume imbalance", Name = "Imbalance At Ask Text Color", Order = 38)]
        public Brush ImbalanceTextColorAsk { get; set; }

        [Browsable(false)]
        public string ImbalanceTextColorAskSerialize
        {
            get { return Serialize.BrushToString(ImbalanceTextColorAsk); }
            set { ImbalanceTextColorAsk = Serialize.StringToBrush(value); }
        }

        [XmlIgnore]
        [Display(GroupName = "Volume imbalance", Name = "Imbalance At Bid Text Color", Order = 39)]
        public Brush ImbalanceTextColorBid { get; set; }

        [Browsable(false)]
        public string ImbalanceTextColorBidSerialize
        {
            get { return Serialize.BrushToString(ImbalanceTextColorBid); }
            set { ImbalanceTextColorBid = Serialize.StringToBrush(value); }
        }

        [Display(GroupName = "Volume imbalance", Name = "Multiple Imbalances In Bar Threshold", Order = 50)]
        public int ExtremeImbalanceThreshold { get; set; }

        [XmlIgnore]
        [Display(GroupName = "Volume imbalance", Name = "Multiple Imbalances At Ask In Bar Outline", Order = 51)]
        public virtual Brush ExtremeImbalanceAtAskOutline { get; set; }

        [Browsable(false)]
        public virtual string ExtremeImbalanceAtAskOutlineSerialize
        {
            get { return Serialize.BrushToString(ExtremeImbalanceAtAskOutline); }
            set { ExtremeImbalanceAtAskOutline = Serialize.StringToBrush(value); }
        }

        [XmlIgnore]
        [Display(GroupName = "Volume imbalance", Name = "Multiple Imbalances At Bid In Bar Outline", Order = 52)]
        public virtual Brush ExtremeImbalanceAtBidOutline { get; set; }

        [Browsable(false)]
        public virtual string ExtremeImbalanceAtBidOutlineSerialize
        {
            get { return Serialize.BrushToString(ExtremeImbalanceAtBidOutline); }
            set { ExtremeImbalanceAtBidOutline = Serialize.StringToBrush(value); }
        }
        #endregion

        #region Advanced Settings

        public const string AdvancedSettingsCategory = "Advanced Settings";

        /// <summary>
        /// When true, the chart style brushes are still saved at DataLoaded but stay visible, so
        /// the normal candles draw under the footprint.
        /// </summary>
        [Display(GroupName = AdvancedSettingsCategory, Name = "Do not override chart colors", Order = 1)]
        public bool DoNotOverrideBarsColors { get; set; } = false;
        #endregion
        #endregion

        /// <summary>
        /// Price span covered by the stacked summary rows. `DrawSummaryHeader` computes it, and
        /// `OnCalculateMinMax` subtracts it from every low so the scale leaves room below the bars
        /// for the panel. It stays 0 until the header has been drawn once.
        /// </summary>
        private double _priceDiffForSummary;
        /// <summary>
        /// Set as soon as `AddControls` is queued, so a repeated DataLoaded does not add a second
        /// menu.
        /// </summary>
        private bool _controlsAdded = false;
        /// <summary>
        /// Each entry maps a cell start, cell size and text size to the start of the text. For
        /// example, Center with start 10, size 40 and text 20 gives 10 + 20 - 10 = 20. The same
        /// entries serve the vertical axis, where Left means top and Right means bottom.
        /// </summary>
        private Dictionary<TextAlignment, Func<double, double, double, float>> _alignmentCalculators = new Dictionary<TextAlignment, Func<double, double, double, float>>
         {
             { TextAlignment.Left, (cellStart, cellSize, textSize) => (float)cellStart },
             { TextAlignment.Right, (cellStart, cellSize, textSize) => (float)(cellStart + cellSize - textSize) },
             { TextAlignment.Center, (cellStart, cellSize, textSize) => (float)(cellStart + cellSize / 2 - textSize / 2) }
         };

        protected abstract void DrawBar(ChartControl chartControl, ChartScale chartScale, int barIndex, BarData barData, SessionData sessionData);
        /// <summary>
        /// Called from `OnRender` with the session data for the time of the last visible bar and
        /// the colour the background was just cleared to. The subclass draws the whole footprint
        /// here.
        /// </summary>
        protected abstract void RenderChart(ChartControl chartControl, ChartScale chartScale, SessionData currentSession, Color4 bgColor);

        /// <summary>
        /// Dispatches on the current state. The processor gets `OnStateChange` in SetDefaults, in
        /// DataLoaded after the tick size is known, and in every state not handled by name, but not
        /// in Configure or Terminated. Any exception is logged as an error and not rethrown.
        /// </summary>
        protected override void OnStateChange()
        {
            try
            {
                if (State == State.SetDefaults)
                {
                    _processor.OnStateChange();

                    Description = @"IM Footprint base";
                    Name = " IM DO NOT USE";
                    Calculate = Calculate.OnBarClose;
                    IsOverlay = true;
                    DisplayInDataBox = true;
                    DrawOnPricePanel = true;
                    DrawVerticalGridLines = true;
                    DrawHorizontalGridLines = true;
                    PaintPriceMarkers = true;
                    ScaleJustification = ScaleJustification.Right;

                    // The zone and level stores are created with the defaults, so they exist
                    // before any market data arrives.
                    _unfinishedBusinessOpen = new SortedDictionary<int, UnfinishedBusinessLine>();
                    _unfinishedBusinessFinalized = new SortedDictionary<int, UnfinishedBusinessLine>();
                    _imbalanceClusters = new ZoneManager();

                    // Keeps the indicator processing while its chart is not visible, so ticks keep
                    // reaching the processor.
                    IsSuspendedWhileInactive = false;
                    BarsRequiredToPlot = 0;
                    SummaryPanelBottomOffsetInPixels = 20;
                    SummaryPanelColor = Brushes.Silver;
                    SummaryFont = new SimpleFont("Arial", 11);
                    LadderFont = new SimpleFont("Arial", 11);
                    VolumeImbalanceFont = new SimpleFont("Arial", 11) { Bold = true };
                    TextColor = Brushes.Black;
                    WickStroke = new Stroke(Brushes.Black);
                    CandleOutlineStroke = new Stroke(Brushes.Black);
                    SummaryTextColor = Brushes.Black;
                    GridColor = Brushes.LightGray;
                    DisplaySummaryPanelCumDelta = true;
                    DisplaySummaryPanelMinDelta = true;
                    DisplaySummaryPanelMaxDelta = true;
                    DisplaySummaryPanelDelta = true;
                    DisplaySummaryPanelBid = true;
                    DisplaySummaryPanelAsk = true;
                    DisplaySummaryPanelTotalVolume = true;
                    DisplaySummaryPanelBarVolume = true;
                    DisplaySummaryPanelCumDeltaByVolume = true;
                    SummaryVolumeColor = Brushes.RoyalBlue;
                    SummaryAskColor = Brushes.Green;
                    SummaryBidColor = Brushes.Red;
                    DisplayVolumeProfile = true;
                    VolumeProfileTotalColor = Brushes.RoyalBlue;
                    VolumeProfileBidBrush = Brushes.Red;
                    VolumeProfileAskBrush = Brushes.Green;
                    BidAskHistogramSize = 100;
                    ImbalanceTextColorBid = Brushes.MediumBlue;
                    ImbalanceTextColorAsk = Brushes.MediumBlue;
                    ImbalanceClusterSize = 3;
                    DisplayImbalanceClusters = true;
                    ImbalanceInPercent = 400;
                    ImbalanceClusterAskColor = Brushes.LightGreen;
                    ImbalanceClusterBidColor = Brushes.LightCoral;
                    ImbalanceClusterBoxSize = 5;
                    ImbalanceClusterOpacity = 50;
                    ExtremeDeltaThresholdInPercent = 95;
                    ExtremeMaxDeltaColor = Brushes.Cyan;
                    ExtremeMinDeltaColor = Brushes.Magenta;
                    SmallMinMaxDeltaColor = Brushes.White;
                    SmallMinMaxDeltaThreshold = 3;
                    ExtremeDeltaByVolumeThresholdInPercent = 25;
                    ExtremeBuyingDeltaByVolumeColor = Brushes.Cyan;
                    ExtremeSellingDeltaByVolumeColor = Brushes.Magenta;
                    UpCandleColor = Brushes.LimeGreen;
                    DojiCandleColor = Brushes.LightGray;
                    DownCandleColor = Brushes.Red;
                    FixedBarWidth = 4;
                    PocColorOutline = Brushes.Black;
                    PocColor = Brushes.Black;
                    PocColorOpacity = 50;
                    PocOutlineWidth = 1;
                    ExtremeImbalanceThreshold = 3;
                    ExtremeImbalanceAtAskOutline = Brushes.Blue;
                    ExtremeImbalanceAtBidOutline = Brushes.Red;
                    LadderType = LadderTypeEnum.Candle;
                    DetectUnfinishedBusiness = true;
                    UnfinishedBusinessLineHigh = new Stroke(Brushes.Green, DashStyleHelper.Dash, 3);
                    UnfinishedBusinessLineLow = new Stroke(Brushes.Red, DashStyleHelper.Dash, 3);
                    CellBackground = CellBackgroundRendererType.RelativeVolume;
                    ContractSize = 1;
                    VolumeColor = Brushes.Blue;
                    // Stays 0 until DataLoaded calls `SetLadderTickSize`. Anything that reads it
                    // earlier gets a zero-height row.
                    LadderTickSize = 0;
                    VolumeProfileDisplayPrices = true;
                }
                else if (State == State.Configure)
                {
                    // Copies settings to the processor at Configure.
                    _processor.ImbalanceThresholdInPercent = ImbalanceInPercent;
                    _processor.ContractSize = ContractSize;
                    // A negative ZOrder makes the platform draw this indicator beneath objects
                    // with a higher z-order.
                    ZOrder = -100;
                }
                else if (State == State.DataLoaded)
                {
                    // This has to run before the processor receives `LadderTickSize` and before
                    // `OnCellTextChange`, because both copy the value when they run.
                    SetLadderTickSize();

                    _processor.LadderTickSize = LadderTickSize;
                    // The original brushes are saved first and only then replaced with transparent
                    // ones, so the Terminated branch has values to restore. Without a chart style,
                    // nothing is saved or changed.
                    if(ChartBars?.Properties?.ChartStyle != null)
                    {
                        _chartStyleDownBrush = ChartBars.Properties.ChartStyle.DownBrush;
                        _chartStyleUpBrush = ChartBars.Properties.ChartStyle.UpBrush;
                        _chartStyleStrokeBrush = ChartBars.Properties.ChartStyle.Stroke.Brush;
                        _chartStyleStroke2Brush = ChartBars.Properties.ChartStyle.Stroke2.Brush;
                        if (DoNotOverrideBarsColors == false)
                        {
                            ChartBars.Properties.ChartStyle.DownBrush = Brushes.Transparent;
                            ChartBars.Properties.ChartStyle.UpBrush = Brushes.Transparent;
                            ChartBars.Properties.ChartStyle.Stroke.Brush = Brushes.Transparent;
                            ChartBars.Properties.ChartStyle.Stroke2.Brush = Brushes.Transparent;
                        }
                    }
                    _processor.OnStateChange();

                    // The factory is created before `OnCellTextChange`, because both renderers are
                    // constructed with it.
                    _textLayoutFactory = new TextLayoutFactory(ChartPanel);
                    _menuItems = new List<Control>();
                    OnCellTextChange();
                    // `AddControls` touches WPF visuals, so it is queued on the indicator's
                    // dispatcher instead of running here. The flag is set right away so a second
                    // DataLoaded cannot queue another copy.
                    if (!_controlsAdded)
                    {
                        Dispatcher.BeginInvoke(new Action(() => AddControls()), null);
                        _controlsAdded = true;
                    }

                    // Sets a fixed right margin and bar spacing in pixels. `DrawVolumeProfile`
                    // later overwrites `BarMarginRight` when the profile is on the right.
                    if (ChartControl != null && ChartBars.Properties != null)
                    {
                        ChartControl.Properties.BarMarginRight = 30;
                        ChartControl.Properties.BarDistance = 68;
                    }
                }
                else if (State == State.Terminated)
                {
                    // The restore runs only if DataLoaded saved the brushes. Because the saved
                    // down brush is non-null, the originals are written back even when
                    // `DoNotOverrideBarsColors` left them unchanged.
                    if(_chartStyleDownBrush != null && ChartBars?.Properties?.ChartStyle != null)
                    {
                        ChartBars.Properties.ChartStyle.DownBrush = _chartStyleDownBrush;
                        ChartBars.Properties.ChartStyle.UpBrush = _chartStyleUpBrush;
                        ChartBars.Properties.ChartStyle.Stroke.Brush = _chartStyleStrokeBrush;
                        ChartBars.Properties.ChartStyle.Stroke2.Brush = _chartStyleStroke2Brush;
                    }
                    OnTermination();
                }
                else
                {
                    _processor.OnStateChange();
                }
            }
            catch (Exception e)
            {
                NinjaScript.Log(e.ToString(), LogLevel.Error);
            }
        }

        /// <summary>
        /// Subclasses can override this to use a ladder step other than the instrument tick.
        /// Whatever it sets is used for the rest of the session.
        /// </summary>
        protected virtual void SetLadderTickSize()
        {
            LadderTickSize = TickSize;
        }
        
        /// <summary>
        /// The two `Stroke` settings need the current render target to create their device brushes,
        /// so they are rebound whenever the platform changes the target.
        /// </summary>
        public override void OnRenderTargetChanged()
        {
            if (RenderTarget != null)
            {
                WickStroke.RenderTarget = RenderTarget;
                CandleOutlineStroke.RenderTarget = RenderTarget;
            }
        }
        
        /// <summary>
        /// Builds both renderers with the current tick size, cell text, background mode, text
        /// factory and cells alpha calculator, then picks one by `LadderType`. Calling it before
        /// `SetLadderTickSize` would give the renderers a tick size of 0.
        /// </summary>
        protected virtual void OnCellTextChange()
        {
            _barRenderers = new Dictionary<LadderTypeEnum, IBarRenderer>{
                {LadderTypeEnum.Candle, new CandleRenderer(this, LadderTickSize, CellText, CellBackground, _textLayoutFactory)},
                {LadderTypeEnum.Bar, new BarRenderer(this, LadderTickSize, CellText, CellBackground, _textLayoutFactory, _cellsAlphaCalculator)}
            };
            _barRenderer = _barRenderers[LadderType];
        }

        /// <summary>
        /// Walks up the WPF visual tree from the chart control to the chart window. It adds a menu
        /// whose "Display" item holds the toggles from `CreateMenuItems`, then appends that menu to
        /// the window's main menu. If either lookup fails, it prints a message and adds nothing.
        /// </summary>
        protected virtual void AddControls()
        {
            SearchObject = ChartControl;
            if (SearchObject == null) { Print("SearchObject is null"); return; }
            // The comparison is on the exact type, so the walk stops only at a `Chart` itself. If
            // it climbs past the root, `SearchObject` becomes null.
            while (SearchObject != null && SearchObject.GetType() != typeof(NinjaTrader.Gui.Chart.Chart))
                SearchObject = VisualTreeHelper.GetParent(SearchObject);
            ChartWindow = SearchObject as NinjaTrader.Gui.Chart.Chart;
            if (ChartWindow == null) { Print("ChartWindow is null"); return; }

            FootprintMenu = new Menu() { Style = Application.Current.TryFindResource("SystemMenuStyle") as Style};

            var displayMenuItem = new NTMenuItem() { Header = "Display", HorizontalAlignment = System.Windows.HorizontalAlignment.Left, Style = Application.Current.TryFindResource("MainMenuItem") as Style };
            FootprintMenu.Items.Add(displayMenuItem);

            CreateMenuItems();
            foreach(var m in _menuItems)
            {
                displayMenuItem.Items.Add(m);
            }

            // Gives the menu an automation id.
            AutomationProperties.SetAutomationId(FootprintMenu, "FootprintMenu");
            _mainMenu = ChartWindow.MainMenu;
            _mainMenu.Add(FootprintMenu);
        }

        protected virtual void OnTerminationCustom()
        {
        }

        /// <summary>
        /// Runs synchronously on the dispatcher because it removes WPF elements.
        /// `OnTerminationCustom` runs only while the menu still exists, before it is removed. Any
        /// exception in the block is swallowed, so a failure here cannot stop termination.
        /// </summary>
        private void OnTermination()
        {
            Dispatcher.Invoke(new System.Action(() =>
            {
                try
                {
                    if (ChartWindow != null)
                    {
                        if(FootprintMenu != null) {
                            OnTerminationCustom();
                            if (_mainMenu != null)
                            {
                                _mainMenu.Remove(FootprintMenu);
                            }
                            _mainMenu = null;
                            AutomationProperties.GetAutomationId(FootprintMenu).Remove(0);
                            FootprintMenu = null;
                        }
                        ChartWindow = null;
                    }

                    if (SearchObject != null) { SearchObject = null; }
                }
                catch { }
            }
            ));
        }

        /// <summary>
        /// The call order is the order of the items under "Display". The separator splits the
        /// feature toggles from the summary-row toggles.
        /// </summary>
        protected virtual void CreateMenuItems()
        {
            CreateMenuItem<IFootprintChartSettings>(GroupUnfinishedBusiness, x => x.DetectUnfinishedBusiness);
            CreateMenuItem<IFootprintChartSettings>("Volume Profile", x => x.DisplayVolumeProfile);
            CreateMenuItem<IFootprintChartSettings>("Imbalance Clusters", x => x.DisplayImbalanceClusters);
            _menuItems.Add(new Separator());
            CreateMenuItem<IFootprintChartSettings>("Ask", x => x.DisplaySummaryPanelAsk);
            CreateMenuItem<IFootprintChartSettings>("Bid", x => x.DisplaySummaryPanelBid);
            CreateMenuItem<IFootprintChartSettings>("Delta", x => x.DisplaySummaryPanelDelta);
            CreateMenuItem<IFootprintChartSettings>("Max. Delta", x => x.DisplaySummaryPanelMaxDelta);
            CreateMenuItem<IFootprintChartSettings>("Min. Delta", x => x.DisplaySummaryPanelMinDelta);
            CreateMenuItem<IFootprintChartSettings>("Cum. Delta", x => x.DisplaySummaryPanelCumDelta);
            CreateMenuItem<IFootprintChartSettings>("Delta / Volume", x => x.DisplaySummaryPanelCumDeltaByVolume);
            CreateMenuItem<IFootprintChartSettings>("Volume", x => x.DisplaySummaryPanelBarVolume);
            CreateMenuItem<IFootprintChartSettings>("Cum.Volume", x => x.DisplaySummaryPanelTotalVolume);
        }

        /// <summary>
        /// The expression has to be a direct property access such as `x =&gt;
        /// x.DisplayVolumeProfile`. Any other shape fails the cast to `MemberExpression` or
        /// `PropertyInfo` and throws. The property's current value on this indicator sets the
        /// initial check mark. If reading it fails, the item starts unchecked.
        /// </summary>
        protected void CreateMenuItem<T>(string text, Expression<Func<T, bool>> outExpr)
        {
            var me = (MemberExpression)outExpr.Body;
            var prop = (PropertyInfo)me.Member;
            bool value = false;
            try
            {
                value = (bool)prop.GetValue(this);
            }
            catch { }
            var menuItem = new NTMenuItem() { Header = text, IsCheckable = true, IsChecked = value, Style = Application.Current.TryFindResource("MainMenuItem") as Style };
            // The handler captures both the item and the expression, so each click writes back to
            // the same property the item was built from.
            menuItem.Click += (a, b) => MenuClick(menuItem, outExpr);
            _menuItems.Add(menuItem);
        }

        /// <summary>
        /// For a checkable WPF menu item, `IsChecked` has already flipped when `Click` fires. The
        /// new state is written straight into the setting, and the chart is invalidated so the next
        /// render shows the change.
        /// </summary>
        private void MenuClick<T>(MenuItem menuItem, Expression<Func<T, bool>> outExpr)
        {
            var me = (MemberExpression)outExpr.Body;
            var prop = (PropertyInfo)me.Member;
            prop.SetValue(this, menuItem.IsChecked);
            ChartControl.InvalidateVisual();
        }

        /// <summary>
        /// Bar updates go straight to the processor. Detection runs from `OnMarketData`, not from
        /// here.
        /// </summary>
        protected override void OnBarUpdate()
        {
            _processor.OnBarUpdate();
        }

        /// <summary>
        /// Hook that subclasses can override, called after every last-trade tick has been
        /// processed.
        /// </summary>
        protected virtual void DetectZones()
        {
        }
        
        /// <summary>
        /// Only last-trade updates are used; bid and ask quote changes return at once. Each tick
        /// goes to the processor first. On the first tick of a new bar, the bar at `CurrentBar - 1`
        /// has just closed, so the imbalance and unfinished-business scans run on it. The
        /// `CurrentBar &gt; 1` test leaves out the first bars of the series.
        /// </summary>
        protected override void OnMarketData(MarketDataEventArgs marketDataUpdate)
        {
            try
            {
                if (marketDataUpdate.MarketDataType != MarketDataType.Last)
                {
                    return;
                }
                
                _processor.OnMarketData(marketDataUpdate);

                if (IsFirstTickOfBar && CurrentBar > 1)
                {
                    DetectImbalanceClusters();
                    DetectUnfinishedBusinessOnBarClose(marketDataUpdate);
                }

                DetectZones();
            }
            catch (Exception e)
            {
                NinjaScript.Log(e.ToString(), LogLevel.Error);
            }
        }
        
        /// <summary>
        /// Keys come from a `SortedDictionary` in ascending bar order, so the loop can stop at the
        /// first bar past the last visible one. Every later key is off screen too.
        /// </summary>
        protected virtual void DrawZones(bool display, ChartControl chartControl, ChartScale chartScale, SortedDictionary<int, List<DrawZone>> zones, Brush askColor, Brush bidColor, byte opacity)
        {
            if(!display) { return; }
            foreach (var barIndex in zones.Keys)
            {
                if (barIndex > ChartBars.ToIndex) {
                    break;
                }
                List<DrawZone> barZoneList = zones[barIndex];

                DrawSingleBarZones(chartControl, chartScale, barZoneList, askColor, bidColor, opacity, true);
            }
        }

        /// <summary>
        /// A zone is drawn when its end is 0 or less, or when it ends no earlier than one bar
        /// before the first visible bar. With `FromIndex` 100, an end of 98 is skipped and an end
        /// of 99 is drawn. An end of exactly 0 is treated as open and stretched to the last visible
        /// bar. A null `IsAsk` uses the bid colour, and the chosen brush must be a
        /// `SolidColorBrush` for the cast.
        /// </summary>
        protected virtual void DrawSingleBarZones(ChartControl chartControl, ChartScale chartScale, List<DrawZone> zones, Brush askColor, Brush bidColor, byte opacity, bool withSignalCellOutline)
        {
            foreach(var zone in zones)
            {
                if (zone.BarIndexEnd <= 0 || zone.BarIndexEnd >= ChartBars.FromIndex - 1)
                {
                    int barIndexEnd = zone.BarIndexEnd;
                    if (zone.BarIndexEnd == 0)
                    {
                        barIndexEnd = ChartBars.ToIndex;
                    }

                    DrawZoneRectangle(chartControl, chartScale, zone.StartPrice, zone.EndPrice, zone.BarIndex, barIndexEnd, (SolidColorBrush)(zone.IsAsk.GetValueOrDefault() ? askColor : bidColor), opacity, zone.IsAsk.GetValueOrDefault(), withSignalCellOutline);
                }
            }
        }

        /// <summary>
        /// Draws open zones first, then finalized ones, then the zones of the current bar, so each
        /// later group paints over the earlier ones where they overlap.
        /// </summary>
        protected virtual void DrawZoneManager(bool enable, ChartControl chartControl, ChartScale chartScale, ZoneManager zoneManager, Brush askColor, Brush bidColor, byte opacity)
        {
            if (!enable) { return; }
            DrawZones(enable, chartControl, chartScale, zoneManager.Open, askColor, bidColor, opacity);
            DrawZones(enable, chartControl, chartScale, zoneManager.Finalized, askColor, bidColor, opacity);
            if(zoneManager.Current != null) 
            {
                DrawSingleBarZones(chartControl, chartScale, zoneManager.Current, askColor, bidColor, opacity, true);
            }
        }

        /// <summary>
        /// First, every open level that the just-closed bar (`High[1]`/`Low[1]`) traded strictly
        /// beyond is finalized at that bar. Keys are copied to an array because entries are removed
        /// during the loop. Then a new level is opened for the bar: at the high of an up bar that
        /// has bid volume at its high, or at the low of a down bar that has ask volume at its low.
        /// A doji opens none. A level created here is tested from the next bar on. For example, an
        /// up bar with high 101.25 and bid volume 3 at 101.25 opens a high level. A later bar with
        /// high 101.50 finalizes it, while a high of exactly 101.25 does not.
        /// </summary>
        protected void DetectUnfinishedBusinessOnBarClose(MarketDataEventArgs marketDataUpdate)
        {
            var idx = CurrentBar - 1;
            var barData = _processor.BarOrderflowData.GetValueAt(idx);

            foreach(var key in _unfinishedBusinessOpen.Keys.ToArray())
            {
                var line = _unfinishedBusinessOpen[key];
                if((line.IsHighUnfinishedBusiness && High.IsValidDataPoint(1) && (decimal)High[1] > line.Price)
                    || (!line.IsHighUnfinishedBusiness && Low.IsValidDataPoint(1) && (decimal)Low[1] < line.Price))
                {
                    line.BarIndexEnd = idx;
                    _unfinishedBusinessOpen.Remove(key);
                    _unfinishedBusinessFinalized[key] = line;
                }
            }

            if (barData == null) return;

            if (barData.Open < barData.Close && barData.BarLadder[barData.High].VolumeBid > 0)
            {
                var line = new UnfinishedBusinessLine(barData.High, idx, true, barData);
                _unfinishedBusinessOpen[idx] = line;
            }
            else if (barData.Open > barData.Close && barData.BarLadder[barData.Low].VolumeAsk > 0)
            {
                var line = new UnfinishedBusinessLine(barData.Low, idx, false, barData);
                _unfinishedBusinessOpen[idx] = line;
            }
        }
        
        /// <summary>
        /// `milestone` records how far the scan got, so the log entry for an exception shows the
        /// failing stage. Clusters are built for the just-closed bar at `CurrentBar - 1` and handed
        /// to the zone manager.
        /// </summary>
        protected virtual void DetectImbalanceClusters()
        {
            int milestone = 0;
            try { 
            var clusterSize = ImbalanceClusterSize;
            var imbalanceZones = _imbalanceClusters;
            if (clusterSize < 1)
            {
                return;
            }
            milestone = 1;
            var idx = CurrentBar - 1;
            var barData = _processor.BarOrderflowData.GetValueAt(idx);

            if(ImbalanceLevelDrawMode == LevelDrawMode.UntilTested)
            {
                // In UntilTested mode, the manager is asked to finalize clusters up to this bar
                // before the bar's own zones are added. This happens even when the bar turns out
                // to have no ladder data.
                imbalanceZones.FinalizeClusters(this, idx);
            }

            milestone = 2;
            var zones = new List<DrawZone>();
            var askseen = false;
            var bidseen = false;
            var consecutiveBids = 0;
            var consecutiveAsks = 0;
            var clusterBidStart = 0m;
            var clusterAskStart = 0m;
            if (barData == null)
                return;
            if (barData.BarLadder == null)
                return;
            if (barData.BarLadder.Keys == null) {
                return;
            }

            // The ladder keys are copied and sorted ascending, because the scan depends on walking
            // prices from the bottom up.
            var sortedPrices = new List<decimal>();
            foreach(var key in barData.BarLadder.Keys)
			{
                sortedPrices.Add(key);
			}
            sortedPrices.Sort();
            milestone = 3;
            // Ask and bid runs are counted separately over the sorted prices. When a run ends at
            // `key`, a run of at least the cluster size becomes a zone from its first price to
            // `key - TickSize`. For example, with size 3, ask imbalances at 100.00, 100.25 and
            // 100.50 and none at 100.75 give a zone from 100.00 to 100.50. Runs count positions in
            // the sorted key list, so a price absent from the ladder does not end a run.
            foreach (var key in sortedPrices)
            {
                if (barData.CheckAskImbalance(key, MinimalImbalanceVolume))
                {
                    if (!askseen)
                    {
                            askseen = true;
                            clusterAskStart = key;
                        consecutiveAsks = 1;
                    }
                    else
                    {
                            consecutiveAsks++;
                    }
                }
                else
                {
                    if (consecutiveAsks >= clusterSize)
                    {
                            zones.Add(CreateCluster(clusterAskStart, key - (decimal)TickSize, idx, true, barData));
                        }

                        askseen = false;
                        consecutiveAsks = 0;
                }

                if (barData.CheckBidImbalance(key, MinimalImbalanceVolume))
                {
                    if (!bidseen)
                    {
                        bidseen = true;
                            clusterBidStart = key;
                        consecutiveBids = 1;
                    }
                    else
                    {
                        consecutiveBids++;
                    }
                }
                else
                {
                    if (consecutiveBids >= clusterSize)
                    {
                            zones.Add(CreateCluster(clusterBidStart, key - (decimal)TickSize, idx, false, barData));
                        }

                    bidseen = false;
                    consecutiveBids = 0;
                }
            }

            // A run still open at the top of the ladder never meets a non-imbalanced price, so it
            // is closed here with the highest price as its end.
            milestone = 4;
            if (consecutiveAsks >= clusterSize)
            {
                    zones.Add(CreateCluster(clusterAskStart, sortedPrices.Last(), idx, true, barData));
                }
            if (consecutiveBids >= clusterSize)
            {
                    zones.Add(CreateCluster(clusterBidStart, sortedPrices.Last(), idx, false, barData));
                }

            milestone = 5;
            // When the bar has no clusters, `SetLastBarZones` is not called for it at all.
            if (zones.Count == 0) {
                return;
            }
            imbalanceZones.SetLastBarZones(idx, zones, ImbalanceLevelDrawMode);
            milestone = 6;
            }
            catch (Exception e)
            {
                NinjaScript.Log("Exception after milestone " + milestone, LogLevel.Error);
                NinjaScript.Log(e.ToString(), LogLevel.Error);
            }
        }

        /// <summary>
        /// Wraps the detected range in a `DrawZone` for bar `barindex`. In Fixed mode the end is
        /// set here; in any other mode the end is left as `DrawZone` sets it.
        /// </summary>
        protected virtual DrawZone CreateCluster(decimal startPrice, decimal endPrice, int barindex, bool isAskImbalance, BarData barData)
        {
            var zone = new DrawZone(startPrice, endPrice, barindex, isAskImbalance, barData);
            if(ImbalanceLevelDrawMode == LevelDrawMode.Fixed)
            {
                // Fixed mode gives each zone a fixed length of ImbalanceClusterBoxSize bars from
                // its own bar.
                zone.BarIndexEnd = barindex + ImbalanceClusterBoxSize;
            }
            return zone;
        }

        /// <summary>
        /// Draws text in `SummaryFont` with its top-left corner at (x, y), with no alignment. The
        /// format, layout and device brush are all disposed when the call ends.
        /// </summary>
        protected void DrawString(string text, double x, double y, Brush brush)
        {
            using var format = GetTextFormat(SummaryFont);
            using var layout = GetTextLayout(format, text);
            var textWidth = layout.Metrics.Width;
            var textHeight = layout.Metrics.Height;
            var origin = new SharpDX.Vector2((float)x, (float)y);
            using (var dxBrush = brush.ToDxBrush(RenderTarget))
            {
                RenderTarget.DrawTextLayout(origin, layout, dxBrush, SharpDX.Direct2D1.DrawTextOptions.NoSnap);
            }
        }
        
        /// <summary>
        /// This overload and the next two only fill in defaults: `TextColor` for point text, then
        /// `SummaryTextColor` and `SummaryFont` for cell text.
        /// </summary>
        protected void DrawString(string text, double x, double y)
        {
            DrawString(text, x, y, TextColor);
        }

        protected void DrawString(string text, RectangleF cell, TextAlignment hAlignment, TextAlignment vAlignment)
        {
            DrawString(text, cell, hAlignment, vAlignment, SummaryTextColor);
        }

        protected void DrawString(string text, RectangleF cell, TextAlignment hAlignment, TextAlignment vAlignment, Brush brush)
        {
            DrawString(text, cell, hAlignment, vAlignment, brush, SummaryFont);
        }

        /// <summary>
        /// Centres or aligns the text inside `cell` through `_alignmentCalculators`, using X and
        /// Width for the horizontal axis and Y and Height for the vertical one. The width includes
        /// trailing whitespace, so text padded with a trailing space, like `"123 "`, sits one space
        /// in from the right edge when right-aligned.
        /// </summary>
        protected void DrawString(string text, RectangleF cell, TextAlignment hAlignment, TextAlignment vAlignment, Brush brush, SimpleFont font)
        {
            using var format = GetTextFormat(font);
            using var layout = GetTextLayout(format, text);
            var textWidth = layout.Metrics.WidthIncludingTrailingWhitespace;
            var textHeight = layout.Metrics.Height;

            var origin = new SharpDX.Vector2(_alignmentCalculators[hAlignment](cell.X, cell.Width, textWidth), _alignmentCalculators[vAlignment](cell.Y, cell.Height, textHeight));

            using (var dxBrush = brush.ToDxBrush(RenderTarget))
            {
                RenderTarget.DrawTextLayout(origin, layout, dxBrush, SharpDX.Direct2D1.DrawTextOptions.NoSnap);
            }
        }

        /// <summary>
        /// The caller owns the returned format and layout and has to dispose them, as every caller
        /// in this class does with `using`.
        /// </summary>
        protected SharpDX.DirectWrite.TextFormat GetTextFormat(SimpleFont font)
        {
            return font.ToDirectWriteTextFormat();
        }

        /// <summary>
        /// The layout may be as wide as the chart panel and is given the font size as its maximum
        /// height, so one line of summary text is never wrapped.
        /// </summary>
        protected SharpDX.DirectWrite.TextLayout GetTextLayout(SharpDX.DirectWrite.TextFormat format, string text)
        {
            return new TextLayout(NinjaTrader.Core.Globals.DirectWriteFactory, text, format, ChartPanel.W, format.FontSize);
        }

        /// <summary>
        /// Draws the label column, bottom-up from the panel bottom minus the offset. Each enabled
        /// row takes the height of a fixed reference string, so all rows are equally tall whatever
        /// their text. The column is as wide as that string or the volume profile, whichever is
        /// wider, plus 1 pixel. It sits at the canvas left, or at the right edge when
        /// `VolumeProfileOnRight` is set.
        /// </summary>
        protected void DrawSummaryHeader(ChartControl chartControl, ChartScale chartScale)
        {
            using var format = GetTextFormat(SummaryFont);
            using var referenceLayout = GetTextLayout(format, "Cum. Delta / Volumem");
            var realwidth = Math.Max(_volumeProfileWidth, (int)referenceLayout.Metrics.Width) + 1;
            float totalHeight = 0f;
            double xOffset = 5;

            Action<bool, string> drawRow = (enabled, text) =>
            {
                if (enabled)
                {
                    var outerCell = new RectangleF(chartControl.CanvasLeft, ChartPanel.H - referenceLayout.Metrics.Height - SummaryPanelBottomOffsetInPixels - totalHeight, realwidth, referenceLayout.Metrics.Height);
                    if (VolumeProfileOnRight)
                    {
                        outerCell.X = chartControl.CanvasRight - outerCell.Width;
                    }
                    using (var bgBrush = SummaryPanelColor.ToDxBrush(RenderTarget))
                    {
                        RenderTarget.FillRectangle(outerCell, bgBrush);
                    }

                    using (var outlineBrush = SummaryTextColor.ToDxBrush(RenderTarget))
                    {
                        RenderTarget.DrawRectangle(outerCell, outlineBrush);
                    }

                    // The label is drawn 5 pixels in from the left of its row, at the row's top
                    // edge.
                    DrawString(text, outerCell.X + xOffset, ChartPanel.H - referenceLayout.Metrics.Height - SummaryPanelBottomOffsetInPixels - totalHeight, SummaryTextColor);
                    totalHeight += referenceLayout.Metrics.Height;
                }
            };

            // This order (total volume at the bottom, Ask at the top) has to match the order in
            // `DrawSummaryData`, or values would sit beside the wrong labels.
            drawRow(DisplaySummaryPanelTotalVolume, "Cum.Volume");
            drawRow(DisplaySummaryPanelBarVolume, "Volume");
            drawRow(DisplaySummaryPanelCumDeltaByVolume, "Delta / Volume");
            drawRow(DisplaySummaryPanelCumDelta, "Cum. Delta");
            drawRow(DisplaySummaryPanelMinDelta, "Min. Delta");
            drawRow(DisplaySummaryPanelMaxDelta, "Max. Delta");
            drawRow(DisplaySummaryPanelDelta, "Delta");
            drawRow(DisplaySummaryPanelBid, "Bid");
            drawRow(DisplaySummaryPanelAsk, "Ask");
            // Turns the total pixel height of the rows into a price distance. A smaller y means a
            // higher price, so the difference is positive. For example, 9 rows of 15 px = 135 px,
            // which at 45 px per point is 3.0, so `OnCalculateMinMax` lowers the scale minimum by
            // 3.0.
            _priceDiffForSummary = chartScale.GetValueByY(ChartPanel.H - totalHeight) - chartScale.GetValueByY(ChartPanel.H);
        }

        /// <summary>
        /// Draws one bar's values in the column given by `referenceCell`, stacked with the same row
        /// height and order as the header. Each row is filled with the background, then overlaid
        /// with its colour at an alpha from the summary calculator, outlined, and given
        /// right-aligned text inset by 5 pixels.
        /// </summary>
        protected void DrawSummaryData(ChartControl chartControl, Color4 bgColor, RectangleF referenceCell, BarData data, SessionData currentSession)
        {
            using var format = GetTextFormat(SummaryFont);
            using var referenceLayout = GetTextLayout(format, "Cum. Delta / Volumem");
            float totalHeight = 0f;
            float xOffset = 5;

            Action<bool, string, double, Brush> drawRow = (enabled, text, alpha, brush) =>
            {
                if (enabled)
                {
                    var outerCell = new RectangleF(referenceCell.X, ChartPanel.H - referenceLayout.Metrics.Height - SummaryPanelBottomOffsetInPixels - totalHeight, referenceCell.Width, referenceLayout.Metrics.Height);

                    using (var bgBrush = new SharpDX.Direct2D1.SolidColorBrush(RenderTarget, bgColor))
                    {
                        RenderTarget.FillRectangle(outerCell, bgBrush);
                    }
                    // The alpha fraction is scaled to a byte and truncated, so 0.5 becomes 127.
                    byte alphaByte = (byte)(alpha * 255);
                    using (var gradientBrush = GetColorWithAlpha(alphaByte, (SolidColorBrush)brush))
                    {
                        RenderTarget.FillRectangle(outerCell, gradientBrush);
                    }

                    using (var outlineBrush = SummaryTextColor.ToDxBrush(RenderTarget))
                    {
                        RenderTarget.DrawRectangle(outerCell, outlineBrush);
                    }

                    outerCell.Width -= xOffset;

                    DrawString(text,
                        outerCell,
                        TextAlignment.Right,
                        TextAlignment.Center);
                    totalHeight += referenceLayout.Metrics.Height;
                }
            };

            // Base colours come from the sign, with zero counting as the ask side. The checks
            // below may replace them.
            var deltaBrush = data.Delta >= 0 ? SummaryAskColor : SummaryBidColor;
            var maxDeltaBrush = data.DeltaMax >= 0 ? SummaryAskColor : SummaryBidColor;
            var minDeltaBrush = data.DeltaMin >= 0 ? SummaryAskColor : SummaryBidColor;
            var deltaByVolumeBrush = data.Delta >= 0 ? SummaryAskColor : SummaryBidColor;

            #region Check extreme deltas

            // Each extreme test needs Delta and the matching extreme to share a sign, so a
            // positive Delta is never compared with DeltaMin.
            if (data.Delta > 0 && data.DeltaMax > 0 && (100f * data.Delta / data.DeltaMax) >= ExtremeDeltaThresholdInPercent)
            {
                deltaBrush = ExtremeMaxDeltaColor;
            }
            if (data.Delta < 0 && data.DeltaMin < 0 && Math.Abs(100f * data.Delta / data.DeltaMin) >= ExtremeDeltaThresholdInPercent)
            {
                deltaBrush = ExtremeMinDeltaColor;
            }
            // The small-value checks override only the min and max rows and leave the delta row's
            // colour alone.
            if (Math.Abs(data.DeltaMin) <= SmallMinMaxDeltaThreshold)
            {
                minDeltaBrush = SmallMinMaxDeltaColor;
            }
            if (Math.Abs(data.DeltaMax) <= SmallMinMaxDeltaThreshold)
            {
                maxDeltaBrush = SmallMinMaxDeltaColor;
            }
            if (data.Delta < 0 && data.DeltaMin < 0 && Math.Abs(100f * data.Delta / data.DeltaMin) >= ExtremeDeltaThresholdInPercent)
            {
                deltaBrush = ExtremeMinDeltaColor;
            }
            // This uses double division. With Volume 0 and a non-zero Delta the ratio is infinity
            // and the extreme colour applies. With both 0 it is NaN, and the test is false.
            if (100d * Math.Abs(data.Delta) / data.Volume >= ExtremeDeltaByVolumeThresholdInPercent)
            {
                deltaByVolumeBrush = data.Delta >= 0 ? ExtremeBuyingDeltaByVolumeColor : ExtremeSellingDeltaByVolumeColor;
            }

            #endregion

            // Each row's alpha is computed from its value against the matching session maximum,
            // such as the cumulative volume against the session's total volume.
            drawRow(DisplaySummaryPanelTotalVolume, IMTools.FormatNumber(data.VolumeCum, UseKiloFormat, DisplayCryptoVolume), _summaryAlphaCalculator.GetAlpha(data.VolumeCum, currentSession.TotalVolume), SummaryVolumeColor);
            drawRow(DisplaySummaryPanelBarVolume, IMTools.FormatNumber(data.Volume, UseKiloFormat, DisplayCryptoVolume), _summaryAlphaCalculator.GetAlpha(data.Volume, currentSession.MaxVolumeInBar), SummaryVolumeColor);
            // The Volume check avoids dividing by zero. A bar with no volume shows 0 in `P2`
            // format, for example "0.00 %", and -0.3 would show as "-30.00 %".
            if (data.Volume != 0)
            {
                var deltaByVol = (double)data.Delta / data.Volume;
                drawRow(DisplaySummaryPanelCumDeltaByVolume, deltaByVol.ToString("P2"), _summaryAlphaCalculator.GetAlpha(Math.Abs(deltaByVol), currentSession.MaxDeltaByVolume), deltaByVolumeBrush);
            }
            else
            {
                var deltaByVol = (double)0;
                drawRow(DisplaySummaryPanelCumDeltaByVolume, deltaByVol.ToString("P2"), _summaryAlphaCalculator.GetAlpha(0, currentSession.MaxDeltaByVolume), deltaByVolumeBrush);
            }
            drawRow(DisplaySummaryPanelCumDelta, IMTools.FormatNumber(data.DeltaCum, UseKiloFormat, DisplayCryptoVolume), _summaryAlphaCalculator.GetAlpha(Math.Abs(data.DeltaCum), currentSession.MaxCumDeltaInBar), data.DeltaCum >= 0 ? SummaryAskColor : SummaryBidColor);
            drawRow(DisplaySummaryPanelMinDelta, IMTools.FormatNumber(data.DeltaMin, UseKiloFormat, DisplayCryptoVolume), _summaryAlphaCalculator.GetAlpha(data.DeltaMin, currentSession.MinMinDeltaInBar), minDeltaBrush);
            drawRow(DisplaySummaryPanelMaxDelta, IMTools.FormatNumber(data.DeltaMax, UseKiloFormat, DisplayCryptoVolume), _summaryAlphaCalculator.GetAlpha(data.DeltaMax, currentSession.MaxMaxDeltaInBar), maxDeltaBrush);
            // The delta row is scaled against the session's largest max delta when Delta is
            // positive or zero, and against its lowest min delta when it is negative, both taken
            // as absolute values.
            drawRow(DisplaySummaryPanelDelta, IMTools.FormatNumber(data.Delta, UseKiloFormat, DisplayCryptoVolume), _summaryAlphaCalculator.GetAlpha(Math.Abs(data.Delta), data.Delta >= 0 ? Math.Abs(currentSession.MaxMaxDeltaInBar) : Math.Abs(currentSession.MinMinDeltaInBar)), deltaBrush);
            drawRow(DisplaySummaryPanelBid, IMTools.FormatNumber(data.VolumeBid, UseKiloFormat, DisplayCryptoVolume), _summaryAlphaCalculator.GetAlpha(data.VolumeBid, currentSession.MaxBidInBar), SummaryBidColor);
            drawRow(DisplaySummaryPanelAsk, IMTools.FormatNumber(data.VolumeAsk, UseKiloFormat, DisplayCryptoVolume), _summaryAlphaCalculator.GetAlpha(data.VolumeAsk, currentSession.MaxAskInBar), SummaryAskColor);
        }

        /// <summary>
        /// The scale covers every visible bar's high plus one ladder tick, and its low minus one
        /// ladder tick and minus the summary panel's price span. With high 4500, low 4490, tick
        /// 0.25 and a span of 3.0, the bounds are 4500.25 and 4486.75.
        /// </summary>
        public override void OnCalculateMinMax()
        {
            double minimum = double.MaxValue;
            double maximum = double.MinValue;
            for (int idx = ChartBars.FromIndex; idx <= ChartBars.ToIndex; idx++)
            {
                double high = High.GetValueAt(idx) + LadderTickSize;
                double low = Low.GetValueAt(idx) - _priceDiffForSummary - LadderTickSize;
                if (high > maximum) { maximum = high; }
                if (low < minimum) { minimum = low; }
            }
            MinValue = minimum;
            MaxValue = maximum;
        }

        protected bool DetectSwing(int barIndex, BarData barData, bool useLookBack, int barOffset = 0, bool allowEqual = false)
        {
            // A swing needs more than barOffset + 1 bars of history before the tested bar. With
            // the filter off, every bar qualifies.
            if (barIndex <= barOffset + 1) { return false; }
            if (!useLookBack) { return true; }
            // Converts the absolute bar index into a bars-ago offset for the series indexers.
            int idx = CurrentBar - barIndex;
            // A down bar is a swing when its high is above the highest high of the
            // `GlobalLookBackPeriod + 1` bars before it. With `allowEqual`, a tie also counts. An
            // up bar is tested the same way against the lowest low. A doji is neither, so it
            // returns false. With period 5, a down bar with high 105 against a previous 6-bar
            // maximum of 104 qualifies.
            if (barData.IsDownBar)
            {
                if (MAX(High, GlobalLookBackPeriod + 1)[idx + barOffset + 1] < High[idx + barOffset] || (allowEqual && MAX(High, GlobalLookBackPeriod + 1)[idx + barOffset + 1] <= High[idx + barOffset]) ){
                    return true;
                }
            }
            if (barData.IsUpBar)
            {
                if (MIN(Low, GlobalLookBackPeriod + 1)[idx + barOffset + 1] > Low[idx + barOffset] || (allowEqual && MIN(Low, GlobalLookBackPeriod + 1)[idx + barOffset + 1] >= Low[idx + barOffset]) ){
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Recomputes the level from `barData` on every render rather than reading the detection
        /// dictionaries. The high line is drawn for an up bar with bid volume at its high, and the
        /// low line for a down bar with ask volume at its low. Each runs from the centre of the
        /// bar's cell to the right canvas edge.
        /// </summary>
        protected void DrawUnfinishedBusiness(ChartControl chartControl, ChartScale chartScale, int barIndex, BarData barData){
            if(!DetectUnfinishedBusiness) { return; }
            if(!DetectSwing(barIndex, barData, UnfinishedBusinessUseLookBack)) { return; }
            if (barData.Open < barData.Close && barData.BarLadder[barData.High].VolumeBid > 0)
            {
                bool broken = DrawBrokenUnfinishedBusiness;
                // Looks at later bars up to, but not including, `CurrentBar`. A high strictly
                // above the level marks it broken, and the loop exits on its next pass.
                for (int j = barIndex + 1; j < CurrentBar; j++)
                {
                    if (broken) { break; }
                    if (Bars.GetHigh(j) > (double)barData.High) { broken = true; }
                }
                if (!broken | DrawBrokenUnfinishedBusiness)
                {
                    // The cell is centred on the price, so the line sits on its upper edge, half a
                    // ladder tick above the high. The low line mirrors this on the lower edge.
                    var cell = GetCellRectangle(chartControl, chartScale, barIndex, (double)barData.High);
                    using (var brush = UnfinishedBusinessLineHigh.Brush.ToDxBrush(RenderTarget))
                    {
                        RenderTarget.DrawLine(new Vector2(cell.Center.X, cell.Top), new Vector2(chartControl.CanvasRight, cell.Top),
                        brush, UnfinishedBusinessLineHigh.Width, UnfinishedBusinessLineHigh.StrokeStyle);
                    }
                }
            }
            if (barData.Open > barData.Close && barData.BarLadder[barData.Low].VolumeAsk > 0)
            {
                bool broken = DrawBrokenUnfinishedBusiness;
                for (int j = barIndex + 1; j < CurrentBar; j++)
                {
                    if (broken) { break; }
                    if (Bars.GetLow(j) < (double)barData.Low) { broken = true; }
                }
                if (!broken | DrawBrokenUnfinishedBusiness)
                {
                    var cell = GetCellRectangle(chartControl, chartScale, barIndex, (double)barData.Low);
                    using (var brush = UnfinishedBusinessLineLow.Brush.ToDxBrush(RenderTarget))
                    {
                        RenderTarget.DrawLine(new Vector2(cell.Center.X, cell.Bottom), new Vector2(chartControl.CanvasRight, cell.Bottom),
                        brush, UnfinishedBusinessLineLow.Width, UnfinishedBusinessLineLow.StrokeStyle);
                    }
                }
            }
        }

        /// <summary>
        /// Fills and outlines the cell of the price at `index` in `orderedByVolume`. The rectangle
        /// comes from the active renderer rather than this class's `GetCellRectangle`, so the box
        /// lines up with the cells the renderer drew. The fill colour must be a `SolidColorBrush`.
        /// </summary>
        protected void DrawPoc(ChartControl chartControl, ChartScale chartScale, int barIndex, Tuple<decimal, LadderRow>[] orderedByVolume, int index, Brush fillColor, Brush outlineColor, float outlineStrokeWidth, byte opacity)
        {
            var cellRect = _barRenderer.GetCellRectangle(chartControl, chartScale, ChartBars, barIndex, (double)orderedByVolume[index].Item1);
            using (var gradientBrush = GetColorWithAlpha(opacity, (SolidColorBrush)fillColor))
                RenderTarget.FillRectangle(cellRect, gradientBrush);
            using (var pocOutlineBrush = outlineColor.ToDxBrush(RenderTarget))
                RenderTarget.DrawRectangle(cellRect, pocOutlineBrush, outlineStrokeWidth);
        }

        protected void DrawGrid(ChartControl chartControl, ChartScale chartScale){
            using (var brush = GridColor.ToDxBrush(RenderTarget))
            {
                double ts = TickSize;
                // Draws a vertical line at the left edge of each visible bar's cell, from just
                // below the scale minimum to the maximum.
                for (int idx = ChartBars.FromIndex; idx <= ChartBars.ToIndex; idx++){
                    var topLeft = GetCellRectangle(chartControl, chartScale, idx, chartScale.MinValue - ts);
                    var bottomRight = GetCellRectangle(chartControl, chartScale, idx, chartScale.MaxValue);
                    RenderTarget.DrawLine(topLeft.TopLeft, bottomRight.TopLeft, brush);
                }

                var rounded = chartControl.Instrument.MasterInstrument.RoundToTickSize(chartScale.MinValue - ts);
                // Two extra lines cover the partial rows at both ends of the scale. A 10.0-point
                // range with tick 0.25 gives 40 + 2 = 42 candidate prices.
                var numLines = (int)((chartScale.MaxValue - chartScale.MinValue) / ts);
                for (int i = 0; i < numLines + 2; i++)
                {
                    var p = chartControl.Instrument.MasterInstrument.RoundToTickSize(rounded + (i * TickSize));
                    if ((decimal)p == _processor.RoundToTickSize(p)) { // exclude fake ticks
                        // Horizontal lines run from one bar before the first visible bar to one
                        // after the last, so they reach across both edges of the plot.
                        var topLeft = GetCellRectangle(chartControl, chartScale, ChartBars.FromIndex - 1, p);
                        var bottomRight = GetCellRectangle(chartControl, chartScale, ChartBars.ToIndex + 1, p);
                        RenderTarget.DrawLine(topLeft.TopLeft, bottomRight.TopLeft, brush);
                    }                }
            }
        }

        /// <summary>
        /// Draws the session profile as one row per ladder price, with a price cell, a volume cell
        /// shaded by that row's share of the maximum, and a bid/ask histogram. The rows run from
        /// the lower of the scale minimum and the profile's lowest price up to the higher of the
        /// scale maximum plus a tick and the profile's highest price. An empty profile draws
        /// nothing.
        /// </summary>
        protected void DrawVolumeProfile(ChartControl chartControl, ChartScale chartScale, Color4 bgColor, SessionData currentSession)
        {
            // When a row is 5 pixels tall or less, the histogram gets only left-edge lines instead
            // of full outlines, which keeps thin rows readable.
            bool isBigEnough = Math.Abs(GetCellRectangle(chartControl, chartScale, 1, LadderTickSize).Height) > 5;
            var decimalDigits = GetPriceDecimalPlaces(LadderTickSize);
            var orderedByVolume = currentSession.VolumeProfile;
            using var sizeLayout = _textLayoutFactory.GetTextLayout(LadderFont, currentSession.TotalVolume.ToString());
            using (var bidBrush = VolumeProfileBidBrush.ToDxBrush(RenderTarget))
            using (var askBrush = VolumeProfileAskBrush.ToDxBrush(RenderTarget))
            using (var gridBrush = GridColor.ToDxBrush(RenderTarget))
            using (var fillBgBrush = new SharpDX.Direct2D1.SolidColorBrush(RenderTarget, bgColor))
            {
                if (!orderedByVolume.Keys.Any())
                {
                    return;
                }
                for (var key = Math.Min(_processor.RoundToTickSize(chartScale.MinValue), orderedByVolume.Keys.Min()); key <= Math.Max(_processor.RoundToTickSize(chartScale.MaxValue + LadderTickSize), orderedByVolume.Keys.Max()); key += (decimal)LadderTickSize)
                {
                    using var size = _textLayoutFactory.GetTextLayout(LadderFont, chartScale.MaxValue.ToString("F" + decimalDigits));
                    var posCell = GetCellRectangle(chartControl, chartScale, 1, (double)key);

                    var priceCell = new RectangleF(chartControl.CanvasLeft, posCell.Top, VolumeProfileDisplayPrices ? size.Metrics.Width + 10f : 0f, posCell.Height);
                    LadderRow row = orderedByVolume[key];
                    // The row's volume as a share of the session maximum becomes the opacity of
                    // the volume cell fill.
                    double vol = row.Volume / currentSession.MaxVolume;
                    using var sizeLayoutMax = _textLayoutFactory.GetTextLayout(LadderFont, " " + currentSession.MaxVolume.ToString()+ " ");
                    using (var volumeBrush2 = VolumeProfileTotalColor.CloneCurrentValue().ToDxBrush(RenderTarget))
                    {
                        volumeBrush2.Opacity = (float)vol;
                        var volHistCell = priceCell;
                        volHistCell.X = priceCell.Right;
                        volHistCell.Width = sizeLayoutMax.Metrics.WidthIncludingTrailingWhitespace;

                        var volCell = volHistCell;
                        volCell.X = volHistCell.Right;

                        var proportionCell = new RectangleF(volCell.X, volCell.Top, BidAskHistogramSize, volCell.Height);
                        // Recorded before any right-alignment moves the cells, as the distance
                        // from the canvas left to the histogram's right edge.
                        _volumeProfileWidth = (int)Math.Max(_volumeProfileWidth, proportionCell.Right - chartControl.CanvasLeft);

                        var volBidRect = volCell;
                        var volAskRect = volBidRect;
                        if (row.Volume > 0)
                        {
                            // For example, row volume 50, width 100 and maximum 200 give 25
                            // pixels. Bid volume 30 makes `bidSize` 15, and `askSize` is 10. The
                            // first segment, filled with the ask colour, gets `askSize`. The
                            // second, filled with the bid colour, starts where the first ends and
                            // gets `bidSize`.
                            var totalSize = (int)(row.Volume * BidAskHistogramSize / currentSession.MaxVolume);
                            var bidSize = (int)((double)row.VolumeBid / row.Volume * totalSize);
                            var askSize = totalSize - bidSize;
                            volBidRect.Width = askSize;
                            volAskRect.X = volBidRect.Right;
                            volAskRect.Width = bidSize;
                        }

                        // Mirrors the layout: the price cell sits at the right edge, the volume
                        // cell left of it, and the histogram grows leftward. The chart's right
                        // margin is then widened to the profile's full width plus half a bar
                        // spacing.
                        if (VolumeProfileOnRight)
                        {
                            // align right
                            priceCell.X = chartControl.CanvasRight - priceCell.Width;
                            volHistCell.X = priceCell.X - volHistCell.Width;
                            proportionCell.X = volHistCell.X - proportionCell.Width;
                            volBidRect.X = volHistCell.X - volBidRect.Width;
                            volAskRect.X = volBidRect.X - volAskRect.Width;
                            ChartControl.Properties.BarMarginRight = (int)(chartControl.CanvasRight - proportionCell.X + ChartControl.Properties.BarDistance / 2f);
                        }
                        if (VolumeProfileDisplayPrices)
                        {
                            RenderTarget.FillRectangle(priceCell, fillBgBrush);
                            RenderTarget.DrawRectangle(priceCell, gridBrush);
                            DrawString(key.ToString("F" + decimalDigits), priceCell, TextAlignment.Center, TextAlignment.Center, TextColor);
                        }

                        RenderTarget.FillRectangle(volHistCell, fillBgBrush);
                        RenderTarget.FillRectangle(volHistCell, volumeBrush2);
                        RenderTarget.DrawRectangle(volHistCell, gridBrush);

                        if (row.Volume > 0)
                        {
                            DrawString("" + row.Volume + " ", volHistCell, TextAlignment.Right, TextAlignment.Center, TextColor);
                        }

                        RenderTarget.FillRectangle(proportionCell, fillBgBrush);
                        if (isBigEnough)
                        {
                            RenderTarget.DrawRectangle(proportionCell, gridBrush);
                        }
                        else
                        {
                            using (var brush = GridColor.ToDxBrush(RenderTarget))
                            {
                                RenderTarget.DrawLine(proportionCell.TopLeft, proportionCell.BottomLeft, brush);
                            }
                        }

                        if (row.Volume > 0)
                        {                            
                            if (isBigEnough)
                            {
                                RenderTarget.FillRectangle(volBidRect, askBrush);
                                RenderTarget.DrawRectangle(volBidRect, gridBrush);
                                RenderTarget.FillRectangle(volAskRect, bidBrush);
                                RenderTarget.DrawRectangle(volAskRect, gridBrush);
                            }                                                        
                            else
                            {
                                RenderTarget.FillRectangle(volBidRect, askBrush);
                                RenderTarget.DrawLine(volBidRect.TopLeft, volBidRect.BottomLeft, gridBrush);
                                RenderTarget.FillRectangle(volAskRect, bidBrush);
                                RenderTarget.DrawLine(volAskRect.TopLeft, volAskRect.BottomLeft, gridBrush);
                            }                            
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a rectangle centred on the bar's x and on the price, with edges at the midpoints
        /// to the neighbouring bars and to the prices one ladder tick above and below. With bar x
        /// positions 100, 168 and 236 and price y values 200, 210 and 220, the result is x 134,
        /// width 68, y 205, height 10. The coordinates are truncated to whole pixels.
        /// </summary>
        protected RectangleF GetCellRectangle(ChartControl chartControl, ChartScale chartScale, int barIndex, double price)
        {
            float leftBarPixel = chartControl.GetXByBarIndex(ChartBars, barIndex - 1);
            float topPricePixel = chartScale.GetYByValue(price + LadderTickSize);

            float rightBarPixel = chartControl.GetXByBarIndex(ChartBars, barIndex);
            float bottomPricePixel = chartScale.GetYByValue(price);

            float rightBarPixel2 = chartControl.GetXByBarIndex(ChartBars, barIndex + 1);
            float bottomPricePixel2 = chartScale.GetYByValue(price - LadderTickSize);


            int x = (int)((rightBarPixel + leftBarPixel) / 2f);
            int y = (int)((topPricePixel + bottomPricePixel) / 2f);
            int x2 = (int)((rightBarPixel2 + rightBarPixel) / 2f);
            int y2 = (int)((bottomPricePixel + bottomPricePixel2) / 2f);

            return new RectangleF(x, y, x2 - x, y2 - y);
        }

        /// <summary>
        /// Render-time version of the cluster scan. It uses the same run logic over the sorted
        /// ladder but draws each cluster at once through `DrawZoneRectangle`. A closed run ends one
        /// `LadderTickSize` below the price that broke it.
        /// </summary>
        protected virtual void DetectImbalanceClusters(ChartControl chartControl, ChartScale chartScale, BarData barData, int idx, int imbalanceClusterSize, LevelDrawMode levelDrawMode, int minimalImbalanceVolume)
        {
            if (imbalanceClusterSize >= 1)
            {
                if (DisplayImbalanceClusters)
                {
                    var askseen = false;
                    var bidseen = false;
                    var consecutiveBids = 0;
                    var consecutiveAsks = 0;
                    var clusterBidStart = 0m;
                    var clusterAskStart = 0m;
                    var sortedPrices = new List<decimal>();
                    foreach (var key in barData.BarLadder.Keys)
                    {
                        sortedPrices.Add(key);
                    }
                    sortedPrices.Sort();
                    foreach (var key in sortedPrices)                   
                    {
                        if (barData.CheckAskImbalance(key, minimalImbalanceVolume))
                        {
                            if (!askseen)
                            {
                                askseen = true;
                                clusterAskStart = key;
                                consecutiveAsks = 1;
                            }
                            else
                            {
                                consecutiveAsks++;
                            }
                        }
                        else
                        {
                            if (consecutiveAsks >= imbalanceClusterSize)
                            {
                                DrawZoneRectangle(chartControl, chartScale, clusterAskStart, key - (decimal)LadderTickSize, ImbalanceClusterBoxSize, idx, (SolidColorBrush)ImbalanceClusterAskColor, ImbalanceClusterOpacity, levelDrawMode);
                            }

                            askseen = false;
                            consecutiveAsks = 0;
                        }

                        if (barData.CheckBidImbalance(key, minimalImbalanceVolume))
                        {
                            if (!bidseen)
                            {
                                bidseen = true;
                                clusterBidStart = key;
                                consecutiveBids = 1;
                            }
                            else
                            {
                                consecutiveBids++;
                            }
                        }
                        else
                        {
                            if (consecutiveBids >= imbalanceClusterSize)
                            {
                                DrawZoneRectangle(chartControl, chartScale, clusterBidStart, key - (decimal)LadderTickSize, ImbalanceClusterBoxSize, idx, (SolidColorBrush)ImbalanceClusterBidColor, ImbalanceClusterOpacity, levelDrawMode);
                            }

                            bidseen = false;
                            consecutiveBids = 0;
                        }
                    }


                    if (consecutiveAsks >= imbalanceClusterSize)
                    {
                        DrawZoneRectangle(chartControl, chartScale, clusterAskStart, sortedPrices.Last(), ImbalanceClusterBoxSize, idx, (SolidColorBrush)ImbalanceClusterAskColor, ImbalanceClusterOpacity, levelDrawMode);
                    }
                    if (consecutiveBids >= imbalanceClusterSize)
                    {
                        DrawZoneRectangle(chartControl, chartScale, clusterBidStart, sortedPrices.Last(), ImbalanceClusterBoxSize, idx, (SolidColorBrush)ImbalanceClusterBidColor, ImbalanceClusterOpacity, levelDrawMode);
                    }
                }
            }
        }

        protected void DrawImbalanceRectangle(ChartControl chartControl, ChartScale chartScale, decimal clusterStart, decimal clusterEnd, int idx, int endIdx, SolidColorBrush color, byte opacity)
        {
            FillRectangle(chartControl, chartScale, clusterStart, clusterEnd, idx, endIdx, color, opacity);
        }

        protected void DrawZoneRectangle(ChartControl chartControl, ChartScale chartScale, decimal clusterStart, decimal clusterEnd, int idx, int endIdx, SolidColorBrush color, byte opacity, bool isAsk, bool withSignalCellOutline)
        {
            FillRectangle(chartControl, chartScale, clusterStart, clusterEnd, idx, endIdx, color, opacity, isAsk, withSignalCellOutline);
        }

        /// <summary>
        /// In Fixed mode the zone covers `zoneSize` bars including its own; bar 50 with size 5 ends
        /// at bar 54. In UntilTested mode the scan looks for the first later bar on the primary
        /// series whose range contains the zone's start or end price, and the zone ends one bar
        /// before it. If no bar touches it, the loop leaves `endIdx` at the bar count. A bar lying
        /// wholly inside the zone does not count as a touch.
        /// </summary>
        protected void DrawZoneRectangle(ChartControl chartControl, ChartScale chartScale, decimal zoneStart, decimal zoneEnd, int zoneSize, int idx, SolidColorBrush color, byte opacity, LevelDrawMode levelDrawMode)
        {            
            var startCell = GetCellRectangle(chartControl, chartScale, idx, (double)zoneStart);
            var endIdx = idx + zoneSize - 1;

            if(levelDrawMode == LevelDrawMode.UntilTested)
            {
                var bars = chartControl.BarsArray[0].Bars;
                for(endIdx = idx + 1; endIdx < bars.Count; endIdx++)
                {
                    decimal high = (decimal)bars.GetHigh(endIdx);
                    decimal low = (decimal)bars.GetLow(endIdx);

                    if((high >= zoneStart && low <= zoneStart)
                        || (high >= zoneStart && low <= zoneStart)
                        || (low <= zoneEnd && high >= zoneEnd))
                    {
                        endIdx--;
                        break;
                    }
                }
            }

            var endCell = GetCellRectangle(chartControl, chartScale, endIdx, (double)zoneEnd);
            using (var gradientBrush = GetColorWithAlpha(opacity, color))
            {
                // The height runs from the lower edge of the start price's cell up to the upper
                // edge of the end price's cell, so it is negative in pixels when the end price is
                // above the start.
                RenderTarget.FillRectangle(new RectangleF(startCell.Left, startCell.Bottom, endCell.Right - startCell.Left, endCell.Top - startCell.Bottom), gradientBrush);
            }
        }

        /// <summary>
        /// Keeps the WPF colour's RGB and replaces its alpha. The caller gets a new device brush
        /// and must dispose it.
        /// </summary>
        protected SharpDX.Direct2D1.Brush GetColorWithAlpha(byte alpha, SolidColorBrush color)
        {
            return new SolidColorBrush(System.Windows.Media.Color.FromArgb(alpha, color.Color.R, color.Color.G, color.Color.B)).ToDxBrush(RenderTarget);
        }

        /// <summary>
        /// Falls back to white when the chart background is not a solid colour. When
        /// `PostponeBaseOnRender` is false, `base.OnRender` has already drawn, and this clear
        /// paints over the whole render target.
        /// </summary>
        protected virtual SharpDX.Color4 ClearBackground()
        {
            var backgroundBrush = ChartControl.Properties.ChartBackground as SolidColorBrush;
            var bgColor = SharpDX.Color4.White;
            if (backgroundBrush != null)
            {
                var c = backgroundBrush.Color;
                // Packs the alpha, blue, green and red bytes into one integer, from the high byte
                // to the low, for `Color4`'s integer constructor.
                bgColor = new SharpDX.Color4(c.A << 24 | backgroundBrush.Color.B << 16 | backgroundBrush.Color.G << 8| backgroundBrush.Color.R);
            }
            RenderTarget.Clear(bgColor);
            return bgColor;
        }

        protected void FillRectangle(ChartControl chartControl, ChartScale chartScale, decimal clusterStart, decimal clusterEnd, int idx, int endIdx, SolidColorBrush color, byte opacity)
        {
            var startCell = GetCellRectangle(chartControl, chartScale, idx, (double)clusterStart);
            var endCell = GetCellRectangle(chartControl, chartScale, endIdx, (double)clusterEnd);
            using (var gradientBrush = GetColorWithAlpha(opacity, color))
            {
                RenderTarget.FillRectangle(new RectangleF(startCell.Left, startCell.Bottom, endCell.Right - startCell.Left, endCell.Top - startCell.Bottom), gradientBrush);
            }
        }

        /// <summary>
        /// For an ask zone the fill starts at the middle of the first bar's cell. For a one-bar
        /// zone the width loses half a cell, so an ask zone fills the right half and a bid zone the
        /// left half. With cell width 68, a one-bar ask zone starts at left + 34 and is 34 wide.
        /// When `withSignalCellOutline` is set, the first bar's cell is outlined, halved whenever
        /// `drawAskCell` has a value.
        /// </summary>
        protected void FillRectangle(ChartControl chartControl, ChartScale chartScale, decimal clusterStart, decimal clusterEnd, int idx, int endIdx, SolidColorBrush color, byte opacity, bool? drawAskCell, bool withSignalCellOutline)
        {
            var startCell = GetCellRectangle(chartControl, chartScale, idx, (double)clusterStart);
            var endCell = GetCellRectangle(chartControl, chartScale, endIdx, (double)clusterEnd);
            var startOffset = drawAskCell.GetValueOrDefault() ? startCell.Width / 2 : 0;
            var endOffset = idx == endIdx ? startCell.Width / 2 : startOffset;
            using (var gradientBrush = GetColorWithAlpha(opacity, color))
            {
                RenderTarget.FillRectangle(new RectangleF(startCell.Left + startOffset, startCell.Bottom, endCell.Right - startCell.Left - endOffset, endCell.Top - startCell.Bottom), gradientBrush);
            }
            if (withSignalCellOutline)
            {
                using (var outlineBrush = color.ToDxBrush(RenderTarget))
                {
                    RenderTarget.DrawRectangle(new RectangleF(startCell.Left + startOffset, startCell.Bottom, startCell.Right - startCell.Left - (drawAskCell.HasValue ? startCell.Width / 2 : 0), endCell.Top - startCell.Bottom), outlineBrush);
                }
            }
        }

        /// <summary>
        /// Outlines the span from the start cell to the end cell with the colour at the given
        /// alpha. `widthOffset` extends the right edge by that many pixels.
        /// </summary>
        protected void DrawRectangle(ChartControl chartControl, ChartScale chartScale, decimal clusterStart, decimal clusterEnd, int idx, int endIdx, SolidColorBrush color, int width, byte opacity, int widthOffset = 0)
        {
            var startCell = GetCellRectangle(chartControl, chartScale, idx, (double)clusterStart);
            var endCell = GetCellRectangle(chartControl, chartScale, endIdx, (double)clusterEnd);
            using (var gradientBrush = GetColorWithAlpha(opacity, color))
                RenderTarget.DrawRectangle(new RectangleF(startCell.Left, startCell.Bottom, endCell.Right - startCell.Left + widthOffset, endCell.Top - startCell.Bottom), gradientBrush, width);
        }

        /// <summary>
        /// The `#` placeholders print only significant digits and no leading zero, so 0.25 becomes
        /// ".25" (2 places), 0.00001 becomes ".00001" (5 places), and 1.0 becomes "1" (0 places).
        /// </summary>
        protected int GetPriceDecimalPlaces(double tickSize)
        {
            var ts = tickSize.ToString("###########.############################", CultureInfo.InvariantCulture);
            var numberOfDecimalPlaces = 0;
            if (ts.IndexOf(".") != -1)
            {
                numberOfDecimalPlaces = ts.Substring(ts.IndexOf(".") + 1).Length;
            }
            else
            {
                numberOfDecimalPlaces = 0;
            }
            return numberOfDecimalPlaces;
        }

        [XmlIgnore]
        [Browsable(false)]
        public bool DisplayCryptoVolume => Instrument?.MasterInstrument != null && UseCryptoCurrencyVolume && Instrument.MasterInstrument.InstrumentType == InstrumentType.Crypto;

        /// <summary>
        /// Decides whether `base.OnRender` runs before or after the footprint. Running it after
        /// keeps the platform's own drawing from being wiped by `ClearBackground`.
        /// </summary>
        protected bool PostponeBaseOnRender { get; set; }

        /// <summary>
        /// Returns at once during hit testing. Otherwise it clears the background and asks the
        /// subclass to render, using the session that holds the last visible bar. Exceptions are
        /// printed and logged as warnings, so one failed frame does not stop later renders.
        /// </summary>
        protected override void OnRender(ChartControl chartControl, ChartScale chartScale)
        {
            if (IsInHitTest)
            {
                return;
            }
            try
            {
                if (!PostponeBaseOnRender)
                {
                    base.OnRender(chartControl, chartScale);
                }

                var bgColor = ClearBackground();
                
                RenderChart(chartControl, chartScale, _processor.GetSessionData(Time.GetValueAt(ChartBars.ToIndex)), bgColor);
                if (PostponeBaseOnRender)
                {
                    base.OnRender(chartControl, chartScale);
                }
            }
            catch (Exception e)
            {
                Print(e.Message + Environment.NewLine + e.StackTrace);
                NinjaScript.Log(e.Message + Environment.NewLine + e.StackTrace, LogLevel.Warning);
            }
        }

        /// <summary>
        /// Used on both axes by the alignment table. For vertical placement, Left means top and
        /// Right means bottom.
        /// </summary>
        protected enum TextAlignment
        {
            Left,
            Center,
            Right
        }

        public enum TickSizeEnum
        {
            Futures,

            [Description("FX - no JPY pairs")]
            FxNoJpyPairs,

            [Description("FX - JPY pairs")]
            FxJpyPairs,

            [Description("Custom")]
            Custom
        }

        /// <summary>
        /// Key into `_barRenderers`. Each of its values has a renderer built in `OnCellTextChange`,
        /// so the lookup by `LadderType` cannot miss.
        /// </summary>
        public enum LadderTypeEnum
        {
            Bar,
            Candle
        }
    }
}
