/*
 * Wraps a System.IO.Ports serial port so that incoming bytes pile up in a locked in-memory buffer,
 * and callers pull fixed-length chunks out of it. The DataReceived handler runs on the port's
 * event thread and appends every chunk it reads. WriteCommData empties both the driver buffers and
 * this buffer before sending, so bytes read afterwards are ones that arrived after that write.
 * Callers open the port with OpenComm first, then write, poll GetCommBUFL until enough bytes are
 * counted, and read them with ReadCommData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;

namespace ObnoVan
{
    public class MySerialPort
    {
        /// <summary>
        /// Created once in the constructor with the given settings; every read and write goes
        /// through it.
        /// </summary>
        private SerialPort m_serialPort { get; set; }   //声明一个SerialPort变量port
        /// <summary>
        /// Kept equal to the list's Count; it is only changed inside a lock on the list.
        /// </summary>
        private int m_nReceiveLength { get; set; }      //接收到数据的长度
        /// <summary>
        /// Also serves as the lock object shared by the event thread and the caller's thread.
        /// </summary>
        private List<byte> m_byReceiveDataList { get; set; }     //接收的数据
        public MySerialPort(string strPortName, int nBaudRate, Parity parity, int nDataBits, StopBits stopBits)
        {
            m_nReceiveLength = 0;
            m_byReceiveDataList = new List<byte>();
            m_serialPort = new SerialPort(strPortName, nBaudRate, parity, nDataBits, stopBits);
            // The handler is attached before Open, so no DataReceived event is missed.
            m_serialPort.DataReceived += new SerialDataReceivedEventHandler(comm_DataReceived);
            m_serialPort.WriteTimeout = 3000;
            m_serialPort.ReadTimeout = 3000;
        }

        private void comm_DataReceived(object sender, SerialDataReceivedEventArgs e)    //串口数据接收响应函数
        {
            // BytesToRead is sampled once; bytes arriving later raise another event and are
            // handled there.
            int i = m_serialPort.BytesToRead;   //BytesToRead 属性获取在SerialPort上接收到的流中的字节数。
            byte[] received_buf = new byte[i];       //声明一个临时数组存储当前来自PORT的数据
            // The chunk is kept only if Read returned exactly the sampled count; a short read
            // drops it.
            if (m_serialPort.Read(received_buf, 0, i) == i)   //读取port，用received_buf 数组接收
            {
                lock (m_byReceiveDataList)
                {
                    m_byReceiveDataList.AddRange(received_buf);   //缓存以前数据
                    m_nReceiveLength += i;                                  //统计长度
                }
            }
        }


        /// <summary>
        /// Succeeds only when at least nLen bytes are buffered. Example: with 10 bytes buffered and
        /// nLen 4, the first 4 go into data and 6 stay. If fewer are buffered, nothing is removed
        /// and the method returns false. Any exception, such as data being shorter than nLen, also
        /// gives false.
        /// </summary>
        public bool ReadCommData(byte[] data, int nLen)
        {
            try
            {
                lock (m_byReceiveDataList)
                {
                    if (nLen > m_nReceiveLength)
                    {
                        return false;
                    }

                    //把缓存中的数据按照长度完全读出
                    Array.Copy(m_byReceiveDataList.ToArray(), data, nLen);
                    // The bytes are removed after copying, so the next call starts at the first
                    // unread byte.
                    m_byReceiveDataList.RemoveRange(0, nLen);
                    m_nReceiveLength -= (int)nLen;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool OpenComm()
        {
            try
            {
                // Calling it on a port that is already open counts as success.
                if (m_serialPort.IsOpen)
                {
                    return true;
                }

                m_serialPort.Open();     //打开串口

            }
            catch
            {
                return false;
            }

            return true;
        }

        public bool CloseComm()
        {
            try
            {
                m_serialPort.Close();
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The bytes are sent synchronously, subject to the 3000 ms WriteTimeout set in the
        /// constructor.
        /// </summary>
        public bool WriteCommData(byte[] data, int nLen)
        {
            try
            {
                //清空接收缓存
                lock (m_byReceiveDataList)
                {
                    // Clearing the driver buffers and the local list under one lock keeps the
                    // event handler from adding stale bytes between the two steps.
                    m_serialPort.DiscardInBuffer();
                    m_serialPort.DiscardOutBuffer();
                    m_nReceiveLength = 0;
                    m_byReceiveDataList.Clear();
                }

                m_serialPort.Write(data, 0, nLen);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The count is read without the lock, so it can lag behind a chunk that is being added.
        /// </summary>
        public int GetCommBUFL()
        {
            return (int)m_nReceiveLength;
        }
    }
}
