/*
 * Wraps CallLog in two serializable layers so the output nests as getCallLogResponse, then
 * CallLogInfo, then CallLog. Each AddCall passes the call down to CallLog.AddCall unchanged.
 */
using System;
using System.Xml.Serialization;
using IpPbx.DCF.Provisioning.Model;

namespace IpPbx.DCF.Provisioning.Ascom.Data
{
    [Serializable]
    [XmlRoot(ElementName="getCallLogResponse")]
    public class CallLogResponse
    {
        [XmlElement(ElementName="CallLogInfo")]
        public CallLogInfo CallLogInfo { get; set; }

        public CallLogResponse ()
        {
            CallLogInfo = new CallLogInfo();
        }

        public void AddCall(Model.Call callEntry)
        {
            CallLogInfo.AddCall(callEntry);
        }
    }

    [Serializable]
    [XmlRoot(ElementName="CallLogInfo")]
    public class CallLogInfo
    {
        [XmlElement(ElementName="CallLog")]
        public CallLog CallLog { get; set; }

        public CallLogInfo()
        {
            CallLog = new CallLog();
        }

        public void AddCall(Model.Call callEntry)
        {
            CallLog.AddCall(callEntry);
        }
    }


}
