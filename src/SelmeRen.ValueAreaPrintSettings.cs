/*
 * Exposes the indicator's user-editable settings for several features: Prominent POC levels 2 and
 * 3, value area, engulfing value area, zero print and thin prints. Most properties read and write
 * fields of a per-feature settings object fetched from _featureSettings, either by a Feature…
 * constant or by a string key. The property grid and the drawing code therefore share one copy of
 * each value. Every Brush is marked XmlIgnore and paired with a hidden string twin that converts
 * through Serialize.BrushToString and Serialize.StringToBrush, so workspace XML stores the colour
 * as text and rebuilds the brush on load. Series properties are read-only name lookups into
 * _allSeries, kept out of both the grid and the XML. Each accessor dereferences its
 * _featureSettings entry, so that entry must exist before the grid or the deserializer touches any
 * of these properties.
 */
#region Using declarations

using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Tools;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;



#endregion

namespace NinjaTrader.NinjaScript.Indicators
{
    public partial class SelmeRen : SelreRaFootprintBase
    {
        #region Prominent POC Level 2

        /// <summary>
        /// The getter and setter go straight to ColorBuy on the level 2 settings object, so a
        /// colour picked here is what the renderer reads. XmlIgnore keeps the Brush object itself
        /// out of the XML; the Serialize twin below persists it.
        /// </summary>
        [XmlIgnore]
        [Display(Name = "Buying Zone Color", GroupName = "Prominent POC - Level 2", Order = 12)]
        public Brush BuyingProminentPocLevel2ZoneColor
        {
            get { return _featureSettings[FeatureProminentPocLevel2].ColorBuy; }
            set { _featureSettings[FeatureProminentPocLevel2].ColorBuy = value; } 
        }

