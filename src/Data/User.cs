/*
 * Represents one user element of dectusers.xml with number, name, credentials, dsp, ipei and an
 * optional nested pickup-group. XmlSerializer omits elements whose values are null.
 */
using System;
using System.Xml.Serialization;

namespace IpPbx.DCF.Provisioning.Ascom.Data
{
    [Serializable]
    [XmlRoot("user")]
    public class User
    {
        [XmlElement(ElementName = "number")]
        public string Number { get; set; }

        [XmlElement(ElementName = "name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "authuser")]
        public string AuthUser { get; set; }

        [XmlElement(ElementName = "authpwd")]
        public string AuthPwd { get; set; }

        [XmlElement(ElementName = "dsp")]
        public string Dsp { get; set; }

        [XmlElement(ElementName = "ipei")]
        public string Ipei { get; set; }

        [XmlElement(ElementName = "pickup-group")]
        public PickupGroup PickupGroup { get; set; }
    }
}
