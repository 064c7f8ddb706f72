/*
 * View model for a waiting dialog that runs alongside a BackgroundWorker. It counts elapsed
 * seconds while the worker runs, then shows a success or failure prompt. The tips list is indexed
 * by position: 0 is the prompt shown while waiting, 1 is the success prompt and 2 is the failure
 * prompt. The view's Loaded command starts the timer. Completion stops it and sends the result
 * under the "WorkerResult" token. Closing the dialog asks the worker to cancel.
 */
using SoldeTia.WorkProgress;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using ObnoVan.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Threading;

namespace ObnoVan.WorkProgress
{
    public class CircularWaitingBoxViewModel : ViewModelBase
    {
        private CCircularWaitingBoxModel m_cCircularWaitingBoxModel;

        public CCircularWaitingBoxModel CircularWaitingBoxModel
        {
            get
            {
                return m_cCircularWaitingBoxModel;
            }
            set
            {
                m_cCircularWaitingBoxModel = value;
                OnPropertyChanged("CircularWaitingBoxModel");
            }
        }
        private List<string> m_listTips { get; set; }       //列表显示
        private int m_nTimeCount;                           //timer计数
        /// <summary>
        /// May be null; in that case no completion handler is attached and the dialog never reaches
        /// its end state.
        /// </summary>
        private BackgroundWorker m_bwWorker;                //需要显示前台计时器的后台线程
        DispatcherTimer m_tmCount;
        /// <summary>
        /// Defaults to false and is set to true only on a successful result.
        /// </summary>
        private bool m_bWorkResult;                         //后台线程结果
        /// <summary>
        /// listTips must have at least one entry for this constructor, and three for the completion
        /// handler.
        /// </summary>
        public CircularWaitingBoxViewModel(BackgroundWorker bw, List<string> listTips, bool bShowTime)
        {
            CircularWaitingBoxModel = new CCircularWaitingBoxModel();

            //后台线程执行代码
            m_bwWorker = bw;
            if (null != m_bwWorker)
            {
                // Set here so that CancelAsync from ClosingCmd does not throw.
                m_bwWorker.WorkerSupportsCancellation = true;
                m_bwWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);
            }
            CircularWaitingBoxModel.ShowTime = bShowTime;//设置界面显示计时器

            //timer设置定时器，1秒触发一次
            m_nTimeCount = 0;
            m_tmCount = new DispatcherTimer();
            m_tmCount.Interval = new TimeSpan(0, 0, 0, 1);
            m_tmCount.Tick += timeCycle;

            //界面显示
            m_listTips = listTips;
            CircularWaitingBoxModel.TextPrompt = m_listTips[0];
        }

        #region Command

        /// <summary>
        /// Each property read builds a new command. The elapsed count resets to zero when the view
        /// loads, not when the view model is built.
        /// </summary>
        public ICommand LoadedCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    m_nTimeCount = 0;
                    m_tmCount.Start();
                });
            }
        }

        //OK
        public ICommand OKCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    // Sends true under the "BoxOK" token to whichever listener has registered for
                    // it.
                    Messenger.Default.Send<object>(true, "BoxOK");
                });
            }
        }

        //Close
        public ICommand ClosingCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    try
                    {
                        // Only a running worker is cancelled; any exception is logged and ignored.
                        if (m_bwWorker.IsBusy)
                        {
                            m_bwWorker.CancelAsync();
                        }
                    }
                    catch
                    {
                        System.Console.WriteLine("ClosingCmd-->Exception!");
                    }
                });
            }
        }
        #endregion

        #region 响应函数
        //后台线程执行代码
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            try
            {
                CircularWaitingBoxModel.IsWorkEnd = true;
                // Reading Result throws when the worker failed or was cancelled, and the cast
                // throws when Result is not a bool; both cases go to the catch.
                if ((bool)e.Result)
                {
                    CircularWaitingBoxModel.TextPrompt = m_listTips[1];
                    CircularWaitingBoxModel.PicPrompt = "\ue659";
                    m_bWorkResult = true;
                }
                else
                {
                    CircularWaitingBoxModel.TextPrompt = m_listTips[2];
                    CircularWaitingBoxModel.PicPrompt = "\ue644";
                }
            }
            catch
            {
                // After a failure or cancellation the failure tip is shown; otherwise Result is
                // shown as the message text.
                CircularWaitingBoxModel.TextPrompt = (e.Cancelled || null != e.Error) ? m_listTips[2] : (string)e.Result;
                CircularWaitingBoxModel.PicPrompt = "\ue644";
                m_bWorkResult = false;
            }

            Messenger.Default.Send<object>(m_bWorkResult, "WorkerResult");
            m_tmCount.Stop();
        }



        //定时器
        public void timeCycle(object sender, EventArgs e)
        {
            m_nTimeCount++;
            // No zero-padding is applied; 65 seconds shows as "time:1:5" and 125 shows as
            // "time:2:5".
            CircularWaitingBoxModel.TimeTip = "time:" + (int)(m_nTimeCount / 60) + ":" + (int)m_nTimeCount % 60;
        }
        #endregion
    }
}
