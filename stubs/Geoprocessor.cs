// Stand-in for ArcObjects geoprocessing (ESRI.ArcGIS.Geoprocessor, Geoprocessing, AnalysisTools,
// DataManagementTools): each tool does its work on the geodatabase stand-in and NetTopologySuite.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geoprocessor;
using GP = ESRI.ArcGIS.Geoprocessor.Geoprocessor;

namespace ESRI.ArcGIS.Geoprocessing
{
    /// <summary>
    /// Each tool class passes its parameters to the engine from Run. Geoprocessor.Execute clears
    /// the message list, calls Run, records numbered messages before and after it, and wraps the
    /// return value and a copy of those messages in a result object.
    /// </summary>
    public interface IGeoProcessorResult
    {
        object ReturnValue { get; }
        int MessageCount { get; }
        string GetMessage(int index);
    }
}

namespace ESRI.ArcGIS.Geoprocessor
{
    internal interface IGpTool
    {
        string ToolName { get; }
        object Run(Geoprocessor gp);
    }

    internal class GpException : Exception
    {
        public readonly int Code;
        public GpException(int code, string message) : base(message) { Code = code; }
    }

    public class Geoprocessor
    {
        private readonly List<KeyValuePair<int, string>> msgs = new List<KeyValuePair<int, string>>();
        public bool OverwriteOutput { get; set; }
        public int MessageCount { get { return msgs.Count; } }
        public string GetMessage(int index) { return msgs[index].Value; }
        public int GetReturnCode(int index) { return msgs[index].Key; }

        internal void AddMessage(int code, string text) { msgs.Add(new KeyValuePair<int, string>(code, text)); }

        public object Execute(object process, object trackCancel)
        {
            msgs.Clear();
            IGpTool tool = process as IGpTool;
            if (tool == null)
            {
                AddMessage(816, "ERROR 000816: The tool is not valid.");
                return null;
            }
            AddMessage(0, "Executing: " + tool.ToolName);
            AddMessage(0, "Start Time: " + DateTime.Now.ToString("F"));
            object value;
            // When a tool fails, this stub records the error code and text as messages and returns
            // null. The ArcObjects Geoprocessor instead throws an exception from Execute when a
            // tool fails.
            try { value = tool.Run(this); }
            catch (Exception e)
            {
                GpException g = e as GpException;
                int code = g != null ? g.Code : 999999;
                AddMessage(code, string.Format("ERROR {0:000000}: {1}", code, e.Message));
                AddMessage(code, "Failed to execute (" + tool.ToolName + ").");
                return null;
            }
            AddMessage(0, "Succeeded at " + DateTime.Now.ToString("F"));
            return new GeoProcessorResult(value, msgs);
        }

        private class GeoProcessorResult : ESRI.ArcGIS.Geoprocessing.IGeoProcessorResult
        {
            private readonly List<KeyValuePair<int, string>> messages;
            public GeoProcessorResult(object value, List<KeyValuePair<int, string>> m) { ReturnValue = value; messages = new List<KeyValuePair<int, string>>(m); }
            public object ReturnValue { get; private set; }
            public int MessageCount { get { return messages.Count; } }
            public string GetMessage(int index) { return messages[index].Value; }
        }
    }
}

namespace ESRI.ArcGIS.AnalysisTools
{
    public class Erase : IGpTool
    {
        public object in_features { get; set; }
        public object erase_features { get; set; }
        public object out_feature_class { get; set; }
        /// <summary>
        /// This stub never reads cluster_tolerance, here or in the other tools. It also ignores the
        /// Identity relationship and the CopyFeatures config_keyword, all of which the real tools
        /// apply.
        /// </summary>
        public object cluster_tolerance { get; set; }
        string IGpTool.ToolName { get { return "Erase"; } }
        object IGpTool.Run(GP gp) { return GpEngine.Overlay(gp, "Erase", new[] { in_features, erase_features }, out_feature_class, "ALL", null); }
    }
    public class Intersect : IGpTool
    {
        public object in_features { get; set; }
        public object out_feature_class { get; set; }
        public object join_attributes { get; set; }
        public object output_type { get; set; }
        public object cluster_tolerance { get; set; }
        string IGpTool.ToolName { get { return "Intersect"; } }
        object IGpTool.Run(GP gp) { return GpEngine.Overlay(gp, "Intersect", GpEngine.List(in_features), out_feature_class, join_attributes, output_type); }
    }
    public class Union : IGpTool
    {
        public object in_features { get; set; }
        public object out_feature_class { get; set; }
        public object join_attributes { get; set; }
        public object cluster_tolerance { get; set; }
        string IGpTool.ToolName { get { return "Union"; } }
        object IGpTool.Run(GP gp) { return GpEngine.Overlay(gp, "Union", GpEngine.List(in_features), out_feature_class, join_attributes, null); }
    }
    public class Identity : IGpTool
    {
        public object in_features { get; set; }
        public object identity_features { get; set; }
        public object out_feature_class { get; set; }
        public object join_attributes { get; set; }
        public object cluster_tolerance { get; set; }
        public object relationship { get; set; }
        string IGpTool.ToolName { get { return "Identity"; } }
        object IGpTool.Run(GP gp) { return GpEngine.Overlay(gp, "Identity", new[] { in_features, identity_features }, out_feature_class, join_attributes, null); }
    }
    public class Clip : IGpTool
    {
        public object in_features { get; set; }
        public object clip_features { get; set; }
        public object out_feature_class { get; set; }
        public object cluster_tolerance { get; set; }
        string IGpTool.ToolName { get { return "Clip"; } }
        object IGpTool.Run(GP gp) { return GpEngine.Overlay(gp, "Clip", new[] { in_features, clip_features }, out_feature_class, "ALL", null); }
    }
    public class Split : IGpTool
    {
        public object in_features { get; set; }
        public object split_features { get; set; }
        public object split_field { get; set; }
        public object out_workspace { get; set; }
        public object cluster_tolerance { get; set; }
        string IGpTool.ToolName { get { return "Split"; } }
        object IGpTool.Run(GP gp) { return GpEngine.Split(gp, in_features, split_features, split_field, out_workspace); }
    }
}

