/*
 * Starts the host program. It makes the exe's folder the working directory, calls CreateMdb, and
 * opens the main workspace, quitting at once if that fails. It then seeds sample data, runs the
 * main form, and closes the workspace once the form's message loop ends. MakeSampleData adds the
 * LMS2USERINFO table with one admin row and the DLTB polygon class with four parcels, each only
 * when that name is missing, so later runs leave existing data alone. Field builds the attribute
 * fields for both.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using MelreRia.CommModule;

namespace HostDemo
{
    /// <summary>
    /// A host program's part: open the configured main workspace (made on first run), show the main
    /// form, close the workspace on exit.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The form hosts ActiveX map controls and COM objects, which need a single-threaded
        /// apartment.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            // The config's Data Source (Main.mdb) and the library's files are read from the exe's folder.
            Directory.SetCurrentDirectory(Application.StartupPath);
            Application.EnableVisualStyles();
            CreateLocalWorkspace.CreateMdb(null, 1);      // 0 made, -1 already there
            // On false Main returns before any form is made, so the program ends.
            if (!MapHelper.OpenMainWorkspace(null))
                return;
            // This needs MapHelper.MainWorkspace, so it must follow a successful
            // OpenMainWorkspace.
            MakeSampleData(MapHelper.MainWorkspace);
            MainForm frm = new MainForm();
            WinHelper.MainForm = frm;                     // ExitApp closes this form
            Application.Run(frm);
            // This runs only after Application.Run returns, that is, after the main form has
            // closed.
            MapHelper.CloseMainWorkspace();
        }

        /// <summary>The user table and a polygon class of land parcels, when missing.</summary>
        private static void MakeSampleData(IWorkspace ws)
        {
            // The cast throws if the workspace does not implement IWorkspace2, which NameExists
            // needs.
            IWorkspace2 ws2 = (IWorkspace2)ws;
            if (!ws2.get_NameExists(esriDatasetType.esriDTTable, "LMS2USERINFO"))
            {
                // The OID field is cast to IFieldEdit2 so that it fits one array with the results
                // of Field.
                ITable user = CreateDataset.createTable(ws, "LMS2USERINFO", new[] { (IFieldEdit2)CreateDataset.createOIDField("OBJECTID"),
                    Field("NAME", "用户名", esriFieldType.esriFieldTypeString), Field("PWD", "密码", esriFieldType.esriFieldTypeString),
                    Field("USERRIGHT", "权限", esriFieldType.esriFieldTypeInteger) });
                IRow row = user.CreateRow();
                row.set_Value(user.FindField("NAME"), "admin");
                // The password is stored as the result of Utility.MD5Encrypt, not as typed.
                row.set_Value(user.FindField("PWD"), Utility.MD5Encrypt("123"));
                row.set_Value(user.FindField("USERRIGHT"), -1);
                row.Store();
            }
            if (!ws2.get_NameExists(esriDatasetType.esriDTFeatureClass, "DLTB"))
            {
                IFeatureClass fc = new CreateDataset(ws, null, string.Empty).createFeatureClass("DLTB", esriGeometryType.esriGeometryPolygon,
                    new[] { Field("DLBM", "地类编码", esriFieldType.esriFieldTypeString), Field("DLMC", "地类名称", esriFieldType.esriFieldTypeString),
                        Field("TBMJ", "图斑面积", esriFieldType.esriFieldTypeDouble) }, 2);
                // These are code and name pairs, one per feature; two rows share the code 013.
                string[,] parcels = { { "011", "水田" }, { "013", "旱地" }, { "013", "旱地" }, { "031", "有林地" } };
                for (int i = 0; i < parcels.GetLength(0); i++)
                {
                    IEnvelope env = new EnvelopeClass();
                    // Each envelope is 80 wide and 50+20i high, starting at x = 100i. For i = 0..3
                    // that gives (0,0)-(80,50), (100,0)-(180,70), (200,0)-(280,90) and
                    // (300,0)-(380,110), rectangles of area 4000, 5600, 7200 and 8800 with 20-unit
                    // gaps between them.
                    env.PutCoords(100 * i, 0, 100 * i + 80, 50 + 20 * i);
                    IFeature feat = fc.CreateFeature();
                    feat.Shape = MapHelper.ToPolygon(env);
                    feat.set_Value(fc.FindField("DLBM"), parcels[i, 0]);
                    feat.set_Value(fc.FindField("DLMC"), parcels[i, 1]);
                    // TBMJ is read back from the shape just assigned, so this line must follow the
                    // Shape assignment.
                    feat.set_Value(fc.FindField("TBMJ"), ((IArea)feat.Shape).Area);
                    feat.Store();
                }
            }
        }

        /// <summary>
        /// Only string fields get a length (50); other types keep the field's default.
        /// </summary>
        private static IFieldEdit2 Field(string name, string alias, esriFieldType type)
        {
            IFieldEdit2 f = new FieldClass();
            f.Name = name;
            f.AliasName = alias;
            f.Type = type;
            if (type == esriFieldType.esriFieldTypeString) f.Length = 50;
            return f;
        }
    }
}
