/*
 * Declares one method returning a DirectWrite text layout for a font and text.
 */
using NinjaTrader.Gui.Tools;
using SharpDX.DirectWrite;

namespace NinjaTrader.NinjaScript.Indicators
{
    public interface ITextLayoutFactory
    {
        TextLayout GetTextLayout(SimpleFont font, string text);
    }
}
