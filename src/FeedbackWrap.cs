/*
 * Tracks one ArcGIS display feedback together with a started flag and a start point, so that a map
 * tool can begin, redraw and end an interactive sketch. Start and Stop cast the feedback to the
 * caller's FeedType and then call that object's own Start or Stop method by reflection. Refresh
 * forwards only while the sketch is started, and KeyDown ends the sketch when Escape is pressed.
 * This is a struct, so each change affects only the copy it is called on, and callers must keep
 * and reuse one stored instance.
 */
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;

namespace MelreRia.CommModule
{
    public struct FeedbackWrap
    {
        #region 数据成员定义
        
        private IDisplayFeedback m_pFeed;
        /// <summary>
        /// Start sets this to true even when no Start method is found, and every Stop call clears
        /// it. While it is true, further Start calls do nothing.
        /// </summary>
        private bool m_bStart;
        private IPoint m_ptStart;

        #endregion ///<

        #region 属性接口

        public IDisplayFeedback Feedback
        {
            get { return m_pFeed; }
        }

        public bool IsStart
        {
            get { return m_bStart; }
        }

        public IPoint StartPoint
        {
            get { return m_ptStart; }
            set { m_ptStart = value; }
        }

        #endregion //<

        #region 构造函数

        public FeedbackWrap(IDisplayFeedback feedback) : this(feedback, false, null)
        {
        }

        public FeedbackWrap(IDisplayFeedback feedback, bool bStart, IPoint ptStart)
        {
            m_pFeed = feedback;
            m_bStart = bStart;
            m_ptStart = ptStart;
        }

        #endregion //<

        #region 方法

        public void SetFeedback(IDisplayFeedback feedback, bool bStart, IPoint ptStart)
        {
            m_pFeed = feedback;
            m_bStart = bStart;
            m_ptStart = ptStart;           
        }
        
        public void Start<FeedType>(IPoint ptStart, object[] oParams)
        {
            if (m_pFeed == null || m_bStart) return;
          
            m_ptStart = ptStart;
            Start<FeedType>(oParams);
        }

        public void Start<FeedType>(object[] oParams)
        {
            if (m_pFeed == null || m_bStart) return;
          
            // The cast throws InvalidCastException if the feedback is not a FeedType. The method
            // is looked up on the runtime type, and oParams must match its parameter list.
            System.Reflection.MethodInfo mFeedStart = ((FeedType)m_pFeed).GetType().GetMethod("Start");
            if (mFeedStart != null) mFeedStart.Invoke(m_pFeed, oParams);
            m_bStart = true;           
        }

        public void Refresh(int hDC)
        {
            if (m_pFeed == null || !m_bStart) return;
           
            m_pFeed.Refresh(hDC);
        }

        public IGeometry Stop<FeedType>()
        {
            IGeometry pGeo = null;
            if (m_pFeed != null && m_bStart)
            {
                System.Reflection.MethodInfo mFeedStop = ((FeedType)m_pFeed).GetType().GetMethod("Stop");
                if (mFeedStop != null)
                {
                    // The result of Stop is kept only if it is an IGeometry; any other result
                    // gives null.
                    pGeo = mFeedStop.Invoke(m_pFeed, null) as IGeometry;
                }
                else
                {
                    // Without a Stop method there is no geometry to return, so the feedback is
                    // only refreshed with a zero device handle and null is returned.
                    m_pFeed.Refresh(0);
                }
            }
            m_bStart = false;
            return pGeo;
        }

        public bool KeyDown<FeedType>(int keyCode, int Shift)
        {
            if (keyCode == (int)System.Windows.Forms.Keys.Escape)
            {
                // The geometry returned by Stop is discarded here, and true tells the caller that
                // the key was handled.
                Stop<FeedType>();
                return true;
            }

            return false;
        }

        #endregion //<
    }
}
