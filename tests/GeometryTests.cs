/*
 * Checks MapHelper's geometry and spatial-reference utilities using small hand-built shapes. The
 * areas covered are envelope-to-polygon conversion, buffering, containment codes, midpoints,
 * projected and geographic reference builders, and the topology rule catalogue. Env and Pt build
 * envelopes and points from raw coordinates, so each assertion works on exact numbers.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using Xunit;

namespace MelreRia.CommModule.Tests
{
    public class GeometryTests
    {
        private static IEnvelope Env(double x0, double y0, double x1, double y1)
        {
            IEnvelope e = new EnvelopeClass();
            e.PutCoords(x0, y0, x1, y1);
            return e;
        }

        private static IPoint Pt(double x, double y)
        {
            IPoint p = new PointClass();
            p.PutCoords(x, y);
            return p;
        }

        [Fact]
        public void J51_GeometryCalculations()
        {
            IPolygon square = MapHelper.ToPolygon(Env(0, 0, 10, 10));
            // A closed ring repeats its first vertex, so four corners give five points.
            Assert.Equal(5, ((IPointCollection)square).PointCount);
            Assert.Equal(100, ((IArea)square).Area, 9);

            IGeometry buffer = MapHelper.GetBuffer(square, 1);
            // Buffering a 10 by 10 square by 1 adds four 10 by 1 strips (40) and rounded corners
            // adding up to about pi. That gives roughly 143.14, and the range allows for how the
            // curves are densified.
            Assert.InRange(((IArea)buffer).Area, 140, 144);
            Assert.Null(MapHelper.GetBuffer(Pt(1, 1), -1));

            Assert.True(MapHelper.EnvelopeValid(Env(0, 0, 1, 1)));
            Assert.False(MapHelper.EnvelopeValid(new EnvelopeClass()));
            // A zero-width envelope counts as invalid.
            Assert.False(MapHelper.EnvelopeValid(Env(0, 0, 0, 1)));
            Assert.True(MapHelper.PointInEnvelope(Pt(5, 5), Env(0, 0, 10, 10)));
            Assert.False(MapHelper.PointInEnvelope(Pt(11, 5), Env(0, 0, 10, 10)));
            Assert.Equal(5, MapHelper.distance(Pt(0, 0), Pt(3, 4)), 9);

            IPointCollection line = (IPointCollection)GeometryConvert.FromWkt("LINESTRING (0 0, 2 0, 4 0, 6 0)", esriGeometryType.esriGeometryPolyline, null);
            // The line runs from x = 0 to x = 6, so its true midpoint is x = 3. With the flag set
            // the result is 4, an existing vertex.
            Assert.Equal(3, MapHelper.GetMidPoint(line, false).X, 9);
            Assert.Equal(4, MapHelper.GetMidPoint(line, true).X, 9);

            // Return codes: 2 when the geometry lies wholly inside the envelope, 1 for a partial
            // overlap, 3 when the envelope lies inside the geometry, and 0 when they are disjoint.
            Assert.Equal(2, MapHelper.isInsideEnvelope(square, Env(-1, -1, 11, 11)));
            Assert.Equal(1, MapHelper.isInsideEnvelope(square, Env(5, 5, 20, 20)));
            Assert.Equal(3, MapHelper.isInsideEnvelope(square, Env(4, 4, 6, 6)));
            Assert.Equal(0, MapHelper.isInsideEnvelope(Pt(50, 50), Env(4, 4, 6, 6)));
            Assert.True(MapHelper.isEnvelopeIntersect(Env(0, 0, 10, 10), Env(5, 5, 20, 20)));
            Assert.False(MapHelper.isEnvelopeIntersect(Env(0, 0, 1, 1), Env(5, 5, 20, 20)));
        }

        [Fact]
        public void J52_SpatialReferences()
        {
            Assert.Equal(2363, MapHelper.getPrjCodeFromDaiHao(39));
            Assert.Equal(2384, MapHelper.getPrjCodeFromMeridian3(117));

            // A "Z" prefix takes a zone number. Z39 yields code 2363 with central meridian 117,
            // and the given false origin and units come back unchanged.
            ISpatialReference zone = MapHelper.createPrjSpatialReference("Z39", 39000000, 0, 1000);
            IProjectedCoordinateSystem pcs = Assert.IsAssignableFrom<IProjectedCoordinateSystem>(zone);
            Assert.Equal(2363, pcs.FactoryCode);
            Assert.Equal(117, pcs.get_CentralMeridian(true));
            Assert.Equal("Xian_1980", pcs.GeographicCoordinateSystem.Datum.Spheroid.Name);
            Assert.Equal("米", MapHelper.GetUnitName(zone));
            double x, y, units;
            zone.GetFalseOriginAndUnits(out x, out y, out units);
            Assert.Equal(39000000, x);
            Assert.Equal(1000, units, 6);

            // An "E" prefix takes a central meridian and gives false easting 500000. An unknown
            // prefix such as X is expected to throw.
            ISpatialReference cm = MapHelper.createPrjSpatialReference("E117", 0, 0, 1000);
            Assert.Equal(500000, ((IProjectedCoordinateSystem)cm).FalseEasting);
            Assert.Throws<Exception>(() => MapHelper.createPrjSpatialReference("X117", 0, 0, 1000));

            // Each angular unit gets its own name, and degrees give factory code 4610. An unknown
            // coordinate system reports 未定.
            Assert.Equal("秒", MapHelper.GetUnitName(MapHelper.createGeoSpatialReference(esriSRUnitType.esriSRUnit_Second, -400, -400, 1000)));
            Assert.Equal("弧度", MapHelper.GetUnitName(MapHelper.createGeoSpatialReference(esriSRUnitType.esriSRUnit_Radian, -400, -400, 1000)));
            ISpatialReference deg = MapHelper.createGeoSpatialReference(esriSRUnitType.esriSRUnit_Degree, -400, -400, 1000);
            Assert.Equal(4610, deg.FactoryCode);
            Assert.Equal("度", MapHelper.GetUnitName(deg));
            Assert.Equal("未定", MapHelper.GetUnitName(new UnknownCoordinateSystemClass()));

        }

        [Fact]
        public void J53_TopologyRuleCatalogue()
        {
            // Passing -1 returns the whole catalogue of 27 rules. Codes 1, 2 and 3 return 5, 13
            // and 9 rules, which add up to 27, and code 4 returns none.
            Assert.Equal(27, MapHelper.GetTopoRules(-1).Count);
            Dictionary<string, TopoRuleInfo> points = MapHelper.GetTopoRules(1);
            Assert.Equal(5, points.Count);
            // Both sides are cast to int because the expected value comes from the custom rule
            // enum.
            Assert.Equal((int)CustomTopologyRuleType.TRTPointNoOverlap, (int)points["点不能重叠"].type);
            Assert.Equal(13, MapHelper.GetTopoRules(2).Count);
            Dictionary<string, TopoRuleInfo> areas = MapHelper.GetTopoRules(3);
            Assert.Equal(9, areas.Count);
            Assert.Equal(esriTopologyRuleType.esriTRTAreaContainPoint, areas["面包含点"].type);
            Assert.Empty(MapHelper.GetTopoRules(4));
        }
    }
}
