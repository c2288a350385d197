// Stand-in for ArcObjects ESRI.ArcGIS.DataSourcesGDB and DataSourcesFile (workspace factories).
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    internal static class Factories
    {
        public static UID Uid(string guid) { UID u = new UIDClass(); u.Value = guid; return u; }
        public static string DatabaseProp(IPropertySet ps)
        {
            object o = null;
            try { o = ps.GetProperty("DATABASE"); } catch (System.Runtime.InteropServices.COMException) { }
            if (o == null || o.ToString().Length == 0) throw Gdb.Error("The DATABASE connection property is missing");
            return o.ToString();
        }
        public static IWorkspace OpenLocal(WsKind kind, string path)
        {
            string fs = Gdb.FsPath(path);
            bool ok = kind == WsKind.Access ? File.Exists(fs) : Directory.Exists(fs);
            if (!ok) throw Gdb.Error("Workspace does not exist: " + path);
            return GdbWorkspace.Get(kind, GdbWorkspace.DataFileOf(kind, fs), path, null, false);
        }
        public static IWorkspaceName CreateLocal(WsKind kind, string dir, string name, string ext)
        {
            if (ext != null && !name.EndsWith(ext, StringComparison.OrdinalIgnoreCase)) name += ext;
            string d = (dir ?? string.Empty).Replace('\\', '/').TrimEnd('/');
            string path = d.Length == 0 ? name : d + "/" + name;
            if (Path.DirectorySeparatorChar == '\\') path = path.Replace('/', '\\');
            string fs = Gdb.FsPath(path);
            if (kind == WsKind.Access && Directory.Exists(fs)) throw Gdb.Error("A folder has that name: " + path);
            if (kind != WsKind.Access) Directory.CreateDirectory(fs);
            GdbWorkspace.Get(kind, GdbWorkspace.DataFileOf(kind, fs), path, null, true);
            return new WorkspaceName { PathName = path, WorkspaceFactoryProgID = GdbWorkspace.ProgID(kind) };
        }
        /// <summary>
        /// Instead of opening a server connection, this stub keeps the geodatabase in a local
        /// .sdegdb file. The file is named from the INSTANCE and DATABASE properties, with every
        /// other character replaced by an underscore. Its folder comes from an environment
        /// variable, then the SdeStubFolder app setting, then the temp path.
        /// </summary>
        public static IWorkspace OpenSde(IPropertySet ps)
        {
            Func<string, string> prop = n => { try { object o = ps.GetProperty(n); return o == null ? string.Empty : o.ToString(); } catch (System.Runtime.InteropServices.COMException) { return string.Empty; } };
            string folder = Environment.GetEnvironmentVariable("MELRERIA_SDE_FOLDER");
            if (string.IsNullOrEmpty(folder)) folder = ConfigurationManager.AppSettings["SdeStubFolder"];
            if (string.IsNullOrEmpty(folder)) folder = Path.GetTempPath();
            string key = (prop("INSTANCE") + "_" + prop("DATABASE")).ToLowerInvariant();
            string file = new string(key.Select(c => char.IsLetterOrDigit(c) || c == '-' || c == '_' ? c : '_').ToArray()) + ".sdegdb";
            string fs = Gdb.FsPath(Path.Combine(Gdb.FsPath(folder), file));
            return GdbWorkspace.Get(WsKind.Sde, fs, string.Empty, ps, false);
        }
        /// <summary>
        /// The connection file is written as plain text, one name=value line per property, which is
        /// the form OpenSdeFile parses back.
        /// </summary>
        public static IWorkspaceName CreateSdeFile(string dir, string name, IPropertySet ps)
        {
            string fs = Gdb.FsPath(Path.Combine(Gdb.FsPath(dir), name));
            object names, values;
            ps.GetAllProperties(out names, out values);
            StringBuilder sb = new StringBuilder();
            object[] n = (object[])names, v = (object[])values;
            for (int i = 0; i < n.Length; i++) sb.Append(n[i]).Append('=').Append(v[i]).Append('\n');
            File.WriteAllText(fs, sb.ToString());
            return new WorkspaceName { PathName = fs, WorkspaceFactoryProgID = GdbWorkspace.ProgID(WsKind.Sde), ConnectionProperties = ps };
        }
        public static IWorkspace OpenSdeFile(string path)
        {
            string fs = Gdb.FsPath(path);
            if (!File.Exists(fs)) throw Gdb.Error("Connection file does not exist: " + path);
            IPropertySet ps = new PropertySetClass();
            foreach (string line in File.ReadAllLines(fs))
            {
                int i = line.IndexOf('=');
                if (i > 0) ps.SetProperty(line.Substring(0, i), line.Substring(i + 1));
            }
            return OpenSde(ps);
        }
    }
}

