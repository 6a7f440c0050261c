/*
 * Common base for outside-bar text renderers. Subclasses implement the three-argument RenderString
 * and pass a font, brush and text to the protected overload. That overload builds a text layout
 * through the injected factory and draws it centred in the given cell.
 */
using System.Runtime.CompilerServices;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Tools;
using SharpDX;
using SharpDX.Direct2D1;

namespace NinjaTrader.NinjaScript.Indicators
{
	internal abstract class ContentOutsideBarGeneralBaseRenderer : IContentOutsideBarRenderer
	{
		protected readonly ITextLayoutFactory _textLayoutFactory;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public abstract void RenderString(RenderTarget renderTarget, RectangleF cell, BarData barData);

		public ContentOutsideBarGeneralBaseRenderer(ITextLayoutFactory textLayoutFactory)
		{
			_textLayoutFactory = textLayoutFactory;
		}

		protected void RenderString(RenderTarget renderTarget, RectangleF cell, BarData barData, SimpleFont font, System.Windows.Media.Brush color, string text)
		{
			using var layout = _textLayoutFactory.GetTextLayout(font, text);
			// A Direct2D brush is created from the WPF brush on every call and disposed once the
			// text is drawn.
			using(var brush = color.ToDxBrush(renderTarget))
			{
				// Subtracting half the layout's width and height from the cell centre centres the
				// text; trailing whitespace counts toward the width.
				renderTarget.DrawTextLayout(new Vector2(
					cell.Center.X - layout.Metrics.WidthIncludingTrailingWhitespace / 2,
					cell.Center.Y - layout.Metrics.Height / 2),
					layout, brush);
			}
		}
	}
}
