// Stand-in for the provisioning server's model assembly (IpPbx.DCF.Provisioning.Model), which
// can't be had here: only the members the Ascom plug-in calls.
using System;
using System.Text.RegularExpressions;

namespace IpPbx.DCF.Provisioning.Model
{
    /// <summary>
    /// A vendor's pattern for SIP user agents and the positions of its groups.
    /// </summary>
    public class SipUserAgentRegExpression
    {
        public string RegularExpression { get; set; }
        public int VendorPosition { get; set; }
        public int ProductNamePosition { get; set; }
        public int FirmwareVersionPosition { get; set; }

        /// <summary>
        /// True when the pattern matches the user agent (ignoring case) and its vendor group is the
        /// given vendor; the device type id is then the product name group.
        /// </summary>
        public bool TryParseSipUserAgentStringAndCheckVendor(string userAgent, string vendor, out SipUserAgentRegExpression sipUserAgentRegExpression, out string deviceTypeId)
        {
            sipUserAgentRegExpression = null;
            deviceTypeId = null;
            Match match = Regex.Match(userAgent, RegularExpression, RegexOptions.IgnoreCase);
            if (!match.Success || !match.Groups[VendorPosition].Value.Equals(vendor, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            sipUserAgentRegExpression = this;
            deviceTypeId = match.Groups[ProductNamePosition].Value;
            return true;
        }
    }
}