namespace ESRI.ArcGIS.DataSourcesGDB
{
    public class AccessWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace Open(IPropertySet connectionProperties, int hWnd) { return OpenFromFile(Factories.DatabaseProp(connectionProperties), hWnd); }
        public IWorkspace OpenFromFile(string fileName, int hWnd) { return Factories.OpenLocal(WsKind.Access, fileName); }
        public IWorkspaceName Create(string parentDirectory, string name, IPropertySet connectionProperties, int hWnd) { return Factories.CreateLocal(WsKind.Access, parentDirectory, name, ".mdb"); }
        /// <summary>
        /// IsWorkspace only checks that the file exists, while the Engine factory checks that the
        /// path holds a valid workspace.
        /// </summary>
        public bool IsWorkspace(string fileName) { return File.Exists(Gdb.FsPath(fileName)); }
        public UID GetClassID() { return Factories.Uid("{6D2C1A10-0001-4C3B-9A51-5E1F0A000001}"); }
        public esriWorkspaceType WorkspaceType { get { return esriWorkspaceType.esriLocalDatabaseWorkspace; } }
    }
    public class FileGDBWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace Open(IPropertySet connectionProperties, int hWnd) { return OpenFromFile(Factories.DatabaseProp(connectionProperties), hWnd); }
        public IWorkspace OpenFromFile(string fileName, int hWnd) { return Factories.OpenLocal(WsKind.FileGdb, fileName); }
        public IWorkspaceName Create(string parentDirectory, string name, IPropertySet connectionProperties, int hWnd) { return Factories.CreateLocal(WsKind.FileGdb, parentDirectory, name, ".gdb"); }
        public bool IsWorkspace(string fileName) { return Directory.Exists(Gdb.FsPath(fileName)); }
        public UID GetClassID() { return Factories.Uid("{71FE75F0-EA0C-4406-873E-B7D53748AE7E}"); }
        public esriWorkspaceType WorkspaceType { get { return esriWorkspaceType.esriLocalDatabaseWorkspace; } }
    }
    public class SdeWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace Open(IPropertySet connectionProperties, int hWnd) { return Factories.OpenSde(connectionProperties); }
        public IWorkspace OpenFromFile(string fileName, int hWnd) { return Factories.OpenSdeFile(fileName); }
        public IWorkspaceName Create(string parentDirectory, string name, IPropertySet connectionProperties, int hWnd) { return Factories.CreateSdeFile(parentDirectory, name, connectionProperties); }
        public bool IsWorkspace(string fileName) { return File.Exists(Gdb.FsPath(fileName)); }
        public UID GetClassID() { return Factories.Uid("{6D2C1A10-0004-4C3B-9A51-5E1F0A000004}"); }
        public esriWorkspaceType WorkspaceType { get { return esriWorkspaceType.esriRemoteDatabaseWorkspace; } }
    }
}

namespace ESRI.ArcGIS.DataSourcesFile
{
    public class ShapefileWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace Open(IPropertySet connectionProperties, int hWnd) { return OpenFromFile(Factories.DatabaseProp(connectionProperties), hWnd); }
        public IWorkspace OpenFromFile(string fileName, int hWnd) { return Factories.OpenLocal(WsKind.Shapefile, fileName); }
        public IWorkspaceName Create(string parentDirectory, string name, IPropertySet connectionProperties, int hWnd) { return Factories.CreateLocal(WsKind.Shapefile, parentDirectory, name, null); }
        /// <summary>
        /// As with the other factories here, IsWorkspace only checks that the folder exists, not
        /// that it holds shapefiles.
        /// </summary>
        public bool IsWorkspace(string fileName) { return Directory.Exists(Gdb.FsPath(fileName)); }
        public UID GetClassID() { return Factories.Uid("{6D2C1A10-0003-4C3B-9A51-5E1F0A000003}"); }
        public esriWorkspaceType WorkspaceType { get { return esriWorkspaceType.esriFileSystemWorkspace; } }
    }
}
