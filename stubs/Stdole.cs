// Stand-in for OLE Automation's stdole (IFontDisp, StdFontClass): holds the font properties.
using System;

namespace stdole
{
    public interface IFontDisp
    {
        string Name { get; set; }
        decimal Size { get; set; }
        bool Bold { get; set; }
        bool Italic { get; set; }
        bool Underline { get; set; }
        bool Strikethrough { get; set; }
        short Weight { get; set; }
        short Charset { get; set; }
    }

    public class StdFontClass : IFontDisp
    {
        private short m_weight = 400;
        public string Name { get; set; } = "Arial";
        public decimal Size { get; set; } = 8;
        public bool Bold { get { return m_weight >= 700; } set { m_weight = (short)(value ? 700 : 400); } }
        public bool Italic { get; set; }
        public bool Underline { get; set; }
        public bool Strikethrough { get; set; }
        public short Weight { get { return m_weight; } set { m_weight = value; } }
        public short Charset { get; set; } = 1;
        public StdFontClass Copy() { return (StdFontClass)MemberwiseClone(); }
    }
}
