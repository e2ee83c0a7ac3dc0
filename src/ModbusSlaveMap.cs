namespace ModbusNetworkSimulator
{
    /// <summary>
    /// A slave address and its answer delay in seconds.
    /// </summary>
    public struct ModbusSlaveMap
    {
        public int Slave;
        public int Delay;
    }
}
