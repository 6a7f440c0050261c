/*
 * Value-type record pairing one market data event with its data type, volume and a bar index.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using NinjaTrader.Data;
namespace NinjaTrader.NinjaScript.Indicators
{
    internal struct TickData
	{
		public MarketDataEventArgs Data;
		public MarketDataType DataType;
		public int CurrentBar;
		public long Volume;
		// Constructor.
		public TickData(int _CurrentBar, MarketDataEventArgs _Data, MarketDataType _DataType, long _Volume)
		{           
			this.CurrentBar = _CurrentBar;
			this.Data = _Data;
			this.DataType = _DataType;
			this.Volume = _Volume; 
		}
	}
}
