/*
 * Creates a personal geodatabase under a fresh temporary name and opens it through the Access
 * workspace factory the first time Workspace is read, reusing it after that. On close or Dispose
 * it releases the COM workspace before deleting the database file and the temp file beside it.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesGDB;
using System.Runtime.InteropServices;
using System.IO;

namespace MelreRia.CommModule
{
    /// <summary>
    /// 临时数据库基类
    /// </summary>
    public class TempWorkspace : IDisposable
    {
        private string tempFileName;
        private IWorkspace workspace;
        public TempWorkspace()
        {
            // GetTempFileName creates an empty file and returns its path. Adding .mdb gives a
            // second name beside it, and close deletes both.
            this.tempFileName = Path.GetTempFileName() + ".mdb";
            CreateLocalWorkspace.CreateMdb(tempFileName, 2);
        }
        public IWorkspace Workspace
        {
            get
            {
                if (null == this.workspace)
                {
                    IWorkspaceFactory workspaceFactory = new AccessWorkspaceFactoryClass();
                    // The workspace is opened once and cached. FtWorkspace and getFtClass both go
                    // through this getter, so whichever is used first opens the file.
                    this.workspace = workspaceFactory.OpenFromFile(this.tempFileName, 0);
                }
                return this.workspace;
            }
        }

        public IFeatureWorkspace FtWorkspace
        {
            get { return this.Workspace as IFeatureWorkspace; }
        }
        public IFeatureClass getFtClass(string ftClassName)
        {
            return this.FtWorkspace.OpenFeatureClass(ftClassName);
        }

        #region IDisposable 成员

        public void close()
        {
            //COM客户端必须明确的释放对象
            if (null != this.workspace || File.Exists(this.tempFileName))
            {
                if (null != this.workspace && System.Runtime.InteropServices.Marshal.IsComObject(this.workspace)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(this.workspace);
                this.workspace = null;
                // Attributes are cleared before deleting. The database goes whether or not the
                // workspace was opened, and so does the empty file GetTempFileName made.
                File.SetAttributes(this.tempFileName, FileAttributes.Normal);
                File.Delete(this.tempFileName);
                // Setting the extension to null strips the trailing .mdb, so a name such as
                // tmp1A.tmp.mdb becomes tmp1A.tmp.
                File.Delete(Path.ChangeExtension(this.tempFileName, null));
            }
        }

        void IDisposable.Dispose()
        {
            close();
        }

        #endregion
    }
}
