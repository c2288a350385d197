/*
 * A list item for list controls that pairs display text with an optional tag object; the text is
 * never null, and a string tag doubles as the item's value.
 */
using ESRI.ArcGIS.Geodatabase;

namespace MelreRia.CommModule
{
    /// <summary>
    /// 用于列表控件的自定义列表项类
    /// </summary>
    public class LCBoxItem
    {
        private string i_sText;
        private object i_oTag;

        /// <summary>
        /// 默认构造器
        /// </summary>
        public LCBoxItem()
            : this(string.Empty, null)
        {
        }
        /// <summary>
        /// 用指定的文本构造列表项
        /// </summary>
        /// <param name="sText">显示文本</param>
        public LCBoxItem(string sText)
            : this(sText, null)
        {
        }
        /// <summary>
        /// 用指定的文本及附加的Tag构造列表项
        /// </summary>
        /// <param name="sText">显示文本</param>
        /// <param name="oTag">附加的Tag</param>
        public LCBoxItem(string sText, object oTag)
        {
            // Null text is stored as an empty string, so Text, ToString and GetHashCode never meet
            // null.
            if (string.IsNullOrEmpty(sText))
                this.i_sText = string.Empty;
            else
                this.i_sText = sText;
            this.i_oTag = oTag;
        }

        /// <summary>
        /// 获取或设置列表项的附加Tag信息
        /// </summary>
        public object Tag
        {
            get
            {
                return this.i_oTag;
            }
            set
            {
                this.i_oTag = value;
            }
        }
        /// <summary>
        /// 获取列表项的选项值
        /// </summary>
        public string Value
        {
            get
            {
                // Only a string tag serves as the value; a null or non-string tag makes Value fall
                // back to the display text.
                if (this.i_oTag == null || !(this.i_oTag is string))
                    return this.i_sText;
                else
                    return this.i_oTag.ToString();
            }
        }
        /// <summary>
        /// 获取或设置列表项的显示文本
        /// </summary>
        public string Text
        {
            get
            {
                return this.i_sText;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                    this.i_sText = string.Empty;
                else
                    this.i_sText = value;
            }
        }
        /// <summary>
        /// 返回列表项的显示文本
        /// </summary>
        /// <returns>列表项的显示文本</returns>
        public override string ToString()
        {
            return this.i_sText;
        }
        /// <summary>
        /// 返回列表项的Hash值
        /// </summary>
        /// <returns>int</returns>
        public override int GetHashCode()
        {
            // Hashes only the text, matching the item-to-item branch of Equals, which compares
            // text alone.
            return this.i_sText.GetHashCode();
        }
        /// <summary>
        /// 确定当前列表项是否与指定的列表项或选项相等
        /// </summary>
        /// <param name="obj">对比对象</param>
        /// <returns>bool</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            LCBoxItem cur_item = obj as LCBoxItem;
            if (cur_item != null)
            {
                if (object.ReferenceEquals(cur_item, this))
                    return true;
                // Two items compare by text only, using a culture-sensitive, case-sensitive
                // string.Compare; their tags are ignored.
                return string.Compare(cur_item.Text, this.Text) == 0;
            }
            else
            {
                // Any other object is compared through its ToString against both Text and Value.
                // An item with text Alpha and tag A1 equals both "Alpha" and "A1", though an equal
                // string need not share its hash code.
                string strObj = obj.ToString();
                return string.Compare(strObj, this.Text) == 0 || string.Compare(strObj, this.Value) == 0;
            }
        }
    }
}
