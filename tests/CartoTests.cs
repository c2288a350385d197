using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using Xunit;

namespace MelreRia.CommModule.Tests
{
    /// <summary>
    /// xUnit creates a new instance of this class for every test and calls Dispose after it, so
    /// m_dirs only ever holds the folders of the one test that just ran.
    /// </summary>
    public class CartoTests : IDisposable
    {
        /// <summary>
        /// Every temp folder handed out by NewDir; Dispose deletes them all, with their
        /// geodatabases and map documents.
        /// </summary>
        private readonly List<string> m_dirs = new List<string>();

        public void Dispose()
        {
            // IO and access errors are swallowed so that a folder which cannot be removed yet does
            // not fail a test whose assertions all passed; any other exception still escapes.
            foreach (string d in m_dirs)
                try { Directory.Delete(d, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        private string NewDir()
        {
            // The "N" format gives 32 hex digits without hyphens, so each call gets its own folder
            // and no two tests, or two calls in one test, share data.
            string dir = Path.Combine(Path.GetTempPath(), "carto_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            m_dirs.Add(dir);
            return dir;
        }

        private static IGeometry Wkt(string wkt, esriGeometryType t) { return GeometryConvert.FromWkt(wkt, t, null); }

        /// <summary>
        /// A new file geodatabase named "t" in a fresh folder; it is opened from t.gdb, the folder
        /// the factory creates for that name. Tests that need two workspaces call this twice.
        /// </summary>
        private IWorkspace NewGdb()
        {
            string dir = NewDir();
            IWorkspaceFactory f = new FileGDBWorkspaceFactoryClass();
            f.Create(dir, "t", null, 0);
            return f.OpenFromFile(Path.Combine(dir, "t.gdb"), 0);
        }

        /// <summary>
        /// With fds null the class sits at the workspace root; otherwise it is created inside a
        /// feature dataset of that name with an unknown coordinate system. One feature is stored
        /// per WKT string, so passing none gives an empty class.
        /// </summary>
        private static IFeatureClass NewFc(IWorkspace ws, string fds, string name, esriGeometryType t, params string[] wkts)
        {
            IFieldsEdit flds = new FieldsClass();
            flds.AddField(CreateDataset.createOIDField("OBJECTID"));
            flds.AddField(CreateDataset.createShapeField(null, t));
            IFeatureClass fc = fds == null
                ? ((IFeatureWorkspace)ws).CreateFeatureClass(name, flds, null, null, esriFeatureType.esriFTSimple, "Shape", "")
                : CreateDataset.CreateFeatureDataset(ws, fds, new UnknownCoordinateSystemClass()).CreateFeatureClass(name, flds, null, null, esriFeatureType.esriFTSimple, "Shape", "");
            foreach (string w in wkts)
            {
                IFeature f = fc.CreateFeature();
                f.Shape = Wkt(w, t);
                f.Store();
            }
            return fc;
        }

        /// <summary>
        /// The cast expects LoadLayer to give a feature layer for a feature class; J62 shows the
        /// same call giving a group layer for a feature dataset.
        /// </summary>
        private static IFeatureLayer Layer(IFeatureClass fc) { return (IFeatureLayer)MxdMapLayer.LoadLayer((IDataset)fc); }

        // A layer without data (as a graphics layer), and marker and fill symbols that are not simple ones.
        private class PlainLayer : LayerBase { }
        private class PlainMarker : SymbolBase, IMarkerSymbol { public double Size { get; set; } }
        private class PlainFill : SymbolBase, IFillSymbol { public ILineSymbol Outline { get; set; } = new SimpleLineSymbolClass(); }

        /// <summary>
        /// FromStdFont should carry size and style over (12 points, bold and italic, no underline).
        /// The font name is the system default family, so creating the Font finds an installed
        /// face. The int overload's RGB is a Win32 colour with red in the low byte: 10 + 20*256 +
        /// 30*65536 = 1971210.
        /// </summary>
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
                AxMapControl ax = new AxMapControl();
                frm.Controls.Add(ax);
                MapControlClass mc = (MapControlClass)ax.Object;
                // MapForm finds the form holding the ActiveX host whose Object is mc; a map
                // control never placed on a form gives null.
                Assert.Same(frm, MapHelper.MapForm(mc));
                Assert.Null(MapHelper.MapForm(new MapControlClass()));
                // A toolbar buddied to mc acts as the hook: the hook helper should resolve to mc
                // and its FocusMap to mc.Map, while asking that hook for a page layout gives null.
                ToolbarControlClass tb = new ToolbarControlClass();
                tb.SetBuddyControl(mc);
                IHookHelper hh = new HookHelperClass();
                hh.Hook = tb;
                Assert.Same(mc, MapHelper.GetMapControlFromHook(hh));
                Assert.Same(mc.Map, hh.FocusMap);
                Assert.Null(MapHelper.GetPageLayoutFromHook(tb));
                PageLayoutControlClass pl = new PageLayoutControlClass();
                // The reverse case: a page layout control as the hook is returned itself, and no
                // map control is found from it.
                Assert.Same(pl, MapHelper.GetPageLayoutFromHook(pl));
                Assert.Null(MapHelper.GetMapControlFromHook(pl));
            }
        }

        [Fact]
        public void J55_ControlAndLayerProperties()
        {
            MapControlClass mc = new MapControlClass();
            // Properties are stored per object: on a map control, on a toolbar item, and a missing
            // key on a TOC control reads back as string.Empty rather than null.
            Assert.True(MapHelper.SetControlPropertyValue(mc, "k", 5));
            Assert.Equal(5, MapHelper.GetControlPropertyValue(mc, "k"));
            ToolbarControlClass tb = new ToolbarControlClass();
            tb.AddItem(new NoneOperate());
            Assert.True(MapHelper.SetControlPropertyValue(tb.GetItem(0), "x", "y"));
            Assert.Equal("y", MapHelper.GetControlPropertyValue(tb.GetItem(0), "x"));
            Assert.Equal(string.Empty, MapHelper.GetControlPropertyValue(new TOCControlClass(), "none"));
            IGroupLayer g1 = new GroupLayerClass(), g2 = new GroupLayerClass();
            // Setting the group code between two property writes must not disturb either: "a" ends
            // as "2" and the code still reads "110101".
            MapHelper.SetControlPropertyValue(g1, "a", "1");
            MapHelper.setGLayerCode(g1, "110101");
            MapHelper.SetControlPropertyValue(g1, "a", "2");
            Assert.Equal("2", MapHelper.GetControlPropertyValue(g1, "a"));
            ILayer described = new GroupLayerClass();
            // Properties on a layer are kept in its LayerDescription as name=value pairs joined by
            // "&"; writing "b" a second time replaces its value in place, giving "a=1&b=2" and not
            // "a=1&b=1&b=2".
            MapHelper.SetControlPropertyValue(described, "a", "1");
            MapHelper.SetControlPropertyValue(described, "b", "1");
            MapHelper.SetControlPropertyValue(described, "b", "2");
            Assert.Equal("a=1&b=2", ((ILayerGeneralProperties)described).LayerDescription);
            Assert.Equal("110101", MapHelper.getGLayerCode(g1));
            IMap map = mc.Map;
            map.AddLayer(g1);
            map.AddLayer(g2);
            // Only group layers carrying a code are returned, keyed by that code; g2 has none, so
            // the dictionary holds g1 alone.
            IDictionary<string, IGroupLayer> xian = MapHelper.getCurXianLayers(map);
            Assert.Single(xian);
            Assert.Same(g1, xian["110101"]);
        }

        [Fact]
        public void J56_LoadSysFeatureClass()
        {
            IWorkspace ws = NewGdb();
            NewFc(ws, null, "ROAD", esriGeometryType.esriGeometryPolyline, "LINESTRING(0 0,1 1)");
            NewFc(ws, null, "PARCEL", esriGeometryType.esriGeometryPolygon);
            MapControlClass mc = new MapControlClass();
            // MainWorkspace is static, so the old value is put back in finally even when the load
            // fails, keeping other tests unaffected.
            IWorkspace old = MapHelper.MainWorkspace;
            MapHelper.MainWorkspace = ws;
            try { Assert.True(MapHelper.LoadSysFeatureClass(mc, "")); }
            finally { MapHelper.MainWorkspace = old; }
            // One layer per feature class in the workspace, the empty PARCEL class included, and
            // each layer is bound to its feature class.
            Assert.Equal(2, mc.LayerCount);
            List<string> names = new List<string>();
            for (int i = 0; i < mc.LayerCount; i++) names.Add(mc.Map.get_Layer(i).Name);
            Assert.Contains("ROAD", names);
            Assert.Contains("PARCEL", names);
            Assert.NotNull(((IFeatureLayer)mc.Map.get_Layer(0)).FeatureClass);
        }

        [Fact]
        public void J57_DeleteSelectedFeatures()
        {
            IWorkspace ws = NewGdb();
            IFeatureClass fc = NewFc(ws, null, "PT", esriGeometryType.esriGeometryPoint, "POINT(1 1)", "POINT(2 2)");
            MapControlClass mc = new MapControlClass();
            IFeatureLayer fl = Layer(fc);
            mc.AddLayer(fl);
            // The first feature of PT is selected, leaving two features in fc before the delete.
            mc.Map.SelectFeature(fl, fc.Search(null, false).NextFeature());
            // A feature of a workspace not being edited, selected last, is kept and the edit operation still closes.
            IFeatureClass other = NewFc(NewGdb(), null, "PT", esriGeometryType.esriGeometryPoint, "POINT(3 3)");
            mc.Map.SelectFeature(Layer(other), other.Search(null, false).NextFeature());
            // UserLevel is static and is raised to ADMIN only for this block; finally restores it.
            ConfHelper.emDataOperatePower oldLevel = ConfHelper.UserLevel;
            ConfHelper.UserLevel = ConfHelper.emDataOperatePower.ADMIN;
            bool undo = false;
            try
            {
                // With no edit session open, nothing is deleted and false comes back.
                Assert.False(MapHelper.DeleteSelectedFeatures(mc));
                MapHelper.Editor.StartEditing(ws, mc.Map);
                Assert.True(MapHelper.IsBeingEdited());
                // Read while the session is still open: true shows the delete was recorded as an
                // edit operation on ws.
                Assert.True(MapHelper.DeleteSelectedFeatures(mc));
                ((IWorkspaceEdit)ws).HasUndos(ref undo);
                MapHelper.Editor.StopEditing(true);
                Assert.False(MapHelper.IsBeingEdited());
            }
            finally { ConfHelper.UserLevel = oldLevel; }
            Assert.True(undo);
            // Of the two PT points one is gone; the feature selected in the other geodatabase is
            // untouched because that workspace was never being edited.
            Assert.Equal(1, fc.FeatureCount(null));
            Assert.Equal(1, other.FeatureCount(null));
        }

        [Fact]
        public void J58_MapNavigation()
        {
            MapControlClass mc = new MapControlClass();
            IGeometry poly = Wkt("POLYGON((0 0,10 0,10 20,0 20,0 0))", esriGeometryType.esriGeometryPolygon);
            MapHelper.FlashGeometry(poly, mc);
            // Zooming by 2 doubles the envelope about its centre: 0..10 by 0..20 has centre (5,
            // 10), width 10 becomes 20 and height 20 becomes 40, giving -5..15 and -10..30.
            MapHelper.ZoomToGeometry(poly, mc, 2f);
            Assert.Equal(new[] { -5.0, -10, 15, 30 }, new[] { mc.Extent.XMin, mc.Extent.YMin, mc.Extent.XMax, mc.Extent.YMax });
            // Moving keeps the 20 by 40 size and centres it on (100, 100): 90..110 and 80..120.
            MapHelper.MoveToGeometry(Wkt("POINT(100 100)", esriGeometryType.esriGeometryPoint), mc);
            Assert.Equal(new[] { 90.0, 80, 110, 120 }, new[] { mc.Extent.XMin, mc.Extent.YMin, mc.Extent.XMax, mc.Extent.YMax });
            // (95, 95) already lies inside 90..110 by 80..120, so the extent stays and false comes
            // back; (0, 0) is outside, so the map is recentred there and true is returned, XMin
            // becoming 0 - 10 = -10.
            Assert.False(MapHelper.EnsureGeometryVisible(Wkt("POINT(95 95)", esriGeometryType.esriGeometryPoint), mc));
            Assert.True(MapHelper.EnsureGeometryVisible(Wkt("POINT(0 0)", esriGeometryType.esriGeometryPoint), mc));
            Assert.Equal(-10.0, mc.Extent.XMin);
        }

        [Fact]
        public void J59_LoadedLayerFlags()
        {
            // The loaded-layer flags are static, so they are cleared first and the test does not
            // depend on tests that ran before.
            MapHelper.clearLoadedLayer();
            MapHelper.setLoadLayer("DLTB", "110101", true);
            MapHelper.setLoadLayer("DLTB", "110102", false);
            MapHelper.setLoadLayer(null, "x", true);
            // Layer names match without regard to case ("DLTB", "dltb", "Dltb"), an entry set to
            // false is neither reported as loaded nor listed, and a null name is kept as a key of
            // its own.
            Assert.True(MapHelper.isLoadedLayer("dltb", "110101"));
            Assert.False(MapHelper.isLoadedLayer("DLTB", "110102"));
            Assert.Equal(new[] { "110101" }, MapHelper.getLoadedLayer("Dltb"));
            Assert.Contains("x", MapHelper.getLoadedLayer(null));
            MapHelper.clearLoadedLayer();
            // After clearing, the list for a key is empty rather than null.
            Assert.Empty(MapHelper.getLoadedLayer(null));
        }

        [Fact]
        public void J60_FlattenedLayerList()
        {
            IWorkspace ws = NewGdb();
            // G holds ROAD and an empty group; OTHER sits at the top level but comes from a second
            // geodatabase.
            IGroupLayer g = new GroupLayerClass { Name = "G" };
            IFeatureLayer road = Layer(NewFc(ws, null, "ROAD", esriGeometryType.esriGeometryPolyline));
            g.Add(road);
            g.Add(new GroupLayerClass { Name = "EMPTY" });
            IMap map = new MapClass();
            map.AddLayer(g);
            map.AddLayer(Layer(NewFc(NewGdb(), null, "OTHER", esriGeometryType.esriGeometryPoint)));
            CMapLayers ml = new CMapLayers(map);
            // The list is flattened to feature layers only: ROAD and OTHER count, while G and the
            // empty group add nothing.
            Assert.Equal(2, ml.LayerCount);
            Assert.Equal(2, ml.FeatureLayers.Count);
            // Lookup by name ignores case but is limited to the given workspace, so "other" in ws
            // is not found.
            Assert.Same(road, ml.GetLayerByName("road", ws));
            Assert.Null(ml.GetLayerByName("other", ws));
            Assert.Equal("ROAD", ml.GetLayerName(road));
            // An index past the end gives null instead of throwing.
            Assert.Null(ml.Layer(5));
            IEnumLayer en = CMapLayers.GetFeatureLayers(map);
            int n = 0;
            while (en.Next() != null) n++;
            Assert.Equal(2, n);
            MapHelper.Editor.StartEditing(ws, map);
            // With ws under edit, layers from other workspaces are removed from the list, leaving
            // ROAD at index 0. Stopping without saving sits in finally so the static editor is not
            // left in a session.
            try { ml.RemoveNotedit(); }
            finally { MapHelper.Editor.StopEditing(false); }
            Assert.Same(road, ml.Layer(0));
            Assert.Equal(1, ml.LayerCount);
        }

        [Fact]
        public void J61_ProjectMapDocument()
        {
            IWorkspace ws = NewGdb();
            MapControlClass mc = new MapControlClass();
            IGroupLayer g = new GroupLayerClass { Name = "G" };
            // ROAD lies in feature dataset DS and carries a definition query, so both must survive
            // the trip through the map document.
            IFeatureLayer road = Layer(NewFc(ws, "DS", "ROAD", esriGeometryType.esriGeometryPolyline, "LINESTRING(0 0,1 1)"));
            ((IFeatureLayerDefinition)road).DefinitionExpression = "OBJECTID > 0";
            MapHelper.setGLayerCode(g, "110101");
            g.Add(road);
            mc.AddLayer(g);
            string dir = NewDir();
            string templ = Path.Combine(dir, "templ.mxd");
            Assert.True(MxdMapLayer.SaveToMxd(mc, templ));
            MapControlClass mc2 = new MapControlClass();
            MxdMapLayer mx = new MxdMapLayer(mc2);
            mx.MxdPathFile = Path.Combine(dir, "proj.mxd");
            // The template is copied to MxdPathFile and read from there; it holds one map, so
            // index 1 gives null.
            Assert.True(mx.CopyFromTempl(templ));
            IMap map = mx.GetMap(0, false);
            Assert.Null(mx.GetMap(1, false));
            IGroupLayer g2 = (IGroupLayer)map.get_Layer(0);
            Assert.Equal("110101", MapHelper.getGLayerCode(g2));
            IFeatureLayer road2 = (IFeatureLayer)((ICompositeLayer)g2).get_Layer(0);
            Assert.Equal("ROAD", road2.Name);
            Assert.True(road2.Valid);
            Assert.Equal("OBJECTID > 0", ((IFeatureLayerDefinition)road2).DefinitionExpression);
            Assert.Equal(1, road2.FeatureClass.FeatureCount(null));
            // Asking for map 0 with true returns a map object other than the one handed out
            // before.
            Assert.NotSame(map, mx.GetMap(0, true));
            mx.ActiveMap(0);
            Assert.Equal(1, mc2.Map.LayerCount);
            mc2.Map.get_Layer(0).Name = "Renamed";
            Assert.True(mx.Save());
            // A fresh reader built without a map control reads the renamed layer, which shows Save
            // wrote the change to the file.
            Assert.Equal("Renamed", new MxdMapLayer(null) { MxdPathFile = mx.MxdPathFile }.GetMap(0, false).get_Layer(0).Name);
            // Layers whose data is gone are dropped when the map is activated, also two in a row.
            TestData.OpenMain();
            MapControlClass mc3 = new MapControlClass();
            IGroupLayer g3 = new GroupLayerClass { Name = "G3" };
            g3.Add(Layer(NewFc(ws, null, "P1", esriGeometryType.esriGeometryPoint)));
            g3.Add(Layer(NewFc(ws, null, "P2", esriGeometryType.esriGeometryPoint)));
            mc3.AddLayer(g3);
            mc3.AddLayer(Layer(NewFc(ws, null, "P3", esriGeometryType.esriGeometryPoint)));
            mc3.AddLayer(Layer(NewFc(ws, null, "P4", esriGeometryType.esriGeometryPoint)));
            // mc3 has three top layers: G3 with P1 and P2, then P3 and P4. All four feature
            // classes are deleted after saving.
            Assert.True(MxdMapLayer.SaveToMxd(mc3, Path.Combine(dir, "gone.mxd")));
            foreach (string name in new[] { "P1", "P2", "P3", "P4" }) CreateDataset.deleteFcs(ws, name);
            MxdMapLayer gone = new MxdMapLayer(mc3) { MxdPathFile = Path.Combine(dir, "gone.mxd") };
            gone.ActiveMap(0);
            // Activating drops each layer whose data is gone, including P3 and P4 next to each
            // other: only G3 is left, and it is empty.
            Assert.Equal(1, mc3.Map.LayerCount);
            Assert.Equal(0, ((ICompositeLayer)mc3.Map.get_Layer(0)).Count);
        }

        [Fact]
        public void J62_DatasetToLayerTools()
        {
            IWorkspace ws = NewGdb();
            NewFc(ws, "DS", "PARCEL", esriGeometryType.esriGeometryPolygon);
            NewFc(ws, "DS", "ROAD", esriGeometryType.esriGeometryPolyline);
            NewFc(ws, "DS", "WELL", esriGeometryType.esriGeometryPoint);
            IDataset fds = (IDataset)((IFeatureWorkspace)ws).OpenFeatureDataset("DS");
            // A feature dataset gives a group layer named after it; LoadSubLayer then fills it
            // with one layer per feature class.
            IGroupLayer g = (IGroupLayer)MxdMapLayer.LoadLayer(fds);
            Assert.Equal("DS", g.Name);
            Assert.True(MxdMapLayer.LoadSubLayer(g, fds, "", ""));
            ICompositeLayer c = (ICompositeLayer)g;
            // The sublayers are expected in the order WELL, ROAD, PARCEL, the reverse of the
            // creation order, and the first of them is hidden.
            Assert.Equal(new[] { "WELL", "ROAD", "PARCEL" }, new[] { c.get_Layer(0).Name, c.get_Layer(1).Name, c.get_Layer(2).Name });
            Assert.False(c.get_Layer(0).Visible);
            IMap map = new MapClass();
            map.AddLayer(g);
            // ROAD is reopened here, so the layer is found by its dataset and not by object
            // identity; a feature dataset maps to its group layer.
            IDataset road = (IDataset)((IFeatureWorkspace)ws).OpenFeatureClass("ROAD");
            Assert.Same(c.get_Layer(1), MxdMapLayer.GetOpenLayer(map, road));
            Assert.Same(g, MxdMapLayer.GetOpenLayer(map, fds));
            Assert.Same(g, MxdMapLayer.GetParentLayer(map, c.get_Layer(1)));
            // The search goes into groups: PARCEL, nested in g, counts as in the map, while a
            // group never added does not.
            Assert.True(MxdMapLayer.LayerInMap(map, c.get_Layer(2)));
            Assert.False(MxdMapLayer.LayerInMap(map, new GroupLayerClass()));
        }

        [Fact]
        public void J63_CopyLayerTree()
        {
            IWorkspace src = NewGdb(), dst = NewGdb();
            IMap srcMap = new MapClass(), dstMap = new MapClass();
            IGroupLayer sub = new GroupLayerClass { Name = "SUB" };
            sub.Add(Layer(NewFc(src, null, "ROAD", esriGeometryType.esriGeometryPolyline)));
            srcMap.AddLayer(sub);
            srcMap.AddLayer(Layer(NewFc(src, null, "WELL", esriGeometryType.esriGeometryPoint)));
            // The source map holds SUB with ROAD, a top-level WELL, and NOTE, a layer without
            // data.
            srcMap.AddLayer(new PlainLayer { Name = "NOTE" });
            // The target holds only X_ROAD, so a layer is copied only where the prefixed name
            // ("x_" + "ROAD", matched to "X_ROAD") exists there.
            NewFc(dst, null, "X_ROAD", esriGeometryType.esriGeometryPolyline);
            CopyLayers cl = new CopyLayers(srcMap, dstMap, "County", "J50E008", "x_", dst);
            cl.start();
            // Everything lands in one new group tagged with the code: SUB is its one child with
            // ROAD inside, still named ROAD but bound to X_ROAD in dst. WELL has no target class
            // and NOTE has no data, so neither appears.
            Assert.Equal(1, dstMap.LayerCount);
            Assert.Same(cl.DstGLayer, dstMap.get_Layer(0));
            Assert.Equal("J50E008", MapHelper.getGLayerCode(cl.DstGLayer));
            ICompositeLayer top = (ICompositeLayer)cl.DstGLayer;
            Assert.Equal(1, top.Count);
            IFeatureLayer copied = (IFeatureLayer)((ICompositeLayer)top.get_Layer(0)).get_Layer(0);
            Assert.Equal("ROAD", copied.Name);
            Assert.Equal("X_ROAD", ((IDataset)copied.FeatureClass).Name);
            Assert.True(WorkspaceManage.isSameWorkspace(dst, ((IDataset)copied.FeatureClass).Workspace));
            // A second copy with the same code reuses the group and skips the loaded dataset.
            new CopyLayers(srcMap, dstMap, "County", "J50E008", "x_", dst).start();
            // The group with code J50E008 is reused instead of a second one being added; it gains
            // a second child, which stays empty because ROAD is already loaded.
            Assert.Equal(1, dstMap.LayerCount);
            Assert.Equal(0, ((ICompositeLayer)top.get_Layer(1)).Count);
        }

        [Fact]
        public void J64_NamedTemporaryGraphics()
        {
            MapControlClass mc = new MapControlClass();
            CElement ce = new CElement(mc);
            IGraphicsContainer gc = mc.ActiveView.GraphicsContainer;
            IGeometry pt = Wkt("POINT(1 2)", esriGeometryType.esriGeometryPoint);
            // Graphics are kept by name: "p" becomes a red marker at (1 2) and "t" a text element
            // at the same point.
            ce.Update("p", pt, 255, 0, 0, 128);
            ce.Update("t", "label", pt, 0);
            Assert.Same(pt, ce.GetGeometry("p"));
            // The container returns elements in the order they were added: the marker, then the
            // text.
            gc.Reset();
            IMarkerElement me = gc.Next() as IMarkerElement;
            Assert.Equal(255, ((IRgbColor)me.Symbol.Color).Red);
            ITextElement te = gc.Next() as ITextElement;
            Assert.Equal("label", te.Text);
            // The text symbol is expected to be 10 in size.
            Assert.Equal(10.0, te.Symbol.Size);
            IGeometry line = Wkt("LINESTRING(0 0,5 5)", esriGeometryType.esriGeometryPolyline);
            // Updating "p" with a line swaps the marker for a line element, and the new element
            // comes after the text, so a name is not tied to its old place in the container.
            ce.Update("p", line);
            gc.Reset();
            Assert.IsAssignableFrom<ITextElement>(gc.Next());
            Assert.IsAssignableFrom<ILineElement>(gc.Next());
            ce.Update("e", line.Envelope);
            // After an update with an envelope, no geometry can be read back under "e".
            Assert.Null(ce.GetGeometry("e"));
            ce.Delete("t");
            Assert.Null(ce.GetGeometry("t"));
            // Clear removes all named graphics, so the container yields nothing.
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
            // The line starts at (0 0); adding (3 4) and stopping gives a polyline of length 5,
            // the 3-4-5 triangle.
            w.Start<INewLineFeedback>(p0, new object[] { p0 });
            Assert.True(w.IsStart);
            fb.AddPoint((IPoint)Wkt("POINT(3 4)", esriGeometryType.esriGeometryPoint));
            w.Refresh(0);
            IPolyline pl = w.Stop<INewLineFeedback>() as IPolyline;
            Assert.Equal(5.0, pl.Length, 6);
            Assert.False(w.IsStart);
            w.Start<INewLineFeedback>(p0, new object[] { p0 });
            // Escape ends the feedback, reports the key as handled and clears IsStart.
            Assert.True(w.KeyDown<INewLineFeedback>((int)Keys.Escape, 0));
            Assert.False(w.IsStart);
            // The generic type must match the wrapped feedback: this one is a line feedback, so
            // starting it as a polygon feedback throws InvalidCastException.
            Assert.Throws<InvalidCastException>(() => new FeedbackWrap(fb).Start<INewPolygonFeedback>(new object[] { p0 }));
        }

        [Fact]
        public void J66_LayerPropertiesAndLabels()
        {
            IFeatureClass fc = NewFc(NewGdb(), null, "PARCEL", esriGeometryType.esriGeometryPolygon, "POLYGON((0 0,1 0,1 1,0 0))");
            IFeatureLayer fl = Layer(fc);
            ITextSymbol ts = new TextSymbolClass();
            // The fields are joined with the separator as a quoted literal: "[OBJECTID]",
            // "[Shape]" and "/" give [OBJECTID]&"/"&[Shape]. Annotation is switched on, unplaced
            // labels are tagged, and the given text symbol is used as is.
            frmLayerProp.LabelLayer(fl, true, false, ts, new[] { "[OBJECTID]", "[Shape]" }, "/");
            IGeoFeatureLayer gl = (IGeoFeatureLayer)fl;
            IAnnotateLayerProperties ap; IElementCollection e1, e2;
            gl.AnnotationProperties.QueryItem(0, out ap, out e1, out e2);
            ILabelEngineLayerProperties lp = (ILabelEngineLayerProperties)ap;
            Assert.Equal("[OBJECTID]&\"/\"&[Shape]", lp.Expression);
            Assert.True(gl.DisplayAnnotation);
            Assert.True(((IOverposterLayerProperties2)lp.BasicOverposterLayerProperties).TagUnplaced);
            Assert.Same(ts, lp.Symbol);

            MapControlClass mc = new MapControlClass();
            mc.AddLayer(fl);
            TOCControlClass toc = new TOCControlClass();
            toc.SetBuddyControl(mc);
            // The dialog is a shared instance; it is shown before its pages are filled and
            // disposed in finally.
            frmLayerProp dlg = frmLayerProp.LayerPropDialog;
            dlg.Show();
            try
            {
                foreach (string page in new[] { "tpGeneral", "tpSource", "tpField", "tpSymbol", "tpLabel", "tpFilter" })
                    dlg.UpdateMapLayer(toc, mc.Map, fl, page);
                // The dialog's controls and ApplyProp are private and are reached through
                // reflection, as a user's edits would set them.
                System.Reflection.BindingFlags bf = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                ((TextBox)typeof(frmLayerProp).GetField("txtSqlFilter", bf).GetValue(dlg)).Text = "OBJECTID > 1";
                ((TextBox)typeof(frmLayerProp).GetField("txtName", bf).GetValue(dlg)).Text = "地块";
                ((Label)typeof(frmLayerProp).GetField("lblFillClr", bf).GetValue(dlg)).BackColor = Color.Red;
                ((PictureBox)typeof(frmLayerProp).GetField("picPrev", bf).GetValue(dlg)).Tag = "1";
                typeof(frmLayerProp).GetMethod("ApplyProp", bf).Invoke(dlg, null);
                Assert.Equal("OBJECTID > 1", ((IFeatureLayerDefinition)fl).DefinitionExpression);
                Assert.Equal("地块", fl.Name);
                // One new name changes both the layer name and the feature class alias, and the
                // TOC is refreshed once.
                Assert.Equal("地块", fc.AliasName);
                Assert.Equal(1, toc.UpdateCount);
                IFillSymbol fs = (IFillSymbol)((ISimpleRenderer)gl.Renderer).Symbol;
                Assert.Equal(ColorTranslator.ToWin32(Color.Red), fs.Color.RGB);
                // The fill takes the picked colour with Transparency 255, and the label symbol set
                // earlier is still the same object.
                Assert.Equal(255, fs.Color.Transparency);
                Assert.Same(ts, lp.Symbol);
                // Colours of symbols that are not simple ones are saved too.
                foreach (ISymbol sym in new ISymbol[] { new PlainMarker(), new PlainFill() })
                {
                    IFeatureLayer other = Layer(NewFc(((IDataset)fc).Workspace, null, sym is IMarkerSymbol ? "WELL" : "ZONE",
                        sym is IMarkerSymbol ? esriGeometryType.esriGeometryPoint : esriGeometryType.esriGeometryPolygon));
                    ISimpleRenderer rend = (ISimpleRenderer)((IGeoFeatureLayer)other).Renderer;
                    rend.Symbol = sym;
                    mc.AddLayer(other);
                    dlg.UpdateMapLayer(toc, mc.Map, other, "tpSymbol");
                    ((Label)typeof(frmLayerProp).GetField("lblFillClr", bf).GetValue(dlg)).BackColor = Color.Blue;
                    ((PictureBox)typeof(frmLayerProp).GetField("picPrev", bf).GetValue(dlg)).Tag = "1";
                    typeof(frmLayerProp).GetMethod("ApplyProp", bf).Invoke(dlg, null);
                    // Marker and fill symbols that are not simple ones get the picked colour too,
                    // read back through SymbolBase.
                    Assert.Equal(ColorTranslator.ToWin32(Color.Blue), ((SymbolBase)rend.Symbol).Color.RGB);
                }
                // With no layer the source page still fills its info text, which must contain the
                // expected heading.
                dlg.UpdateMapLayer(toc, mc.Map, null, "tpSource");
                Assert.Contains("坐标参照系", ((TextBox)typeof(frmLayerProp).GetField("txtFCInfo", bf).GetValue(dlg)).Text);
            }
            finally { dlg.Dispose(); }
        }

        [Fact]
        public void J67_ToolbarCommands()
        {
            Form frm = new Form();
            frm.Show();
            // WinHelper.MainForm is static and is cleared in finally. After ExitApp's click the
            // form must be closed or at least hidden.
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
            // Setting the toolbar's current tool passes it on to the buddy map control.
            Assert.Same(tool, mc.CurrentTool);
            Assert.Equal("NoneOpt$cmd$", tool.Name);
            Assert.NotNull(tool.Bitmap);
            Assert.NotNull(tool.Cursor);
            NoImplement ni = new NoImplement();
            Assert.NotNull(ni.Bitmap);
            ni.OnCreate(mc);
            // NoImplement's click is expected to open a modal dialog, which blocks until closed. A
            // Windows Forms timer still ticks inside the dialog's message loop, so after 200 ms it
            // closes the first modal form that is not frm; closed stays false if no dialog ever
            // appeared.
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
