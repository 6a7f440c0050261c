/*
 * Lists two level drawing modes, each carrying a readable description attribute.
 */
using System.ComponentModel;

namespace NinjaTrader.NinjaScript.Indicators
{
    public enum LevelDrawMode
    {
        [Description("Fixed length")]
        Fixed,
        [Description("Until tested")]
        UntilTested
    }
}
