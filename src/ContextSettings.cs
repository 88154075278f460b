/*
 * Maps a requested provisioning file name and its query parameters to a ContextSettings that says
 * which data scope to load, which linked devices to include, and which content type and file name
 * to answer with. Outside the error constructor, GetContextSettings is the only place that fills
 * the private setters, and it returns one fresh instance per request. An unknown name gives null.
 * handset.xml without a deviceID gives an instance whose ProvisioningError carries status 412.
 * UserAgentData holds four caller-supplied strings unchanged.
 */
using System;
using System.Collections.Generic;
using System.Net;
using IpPbx.DCF.Provisioning.Model;

namespace IpPbx.DCF.Provisioning.Ascom
{
    public class ContextSettings
    {
        /// <summary>
        /// Every name except CallJournal is compared against filename plus "." plus ext.
        /// CallJournal is compared against the bare filename, so any extension matches it.
        /// </summary>
        internal const string MasterConfigFilename = "master.cfg";
        internal const string UsersXmlFilename= "dectusers.xml";
        internal const string RadiosXmlFilename = "radios.xml";
        internal const string HandsetXmlFilename = "handset.xml";
        internal const string TrustedCertificates = "TrustedCertificates.pem";
        internal const string FirmwareDownloadCertificate = "FirmwareDownloadCert.pem";
        internal const string CallJournal = "CallJournal";
        internal const string ContentTypeXML = "application/xml";
        internal const string ContentTypeText = "text/html";
        internal const string ContentTypeXPem = "application/x-pem-file";

        /// <summary>
        /// Defaults give an unscoped text response with an empty parameter map. LinkedDeviceClasses
        /// and ProvisioningError stay null.
        /// </summary>
        public ContextSettings()
        {
            Scope = Scope.Undefined;
            DataScope = DataScope.Undefined;
            LinkedDeviceId = string.Empty;
            LinkedDeviceScope = DataScope.Undefined;
            ContentType = ContentTypeText;
            FileName = null;
            UpdateDevice = false;
            KeepCredentials = false;
            Parameters = new Dictionary<string, string>();
        }

        /// <summary>
        /// Chains to the default constructor so the other properties keep their defaults. Callers
        /// can tell an error result by a non-null ProvisioningError.
        /// </summary>
        public ContextSettings(HttpStatusCode httpStatusCode, string errorMessage)
            : this()
        {
            ProvisioningError = new ProvisioningError(httpStatusCode, errorMessage);
        }

        public Scope Scope { get; private set; }
        public DataScope DataScope { get; private set; }
        public string LinkedDeviceId { get; private set; }
        public DataScope LinkedDeviceScope { get; private set; }
        /// <summary>
        /// Only the dectusers.xml and radios.xml branches set this. It is null for every other
        /// result.
        /// </summary>
        public ICollection<DeviceClass> LinkedDeviceClasses { get; private set; }
        public string ContentType { get; private set; }
        public string FileName { get; private set; }
        public bool UpdateDevice { get; private set; }
        public bool KeepCredentials { get; private set; }
        public IDictionary<string, string> Parameters { get; private set; }
        public ProvisioningError ProvisioningError { get; private set; }