        /// <summary>
        /// Hidden string twin of the buying colour. On save, the getter turns the current ColorBuy
        /// into text. On load, the setter parses that text back into a Brush and writes it into the
        /// same ColorBuy slot. The visible property and this one can never disagree.
        /// </summary>
        [Browsable(false)]
        public string BuyingProminentPocLevel2ZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings[FeatureProminentPocLevel2].ColorBuy); }
            set { _featureSettings[FeatureProminentPocLevel2].ColorBuy = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Selling-side counterpart of the buying colour. It writes ColorSell on the same level 2
        /// settings object.
        /// </summary>
        [XmlIgnore]
        [Display(Name = "Selling Zone Color", GroupName = "Prominent POC - Level 2", Order = 13)]
        public Brush SellingProminentPocLevel2ZoneColor
        {
            get { return _featureSettings[FeatureProminentPocLevel2].ColorSell; }
            set { _featureSettings[FeatureProminentPocLevel2].ColorSell = value; }
        }

        /// <summary>
        /// Persists ColorSell as text through the same BrushToString/StringToBrush round trip as
        /// the buying twin.
        /// </summary>
        [Browsable(false)]
        public string SellingProminentPocLevel2ZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings[FeatureProminentPocLevel2].ColorSell); }
            set { _featureSettings[FeatureProminentPocLevel2].ColorSell = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Range(0, 100) is only attribute metadata; the setter stores the byte as given. A value
        /// assigned from code, such as 200, lands in ZoneOpacity unchanged, although the byte type
        /// itself caps values at 255.
        /// </summary>
        [Range(0, 100)]
        [Display(Name = "Color Opacity", GroupName = "Prominent POC - Level 2", Order = 14)]
        public byte ProminentPocLevel2ZoneColorOpacity
        {
            get { return _featureSettings[FeatureProminentPocLevel2].ZoneOpacity; }
            set { _featureSettings[FeatureProminentPocLevel2].ZoneOpacity = value; }
        }

        /// <summary>
        /// ZoneSize is stored with no clamping, so zero or negative values pass through to whatever
        /// code reads ZoneSize.
        /// </summary>
        [Display(Name = "Zone Size", GroupName = "Prominent POC - Level 2", Order = 15)]
        public int ProminentPocLevel2ZoneSize
        {
            get { return _featureSettings[FeatureProminentPocLevel2].ZoneSize; }
            set { _featureSettings[FeatureProminentPocLevel2].ZoneSize = value; }
        }

        /// <summary>
        /// Read-only lookup of a computed output series by its exact registered name; a mismatch in
        /// the string breaks the lookup. It is hidden from the grid and the XML because it holds
        /// results, not settings.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> ProminentPocLevel2Buy { get { return _allSeries["Prominent POC Level 2 Buy"]; } }

        /// <summary>
        /// Selling-side output series for level 2, fetched the same way under its own name.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> ProminentPocLevel2Sell { get { return _allSeries["Prominent POC Level 2 Sell"]; } }
        #endregion

        #region Prominent POC Level 3

        /// <summary>
        /// Level 3 settings follow the level 2 pattern but use the FeatureProminentPocLevel3 key.
        /// They also add per-level parameters stored in plain arrays at index 2.
        /// </summary>
        [Display(Name = "Enable Prominent POC Level 3", GroupName = "Prominent POC - Level 3", Order = 0)]
        public bool EnableProminentPocLevel3
        {
            get { return _featureSettings[FeatureProminentPocLevel3].Enable; }
            set { _featureSettings[FeatureProminentPocLevel3].Enable = value; }
        }

        /// <summary>
        /// Index 2 is the level 3 slot in _lookBackBars. The setter clamps negatives to zero, so -5
        /// is stored as 0 and 12 stays 12. This property shares Order 0 with the enable flag.
        /// </summary>
        [Display(Name = "Look Back Bars", GroupName = "Prominent POC - Level 3", Order = 0)]
        public int ProminentPocLevel3LookBackBars
        {
            get { return _lookBackBars[2]; }
            set { _lookBackBars[2] = Math.Max(0, value); } 
        }

        /// <summary>
        /// Index 2 of _POCDistance holds level 3's strength. The setter forces a minimum of 1, so 0
        /// or -3 both become 1 and 4 stays 4; code reading this slot can rely on a positive value.
        /// </summary>
        [Display(Name = "POC strength", GroupName = "Prominent POC - Level 3", Order = 1)]
        public int ProminentPocLevel3POCDistance
        {
            get { return _POCDistance[2]; }
            set { _POCDistance[2] = Math.Max(1, value); } 
        }

        /// <summary>
        /// Level 3 delta flag, stored at index 2 of _checkDelta, alongside the other per-level
        /// arrays.
        /// </summary>
        [Display(Name = "Check Delta", GroupName = "Prominent POC - Level 3", Order = 2)]
        public bool ProminentPocLevel3CheckDelta
        {
            get { return _checkDelta[2]; }
            set { _checkDelta[2] = value; } 
        }

        /// <summary>
        /// The draw mode lives on the level 3 settings object, not in an array, because it is read
        /// alongside the colours and size.
        /// </summary>
        [Display(Name = "Draw Mode", GroupName = "Prominent POC - Level 3", Order = 11)]
        public LevelDrawMode ProminentPocLevel3DrawMode
        {
            get { return _featureSettings[FeatureProminentPocLevel3].DrawMode; }
            set { _featureSettings[FeatureProminentPocLevel3].DrawMode = value; }
        }

        /// <summary>
        /// Writes ColorBuy on the level 3 settings object. As with level 2, the Brush is
        /// XmlIgnore'd and persisted by its string twin.
        /// </summary>
        [XmlIgnore]
        [Display(Name = "Buying Zone Color", GroupName = "Prominent POC - Level 3", Order = 12)]
        public Brush BuyingProminentPocLevel3ZoneColor
        {
            get { return _featureSettings[FeatureProminentPocLevel3].ColorBuy; }
            set { _featureSettings[FeatureProminentPocLevel3].ColorBuy = value; }
        }

        /// <summary>
        /// Text round trip for the level 3 buying colour, targeting the same ColorBuy field as the
        /// visible property.
        /// </summary>
        [Browsable(false)]
        public string BuyingProminentPocLevel3ZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings[FeatureProminentPocLevel3].ColorBuy); }
            set { _featureSettings[FeatureProminentPocLevel3].ColorBuy = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// The order of attributes does not matter; this property behaves like the buying colour
        /// but targets ColorSell.
        /// </summary>
        [Display(Name = "Selling Zone Color", GroupName = "Prominent POC - Level 3", Order = 13)]
        [XmlIgnore]
        public Brush SellingProminentPocLevel3ZoneColor
        {
            get { return _featureSettings[FeatureProminentPocLevel3].ColorSell; }
            set { _featureSettings[FeatureProminentPocLevel3].ColorSell = value; }
        }

        /// <summary>
        /// Text round trip for the level 3 selling colour.
        /// </summary>
        [Browsable(false)]
        public string SellingProminentPocLevel3ZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings[FeatureProminentPocLevel3].ColorSell); }
            set { _featureSettings[FeatureProminentPocLevel3].ColorSell = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Same rule as level 2: the Range attribute documents 0–100, but the setter writes
        /// whatever byte it receives.
        /// </summary>
        [Range(0, 100)]
        [Display(Name = "Color Opacity", GroupName = "Prominent POC - Level 3", Order = 14)]
        public byte ProminentPocLevel3ZoneColorOpacity
        {
            get { return _featureSettings[FeatureProminentPocLevel3].ZoneOpacity; }
            set { _featureSettings[FeatureProminentPocLevel3].ZoneOpacity = value; }
        }

        /// <summary>
        /// Level 3 zone size, stored unclamped on the settings object.
        /// </summary>
        [Display(Name = "Zone Size", GroupName = "Prominent POC - Level 3", Order = 15)]
        public int ProminentPocLevel3ZoneSize
        {
            get { return _featureSettings[FeatureProminentPocLevel3].ZoneSize; }
            set { _featureSettings[FeatureProminentPocLevel3].ZoneSize = value; }
        }

        /// <summary>
        /// Output series for level 3 buying, looked up by its exact name in _allSeries.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> ProminentPocLevel3Buy { get { return _allSeries["Prominent POC Level 3 Buy"]; } }

        /// <summary>
        /// Output series for level 3 selling, looked up by name and hidden like the others.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public Series<double> ProminentPocLevel3Sell { get { return _allSeries["Prominent POC Level 3 Sell"]; } }
        #endregion

        #region Value Area

        /// <summary>
        /// From here on, sections key _featureSettings by string literals such as "Value Area".
        /// Every accessor in a section must repeat the key exactly; a typo would point at a
        /// different entry or none.
        /// </summary>
        [Display(Name = "Enable Value Area", GroupName = "Value Area", Order = 0)]
        public bool EnableValueArea
        {
            get { return _featureSettings["Value Area"].Enable; }
            set { _featureSettings["Value Area"].Enable = value; }
        }

        /// <summary>
        /// Draw mode for the value area, stored on the shared "Value Area" settings object.
        /// </summary>
        [Display(Name = "Value Area Draw Mode", GroupName = "Value Area", Order = 2)]
        public LevelDrawMode ValueAreaDrawMode
        {
            get { return _featureSettings["Value Area"].DrawMode; }
            set { _featureSettings["Value Area"].DrawMode = value; }
        }
		
		/// <summary>
		/// The doji colour uses the ColorDoji slot, a third colour beside ColorBuy and ColorSell,
		/// which the POC sections above never set.
		/// </summary>
		[Display(Name = "Value Area Color (Doji Candles)", GroupName = "Value Area", Order = 3)]
        [XmlIgnore]
        public Brush ValueAreaColor
        {
            get { return _featureSettings["Value Area"].ColorDoji; }
            set { _featureSettings["Value Area"].ColorDoji = value; }
        }

        /// <summary>
        /// Persists ColorDoji as text, so the doji fill survives a save and reload like the other
        /// colours.
        /// </summary>
        [Browsable(false)]
        public string ValueAreaColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings["Value Area"].ColorDoji); }
            set { _featureSettings["Value Area"].ColorDoji = Serialize.StringToBrush(value); }
        }
		
		/// <summary>
		/// The outline colours are plain auto-properties on the indicator, not fields of the
		/// settings object. Code that draws outlines must read these properties directly, since the
		/// settings object has no copy.
		/// </summary>
		[Display(Name = "Value Area Outline Color (Doji Candles)", GroupName = "Value Area", Order = 4)]
        [XmlIgnore]
        public Brush ValueAreaOutlineColor { get; set; }

        /// <summary>
        /// Persists the auto-property outline brush through the same string round trip used for
        /// settings-object colours.
        /// </summary>
        [Browsable(false)]
        public string ValueAreaOutlineColorSerialize
        {
            get { return Serialize.BrushToString(this.ValueAreaOutlineColor); }
            set { this.ValueAreaOutlineColor = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Up-candle fill colour, stored as ColorBuy on the "Value Area" settings object.
        /// </summary>
        [Display(Name = "Bullish Value Area Zone Color (Up Candles)", GroupName = "Value Area", Order = 5)]
        [XmlIgnore]
        public Brush BuyingValueAreaZoneColor
        {
            get { return _featureSettings["Value Area"].ColorBuy; }
            set { _featureSettings["Value Area"].ColorBuy = value; }
        }

        /// <summary>
        /// Text round trip for the up-candle fill.
        /// </summary>
        [Browsable(false)]
        public string BuyingValueAreaZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings["Value Area"].ColorBuy); }
            set { _featureSettings["Value Area"].ColorBuy = Serialize.StringToBrush(value); }
        }
		
		/// <summary>
		/// Up-candle outline, kept as an auto-property like the doji outline.
		/// </summary>
		[Display(Name = "Bullish Value Area Outline Color (Up Candles)", GroupName = "Value Area", Order = 6)]
        [XmlIgnore]
        public Brush BuyingValueAreaOutlineColor { get; set; }

        /// <summary>
        /// Saves and restores the up-candle outline brush as text.
        /// </summary>
        [Browsable(false)]
        public string BuyingValueAreaOutlineColorSerialize
        {
            get { return Serialize.BrushToString(this.BuyingValueAreaOutlineColor); }
            set { this.BuyingValueAreaOutlineColor = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Down-candle fill, stored as ColorSell on the "Value Area" settings object. Its Order
        /// values jump to 13 and up, so it sorts after the up-candle entries in the grid.
        /// </summary>
        [Display(Name = "Bearish Value Area Zone Color (Down Candles)", GroupName = "Value Area", Order = 13)]
        [XmlIgnore]
        public Brush SellingValueAreaZoneColor
        {
            get { return _featureSettings["Value Area"].ColorSell; }
            set { _featureSettings["Value Area"].ColorSell = value; }
        }

        /// <summary>
        /// Text round trip for the down-candle fill.
        /// </summary>
        [Browsable(false)]
        public string SellingValueAreaZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings["Value Area"].ColorSell); }
            set { _featureSettings["Value Area"].ColorSell = Serialize.StringToBrush(value); }
        }
		
		/// <summary>
		/// Down-candle outline, kept as an auto-property on the indicator.
		/// </summary>
		[Display(Name = "Bearish Value Area Outline Color (Down Candles)", GroupName = "Value Area", Order = 14)]
        [XmlIgnore]
        public Brush SellingValueAreaOutlineColor { get; set; }

        /// <summary>
        /// Saves and restores the down-candle outline as text.
        /// </summary>
        [Browsable(false)]
        public string SellingValueAreaOutlineColorSerialize
        {
            get { return Serialize.BrushToString(this.SellingValueAreaOutlineColor); }
            set { this.SellingValueAreaOutlineColor = Serialize.StringToBrush(value); }
        }


        /// <summary>
        /// Opacity for the value area zones. It is stored as given, like the other opacity setters.
        /// </summary>
        [Range(0, 100)]
        [Display(Name = "Value Area Color Opacity", GroupName = "Value Area", Order = 15)]
        public byte ValueAreaZoneColorOpacity
        {
            get { return _featureSettings["Value Area"].ZoneOpacity; }
            set { _featureSettings["Value Area"].ZoneOpacity = value; }
        }

        /// <summary>
        /// Zone size for the value area, stored unclamped.
        /// </summary>
        [Display(Name = "Value Area Zone Size", GroupName = "Value Area", Order = 16)]
        public int ValueAreaZoneSize
        {
            get { return _featureSettings["Value Area"].ZoneSize; }
            set { _featureSettings["Value Area"].ZoneSize = value; }
        }

        /// <summary>
        /// The names cross over here: ValueAreaBuy returns the series registered as "Value Area
        /// Low", and ValueAreaSell below returns "Value Area High". A caller must use this mapping,
        /// not guess from the property name.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> ValueAreaBuy { get { return _allSeries["Value Area Low"]; } }

        /// <summary>
        /// Returns the "Value Area High" series, paired with ValueAreaBuy above.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public Series<double> ValueAreaSell { get { return _allSeries["Value Area High"]; } }

        #endregion

        #region Value Area - Engulfing Candles

        /// <summary>
        /// Engulfing value area settings sit under their own "Engulfing Value Area" key, separate
        /// from the plain value area. Toggling one does not affect the other.
        /// </summary>
        [Display(Name = "Enable Engulfing Value Area", GroupName = "Engulfing Value Area", Order = 0)]
        public bool EnableEngulfingValueArea
        {
            get { return _featureSettings["Engulfing Value Area"].Enable; }
            set { _featureSettings["Engulfing Value Area"].Enable = value; }
        }

        /// <summary>
        /// Draw mode for the engulfing value area.
        /// </summary>
        [Display(Name = "Engulfing Value Area Draw Mode", GroupName = "Engulfing Value Area", Order = 11)]
        public LevelDrawMode EngulfingValueAreaDrawMode
        {
            get { return _featureSettings["Engulfing Value Area"].DrawMode; }
            set { _featureSettings["Engulfing Value Area"].DrawMode = value; }
        }

        /// <summary>
        /// Bullish fill colour, stored as ColorBuy on the engulfing settings object.
        /// </summary>
        [Display(Name = "Bullish Engulfing Value Area Zone Color", GroupName = "Engulfing Value Area", Order = 12)]
        [XmlIgnore]
        public Brush BuyingEngulfingValueAreaZoneColor
        {
            get { return _featureSettings["Engulfing Value Area"].ColorBuy; }
            set { _featureSettings["Engulfing Value Area"].ColorBuy = value; }
        }
		
		/// <summary>
		/// The bullish outline is an indicator auto-property, persisted by the twin that follows.
		/// </summary>
		[Display(Name = "Bullish Engulfing Value Area Outline Color", GroupName = "Engulfing Value Area", Order = 13)]
        [XmlIgnore]
        public Brush BullishEngulfingValueAreaOutlineColor { get; set; }

        /// <summary>
        /// Text round trip for the bullish engulfing outline.
        /// </summary>
        [Browsable(false)]
        public string BullishEngulfingValueAreaOutlineColorSerialize
        {
            get { return Serialize.BrushToString(this.BullishEngulfingValueAreaOutlineColor); }
            set { this.BullishEngulfingValueAreaOutlineColor = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Text round trip for the bullish engulfing fill, writing ColorBuy on the engulfing entry.
        /// </summary>
        [Browsable(false)]
        public string BuyingEngulfingValueAreaZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings["Engulfing Value Area"].ColorBuy); }
            set { _featureSettings["Engulfing Value Area"].ColorBuy = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Bearish fill colour, stored as ColorSell on the engulfing settings object.
        /// </summary>
        [Display(Name = "Bearish Engulfing Value Area Zone Color", GroupName = "Engulfing Value Area", Order = 14)]
        [XmlIgnore]
        public Brush SellingEngulfingValueAreaZoneColor
        {
            get { return _featureSettings["Engulfing Value Area"].ColorSell; }
            set { _featureSettings["Engulfing Value Area"].ColorSell = value; }
        }

        /// <summary>
        /// Text round trip for the bearish engulfing fill.
        /// </summary>
        [Browsable(false)]
        public string SellingEngulfingValueAreaZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings["Engulfing Value Area"].ColorSell); }
            set { _featureSettings["Engulfing Value Area"].ColorSell = Serialize.StringToBrush(value); }
        }
		
		/// <summary>
		/// The bearish outline is likewise an auto-property outside the settings object.
		/// </summary>
		[Display(Name = "Bearish Engulfing Value Area Outline Color", GroupName = "Engulfing Value Area", Order = 15)]
        [XmlIgnore]
        public Brush BearishEngulfingValueAreaOutlineColor { get; set; }

        /// <summary>
        /// Saves and restores the bearish engulfing outline as text.
        /// </summary>
        [Browsable(false)]
        public string BearishEngulfingValueAreaOutlineColorSerialize
        {
            get { return Serialize.BrushToString(this.BearishEngulfingValueAreaOutlineColor); }
            set { this.BearishEngulfingValueAreaOutlineColor = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Opacity for engulfing zones; the setter does no range check.
        /// </summary>
        [Range(0, 100)]
        [Display(Name = "Engulfing Value Area Color Opacity", GroupName = "Engulfing Value Area", Order = 16)]
        public byte EngulfingValueAreaZoneColorOpacity
        {
            get { return _featureSettings["Engulfing Value Area"].ZoneOpacity; }
            set { _featureSettings["Engulfing Value Area"].ZoneOpacity = value; }
        }

        /// <summary>
        /// Zone size for engulfing zones, stored unclamped.
        /// </summary>
        [Display(Name = "Engulfing Value Area Zone Size", GroupName = "Engulfing Value Area", Order = 17)]
        public int EngulfingValueAreaZoneSize
        {
            get { return _featureSettings["Engulfing Value Area"].ZoneSize; }
            set { _featureSettings["Engulfing Value Area"].ZoneSize = value; }
        }

        /// <summary>
        /// Engulfing buy output series, fetched by exact name.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public Series<double> EngulfingValueAreaBuy { get { return _allSeries["Engulfing Value Area Buy"]; } }

        /// <summary>
        /// Engulfing sell output series, fetched by exact name.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public Series<double> EngulfingValueAreaSell { get { return _allSeries["Engulfing Value Area Sell"]; } }

        #endregion

        #region Zero Print

        /// <summary>
        /// Zero print settings are keyed by "Zero Print".
        /// </summary>
        [Display(Name = "Enable Zero Print", GroupName = "Zero Print", Order = 0)]
        public bool EnableZeroPrint
        {
            get { return _featureSettings["Zero Print"].Enable; }
            set { _featureSettings["Zero Print"].Enable = value; }
        }

        /// <summary>
        /// The swing-filter flag is an auto-property on the indicator, not part of the settings
        /// object. Being a plain bool, it serializes directly with no twin.
        /// </summary>
        [Display(Name = "Enable Swing Filter", GroupName = "Zero Print", Order = 5)]
        public bool ZeroPrintUseLookBack { get; set; }

        /// <summary>
        /// Draw mode for zero print zones.
        /// </summary>
        [Display(Name = "Zero Print Draw Mode", GroupName = "Zero Print", Order = 11)]
        public LevelDrawMode ZeroPrintDrawMode
        {
            get { return _featureSettings["Zero Print"].DrawMode; }
            set { _featureSettings["Zero Print"].DrawMode = value; }
        }

        /// <summary>
        /// Buying colour, stored as ColorBuy on the "Zero Print" entry.
        /// </summary>
        [Display(Name = "Buying Zero Print Zone Color", GroupName = "Zero Print", Order = 12)]
        [XmlIgnore]
        public Brush BuyingZeroPrintZoneColor
        {
            get { return _featureSettings["Zero Print"].ColorBuy; }
            set { _featureSettings["Zero Print"].ColorBuy = value; }
        }

        /// <summary>
        /// Text round trip for the zero print buying colour.
        /// </summary>
        [Browsable(false)]
        public string BuyingZeroPrintZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings["Zero Print"].ColorBuy); }
            set { _featureSettings["Zero Print"].ColorBuy = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Selling colour, stored as ColorSell on the "Zero Print" entry.
        /// </summary>
        [Display(Name = "Selling Zero Print Zone Color", GroupName = "Zero Print", Order = 13)]
        [XmlIgnore]
        public Brush SellingZeroPrintZoneColor
        {
            get { return _featureSettings["Zero Print"].ColorSell; }
            set { _featureSettings["Zero Print"].ColorSell = value; }
        }

        /// <summary>
        /// Text round trip for the zero print selling colour.
        /// </summary>
        [Browsable(false)]
        public string SellingZeroPrintZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings["Zero Print"].ColorSell); }
            set { _featureSettings["Zero Print"].ColorSell = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Opacity for zero print zones, stored as given.
        /// </summary>
        [Display(Name = "Zero Print Color Opacity", GroupName = "Zero Print", Order = 14)]
        [Range(0, 100)]
        public byte ZeroPrintZoneColorOpacity
        {
            get { return _featureSettings["Zero Print"].ZoneOpacity; }
            set { _featureSettings["Zero Print"].ZoneOpacity = value; }
        }

        /// <summary>
        /// Zone size for zero print zones, stored unclamped.
        /// </summary>
        [Display(Name = "Zero Print Zone Size", GroupName = "Zero Print", Order = 15)]
        public int ZeroPrintZoneSize
        {
            get { return _featureSettings["Zero Print"].ZoneSize; }
            set { _featureSettings["Zero Print"].ZoneSize = value; }
        }

        /// <summary>
        /// Zero print buy output series, fetched by exact name.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public Series<double> ZeroPrintBuy { get { return _allSeries["Zero Print Buy"]; } }

        /// <summary>
        /// Zero print sell output series, fetched by exact name.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public Series<double> ZeroPrintSell { get { return _allSeries["Zero Print Sell"]; } }

        #endregion

        #region ThinPrint

        /// <summary>
        /// Thin print settings are keyed by "Thin Prints".
        /// </summary>
        [Display(Name = "Enable Thin Prints", GroupName = "Thin Prints", Order = 0)]
        public bool EnableThinPrints
        {
            get { return _featureSettings["Thin Prints"].Enable; }
            set { _featureSettings["Thin Prints"].Enable = value; }
        }

        /// <summary>
        /// Like the zero print filter, this flag is an auto-property held on the indicator, not in
        /// the settings entry.
        /// </summary>
        [Display(Name = "Enable Swing Filter", GroupName = "Thin Prints", Order = 5)]
        public bool ThinPrintsUseLookBack { get; set; }

        /// <summary>
        /// The volume ceiling is a plain int with no clamping, so zero or negative values are
        /// stored as entered.
        /// </summary>
        [Display(Name = "Thin Prints Maximum Volume", GroupName = "Thin Prints", Order = 10)]
        public int ThinPrintsMaximumVolume { get; set; }

        /// <summary>
        /// Draw mode for thin print zones.
        /// </summary>
        [Display(Name = "Thin Prints Draw Mode", GroupName = "Thin Prints", Order = 11)]
        public LevelDrawMode ThinPrintsDrawMode
        {
            get { return _featureSettings["Thin Prints"].DrawMode; }
            set { _featureSettings["Thin Prints"].DrawMode = value; }
        }

        /// <summary>
        /// Buying colour, stored as ColorBuy on the "Thin Prints" entry.
        /// </summary>
        [XmlIgnore]
        [Display(Name = "Buying Thin Prints Zone Color", GroupName = "Thin Prints", Order = 12)]
        public Brush BuyingThinPrintsZoneColor
        {
            get { return _featureSettings["Thin Prints"].ColorBuy; }
            set { _featureSettings["Thin Prints"].ColorBuy = value; }
        }

        /// <summary>
        /// Text round trip for the thin prints buying colour.
        /// </summary>
        [Browsable(false)]
        public string BuyingThinPrintsZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings["Thin Prints"].ColorBuy); }
            set { _featureSettings["Thin Prints"].ColorBuy = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Selling colour, stored as ColorSell on the "Thin Prints" entry.
        /// </summary>
        [Display(Name = "Selling Thin Prints Zone Color", GroupName = "Thin Prints", Order = 13)]
        [XmlIgnore]
        public Brush SellingThinPrintsZoneColor
        {
            get { return _featureSettings["Thin Prints"].ColorSell; }
            set { _featureSettings["Thin Prints"].ColorSell = value; }
        }

        /// <summary>
        /// Text round trip for the thin prints selling colour.
        /// </summary>
        [Browsable(false)]
        public string SellingThinPrintsZoneColorSerialize
        {
            get { return Serialize.BrushToString(_featureSettings["Thin Prints"].ColorSell); }
            set { _featureSettings["Thin Prints"].ColorSell = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Opacity for thin print zones, stored as given.
        /// </summary>
        [Display(Name = "Thin Prints Color Opacity", GroupName = "Thin Prints", Order = 14)]
        [Range(0, 100)]
        public byte ThinPrintsZoneColorOpacity
        {
            get { return _featureSettings["Thin Prints"].ZoneOpacity; }
            set { _featureSettings["Thin Prints"].ZoneOpacity = value; }
        }

        /// <summary>
        /// Zone size for thin print zones, stored unclamped.
        /// </summary>
        [Display(Name = "Thin Prints Zone Size", GroupName = "Thin Prints", Order = 15)]
        public int ThinPrintsZoneSize
        {
            get { return _featureSettings["Thin Prints"].ZoneSize; }
            set { _featureSettings["Thin Prints"].ZoneSize = value; }
        }

        /// <summary>
        /// The count threshold is an indicator auto-property with no bounds applied.
        /// </summary>
        [Display(Name = "Multiple Thin Prints Threshold", GroupName = "Thin Prints", Order = 16)]
        public int MultipleThinPrintsThreshold { get; set; }


        /// <summary>
        /// Outline brush for bars with multiple buying thin prints. It is held on the indicator,
        /// not in the settings entry.
        /// </summary>
        [Display(Name = "Multiple Buying Thin Prints In Bar Outline", GroupName = "Thin Prints", Order = 17)]
        [XmlIgnore]
        public Brush MultipleBuyingThinPrintsOutline { get; set; }

        /// <summary>
        /// Persists the multiple-buying outline through the text round trip.
        /// </summary>
        [Browsable(false)]
        public string MultipleBuyingThinPrintsOutlineSerialize
        {
            get { return Serialize.BrushToString(MultipleBuyingThinPrintsOutline); }
            set { MultipleBuyingThinPrintsOutline = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Selling-side outline brush for bars with multiple thin prints, held as an indicator
        /// auto-property and excluded from direct XML serialization.
        /// </summary>
        [Display(Name = "Multiple Selling Thin Prints In Bar Outline", GroupName = "Thin Prints", Order = 18)]
        [XmlIgnore]
        public Brush MultipleSellingThinPrintsOutline { get; set; }

        #endregion
    }
}
