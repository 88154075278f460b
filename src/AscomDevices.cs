/*
 * Describes the Ascom DECT devices offered for provisioning: two base station types and four
 * handset types. GetAll builds one VendorDeviceInfo per type and fills the vendor, device limits
 * and firmware defaults from the static fields above it. Keeping those values in fields makes
 * every entry carry the same vendor strings and capacity limits. The class keeps no state between
 * calls, and its methods can be called in any order.
 */
using IpPbx.DCF.Provisioning.Model;
using System.Collections.Generic;

namespace IpPbx.DCF.Provisioning.Ascom
{
    /// <summary>
    /// Provides access to Ascom DECT devices and basic device information.
    /// </summary>
    public static class AscomDevices
    {
        #region Members

        /// <summary>
        /// Handset type ids. Each one matches the DeviceTypeId of an entry that GetAll marks as
        /// DeviceClass.DectHandset. Adding a handset here does not add it to GetAll, so a new model
        /// needs both a new id here and a new entry there.
        /// </summary>
        internal static readonly List<string> _handsetIds = new List<string>
        {
            "d43",
            "d63",
            "d81",
            "d83",
        };

        /// <summary>
        /// Base station type ids. Each one matches the DeviceTypeId of an entry that GetAll marks
        /// as DeviceClass.Dect. Each of these entries names the other id in CanBeMixedWith, so
        /// IPBS2 and IPBS3 point at each other.
        /// </summary>
        internal static readonly List<string> _baseStationIds = new List<string>
        {
            "IPBS2",
            "IPBS3",
        };

        /// <summary>
        /// Copied into VendorId on all six entries that GetAll returns. Changing it changes the
        /// vendor key of every Ascom device type at once.
        /// </summary>
        internal static readonly string _vendorId = "Ascom";
        /// <summary>
        /// Copied into VendorName on all six entries, next to the shorter VendorId value.
        /// </summary>
        internal static readonly string _vendorName = "Ascom AG";

        /// <summary>
        /// Set as MaxBaseStations only on the two base station entries. The four handset entries
        /// leave this property at whatever default VendorDeviceInfo gives it.
        /// </summary>
        internal static readonly int _maxBaseStations = 1023;
        /// <summary>
        /// Set as MaxHandsets only on the two base station entries, so the capacity of a D800
        /// system comes from its base station type. The handset entries leave this property at its
        /// default.
        /// </summary>
        internal static readonly int _maxHandsets = 1000;

        #endregion Members

        #region Public Methods

