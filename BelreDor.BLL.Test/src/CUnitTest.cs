/*
 * Wraps an IUnit display for the cell-block test and uses no timer. SetDraw stores the SUnit and
 * draws it at once, Start redraws whatever Data holds, and Stop has nothing to halt.
 */
namespace BelreDor.BLL.Test
{
    internal class CUnitTest : IUnitTest, IUnit
    {
        private IUnit _iUnit;
        private SUnit _data;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="iUnit"></param>
        public CUnitTest(IUnit iUnit)
        {
            _iUnit = iUnit;
        }

        #region IUnitTest 成员

        /// <summary>
        /// 数据
        /// </summary>
        public SUnit Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
            }
        }

        /// <summary>
        /// 开始
        /// </summary>
        public void Start()
        {
            // Draws the stored data even if it was only assigned through Data and never drawn.
            _iUnit.SetDraw(_data);
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
        }

        #endregion

        #region IUnit 成员

        public void SetDraw(SUnit data)
        {
            _data = data;
            _iUnit.SetDraw(data);
        }

        #endregion
    }
}
