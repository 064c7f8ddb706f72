/*
 * Sends a file or a block of control bytes to a device over TCP, opening one connection per call.
 * SendFile connects on port 5761, sends a header from TransferFileInfo, waits 1100 ms, then
 * streams the file from its break point in pages of FilePageLen bytes. Each write is started with
 * BeginWrite and then waited on through the static sendDone event, which EndSend sets once the
 * write completes or fails, with sendFailed carrying the outcome. The event and the flag are
 * static and so are shared by every instance. SendPalyControl follows the same pattern on port
 * 5762 with a single write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Threading;
using System.IO;
using SoldeTia.LedConnect;

namespace ObnoVan.NetTool
{
    public class CServerClient
    {
        private static ManualResetEvent sendDone = new ManualResetEvent(false);
        /// <summary>
        /// Marked volatile because it is set on the callback thread and read on the sending thread
        /// after WaitOne returns.
        /// </summary>
        private static volatile bool sendFailed;
        // 服务端用TCPSocket
        private TcpClient client;
        // 客户端写(发送)/读(接收)用的数据流
        private NetworkStream streamToServer;


        public CServerClient()
        {

        }



        public bool SendFile(FileInfoUser file)
        {
            try
            {
                client = new TcpClient();
                // A connect failure returns false before any stream exists, so CloseSocket is not
                // reached on that path.
                client.Connect(file.strIp, 5761);
                streamToServer = client.GetStream();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                return false;
            }
            bool bRet = true;
            FileStream fs;
            try
            {
                fs = new FileStream(file.strPath, FileMode.Open, FileAccess.Read);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                // The connection is already open at this point, so it is closed before returning.
                CloseSocket();
                return false;
            }
            // 0x19000 is 102400 bytes per page.
            byte[] buffer = new byte[Convert.ToInt32(NetUtilites.FilePageLen)];
            int bytesSend;
            int sendByte = 0;
            try
            {
                //先准备数据
                byte[] sendData = TransferFileInfo(file.strPath, file.nFilter, file.lBreakPoint);

                int nCount = 1;
                sendFailed = false;
                // Reset before each BeginWrite so that WaitOne blocks until EndSend signals this
                // particular write.
                sendDone.Reset();
                streamToServer.BeginWrite(sendData, 0, sendData.Length, new AsyncCallback(EndSend), streamToServer);
                sendDone.WaitOne();
                if (sendFailed)
                    throw new IOException("Write failed");
                Thread.Sleep(1100);
                // Sending resumes at lBreakPoint; for a 250000-byte file with break point 0, pages
                // of 102400, 102400 and 45200 bytes go out, then Read returns 0 and the loop ends.
                fs.Seek(file.lBreakPoint, SeekOrigin.Begin);
                do
                {
                    Thread.Sleep(10);
                    bytesSend = fs.Read(buffer, 0, buffer.Length);
                    if (bytesSend <= 0)
                        break;
                    sendDone.Reset();
                    streamToServer.BeginWrite(buffer, 0, bytesSend, new AsyncCallback(EndSend), streamToServer);
                    sendDone.WaitOne();
                    if (sendFailed)
                        throw new IOException("Write failed");
                    sendByte += bytesSend;
                    System.Console.WriteLine("nCount {0} Done!", nCount);
                } while (bytesSend > 0);
                System.Console.WriteLine("Total {0} bytes sent, Done!", sendByte);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Server has lost..." + ex);
                bRet = false;
            }
            // The file and the socket are released whether the transfer succeeded or failed.
            fs.Dispose();
            CloseSocket();
            return bRet;
        }

        /// <summary>
        /// Runs on a pool thread and sets sendDone on both paths, so the waiting sender is always
        /// released.
        /// </summary>
        private void EndSend(IAsyncResult ar)
        {
            try
            {
                NetworkStream netStr = (NetworkStream)ar.AsyncState;
                netStr.EndWrite(ar);
                System.Console.WriteLine("EndSend正常");
                sendDone.Set();
            }
            catch
            {
                System.Console.WriteLine("EndSend异常!");
                sendFailed = true;
                sendDone.Set();
            }
        }
        private void CloseSocket()
        {
            streamToServer.Dispose();
            client.Close();
        }



        /// <summary>
        /// Builds a 15-byte header: seven fixed bytes, then the file's 64-bit length with
        /// BitConverter's bytes reversed, which puts the most significant byte first on a
        /// little-endian machine. Returns null when the file does not exist.
        /// </summary>
        public byte[] TransferFileInfo(string filePath, int fileType, long unBreakPoint)
        {
            List<byte> sendData = new List<byte>();
            if (!File.Exists(filePath))
                return null;
            string fileName = Path.GetFileName(filePath);
            FileInfo fileInfo = new FileInfo(filePath);
            long fileLen = fileInfo.Length;
            byte[] fileData = File.ReadAllBytes(filePath);//读取文件数据
            sendData.Add(0x41);
            sendData.Add(0x4E);
            sendData.Add(0x44);
            sendData.Add(0x01);
            sendData.Add(0x51);
            sendData.Add(0x0E);
            sendData.Add(0x00);

            byte[] lenData = BitConverter.GetBytes(fileLen);
            sendData.Add(lenData[7]);
            sendData.Add(lenData[6]);
            sendData.Add(lenData[5]);
            sendData.Add(lenData[4]);
            sendData.Add(lenData[3]);
            sendData.Add(lenData[2]);
            sendData.Add(lenData[1]);
            sendData.Add(lenData[0]);
            return sendData.ToArray();
        }

        /// <summary>
        /// Writes data in one piece, waits 1100 ms and closes; the result is true only if both the
        /// connect and the write succeed.
        /// </summary>
        public bool SendPalyControl(string ip, byte[] data)
        {
            try
            {
                client = new TcpClient();
                client.Connect(ip, 5762);
                streamToServer = client.GetStream();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                return false;
            }
            bool bRet = true;
            try
            {
                sendFailed = false;
                sendDone.Reset();
                streamToServer.BeginWrite(data, 0, data.Length, new AsyncCallback(EndSend), streamToServer);
                sendDone.WaitOne();
                if (sendFailed)
                    throw new IOException("Write failed");
                Thread.Sleep(1100);
                System.Console.WriteLine("Total {0} bytes sent, Done!", data.Length);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Server has lost..." + ex);
                bRet = false;
            }
            CloseSocket();
            return bRet;
        }

    }
}