        /// <summary>
        /// Name matching uses string.Equals, so it is exact and case-sensitive. parameters must not
        /// be null, because TryGetValue is called on it straight away.
        /// </summary>
        public static ContextSettings GetContextSettings(string cleanMacAddress, string filename, string ext, IDictionary<string, string> parameters)
        {
            // A missing key leaves tempDeviceId null. bool.TryParse then gives false for a missing
            // or unparsable keepCredentials, so "True" yields true while "yes" yields false.
            parameters.TryGetValue("deviceID", out var tempDeviceId);
            parameters.TryGetValue("keepCredentials", out string tempKeepCredentials);
            bool.TryParse(tempKeepCredentials, out var keepCredentials);
            
            // For example, filename "master" and ext "cfg" give "master.cfg". A null ext
            // concatenates as empty, giving "master.".
            var tempFilename = filename + "." + ext;

            if (tempFilename.Equals(MasterConfigFilename))
            {
                // Four flags are combined with bitwise OR, so one request loads all of these data
                // kinds.
                const DataScope dataScope = DataScope.Tones
                                          | DataScope.Softkeys
                                          | DataScope.RCallKey
                                          | DataScope.TaCallKey;
                // Of all the branches, only this one sets UpdateDevice to true.
                return new ContextSettings
                {
                    Scope = Scope.Device,
                    DataScope = dataScope,
                    ContentType = ContentTypeText,
                    FileName = MasterConfigFilename,
                    UpdateDevice = true,
                    KeepCredentials = keepCredentials,
                    Parameters = parameters
                };
            }

            // A blank deviceID is not rejected here. It becomes an empty LinkedDeviceId, and
            // linked data is restricted to the handset device class.
            if (tempFilename.Equals(UsersXmlFilename))
            {
                const DataScope dataScope   = DataScope.Settings;
                const DataScope lnkDataScope= DataScope.Users
                                            | DataScope.Tones
                                            | DataScope.Phonebooks;
                var linkedDeviceClasses = new List<DeviceClass>
                {
                    DeviceClass.Handset
                };

                return new ContextSettings
                {
                    Scope = Scope.Device,
                    DataScope = dataScope,
                    LinkedDeviceClasses = linkedDeviceClasses,
                    LinkedDeviceScope = lnkDataScope,
                    LinkedDeviceId = String.IsNullOrWhiteSpace(tempDeviceId) 
                                     ? string.Empty 
                                     : tempDeviceId,
                    ContentType = ContentTypeXML,
                    FileName = UsersXmlFilename,
                    UpdateDevice = false,
                    KeepCredentials = keepCredentials,
                    Parameters = parameters
                };
            }

            if (tempFilename.Equals(HandsetXmlFilename))
            {
                // Unlike the users and radios branches, handset.xml cannot fall back to an empty
                // linked id, so it fails with 412 Precondition Failed.
                if (String.IsNullOrWhiteSpace(tempDeviceId))
                {
                    return new ContextSettings(HttpStatusCode.PreconditionFailed, "Parameter deviceId not set!");
                }

                const DataScope dataScope = DataScope.Settings;
                const DataScope lnkDataScope = DataScope.LineSettings
                                             | DataScope.Users
                                             | DataScope.Tones
                                             | DataScope.Phonebooks
                                             | DataScope.DeviceSettings
                                             | DataScope.Softkeys;

                // KeepCredentials is forced to true regardless of the keepCredentials parameter.
                // LinkedDeviceClasses is left null here.
                return new ContextSettings
                {
                    DataScope               = dataScope,
                    Scope                   = Scope.Device,
                    ContentType             = ContentTypeXML,
                    FileName                = HandsetXmlFilename,
                    UpdateDevice            = false,
                    LinkedDeviceId          = tempDeviceId,
                    LinkedDeviceScope       = lnkDataScope,
                    Parameters              = parameters,
                    KeepCredentials         = true
                };
            }

            // KeepCredentials is never assigned in this branch, so it stays false even when the
            // parameter says true.
            if (tempFilename.Equals(RadiosXmlFilename))
            {
                const DataScope dataScope = DataScope.Settings;
                const DataScope lnkDataScope  = DataScope.DeviceSettings
                                            | DataScope.LineSettings
                                            | DataScope.ActiveUser;

                // Linked data is limited to line-class devices, matching the line and active-user
                // flags above.
                var linkedDeviceClasses = new List<DeviceClass>
                {
                    DeviceClass.Line
                };

                return new ContextSettings
                {
                    Scope = Scope.Device,
                    DataScope = dataScope,
                    LinkedDeviceId = String.IsNullOrWhiteSpace(tempDeviceId)
                                     ? string.Empty
                                     : tempDeviceId,
                    LinkedDeviceClasses = linkedDeviceClasses,
                    LinkedDeviceScope = lnkDataScope,
                    ContentType = ContentTypeXML,
                    FileName = RadiosXmlFilename,
                    UpdateDevice = false,
                    Parameters = parameters
                };
            }

            // This branch uses a device-type scope rather than a device scope. DataScope remains
            // Undefined.
            if (tempFilename.Equals(TrustedCertificates))
            {
                return new ContextSettings
                {
                    Scope = Scope.DeviceType,
                    ContentType = ContentTypeXPem,
                    FileName = TrustedCertificates,
                    UpdateDevice = false,
                    Parameters = parameters
                };
            }

            // Because only the bare filename is checked, "CallJournal" with ext "xml" or any other
            // ext reaches this branch.
            if (filename.Equals(CallJournal))
            {
                return new ContextSettings
                {
                    Scope = Scope.Device,
                    ContentType = ContentTypeXML,
                    FileName = CallJournal,
                    UpdateDevice = false,
                    Parameters = parameters
                };
            }

            // Both Scope and DataScope stay Undefined, so only the file name and PEM content type
            // carry meaning.
            if (tempFilename.Equals(FirmwareDownloadCertificate))
            {
                return new ContextSettings
                {
                    Scope = Scope.Undefined,
                    ContentType = ContentTypeXPem,
                    FileName = FirmwareDownloadCertificate,
                    UpdateDevice = false,
                    Parameters = parameters
                };
            }

            // Reached for any name not listed above, so callers must handle a null result.
            return null;
        }
    }

    /// <summary>
    /// Stores the four strings exactly as given, with no parsing or validation, and they cannot be
    /// changed after construction.
    /// </summary>
    public class UserAgentData
    {
        public UserAgentData(string vendor, string phoneType, string version, string macAddress)
        {
            Vendor = vendor;
            PhoneType = phoneType;
            Version = version;
            MacAddress = macAddress;
        }

        public string Vendor { get; private set; }
        public string PhoneType { get; private set; }
        public string Version { get; private set; }
        public string MacAddress { get; private set; }
    }
}
