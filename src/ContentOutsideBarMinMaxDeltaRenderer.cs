/*
 * Draws a bar's minimum, current and maximum delta as one centred string in the delta font,
 * coloured by the sign of the current delta.
 */
using System.Runtime.CompilerServices;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Tools;
using SharpDX;
using SharpDX.Direct2D1;

namespace NinjaTrader.NinjaScript.Indicators
{
	/// <summary>
	/// Renderer of delta min / delta / delta max
	/// </summary>
	internal class ContentOutsideBarMinMaxDeltaRenderer : ContentOutsideBarBaseRenderer
	{
		public ContentOutsideBarMinMaxDeltaRenderer(ISelreRaFootprintSettings settings, ITextLayoutFactory textLayoutFactory) : base(settings, textLayoutFactory)
		{}

		public override void RenderString(RenderTarget renderTarget, RectangleF cell, BarData barData)
		{
			// For example, DeltaMin -40, Delta 12 and DeltaMax 55 give "-40 / 12 / 55" in the
			// positive delta color.
			RenderString(renderTarget, cell, barData, _settings.DeltaFont, 
				barData.Delta >= 0 ? _settings.PositiveDeltaColor : _settings.NegativeDeltaColor,
				string.Format("{0} / {1} / {2}", barData.DeltaMin, barData.Delta, barData.DeltaMax));
		}
	}
}
