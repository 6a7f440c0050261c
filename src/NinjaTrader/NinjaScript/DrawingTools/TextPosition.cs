/*
 * Names the five screen spots where text can be placed, with the type converter named on the enum
 * handling how the choices are shown.
 */
#region Using declarations
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;

#endregion
namespace NinjaTrader.NinjaScript.DrawingTools
{
	[TypeConverter("NinjaTrader.Custom.ResourceEnumConverter")]
	public enum TextPosition
	{
		/// <summary>
		/// Explicit values fix each member's integer whatever the declaration order, so reordering
		/// members won't change them.
		/// </summary>
		TopLeft		= 3,	// Top left point of the screen
		TopRight	= 4,	// Top right point of the screen
		BottomLeft	= 0,	// Bottom left point of the screen
		BottomRight	= 1,	// Bottom right point of the screen
		Center		= 2		// Center of the screen
	}
}
