/*
 * Contract for drawing order-flow bars and their cells, and for finding the rectangle of the cell
 * at a given bar index and price.
 */
using SharpDX;
using SharpDX.Direct2D1;

using System.Runtime.CompilerServices;

using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;

namespace NinjaTrader.NinjaScript.Indicators
{
    public interface IBarRenderer
    {
        /// <summary>
        /// The two RenderCell overloads differ only in the FontOverride argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RenderCell(RenderTarget renderTarget, LadderRow row, RectangleF cell, bool bidImbalance, bool askImbalance, SessionData sessionData, FontOverride fontOverride);
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RenderCell(RenderTarget renderTarget, LadderRow row, RectangleF cell, bool bidImbalance, bool askImbalance, SessionData sessionData);
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RenderBar(ChartControl chartControl, ChartScale chartScale, ChartBars chartBars, RenderTarget renderTarget, int idx);
        [MethodImpl(MethodImplOptions.NoInlining)]
        RectangleF GetCellRectangle(ChartControl chartControl, ChartScale chartScale, ChartBars chartBars, int barIndex, double price);
    }
}
