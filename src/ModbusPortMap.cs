using System.Collections.Generic;

namespace ModbusNetworkSimulator
{
    /// <summary>
    /// A port and the slaves served on it.
    /// </summary>
    public struct ModbusPortMap
    {
        public int Port;
        public List<ModbusSlaveMap> SlaveMap;
    }
}
