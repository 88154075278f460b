/*
 * Models handset.xml as a parameter_list of id/value pairs. The enums hold known numeric parameter
 * and menu ids, so their values must stay as written. AddParameter appends copies, and AddKey
 * turns one programmable key into two consecutive parameters.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using IpPbx.DCF.Provisioning.Model;

namespace IpPbx.DCF.Provisioning.Ascom.Data
{
    public enum HandsetMenu
    {
        CentralPhonebook  = 2,
        CallServices = 43
    }

    public enum HandsetParameter
    {
        Language                = 1,
        DateFormat              = 2,
        VoiceMailNumber         = 3,
        SoftkeyLeft_Label       = 56,
        SoftkeyLeft_Function    = 57,
        SoftkeyMiddle_Label     = 58,
        SoftkeyMiddle_Function  = 59,
        SoftkeyRight_Label      = 60,
        SoftkeyRight_Function   = 61,
        NewCall                 = 63,
        EndCall                 = 64,
        SwitchCall              = 65,
        TransferCall            = 66,
        ConferenceCall          = 67,
        Contacts                = 70,
        DTMF                    = 71,
        DeclineCallWaiting      = 72,
        TransferToNew           = 73,
        RKey                    = 76,
        RKeyLabel               = 77,
        DisplayManagementAndLocalPhonebookName = 93
    }

    public enum RKeyFunction
    {
        RKey = 0,
        NotUsed = 19
    }    

    [Serializable]
    [XmlRoot(ElementName = "parameter")]
    public class HandsetEntry
    {
        [XmlElement(ElementName = "id")]
        public int Id { get; set; }

        [XmlElement(ElementName = "value")]
        public string Value { get; set; }
    }

    [Serializable]
    [XmlRoot(ElementName = "parameter_list")]
    public class Handset
    {
        [XmlElement("parameter")]
        public List<HandsetEntry> Parameters { get; set; }

        public Handset()
        {
            Parameters = new List<HandsetEntry>();
        }

        public void AddParameter(HandsetEntry handsetEntry)
        {
            // Appends a new entry rather than the argument, so later edits to the caller's object
            // do not change the list.
            Parameters.Add(new HandsetEntry {Id = handsetEntry.Id, Value = handsetEntry.Value });
        }

        /// <summary>
        /// keyConfiguration must not be null. Only a Favourite key with a non-blank dial number
        /// writes its label and number. Any other key writes empty strings to both ids, so the
        /// slots are still emitted.
        /// </summary>
        public void AddKey(DeviceKey keyConfiguration)
        {
            bool isFunctionActive = keyConfiguration.Function == DeviceKeyFunction.Favourite && !string.IsNullOrWhiteSpace(keyConfiguration.DialNumber);
            // Each key takes two ids starting at 22: KeyIndex 0 uses 22 and 23, and KeyIndex 3
            // uses 28 (label) and 29 (number).
            var keyBaseIndex      = 22 + keyConfiguration.KeyIndex * 2;

            AddParameter(new HandsetEntry { Id = keyBaseIndex,       Value = isFunctionActive ? keyConfiguration.Label       : string.Empty});
            AddParameter(new HandsetEntry { Id = keyBaseIndex + 1,   Value = isFunctionActive ? keyConfiguration.DialNumber : string.Empty });
        }

    }
}
