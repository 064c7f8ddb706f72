/*
 * Callback signature that receives a byte array and an IP string, the same shape as the TCP
 * callback.
 */
namespace ObnoVan.NetTool
{
    public delegate void UDPReceiveCallBackDelegate(byte[] data, string ip);
}
