// Stand-in for ArcObjects ESRI.ArcGIS.esriSystem (property sets, arrays, UIDs, object copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.esriSystem
{
    public interface IPropertySet
    {
        int Count { get; }
        void SetProperty(string name, object value);
        object GetProperty(string name);
        void GetAllProperties(out object names, out object values);
    }
    public class PropertySetClass : IPropertySet
    {
        private readonly List<KeyValuePair<string, object>> m_items = new List<KeyValuePair<string, object>>();
        private int IndexOf(string name) { return m_items.FindIndex(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)); }
        public int Count { get { return m_items.Count; } }
        public void SetProperty(string name, object value)
        {
            int i = IndexOf(name);
            if (i >= 0) m_items[i] = new KeyValuePair<string, object>(m_items[i].Key, value);
            else m_items.Add(new KeyValuePair<string, object>(name, value));
        }
        public object GetProperty(string name)
        {
            int i = IndexOf(name);
            if (i < 0) throw new COMException("Property not found: " + name, unchecked((int)0x80040206));
            return m_items[i].Value;
        }
        public void GetAllProperties(out object names, out object values)
        {
            names = m_items.ConvertAll(p => (object)p.Key).ToArray();
            values = m_items.ConvertAll(p => p.Value).ToArray();
        }
    }
    public interface IName
    {
        string NameString { get; set; }
        object Open();
    }
    public interface IArray
    {
        int Count { get; }
        object get_Element(int index);
        void Add(object unk);
    }
    public class ArrayClass : IArray
    {
        private readonly List<object> m_items = new List<object>();
        public int Count { get { return m_items.Count; } }
        public object get_Element(int index) { return m_items[index]; }
        public void Add(object unk) { m_items.Add(unk); }
    }
    public interface IClone
    {
        IClone Clone();
    }
    public interface IUID
    {
        object Value { get; set; }
    }
    public interface UID : IUID
    {
    }
    public class UIDClass : UID
    {
        public object Value { get; set; }
    }
    public interface IEnumBSTR
    {
        string Next();
        void Reset();
    }
    internal class EnumBSTRClass : IEnumBSTR
    {
        private readonly IList<string> m_items;
        private int m_pos;
        public EnumBSTRClass(IList<string> items) { m_items = items; }
        public string Next() { return m_pos < m_items.Count ? m_items[m_pos++] : null; }
        public void Reset() { m_pos = 0; }
    }
    public interface IObjectCopy
    {
        object Copy(object pInObject);
    }
    public class ObjectCopyClass : IObjectCopy
    {
        private static readonly MethodInfo s_clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        /// <summary>
        /// ArcObjects' ObjectCopy copies an object by persisting it to a stream and reading it
        /// back. This stub instead returns null, strings and value types as they are, uses Clone
        /// where the object offers it, and otherwise makes a memberwise copy whose arrays, lists
        /// and dictionaries get new containers. Only list items from the Carto or Display
        /// namespaces are copied themselves; other list items and all dictionary values stay shared
        /// with the source.
        /// </summary>
        public object Copy(object pInObject)
        {
            if (pInObject == null || pInObject is string || pInObject.GetType().IsValueType) return pInObject;
            IClone c = pInObject as IClone;
            if (c != null) return c.Clone();
            ICloneable cl = pInObject as ICloneable;
            if (cl != null) return cl.Clone();
            object copy = s_clone.Invoke(pInObject, null);
            for (Type t = copy.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(copy);
                    if (v is Array) f.SetValue(copy, ((Array)v).Clone());
                    else if (v is IList && v.GetType().GetConstructor(Type.EmptyTypes) != null)
                    {
                        IList n = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object o in (IList)v) n.Add(IsMapPart(o) ? Copy(o) : o);
                        f.SetValue(copy, n);
                    }
                    else if (v is IDictionary && v.GetType().GetConstructor(Type.EmptyTypes) != null)
                    {
                        IDictionary n = (IDictionary)Activator.CreateInstance(v.GetType());
                        foreach (DictionaryEntry e in (IDictionary)v) n[e.Key] = e.Value;
                        f.SetValue(copy, n);
                    }
                }
            }
            return copy;
        }
        private static bool IsMapPart(object o)
        {
            string ns = o == null ? null : o.GetType().Namespace;
            return ns != null && (ns.StartsWith("ESRI.ArcGIS.Carto") || ns.StartsWith("ESRI.ArcGIS.Display"));
        }
    }
}
