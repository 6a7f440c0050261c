/*
 * Contract for writing a ladder row's text into its cell, with flags for bid and ask imbalance and
 * an overload that takes a FontOverride.
 */
using SharpDX;
using SharpDX.Direct2D1;
using System.Runtime.CompilerServices;

namespace NinjaTrader.NinjaScript.Indicators
{
    internal interface ICellTextRenderer
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RenderString(RenderTarget renderTarget, LadderRow row, RectangleF cell, bool bidImbalance, bool askImbalance);
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RenderString(RenderTarget renderTarget, LadderRow row, RectangleF cell, bool bidImbalance, bool askImbalance, FontOverride fontOverride);
    }
}
