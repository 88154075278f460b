// Stand-in for the provisioning server's model assembly (IpPbx.DCF.Provisioning.Model), which
// can't be had here: only the members the Ascom plug-in calls.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace IpPbx.DCF.Provisioning.Model
{
    /// <summary>
    /// What the provisioning server calls on a vendor plug-in that it finds through MEF.
    /// </summary>
    public interface IProvisioningFileBuilder
    {
        string GetMacAddressFromHttpUserAgentString(ILog logger, string userAgent);
        DeviceContext GetDeviceContext(ILog logger, string userAgent, string filename, string ext, IDictionary<string, string> parameters);
        DeviceContext GetLinkedDeviceContext(DeviceContext parentDeviceContext, string ipei, string macAddress, string deviceTypeId, string firmwareVersion);
        Stream GetProvisioning(StreamReader defaultConfigFile, DeviceConfiguration config, DeviceContext deviceContext);
        VelvodexRpsDeviceProvisioning GetRedirectDeviceProvisioning(RedirectDeviceConfig redirectDeviceConfig);
        ProvisioningError GetVendorSpecificError(VelvodexProvisioningError velvodexProvisioningError);
        IDeviceTypeInfo GetDeviceTypeInfo();
        Stream FormatCallJournal(ICollection<Call> calls);
        string GetMacAddressFromSipUserAgentString(string userAgent);
        bool TryParseSipUserAgentString(string userAgent, out SipUserAgentRegExpression sipUserAgentRegExpression, out string deviceTypeId);
        bool IsVendorMacAddress(string macAddress, out bool supportsOpenVpn);
        IEnumerable<string> GetCustomParamterSupportingDeviceIds();
    }

    public interface IDeviceTypeInfo
    {
        ICollection<VendorDeviceInfo> GetSupportedDeviceInfos();
    }

    /// <summary>
    /// The server's logger, handed in with each request.
    /// </summary>
    public interface ILog
    {
        void Trace(TraceLevel level, string method, string message);
        void Trace(Stream stream, DeviceContext deviceContext);
    }
}
