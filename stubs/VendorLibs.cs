// Stand-ins for the maker's other libraries, not in this repository: cvshareLib (a variable store
// shared between processes), CommonUtilityLib (ModCommon constants), MelreRia.CommonUtilityLib
// (map track) and CommonUtility.Interface (MsgType).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace cvshareLib
{
    public enum emVarShareValueType
    {
        VT_EMPTY = 0,
        VT_I4 = 3,
        VT_STRING = 8,
    }

    public interface IVarShare
    {
        void Open(string sName, int iMode);
        void GetVar(string sName, ref emVarShareValueType emType, ref object oValue);
        void PutVar(string sName, emVarShareValueType emType, object oValue);
    }

    /// <summary>
    /// A store is one small file under the temp folder, one "name TAB type TAB value" line a
    /// variable, read on every GetVar so that a value put by another process is seen.
    /// </summary>
    public class VarShareClass : IVarShare
    {
        private string m_sFile;

        public void Open(string sName, int iMode)
        {
            m_sFile = Path.Combine(Path.GetTempPath(), "cvshare_" + sName + ".txt");
        }

        public void GetVar(string sName, ref emVarShareValueType emType, ref object oValue)
        {
            string[] val;
            if (!Load().TryGetValue(sName, out val)) { emType = emVarShareValueType.VT_EMPTY; oValue = null; return; }
            emType = (emVarShareValueType)int.Parse(val[0]);
            oValue = emType == emVarShareValueType.VT_I4 ? (object)int.Parse(val[1]) : val[1];
        }

        public void PutVar(string sName, emVarShareValueType emType, object oValue)
        {
            Dictionary<string, string[]> vars = Load();
            vars[sName] = new string[] { ((int)emType).ToString(), Convert.ToString(oValue).Replace("\t", " ").Replace("\n", " ") };
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string[]> kv in vars)
                sb.Append(kv.Key).Append('\t').Append(kv.Value[0]).Append('\t').Append(kv.Value[1]).Append('\n');
            File.WriteAllText(m_sFile, sb.ToString(), Encoding.UTF8);
        }

        private Dictionary<string, string[]> Load()
        {
            Dictionary<string, string[]> vars = new Dictionary<string, string[]>();
            if (!File.Exists(m_sFile)) return vars;
            foreach (string line in File.ReadAllLines(m_sFile, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length == 3) vars[parts[0]] = new string[] { parts[1], parts[2] };
            }
            return vars;
        }
    }
}

namespace CommonUtilityLib
{
    public static class ModCommon
    {
        public const string UserTable = "LMS";
        public const string UserField = "UserName";
        public const string UserLevelField = "UserLevel";
        public const string UserFileFolderField = "UserFileFolder";
        public const string sLmsUserTable = "LMS2USERINFO";
        public const string sLmsUserNameField = "NAME";
        public const string sLmsUserLevelField = "USERRIGHT";
    }
}

namespace MelreRia.CommonUtilityLib
{
    public interface IMapTrack
    {
        ESRI.ArcGIS.Controls.IMapControl2 Map { get; set; }
    }

    public class MapTrackClass : IMapTrack
    {
        public ESRI.ArcGIS.Controls.IMapControl2 Map { get; set; }
    }
}

namespace CommonUtility.Interface
{
    public static class MsgType
    {
        public const int Normal = 0;
    }
}
