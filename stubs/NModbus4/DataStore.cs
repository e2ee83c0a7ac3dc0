// Stand-in for NModbus4 (namespace Modbus.Data): the register store of a slave. It holds only the
// members that the simulator calls.
namespace Modbus.Data
{
    public class DataStore
    {
        /// <summary>
        /// Indexed from 1: register n answers Modbus address n - 1, for every address a master can
        /// name (0 to 65535). Index 0 is not used.
        /// </summary>
        public ushort[] HoldingRegisters { get; } = new ushort[ushort.MaxValue + 2];
    }

    public static class DataStoreFactory
    {
        public static DataStore CreateDefaultDataStore() => new DataStore();
    }
}
