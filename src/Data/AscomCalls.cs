/*
 * Builds the XML call journal: CallLog holds AscomCall records serialized as repeated Call
 * elements under a CallLog root. AddCall converts each model Call into one record. It derives a
 * type string from direction and state, and takes the number and name of the remote party.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using IpPbx.DCF.Provisioning.Model;

namespace IpPbx.DCF.Provisioning.Ascom.Data
{
    [Serializable]
    [XmlRoot("Call")]
    public class AscomCall
    {

        [XmlElement("CallId")]
        public string CallId { get; set; }

        [XmlElement("CallType")]
        public string CallType { get; set; }

        [XmlElement("Number")]
        public string Number { get; set; }

        [XmlElement("Name")]
        public string Name { get; set; }

        [XmlElement("Time")]
        public DateTime Time { get; set; }

        /// <summary>
        /// Holds XmlConvert's ISO 8601 duration text, so a 90-second call is written as "PT1M30S".
        /// </summary>
        [XmlElement("Duration",DataType = "duration")]
        public string Duration { get; set; }

        [XmlElement("Viewed")]
        public bool Viewed { get; set; }
    }

    [Serializable]
    [XmlRoot("CallLog")]
    public class CallLog
    {
        /// <summary>
        /// With XmlElement on the list, each entry is emitted directly as a Call element with no
        /// wrapping list element.
        /// </summary>
        [XmlElement("Call")]
        public List<AscomCall> Calls { get; set; }

        public CallLog()
        {
            Calls = new List<AscomCall>();
        }

        /// <summary>
        /// call must not be null. A null Duration is written as zero ("PT0S"), and Viewed is true
        /// exactly when ViewedAt has a value.
        /// </summary>
        public void AddCall(Call call)
        {
            Calls.Add(new AscomCall
            {
                CallId      = call.CallId.ToString(),
                CallType    = MapCallType(call.Direction, call.State),
                Number      = MapNumber(call),
                Name        = MapName(call),
                Time        = call.StartTime,
                Duration    = XmlConvert.ToString(call.Duration ?? TimeSpan.Zero),
                Viewed      = call.ViewedAt != null                           
            });
        }

        /// <summary>
        /// An incoming Active call is "answered", any other incoming state is "missed", and every
        /// non-incoming direction is "outgoing".
        /// </summary>
        private static string MapCallType(CallDirection dir, CallState state)
        {
            if (dir == CallDirection.Incoming && state == CallState.Active)
            {
                return "answered";
            }

            if (dir == CallDirection.Incoming)
            {
                return "missed";
            }

            return "outgoing";
        }

        /// <summary>
        /// Picks the remote party: the caller for incoming calls, the callee for outgoing ones.
        /// Other directions give an empty string even though MapCallType labels them "outgoing".
        /// </summary>
        private static string MapNumber(Call call)
        {
            if (call.Direction == CallDirection.Incoming)
            {
                return call.CallingNumber;
            }
            if (call.Direction == CallDirection.Outgoing)
            {
                return call.CalledNumber;
            }

            return string.Empty;
        }

        private static string MapName(Call call)
        {
            if (call.Direction == CallDirection.Incoming)
            {
                return call.CallingName;
            }
            if (call.Direction == CallDirection.Outgoing)
            {
                return call.CalledName;
            }

            return string.Empty;
        }

    }
}
