/*
 * Read-only view of one bar's order-flow figures: time, running and per-bar volume and delta, bid
 * and ask volume, delta extremes, open, high, low and close prices, and the largest cell volumes.
 * It also exposes the bar's ladder of price rows.
 */
using SharpDX;
using SharpDX.Direct2D1;

using System;
using System.Runtime.CompilerServices;

using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;

namespace NinjaTrader.NinjaScript.Indicators
{
    public interface IBarOrderflowData
    {
        DateTime TimeStamp { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        long VolumeCum { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        long DeltaCum { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        long Volume { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        long Delta { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        long VolumeAsk { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        long VolumeBid { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        long DeltaMax { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        long DeltaMin { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// Prices are decimal while volumes and deltas are long counts.
        /// </summary>
        decimal High { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        decimal Low { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        long MaxVolumeInCell { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        long MaxTotalVolumeInCell { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        decimal Open { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        decimal Close { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// The four divergence flags and BarLadder are the only settable members, so code other
        /// than the one that fills in the figures can set them.
        /// </summary>
        bool DeltaDivergenceHigh { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        bool DeltaDivergenceLow { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        bool PriceActionDivergenceHigh { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        bool PriceActionDivergenceLow { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        bool IsUpBar { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        bool IsDownBar { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        XArray<LadderRow> BarLadder { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }
}
