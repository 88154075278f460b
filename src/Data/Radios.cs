/*
 * Models radios.xml as a radios root holding repeated radio elements, each with a name and mac.
 * AddRadio appends a copy, so later changes to the argument do not alter the list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace IpPbx.DCF.Provisioning.Ascom.Data
{
    [Serializable]
    [XmlRoot(ElementName = "radio")]
    public class Radio
    {
        [XmlElement(ElementName = "name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "mac")]
        public string Mac { get; set; }
    }

    [Serializable]
    [XmlRoot(ElementName = "radios")]
    public class Radios
    {
        [XmlElement("radio")]
        public List<Radio> RadioList { get; set; }

        public Radios()
        {
            RadioList = new List<Radio>();
        }

        public void AddRadio(Radio radio)
        {
            RadioList.Add(new Radio { Name = radio.Name, Mac = radio.Mac});
        }
    }
}
