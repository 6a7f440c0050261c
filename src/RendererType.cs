/*
 * Enumerates four renderer kinds; BidAsk, listed first, has the default value zero.
 */
namespace NinjaTrader.NinjaScript.Indicators
{
    public enum RendererType
    {
        BidAsk,
        Delta,
        Volume,
        DiagonalDelta
    }
}
