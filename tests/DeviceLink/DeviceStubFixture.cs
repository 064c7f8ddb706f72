using System;
using DeviceStub;
using Xunit;

namespace Tests.DeviceLink
{
    /// <summary>
    /// The LED controller stand-in on loopback, shared by the test classes of the "Device" collection
    /// (one link at a time: CConstant.m_isNetwork is global). It answers from 127.0.0.2, not from the
    /// suite's own address, and listens for the search on 127.0.0.2:15760 (point
    /// CConstant.m_strBroadcastIP/m_nUdpPort there to search it).
    /// </summary>
    public sealed class DeviceStubFixture : IDisposable
    {
        public const string Address = "127.0.0.2";
        public const int SearchPort = 15760;

        public CDeviceStub Stub { get; private set; }

        public DeviceStubFixture()
        {
            Stub = new CDeviceStub(Address, 5761, SearchPort, 5760);
            Stub.Start();
        }

        public void Dispose()
        {
            Stub.Dispose();
        }
    }

    [CollectionDefinition("Device")]
    public class DeviceCollection : ICollectionFixture<DeviceStubFixture>
    {
    }
}
