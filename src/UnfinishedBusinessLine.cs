/*
 * Records a price level from a given bar, marked as high or low unfinished business, with that
 * bar's data. Only BarIndexEnd can change after construction, so the line's end can move while its
 * price and start stay fixed.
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
	public class UnfinishedBusinessLine
	{
		public decimal Price { get; private set; }
		public int BarIndex { get; private set; }
		public int BarIndexEnd { get; set; }
		public bool IsHighUnfinishedBusiness { get; private set; }
		public BarData BarData { get; private set; }	

		public UnfinishedBusinessLine(decimal price, int barindex, bool isHighUnfinishedBusiness, BarData barData)
		{
			Price = price;
			BarIndex = barindex;
			IsHighUnfinishedBusiness = isHighUnfinishedBusiness;
			BarData = barData;
		}
	}
}
