/*
 * Copies rows between feature classes and between tables through search and insert cursors.
 * FeatureClassCopyTo maps source fields to editable, non-system target fields of the same name,
 * and can first delete all target features. It can also store each source OID in a named target
 * field, and it drops line and polygon features whose length or area is not above
 * ConfHelper.ZeroValue, returning the number copied or a negative code. copyFeatureClass matches
 * fields by name or through a name map, converts double values to narrower numeric target types,
 * and lets exceptions reach the caller. TableCopyTo does a name-based copy for plain tables, and
 * all three flush inserts in batches and release their cursors at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using ESRI.ArcGIS;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;

using MelreRia.CommonUtilityLib;

namespace MelreRia.CommModule
{
    /// <summary>
    /// 数据复制
    /// </summary>
    public class DataCopy
    {
        /// <summary>
        /// 要素类复制,覆盖式复制
        /// 注：要求源要素类到目标要素类兼容
        /// </summary>
        public static int FeatureClassCopyTo(ESRI.ArcGIS.Geodatabase.IFeatureClass pSrcFC, ESRI.ArcGIS.Geodatabase.IQueryFilter pQF,
            ESRI.ArcGIS.Geodatabase.IFeatureClass pTargFC, bool bDeleteExist)
        {
            // Delegates with no target field for the source OID.
            return FeatureClassCopyTo(pSrcFC, pQF, pTargFC, bDeleteExist, null);
        }

        /// <summary>
        /// 要素类复制,覆盖式复制
        /// 注：要求源要素类到目标要素类兼容
        /// </summary>
        public static int FeatureClassCopyTo(ESRI.ArcGIS.Geodatabase.IFeatureClass pSrcFC, ESRI.ArcGIS.Geodatabase.IQueryFilter pQF,
            ESRI.ArcGIS.Geodatabase.IFeatureClass pTargFC, bool bDeleteExist, string sOrgFOID)
        {
            // Return codes are -1 for a null source, -2 for a null target and -12 when any
            // exception occurs during the copy; otherwise the result is the number of features
            // inserted.
            if (pSrcFC == null)
                return -1; //源要素类为空;

            if (pTargFC == null)
                return -2; // 目标要素类为空;

            int iCount = 0;

            ESRI.ArcGIS.Geodatabase.IFeatureCursor pFCursor = null;
            ESRI.ArcGIS.Geodatabase.IFeatureCursor pICursor = null;
            try
            {
                // 清除目标要素类
                if (bDeleteExist)
                {
                    // All target features are removed with the geoprocessing DeleteFeatures tool,
                    // with null as the cancel tracker; this runs inside the try, so a tool failure
                    // also gives -12.
                    ESRI.ArcGIS.Geoprocessor.Geoprocessor gp = new ESRI.ArcGIS.Geoprocessor.Geoprocessor();
                    ESRI.ArcGIS.DataManagementTools.DeleteFeatures delFeat = new ESRI.ArcGIS.DataManagementTools.DeleteFeatures();
                    delFeat.in_features = pTargFC;
                    gp.Execute(delFeat, null);
                }

                // 要素移动
                ESRI.ArcGIS.Geodatabase.IFeature pFromFeat;
                ESRI.ArcGIS.Geodatabase.IFeatureBuffer pToFeat;
                ESRI.ArcGIS.Geodatabase.IFields pSrcFlds, pTargFlds;
                ESRI.ArcGIS.Geodatabase.IField pSrcFld;
                int iSrcFldCount, i, j;
                // iVType selects the validity check: 0 for other shape types, which are never
                // filtered, 1 for line and polyline classes (length), and 2 for polygons (area).
                int iVType = 0;  // 0 - 无面积
                object ovTmp;

                double dblValidValue = 1;

                if (pSrcFC.ShapeType == esriGeometryType.esriGeometryLine || pSrcFC.ShapeType == esriGeometryType.esriGeometryPolyline)
                    iVType = 1;
                else if (pSrcFC.ShapeType == esriGeometryType.esriGeometryPolygon)
                    iVType = 2;

                // The source cursor is recycling, so each NextFeature call reuses the same feature
                // object; the insert cursor is buffered, so inserts are held until Flush.
                pFCursor = pSrcFC.Search(pQF, true);
                pICursor = pTargFC.Insert(true);

                pSrcFlds = pSrcFC.Fields;
                pTargFlds = pTargFC.Fields;

                iSrcFldCount = pSrcFlds.FieldCount;
                // One slot per source field holds its target index or -1, plus a final slot at
                // index iSrcFldCount for the target field that receives the source OID.
                int[] iarrAPos = new int[iSrcFldCount+1];
                for (i = 0; i < iSrcFldCount; i++)
                {
                    iarrAPos[i] = -1;

                    pSrcFld = pSrcFlds.get_Field(i);
                    // A source field is mapped only when the target has a field of the same name
                    // that MapHelper.CanEditField accepts and MapHelper.IsSysField does not flag;
                    // both checks use the target field.
                    j = pTargFC.FindField(pSrcFld.Name);

                    if (j >= 0)
                    {
                        pSrcFld = pTargFlds.get_Field(j);
                        if (MapHelper.CanEditField(pSrcFld) && !MapHelper.IsSysField(pSrcFld, pTargFC))
                        {
                            iarrAPos[i] = j;
                        }
                    }
                }

                // 增加原始的FID
                if (!string.IsNullOrEmpty(sOrgFOID))
                {
                    // After the loop i equals iSrcFldCount, so this fills the extra slot;
                    // FindField gives -1 when the named field does not exist, which turns the OID
                    // copy off.
                    iarrAPos[i] = pTargFC.FindField(sOrgFOID);
                }
                else
                    iarrAPos[i] = -1;

                j = 0;
                // One feature buffer is reused for every insert, and target fields that no source
                // field maps to are never set.
                pToFeat = pTargFC.CreateFeatureBuffer();
                while ((pFromFeat = pFCursor.NextFeature()) != null)
                {
                    if (iVType == 1)
                    {
                        IPolyline pline = pFromFeat.Shape as IPolyline;
                        if (pline != null)
                        {
                            dblValidValue = pline.Length;
                        }
                        else
                        {
                            dblValidValue = -1;
                        }
                    }
                    else if (iVType == 2)
                    {
                        // Polygon area comes from the class's area field when it has one, read
                        // through Utility.GetFieldValue with (double)0 passed in; otherwise it
                        // comes from the geometry's IArea. A shape without IArea, or a line shape
                        // that is not IPolyline, gets -1 and is dropped below.
                        int iPos = pSrcFC.AreaField != null ? pSrcFC.FindField(pSrcFC.AreaField.Name) : -1;
                        if (iPos >= 0)
                        {
                            dblValidValue = (double)(Utility.GetFieldValue(pFromFeat, iPos, (double)0));
                        }
                        else
                        {
                            IArea pArea = pFromFeat.Shape as IArea;
                            if (pArea != null)
                            {
                                dblValidValue = pArea.Area;
                            }
                            else
                            {
                                dblValidValue = -1;
                            }
                        }
                    }

                    // 过滤丢弃无效的元素
                    if (iVType != 0 && dblValidValue <= ConfHelper.ZeroValue)
                    {
                        // Skipped features are neither inserted nor counted, so the result can be
                        // below the number of source features matching the filter.
                        continue;
                    }

                    pToFeat.Shape = pFromFeat.Shape;

                    for (i = 0; i < iSrcFldCount; i++)
                        if (iarrAPos[i] >= 0)
                        {
                            pSrcFld = pTargFlds.get_Field(iarrAPos[i]);
                            ovTmp = pFromFeat.get_Value(i);

                            // A null bound for a non-nullable target field is replaced with an
                            // empty string for text, today's date for dates, and 0 for any other
                            // type.
                            if (!pSrcFld.IsNullable && Convert.IsDBNull(ovTmp))
                            {
                                if (pSrcFld.Type == esriFieldType.esriFieldTypeString)
                                    ovTmp = string.Empty;
                                else if (pSrcFld.Type == esriFieldType.esriFieldTypeDate)
                                    ovTmp = DateTime.Today;
                                else
                                    ovTmp = 0;
                            }

                            pToFeat.set_Value(iarrAPos[i], ovTmp);
                        }

                    // The inner loop leaves i at iSrcFldCount, so this reads the OID slot and
                    // writes the source feature's OID when that target field was found.
                    if (iarrAPos[i] >= 0)
                        pToFeat.set_Value(iarrAPos[i], pFromFeat.OID);

                    pICursor.InsertFeature(pToFeat);
                    iCount++;
                    j++;

                    // j counts inserts since the last flush, so a flush happens once 501 are
                    // buffered; the Flush after the loop writes the remainder.
                    if (j > 500)
                    {
                        pICursor.Flush();
                        j = 0;
                    }
                }

                pICursor.Flush();
            }

            catch (Exception)
            {
                // The count of features already inserted is discarded in favour of -12.
                iCount = -12;
            }
            finally
            {
                // FinalReleaseComObject drops the wrapper's references to each cursor now rather
                // than at garbage collection, and IsComObject keeps it from being called on a
                // non-COM object.
                if (pFCursor != null)
                    if (System.Runtime.InteropServices.Marshal.IsComObject(pFCursor)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(pFCursor);
                if (pICursor != null)
                    if (System.Runtime.InteropServices.Marshal.IsComObject(pICursor)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(pICursor);
            }

            return iCount;
        }

        /// <summary>
        /// Copies features matching query from srcClass into dstClass. It returns early when either
        /// class is null or srcClass has no features at all, counted without the query. mapstr
        /// lists comma-separated target=source pairs compared in upper case, and a source field
        /// without a pair looks for a target field of its own name.
        /// </summary>
        public static void copyFeatureClass(IQueryFilter query, IFeatureClass srcClass, IFeatureClass dstClass, string mapstr)
        {
            if (srcClass == null || dstClass == null || srcClass.FeatureCount(null) <= 0)
            {
                return;
            }

            IDictionary<string, string> fieldmap = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(mapstr))
            {
                string[] mapf = mapstr.Split(',');
                string[] temp;
                foreach (string f in mapf)
                {
                    // Only entries with exactly one '=' are kept. The key is the right-hand source
                    // name, so "NAME=MC" sends source field MC to target field NAME, and a later
                    // entry for the same source replaces an earlier one.
                    temp = f.Split('=');
                    if (temp.Length == 2)
                    {
                        fieldmap[temp[1].ToUpper()] = temp[0].ToUpper();
                    }
                }
            }

            IFields srcFields = srcClass.Fields;
            IFields dstFields = dstClass.Fields;
            IList<KeyValuePair<int, int>> fieldpairs = new List<KeyValuePair<int, int>>();

            for (int i = 0; i < srcFields.FieldCount; i++)
            {
                IField srcfield = srcFields.get_Field(i);
                int dstindex;
                if (fieldmap.ContainsKey(srcfield.Name.ToUpper()))
                {
                    dstindex = dstFields.FindField(fieldmap[srcfield.Name.ToUpper()]);
                }
                else
                {
                    dstindex = dstFields.FindField(srcfield.Name);
                }
                // Each pair holds (target index, source index), and target fields that
                // MapHelper.IsSysField flags are left out; editability is not checked here, unlike
                // FeatureClassCopyTo.
                if (dstindex >= 0 && !MapHelper.IsSysField(dstFields.get_Field(dstindex), dstClass))
                {
                    fieldpairs.Add(new KeyValuePair<int, int>(dstindex, i));
                }
            }
            IFeatureCursor cur = null;
            IFeature fe = null;
            IFeatureBuffer fb = null;
            IFeatureCursor featureCursor = null;

            try
            {
                cur = srcClass.Search(query, true);
                fb = dstClass.CreateFeatureBuffer();
                featureCursor = dstClass.Insert(true);
                int i = 0;
                while ((fe = cur.NextFeature()) != null)
                {
                    foreach (KeyValuePair<int, int> fieldpair in fieldpairs)
                    {
                        object value = fe.get_Value(fieldpair.Value);

                        // Only boxed double values are converted, to Int32, Int16 or Single as the
                        // target field type requires. Convert rounds halves to the even number, so
                        // 2.5 becomes 2 and 3.5 becomes 4, and an out-of-range value such as
                        // 40000.0 for a small integer throws OverflowException.
                        if (!Convert.IsDBNull(value) && value != null && value is double)
                        {
                            ESRI.ArcGIS.Geodatabase.esriFieldType fldtype = dstClass.Fields.get_Field(fieldpair.Key).Type;

                            if (fldtype == esriFieldType.esriFieldTypeInteger)
                            {
                                value = Convert.ToInt32(value);
                            }
                            else if (fldtype == esriFieldType.esriFieldTypeSmallInteger)
                            {
                                value = Convert.ToInt16(value);
                            }
                            else if (fldtype == esriFieldType.esriFieldTypeSingle)
                            {
                                value = Convert.ToSingle(value);
                            }
                        }

                        // Nulls are written as read, with no substitutes for non-nullable target
                        // fields.
                        fb.set_Value(fieldpair.Key, value);
                    }
                    fb.Shape = fe.Shape;
                    featureCursor.InsertFeature(fb);
                    // Buffered inserts are flushed every 500 features and once more after the
                    // loop.
                    if ((++i) % 500 == 0)
                    {
                        featureCursor.Flush();
                    }
                }
                featureCursor.Flush();
            }
            finally
            {
                //释放Cursor
                if (fe != null)
                {
                    // With no catch block, an exception from the copy reaches the caller after
                    // these releases run.
                    if (System.Runtime.InteropServices.Marshal.IsComObject(fe)) System.Runtime.InteropServices.Marshal.ReleaseComObject(fe);
                }

                if (cur != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(cur)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cur);
                }
                cur = null;

                if (featureCursor != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(featureCursor)) System.Runtime.InteropServices.Marshal.ReleaseComObject(featureCursor);
                }
                featureCursor = null;
            }
        }

        /// <summary>
        /// 表复制
        /// </summary>
        /// <param name="pSrcTbl"></param>
        /// <param name="pTargTbl"></param>
        /// <returns></returns>
        public static int TableCopyTo(ESRI.ArcGIS.Geodatabase.ITable pSrcTbl, ESRI.ArcGIS.Geodatabase.IQueryFilter pQF,
          ESRI.ArcGIS.Geodatabase.ITable pTargTbl, bool bDeleteExist)
        {
            // Return codes match FeatureClassCopyTo: -1 for a null source, -2 for a null target,
            // -12 on any exception, otherwise the number of rows inserted.
            if (pSrcTbl == null)
                return -1; //源表为空;

            if (pTargTbl == null)
                return -2; //目标表为空

            int iCount = 0;
            
            ESRI.ArcGIS.Geodatabase.ICursor pCursor = null;
            ESRI.ArcGIS.Geodatabase.ICursor pICursor = null;
            try
            {
                // 清除目标表
                if (bDeleteExist)
                {
                    // A null filter deletes every row of the target table.
                    pTargTbl.DeleteSearchedRows(null);
                }

                pCursor = pSrcTbl.Search(pQF, true);
                // The first row is fetched before the insert cursor is opened, and the loop reads
                // each next row at its end.
                ESRI.ArcGIS.Geodatabase.IRow pRow = pCursor.NextRow();
                pICursor = pTargTbl.Insert(true);

                ESRI.ArcGIS.Geodatabase.IRowBuffer pRB;

                ESRI.ArcGIS.Geodatabase.IFields pSrcFlds = pSrcTbl.Fields;
                ESRI.ArcGIS.Geodatabase.IFields pTargFlds = pTargTbl.Fields;

                ESRI.ArcGIS.Geodatabase.IField pSrcFld;

                int iSrcFldCount = pSrcFlds.FieldCount;
                int i, j;
                int k = 0;

                pRB = pTargTbl.CreateRowBuffer();
                while (pRow != null)
                {
                    // Target fields are looked up by name again for every row. A matching target
                    // field is written when MapHelper.CanEditField accepts it; no IsSysField check
                    // is made here.
                    for (i = 0; i < iSrcFldCount; i++)
                    {
                        pSrcFld = pSrcFlds.get_Field(i);
                        j = pTargTbl.FindField(pSrcFld.Name);

                        if (j >= 0)
                        {
                            pSrcFld = pTargFlds.get_Field(j);
                            if (MapHelper.CanEditField(pSrcFld))
                            {
                                object ovTmp = pRow.get_Value(i);

                                // Nulls for non-nullable target fields get the same substitutes as
                                // in FeatureClassCopyTo: an empty string, today's date, or 0.
                                if (!pSrcFld.IsNullable && Convert.IsDBNull(ovTmp))
                                {
                                    if (pSrcFld.Type == esriFieldType.esriFieldTypeString)
                                        ovTmp = string.Empty;
                                    else if (pSrcFld.Type == esriFieldType.esriFieldTypeDate)
                                        ovTmp = DateTime.Today;
                                    else
                                        ovTmp = 0;
                                }

                                pRB.set_Value(j, ovTmp);
                            }
                        }
                    }

                    // One row buffer serves every insert, so a target field is only written when a
                    // source field maps to it.
                    pICursor.InsertRow(pRB);

                    iCount++;
                    k++;

                    // Flushes once 501 rows are buffered; the final Flush writes the rest.
                    if (k > 500)
                    {
                        pICursor.Flush();

                        k = 0;
                    }

                    pRow = pCursor.NextRow();
                }

                pICursor.Flush();
            }

            catch (Exception)
            {
                iCount = -12; //复制中出现错误
            }
            finally
            {
                // Both cursors are released whether or not the copy failed.
                if (pCursor != null)
                    if (System.Runtime.InteropServices.Marshal.IsComObject(pCursor)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(pCursor);

                if (pICursor != null)
                    if (System.Runtime.InteropServices.Marshal.IsComObject(pICursor)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(pICursor);
            }

            return iCount;
        }
    }
}
