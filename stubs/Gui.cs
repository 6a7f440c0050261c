// Stand-in for the NinjaTrader 8 platform (NinjaTrader.Gui and NinjaTrader.Gui.Tools): only the
// members this project calls, written from its callers. The drawing members need Direct2D and WPF,
// so they work on Windows only.
using System;
using System.Windows.Media;
using NinjaTrader.Core;
using SharpDX.Direct2D1;
using SharpDX.DirectWrite;

namespace NinjaTrader.Gui
{
    /// <summary>
    /// Only two styles here; NinjaTrader's DashStyleHelper also has Dot, DashDot and DashDotDot.
    /// </summary>
    public enum DashStyleHelper
    {
        Solid,
        Dash
    }

    /// <summary>
    /// Only two plot styles here; NinjaTrader's PlotStyle also has Line, Bar, Dot, Square and
    /// others.
    /// </summary>
    public enum PlotStyle
    {
        TriangleUp,
        TriangleDown
    }

    /// <summary>Orders the property grid's groups; an indicator names one per group.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class CategoryOrderAttribute : Attribute
    {
        public CategoryOrderAttribute(string category, int order)
        {
            Category = category;
            Order = order;
        }

        public string Category { get; }

        public int Order { get; }
    }

    public static class Serialize
    {
        public static string BrushToString(System.Windows.Media.Brush brush)
        {
            return brush == null ? null : new BrushConverter().ConvertToInvariantString(brush);
        }

        public static System.Windows.Media.Brush StringToBrush(string text)
        {
            return string.IsNullOrEmpty(text) ? null : (System.Windows.Media.Brush)new BrushConverter().ConvertFromInvariantString(text);
        }
    }

    public static class DxExtensions
    {
        /// <summary>A Direct2D brush of the brush's colour and opacity; the caller disposes it.</summary>
        public static SharpDX.Direct2D1.Brush ToDxBrush(this System.Windows.Media.Brush brush, RenderTarget renderTarget)
        {
            var color = ((System.Windows.Media.SolidColorBrush)brush).Color;
            return new SharpDX.Direct2D1.SolidColorBrush(renderTarget,
                new SharpDX.Color4(color.R / 255f, color.G / 255f, color.B / 255f, (float)(color.A / 255.0 * brush.Opacity)));
        }
    }

    public class Stroke
    {
        private RenderTarget _renderTarget;

        public Stroke(System.Windows.Media.Brush brush) : this(brush, DashStyleHelper.Solid, 1)
        {
        }

        public Stroke(System.Windows.Media.Brush brush, float width) : this(brush, DashStyleHelper.Solid, width)
        {
        }

        public Stroke(System.Windows.Media.Brush brush, DashStyleHelper dashStyleHelper, float width)
        {
            Brush = brush;
            DashStyleHelper = dashStyleHelper;
            Width = width;
        }

        public System.Windows.Media.Brush Brush { get; set; }

        public DashStyleHelper DashStyleHelper { get; set; }

        public float Width { get; set; }

        public StrokeStyle StrokeStyle { get; private set; }

        /// <summary>A new Direct2D brush for the current render target; the caller disposes it.</summary>
        public SharpDX.Direct2D1.Brush BrushDX
        {
            get { return Brush.ToDxBrush(_renderTarget); }
        }

        public RenderTarget RenderTarget
        {
            get { return _renderTarget; }
            set
            {
                _renderTarget = value;
                StrokeStyle?.Dispose();
                var dashStyle = DashStyleHelper == DashStyleHelper.Dash ? SharpDX.Direct2D1.DashStyle.Dash : SharpDX.Direct2D1.DashStyle.Solid;
                StrokeStyle = new StrokeStyle(value.Factory, new StrokeStyleProperties { DashStyle = dashStyle });
            }
        }
    }

    /// <summary>
    /// This stub's Plot holds only a brush, whereas NinjaTrader's Plot also carries a name, width
    /// and plot style.
    /// </summary>
    public class Plot
    {
        public System.Windows.Media.Brush Brush { get; set; }
    }
}

namespace NinjaTrader.Gui.Tools
{
    public class SimpleFont
    {
        public SimpleFont(string family, int size)
        {
            Family = family;
            Size = size;
        }

        public string Family { get; set; }

        public double Size { get; set; }

        public bool Bold { get; set; }

        public TextFormat ToDirectWriteTextFormat()
        {
            return new TextFormat(Globals.DirectWriteFactory, Family, Bold ? FontWeight.Bold : FontWeight.Normal,
                SharpDX.DirectWrite.FontStyle.Normal, (float)Size);
        }
    }

    public class NTMenuItem : System.Windows.Controls.MenuItem
    {
    }
}
