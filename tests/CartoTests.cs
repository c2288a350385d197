using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using Xunit;

namespace MelreRia.CommModule.Tests
{
    public class CartoTests
    {
        private static IGeometry Wkt(string wkt, esriGeometryType t) { return GeometryConvert.FromWkt(wkt, t, null); }

        [Fact]
        public void J8_FontColourAndMapTrack()
        {
            stdole.IFontDisp fd = new stdole.StdFontClass();
            fd.Name = SystemFonts.DefaultFont.FontFamily.Name;
            fd.Size = 12;
            fd.Bold = true;
            fd.Italic = true;
            Font f = Utility.FromStdFont(fd);
            Assert.Equal(12f, f.SizeInPoints);
            Assert.True(f.Bold && f.Italic && !f.Underline);
            IRgbColor c = (IRgbColor)Utility.getIColorFromColor(Color.FromArgb(10, 20, 30));
            Assert.Equal(new[] { 10, 20, 30 }, new[] { c.Red, c.Green, c.Blue });
            Assert.Equal(ColorTranslator.ToWin32(Color.FromArgb(10, 20, 30)), Utility.getIColorFromColor(10, 20, 30).RGB);
            MapControlClass mc = new MapControlClass();
            Assert.Same(mc, Utility.MapTrack(mc).Map);
        }

        [Fact]
        public void J54_FormAndControlBehindHook()
        {
            using (Form frm = new Form())
            {
                MapControlClass mc = new MapControlClass();
                frm.Controls.Add(mc);
                Assert.Same(frm, MapHelper.MapForm(mc));
                ToolbarControlClass tb = new ToolbarControlClass();
                tb.SetBuddyControl(mc);
                IHookHelper hh = new HookHelperClass();
                hh.Hook = tb;
                Assert.Same(mc, MapHelper.GetMapControlFromHook(hh));
                Assert.Same(mc.Map, hh.FocusMap);
                Assert.Null(MapHelper.GetPageLayoutFromHook(tb));
                PageLayoutControlClass pl = new PageLayoutControlClass();
                Assert.Same(pl, MapHelper.GetPageLayoutFromHook(pl));
                Assert.Null(MapHelper.GetMapControlFromHook(pl));
            }
        }

        [Fact]
        public void J55_ControlAndLayerProperties()
        {
            MapControlClass mc = new MapControlClass();
            Assert.True(MapHelper.SetControlPropertyValue(mc, "k", 5));
            Assert.Equal(5, MapHelper.GetControlPropertyValue(mc, "k"));
            ToolbarControlClass tb = new ToolbarControlClass();
            tb.AddItem(new NoneOperate());
            Assert.True(MapHelper.SetControlPropertyValue(tb.GetItem(0), "x", "y"));
            Assert.Equal("y", MapHelper.GetControlPropertyValue(tb.GetItem(0), "x"));
            Assert.Equal(string.Empty, MapHelper.GetControlPropertyValue(new TOCControlClass(), "none"));
            IGroupLayer g1 = new GroupLayerClass(), g2 = new GroupLayerClass();
            MapHelper.SetControlPropertyValue(g1, "a", "1");
            MapHelper.setGLayerCode(g1, "110101");
            MapHelper.SetControlPropertyValue(g1, "a", "2");
            Assert.Equal("2", MapHelper.GetControlPropertyValue(g1, "a"));
            Assert.Equal("110101", MapHelper.getGLayerCode(g1));
            IMap map = mc.Map;
            map.AddLayer(g1);
            map.AddLayer(g2);
            IDictionary<string, IGroupLayer> xian = MapHelper.getCurXianLayers(map);
            Assert.Single(xian);
            Assert.Same(g1, xian["110101"]);
        }

        [Fact]
        public void J58_MapNavigation()
        {
            MapControlClass mc = new MapControlClass();
            IGeometry poly = Wkt("POLYGON((0 0,10 0,10 20,0 20,0 0))", esriGeometryType.esriGeometryPolygon);
            MapHelper.FlashGeometry(poly, mc);
            MapHelper.ZoomToGeometry(poly, mc, 2f);
            Assert.Equal(new[] { -5.0, -10, 15, 30 }, new[] { mc.Extent.XMin, mc.Extent.YMin, mc.Extent.XMax, mc.Extent.YMax });
            MapHelper.MoveToGeometry(Wkt("POINT(100 100)", esriGeometryType.esriGeometryPoint), mc);
            Assert.Equal(new[] { 90.0, 80, 110, 120 }, new[] { mc.Extent.XMin, mc.Extent.YMin, mc.Extent.XMax, mc.Extent.YMax });
            Assert.False(MapHelper.EnsureGeometryVisible(Wkt("POINT(95 95)", esriGeometryType.esriGeometryPoint), mc));
            Assert.True(MapHelper.EnsureGeometryVisible(Wkt("POINT(0 0)", esriGeometryType.esriGeometryPoint), mc));
            Assert.Equal(-10.0, mc.Extent.XMin);
        }

