/*
 * Bundles the display settings for one feature's zones: whether it is on, its order, draw mode,
 * one-sided drawing, buy, sell and doji colors, size, opacity, name overrides, outline-only mode
 * and start offset. It holds no logic of its own.
 */
using System.Windows.Media;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript;

namespace NinjaTrader.NinjaScript.Indicators
{
	public class ZoneManagerSettings
	{
		public bool Enable { get; set; }
		public int Order { get; set; }
		public LevelDrawMode DrawMode { get; set; }
		public bool DrawOnlyOneSide { get; set; }
		public bool InverseOneSideDrawing { get; set; }
		public Brush ColorSell { get; set; }
		public Brush ColorBuy { get; set; }
		public int ZoneSize { get; set; }
		public byte ZoneOpacity { get; set; }
		public string BuyingNameOverride { get; set; }
		public string SellingNameOverride { get; set; }
		public bool KeepPlotsTransparent { get; set; }
		public Brush ColorDoji { get; set; }
		public bool OutlineOnly { get; set; }
		public int DrawStartOffset { get; set; }
	}
}
