using System;
using System.Collections.Generic;
using System.Linq;

namespace IpPbx.DCF.Provisioning.Ascom
{
    /// <summary>
    /// Structures the predefined firmware-set available.
    /// </summary>
    internal class AscomFirmwareSet
    {
        #region Properties

        /// <summary>
        /// Starts empty; GetVersion, GetUrl and GetBootUrl return an empty string for any id that
        /// has no entry here.
        /// </summary>
        public ICollection<AscomFirmwareEntry> FirmwareEntries { get; internal set; }

        #endregion Properties

        #region Constructors & Destructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AscomFirmwareSet()
        {
            FirmwareEntries = new List<AscomFirmwareEntry>();
        }

        #endregion Constructors & Destructors

        #region Public Methods

        /// <summary>
        /// Gets the firmware version for the requested device id.
        /// </summary>
        /// <param name="deviceTypeId">The device type to request</param>
        /// <returns>The firmware version</returns>
        public string GetVersion(string deviceTypeId)
        {
            // The first entry whose DeviceTypeId matches wins, so a duplicate id is never read;
            // Equals is ordinal and case-sensitive, and an entry with a null DeviceTypeId throws
            // here.
            var entry = FirmwareEntries.FirstOrDefault(x => x.DeviceTypeId.Equals(deviceTypeId));
            if (entry == null)
            {
                // An unknown device type gives an empty string, not null.
                return string.Empty;
            }
            return entry.FirmwareVersion;
        }

        /// <summary>
        /// Gets the firmware url for the requested device id.
        /// </summary>
        /// <param name="deviceTypeId">The device type to request.</param>
        /// <returns>The fimware url.</returns>
        public string GetUrl(string deviceTypeId)
        {
            // Same lookup as GetVersion: the first match wins, the comparison is case-sensitive,
            // and a null DeviceTypeId on an entry throws.
            var entry = FirmwareEntries.FirstOrDefault(x => x.DeviceTypeId.Equals(deviceTypeId));
            if (entry == null)
            {
                return string.Empty;
            }
            return entry.FirmwareUrl;
        }

        /// <summary>
        /// Gets the bootloader url for the requested device id.
        /// </summary>
        /// <param name="deviceTypeId">The device type to request.</param>
        /// <returns>The bootloader url.</returns>
        public string GetBootUrl(string deviceTypeId)
        {
            // The boot loader address comes from the firmware address, so a device type without a
            // firmware entry has no boot loader address either.
            var firmwareUrl = GetUrl(deviceTypeId);

            // A missing or blank firmware address is returned as it is; no boot address is derived
            // from it.
            if (string.IsNullOrWhiteSpace(firmwareUrl)) return firmwareUrl;

            try
            {
                // Only absolute URIs parse here; a relative or malformed address throws
                // UriFormatException and gives an empty string.
                var uri = new Uri(firmwareUrl);

                // The part of the address before any query, with the file name as its last path
                // segment.
                var urlBase = uri.GetComponents(UriComponents.Scheme | UriComponents.UserInfo
                    | UriComponents.Host | UriComponents.Port | UriComponents.Path, UriFormat.UriEscaped);
                // Query and fragment are appended again after the insert, so a file name is never
                // taken from them.
                var urlEnd = uri.GetComponents(UriComponents.Query | UriComponents.Fragment, UriFormat.UriEscaped);
                // The last segment is the file name, e.g. 3 for "a.b", escaped like urlBase, so the
                // lengths match when the path holds escapes such as "%20"; a path ending in "/" has
                // "/" as its last segment, so the insert then lands before that slash.
                int lenUrlFile = uri.Segments.Any() ? uri.Segments.Last().Length : 0;
                int idxInsert = urlBase.Length - lenUrlFile;

                // Example: ".../handset/d43_v4.6.7.bin?x=1" gives
                // ".../handset/boot_d43_v4.6.7.bin?x=1"; the "?" is kept, because Query and
                // Fragment asked for together come with their delimiters.
                return urlBase.Insert(idxInsert, "boot_") + urlEnd;
            }
            catch (UriFormatException)
            {
                return string.Empty;
            }
        }
        #endregion Public Methods
    }
}
