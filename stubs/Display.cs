// Stand-in for ArcObjects ESRI.ArcGIS.Display (colours, symbols, display feedback).
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Display
{
    public interface IColor
    {
        int RGB { get; set; }
        byte Transparency { get; set; }
    }
    public interface IRgbColor : IColor
    {
        int Red { get; set; }
        int Green { get; set; }
        int Blue { get; set; }
    }
    public class RgbColorClass : IRgbColor, IClone
    {
        public int RGB { get; set; }
        public byte Transparency { get; set; } = 255;
        public int Red { get { return RGB & 0xFF; } set { RGB = (RGB & ~0xFF) | (value & 0xFF); } }
        public int Green { get { return (RGB >> 8) & 0xFF; } set { RGB = (RGB & ~0xFF00) | ((value & 0xFF) << 8); } }
        public int Blue { get { return (RGB >> 16) & 0xFF; } set { RGB = (RGB & ~0xFF0000) | ((value & 0xFF) << 16); } }
        public IClone Clone() { return (IClone)MemberwiseClone(); }
    }
    public interface ISymbol
    {
    }
    public interface ILineSymbol : ISymbol
    {
        IColor Color { get; set; }
        double Width { get; set; }
    }
    public interface ISimpleLineSymbol : ILineSymbol
    {
        esriSimpleLineStyle Style { get; set; }
    }
    public interface IMarkerSymbol : ISymbol
    {
        IColor Color { get; set; }
        double Size { get; set; }
    }
    public interface ISimpleMarkerSymbol : IMarkerSymbol
    {
        esriSimpleMarkerStyle Style { get; set; }
        bool Outline { get; set; }
        IColor OutlineColor { get; set; }
        double OutlineSize { get; set; }
    }
    public interface IFillSymbol : ISymbol
    {
        IColor Color { get; set; }
        ILineSymbol Outline { get; set; }
    }
    public interface ISimpleFillSymbol : IFillSymbol
    {
        esriSimpleFillStyle Style { get; set; }
    }
    public interface ITextSymbol : ISymbol
    {
        IColor Color { get; set; }
        stdole.IFontDisp Font { get; set; }
        double Size { get; set; }
        string Text { get; set; }
    }
    public abstract class SymbolBase : ISymbol, IClone
    {
        public IColor Color { get; set; } = new RgbColorClass();
        internal static T Copy<T>(T o) where T : class { IClone c = o as IClone; return c == null ? o : (T)(object)c.Clone(); }
        public virtual IClone Clone() { SymbolBase s = (SymbolBase)MemberwiseClone(); s.Color = Copy(Color); return s; }
    }
    public class SimpleLineSymbolClass : SymbolBase, ISimpleLineSymbol
    {
        public double Width { get; set; } = 1;
        public esriSimpleLineStyle Style { get; set; }
    }
    public class SimpleLineSymbol : SimpleLineSymbolClass
    {
    }
    public class SimpleMarkerSymbolClass : SymbolBase, ISimpleMarkerSymbol
    {
        public double Size { get; set; } = 8;
        public esriSimpleMarkerStyle Style { get; set; }
        public bool Outline { get; set; }
        public IColor OutlineColor { get; set; } = new RgbColorClass();
        public double OutlineSize { get; set; } = 1;
        public override IClone Clone() { SimpleMarkerSymbolClass s = (SimpleMarkerSymbolClass)base.Clone(); s.OutlineColor = Copy(OutlineColor); return s; }
    }
    public class SimpleFillSymbolClass : SymbolBase, ISimpleFillSymbol
    {
        public ILineSymbol Outline { get; set; } = new SimpleLineSymbolClass();
        public esriSimpleFillStyle Style { get; set; }
        public override IClone Clone() { SimpleFillSymbolClass s = (SimpleFillSymbolClass)base.Clone(); s.Outline = Copy(Outline); return s; }
    }
    public class TextSymbolClass : SymbolBase, ITextSymbol
    {
        public stdole.IFontDisp Font { get; set; } = new stdole.StdFontClass();
        public double Size { get { return (double)Font.Size; } set { Font.Size = (decimal)value; } }
        public string Text { get; set; }
        public override IClone Clone() { TextSymbolClass s = (TextSymbolClass)base.Clone(); stdole.StdFontClass f = Font as stdole.StdFontClass; if (f != null) s.Font = f.Copy(); return s; }
    }
    public class TextSymbol : TextSymbolClass
    {
    }

    public interface IDisplayTransformation
    {
        IEnvelope VisibleBounds { get; set; }
        double FromPoints(double points);
    }
    public interface IScreenDisplay
    {
        int hWnd { get; }
        IDisplayTransformation DisplayTransformation { get; }
    }
    public class ScreenDisplayClass : IScreenDisplay, IDisplayTransformation
    {
        internal System.Windows.Forms.Control Owner;
        public int hWnd { get { return Owner == null ? 0 : Owner.Handle.ToInt32(); } }
        public IDisplayTransformation DisplayTransformation { get { return this; } }
        public IEnvelope VisibleBounds { get; set; }
        /// <summary>
        /// FromPoints assumes 96 pixels per inch and uses the owner control's width, or 800 pixels
        /// when there is no sized owner. Without visible bounds it returns the points unchanged.
        /// ArcObjects takes both the resolution and the size from the display device. For example,
        /// 12 points over bounds 1000 units wide in a 600-pixel control give 12 × 96 / 72 × 1000 /
        /// 600 ≈ 26.7 map units.
        /// </summary>
        public double FromPoints(double points)
        {
            int px = Owner != null && Owner.Width > 0 ? Owner.Width : 800;
            IEnvelope e = VisibleBounds;
            return e == null || e.IsEmpty ? points : points * 96.0 / 72.0 * e.Width / px;
        }
    }

    public interface IDisplayFeedback
    {
        IScreenDisplay Display { get; set; }
        ISymbol Symbol { get; set; }
        void MoveTo(IPoint point);
        void Refresh(int hDC);
    }
    public interface INewLineFeedback : IDisplayFeedback
    {
        void Start(IPoint point);
        void AddPoint(IPoint point);
        IPolyline Stop();
    }
    public interface INewPolygonFeedback : IDisplayFeedback
    {
        void Start(IPoint point);
        void AddPoint(IPoint point);
        IPolygon Stop();
    }
    public interface INewEnvelopeFeedback : IDisplayFeedback
    {
        void Start(IPoint point);
        IEnvelope Stop();
    }
    public abstract class FeedbackBase : IDisplayFeedback
    {
        protected readonly List<NetTopologySuite.Geometries.Coordinate> Pts = new List<NetTopologySuite.Geometries.Coordinate>();
        protected NetTopologySuite.Geometries.Coordinate Cur;
        protected ISpatialReference Sr;
        protected static readonly NetTopologySuite.Geometries.GeometryFactory Gf = new NetTopologySuite.Geometries.GeometryFactory();
        public IScreenDisplay Display { get; set; }
        public ISymbol Symbol { get; set; }
        /// <summary>
        /// MoveTo only records the position and Refresh draws nothing in this stub, whereas in
        /// ArcObjects both draw the rubber-band feedback on the screen display.
        /// </summary>
        public void MoveTo(IPoint point) { Cur = new NetTopologySuite.Geometries.Coordinate(point.X, point.Y); }
        public void Refresh(int hDC) { }
        public void Start(IPoint point) { Pts.Clear(); Sr = point.SpatialReference; AddPoint(point); }
        public void AddPoint(IPoint point) { Cur = new NetTopologySuite.Geometries.Coordinate(point.X, point.Y); Pts.Add(Cur); }
        protected IGeometry Finish(Func<NetTopologySuite.Geometries.Coordinate[], NetTopologySuite.Geometries.Geometry> make, int min)
        {
            List<NetTopologySuite.Geometries.Coordinate> c = new List<NetTopologySuite.Geometries.Coordinate>(Pts);
            if (Cur != null && (c.Count == 0 || !c[c.Count - 1].Equals2D(Cur))) c.Add(Cur);
            Pts.Clear(); Cur = null;
            return c.Count < min ? null : GeometryConvert.FromNts(make(c.ToArray()), Sr);
        }
    }
    public class NewLineFeedbackClass : FeedbackBase, INewLineFeedback
    {
        public IPolyline Stop() { return Finish(c => Gf.CreateLineString(c), 2) as IPolyline; }
    }
    public class NewPolygonFeedbackClass : FeedbackBase, INewPolygonFeedback
    {
        public IPolygon Stop()
        {
            return Finish(c => { List<NetTopologySuite.Geometries.Coordinate> r = new List<NetTopologySuite.Geometries.Coordinate>(c); r.Add(c[0]); return Gf.CreatePolygon(r.ToArray()); }, 3) as IPolygon;
        }
    }
    public class NewEnvelopeFeedbackClass : FeedbackBase, INewEnvelopeFeedback
    {
        public IEnvelope Stop()
        {
            IGeometry g = Finish(c => Gf.ToGeometry(new NetTopologySuite.Geometries.Envelope(c[0], c[c.Length - 1])), 2);
            return g == null ? null : g.Envelope;
        }
    }
    public enum esriSimpleLineStyle { esriSLSSolid, esriSLSDash, esriSLSDot, esriSLSDashDot, esriSLSDashDotDot, esriSLSNull, esriSLSInsideFrame }
    public enum esriSimpleMarkerStyle { esriSMSCircle, esriSMSSquare, esriSMSCross, esriSMSX, esriSMSDiamond }
    public enum esriSimpleFillStyle { esriSFSSolid, esriSFSNull, esriSFSHollow=1, esriSFSHorizontal=2, esriSFSVertical, esriSFSForwardDiagonal, esriSFSBackwardDiagonal, esriSFSCross, esriSFSDiagonalCross }
}
