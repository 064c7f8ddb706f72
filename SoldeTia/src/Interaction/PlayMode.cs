/*
 * Plain code-and-title pair with ordinary properties; it does not derive from ModelBase and raises
 * no change notifications.
 */
namespace SoldeTia.Interaction
{
    public class PlayMode
    {
        /// <summary>
        /// 编号
        /// </summary>
        private int code;
        /// <summary>
        /// 标题
        /// </summary>
        private string title;

        public int Code
        {
            get { return code; }
            set { code = value; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }
    }
}
