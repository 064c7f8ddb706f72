/*
 * Scrolls a grid pattern on the wrapped IGrid. SetGrid stores the SGrid, draws it once and sets
 * the CEngine interval from Speed. Start runs the engine, and each tick redraws the stored grid
 * and moves its Offset one step along. Setting Data alone changes neither the drawing nor the
 * speed.
 */
using System;

namespace BelreDor.BLL.Test
{
    internal class CGridTest : IGridTest, IGrid
    {
        private IGrid _iGrid;
        private CEngine _cEngine;

        private SGrid _data;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="iGrid"></param>
        public CGridTest(IGrid iGrid)
        {
            _iGrid = iGrid;
            _cEngine = new CEngine();
            _cEngine.Action += new EventHandler(Engine_Action);
        }

        /// <summary>
        /// 引擎
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Engine_Action(object sender, EventArgs e)
        {
            _iGrid.SetGrid(_data);

            // Offset wraps at ScaleWidth back to 1. With ScaleWidth 20 the ticks draw offsets …,
            // 19, 20, 1, 2, so the pattern repeats every ScaleWidth ticks.
            if (_data.Offset >= _data.ScaleWidth)
            {
                _data.Offset = 0;
            }

            _data.Offset = _data.Offset + 1;
        }

        #region IGridTest 成员

        /// <summary>
        /// 数据
        /// </summary>
        public SGrid Data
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
            _cEngine.Stop();
            _cEngine.Start();
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            _cEngine.Stop();
        }
        #endregion

        #region IGrid 成员

        public void SetGrid(SGrid data)
        {
            _data = data;
            _iGrid.SetGrid(data);
            _cEngine.SetScaleTime(data.Speed);
        }

        #endregion
    }
}
