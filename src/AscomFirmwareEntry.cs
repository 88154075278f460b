namespace IpPbx.DCF.Provisioning.Ascom
{
    /// <summary>
    /// Structures the firmware-for-device information.
    /// </summary>
    internal class AscomFirmwareEntry
    {
        #region Public Methods

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="deviceTypeId">The device type to bind the firmware with</param>
        /// <param name="firmwareVerion">The firmware version</param>
        /// <param name="firmwareUrl">The firmware url</param>
        public AscomFirmwareEntry(string deviceTypeId, string firmwareVerion, string firmwareUrl)
        {
            // Values are stored as given, with no checks; a null deviceTypeId makes the lookups in
            // AscomFirmwareSet throw.
            DeviceTypeId = deviceTypeId;
            FirmwareVersion = firmwareVerion;
            FirmwareUrl = firmwareUrl;
        }

        #endregion Public Methods

        #region Properties

        /// <summary>
        /// The key that AscomFirmwareSet matches on, ordinal and case-sensitive.
        /// </summary>
        public string DeviceTypeId { get; set; }

        public string FirmwareVersion { get; set; }

        public string FirmwareUrl { get; set; }

        #endregion Properties
    }
}
