// Stand-in for the provisioning server's model assembly (IpPbx.DCF.Provisioning.Model), which
// can't be had here: only the members the Ascom plug-in calls.
using System;
using System.Collections.Generic;
using System.Net;

namespace IpPbx.DCF.Provisioning.Model
{
    /// <summary>
    /// What a plug-in tells the server about one request: which data to load and how to answer.
    /// </summary>
    public class DeviceContext
    {
        public IProvisioningFileBuilder Builder { get; set; }
        public Scope Scope { get; set; }
        public DataScope DataScope { get; set; }
        public string LinkedDeviceId { get; set; }
        public ICollection<DeviceClass> LinkedDeviceClasses { get; set; }
        public DataScope LinkedDeviceScope { get; set; }
        public bool KeepCredentials { get; set; }
        public string WebContentType { get; set; }
        public string Vendor { get; set; }
        public string MacAddress { get; set; }
        public string Ipei { get; set; }
        public string DeviceTypeId { get; set; }
        public string FirmwareVersion { get; set; }
        public string TemplateFileName { get; set; }
        public bool UpdateDevice { get; set; }
        public IDictionary<string, string> Parameters { get; set; }
        public ProvisioningError ProvisioningError { get; set; }
    }

    public class ProvisioningError
    {
        public ProvisioningError(HttpStatusCode httpStatusCode, string errorMessage)
        {
            HttpStatusCode = httpStatusCode;
            ErrorMessage = errorMessage;
        }

        public HttpStatusCode HttpStatusCode { get; }
        public string ErrorMessage { get; }
    }

    public class VendorDeviceInfo
    {
        public string VendorId { get; set; }
        public string VendorName { get; set; }
        public string DeviceTypeName { get; set; }
        public string DeviceTypeId { get; set; }
        public DeviceClass DeviceClass { get; set; }
        public int MaxKeyModuleCount { get; set; }
        public string PictureName { get; set; }
        public int ProgrammableKeysCount { get; set; }
        public ProvisioningEventType ProvisioningEvent { get; set; }
        public string SupportedKeyModules { get; set; }
        public DeviceKeyFunction[] SupportedKeyFunctions { get; set; }
        public string DefaultFirmwareUrl { get; set; }
        public string DefaultFirmwareVersion { get; set; }
        public string DectSystemType { get; set; }
        public bool CheckFirmwareOnRegister { get; set; }
        public bool IsSariRequired { get; set; }
        public int MaxBaseStations { get; set; }
        public int MaxHandsets { get; set; }
        public string CanBeMixedWith { get; set; }
    }

    public class Call
    {
        public int CallId { get; set; }
        public CallDirection Direction { get; set; }
        public CallState State { get; set; }
        public string CallingNumber { get; set; }
        public string CallingName { get; set; }
        public string CalledNumber { get; set; }
        public string CalledName { get; set; }
        public DateTime StartTime { get; set; }
        public TimeSpan? Duration { get; set; }
        public DateTime? ViewedAt { get; set; }
    }

    public class RedirectDeviceConfig
    {
    }

    public class VelvodexRpsDeviceProvisioning
    {
    }

    public enum Scope { Undefined, Device, DeviceType }

    [Flags]
    public enum DataScope
    {
        Undefined = 0,
        None = 1,
        Tones = 2,
        Softkeys = 4,
        RCallKey = 8,
        TaCallKey = 16,
        Settings = 32,
        Users = 64,
        Phonebooks = 128,
        LineSettings = 256,
        DeviceSettings = 512,
        ActiveUser = 1024
    }

    public enum DeviceClass { Dect, DectHandset, Handset, Line }

    public enum ProvisioningEventType { AtStartup }

    public enum DeviceKeyFunction { NoFunction, BlaList, Favourite }

    public enum ProvisioningLanguage { EnglishUs, EnglishGb, GermanDe, FrenchFr, TurkishTr }

    public enum VelvodexProvisioningError { LinkedDeviceNotFound, NoMasterDeviceFoundInDectSystem }

    public enum CallDirection { Incoming, Outgoing }

    public enum CallState { Active, Missed }
}
