/*
 * Contract for painting the background of one ladder row's cell, given the session data.
 */
using SharpDX;
using SharpDX.Direct2D1;
using System.Runtime.CompilerServices;

namespace NinjaTrader.NinjaScript.Indicators
{
    internal interface ICellBackgroundRenderer
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RenderBackground(RenderTarget renderTarget, LadderRow row, RectangleF cell, SessionData sessionData);
    }
}
