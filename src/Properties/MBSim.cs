using System.Collections.Specialized;
using System.Configuration;

namespace ModbusNetworkSimulator.Properties
{
    /// <summary>
    /// The saved slaves: parallel lists with one entry per grid row (slave address, port and
    /// timeout in seconds). The default is an empty slave list.
    /// </summary>
    internal sealed class MBSim : ApplicationSettingsBase
    {
        public static MBSim Default { get; } = (MBSim)Synchronized(new MBSim());

        [UserScopedSetting]
        [DefaultSettingValue("<ArrayOfString />")]
        public StringCollection SlaveAddressList
        {
            get => (StringCollection)this[nameof(SlaveAddressList)];
            set => this[nameof(SlaveAddressList)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("<ArrayOfString />")]
        public StringCollection PortList
        {
            get => (StringCollection)this[nameof(PortList)];
            set => this[nameof(PortList)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("<ArrayOfString />")]
        public StringCollection TimeOutList
        {
            get => (StringCollection)this[nameof(TimeOutList)];
            set => this[nameof(TimeOutList)] = value;
        }

        /// <summary>
        /// The lists are changed in place. Each is set again before saving, because Mono saves a
        /// list that is still marked as its default value as empty.
        /// </summary>
        public override void Save()
        {
            SlaveAddressList = SlaveAddressList;
            PortList = PortList;
            TimeOutList = TimeOutList;
            base.Save();
        }
    }
}
