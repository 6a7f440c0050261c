using System.Runtime.CompilerServices;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Tools;
using SharpDX;
using SharpDX.Direct2D1;

namespace NinjaTrader.NinjaScript.Indicators
{
	/// <summary>
	/// Base class for all renderers of data outside the bar range, 
	/// as this class accepts settings as constructor argument, it can be used 
	/// for the renderers who need data related to position drawn, fonts
	/// and selected colors.
	/// </summary>
	internal abstract class ContentOutsideBarBaseRenderer : ContentOutsideBarGeneralBaseRenderer
	{
		/// <summary>
		/// Supplies the fonts and colours that subclasses pick from when they draw.
		/// </summary>
		protected readonly ISelreRaFootprintSettings _settings;

		/// <summary>
		/// Subclasses pass both arguments through. They are stored as given and not checked for
		/// null.
		/// </summary>
		public ContentOutsideBarBaseRenderer(ISelreRaFootprintSettings settings, ITextLayoutFactory textLayoutFactory) 
			: base(textLayoutFactory)
		{
			_settings = settings;
		}
	}
}