namespace ESRI.ArcGIS.DataManagementTools
{
    public class Append : IGpTool
    {
        public object inputs { get; set; }
        public object target { get; set; }
        public object schema_type { get; set; }
        string IGpTool.ToolName { get { return "Append"; } }
        object IGpTool.Run(GP gp) { return GpEngine.Append(gp, GpEngine.List(inputs), target, schema_type); }
    }
    public class Compact : IGpTool
    {
        public object in_workspace { get; set; }
        string IGpTool.ToolName { get { return "Compact"; } }
        object IGpTool.Run(GP gp) { return GpEngine.Rewrite(gp, in_workspace, false); }
    }
    public class Compress : IGpTool
    {
        public object in_workspace { get; set; }
        string IGpTool.ToolName { get { return "Compress"; } }
        object IGpTool.Run(GP gp) { return GpEngine.Rewrite(gp, in_workspace, true); }
    }
    public class CopyFeatures : IGpTool
    {
        public object in_features { get; set; }
        public object out_feature_class { get; set; }
        public object config_keyword { get; set; }
        string IGpTool.ToolName { get { return "CopyFeatures"; } }
        object IGpTool.Run(GP gp) { return GpEngine.Copy(gp, in_features, out_feature_class, true); }
    }
    public class CopyRows : IGpTool
    {
        public object in_rows { get; set; }
        public object out_table { get; set; }
        string IGpTool.ToolName { get { return "CopyRows"; } }
        object IGpTool.Run(GP gp) { return GpEngine.Copy(gp, in_rows, out_table, false); }
    }
    public class Delete : IGpTool
    {
        public object in_data { get; set; }
        string IGpTool.ToolName { get { return "Delete"; } }
        object IGpTool.Run(GP gp) { return GpEngine.Delete(gp, in_data); }
    }
    public class DeleteFeatures : IGpTool
    {
        public object in_features { get; set; }
        string IGpTool.ToolName { get { return "DeleteFeatures"; } }
        object IGpTool.Run(GP gp) { return GpEngine.DeleteRows(gp, in_features); }
    }
    public class DeleteField : IGpTool
    {
        public object in_table { get; set; }
        public object drop_field { get; set; }
        string IGpTool.ToolName { get { return "DeleteField"; } }
        object IGpTool.Run(GP gp) { return GpEngine.DeleteField(gp, in_table, drop_field); }
    }
    public class FeatureToLine : IGpTool
    {
        public object in_features { get; set; }
        public object out_feature_class { get; set; }
        public object attributes { get; set; }
        public object cluster_tolerance { get; set; }
        string IGpTool.ToolName { get { return "FeatureToLine"; } }
        object IGpTool.Run(GP gp) { return GpEngine.Transform(gp, "Line", GpEngine.List(in_features), out_feature_class, attributes); }
    }
    public class FeatureToPoint : IGpTool
    {
        public object in_features { get; set; }
        public object out_feature_class { get; set; }
        string IGpTool.ToolName { get { return "FeatureToPoint"; } }
        object IGpTool.Run(GP gp) { return GpEngine.Transform(gp, "Point", GpEngine.List(in_features), out_feature_class, "ATTRIBUTES"); }
    }
    public class FeatureToPolygon : IGpTool
    {
        public object in_features { get; set; }
        public object out_feature_class { get; set; }
        public object attributes { get; set; }
        public object cluster_tolerance { get; set; }
        string IGpTool.ToolName { get { return "FeatureToPolygon"; } }
        object IGpTool.Run(GP gp) { return GpEngine.Transform(gp, "Polygon", GpEngine.List(in_features), out_feature_class, attributes); }
    }
    public class MultipartToSinglepart : IGpTool
    {
        public object in_features { get; set; }
        public object out_feature_class { get; set; }
        string IGpTool.ToolName { get { return "MultipartToSinglepart"; } }
        object IGpTool.Run(GP gp) { return GpEngine.Transform(gp, "Single", GpEngine.List(in_features), out_feature_class, "ATTRIBUTES"); }
    }
}
