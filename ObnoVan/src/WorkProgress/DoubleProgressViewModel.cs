/*
 * View model for a dialog with two progress bars, each driven by its own BackgroundWorker. Each
 * worker reports a WorkState in UserState next to a number. On Start the number becomes the bar's
 * maximum, on Normal it becomes the current value clamped to that maximum, and on End the bar is
 * filled. The second bar also shows a percentage text computed from value over maximum. Both
 * workers are set up to report progress and allow cancellation. Either worker may be null, and its
 * bar is then left alone.
 */
using System;
using System.Collections.Generic;
using SoldeTia.WorkProgress;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using ObnoVan.Commands;
using System.Windows.Threading;
using SoldeTia;
using System.ComponentModel;

namespace ObnoVan.WorkProgress
{
    public class DoubleProgressViewModel : ViewModelBase
    {
        private CDoubleProgressModel m_cDoubleProgressModel;

        public CDoubleProgressModel DoubleProgressModel
        {
            get
            {
                return m_cDoubleProgressModel;
            }
            set
            {
                m_cDoubleProgressModel = value;
                OnPropertyChanged("DoubleProgressModel");
            }
        }
        private List<string> m_listTips { get; set; }       //列表显示
        private BackgroundWorker m_bwWorker1;               //进度条1线程
        private BackgroundWorker m_bwWorker2;               //进度条2线程

        public DoubleProgressViewModel(BackgroundWorker bw1, BackgroundWorker bw2, List<string> listTips)
        {
            DoubleProgressModel = new CDoubleProgressModel();
            m_bwWorker1 = bw1;
            if (null != m_bwWorker1)
            {
                m_bwWorker1.WorkerSupportsCancellation = true;
                // Without this flag, calling ReportProgress on the worker throws
                // InvalidOperationException.
                m_bwWorker1.WorkerReportsProgress = true;
                m_bwWorker1.ProgressChanged += new ProgressChangedEventHandler(Worker1_ProgressChanged);
                m_bwWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker1_RunWorkerCompleted);
            }
            m_bwWorker2 = bw2;
            if (null != m_bwWorker2)
            {
                m_bwWorker2.WorkerSupportsCancellation = true;
                m_bwWorker2.WorkerReportsProgress = true;
                m_bwWorker2.ProgressChanged += new ProgressChangedEventHandler(Worker2_ProgressChanged);
                m_bwWorker2.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker2_RunWorkerCompleted);
            }


            // The tips list is stored as passed, without being copied.
            m_listTips = listTips;
        }

        #region 响应函数
        /// <summary>
        /// Runs on the thread that started the worker, so it can update the bound model directly.
        /// </summary>
        private void Worker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // A UserState that is not a WorkState, or is null, throws on the cast and is only
                // logged.
                WorkState workState = (WorkState)e.UserState;
                if (WorkState.Start == workState)
                {
                    DoubleProgressModel.ProgressValue1 = 0;
                    // The Start report carries the total number of steps in ProgressPercentage,
                    // not a percent.
                    DoubleProgressModel.ProgressMax1 = e.ProgressPercentage;

                }
                else if (WorkState.Normal == workState)
                {
                    // Values above the maximum are clamped; with a maximum of 50, a report of 60
                    // shows as 50.
                    DoubleProgressModel.ProgressValue1 = (e.ProgressPercentage > DoubleProgressModel.ProgressMax1) ? DoubleProgressModel.ProgressMax1 : e.ProgressPercentage;
                }
                else if (WorkState.End == workState)
                {
                    DoubleProgressModel.ProgressValue1 = DoubleProgressModel.ProgressMax1;
                }
            }
            catch
            {
                Console.WriteLine("Worker1_ProgressChanged-->Exception!");
            }


        }

        private void Worker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        #region 2线程回调函数
        private void Worker2_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                WorkState workState = (WorkState)e.UserState;
                if (WorkState.Start == workState)
                {
                    DoubleProgressModel.ProgressValue2 = 0;
                    DoubleProgressModel.ProgressPercentage2 = "0.00%";
                    DoubleProgressModel.ProgressMax2 = e.ProgressPercentage;
                }
                else if (WorkState.Normal == workState)
                {
                    DoubleProgressModel.ProgressValue2 = (e.ProgressPercentage > DoubleProgressModel.ProgressMax2) ? DoubleProgressModel.ProgressMax2 : e.ProgressPercentage;
                    // Example: value 25 with maximum 200 gives 0.125.
                    double percent = (double)DoubleProgressModel.ProgressValue2 / (double)DoubleProgressModel.ProgressMax2;
                    // The "p" format multiplies by 100 and uses the current culture, so 0.125
                    // shows as "12.50%" in en-US.
                    DoubleProgressModel.ProgressPercentage2 = string.Format("{0:p}", percent);

                }
                else if (WorkState.End == workState)
                {
                    DoubleProgressModel.ProgressValue2 = DoubleProgressModel.ProgressMax2;
                    // The text is set to 100% directly instead of computed, so it matches the
                    // filled bar.
                    DoubleProgressModel.ProgressPercentage2 = "100.00%";
                }
            }
            catch
            {
                Console.WriteLine("Worker2_ProgressChanged-->Exception!");
            }
        }

        private void Worker2_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }
        #endregion
        #endregion
    }
}
