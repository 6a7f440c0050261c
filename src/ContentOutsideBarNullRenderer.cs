using System.Runtime.CompilerServices;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Tools;
using SharpDX;
using SharpDX.Direct2D1;

namespace NinjaTrader.NinjaScript.Indicators
{
	/// <summary>
	/// Renderer of nothing, used when user choses to render no
	/// data in bar range.
	/// </summary>
	internal class ContentOutsideBarNullRenderer : IContentOutsideBarRenderer
	{
		/// <summary>
		/// Intentionally empty, so callers never need a null check for the "none" option.
		/// </summary>
		public void RenderString(RenderTarget renderTarget, RectangleF cell, BarData barData)
		{}
	}
}