        /// <summary>
        /// Gets a list with all available Ascom Dect device types.
        /// </summary>
        /// <returns>List with Ascom Dect device types.</returns>
        public static ICollection<VendorDeviceInfo> GetAll()
        {
            // Builds a new list and new objects on each call, so a caller that edits a returned
            // entry does not change what later calls return. The two base stations come first,
            // then the four handsets. Base stations have no programmable keys and an empty key
            // function array, and they require a SARI. Handsets have 16 programmable keys, limited
            // to NoFunction and BlaList. All six entries share D800 as the system type, provision
            // at startup and skip the firmware check on register.
            return new List<VendorDeviceInfo>
            {
                new VendorDeviceInfo
                {
                    // In every entry, the firmware file name in DefaultFirmwareUrl carries the
                    // same version as DefaultFirmwareVersion. For example, ipbs2_v13.1.2.bin goes
                    // with 13.1.2 and d83_v2.3.4.bin goes with 2.3.4. To keep the two in step,
                    // change both together when updating the firmware.
                    VendorId                    = _vendorId,
                    VendorName                  = _vendorName,
                    DeviceTypeName              = "Ascom IPBS2",
                    DeviceTypeId                = "IPBS2",
                    DeviceClass                 = DeviceClass.Dect,
                    MaxKeyModuleCount           = 0,
                    PictureName                 = "ascom_ipbs2.png",
                    ProgrammableKeysCount       = 0,
                    ProvisioningEvent           = ProvisioningEventType.AtStartup,
                    SupportedKeyModules         = string.Empty,
                    SupportedKeyFunctions       = new DeviceKeyFunction[] { },
                    DefaultFirmwareUrl          = "https://cpe.firmware.example/firmware/d800/base/ipbs2_v13.1.2.bin",
                    DefaultFirmwareVersion      = "13.1.2",
                    DectSystemType              = "D800",
                    CheckFirmwareOnRegister     = false,
                    IsSariRequired              = true,
                    MaxBaseStations             = _maxBaseStations,
                    MaxHandsets                 = _maxHandsets,
                    CanBeMixedWith              = "IPBS3"
                },

                new VendorDeviceInfo
                {
                    VendorId                    = _vendorId,
                    VendorName                  = _vendorName,
                    DeviceTypeName              = "Ascom IPBS3",
                    DeviceTypeId                = "IPBS3",
                    DeviceClass                 = DeviceClass.Dect,
                    MaxKeyModuleCount           = 0,
                    PictureName                 = "ascom_ipbs3.png",
                    ProgrammableKeysCount       = 0,
                    ProvisioningEvent           = ProvisioningEventType.AtStartup,
                    SupportedKeyModules         = string.Empty,
                    SupportedKeyFunctions       = new DeviceKeyFunction[] { },
                    DefaultFirmwareUrl          = "https://cpe.firmware.example/firmware/d800/base/ipbs3_v13.1.2.bin",
                    DefaultFirmwareVersion      = "13.1.2",
                    DectSystemType              = "D800",
                    CheckFirmwareOnRegister     = false,
                    IsSariRequired              = true,
                    MaxBaseStations             = _maxBaseStations,
                    MaxHandsets                 = _maxHandsets,
                    CanBeMixedWith              = "IPBS2"
                },

                new VendorDeviceInfo
                {
                    VendorId                    = _vendorId,
                    VendorName                  = _vendorName,
                    DeviceTypeName              = "Ascom d43",
                    DeviceTypeId                = "d43",
                    DeviceClass                 = DeviceClass.DectHandset,
                    MaxKeyModuleCount           = 0,
                    PictureName                 = "ascom_d43.png",
                    ProgrammableKeysCount       = 16,
                    ProvisioningEvent           = ProvisioningEventType.AtStartup,
                    SupportedKeyModules         = string.Empty,
                    SupportedKeyFunctions       = new DeviceKeyFunction[] { DeviceKeyFunction.NoFunction, DeviceKeyFunction.BlaList },
                    DefaultFirmwareUrl          = "https://cpe.firmware.example/firmware/d800/handset/d43_v4.6.7.bin",
                    DefaultFirmwareVersion      = "4.6.7",
                    DectSystemType              = "D800",
                    CheckFirmwareOnRegister     = false,
                },

                new VendorDeviceInfo
                {
                    VendorId                    = _vendorId,
                    VendorName                  = _vendorName,
                    DeviceTypeName              = "Ascom d63",
                    DeviceTypeId                = "d63",
                    DeviceClass                 = DeviceClass.DectHandset,
                    MaxKeyModuleCount           = 0,
                    PictureName                 = "ascom_d63.png",
                    ProgrammableKeysCount       = 16,
                    ProvisioningEvent           = ProvisioningEventType.AtStartup,
                    SupportedKeyModules         = string.Empty ,
                    SupportedKeyFunctions       = new DeviceKeyFunction[] { DeviceKeyFunction.NoFunction, DeviceKeyFunction.BlaList },
                    DefaultFirmwareUrl          = "https://cpe.firmware.example/firmware/d800/handset/d63_v4.6.7.bin",
                    DefaultFirmwareVersion      = "4.6.7",
                    DectSystemType              = "D800",
                    CheckFirmwareOnRegister     = false,
                },

                new VendorDeviceInfo
                {
                    VendorId                    = _vendorId,
                    VendorName                  = _vendorName,
                    DeviceTypeName              = "Ascom d81",
                    DeviceTypeId                = "d81",
                    DeviceClass                 = DeviceClass.DectHandset,
                    MaxKeyModuleCount           = 0,
                    PictureName                 = "ascom_d81.png",
                    ProgrammableKeysCount       = 16,
                    ProvisioningEvent           = ProvisioningEventType.AtStartup,
                    SupportedKeyModules         = string.Empty,
                    SupportedKeyFunctions       = new DeviceKeyFunction[] { DeviceKeyFunction.NoFunction, DeviceKeyFunction.BlaList },
                    DefaultFirmwareUrl          = "https://cpe.firmware.example/firmware/d800/handset/d81_v4.17.8.bin",
                    DefaultFirmwareVersion      = "4.17.8",
                    DectSystemType              = "D800",
                    CheckFirmwareOnRegister     = false,
                },

                new VendorDeviceInfo
                {
                    VendorId                    = _vendorId,
                    VendorName                  = _vendorName,
                    DeviceTypeName              = "Ascom d83",
                    DeviceTypeId                = "d83",
                    DeviceClass                 = DeviceClass.DectHandset,
                    MaxKeyModuleCount           = 0,
                    PictureName                 = "ascom_d83.png",
                    ProgrammableKeysCount       = 16,
                    ProvisioningEvent           = ProvisioningEventType.AtStartup,
                    SupportedKeyModules         = string.Empty,
                    SupportedKeyFunctions       = new DeviceKeyFunction[] { DeviceKeyFunction.NoFunction, DeviceKeyFunction.BlaList },
                    DefaultFirmwareUrl          = "https://cpe.firmware.example/firmware/d800/handset/d83_v2.3.4.bin",
                    DefaultFirmwareVersion      = "2.3.4",
                    DectSystemType              = "D800",
                    CheckFirmwareOnRegister     = false,
                },
            };
        }

        #endregion Public Methods
    }
}
