/*
 * Draws a bar's delta as text outside the bar in the settings' delta font, coloured positive or
 * negative by its sign.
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
	/// Renders positive / negative delta outside the bar range
	/// </summary>
	internal class ContentOutsideBarDeltaRenderer : ContentOutsideBarBaseRenderer
	{
		public ContentOutsideBarDeltaRenderer(ISelreRaFootprintSettings settings, ITextLayoutFactory textLayoutFactory) : base(settings, textLayoutFactory)
		{}

		public override void RenderString(RenderTarget renderTarget, RectangleF cell, BarData barData)
		{
			// A delta of exactly zero counts as positive and gets PositiveDeltaColor.
			RenderString(renderTarget, cell, barData, _settings.DeltaFont, 
				barData.Delta >= 0 ? _settings.PositiveDeltaColor : _settings.NegativeDeltaColor, 
				barData.Delta.ToString());
		}
	}
}
