/*
 * Writes a plain-text log to a Log folder under the application startup path, one file per
 * instance, named from the catalog and the creation time. The constructor opens a StreamWriter and
 * writes a blank line, then a '%%%' catalog line and a '$$$' title line. AddItem appends '>>>'
 * lines while the file is open, and Close writes a '^^^' end marker. The byte offsets taken after
 * the blank line and at Close let GetAllItem, which is allowed only after Close, read back exactly
 * this session's section. Delete closes the file if needed and removes it, and ShowContent opens
 * it in an external program.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

namespace MelreRia.CommModule
{
    /// <summary>
    /// 日志记录文件的操作类
    /// </summary>
    public class LogFile
    {
        private string m_sPathFile;
        private StreamWriter m_sw;
        /// <summary>
        /// This counts AddItem calls only; the header and end-marker lines are not included.
        /// </summary>
        private UInt32 m_iItemCount;
        /// <summary>
        /// m_lBegin is the offset just after the separating blank line. m_lEnd stays -1 until Close
        /// sets it.
        /// </summary>
        private Int64 m_lBegin;
        private Int64 m_lEnd;

        public LogFile()
            : this(string.Empty, null, false)
        {
        }

        public LogFile(string sCatalog)
            : this(sCatalog, null, false)
        {
        }

        public LogFile(string sCatalog, string sTitle)
            : this(sCatalog, sTitle, false)
        {
        }
        /// <summary>
        /// 创建一个日志记录文件
        /// </summary>
        /// <param name="sCatalog">记录文件的目录名，为null时表示为空字符串</param>
        /// <param name="sTitle">记录文件的标题，为null时表示为带当前时间的标题</param>
        /// <param name="bAppend">是否允许将内容追加到已存在的文件，true表示追加</param>
        public LogFile(string sCatalog, string sTitle, bool bAppend)
        {
            if (sCatalog == null)
                sCatalog = string.Empty;
            if (sTitle == null)
                sTitle = "开始记录时间：" + System.DateTime.Now.ToString();
            // The name has one-second resolution. Two instances with the same catalog created in
            // the same second share one file, and bAppend then decides whether it is extended or
            // overwritten.
            string sFile = sCatalog + "_" + System.DateTime.Now.ToString("yyMMddTHHmmss") + ".log";

            //创建目录，如果不存在的话
            string sDir = Path.Combine(Application.StartupPath, "Log");
            if (!Directory.Exists(sDir))
            {
                Directory.CreateDirectory(sDir);
            }

            //打开写文件流，依据是否可以追加来确定
            m_sPathFile = Path.Combine(sDir, sFile);
            // With bAppend true, earlier content stays in the file and m_lBegin points past it.
            m_sw = new StreamWriter(m_sPathFile, bAppend);
            m_sw.WriteLine();       //为了区分，加一个空行
            // Flush pushes buffered text into the stream, so BaseStream.Position counts the blank
            // line when it is read next.
            m_sw.Flush();

            m_lBegin = m_sw.BaseStream.Position;      //记录当前的开始位置
            m_lEnd = -1;
            m_sw.WriteLine("%%%" + sCatalog);
            m_sw.WriteLine("$$$" + sTitle);
            m_iItemCount = 0;
        }

        /// <summary>
        /// 关闭文件，不能再进行写入数据
        /// </summary>
        public void Close()
        {
            if (m_sw == null)
                return;

            // The end marker is flushed before Position is read, so m_lEnd lies after the marker
            // and GetAllItem includes it.
            m_sw.WriteLine("^^^");
            m_sw.Flush();
            m_lEnd = m_sw.BaseStream.Position;       //记录当前的结束位置
            m_sw.Close();
            // A null writer is the closed state that AddItem, GetAllItem, Delete and ShowContent
            // check.
            m_sw = null;
        }

        /// <summary>
        /// Log文件未关闭时，可以写入当前日志项
        /// </summary>
        /// <param name="sText">写入的日志信息</param>
        /// <param name="bDate">是否在前面加上时间戳</param>
        /// <param name="level">错误等级</param>
        public void AddItem(string sText, bool bDate, ItemLevel level)
        {
            if (m_sw == null)
                throw new Exception("记录文件已关闭，无法写入信息");

            string sPrefix;
            // Info and any level not listed share the info prefix.
            switch (level)
            {
                case ItemLevel.Warning:
                    sPrefix = ">>>(警告)";
                    break;
                case ItemLevel.Error:
                    sPrefix = ">>>(错误)";
                    break;
                case ItemLevel.Info:
                default:
                    sPrefix = ">>>(提示)";
                    break;
            }

            if (bDate)      //增加日期识别串
                sPrefix += System.DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]");

            // Nothing is flushed here, so lines reach the file when the buffer fills, on Close, or
            // on ShowContent.
            m_sw.WriteLine(sPrefix + sText);
            ++m_iItemCount;
        }

        /// <summary>
        /// 文件关闭（调用Close），读取并返回当前的全部日志项目
        /// </summary>
        /// <returns></returns>
        public string GetAllItem()
        {
            // 如果没有关闭，不能进行读取
            if (m_sw != null)
                throw new Exception("记录文件还未关闭，无法读取内容");

            string sContent = string.Empty;
            StreamReader pReader = null;

            if (m_lEnd >= 0 && m_lEnd > m_lBegin)
            {
                pReader = new StreamReader(m_sPathFile);
                if (pReader.BaseStream.Length > m_lBegin)
                {
                    pReader.BaseStream.Seek(m_lBegin, SeekOrigin.Begin);

                    long lLength;
                    // If the file is now shorter than m_lEnd, the read is clamped to the bytes
                    // that remain after m_lBegin.
                    if (pReader.BaseStream.Length < m_lEnd)
                        lLength = pReader.BaseStream.Length - m_lBegin;
                    else
                        lLength = m_lEnd - m_lBegin;

                    byte[] bytes = new byte[lLength];
                    pReader.BaseStream.Read(bytes, 0, bytes.Length);
                    // The bytes are decoded with the reader's current encoding, which it holds
                    // without having read any text.
                    sContent = pReader.CurrentEncoding.GetString(bytes);
                }
            }

            if (pReader != null)
                pReader.Close();

            return sContent;
        }

        /// <summary>
        /// 获取当前已记录的日志项个数
        /// </summary>
        public UInt32 ItemCount
        {
            get { return m_iItemCount; }
        }

        public void Delete()
        {
            // 如果没有关闭，先关闭
            if (m_sw != null)
                Close();

            // This checks the stored path, so calling Delete a second time finds no file and does
            // nothing more.
            if (File.Exists(m_sPathFile))
                File.Delete(m_sPathFile);
        }

        public void ShowContent()
        {
            if (m_sw != null)
                m_sw.Flush();
            try
            {
                // Starting a file path opens it with its associated program. If that throws, the
                // file opens in notepad.exe from the system directory instead.
                Process.Start(m_sPathFile);
            }
            catch
            {
                Process.Start(Path.Combine(Environment.SystemDirectory, "notepad.exe"), m_sPathFile);
            }
        }
    }
}
