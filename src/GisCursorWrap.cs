/*
 * Wraps one geodatabase cursor, plain or feature, and frees its COM object on Dispose.
 */
using System;

namespace MelreRia.CommModule
{
    /// <summary>
    /// 游标辅助接口类
    /// </summary>
    public class GisCursorWrap : IDisposable
    {
        private ESRI.ArcGIS.Geodatabase.ICursor m_pCur;

        public GisCursorWrap(ESRI.ArcGIS.Geodatabase.ICursor pCur)
        {
            m_pCur = pCur;
        }
        public GisCursorWrap(ESRI.ArcGIS.Geodatabase.IFeatureCursor pCur)
        {
            // The as cast leaves the field null if the object lacks ICursor.
            m_pCur = (pCur as ESRI.ArcGIS.Geodatabase.ICursor);
        }

        public ESRI.ArcGIS.Geodatabase.ICursor Cursor
        {
            get { return m_pCur; }
        }
        public ESRI.ArcGIS.Geodatabase.IFeatureCursor FCursor
        {
            // Null when the held cursor is not also a feature cursor.
            get { return (m_pCur as ESRI.ArcGIS.Geodatabase.IFeatureCursor); }
        }

        public void Dispose()
        {
            if (m_pCur != null)
            {
                // Final release drops all runtime wrapper references at once.
                if (System.Runtime.InteropServices.Marshal.IsComObject(m_pCur)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(m_pCur);
                // Clearing the field makes repeat Dispose calls do nothing.
                m_pCur = null;
            }
        }
    }
}
