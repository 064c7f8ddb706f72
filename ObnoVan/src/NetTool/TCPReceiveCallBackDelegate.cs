/*
 * Callback signature that receives a byte buffer together with an IP string.
 */
namespace ObnoVan.NetTool
{
    public delegate void TCPReceiveCallBackDelegate(byte[] byData, string strIp);
}
