/*
 * Contract for drawing a bar's text into a rectangle outside the bar itself.
 */
using SharpDX;
using SharpDX.Direct2D1;
using System.Runtime.CompilerServices;

namespace NinjaTrader.NinjaScript.Indicators
{
    internal interface IContentOutsideBarRenderer
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RenderString(RenderTarget renderTarget, SharpDX.RectangleF cell, BarData barData);
    }
}
