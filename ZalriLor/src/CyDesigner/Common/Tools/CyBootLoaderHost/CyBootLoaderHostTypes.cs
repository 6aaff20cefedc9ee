using System;
using System.Collections.Generic;
using CyDesigner.Common.Base;
using CyDesigner.Common.Transport;
using CyDesigner.Common.Transport.DataTransfer;

namespace CyDesigner.Common.Tools.CyBootLoaderHost
{
    public enum CyBootloadAction
    {
        PROGRAM,
        ERASE,
        VERIFY
    }

    /// <summary>
    /// The bootloader host's settings: which ports its table lists (all when the filter is empty)
    /// and the port configuration remembered from the last connection.
    /// </summary>
    public class CyBootLoaderHostSettings : ICyPortFilterSettings, ICyTransportSettings
    {
        public string PortFilter { get; set; } = "";
        public Dictionary<string, string> PortConfigs { get; } = new Dictionary<string, string>();
    }

    /// <summary>
    /// Adapts a transport handler to the communication callbacks of the bootloader library:
    /// each returns 0 on success, and a failure is logged and returned as 1.
    /// </summary>
    public class CyTransportWrapper
    {
        private readonly ICyTransportHandler handler;
        private readonly Action<string> log;

        public CyTransportWrapper(ICyTransportHandler handler, Action<string> log)
        {
            this.handler = handler;
            this.log = log;
        }

        public uint MaxTransferSize
        {
            get { return handler.MaxTransferSize; }
        }

        private int Result(CyErr error)
        {
            if (error.IsNotOk)
            {
                log(error.Message);
                return 1;
            }
            return 0;
        }

        public int OpenConnection()
        {
            return Result(handler.Open());
        }

        public int CloseConnection()
        {
            return Result(handler.Close());
        }

        public int ReadData(byte[] buffer, int size)
        {
            CyRsltOrErr<byte[]> read = handler.Read(size);
            if (read.Error.IsOk)
            {
                Array.Copy(read.Value, buffer, Math.Min(size, read.Value.Length));
            }
            return Result(read.Error);
        }

        public int WriteData(byte[] buffer, int size)
        {
            byte[] data = new byte[size];
            Array.Copy(buffer, data, size);
            return Result(handler.Write(data));
        }
    }

    /// <summary>
    /// An I2C handler whose reads and writes wait for the bootloader's acknowledge of each packet.
    /// </summary>
    public class CyI2cTransportWrapper : ICyTransportHandler
    {
        private readonly CyI2cTransportHandler handler;

        public CyI2cTransportWrapper(CyI2cTransportHandler handler)
        {
            this.handler = handler;
        }

        public CyTransportOptions Options { get { return handler.Options; } }
        public uint MaxTransferSize { get { return handler.MaxTransferSize; } }
        public CyErr SetParameter(string protocol, string key, string value) { return handler.SetParameter(protocol, key, value); }
        public CyErr Open() { return handler.Open(); }
        public CyErr Close() { return handler.Close(); }
        public CyErr Write(byte[] data) { return handler.WriteWithAck(data); }
        public CyRsltOrErr<byte[]> Read(int count) { return handler.ReadWithAck(count); }
    }
}
