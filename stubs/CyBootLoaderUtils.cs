// Stand-in for CyBootLoaderUtils, the wrapper of the native bootloader library (outside code that
// can't be had): a working replacement that reads the .cyacd file (a header line, then one row
// per line) and moves each row to the bootloader through the communication callbacks, reporting
// every row to the progress callback.
//
// Packets, both ways: 0x01, command (or status), length (2 bytes, low first), data,
// checksum (2 bytes, low first: the two's complement of the sum of the bytes before it), 0x17.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace CyDesigner.Common.Tools.CyBootLoaderHost
{
    public static class CyBootLoaderUtils
    {
        public delegate void CyBtldr_ProgressUpdate(byte arrayID, ushort rowNum);
        public delegate int OpenConnection();
        public delegate int CloseConnection();
        public delegate int ReadData(byte[] buffer, int size);
        public delegate int WriteData(byte[] buffer, int size);

        public struct CyBtldr_CommunicationsData
        {
            public OpenConnection OpenConnection;
            public CloseConnection CloseConnection;
            public ReadData ReadData;
            public WriteData WriteData;
            public uint MaxTransferSize;
        }

        public const int CYRET_SUCCESS = 0, CYRET_ERR_FILE = 1, CYRET_ERR_COMM = 2, CYRET_ERR_ROW = 3, CYRET_ERR_VERIFY = 4;
        public const byte CMD_ENTER = 0x38, CMD_PROGRAM_ROW = 0x39, CMD_VERIFY_ROW = 0x3A, CMD_ERASE_ROW = 0x34, CMD_EXIT = 0x3B;
        public const byte START = 0x01, END = 0x17, STATUS_OK = 0x00;

        public class Row
        {
            public byte ArrayId;
            public ushort RowNum;
            public byte[] Data;
        }

        public static int CyBtldr_Program(string file, byte[] securityKey, byte appId, ref CyBtldr_CommunicationsData comm, CyBtldr_ProgressUpdate update)
        {
            return Run(file, securityKey, appId, comm, update, CMD_PROGRAM_ROW);
        }

        public static int CyBtldr_Erase(string file, byte[] securityKey, ref CyBtldr_CommunicationsData comm, CyBtldr_ProgressUpdate update)
        {
            return Run(file, securityKey, 0, comm, update, CMD_ERASE_ROW);
        }

        public static int CyBtldr_Verify(string file, byte[] securityKey, ref CyBtldr_CommunicationsData comm, CyBtldr_ProgressUpdate update)
        {
            return Run(file, securityKey, 0, comm, update, CMD_VERIFY_ROW);
        }

        private static int Run(string file, byte[] key, byte appId, CyBtldr_CommunicationsData comm, CyBtldr_ProgressUpdate update, byte rowCommand)
        {
            List<Row> rows = ReadRows(file);
            if (rows == null)
            {
                return CYRET_ERR_FILE;
            }
            if (comm.OpenConnection() != 0)
            {
                return CYRET_ERR_COMM;
            }
            try
            {
                byte[] answer;
                // In this stub the answer to the enter command is dropped, and the header's
                // silicon ID and checksum type go unused, so any device is accepted and packets
                // always carry the sum checksum; the bootloader host library compares the ID with
                // the device's and can use a CRC instead.
                int err = Transact(comm, CMD_ENTER, new[] { appId }.Concat(key ?? new byte[0]).ToArray(), out answer);
                foreach (Row row in rows)
                {
                    if (err != CYRET_SUCCESS)
                    {
                        return err;
                    }
                    byte[] address = { row.ArrayId, (byte)row.RowNum, (byte)(row.RowNum >> 8) };
                    // Here programming only writes each row, and verifying compares the whole row
                    // the target sends back; the bootloader host library verifies each row after
                    // programming it and checks a one-byte row checksum from the device instead.
                    err = Transact(comm, rowCommand, rowCommand == CMD_PROGRAM_ROW ? address.Concat(row.Data).ToArray() : address, out answer);
                    if (err == CYRET_SUCCESS && rowCommand == CMD_VERIFY_ROW && !answer.SequenceEqual(row.Data))
                    {
                        err = CYRET_ERR_VERIFY;
                    }
                    if (err == CYRET_SUCCESS)
                    {
                        update?.Invoke(row.ArrayId, row.RowNum);
                    }
                }
                return err != CYRET_SUCCESS ? err : Transact(comm, CMD_EXIT, new byte[0], out answer);
            }
            finally
            {
                comm.CloseConnection();
            }
        }

        /// <summary>
        /// The rows of a .cyacd file: after the header line (silicon ID, revision, checksum type),
        /// each line is ':' and hex bytes: array ID, row number and length (high byte first),
        /// the data, and a checksum byte that makes the line's bytes sum to 0. Null when the file
        /// is missing or malformed.
        /// </summary>
        public static List<Row> ReadRows(string file)
        {
            try
            {
                string[] lines = File.ReadAllLines(file).Where(l => l.Trim().Length > 0).ToArray();
                if (lines.Length < 1 || lines[0].Trim().Length != 12 || Hex(lines[0].Trim()) == null)
                {
                    return null;
                }
                List<Row> rows = new List<Row>();
                foreach (string line in lines.Skip(1))
                {
                    string text = line.Trim();
                    byte[] bytes = text.StartsWith(":") ? Hex(text.Substring(1)) : null;
                    if (bytes == null || bytes.Length < 6 || bytes.Length != 6 + ((bytes[3] << 8) | bytes[4]) || bytes.Sum(b => b) % 256 != 0)
                    {
                        return null;
                    }
                    rows.Add(new Row { ArrayId = bytes[0], RowNum = (ushort)((bytes[1] << 8) | bytes[2]), Data = bytes.Skip(5).Take(bytes.Length - 6).ToArray() });
                }
                return rows;
            }
            catch (IOException)
            {
                return null;
            }
        }

        private static byte[] Hex(string text)
        {
            if (text.Length % 2 != 0 || !text.All(Uri.IsHexDigit))
            {
                return null;
            }
            return Enumerable.Range(0, text.Length / 2).Select(i => byte.Parse(text.Substring(2 * i, 2), NumberStyles.HexNumber)).ToArray();
        }

        public static byte[] Packet(byte command, byte[] data)
        {
            List<byte> packet = new List<byte> { START, command, (byte)data.Length, (byte)(data.Length >> 8) };
            packet.AddRange(data);
            int sum = (0x10000 - packet.Sum(b => b)) & 0xFFFF;
            packet.Add((byte)sum);
            packet.Add((byte)(sum >> 8));
            packet.Add(END);
            return packet.ToArray();
        }

        /// <summary>The status and data of a whole packet, or null while it is incomplete or bad.</summary>
        public static byte[] Parse(List<byte> received, out byte status)
        {
            status = 0;
            if (received.Count < 7 || received[0] != START)
            {
                return null;
            }
            int length = received[2] | (received[3] << 8);
            if (received.Count < length + 7 || received[length + 6] != END)
            {
                return null;
            }
            int sum = received[length + 4] | (received[length + 5] << 8);
            if (((received.Take(length + 4).Sum(b => b) + sum) & 0xFFFF) != 0)
            {
                return null;
            }
            status = received[1];
            return received.Skip(4).Take(length).ToArray();
        }

        private static int Transact(CyBtldr_CommunicationsData comm, byte command, byte[] data, out byte[] answer)
        {
            answer = null;
            byte[] packet = Packet(command, data);
            int chunk = (int)Math.Max(1, comm.MaxTransferSize);
            for (int i = 0; i < packet.Length; i += chunk)
            {
                byte[] part = packet.Skip(i).Take(chunk).ToArray();
                if (comm.WriteData(part, part.Length) != 0)
                {
                    return CYRET_ERR_COMM;
                }
            }
            List<byte> received = new List<byte>();
            byte status = 0;
            while (answer == null)
            {
                byte[] buffer = new byte[chunk];
                if (comm.ReadData(buffer, chunk) != 0)
                {
                    return CYRET_ERR_COMM;
                }
                received.AddRange(buffer);
                answer = Parse(received, out status);
                if (answer == null && received.Count > 0x10000)
                {
                    return CYRET_ERR_COMM;
                }
            }
            return status == STATUS_OK ? CYRET_SUCCESS : CYRET_ERR_ROW;
        }
    }
}
