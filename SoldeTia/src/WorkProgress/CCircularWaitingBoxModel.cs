/*
 * Holds what a circular waiting box shows while work runs: a title, a text prompt, a picture path,
 * an optional time text and a flag for when the work has ended. Each setter stores the value and
 * notifies under its property name on the same line.
 */
namespace SoldeTia.WorkProgress
{
    /// <summary>
    /// 工作等待页面的Model
    /// </summary>
    public class CCircularWaitingBoxModel : ModelBase
    {
        /// <summary>
        /// 显示标题
        /// </summary>
        private string m_strBoxTitile;
        public string BoxTitle
        {
            get { return m_strBoxTitile; }
            set { m_strBoxTitile = value; OnPropertyChanged("BoxTitle"); }
        }

        /// <summary>
        /// 文字提示
        /// </summary>
        private string m_strTextPrompt;
        public string TextPrompt
        {
            get { return m_strTextPrompt; }
            set { m_strTextPrompt = value; OnPropertyChanged("TextPrompt"); }
        }

        /// <summary>
        /// 图案提示:"/Image/fb_b.jpg";
        /// </summary>
        private string m_strPicPrompt;
        public string PicPrompt
        {
            get { return m_strPicPrompt; }
            set { m_strPicPrompt = value; OnPropertyChanged("PicPrompt"); }
        }


        /// <summary>
        /// 显示时间
        /// </summary>
        private bool m_bShowTime;
        /// <summary>
        /// ShowTime and TimeTip are stored separately, and turning ShowTime on does not fill
        /// TimeTip. With no constructor, all strings start null and both flags start false.
        /// </summary>
        public bool ShowTime
        {
            get { return m_bShowTime; }
            set { m_bShowTime = value; OnPropertyChanged("ShowTime"); }
        }
        private string m_strTimeTip;
        public string TimeTip
        {
            get { return m_strTimeTip; }
            set { m_strTimeTip = value; OnPropertyChanged("TimeTip"); }
        }

        /// <summary>
        /// 工作是否完成
        /// </summary>
        private bool m_isWorkEnd;

        /// <summary>
        /// IsWorkEnd starts false and changes only when a caller sets it; nothing here resets it
        /// for a new run.
        /// </summary>
        public bool IsWorkEnd
        {
            get { return m_isWorkEnd; }
            set { 
                m_isWorkEnd = value;
                OnPropertyChanged("IsWorkEnd");
            }
        }
    }
}
