/*
 * Runs an automatic colour sweep on the wrapped IGray display. A CEngine timer raises Action, and
 * each tick sends one SGray level. The sweep steps through red, then green, then blue, each from
 * low to high. AutoTest resets the counters and restarts the engine, and Stop halts it. SetGray
 * bypasses the sweep: it stores the value in Data and forwards it straight to the display.
 */
using System;

namespace BelreDor.BLL.Test
{
    internal class CGrayTest : IGrayTest, IGray
    {

        /// <summary>
        /// Display that receives every level, whether it comes from the sweep or from SetGray.
        /// </summary>
        private IGray _iGray;
        private CEngine _cEngine;

        /// <summary>
        /// _type selects the channel (0 red, 1 green, 2 blue) and _count is the level sent on the
        /// next tick; the sweep never writes _data.
        /// </summary>
        private int _type;
        private int _count;
        private SGray _data;


        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="iGray"></param>
        public CGrayTest(IGray iGray)
        {
            _iGray = iGray;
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
            SGray sGray = new SGray();

            switch (_type)
            {
                case 0:
                    sGray.Color = EColor.Red;
                    break;
                case 1:
                    sGray.Color = EColor.Green;
                    break;
                case 2:
                    sGray.Color = EColor.Blue;
                    break;
            }

            sGray.Value = _count;
            _iGray.SetGray(sGray);

            // The wrap and the advance run after the send, so the level just shown is kept; once a
            // channel sends 255, the next tick starts the next channel.
            if (_type > 2)
            {
                _type = 0;
            }

            if (_count >= 255)
            {
                _count = -1;
                _type++;
            }

            _count++;
        }


        #region IGrayTest 成员

        /// <summary>
        /// 自动测试画面
        /// </summary>
        public void AutoTest()
        {
            _type = 0;
            _count = 0;

            // The counters are reset above, so calling this while a sweep is running restarts it
            // from red level 0.
            _cEngine.Stop();
            _cEngine.SetScaleTime(160);
            _cEngine.Start();
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            _cEngine.Stop();
        }

        /// <summary>
        /// 数据
        /// </summary>
        public SGray Data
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

        #endregion

        #region IGray 成员

        public void SetGray(SGray data)
        {
            _data = data;
            _iGray.SetGray(data);
        }

        #endregion
    }
}
