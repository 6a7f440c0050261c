/*
 * Accumulates the volume traded at one price level, split by side, with related counters. It
 * derives total volume, delta and the change in diagonal delta from these.
 */
using NinjaTrader.Gui;

namespace NinjaTrader.NinjaScript.Indicators
{
    /// <summary>
    ///     Represents price + volume of buyers / sellers at this price level.    
    /// </summary>
    public class LadderRow
    {
		public long VolumeBid { get; set; }
		public long VolumeAsk { get; set; }
		public long VolumeBetween { get; set; }
		public long VolumeBlockAsk { get; set; }
		public long VolumeBlockBid { get; set; }
		public long DiagonalDelta { get; set; }
		public long ImbalanceVolumeAsk { get; set; }
		public long ImbalanceVolumeBid { get; set; }
		public long DiagonalDeltaBase { get; set; }
		public long DiagonalDeltaLast { get; set; }

        /// <summary>
        /// Volume sums ask, bid and between-spread volume; block and imbalance fields are not added
        /// in.
        /// </summary>
        public long Volume
        {
            get { return VolumeAsk + VolumeBid + VolumeBetween; }
        }
        
        /// <summary>
        /// Delta ignores VolumeBetween, e.g. ask 50, bid 30 and between 10 give 20.
        /// </summary>
        public long Delta
        {
        	get {
        		return VolumeAsk - VolumeBid;
        	}
        }
        
        /// <summary>
        /// E.g. base 20 and last 35 give a change of 15.
        /// </summary>
        public long DiagonalDeltaChange
        {
	        get {
	        	return DiagonalDeltaLast - DiagonalDeltaBase;
	        }
        }
    }
}
