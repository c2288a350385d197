/*
 * Wraps ArcGIS geoprocessing tools such as Erase, Intersect, Union, Clip, Identity, Split,
 * CopyFeatures and Delete behind static methods that take ArcObjects feature classes, tables and
 * workspaces and turn them into the path strings the Geoprocessor expects. Most methods build
 * those paths with getAbsPath. For local workspaces it returns the workspace path. For remote
 * database workspaces it writes a connection file once per workspace object and caches that file's
 * path in a static map shared by all callers. The overlay methods check their inputs for
 * emptiness, fill in default output names, workspaces and tolerances, run the tool with
 * overwriting on, and reopen the output by name. A null IGeoProcessorResult becomes an exception
 * whose text comes from genGpErrMsg. The two extractData overloads run no tool; they select
 * features with a spatial filter and copy them into a newly created class.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.AnalysisTools;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.DataSourcesGDB;



namespace MelreRia.CommModule
{
    /// <summary>
    /// ArcGIS Toolboxes的C#封装工具类,方便调用地理处理工具.
    /// </summary>
    public class GPHelper
    {
        //工作空间与连接途径的映射表.
        private static IDictionary<IWorkspace, String> wk2connection;

        /// <summary>
        /// 获得特征数据集绝对路径
        /// </summary>
        /// <param name="dataset"></param>
        /// <returns></returns>
        public static string getAbsPath(IFeatureDataset dataset)
        {
            // The dataset's BrowseName goes through MapHelper.NameNoPrefix and is appended to the
            // workspace path from getAbsPath(IWorkspace). For a remote workspace that base path is
            // the cached connection file, so the result reads like "<connection file>\<dataset>".
            string name = MapHelper.NameNoPrefix(dataset.BrowseName);
            IWorkspace workspace = dataset.Workspace;

            return Path.Combine(getAbsPath(workspace), name);
        }

        /// <summary>
        /// 获得属性表绝对路径
        /// </summary>
        /// <param name="ftCls"></param>
        /// <returns></returns>
        public static string getAbsPath(ITable table)
        {
            // The table is reached through its IDataset side for both the name and the workspace.
            // The cast is not checked, so a table object that does not implement IDataset fails at
            // the next line with a null reference.
            IDataset ds = table as IDataset;
            string name = MapHelper.NameNoPrefix(ds.BrowseName);
            IWorkspace workspace = ds.Workspace;

            return Path.Combine(getAbsPath(workspace), name);
        }

        /// <summary>
        /// 获得要素类绝对路径
        /// </summary>
        /// <param name="ftCls"></param>
        /// <returns></returns>
        public static string getAbsPath(IFeatureClass pFtClass)
        {
            // A class that sits inside a feature dataset gets the dataset name and a backslash in
            // front of its own name; a standalone class gets only its own name. For example, class
            // "Roads" inside dataset "Trans" of a workspace at C:\data\a.gdb gives
            // C:\data\a.gdb\Trans\Roads, provided NameNoPrefix leaves both names as they are.
            IDataset ds = pFtClass as IDataset;
            string name = string.Empty;
            if (pFtClass.FeatureDataset != null)
            {
                name = MapHelper.NameNoPrefix(pFtClass.FeatureDataset.BrowseName) + "\\";
            }
            name += MapHelper.NameNoPrefix(ds.BrowseName);

            IWorkspace workspace = ds.Workspace;
            return Path.Combine(getAbsPath(workspace), name);
        }

        /// <summary>
        /// 获取要素类绝对路径[空间信息+自定文件名]
        /// </summary>
        /// <param name="pWorkspace"></param>
        /// <param name="ftClassName"></param>
        /// <returns></returns>
        public static string getAbsPath(IWorkspace pWorkspace, string ftClassName)
        {
            // Combines the workspace path with a caller-supplied name after NameNoPrefix. It does
            // not check whether the item exists. The overlay and remove methods use it both to
            // build output paths and to name items to delete.
            return Path.Combine(getAbsPath(pWorkspace), MapHelper.NameNoPrefix(ftClassName));
        }

        /// <summary>
        /// 获得空间库绝对路径,临时生成方法.
        /// </summary>
        /// <param name="pWorkspace"></param>
        /// <returns></returns>
        public static string getAbsPath(IWorkspace pWorkspace)
        {
            //应急方案,制作SDE->SDE连接Geoprocessor问题解决.
            if(pWorkspace.Type!=esriWorkspaceType.esriRemoteDatabaseWorkspace)
            {
                // For local workspaces, such as file or personal geodatabases and shapefile
                // folders, the workspace's own PathName is already a path the tools accept, so no
                // connection file is needed.
                return pWorkspace.PathName;
            }
            else
            {
                // The map is created lazily on the first remote workspace and never cleared here,
                // so entries live for the whole process. Each remote workspace object therefore
                // gets exactly one connection file.
                if (wk2connection == null)
                {
                    wk2connection = new Dictionary<IWorkspace, string>();
                }

                // The lookup compares keys by object reference in a linear scan rather than by the
                // dictionary's own key lookup. Two distinct workspace objects with the same
                // connection properties therefore get two separate connection files.
                foreach (KeyValuePair<IWorkspace, string> pair in wk2connection)
                {
                    if (Object.ReferenceEquals(pair.Key, pWorkspace))
                    {
                        return pair.Value;
                    }
                }

                string dir = System.Windows.Forms.Application.StartupPath;
                // The file number is one more than the number of cached workspaces. The first
                // remote workspace gets test_1.sde, the second distinct one test_2.sde, and asking
                // again for the first returns test_1.sde from the cache without writing anything.
                string fn = string.Format("test_{0}.sde", wk2connection.Count + 1);
                string abs = Path.Combine(dir, fn);

                // A leftover file with the same name, for example from an earlier run of the
                // program, is deleted first so that the factory's Create call writes a fresh file
                // from the current workspace's connection properties.
                if (File.Exists(abs))
                {
                    File.Delete(abs);
                }

                IPropertySet props = pWorkspace.ConnectionProperties;
                IWorkspaceFactory wf = new SdeWorkspaceFactoryClass();
                // Writes the connection file into the application's startup directory using the
                // live workspace's connection properties. The path is cached only after Create
                // returns, so a failing Create leaves the map unchanged and the next call tries
                // the same file name again.
                wf.Create(dir, fn, props, 0);
                wk2connection[pWorkspace] = abs;

                return abs;
            }
        }

        /// <summary>
        /// 获得地理处理执行结果消息
        /// </summary>
        /// <param name="gp"></param>
        /// <returns></returns>
        public static string genGpMsg(Geoprocessor gp)
        {
            // Collects every message of the last run, one per line. Messages with a non-zero
            // return code are prefixed with a label and the code in hex; for example, code 255
            // shows as "[0xFF]" before the message text. Zero-code messages are added as they are.
            int count = gp.MessageCount;
            string msg = "";
            for (int i = 0; i < count; i++)
            {
                if (gp.GetReturnCode(i) != 0)
                {
                    msg += string.Format("错误：[0x{0:X}]{1}\n", gp.GetReturnCode(i), gp.GetMessage(i));
                }
                else
                {
                    msg += gp.GetMessage(i) + "\n";
                }
            }

            return msg;
        }

        /// <summary>
        /// 获的地里处理执行错误消息
        /// </summary>
        /// <param name="gp"></param>
        /// <returns></returns>
        public static string genGpErrMsg(Geoprocessor gp)
        {
            // Keeps only messages with a non-zero return code, each formatted as "[0xCODE]message"
            // and followed by a newline. If no message has a non-zero code, the result is an empty
            // string, and the callers then throw an exception with empty text.
            int count = gp.MessageCount;
            string msg = "";
            for (int i = 0; i < count; i++)
            {
                if (gp.GetReturnCode(i) != 0)
                {
                    msg += string.Format("[0x{0:X}]{1}\n", gp.GetReturnCode(i), gp.GetMessage(i));
                }
            }

            return msg;
        }

        public static bool isEmptyFtClass(IFeatureClass ftClass)
        {
            // A null filter counts every row, so a class with no features counts as empty, just
            // like a null reference. Most overlay methods throw on an empty input, while identity,
            // extractData and split return instead.
            return ftClass == null || ftClass.FeatureCount(null) == 0;
        }

        /// <summary>
        /// ERASE运算
        /// </summary>
        /// <param name="pFtClass1"></param>
        /// <param name="pFtErase"></param>
        /// <param name="outW"></param>
        /// <param name="outName"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public static IFeatureClass erase(IFeatureClass pFtClass1, IFeatureClass pFtErase, IWorkspace outW, string outName, double tolerance)
        {
            // Delegates with an empty dataset name, so the output is written directly at workspace
            // level; Path.Combine ignores an empty part.
            return erase(pFtClass1, pFtErase, outW, string.Empty, outName, tolerance);
        }

        /// <summary>
        /// ERASE运算
        /// <see cref="http://help.arcgis.com/en/arcgisdesktop/10.0/help/index.html#/Erase/00170000008w000000/"/>
        /// </summary>
        /// <param name="pFtClass1"></param>
        /// <param name="pFtErase"></param>
        /// <param name="outW"></param>
        /// <param name="outDataset"></param>
        /// <param name="outName"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public static IFeatureClass erase(IFeatureClass pFtClass1, IFeatureClass pFtErase, IWorkspace outW, string outDataset, string outName, double tolerance)
        {
            // Both inputs must exist and contain at least one feature, otherwise the tool is not
            // run at all.
            if (isEmptyFtClass(pFtClass1) || isEmptyFtClass(pFtErase))
            {
                throw new Exception("参数无效：要素类为空");
            }

            //初始化地理处理器.
            string pftClass1Path = getAbsPath(pFtClass1);
            // Input paths are resolved before any default is applied. For inputs in a remote
            // workspace this is the point where a connection file may be written.
            string pftErasePath = getAbsPath(pFtErase);
            IDataset ds = pFtClass1 as IDataset;

            if (outW == null)
            {
                // Without an explicit output workspace, the result goes into the same workspace as
                // the input features.
                outW = ds.Workspace;
            }

            if (string.IsNullOrEmpty(outName))
            {
                // The default name is the input's name plus "_Erase"; for example, input "Parcels"
                // gives "Parcels_Erase", provided NameNoPrefix leaves the name as it is.
                outName = MapHelper.NameNoPrefix(ds.BrowseName) + "_Erase";
            }
            else
            {
                outName = MapHelper.NameNoPrefix(outName);
            }

            // The name returned by GetUnusedName is used both in the output path and later to
            // reopen the class, so the two stay in step. The cast to IWorkspace2 is passed on
            // without a null check.
            outName = MapHelper.GetUnusedName(outW as IWorkspace2, outName, esriDatasetType.esriDTFeatureClass);

            if (tolerance < 0)
            {
                // Only negative values select the configured default; a tolerance of zero is
                // passed to the tool unchanged.
                tolerance = ConfHelper.DefaultTolerance;
            }

            // An empty outDataset places the output at workspace level. A named outDataset inserts
            // that dataset between the workspace path and the output name.
            string outPath = Path.Combine( Path.Combine(getAbsPath(outW) , outDataset) , outName);

            Geoprocessor gp = new Geoprocessor();
            // With overwriting on, an existing item at the output path is replaced rather than
            // making the tool fail.
            gp.OverwriteOutput = true;
            Erase erase = new Erase();
            erase.cluster_tolerance = tolerance;
            erase.in_features = pftClass1Path;
            erase.erase_features = pftErasePath;
            erase.out_feature_class = outPath;

            // Execute returning null is treated as failure. The error text is then read from the
            // same Geoprocessor instance, because its messages belong to this run.
            IGeoProcessorResult result = (IGeoProcessorResult)gp.Execute(erase, null);

            if (result != null)
            {
                IFeatureWorkspace fws = outW as IFeatureWorkspace;
                // The result is reopened by the bare output name in the output workspace, even
                // when it was written into a feature dataset.
                return fws.OpenFeatureClass(outName);
            }
            else
            {
                throw new Exception(genGpErrMsg(gp));
            }
        }

        /// <summary>
        /// 相交运算
        /// </summary>
        /// <param name="pFtClass1"></param>
        /// <param name="pFtClass2"></param>
        /// <returns></returns>
        public static IFeatureClass intersect(IFeatureClass pFtClass1, IFeatureClass pFtClass2)
        {
            // Passes null and -1 for every option, so the detailed overload fills in the default
            // name, the first input's workspace, the configured tolerance, join "ALL" and output
            // type "INPUT".
            return intersect(pFtClass1, pFtClass2, null, null, -1, null, null);
        }

        /// <summary>
        /// 相交运算
        /// </summary>
        /// <param name="pFtClass1"></param>
        /// <param name="pFtClass2"></param>
        /// <param name="outName"></param>
        /// <param name="outWkspace"></param>
        /// <param name="tolerance"></param>
        /// <param name="joinAttr"></param>
        /// <param name="outputType"></param>
        /// <returns></returns>
        public static IFeatureClass intersect(IFeatureClass pFtClass1, 
                                            IFeatureClass pFtClass2, 
                                            string outName, 
                                            IWorkspace outWkspace, 
                                            double tolerance,
                                            string joinAttr,
                                            string outputType)
        {
            // Unlike erase, this overload takes no feature-dataset argument, and the output name
            // is not checked against existing names. Overwriting therefore replaces any existing
            // class with that name.
            if (isEmptyFtClass(pFtClass1) || isEmptyFtClass(pFtClass2))
            {
                throw new Exception("参数无效：要素类为空");
            }

            //初始化地理处理器.
            string pFtClass1Path = getAbsPath(pFtClass1);
            // Paths are resolved before defaults are filled in, so both inputs must be non-empty
            // and have resolvable workspaces first.
            string pFtClass2Path = getAbsPath(pFtClass2);
            IDataset ds = pFtClass1 as IDataset;

            if (string.IsNullOrEmpty(outName))
            {
                // The default name is the first input's name plus "_intRslt"; the second input
                // does not affect the name.
                outName = MapHelper.NameNoPrefix(ds.BrowseName) + "_intRslt";
            }
            else
            {
                outName = MapHelper.NameNoPrefix(outName);
            }

            if (outWkspace == null)
            {
                outWkspace = ds.Workspace;
            }

            if (string.IsNullOrEmpty(joinAttr))
            {
                // "ALL" carries every attribute of both inputs into the result.
                joinAttr = "ALL";
            }

            if (string.IsNullOrEmpty(outputType))
            {
                // "INPUT" keeps the output geometry type of the input features.
                outputType = "INPUT";
            }

            if (tolerance < 0)
            {
                tolerance = ConfHelper.DefaultTolerance;
            }

            string outPath = getAbsPath(outWkspace, outName);

            Geoprocessor gp = new Geoprocessor();
            gp.OverwriteOutput = true;
            Intersect intersect = new Intersect();
            intersect.cluster_tolerance = tolerance;
            // Intersect takes several inputs as one string: each path in double quotes, separated
            // by a semicolon, for example "C:\w.gdb\A";"C:\w.gdb\B". The quotes keep paths with
            // spaces intact.
            intersect.in_features = "\"" + pFtClass1Path + "\";\"" + pFtClass2Path + "\"";
            intersect.out_feature_class = outPath;
            intersect.join_attributes = joinAttr;
            intersect.output_type = outputType;

            IGeoProcessorResult result = (IGeoProcessorResult)gp.Execute(intersect, null);

            if (result != null)
            {
                IFeatureWorkspace fws = outWkspace as IFeatureWorkspace;
                // The output is reopened from outWkspace by name. This matches the path only
                // because outPath was built from the same workspace and the same name.
                return fws.OpenFeatureClass(outName);
            }
            else
            {
                throw new Exception(genGpErrMsg(gp));
            }
        }

        /// <summary>
        /// Union运算
        /// </summary>
        /// <param name="pFtClass1"></param>
        /// <param name="pFtClass2"></param>
        /// <returns></returns>
        public static IFeatureClass union(IFeatureClass pFtClass1, IFeatureClass pFtClass2)
        {
            // Same defaults as the short intersect overload, but without an output-type option,
            // because Union has none here.
            return union(pFtClass1, pFtClass2, null, null, -1, null);
        }

        /// <summary>
        /// Union运算
        /// </summary>
        /// <param name="pFtClass1"></param>
        /// <param name="pFtClass2"></param>
        /// <param name="outName"></param>
        /// <param name="outWkspace"></param>
        /// <param name="tolerance"></param>
        /// <param name="joinAttr"></param>
        /// <returns></returns>
        public static IFeatureClass union(IFeatureClass pFtClass1, 
                                        IFeatureClass pFtClass2, 
                                        string outName,
                                        IWorkspace outWkspace, 
                                        double tolerance,
                                        string joinAttr)
        {
            // Empty or null inputs throw before any path is resolved for the output.
            if (isEmptyFtClass(pFtClass1) || isEmptyFtClass(pFtClass2))
            {
                throw new Exception("参数无效：要素类为空");
            }

            //初始化地理处理器.
            string pFtClass1Path = getAbsPath(pFtClass1);
            string pFtClass2Path = getAbsPath(pFtClass2);
            IDataset ds = pFtClass1 as IDataset;

            if (string.IsNullOrEmpty(outName))
            {
                // The default name is the first input's name plus "_unionRslt".
                outName = MapHelper.NameNoPrefix(ds.BrowseName) + "_unionRslt";
            }
            else
            {
                outName = MapHelper.NameNoPrefix(outName);
            }

            if (outWkspace == null)
            {
                outWkspace = ds.Workspace;
            }

            if (string.IsNullOrEmpty(joinAttr))
            {
                // "ALL" keeps every attribute of both inputs in the union output.
                joinAttr = "ALL";
            }

            if (tolerance < 0)
            {
                // A negative tolerance selects the configured default; zero is kept.
                tolerance = ConfHelper.DefaultTolerance;
            }

            string outPath = getAbsPath(outWkspace, outName);

            Geoprocessor gp = new Geoprocessor();
            gp.OverwriteOutput = true;
            Union union = new Union();
            union.cluster_tolerance = tolerance;
            // The quoted, semicolon-separated list format here is the same as for intersect.
            union.in_features = "\"" + pFtClass1Path + "\";\"" + pFtClass2Path + "\"";
            union.out_feature_class = outPath;
            union.join_attributes = joinAttr;

            IGeoProcessorResult result = (IGeoProcessorResult)gp.Execute(union, null);

            if (result != null)
            {
                IFeatureWorkspace fws = outWkspace as IFeatureWorkspace;
                return fws.OpenFeatureClass(outName);
            }
            else
            {
                throw new Exception(genGpErrMsg(gp));
            }
        }

        /// <summary>
        /// CopyFeature
        /// </summary>
        /// <param name="pFtClass"></param>
        /// <param name="outName"></param>
        /// <param name="outWkspace"></param>
        /// <param name="configKeyword"></param>
        /// <returns></returns>
        public static IFeatureClass copyFeatures(IFeatureClass pFtClass, string outName, IWorkspace outWkspace, string configKeyword)
        {
            // Writes the copy at workspace level because the dataset name is empty.
            return copyFeatures(pFtClass,string.Empty,outName, outWkspace, configKeyword);
        }

        /// <summary>
        /// CopyFeatures.
        /// 分类版.
        /// </summary>
        /// <param name="pFtClass"></param>
        /// <param name="srOutDatasetName"></param>
        /// <param name="outName"></param>
        /// <param name="outWkspace"></param>
        /// <param name="configKeyword"></param>
        /// <returns></returns>
        public static IFeatureClass copyFeatures(IFeatureClass pFtClass, 
                                                string srOutDatasetName,
                                                string outName, 
                                                IWorkspace outWkspace, 
                                                string configKeyword)
        {
            // Only a non-empty source is copied. An empty class throws here instead of producing
            // an empty copy.
            if (isEmptyFtClass(pFtClass))
            {
                throw new Exception("参数无效：要素类为空");
            }

            IDataset sourceDs = pFtClass as IDataset;
            string sourceDsPath = getAbsPath(pFtClass);

            //输出名、输出工作本不为空时取用原值.
            if (string.IsNullOrEmpty(outName))
            {
                // The default name is the source name plus "_copy". The name is not checked for
                // clashes, so with overwriting on an existing class of that name is replaced.
                outName = MapHelper.NameNoPrefix(sourceDs.BrowseName) + "_copy";
            }
            else
            {
                outName = MapHelper.NameNoPrefix(outName);
            }

            if (outWkspace == null)
            {
                outWkspace = sourceDs.Workspace;
            }
            // A non-empty srOutDatasetName puts the copy inside that feature dataset of the output
            // workspace; otherwise it lands at workspace level.
            string outputPath = Path.Combine( Path.Combine(getAbsPath(outWkspace), srOutDatasetName), outName);

            //执行地理处理.
            Geoprocessor gp = new Geoprocessor();
            gp.OverwriteOutput = true;
            CopyFeatures copyFeature = new CopyFeatures();
            copyFeature.in_features = sourceDsPath;
            copyFeature.out_feature_class = outputPath;

            if (!string.IsNullOrEmpty(configKeyword))
            {
                // The keyword is set only when one is given, so otherwise the tool's own default
                // storage settings apply.
                copyFeature.config_keyword = configKeyword;
            }

            IGeoProcessorResult result = (IGeoProcessorResult)gp.Execute(copyFeature, null);

            if (result != null)
            {
                IFeatureWorkspace fws = outWkspace as IFeatureWorkspace;
                // The copy is reopened by name from the output workspace, as in the other overlay
                // methods.
                return fws.OpenFeatureClass(outName);
            }
            else
            {
                throw new Exception(genGpErrMsg(gp));
            }
        }

        /// <summary>
        /// DeleteFeatures
        /// 清空要素类要素.
        /// </summary>
        /// <param name="ftClass"></param>
        public static void delFeatures(IFeatureClass ftClass)
        {
            // A null class is silently ignored. An existing but empty class still goes to the
            // tool, which then has nothing to delete.
            if (ftClass == null)
            {
                return;
            }

            // DeleteFeatures removes all features but keeps the class and its schema in place.
            string srFtClassPath = getAbsPath(ftClass);

            Geoprocessor gp = new Geoprocessor();
            gp.OverwriteOutput = true;
            DeleteFeatures delFeatures = new DeleteFeatures();
            delFeatures.in_features = srFtClassPath;
            IGeoProcessorResult result = (IGeoProcessorResult)gp.Execute(delFeatures, null);

            if (result == null)
            {
                throw new Exception(genGpErrMsg(gp));
            }
        }

        /// <summary>
        /// DeleteData
        /// Remove后接方法:
        /// 因效率上考虑，该方法不负责table的内存释放.
        /// 方法调用的累法不接收IWorkspace参数.
        /// </summary>
        /// <param name="table"></param>
        public static void remove(ITable table)
        {
            // A null table is ignored. The Delete tool removes the whole table or feature class,
            // not just its rows.
            if (table == null)
            {
                return;
            }

            // The path comes from the table's own dataset name and workspace, so the caller does
            // not pass a workspace.
            string srTbPath = getAbsPath(table);

            Geoprocessor gp = new Geoprocessor();
            gp.OverwriteOutput = true;
            Delete delClass = new Delete();
            delClass.in_data = srTbPath;
            IGeoProcessorResult result = (IGeoProcessorResult)gp.Execute(delClass, null);

            if (result == null)
            {
                throw new Exception(genGpErrMsg(gp));
            }
        }

        /// <summary>
        /// DeleteData
        /// 名称为空时,空间库本身被remove掉.
        /// </summary>
        /// <param name="workspace"></param>
        /// <param name="itemName"></param>
        public static void remove(IWorkspace workspace, string itemName)
        {
            // With a null workspace nothing happens; no exception is thrown.
            if (workspace == null)
            {
                return;
            }

            // The path is computed before the COM release below because getAbsPath reads the
            // workspace's properties; reading them after the release would fail.
            string srTbPath = getAbsPath(workspace, itemName);

            // With no item name, the live workspace object is released first so that the Delete
            // tool can remove the workspace at that path.
            if (string.IsNullOrEmpty(itemName))
            {
                //应急方案,这看似不合理,实则属于空间信息无用后能办法的办法.
                if (Marshal.IsComObject(workspace)) Marshal.ReleaseComObject(workspace);
            }

            Geoprocessor gp = new Geoprocessor();
            gp.OverwriteOutput = true;
            Delete delClass = new Delete();
            delClass.in_data = srTbPath;
            IGeoProcessorResult result = (IGeoProcessorResult)gp.Execute(delClass, null);

            if (result == null)
            {
                throw new Exception(genGpErrMsg(gp));
            }
        }

        /// <summary>
        /// 删除数据集
        /// </summary>
        /// <param name="pDataSet"></param>
        /// <returns></returns>
        public static bool delDataset(IDataset pDataSet)
        {
            // A null dataset counts as already deleted and returns true.
            if (pDataSet == null)
            {
                return true;
            }

            // False means the dataset refused deletion; it is left untouched.
            if (pDataSet.CanDelete())
            {
                pDataSet.Delete();
                return true;
            }

            return false;
        }

        /// <summary>
        /// 删除数据集.
        /// </summary>
        /// <param name="pWorkspace"></param>
        /// <param name="sDelName"></param>
        /// <param name="iType"></param>
        /// <returns></returns>
        public static bool delDataset(IWorkspace pWorkspace, string sDelName, esriDatasetType iType)
        {
            //1.前期判断工作
            IFeatureWorkspace pFWorkspace = pWorkspace as IFeatureWorkspace;

            // Only workspaces that implement IFeatureWorkspace are handled; for any other kind the
            // method returns false without deleting anything.
            if (pFWorkspace == null)
            {
                return false;
            }

            // The result starts as true and only changes when a dataset is opened and handed to
            // delDataset(IDataset). Raster deletions, missing items and unlisted dataset types
            // therefore all return true.
            bool bRe = true;
            IWorkspace2 pWorkspace2 = pWorkspace as IWorkspace2;
            IDataset pDataSet = null;

            //2.当数据集存在时,直接卸载.
            if (pWorkspace2 != null && pWorkspace2.get_NameExists(iType, sDelName))
            {
                // This branch runs when the workspace confirms the name exists. Opening errors
                // here are not caught and reach the caller.
                switch (iType)
                {
                    case esriDatasetType.esriDTFeatureClass:
                        pDataSet = pFWorkspace.OpenFeatureClass(sDelName) as IDataset;
                        break;
                    case esriDatasetType.esriDTTable:
                        pDataSet = pFWorkspace.OpenTable(sDelName) as IDataset;
                        break;
                    case esriDatasetType.esriDTFeatureDataset:
                        pDataSet = pFWorkspace.OpenFeatureDataset(sDelName);
                        break;
                    case esriDatasetType.esriDTRasterDataset:
                        // Rasters are deleted directly through IRasterWorkspaceEx and never
                        // opened, so pDataSet stays null and nothing more happens below.
                        IRasterWorkspaceEx pRasterWorkspaceEx = pWorkspace as IRasterWorkspaceEx;

                        if (pRasterWorkspaceEx == null)
                        {
                            break;
                        }

                        pRasterWorkspaceEx.DeleteRasterDataset(sDelName);
                        break;
                    case esriDatasetType.esriDTRasterCatalog:
                        IRasterWorkspaceEx pRasterWorkspaceEx2 = pWorkspace as IRasterWorkspaceEx;

                        if (pRasterWorkspaceEx2 == null)
                        {
                            break;
                        }

                        pRasterWorkspaceEx2.DeleteRasterCatalog(sDelName);
                        break;
                }
            }
            else
            {
                try
                {
                    // This branch runs when the name could not be confirmed, either because
                    // IWorkspace2 is missing or because the name does not exist. It tries the same
                    // opens but swallows any failure, so a missing item simply yields true.
                    switch (iType)
                    {
                        case esriDatasetType.esriDTFeatureClass:
                            pDataSet = pFWorkspace.OpenFeatureClass(sDelName) as IDataset;
                            break;
                        case esriDatasetType.esriDTTable:
                            pDataSet = pFWorkspace.OpenTable(sDelName) as IDataset;
                            break;
                        case esriDatasetType.esriDTFeatureDataset:
                            pDataSet = pFWorkspace.OpenFeatureDataset(sDelName);
                            break;
                        case esriDatasetType.esriDTRasterDataset:
                            IRasterWorkspaceEx pRasterWorkspaceEx = pWorkspace as IRasterWorkspaceEx;

                            if (pRasterWorkspaceEx != null)
                            {
                                pRasterWorkspaceEx.DeleteRasterDataset(sDelName);
                            }
                            break;
                        case esriDatasetType.esriDTRasterCatalog:
                            IRasterWorkspaceEx pRasterWorkspaceEx2 = pWorkspace as IRasterWorkspaceEx;

                            if (pRasterWorkspaceEx2 != null)
                            {
                                pRasterWorkspaceEx2.DeleteRasterCatalog(sDelName);
                            }
                            break;
                    }
                }
                catch (Exception)
                {
                    // Any failure to open or delete, such as a missing name, is turned into
                    // "nothing to delete".
                    pDataSet = null;
                }
            }

            //3.对应于卸载或删除的数据集快递处理.
            if (pDataSet != null)
            {
                // The opened dataset is deleted through the single-dataset overload and its COM
                // reference is released right away, so the deleted item's reference is not held
                // any longer.
                bRe = delDataset(pDataSet);
                if (Marshal.IsComObject(pDataSet)) Marshal.ReleaseComObject(pDataSet);
            }

            return bRe;
        }

        /// <summary>
        /// identity
        /// 高效版.
        /// </summary>
        /// <param name="inputFcls"></param>
        /// <param name="identityFcls"></param>
        /// <param name="outName"></param>
        /// <param name="outWs"></param>
        /// <param name="tolerance"></param>
        /// <param name="joinAttr"></param>
        /// <returns></returns>
        public static IFeatureClass identity(string inputAbsPath,
                                        string identityAbsPath,
                                        string outName,
                                        IWorkspace outWs,
                                        double tolerance,
                                        string joinAttr)
        {
            if (string.IsNullOrEmpty(outName))
            {
                // The default name is taken from the last segment of the input path; for example,
                // C:\d\a.gdb\Parcels gives "Parcels_identityRslt". No NameNoPrefix step is applied
                // to it.
                outName = Path.GetFileName(inputAbsPath) + "_identityRslt";
            }
            else
            {
                outName = MapHelper.NameNoPrefix(outName);
            }

            if (tolerance < 0)
            {
                // A negative tolerance is replaced by the configured default; zero is kept.
                tolerance = ConfHelper.DefaultTolerance;
            }

            if (outWs == null)
            {
                // This fallback is reached only when callers pass raw paths with no workspace; the
                // feature-class overload fills in the input's own workspace before calling here.
                outWs = MapHelper.MainWorkspace;
            }

            if (string.IsNullOrEmpty(joinAttr))
            {
                // "ALL" carries all attributes from both inputs.
                joinAttr = "ALL";
            }

            getAbsPath(outWs, outName);

            Geoprocessor gp = new Geoprocessor();
            gp.OverwriteOutput = true;
            Identity identity = new Identity();
            identity.in_features = inputAbsPath;
            identity.identity_features = identityAbsPath;
            identity.join_attributes = joinAttr;
            identity.cluster_tolerance = tolerance;
            // The output is written at workspace level of outWs. It is reopened below by the same
            // name from the same workspace.
            identity.out_feature_class = getAbsPath(outWs, outName);
            // This asks the Identity tool to keep the relationship attributes for line inputs.
            identity.relationship = "KEEP_RELATIONSHIPS";

            // The paths are not checked for existence. An invalid path only shows up as a null
            // result and the exception that follows.
            IGeoProcessorResult result = (IGeoProcessorResult)gp.Execute(identity, null);

            if (result != null)
            {
                IFeatureWorkspace fws = outWs as IFeatureWorkspace;
                return fws.OpenFeatureClass(outName);
            }
            else
            {
                throw new Exception(genGpErrMsg(gp));
            }
        }

        /// <summary>
        /// identity
        /// </summary>
        /// <param name="inputFcls"></param>
        /// <param name="identityFcls"></param>
        /// <param name="outName"></param>
        /// <param name="outWs"></param>
        /// <param name="tolerance"></param>
        /// <param name="joinAttr"></param>
        /// <returns></returns>
        public static IFeatureClass identity(IFeatureClass inputFcls,
                                        IFeatureClass identityFcls,
                                        string outName,
                                        IWorkspace outWs,
                                        double tolerance,
                                        string joinAttr)
        {
            // Unlike erase and clip, empty or null inputs make this overload return null instead
            // of throwing, so callers must check the result.
            if (isEmptyFtClass(inputFcls) || isEmptyFtClass(identityFcls))
            {
                return null;
            }

            string srSourceLayer = getAbsPath(inputFcls);
            string srIdentityLayer = getAbsPath(identityFcls);

            if (outWs == null)
            {
                // When no output workspace is given, the input's workspace is used, so the
                // raw-path overload's MainWorkspace fallback does not apply on this route.
                outWs = ((IDataset)inputFcls).Workspace;
            }

            return identity(srSourceLayer, srIdentityLayer, outName, outWs, tolerance, joinAttr);
        }

        /// <summary>
        /// Clip
        /// </summary>
        /// <param name="sourceFetClass"></param>
        /// <param name="clipFetClass"></param>
        /// <param name="outName"></param>
        /// <param name="outWkspace"></param>
        /// <param name="outDataset"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public static IFeatureClass clip(IFeatureClass sourceFetClass, 
                                        IFeatureClass clipFetClass, 
                                        string outName, 
                                        IWorkspace outWkspace,
                                        string outDataset, 
                                        double tolerance)
        {
            // Both classes must be non-empty; otherwise an exception is thrown before any path is
            // resolved.
            if (isEmptyFtClass(sourceFetClass) || isEmptyFtClass(clipFetClass))
            {
                throw new Exception("参数无效：要素类为空");
            }

            string srSourcePath = getAbsPath(sourceFetClass);
            string srClipPath = getAbsPath(clipFetClass);

            if (string.IsNullOrEmpty(outName))
            {
                IDataset ds = sourceFetClass as IDataset;
                // The default name is the source name plus "_clipRslt".
                outName = MapHelper.NameNoPrefix(ds.BrowseName) + "_clipRslt";
            }
            else
            {
                outName = MapHelper.NameNoPrefix(outName);
            }

            if (tolerance < 0)
            {
                // A negative tolerance means the configured default; zero is passed on unchanged.
                tolerance = ConfHelper.DefaultTolerance;
            }

            if (outWkspace == null)
            {
                outWkspace = ((IDataset)sourceFetClass).Workspace;
            }

            // outDataset may be empty to place the result at workspace level, or the name of a
            // feature dataset in the output workspace.
            string outPath = Path.Combine(Path.Combine(getAbsPath(outWkspace), outDataset), outName);

            Geoprocessor gp = new Geoprocessor();
            gp.OverwriteOutput = true;
            // The fully qualified type name is needed because this method is itself called clip.
            ESRI.ArcGIS.AnalysisTools.Clip clip = new ESRI.ArcGIS.AnalysisTools.Clip();
            clip.in_features = srSourcePath;
            clip.clip_features = srClipPath;
            clip.cluster_tolerance = tolerance;
            clip.out_feature_class = outPath;

            IGeoProcessorResult result = (IGeoProcessorResult)gp.Execute(clip, null);

            if (result != null)
            {
                IFeatureWorkspace fws = outWkspace as IFeatureWorkspace;
                // The result is reopened by name from outWkspace, even when it sits inside
                // outDataset.
                return fws.OpenFeatureClass(outName);
            }
            else
            {
                throw new Exception(genGpErrMsg(gp));
            }
        }

        /// <summary>
        /// 使用要素类要素对其它要素类要素作裁剪.
        /// </summary>
        /// <param name="sourceFetClass"></param>
        /// <param name="clipFetClass"></param>
        /// <param name="outName"></param>
        /// <param name="outWkspace"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public static IFeatureClass clip(IFeatureClass sourceFetClass,
                                        IFeatureClass clipFetClass,
                                        string outName,
                                        IWorkspace outWkspace,
                                        double tolerance)
        {
            // Forwards with an empty dataset name, so the clip result is written at workspace
            // level.
            return clip(sourceFetClass, clipFetClass, outName, outWkspace, string.Empty, tolerance);
        }

        /// <summary>
        /// 获取参考要素的相邻信息.
        /// </summary>
        /// <param name="sourceFetClass"></param>
        /// <param name="comFetClass"></param>
        /// <param name="outName"></param>
        /// <param name="outWkspace"></param>
        /// <returns></returns>
        public static IFeatureClass extractData(IFeatureClass sourceFetClass,
                                                IFeatureClass comFetClass,
                                                string outName,
                                                IWorkspace outWkspace)
        {
            // Empty or null inputs give null rather than an exception.
            if (isEmptyFtClass(sourceFetClass) || isEmptyFtClass(comFetClass))
            {
                return null;
            }

            if (string.IsNullOrEmpty(outName))
            {
                IDataset ds = sourceFetClass as IDataset;
                // The default name is the source name plus "_adjoin"; it is used for a class
                // created from scratch, not for a tool output.
                outName = MapHelper.NameNoPrefix(ds.BrowseName) + "_adjoin";
            }
            else
            {
                outName = MapHelper.NameNoPrefix(outName);
            }

            if (outWkspace == null)
            {
                outWkspace = ((IDataset)sourceFetClass).Workspace;
            }

            // The output class is created before any geometry is read, with sourceFetClass passed
            // as its template. The selected features are copied into it at the end.
            IFeatureClass outFetClass = CreateDataset.CreateFeatureClass(outWkspace, null, outName, sourceFetClass);

            //A.遍历开始.
            IGeometryCollection geoBag = new GeometryBagClass();

            // The cursor wrapper is disposed when the using block ends, including on the early
            // return below. The search has no filter and recycling is off, so every feature of
            // comFetClass is read into its own object.
            using (GisCursorWrap ftCursor = new GisCursorWrap(comFetClass.Search(null, false)))
            {
                object missValue = Type.Missing;
                IFeature feature = null;

                while ((feature = ftCursor.FCursor.NextFeature()) != null)
                {
                    // The bag takes its spatial reference from the first feature whose shape has
                    // one, as a clone, so later changes to that feature's reference do not affect
                    // the bag.
                    if ((geoBag as IGeometryBag).SpatialReference == null && feature.Shape.SpatialReference != null)
                    {
                        (geoBag as IGeometryBag).SpatialReference = (feature.Shape.SpatialReference as IClone).Clone() as ISpatialReference;
                    }

                    // Shapes are appended in cursor order; Type.Missing for both position
                    // arguments adds each shape at the end.
                    geoBag.AddGeometry(feature.Shape, ref missValue, ref missValue);
                }

                // With no shapes collected there is nothing to union, and the method returns null.
                if (geoBag.GeometryCount == 0)
                {
                    return null;
                }
            }

            //联合多边形几何形状.
            IEnumGeometry enumGeo = geoBag as IEnumGeometry;
            // The union target is chosen by the comparison class's shape type: points are unioned
            // into a multipoint, polygons into a polygon, and polylines into a polyline.
            ITopologicalOperator topology = null;
            esriGeometryType geoType = comFetClass.ShapeType;

            switch (geoType)
            {
                case esriGeometryType.esriGeometryPoint:
                    topology = new MultipointClass();
                    break;
                case esriGeometryType.esriGeometryPolygon:
                    topology = new PolygonClass();
                    break;
                case esriGeometryType.esriGeometryPolyline:
                    topology = new PolylineClass();
                    break;
            }

            // For any other shape type, for example multipatch, no union target exists and the
            // method returns null.
            if (topology == null)
            {
                return null;
            }

            // The union result gets a clone of the bag's spatial reference, so the filter geometry
            // is in the same coordinate system as the collected shapes.
            if ((enumGeo as IGeometryBag).SpatialReference != null)
            {
                (topology as IGeometry).SpatialReference = ((enumGeo as IGeometryBag).SpatialReference as IClone).Clone() as ISpatialReference;
            }

            //使用相交创建方法构建选择颗级.
            topology.ConstructUnion(enumGeo);
            // ConstructUnion has merged every shape into one geometry. That single geometry
            // becomes the filter, so a source feature is selected if it intersects any feature of
            // comFetClass.
            ISpatialFilter sFilter = new SpatialFilterClass();
            sFilter.Geometry = topology as IGeometry;
            sFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
            // The filter is applied to the source class's own shape field.
            sFilter.GeometryField = sourceFetClass.ShapeFieldName;

            // Only the source features that pass the filter are copied into the new class. The
            // comparison class is only read and never changed.
            DataCopy.FeatureClassCopyTo(sourceFetClass, sFilter, outFetClass, false);

            return outFetClass;
        }

        /// <summary>
        /// 获取参考几何的相邻要素类
        /// </summary>
        /// <param name="sourceFetClass"></param>
        /// <param name="geoSF"></param>
        /// <param name="outName"></param>
        /// <param name="outWkspace"></param>
        /// <returns></returns>
        public static IFeatureClass extractData(IFeatureClass sourceFetClass,
                                                IGeometry geoSF,
                                                string outName,
                                                IWorkspace outWkspace)
        {
            // Only the source class is checked. A null or empty geoSF is passed on to the filter
            // unchanged.
            if (isEmptyFtClass(sourceFetClass))
            {
                return null;
            }

            if (string.IsNullOrEmpty(outName))
            {
                IDataset ds = sourceFetClass as IDataset;
                // Uses the same default "_adjoin" suffix as the other overload, so calling both
                // with the same source and no name targets the same output name.
                outName = MapHelper.NameNoPrefix(ds.BrowseName) + "_adjoin";
            }
            else
            {
                outName = MapHelper.NameNoPrefix(outName);
            }

            if (outWkspace == null)
            {
                outWkspace = ((IDataset)sourceFetClass).Workspace;
            }

            // The output is created with the source class as its template before the copy, as in
            // the other overload.
            IFeatureClass outFetClass = CreateDataset.CreateFeatureClass(outWkspace, null, outName, sourceFetClass);

            // This overload skips the union step and filters directly with the given geometry,
            // keeping the source features that intersect it.
            ISpatialFilter sFilter = new SpatialFilterClass();
            sFilter.Geometry = geoSF;
            sFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
            sFilter.GeometryField = sourceFetClass.ShapeFieldName;

            DataCopy.FeatureClassCopyTo(sourceFetClass, sFilter, outFetClass, false);

            return outFetClass;
        }

        /// <summary>
        /// 压缩空间库,直接针对MDB数据库和文件型数据库.
        /// </summary>
        /// <param name="pWorkspace"></param>
        public static void compact(IWorkspace pWorkspace)
        {
            // Compact works only on file-based and personal geodatabases, so remote database
            // workspaces are rejected before the tool is built.
            if (pWorkspace.Type == esriWorkspaceType.esriRemoteDatabaseWorkspace)
            {
                throw new Exception("只能压缩文件型或MDB数据库");
            }

            Geoprocessor gp = new Geoprocessor();
            gp.OverwriteOutput = true;
            Compact cpct = new Compact();
            // For local workspaces getAbsPath returns the workspace's own path, so no connection
            // file is written here.
            cpct.in_workspace = getAbsPath(pWorkspace);
            IGeoProcessorResult result = (IGeoProcessorResult)gp.Execute(cpct, null);

            if (result == null)
            {
                throw new Exception(genGpErrMsg(gp));
            }
        }

        /// <summary>
        /// 压缩SDE空间库.
        /// </summary>
        /// <param name="pSdeWork"></param>
        public static void compress(IWorkspace pSdeWork)
        {
            // The counterpart of compact: only remote database workspaces are accepted, and all
            // other kinds throw.
            if (pSdeWork.Type != esriWorkspaceType.esriRemoteDatabaseWorkspace)
            {
                throw new Exception("不能压缩文件型或MDB数据库");
            }

            Geoprocessor gp = new Geoprocessor();
            gp.OverwriteOutput = true;
            Compress comp = new Compress();
            // For a remote workspace this path is the cached connection file, written on first
            // use.
            comp.in_workspace = getAbsPath(pSdeWork);
            IGeoProcessorResult result = (IGeoProcessorResult)gp.Execute(comp, null);

            if (result == null)
            {
                throw new Exception(genGpErrMsg(gp));
            }
        }

        /// <summary>
        /// 两个图形叠加
        /// Append工具只能用于SDE很空间库或FGDB中的两个要素类.
        /// </summary>
        /// <param name="pWorksapce"></param>
        /// <param name="srTargetFetName"></param>
        /// <param name="srInputFetName"></param>
        public static void appendTwoFeatures(IWorkspace pWorksapce, string srTargetFetName, string srInputFetName)
        {
            // Both feature classes must be in this one workspace; their names are joined directly
            // onto its path.
            string srWorkspace = getAbsPath(pWorksapce);

            Geoprocessor gp = new Geoprocessor();
            gp.OverwriteOutput = true;

            Append appdFeature = new Append();
            appdFeature.inputs = Path.Combine(srWorkspace, srInputFetName);
            appdFeature.target = Path.Combine(srWorkspace, srTargetFetName);
            // "NO_TEST" lets the tool append without requiring matching field schemas; fields that
            // do not match are mapped or dropped by the tool.
            appdFeature.schema_type = "NO_TEST";

            IGeoProcessorResult result = (IGeoProcessorResult)gp.Execute(appdFeature, null);

            if (result == null)
            {
                throw new Exception(genGpErrMsg(gp));
            }
        }

        /// <summary>
        /// Split运算
        /// </summary>
        /// <param name="srcClass"></param>
        /// <param name="splitClass"></param>
        /// <param name="splitField"></param>
        /// <param name="outWorkspace"></param>
        /// <param name="tolerance"></param>
        public static void split(IFeatureClass srcClass, IFeatureClass splitClass, string splitField, IWorkspace outWorkspace, double tolerance)
        {
            // Empty or null inputs make the method return silently without running the tool or
            // throwing.
            if (isEmptyFtClass(srcClass) || isEmptyFtClass(splitClass))
            {
                return;
            }
            //图层输入.
            if (outWorkspace == null)
            {
                // With no output workspace given, the outputs go into MapHelper.MainWorkspace.
                outWorkspace = MapHelper.MainWorkspace;
            }

            if (tolerance < 0)
            {
                // A negative tolerance means the configured default; zero stays zero.
                tolerance = ConfHelper.DefaultTolerance;
            }

            Geoprocessor gp = new Geoprocessor();
            gp.OverwriteOutput = true;
            Split split = new Split();
            split.in_features = getAbsPath(srcClass);
            split.split_features = getAbsPath(splitClass);
            // The Split tool writes one output into out_workspace for each distinct value of this
            // field in the split features, so the method returns no single class.
            split.split_field = splitField;
            split.out_workspace = getAbsPath(outWorkspace);
            split.cluster_tolerance = tolerance;
            IGeoProcessorResult result = (IGeoProcessorResult)gp.Execute(split, null);

            if (result == null)
            {
                throw new Exception(genGpErrMsg(gp));
            }
        }

        /// <summary>
        /// 转换要素为点要素.
        /// </summary>
        /// <param name="pFtClass"></param>
        /// <returns></returns>
        public static void feature2Point(string srInFeaturePath, string srLabelPtFcPath)
        {
            // Both arguments are full paths passed on unchanged; neither is resolved through
            // getAbsPath or checked.
            Geoprocessor gp = new Geoprocessor();
            gp.OverwriteOutput = true;
            FeatureToPoint ftToPoint = new FeatureToPoint();
            ftToPoint.in_features = srInFeaturePath;
            ftToPoint.out_feature_class = srLabelPtFcPath;

            IGeoProcessorResult result = (IGeoProcessorResult)gp.Execute(ftToPoint, null);

            if (result == null)
            {
                throw new Exception(genGpErrMsg(gp));
            }
        }

        /// <summary>
        /// 转换要素到面要素.
        /// </summary>
        /// <param name="pWorkspace"></param>
        /// <param name="pInFetClass"></param>
        /// <param name="srOutFcName"></param>
        /// <returns></returns>
        public static void feature2Polygon(IWorkspace ws, 
                                        string[] srInFetNames, 
                                        string srOutFcName, 
                                        bool bSaveAttr, 
                                        double dTolerance)
        {
            // Every input name and the output name are joined onto this one workspace path, so all
            // inputs and the output share a workspace.
            string srWorkspace = getAbsPath(ws);

            Geoprocessor gp = new Geoprocessor();
            gp.OverwriteOutput = true;
            FeatureToPolygon ftToPolygon = new FeatureToPolygon();
            // The names, each joined to srWorkspace, go in as one quoted, semicolon-separated
            // list.
            ftToPolygon.in_features = "\"" + string.Join("\";\"", Array.ConvertAll(srInFetNames, s => Path.Combine(srWorkspace, s))) + "\"";
            ftToPolygon.out_feature_class = Path.Combine(srWorkspace, srOutFcName);

            if (bSaveAttr)
            {
                // The flag selects whether the tool copies attributes from the input features into
                // the new polygons.
                ftToPolygon.attributes = "ATTRIBUTES";
            }
            else
            {
                ftToPolygon.attributes = "NO_ATTRIBUTES";
            }

            // The tolerance goes to the tool unchanged; this method has no fallback for negative
            // values.
            ftToPolygon.cluster_tolerance = dTolerance;
            IGeoProcessorResult result = (IGeoProcessorResult)gp.Execute(ftToPolygon, null);

            if (result == null)
            {
                throw new Exception(genGpErrMsg(gp));
            }
        }

        /// <summary>
        /// 将要素转换到线要素类.
        /// </summary>
        /// <param name="pWorkspace"></param>
        /// <param name="srInFetName"></param>
        /// <param name="srOutFcName"></param>
        /// <param name="bSaveAttr"></param>
        /// <param name="dbTolerance"></param>
        public static void feature2Line(IWorkspace pWorkspace,
                                        string srInFetName, 
                                        string srOutFcName, 
                                        bool bSaveAttr, 
                                        double dbTolerance)
        {
            // Wraps the single name in a one-element array, so the output is still removed first
            // and the tool receives a single quoted path.
            feature2Line(pWorkspace, new string[] { srInFetName }, srOutFcName, bSaveAttr, dbTolerance);
        }

        /// <summary>
        /// 将要素转到线要素类到线要素类,经验证终极形式.
        /// <see cref="http://help.arcgis.com/zh-cn/arcgisdesktop/10.0/help/index.html#/FeatureToLine/00170000003m000000/"/>
        /// </summary>
        /// <param name="pWorkspace"></param>
        /// <param name="srInFetName"></param>
        /// <param name="srOutFcName"></param>
        /// <param name="bSaveAttr"></param>
        /// <param name="dbTolerance"></param>
        public static void feature2Line(IWorkspace pWorkspace, 
                                        string[] srInFetNames, 
                                        string srOutFcName, 
                                        bool bSaveAttr, 
                                        double dbTolerance)
        {
            // Any existing class with the output name is removed through delDataset before the
            // tool runs, so overwriting does not depend on the Geoprocessor's settings. A missing
            // class is ignored.
            delDataset(pWorkspace, srOutFcName, esriDatasetType.esriDTFeatureClass);

            string srWorkspace = getAbsPath(pWorkspace);
            Geoprocessor gp = new Geoprocessor();

            FeatureToLine ftToLine = new FeatureToLine();
            // Each name is joined to the workspace path and quoted, and the results are joined
            // with semicolons. For example, {"A","B"} in C:\w.gdb becomes
            // "C:\w.gdb\A";"C:\w.gdb\B".
            ftToLine.in_features = "\"" + string.Join("\";\"", Array.ConvertAll(srInFetNames, s => Path.Combine(srWorkspace, s))) + "\"";
            ftToLine.out_feature_class = Path.Combine(srWorkspace, srOutFcName);

            if (bSaveAttr)
            {
                ftToLine.attributes = "ATTRIBUTES";
            }
            else
            {
                ftToLine.attributes = "NO_ATTRIBUTES";
            }

            // The tolerance is passed on without a fallback for negative values.
            ftToLine.cluster_tolerance = dbTolerance;
            IGeoProcessorResult result = (IGeoProcessorResult)gp.Execute(ftToLine, null);

            if (result == null)
            {
                throw new Exception(genGpErrMsg(gp));
            }
        }

        /// <summary>
        /// 多部件转单部件.
        /// </summary>
        /// <param name="pWorkspace"></param>
        /// <param name="srInFcName"></param>
        /// <param name="srOutFcName"></param>
        public static void multipartToSinglepart(IWorkspace pWorkspace, string srInFcName, string srOutFcName)
        {
            // The output name is cleared first, as in feature2Line, so an existing class with that
            // name is replaced.
            delDataset(pWorkspace, srOutFcName, esriDatasetType.esriDTFeatureClass);
            string srWorkspace = getAbsPath(pWorkspace);

            MultipartToSinglepart mtsPart = new MultipartToSinglepart();
            mtsPart.in_features = Path.Combine(srWorkspace, srInFcName);
            mtsPart.out_feature_class = Path.Combine(srWorkspace, srOutFcName);

            Geoprocessor gp = new Geoprocessor();
            gp.OverwriteOutput = true;
            IGeoProcessorResult result = (IGeoProcessorResult)gp.Execute(mtsPart, null);

            if (result == null)
            {
                throw new Exception(genGpErrMsg(gp));
            }
        }

        /// <summary>
        /// 删除要素类的属性.
        /// </summary>
        /// <param name="pWorkspace"></param>
        /// <param name="srFcName"></param>
        /// <param name="srFields"></param>
        public static void deleteField(IWorkspace pWorkspace, string srFcName, string srFields)
        {
            // The field names go to drop_field unchanged, so several fields must already be in the
            // tool's own list form.
            string srWorkspace = getAbsPath(pWorkspace);

            Geoprocessor gp = new Geoprocessor();
            // Overwriting is off here, unlike the other methods; DeleteField changes its input
            // table and writes no new output.
            gp.OverwriteOutput = false;
            DeleteField delFld = new DeleteField();
            delFld.in_table = Path.Combine(srWorkspace, srFcName);
            delFld.drop_field = srFields;
            IGeoProcessorResult result = (IGeoProcessorResult)gp.Execute(delFld, null);

            if (result == null)
            {
                throw new Exception(genGpErrMsg(gp));
            }
        }

        /// <summary>
        /// (1)作用:CopyRows此工具用于复制属性表记录到一个新的属性表.
        /// (2)用于复制使用属性定义查询要素的一个子集.
        /// (3)要素选择集和属性表记录选择集传递给此工具,只有其中的要素和记录被复制.
        /// (4)也可用于复制所有要素.
        /// (5)通过ModelBuilder复制属性表中记录到一个新的属性表,请使用"复制行(CopyRows)"工具.
        /// <see cref="http://help.arcgis.com/zh-cn/arcgisdesktop/10.0/help/index.html#/CopyRows/001700000096000000/"/>
        /// </summary>
        /// <param name="srInPath">源表所在空间库</param>
        /// <param name="srInTblName">源表名称</param>
        /// <param name="srOutPath">目标表所在工作空间</param>
        /// <param name="srOutTblName">目标表名称</param>
        public static void CopyRows(string srInPath, string srInTblName, string srOutPath, string srOutTblName)
        {
            // The workspace arguments are plain path strings and are not resolved through
            // getAbsPath. For a remote database the caller must supply a connection file path.
            Geoprocessor gp = new Geoprocessor();
            gp.OverwriteOutput = true;

            // Input and output are formed by joining each workspace path with its table name, for
            // example C:\in.gdb plus "T1" gives C:\in.gdb\T1.
            string srInput = Path.Combine(srInPath, srInTblName);
            string srOutput = Path.Combine(srOutPath, srOutTblName);

            CopyRows pCopyRows = new CopyRows();
            pCopyRows.in_rows = srInput;
            pCopyRows.out_table = srOutput;
            // With overwriting on, an existing output table at that path is replaced; a null
            // result throws with the collected error messages.
            IGeoProcessorResult result = (IGeoProcessorResult)gp.Execute(pCopyRows, null);

            if (result == null)
            {
                throw new Exception(genGpErrMsg(gp));
            }
        }
    }
}
