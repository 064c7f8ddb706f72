/*
 * Edits a gamma table and sends it to connected scan devices over serial ports, talking to the
 * view only through MvvmLight Messenger tokens. The OK command copies the table's RED values and
 * gamma parameters into the shared CMicroAdvancedData and sends "On_OK". The send command raises a
 * "SelectMicro" dialog, then starts a BackgroundWorker that opens each matching port, sends the
 * packed gamma bytes and closes the port. A "SendProgress" waiting box is given that same worker
 * to follow its progress.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;

using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Input;

using SoldeTia.MicroAdvanced;
using ObnoVan.Commands;
using ObnoVan.MicroAdvanced.Table;
using ObnoVan.Utilities;
using ObnoVan.WorkProgress;

namespace ObnoVan.MicroAdvanced
{
	/// <summary>
	/// GAMMA 表格相关信息
	/// </summary>
	public  class MicroGammaViewModel : ViewModelBase
	{
		//GAMMA表格参数
		private GammaTableViewModel m_vmGammaTable = null;

		//主界面
		private MainViewModel m_vmMain;

		//微扫高级数据
		private CMicroAdvancedData m_cMicroAdvancedData;

		//选择微扫
		private SelectMicroViewModel m_vmSelectMicro;

		//发送数据工作进度
		private BackgroundWorker bwSendData;

        /// <summary>
        /// GAMMA Table数据
        /// </summary>
		public GammaTableViewModel GammaTableViewModel
		{
			set
			{
				m_vmGammaTable = value;
				OnPropertyChanged("GammaTableViewModel");
			}

			get 
			{
				return m_vmGammaTable;
			}
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		public MicroGammaViewModel(MainViewModel main, CMicroAdvancedData data)
		{
			m_vmMain = main;
			m_cMicroAdvancedData = data;
			// Assigning through the property rather than the field raises change notification, so
			// a view already bound sees the new table.
			GammaTableViewModel = new GammaTableViewModel(m_cMicroAdvancedData);

			//初始化工作进度
			bwSendData = new BackgroundWorker();
			// The waiting box receives this worker, so allowing cancellation lets it request a
			// stop.
			bwSendData.WorkerSupportsCancellation = true;
			bwSendData.DoWork += new DoWorkEventHandler(bwSendData_DoWork);
			bwSendData.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwSendData_RunWorkerCompleted);
		}

		#region 命令
		/// <summary>
		/// OK命令
		/// </summary>
		public ICommand OKCmd
		{
			get
			{
				// A fresh command object is built on every get.
				return new DelegateCommand<object>((param) =>
				{
					RegDataOK();
				});
			}
		}

		/// <summary>
		/// 发送Gamma数据指定屏卡
		/// </summary>
		public ICommand SendToCardCmd
		{
			get
			{
				return new DelegateCommand<object>((param) =>
				{
					// The parameter is turned into text and parsed, so it must read "True" or
					// "False" (any case); true means the device stores the data.
					SendGammaToCard(Convert.ToBoolean(param.ToString()));
				});
			}
		}
		#endregion

		#region 私有功能函数

		/// <summary>
		/// 从界面获取Gamma数据发送指定的屏卡（1：存储；0：不存储）
		/// </summary>
		private void SendGammaToCard(bool isSave)
		{
			// The target list is built only on the first send and reused afterwards. Each
			// connected serial device adds four entries, e.g. device 3 gives "3A", "3B", "3C" and
			// "3D".
			if (m_vmSelectMicro == null)
			{
				List<string> strSelectMicros = new List<string>();

				for (int nMainIdx = 0; nMainIdx < m_vmMain.ListMainInfo.Count; nMainIdx++)
				{
					if (m_vmMain.ListMainInfo[nMainIdx].SerialPortName.StringIsSerialName()
						&& m_vmMain.ListMainInfo[nMainIdx].ConnectedNormal)
					{
						strSelectMicros.Add(m_vmMain.ListMainInfo[nMainIdx].DeviceIndex.ToString() + "A");
						strSelectMicros.Add(m_vmMain.ListMainInfo[nMainIdx].DeviceIndex.ToString() + "B");
						strSelectMicros.Add(m_vmMain.ListMainInfo[nMainIdx].DeviceIndex.ToString() + "C");
						strSelectMicros.Add(m_vmMain.ListMainInfo[nMainIdx].DeviceIndex.ToString() + "D");
					}
				}

				m_vmSelectMicro = new SelectMicroViewModel(false, strSelectMicros);
			}

			// Cleared before the message so that closing the dialog without confirming leaves it
			// false. It is read right after Send, so the dialog must set it before Send returns.
			m_vmSelectMicro.SelectOK = false;
			Messenger.Default.Send<object>(m_vmSelectMicro, "SelectMicro");
			// Calling RunWorkerAsync while the worker is busy throws InvalidOperationException, so
			// a second send is ignored instead.
			if (!m_vmSelectMicro.SelectOK || bwSendData.IsBusy)
			{
				return;
			}

			bwSendData.RunWorkerAsync(isSave);

			// The three texts are ordered in-progress, success, failure, matching the save or
			// plain-send choice.
			List<string> lisMess = new List<string>();
			if (isSave)
			{
				lisMess.Add(MainViewModel.GetTextValue("SavingData"));
				lisMess.Add(MainViewModel.GetTextValue("SaveSuccess"));
				lisMess.Add(MainViewModel.GetTextValue("SaveFail"));
			}
			else
			{
				lisMess.Add(MainViewModel.GetTextValue("SendingData"));
				lisMess.Add(MainViewModel.GetTextValue("SendSuccess"));
				lisMess.Add(MainViewModel.GetTextValue("SendFail"));
			}

			//显示进度条
			CircularWaitingBoxViewModel vmCircularWaitingBox = new CircularWaitingBoxViewModel(bwSendData, lisMess, false);
			Messenger.Default.Send<object>(vmCircularWaitingBox, "SendProgress");
		}

		/// <summary>
		/// 将GAMMA表格数据发送到所有已连接的屏卡并保存
		/// </summary>
		private void SaveGammaToCard()
		{
			try
			{
				//将传入图象Gamma值数据（16-12bit）重新组合为16bit数据
				byte[] byGammaData = new byte[512];
				for (int i = 0; i < GammaTableViewModel.GammaTableModel.ListGammaData.Count; i++)
				{
					byte[] byGamma = BitConverter.GetBytes(GammaTableViewModel.GammaTableModel.ListGammaData[i].RED);
					byGammaData[i * 2] = byGamma[0];
					byGammaData[i * 2 + 1] = byGamma[1];
				}

                if(m_vmMain.ListMainInfo.Count == 0)
                {
                    Messenger.Default.Send<object>(false, "SendResult");
                }

				bool bSendResult = true;
				for (int i = 0; i < m_vmMain.ListMainInfo.Count; i++)
				{
					if (!m_vmMain.ListMainInfo[i].SerialPortName.StringIsSerialName()
						|| !m_vmMain.ListMainInfo[i].ConnectedNormal)
					{
						return;
					}

					CMethodMicroAdvanced method = new CMethodMicroAdvanced();
					CGaldefenSystem cCGaldefenSystem = new CGaldefenSystem();
					if (!cCGaldefenSystem.OpenSerial(m_vmMain.ListMainInfo[i].SerialPortName, m_vmMain.ListMainInfo[i].MainType))
					{
						//此串口已经被打开
						return;
					}

                    //发送Gamma数据并保存
					try
					{
						// The last argument asks the device to store the data. A failed send marks
						// the overall result false, but the loop carries on to the next device.
						bool bRes = method.SendDebugGamma(cCGaldefenSystem, m_vmMain.ListMainInfo[i].DistributorType, m_cMicroAdvancedData, byGammaData, true);
						if(!bRes)
						{
							bSendResult = false;
						}
					}
					finally
					{
						// The port is closed even when the send throws, so the next open of it is
						// not blocked.
						cCGaldefenSystem.CloseSerial();
					}
				}

                Messenger.Default.Send<object>(bSendResult, "SendResult");
			}
			catch
			{
				// Any exception, including one from packing, is reported as a failed send.
				Messenger.Default.Send<object>(false, "SendResult");
			}
		}

		/// <summary>
		/// 将GAMMA表格传回到数据结构中并关闭界面
		/// </summary>
		private void RegDataOK()
		{
            //获取界面数据
            GetNewGammaValue();

            Messenger.Default.Send<object>(true, "On_OK");
        }

		/// <summary>
		/// 获取界面Gamma数据
		/// </summary>
		private void GetNewGammaValue()
		{
			//复制界面数据
			for (int i = 0; i < GammaTableViewModel.GammaTableModel.ListGammaData.Count; i++)
			{
				byte[] byGamma = BitConverter.GetBytes(GammaTableViewModel.GammaTableModel.ListGammaData[i].RED);
				// The same two-bytes-per-entry packing as the send path, written straight into the
				// shared data's table.
				m_cMicroAdvancedData.m_byGamaTable[i * 2] = byGamma[0];
				m_cMicroAdvancedData.m_byGamaTable[i * 2 + 1] = byGamma[1];
			}

			//Gamma参数
			m_cMicroAdvancedData.m_nGrayLevel = Convert.ToInt32(Math.Pow(2, GammaTableViewModel.GammaTableModel.GrayLevel));
			m_cMicroAdvancedData.m_nGammaValue = GammaTableViewModel.GammaTableModel.GammaValue;
			m_cMicroAdvancedData.m_nGammaLevel = GammaTableViewModel.GammaTableModel.GammaLevel;
			m_cMicroAdvancedData.m_nGammaStart = GammaTableViewModel.GammaTableModel.StartValue;
			m_cMicroAdvancedData.m_nGammaEnd = GammaTableViewModel.GammaTableModel.EndValue;
			if (GammaTableViewModel.GammaTableModel.IsLine)
			{
				// The linear flag is stored as an integer, 1 for linear and 0 otherwise.
				m_cMicroAdvancedData.m_nGammaLiner = 1;
			}
			else
			{
				m_cMicroAdvancedData.m_nGammaLiner = 0;
			}
		}

		private void bwSendData_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				// This is the isSave value passed to RunWorkerAsync.
				bool isSave = (bool)e.Argument;
				//将传入图象Gamma值数据（16-12bit）重新组合为16bit数据
				byte[] byGammaData = new byte[512];
				for (int i = 0; i < GammaTableViewModel.GammaTableModel.ListGammaData.Count; i++)
				{
					byte[] byGamma = BitConverter.GetBytes(GammaTableViewModel.GammaTableModel.ListGammaData[i].RED);
					byGammaData[i * 2] = byGamma[0];
					byGammaData[i * 2 + 1] = byGamma[1];
				}
				
				CMethodMicroAdvanced method = new CMethodMicroAdvanced();
				// The dialog's choice selects between sending to every connected device and
				// sending to one device index.
				if (m_vmSelectMicro.SelectMicroData.m_isAllMicro)
				{
					//给所有微扫发
					for (int i = 0; i < m_vmMain.ListMainInfo.Count; i++)
					{
						if (m_vmMain.ListMainInfo[i].SerialPortName.StringIsSerialName()
							&& m_vmMain.ListMainInfo[i].ConnectedNormal)
						{
							CGaldefenSystem cCGaldefenSystem = new CGaldefenSystem();
							if (cCGaldefenSystem.OpenSerial(m_vmMain.ListMainInfo[i].SerialPortName, m_vmMain.ListMainInfo[i].MainType))
							{
								try
								{
									if (method.SendGammaToScan(cCGaldefenSystem, m_vmMain.ListMainInfo[i].DistributorType, m_cMicroAdvancedData, byGammaData, 
										m_vmSelectMicro.SelectMicroData, isSave))
									{
										// e.Result starts as null. A success keeps any earlier
										// value, and a failure forces false. For example, true,
										// false, true ends false, so one failure anywhere shows as
										// failure.
										e.Result = e.Result == null || (bool)e.Result;
									}
									else
									{
										e.Result = false;
									}
								}
								finally
								{
									cCGaldefenSystem.CloseSerial();
								}
							}
						}
					}
				}
				else
				{
					//给单个微扫发
					for (int i = 0; i < m_vmMain.ListMainInfo.Count; i++)
					{
						// Only entries whose DeviceIndex equals the chosen index are sent to.
						if (m_vmMain.ListMainInfo[i].SerialPortName.StringIsSerialName()
							&& m_vmMain.ListMainInfo[i].ConnectedNormal 
							&& m_vmSelectMicro.SelectMicroData.m_nDeviceIndex == m_vmMain.ListMainInfo[i].DeviceIndex)
						{
							CGaldefenSystem cCGaldefenSystem = new CGaldefenSystem();
							if (cCGaldefenSystem.OpenSerial(m_vmMain.ListMainInfo[i].SerialPortName, m_vmMain.ListMainInfo[i].MainType))
							{
								try
								{
									if (method.SendGammaToScan(cCGaldefenSystem, m_vmMain.ListMainInfo[i].DistributorType, m_cMicroAdvancedData, byGammaData, 
										m_vmSelectMicro.SelectMicroData, isSave))
									{
										// Each matching device overwrites the result, so the last
										// match decides it. If nothing matches, the result stays
										// null.
										e.Result = true;
									}
									else
									{
										e.Result = false;
									}
								}
								finally
								{
									cCGaldefenSystem.CloseSerial();
								}
							}
						}
					}
				}
			}
			catch
			{
				// Any exception during packing or sending turns the whole result into failure.
				e.Result = false;
			}
		}

		/// <summary>
		/// Receives the worker's final e.Result. The handler itself does nothing with it.
		/// </summary>
		private void bwSendData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
		}

		#endregion
	}
}
