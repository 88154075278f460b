/*
 * Serializes a user's pickup-group element as a boolean audio-alert attribute plus text content.
 * NotificationEnabled supplies one such text value.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace IpPbx.DCF.Provisioning.Ascom.Data
{
    [Serializable]
    [XmlRoot("pickup-group")]
    public class PickupGroup
    {
        public const string NotificationEnabled             = "single-call-notification";


        [XmlAttribute(AttributeName = "audio-alert")]
        public bool AudioAlert { get; set; }

        [XmlText]
        public string Notification { get; set; }
    }
}
