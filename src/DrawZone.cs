/*
 * Holds one price zone tied to a bar: a price range from StartPrice to EndPrice, the bar it starts
 * on, the bar it ends on, an optional ask or bid side and the bar's data. ZoneManager sets
 * BarIndexEnd when a later bar trades into the zone.
 */
#region Using declarations
using System.Xml.Serialization;

using NinjaTrader;
using NinjaTrader.Data;
using NinjaTrader.Gui.Tools;

using SharpDX;
using SharpDX.Direct2D1;
using NinjaTrader.NinjaScript;
using NinjaTrader.Cbi;
using NinjaTrader.Gui;
using SharpDX.DirectWrite;
#endregion

namespace NinjaTrader.NinjaScript.Indicators
{
	public class DrawZone
	{
		public const int OpenEnd = -1;
		
		public decimal StartPrice { get; private set; }
		public decimal EndPrice { get; private set; }
		public int BarIndex { get; private set; }
		public int BarIndexEnd { get; set; }
		public bool? IsAsk { get; private set; }
		public BarData BarData { get; private set; }	

		/// <summary>
		/// The five-argument constructor leaves BarIndexEnd at 0; this overload fills the other
		/// fields through that constructor, then sets the end bar.
		/// </summary>
		public DrawZone(decimal startPrice, decimal endPrice, int barindex, int barindexEnd, bool? isAsk, BarData barData) : this(startPrice, endPrice, barindex, isAsk, barData)
		{
			BarIndexEnd = barindexEnd;
		}
		
		public DrawZone(decimal startPrice, decimal endPrice, int barindex, bool? isAsk, BarData barData)
		{
			StartPrice = startPrice;
			EndPrice = endPrice;
			BarIndex = barindex;
			IsAsk = isAsk;
			BarData = barData;
			
		}
	}
}
