// Stand-in for the host's command base classes (ESRI.ArcGIS.ADF.BaseClasses, ESRI.ArcGIS.SystemUI)
// and the ADF converters (ESRI.ArcGIS.ADF.Converter).
using System;
using System.Drawing;

namespace ESRI.ArcGIS.SystemUI
{
    public interface ICommand
    {
        string Name { get; }
        string Caption { get; }
        string Category { get; }
        string Message { get; }
        string Tooltip { get; }
        bool Enabled { get; }
        bool Checked { get; }
        void OnCreate(object hook);
        void OnClick();
    }
    /// <summary>
    /// The public ITool also declares Cursor (a cursor handle as an int) and the mouse, key,
    /// context-menu and Refresh handlers. This stub keeps only Deactivate, and its BaseTool exposes
    /// a WinForms Cursor instead.
    /// </summary>
    public interface ITool : ICommand
    {
        bool Deactivate();
    }
}

namespace ESRI.ArcGIS.ADF.BaseClasses
{
    public abstract class BaseCommand : ESRI.ArcGIS.SystemUI.ICommand
    {
        protected string m_category;
        protected string m_caption;
        protected string m_message;
        protected string m_toolTip;
        protected string m_name;
        protected Bitmap m_bitmap;
        protected bool m_enabled = true;
        protected bool m_checked;

        public string Category { get { return m_category; } }
        public string Caption { get { return m_caption; } }
        public string Message { get { return m_message; } }
        public string Tooltip { get { return m_toolTip; } }
        public string Name { get { return m_name; } }
        public Bitmap Bitmap { get { return m_bitmap; } }
        public virtual bool Enabled { get { return m_enabled; } }
        public virtual bool Checked { get { return m_checked; } }

        public abstract void OnCreate(object hook);
        public virtual void OnClick() { }
    }

    public abstract class BaseTool : BaseCommand, ESRI.ArcGIS.SystemUI.ITool
    {
        protected System.Windows.Forms.Cursor m_cursor;

        public System.Windows.Forms.Cursor Cursor { get { return m_cursor; } }
        public virtual bool Deactivate() { return true; }
    }
}

namespace ESRI.ArcGIS.ADF
{
    public static class Converter
    {
        public static ESRI.ArcGIS.Display.IRgbColor ToRGBColor(Color color)
        {
            ESRI.ArcGIS.Display.IRgbColor c = new ESRI.ArcGIS.Display.RgbColorClass();
            c.Red = color.R; c.Green = color.G; c.Blue = color.B; c.Transparency = color.A;
            return c;
        }
        public static stdole.IFontDisp ToStdFont(Font font)
        {
            stdole.IFontDisp f = new stdole.StdFontClass();
            f.Name = font.Name; f.Size = (decimal)font.SizeInPoints; f.Bold = font.Bold; f.Italic = font.Italic;
            f.Underline = font.Underline; f.Strikethrough = font.Strikeout; f.Charset = font.GdiCharSet;
            return f;
        }
    }
}
