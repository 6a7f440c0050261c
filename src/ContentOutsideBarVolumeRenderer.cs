/*
 * Draws a bar's total volume as text outside the bar, always in the settings' volume font and
 * volume font color.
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
	/// Renderer of bar volume outside bar range
	/// </summary>
	internal class ContentOutsideBarVolumeRenderer : ContentOutsideBarBaseRenderer
	{
		public ContentOutsideBarVolumeRenderer(ISelreRaFootprintSettings settings, ITextLayoutFactory textLayoutFactory) : base(settings, textLayoutFactory)
		{}

		public override void RenderString(RenderTarget renderTarget, RectangleF cell, BarData barData)
		{
			// Volume is printed with plain ToString, so large values are not shortened with k or M
			// suffixes here.
			RenderString(renderTarget, cell, barData, _settings.VolumeFont, _settings.VolumeFontColor, barData.Volume.ToString());
		}
	}
}