        [Fact]
        public void J59_LoadedLayerFlags()
        {
            MapHelper.clearLoadedLayer();
            MapHelper.setLoadLayer("DLTB", "110101", true);
            MapHelper.setLoadLayer("DLTB", "110102", false);
            MapHelper.setLoadLayer(null, "x", true);
            Assert.True(MapHelper.isLoadedLayer("dltb", "110101"));
            Assert.False(MapHelper.isLoadedLayer("DLTB", "110102"));
            Assert.Equal(new[] { "110101" }, MapHelper.getLoadedLayer("Dltb"));
            Assert.Contains("x", MapHelper.getLoadedLayer(null));
            MapHelper.clearLoadedLayer();
            Assert.Empty(MapHelper.getLoadedLayer(null));
        }

        [Fact]
        public void J64_NamedTemporaryGraphics()
        {
            MapControlClass mc = new MapControlClass();
            CElement ce = new CElement(mc);
            IGraphicsContainer gc = mc.ActiveView.GraphicsContainer;
            IGeometry pt = Wkt("POINT(1 2)", esriGeometryType.esriGeometryPoint);
            ce.Update("p", pt, 255, 0, 0, 128);
            ce.Update("t", "label", pt, 0);
            Assert.Same(pt, ce.GetGeometry("p"));
            gc.Reset();
            IMarkerElement me = gc.Next() as IMarkerElement;
            Assert.Equal(255, ((IRgbColor)me.Symbol.Color).Red);
            ITextElement te = gc.Next() as ITextElement;
            Assert.Equal("label", te.Text);
            Assert.Equal(10.0, te.Symbol.Size);
            IGeometry line = Wkt("LINESTRING(0 0,5 5)", esriGeometryType.esriGeometryPolyline);
            ce.Update("p", line);
            gc.Reset();
            Assert.IsAssignableFrom<ITextElement>(gc.Next());
            Assert.IsAssignableFrom<ILineElement>(gc.Next());
            ce.Delete("t");
            Assert.Null(ce.GetGeometry("t"));
            ce.Clear();
            gc.Reset();
            Assert.Null(gc.Next());
        }

        [Fact]
        public void J65_FeedbackWrap()
        {
            INewLineFeedback fb = new NewLineFeedbackClass();
            FeedbackWrap w = new FeedbackWrap(fb);
            IPoint p0 = (IPoint)Wkt("POINT(0 0)", esriGeometryType.esriGeometryPoint);
            w.Start<INewLineFeedback>(p0, new object[] { p0 });
            Assert.True(w.IsStart);
            fb.AddPoint((IPoint)Wkt("POINT(3 4)", esriGeometryType.esriGeometryPoint));
            w.Refresh(0);
            IPolyline pl = w.Stop<INewLineFeedback>() as IPolyline;
            Assert.Equal(5.0, pl.Length, 6);
            Assert.False(w.IsStart);
            w.Start<INewLineFeedback>(p0, new object[] { p0 });
            Assert.True(w.KeyDown<INewLineFeedback>((int)Keys.Escape, 0));
            Assert.False(w.IsStart);
            Assert.Throws<InvalidCastException>(() => new FeedbackWrap(fb).Start<INewPolygonFeedback>(new object[] { p0 }));
        }

        [Fact]
        public void J67_ToolbarCommands()
        {
            Form frm = new Form();
            frm.Show();
            WinHelper.MainForm = frm;
            try
            {
                ExitApp exit = new ExitApp();
                exit.OnCreate(null);
                exit.OnClick();
                Assert.True(frm.IsDisposed || !frm.Visible);
            }
            finally { WinHelper.MainForm = null; }
            MapControlClass mc = new MapControlClass();
            ToolbarControlClass tb = new ToolbarControlClass();
            tb.SetBuddyControl(mc);
            NoneOperate tool = new NoneOperate();
            tb.AddItem(tool);
            tb.CurrentTool = tool;
            Assert.Same(tool, mc.CurrentTool);
            Assert.Equal("NoneOpt$cmd$", tool.Name);
            NoImplement ni = new NoImplement();
            ni.OnCreate(mc);
            Timer t = new Timer { Interval = 200 };
            bool closed = false;
            t.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                    if (f != frm && f.Modal) { f.Close(); closed = true; break; }
            };
            t.Start();
            ni.OnClick();
            t.Stop();
            Assert.True(closed);
        }
    }
}
