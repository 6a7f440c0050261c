/*
 * Keeps session-wide aggregates: a price-keyed volume profile plus running maxima and minima of
 * per-bar figures. UpdateValues takes a bar's order flow data and one trade. It widens each
 * extreme, adds the trade volume to the profile on the bid, ask or between side, and then sets the
 * bar's four divergence flags against the session high and low.
 */
#region Using declarations
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Serialization;

using NinjaTrader.Cbi;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Tools;
using NinjaTrader.Data;
using NinjaTrader.NinjaScript;

using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.DirectWrite;

#endregion
namespace NinjaTrader.NinjaScript.Indicators
{
    public class SessionData
    {
		public XArray<LadderRow> VolumeProfile;
		public double TotalVolume { get; set; }
		public double MaxVolume { get; set; }
		public double MaxVolumeInCell { get; set; }
		public double MaxTotalVolumeInCell { get; set; }
		public double MaxAskInBar { get; set; }
		public double MaxBidInBar { get; set; }
		public double MaxDeltaInBar { get; set; }
		public double MaxMaxDeltaInBar { get; set; }
		public double MinMinDeltaInBar { get; set; }
		public double MaxCumDeltaInBar { get; set; }
		public double MinCumDeltaInBar { get; set; }
		public double MaxDeltaByVolume { get; set; }
		public double MaxCumDeltaByVolume { get; set; }
		public double MinCumDeltaByVolume { get; set; }
		public double MaxVolumeInBar { get; set; }
		public double MaxCumVolumeInBar { get; set; }
		public decimal High { get; set; }
		public decimal Low { get; set; }

		public SessionData(decimal tickSize)
		{
			VolumeProfile = new XArray<LadderRow>(tickSize);
			TotalVolume = 0;
			// Maxima start at 1, minima at -1 and the delta-per-volume ratios at ±0.01, so the
			// reported extremes never lie inside those floors.
			MaxVolume = 1;
			MaxVolumeInCell = 1;
			MaxTotalVolumeInCell = 1;
			MaxAskInBar = 1;
			MaxBidInBar = 1;
			MaxDeltaInBar = 1;
			MaxMaxDeltaInBar = 1;
			MinMinDeltaInBar = -1;
			MaxCumDeltaInBar = 1; 
			MinCumDeltaInBar = -1;
			MaxCumDeltaByVolume = 0.01;
			MaxDeltaByVolume = 0.01;
			MinCumDeltaByVolume = -0.01;
			MaxVolumeInBar = 1;
			MaxCumVolumeInBar = 1;
			// High and Low start at opposite extremes so the first bar's values replace them.
			High = decimal.MinValue;
			Low = decimal.MaxValue;
		}
		
		public void UpdateValues(IBarOrderflowData barLadder, decimal price, MarketDataEventArgs data, long volume)
		{
            MaxVolumeInCell = Math.Max(barLadder.MaxVolumeInCell, MaxVolumeInCell);
            MaxTotalVolumeInCell = Math.Max(barLadder.MaxTotalVolumeInCell, MaxTotalVolumeInCell);
			MaxDeltaInBar = Math.Max(barLadder.DeltaMax, MaxDeltaInBar);
			MaxMaxDeltaInBar = Math.Max(barLadder.DeltaMax, MaxMaxDeltaInBar);
			MinMinDeltaInBar = Math.Min(barLadder.DeltaMin, MinMinDeltaInBar);
			// Ratios are only taken on positive volume, avoiding division by zero. The maximum
			// stores the absolute ratio and the minimum keeps the sign, e.g. delta -30 on
			// cumulative volume 100 gives -0.3 for the minimum and 0.3 for the maximum.
			if (barLadder.VolumeCum > 0)
			{
				MinCumDeltaByVolume = Math.Min((double)barLadder.Delta / barLadder.VolumeCum, MinCumDeltaByVolume);
				MaxCumDeltaByVolume = Math.Max(Math.Abs((double)barLadder.Delta / barLadder.VolumeCum), MaxCumDeltaByVolume);
			}
			if (barLadder.Volume > 0)
			{
				MaxDeltaByVolume = Math.Max(Math.Abs((double)barLadder.Delta / barLadder.Volume), MaxDeltaByVolume);
			}
			MaxVolumeInBar = Math.Max(barLadder.Volume, MaxVolumeInBar);
			MaxCumVolumeInBar = Math.Max(barLadder.VolumeCum, MaxCumVolumeInBar);
			
            MaxAskInBar = Math.Max(barLadder.VolumeAsk, MaxAskInBar);
            MaxBidInBar = Math.Max(barLadder.VolumeBid, MaxBidInBar);

            MaxCumDeltaInBar = Math.Max(Math.Abs(barLadder.DeltaCum), MaxCumDeltaInBar);
            MinCumDeltaInBar = Math.Min(barLadder.DeltaCum, MinCumDeltaInBar);

            High = Math.Max(barLadder.High, High);
            Low = Math.Min(barLadder.Low, Low);

            // TotalVolume grows by every trade's volume, even when none of the profile branches
            // below matches.
            TotalVolume += volume;
			
            // A trade at or below the bid with bid under ask is bid volume, and one at or above
            // the ask is ask volume. One strictly inside the spread, or with bid, ask and price
            // all equal, is between volume. E.g. bid 99.75, ask 100.00, price 100.00 counts as
            // ask.
            if (data.Price <= data.Bid && data.Bid < data.Ask)
            {
            	VolumeProfile.GetOrCreate(price).VolumeBid += volume;
            }
            else if (data.Price >= data.Ask && data.Ask > data.Bid)
            {
            	VolumeProfile.GetOrCreate(price).VolumeAsk += volume;
            }
            else if (data.Price < data.Ask && data.Price > data.Bid || (data.Ask == data.Bid && data.Ask == data.Price))
            {
            	VolumeProfile.GetOrCreate(price).VolumeBetween += volume;
            }			
			// The indexer does not create a row, so if no branch matched and the price has no row,
			// it reads a shared empty row with volume 0.
			MaxVolume = Math.Max(MaxVolume, VolumeProfile[price].Volume);
			// Delta divergences
			if(barLadder.High == High && barLadder.IsDownBar && barLadder.Delta < 0)
			{
				barLadder.DeltaDivergenceHigh = true;
			}
			else
			{
				barLadder.DeltaDivergenceHigh = false;
			}
			if(barLadder.Low == Low && barLadder.IsUpBar && barLadder.Delta > 0)
			{
				barLadder.DeltaDivergenceLow = true;
			}
			else
			{
				barLadder.DeltaDivergenceLow = false;
			}
			if(barLadder.High == High && barLadder.IsDownBar && barLadder.Delta > 0)
			{
				barLadder.PriceActionDivergenceHigh = true;
			}
			else
			{
				barLadder.PriceActionDivergenceHigh = false;
			}
			if(barLadder.Low == Low && barLadder.IsUpBar && barLadder.Delta < 0)
			{
				barLadder.PriceActionDivergenceLow = true;
			}
			else
			{
				barLadder.PriceActionDivergenceLow = false;
			}
		}
	}    
}
