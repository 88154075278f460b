/*
 * Models dectusers.xml as a root of repeated user elements. AddUser copies each field into a new
 * User. PickupGroup is assigned by reference, so the caller's PickupGroup object is shared with
 * the stored user.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace IpPbx.DCF.Provisioning.Ascom.Data
{

    [Serializable]
    [XmlRoot(ElementName = "dectusers")]
    public class Users
    {
        [XmlElement("user")]
        public List<User> DectUsers { get; set; }

        public Users()
        {
            DectUsers = new List<User>();
        }

        public void AddUser(User user)
        {
            DectUsers.Add(new User
            {
                Number        = user.Number,
                Name          = user.Name,
                AuthUser      = user.AuthUser,
                AuthPwd       = user.AuthPwd,
                Dsp           = user.Dsp,
                Ipei          = user.Ipei,
                PickupGroup   = user.PickupGroup
            });
        }
    }
}
