// Stand-in for the provisioning server's model assembly (IpPbx.DCF.Provisioning.Model), which
// can't be had here: only the members the Ascom plug-in calls.
using System.Collections.Generic;

namespace IpPbx.DCF.Provisioning.Model
{
    /// <summary>
    /// A device's configuration as the server loads it; a DECT base station's carries its linked
    /// handsets and radios.
    /// </summary>
    public class DeviceConfiguration
    {
        public ICollection<DeviceConfiguration> LinkedDeviceConfigurations { get; set; }
        public ICollection<DeviceKey> KeyConfiguration { get; set; }
        public ICollection<FirmwareConfiguration> FirmwareConfigurations { get; set; }
        public LanguageAndCultureConfiguration LanguageAndCultureConfiguration { get; set; }
        public SipConfiguration SipConfiguration { get; set; }
        public LabelConfiguration LabelConfiguration { get; set; }
        public SipCredentialsDcf SipCredentials { get; set; }
        public UserConfiguration UserConfiguration { get; set; }
        public DeviceInfo DeviceInfo { get; set; }
        public GlobalConfiguration GlobalConfiguration { get; set; }
        public AutoProvisioning AutoProvisioning { get; set; }
        public string LocalWebAccessPassword { get; set; }
        public CertificateConfiguration CertificateConfiguration { get; set; }
        public LdapConfiguration LdapConfiguration { get; set; }
        public CallJournalConfiguration CallJournalConfiguration { get; set; }
    }

    public class DeviceKey
    {
        public int KeyIndex { get; set; }
        public DeviceKeyFunction Function { get; set; }
        public string Label { get; set; }
        public string DialNumber { get; set; }
    }

    public class FirmwareConfiguration
    {
        public string DeviceTypeId { get; set; }
        public string DeviceTargetFirmwareVersion { get; set; }
        public string DeviceFirmwareDownloadUrl { get; set; }
    }

    public class LanguageAndCultureConfiguration
    {
        public ProvisioningLanguage Language { get; set; }
    }

    public class SipConfiguration
    {
        public bool UseAsSystemPhone { get; set; }
    }

    public class LabelConfiguration
    {
        public string LabelLdapShort { get; set; }
        public string LabelUnassigned { get; set; }
    }

    public class SipCredentialsDcf
    {
        public string SipUserName { get; set; }
        public string SipPassword { get; set; }
    }

    public class UserConfiguration
    {
        public bool LoggedIn { get; set; }
        public string DisplayName { get; set; }
        public string CallPickupAlert { get; set; }
    }

    public class DeviceInfo
    {
        public DeviceClass DeviceClass { get; set; }
        public string Ipei { get; set; }
        public string FriendlyName { get; set; }
        public string Mac { get; set; }
    }

    public class GlobalConfiguration
    {
        public string TransportMode { get; set; }
        public string InternalNumberLength { get; set; }
        public string ServerAddress { get; set; }
    }

    public class AutoProvisioning
    {
        public string DeviceIdPlaceholder { get; set; }
        public string DeviceStatusUrl { get; set; }
        public string ProvisioningUrl { get; set; }
        public string Password { get; set; }
        public string Sari { get; set; }
    }

    public class CertificateConfiguration
    {
        public string TrustedCertificatesThumbprint { get; set; }
    }

    public class LdapConfiguration
    {
        public int LdapPort { get; set; }
        public string LdapServerAddress { get; set; }
        public string LdapPassword { get; set; }
    }

    public class CallJournalConfiguration
    {
        public string GetUrl { get; set; }
        public string DeleteUrl { get; set; }
        public string PutAllViewedUrl { get; set; }
        public string DeleteEntryUrl { get; set; }
        public string DeviceIdPlaceholder { get; set; }
        public string EntryIdPlaceholder { get; set; }
    }
}
