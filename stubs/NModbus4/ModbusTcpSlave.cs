// Stand-in for NModbus4 (namespace Modbus.Device): a Modbus TCP slave that serves the holding
// registers of its DataStore (functions 3, 6 and 16). It holds only the members that the
// simulator calls.
using Modbus.Data;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace Modbus.Device
{
    public class ModbusTcpSlave : IDisposable
    {
        private const byte IllegalFunction = 1;
        private const byte IllegalDataAddress = 2;
        private const byte IllegalDataValue = 3;

        private readonly TcpListener listener;
        private readonly List<TcpClient> masters = new List<TcpClient>();
        private volatile bool disposed;

        private ModbusTcpSlave(byte unitId, TcpListener listener)
        {
            UnitId = unitId;
            this.listener = listener;
        }

        /// <summary>
        /// Raised on the thread that serves the connection, before the answer is sent.
        /// </summary>
        public event EventHandler<ModbusSlaveRequestEventArgs> ModbusSlaveRequestReceived;

        public byte UnitId { get; }

        public DataStore DataStore { get; set; }

        /// <summary>
        /// The connections open now, oldest first.
        /// </summary>
        public IList<TcpClient> Masters
        {
            get
            {
                lock (masters)
                {
                    return masters.ToArray();
                }
            }
        }

        public static ModbusTcpSlave CreateTcp(byte unitId, TcpListener tcpListener) => new ModbusTcpSlave(unitId, tcpListener);

        /// <summary>
        /// Starts the listener and accepts masters in the background.
        /// </summary>
        public void Listen()
        {
            listener.Start();
            new Thread(AcceptMasters) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            // Here Dispose closes the open connections but leaves the listener started, so the
            // port stays bound, unlike NModbus4, whose Dispose also stops the listener.
            disposed = true;

            foreach (TcpClient master in Masters)
            {
                master.Close();
            }
        }

        private void AcceptMasters()
        {
            try
            {
                while (!disposed)
                {
                    TcpClient master = listener.AcceptTcpClient();

                    lock (masters)
                    {
                        masters.Add(master);
                    }
                    new Thread(() => Serve(master)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        private void Serve(TcpClient master)
        {
            try
            {
                NetworkStream stream = master.GetStream();
                var header = new byte[7];

                // MBAP header: transaction id, protocol id, length of what follows, unit id.
                while (ReadAll(stream, header))
                {
                    var pdu = new byte[(header[4] << 8 | header[5]) - 1];

                    if (!ReadAll(stream, pdu))
                    {
                        break;
                    }

                    ModbusSlaveRequestReceived?.Invoke(this, new ModbusSlaveRequestEventArgs(new ModbusMessage(header[6], pdu)));

                    if (disposed || !master.Client.Connected)
                    {
                        break;
                    }

                    byte[] answer = Answer(pdu);
                    var frame = new byte[7 + answer.Length];
                    Array.Copy(header, frame, 4);
                    frame[4] = (byte)((answer.Length + 1) >> 8);
                    frame[5] = (byte)(answer.Length + 1);
                    frame[6] = header[6];
                    answer.CopyTo(frame, 7);
                    stream.Write(frame, 0, frame.Length);
                }
            }
            catch (Exception)
            {
                // The connection was closed or the request was not a Modbus frame.
            }
            finally
            {
                master.Close();

                lock (masters)
                {
                    masters.Remove(master);
                }
            }
        }

        private byte[] Answer(byte[] pdu)
        {
            byte function = pdu[0];

            // This stub serves only functions 3, 6 and 16 and answers any other with an
            // illegal-function exception, unlike NModbus4, which also serves coils, discrete
            // inputs and input registers.
            if (function != 3 && function != 6 && function != 16)
            {
                return new byte[] { (byte)(function | 0x80), IllegalFunction };
            }

            int address = ModbusMessage.Word(pdu, 1);
            int count = ModbusMessage.Word(pdu, 3);
            ushort[] registers = DataStore.HoldingRegisters;

            if (function == 6)
            {
                registers[address + 1] = (ushort)count;
                return pdu;
            }
            if (count < 1 || count > (function == 3 ? 125 : 123) || (function == 16 && pdu[5] != 2 * count))
            {
                return new byte[] { (byte)(function | 0x80), IllegalDataValue };
            }
            if (address + count > ushort.MaxValue + 1)
            {
                return new byte[] { (byte)(function | 0x80), IllegalDataAddress };
            }
            if (function == 16)
            {
                for (int i = 0; i < count; i++)
                {
                    registers[address + 1 + i] = (ushort)ModbusMessage.Word(pdu, 6 + 2 * i);
                }
                return new byte[] { pdu[0], pdu[1], pdu[2], pdu[3], pdu[4] };
            }

            var values = new byte[2 + 2 * count];
            values[0] = function;
            values[1] = (byte)(2 * count);

            for (int i = 0; i < count; i++)
            {
                values[2 + 2 * i] = (byte)(registers[address + 1 + i] >> 8);
                values[3 + 2 * i] = (byte)registers[address + 1 + i];
            }
            return values;
        }

        private static bool ReadAll(NetworkStream stream, byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
            {
                if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public class ModbusSlaveRequestEventArgs : EventArgs
    {
        public ModbusSlaveRequestEventArgs(ModbusMessage message)
        {
            Message = message;
        }

        public ModbusMessage Message { get; }
    }

    /// <summary>
    /// A request as it came: the unit id and the PDU (function code and data).
    /// </summary>
    public class ModbusMessage
    {
        private readonly byte[] pdu;

        public ModbusMessage(byte slaveAddress, byte[] pdu)
        {
            SlaveAddress = slaveAddress;
            this.pdu = pdu;
        }

        public byte SlaveAddress { get; }

        public override string ToString()
        {
            switch (pdu[0])
            {
                case 3:
                    return $"Read {Word(pdu, 3)} holding registers from address {Word(pdu, 1)}";
                case 6:
                    return $"Write {Word(pdu, 3)} to holding register at address {Word(pdu, 1)}";
                case 16:
                    return $"Write {Word(pdu, 3)} holding registers from address {Word(pdu, 1)}";
                default:
                    return $"Function {pdu[0]}";
            }
        }

        internal static int Word(byte[] bytes, int at) => bytes[at] << 8 | bytes[at + 1];
    }
}
