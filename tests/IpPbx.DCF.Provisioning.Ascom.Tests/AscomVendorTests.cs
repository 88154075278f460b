/*
 * Tests the plug-in by calling it as the server does: it is loaded from its own assembly through
 * MEF, asked for a DeviceContext from a base-station HTTP user agent, and made to render a file
 * through that context's builder. The container is static and built once. The RecordingLog is
 * created anew for every test, because xUnit makes a new class instance per test. BaseStation and
 * Handset build configurations whose values can be traced into the output. Provision joins
 * GetDeviceContext and GetProvisioning, and HandsetParameters turns a handset file into an
 * id-to-value map, so most checks compare plain text, XML element values or map entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using IpPbx.DCF.Provisioning.Model;
using Xunit;

namespace IpPbx.DCF.Provisioning.Ascom.Tests
{
    /// <summary>
    /// Calls the plug-in as the provisioning server does: found through its MEF export, asked for a
    /// device context, then for the file through the context's builder.
    /// </summary>
    public class AscomVendorTests
    {
        /// <summary>
        /// Every test that uses this agent expects MAC "00:01:3E:12:34:56", device type "IPBS2" and
        /// firmware "13.1.2" from it, so the dashes of the MAC come out as colons.
        /// </summary>
        private const string BaseStationAgent = "ascom-IPBS2/13.1.2 (00-01-3E-12-34-56)";
        /// <summary>
        /// Written with spaces; the dectusers file shows it with the spaces removed and cut to
        /// twelve digits, so "00077 0012345 6" becomes "000770012345".
        /// </summary>
        private const string HandsetIpei = "00077 0012345 6";

        /// <summary>
        /// The search pattern limits the catalog to the plug-in assembly, so no other assembly in
        /// the output folder can add a second IProvisioningFileBuilder export and make
        /// GetExportedValue throw.
        /// </summary>
        private static readonly CompositionContainer Container = new CompositionContainer(new DirectoryCatalog(AppContext.BaseDirectory, "IpPbx.DCF.Provisioning.Ascom.dll"));
        private readonly IProvisioningFileBuilder _plugin = Container.GetExportedValue<IProvisioningFileBuilder>();
        private readonly RecordingLog _log = new RecordingLog();

        /// <summary>
        /// The vendor prefix is matched regardless of case ("ASCOM-IPBS3"), and both base-station
        /// types are recognised.
        /// </summary>
        [Theory]
        [InlineData(BaseStationAgent)]
        [InlineData("ASCOM-IPBS3/13.1.2 (00-01-3E-12-34-56)")]
        public void RecognisesBaseStationByHttpUserAgent(string userAgent)
        {
            Assert.Equal("00:01:3E:12:34:56", _plugin.GetMacAddressFromHttpUserAgentString(_log, userAgent));
        }

        /// <summary>
        /// A base station type without a number, a d43 handset and another vendor's prefix each
        /// give a null MAC and a null context.
        /// </summary>
        [Theory]
        [InlineData("ascom-IPBS/1.0 (00-01-3E-12-34-56)")]
        [InlineData("ascom-d43/4.6.7 (00-01-3E-12-34-56)")]
        [InlineData("other-IPBS2/13.1.2 (00-01-3E-12-34-56)")]
        public void IgnoresUnsupportedTypesAndOtherVendors(string userAgent)
        {
            Assert.Null(_plugin.GetMacAddressFromHttpUserAgentString(_log, userAgent));
            Assert.Null(_plugin.GetDeviceContext(_log, userAgent, "master", "cfg", new Dictionary<string, string>()));
        }

        /// <summary>
        /// Each row gives the file, the template name the plug-in derives (filename.ext, or the
        /// bare name when ext is empty, as for CallJournal), its content type, its scope and the
        /// single linked device class it asks for, or null.
        /// </summary>
        [Theory]
        [InlineData("master", "cfg", "master.cfg", "text/html", Scope.Device, null)]
        [InlineData("dectusers", "xml", "dectusers.xml", "application/xml", Scope.Device, DeviceClass.Handset)]
        [InlineData("radios", "xml", "radios.xml", "application/xml", Scope.Device, DeviceClass.Line)]
        [InlineData("handset", "xml", "handset.xml", "application/xml", Scope.Device, null)]
        [InlineData("TrustedCertificates", "pem", "TrustedCertificates.pem", "application/x-pem-file", Scope.DeviceType, null)]
        [InlineData("FirmwareDownloadCert", "pem", "FirmwareDownloadCert.pem", "application/x-pem-file", Scope.Undefined, null)]
        [InlineData("CallJournal", "", "CallJournal", "application/xml", Scope.Device, null)]
        public void SaysWhatEachFileNeeds(string filename, string ext, string templateFileName, string contentType, Scope scope, DeviceClass? linkedClass)
        {
            // deviceID is passed so that the handset row does not fail for a missing parameter.
            DeviceContext context = _plugin.GetDeviceContext(_log, BaseStationAgent, filename, ext, new Dictionary<string, string> { ["deviceID"] = HandsetIpei });

            Assert.Equal(templateFileName, context.TemplateFileName);
            Assert.Equal(contentType, context.WebContentType);
            Assert.Equal(scope, context.Scope);
            // Single also checks that the context asks for exactly one class; ?. maps a context
            // without linked classes to null.
            Assert.Equal(linkedClass, context.LinkedDeviceClasses?.Single());
            Assert.Equal(("00:01:3E:12:34:56", "IPBS2", "13.1.2"), (context.MacAddress, context.DeviceTypeId, context.FirmwareVersion));
            Assert.Null(context.ProvisioningError);
        }

        [Fact]
        public void HandsetFileWithoutDeviceIdIsRejected()
        {
            // Without a deviceID parameter the context still comes back, but it carries an error
            // instead of being null.
            ProvisioningError error = _plugin.GetDeviceContext(_log, BaseStationAgent, "handset", "xml", new Dictionary<string, string>()).ProvisioningError;

            Assert.Equal(HttpStatusCode.PreconditionFailed, error.HttpStatusCode);
            Assert.Equal("Parameter deviceId not set!", error.ErrorMessage);
        }

        /// <summary>
        /// Only the text true, in any case, counts as true; "yes" gives false.
        /// </summary>
        [Theory]
        [InlineData("TRUE", true)]
        [InlineData("yes", false)]
        public void ReadsKeepCredentials(string value, bool keepCredentials)
        {
            DeviceContext context = _plugin.GetDeviceContext(_log, BaseStationAgent, "master", "cfg", new Dictionary<string, string> { ["keepCredentials"] = value });

            Assert.Equal(keepCredentials, context.KeepCredentials);
        }

        [Fact]
        public void UnknownFileGivesNullWithInfoTrace()
        {
            // An unknown file name gives a null context, and Single checks that exactly one trace
            // is logged, at Info level.
            Assert.Null(_plugin.GetDeviceContext(_log, BaseStationAgent, "phonebook", "xml", new Dictionary<string, string>()));
            Assert.Equal(TraceLevel.Info, _log.Levels.Single());
        }

        [Fact]
        public void WritesMasterCfgFromTemplate()
        {
            // The expected text shows the plug-in's mapping. Values are URL-encoded (":" as %3A,
            // "#" as %23, a space as %20). TCP gives TSIP. The non-standard LDAP port 3268 is
            // appended to the host. The device id placeholder "{MAC}" becomes "{VELVODEX-MAC}",
            // and the call journal placeholders become "{VELVODEX-IPEI}" and "{VELVODEX-CALL-ID}".
            // The read URL gains a mostRecent query. Firmware types that are not configured get
            // empty values. IPBS2's boot entries reuse its version and prefix the file name:
            // "ipbs2.bin?v=2" becomes "boot_ipbs2.bin?v=2".
            string masterCfg = Provision("master", "cfg", BaseStation());

            // The trailing empty string makes the expected text end with a newline after the last
            // line.
            Assert.Equal(string.Join("\n",
                "SERVERADDRESS=pbx.local",
                "PROVISIONING_URL=https%3A%2F%2Fprov.local%2F",
                "DEPLOYMENT_PIN=4711",
                "FIRMWARE_STATUS=https%3A%2F%2Fprov.local%2Fstatus%2F%7BVELVODEX-MAC%7D",
                "SARI=123",
                "WEB_ADMIN_PWD=a%231",
                "FRIENDLY_NAME=Base%201",
                "PROTOCOL=TSIP",
                "MAX_INTERNAL_NUMBER_LENGTH=4",
                "TONES=8",
                "LDAP_SERVERADDRESS=ldap.local%3A3268",
                "LDAP_PASSWORD=ldappw",
                "FW_VERSION_D43=4.6.7",
                "FW_URL_D43=https%3A%2F%2Ffw.local%2Fd43.bin",
                "FW_VERSION_D63=", "FW_URL_D63=", "FW_VERSION_D81=", "FW_URL_D81=", "FW_VERSION_D83=", "FW_URL_D83=",
                "FW_VERSION_IPBS2=13.1.2",
                "FW_VERSION_BOOT_IPBS2=13.1.2",
                "FW_URL_IPBS2=https%3A%2F%2Ffw.local%2Fbase%2Fipbs2.bin%3Fv%3D2",
                "FW_URL_BOOT_IPBS2=https%3A%2F%2Ffw.local%2Fbase%2Fboot_ipbs2.bin%3Fv%3D2",
                "FW_VERSION_IPBS3=", "FW_VERSION_BOOT_IPBS3=", "FW_URL_IPBS3=", "FW_URL_BOOT_IPBS3=",
                "LDAP_CERT_THUMBPRINT=ab12",
                "FIRMWARE_CERT_THUMBPRINT=9e99a48a9960b14926bb7f3b02e22da2b0ab7280",
                "SIP_USERNAME=base",
                "SIP_PASSWORD=secret",
                "CALLJOURNAL_READALL=https%3A%2F%2Fcj.local%2F%7BVELVODEX-IPEI%7D%3FmostRecent%3D%7BMAX-COUNT%7D",
                "CALLJOURNAL_DELETEALL=https%3A%2F%2Fcj.local%2F%7BVELVODEX-IPEI%7D%2Fall",
                "CALLJOURNAL_VIEWALL=https%3A%2F%2Fcj.local%2F%7BVELVODEX-IPEI%7D%2Fviewed",
                "CALLJOURNAL_DELETE=https%3A%2F%2Fcj.local%2F%7BVELVODEX-IPEI%7D%2F%7BVELVODEX-CALL-ID%7D",
                ""), masterCfg);
        }

        [Theory]
        [InlineData(389)]
        [InlineData(636)]
        public void MasterCfgLeavesStandardLdapPortsOut(int port)
        {
            DeviceConfiguration config = BaseStation();
            config.LdapConfiguration.LdapPort = port;

            // The newlines on both sides make the check match a whole line, so for ports 389 and
            // 636 the host must stand alone with no port appended.
            Assert.Contains("\nLDAP_SERVERADDRESS=ldap.local\n", Provision("master", "cfg", config));
        }

        [Fact]
        public void MasterCfgGivesSipForUdp()
        {
            DeviceConfiguration config = BaseStation();
            config.GlobalConfiguration.TransportMode = "UDP";

            // UDP gives PROTOCOL=SIP, where TCP in the full master.cfg test gives TSIP.
            Assert.Contains("\nPROTOCOL=SIP\n", Provision("master", "cfg", config));
        }

        [Fact]
        public void WritesDectUsers()
        {
            // The three handsets are logged in, logged out, and a logged-in system phone; all
            // share the same credentials, display name and pickup alert "1".
            DeviceConfiguration config = BaseStation(Handset(HandsetIpei), Handset("0007700654321", loggedIn: false), Handset("0007700111111", systemPhone: true));

            // Each expected row joins the user element's child values with "|" and then adds the
            // pickup-group's audio-alert attribute.
            IEnumerable<XElement> users = XDocument.Parse(Provision("dectusers", "xml", config)).Root.Elements("user");

            // Only the logged-in phone that is not a system phone gets "single-call-notification"
            // and an audio alert of true. The logged-out handset shows LabelUnassigned instead of
            // its display name, and the system phone keeps its name but its alert is false.
            Assert.Equal(new[]
            {
                "|201||pw201|Anna Berg|000770012345|single-call-notification true",
                "|201||pw201|Unassigned|000770065432| false",
                "|201||pw201|Anna Berg|000770011111| false"
            }, users.Select(u => string.Join("|", u.Elements().Select(e => e.Value)) + " " + u.Element("pickup-group").Attribute("audio-alert").Value));
        }

        [Fact]
        public void DectUsersLeaveOutHandsetWithoutIpei()
        {
            // A handset whose IPEI is only whitespace is left out, and an Error-level trace is
            // recorded for it.
            string dectUsers = Provision("dectusers", "xml", BaseStation(Handset(" "), Handset(HandsetIpei)));

            Assert.Single(XDocument.Parse(dectUsers).Root.Elements("user"));
            Assert.Contains(TraceLevel.Error, _log.Levels);
        }

        [Fact]
        public void WritesRadios()
        {
            // The radio has no device class set, which is fine here because Provision passes
            // linked devices to the builder without filtering them by class.
            var radio = new DeviceConfiguration { DeviceInfo = new DeviceInfo { FriendlyName = "Floor 2", Mac = "00:01:3E:AB:CD:EF" } };

            XElement written = XDocument.Parse(Provision("radios", "xml", BaseStation(radio))).Root.Element("radio");

            // The radio's MAC is written without colons: "00:01:3E:AB:CD:EF" becomes
            // "00013EABCDEF".
            Assert.Equal(("Floor 2", "00013EABCDEF"), ((string)written.Element("name"), (string)written.Element("mac")));
        }

        [Fact]
        public void WritesHandsetParameters()
        {
            // Key 0 is a full favourite, key 1 a favourite whose dial number is blank, and key 2 a
            // BLA-list key.
            Dictionary<int, string> parameters = HandsetParameters(Handset(HandsetIpei, keys: new[]
            {
                new DeviceKey { KeyIndex = 0, Function = DeviceKeyFunction.Favourite, Label = "Reception", DialNumber = "100" },
                new DeviceKey { KeyIndex = 1, Function = DeviceKeyFunction.Favourite, Label = "Empty", DialNumber = " " },
                new DeviceKey { KeyIndex = 2, Function = DeviceKeyFunction.BlaList, Label = "Boss", DialNumber = "200" }
            }));

            // For a phone that is not a system phone, ids 63, 64, 66 and 76 get these values and
            // id 67 is not written at all.
            Assert.Equal(("R", "R1", "R4", "R"), (parameters[63], parameters[64], parameters[66], parameters[76]));
            Assert.False(parameters.ContainsKey(67));
            // The German language gives "6" and the date format "dd/mm/yyyy".
            Assert.Equal(("6", "dd/mm/yyyy"), (parameters[1], parameters[2]));
            // Ids 22 to 27 hold only the first favourite's label and number, followed by four
            // empty strings; neither the blank-numbered favourite nor the BLA-list key fills them.
            Assert.Equal(new[] { "Reception", "100", "", "", "", "" }, Enumerable.Range(22, 6).Select(id => parameters[id]));
            Assert.Equal(("LDAP", "2", "...", "2B"), (parameters[58], parameters[59], parameters[60], parameters[61]));
        }

        [Fact]
        public void HandsetSystemPhoneGetsStarCodes()
        {
            Dictionary<int, string> parameters = HandsetParameters(Handset(HandsetIpei, systemPhone: true));

            // A system phone gets these values, and id 67 is written, unlike on an ordinary
            // handset in WritesHandsetParameters.
            Assert.Equal(("*3", "*7", "*8", "*9U#", "", "13"), (parameters[67], parameters[63], parameters[64], parameters[73], parameters[76], parameters[77]));
        }

        [Theory]
        [InlineData(ProvisioningLanguage.EnglishUs, "3", "dd.mm.yyyy")]
        [InlineData(ProvisioningLanguage.TurkishTr, "9", "dd/mm/yyyy")]
        public void HandsetLanguageAndDateFormatFollowLanguage(ProvisioningLanguage language, string handsetLanguage, string dateFormat)
        {
            Dictionary<int, string> parameters = HandsetParameters(Handset(HandsetIpei, language: language));

            // EnglishUs gives "3" with "dd.mm.yyyy", and TurkishTr gives "9" with "dd/mm/yyyy".
            Assert.Equal((handsetLanguage, dateFormat), (parameters[1], parameters[2]));
        }

        [Fact]
        public void FormatsCallJournal()
        {
            // The DateTime has no kind set, and it comes out as "2026-12-01T09:15:00" with no
            // offset.
            var start = new DateTime(2026, 12, 1, 9, 15, 0);
            // Covers an answered incoming call that has been viewed, a missed call with no
            // duration, and an outgoing call.
            var calls = new List<Call>
            {
                new Call { CallId = 1, Direction = CallDirection.Incoming, State = CallState.Active, CallingNumber = "201", CallingName = "Anna", CalledNumber = "202", StartTime = start, Duration = TimeSpan.FromSeconds(90), ViewedAt = start },
                new Call { CallId = 2, Direction = CallDirection.Incoming, State = CallState.Missed, CallingNumber = "203", CallingName = "Carl", CalledNumber = "202", StartTime = start },
                new Call { CallId = 3, Direction = CallDirection.Outgoing, State = CallState.Active, CallingNumber = "202", CalledNumber = "100", CalledName = "Reception", StartTime = start, Duration = TimeSpan.FromSeconds(45) }
            };

            Stream journal = _plugin.FormatCallJournal(calls);
            // The returned stream is rewound before XDocument reads it.
            journal.Position = 0;
            XDocument document = XDocument.Load(journal);

            Assert.Equal("getCallLogResponse", document.Root.Name.LocalName);
            // Each row joins a Call element's child values. Incoming calls show the calling party
            // and outgoing calls the called party, and the state word is answered, missed or
            // outgoing. Durations are ISO 8601 (90 seconds is PT1M30S, and a missing duration is
            // PT0S). The last value is true only when ViewedAt is set.
            Assert.Equal(new[]
            {
                "1 answered 201 Anna 2026-12-01T09:15:00 PT1M30S true",
                "2 missed 203 Carl 2026-12-01T09:15:00 PT0S false",
                "3 outgoing 100 Reception 2026-12-01T09:15:00 PT45S false"
            }, document.Descendants("Call").Select(c => string.Join(" ", c.Elements().Select(e => e.Value))));
        }

        [Fact]
        public void GivesLinkedHandsetItsContext()
        {
            DeviceContext parent = _plugin.GetDeviceContext(_log, BaseStationAgent, "dectusers", "xml", new Dictionary<string, string>());

            // The linked handset gets the parent's builder and file settings, but its own data
            // scope is the parent's LinkedDeviceScope.
            DeviceContext linked = _plugin.GetLinkedDeviceContext(parent, HandsetIpei, "00:01:3E:AA:BB:CC", "d43", "4.6.7");

            Assert.Same(parent.Builder, linked.Builder);
            Assert.Equal((parent.Scope, parent.WebContentType, parent.TemplateFileName, parent.LinkedDeviceScope), (linked.Scope, linked.WebContentType, linked.TemplateFileName, linked.DataScope));
            // The handset's MAC loses its colons, while the IPEI keeps its spaces and the device
            // type id is kept as given.
            Assert.Equal(("00013EAABBCC", HandsetIpei, "d43"), (linked.MacAddress, linked.Ipei, linked.DeviceTypeId));
        }

        [Fact]
        public void ListsSupportedDeviceTypes()
        {
            ICollection<VendorDeviceInfo> infos = _plugin.GetDeviceTypeInfo().GetSupportedDeviceInfos();

            // The order is checked as well: the two base stations come first as Dect, then the
            // four handsets as DectHandset.
            Assert.Equal(new[] { "IPBS2 Dect", "IPBS3 Dect", "d43 DectHandset", "d63 DectHandset", "d81 DectHandset", "d83 DectHandset" }, infos.Select(i => i.DeviceTypeId + " " + i.DeviceClass));
        }

        [Fact]
        public void ParsesSipUserAgent()
        {
            // The vendor check ignores case, so "Ascom" is accepted, and the product group "d63"
            // becomes the device type id.
            Assert.True(_plugin.TryParseSipUserAgentString("Ascom-d63/4.6.7 (1234567)", out _, out string deviceTypeId));
            Assert.Equal("d63", deviceTypeId);
            Assert.False(_plugin.TryParseSipUserAgentString("Other-d63/4.6.7 (1234567)", out _, out _));
        }

        [Theory]
        [InlineData(VelvodexProvisioningError.LinkedDeviceNotFound, "Linked device not found!")]
        [InlineData(VelvodexProvisioningError.NoMasterDeviceFoundInDectSystem, "Linked device not found in dect system!")]
        public void MapsServerErrors(VelvodexProvisioningError serverError, string message)
        {
            ProvisioningError error = _plugin.GetVendorSpecificError(serverError);

            // Both server errors become 412 Precondition Failed, each with its own message.
            Assert.Equal((HttpStatusCode.PreconditionFailed, message), (error.HttpStatusCode, error.ErrorMessage));
        }

        /// <summary>
        /// Always uses the base-station agent with deviceID set and reads the master.cfg template
        /// from the output folder, whichever file is asked for. The configuration goes to the
        /// builder as given, so its linked devices are not filtered by class.
        /// </summary>
        private string Provision(string filename, string ext, DeviceConfiguration config)
        {
            DeviceContext context = _plugin.GetDeviceContext(_log, BaseStationAgent, filename, ext, new Dictionary<string, string> { ["deviceID"] = HandsetIpei });
            using var template = new StreamReader(Path.Combine(AppContext.BaseDirectory, "master.cfg"));
            Stream result = context.Builder.GetProvisioning(template, config, context);
            // The builder's stream is rewound before it is read as text.
            result.Position = 0;
            return new StreamReader(result).ReadToEnd();
        }

        private Dictionary<int, string> HandsetParameters(DeviceConfiguration handset)
        {
            // Maps each parameter's id to its value; a repeated id would make ToDictionary throw.
            return XDocument.Parse(Provision("handset", "xml", BaseStation(handset))).Root.Elements("parameter").ToDictionary(p => (int)p.Element("id"), p => (string)p.Element("value"));
        }

        /// <summary>
        /// Every value here differs from the others, so each can be traced to its line in
        /// master.cfg. Only IPBS2 and d43 firmware is configured, and the linked devices are the
        /// ones passed in, or an empty array.
        /// </summary>
        private static DeviceConfiguration BaseStation(params DeviceConfiguration[] linkedDevices) => new DeviceConfiguration
        {
            DeviceInfo = new DeviceInfo { FriendlyName = "Base 1" },
            GlobalConfiguration = new GlobalConfiguration { TransportMode = "TCP", InternalNumberLength = "4", ServerAddress = "pbx.local" },
            AutoProvisioning = new AutoProvisioning { DeviceIdPlaceholder = "{MAC}", DeviceStatusUrl = "https://prov.local/status/{MAC}", ProvisioningUrl = "https://prov.local/", Password = "4711", Sari = "123" },
            LocalWebAccessPassword = "a#1",
            LanguageAndCultureConfiguration = new LanguageAndCultureConfiguration { Language = ProvisioningLanguage.GermanDe },
            LdapConfiguration = new LdapConfiguration { LdapPort = 3268, LdapServerAddress = "ldap.local", LdapPassword = "ldappw" },
            CertificateConfiguration = new CertificateConfiguration { TrustedCertificatesThumbprint = "ab12" },
            SipCredentials = new SipCredentialsDcf { SipUserName = "base", SipPassword = "secret" },
            CallJournalConfiguration = new CallJournalConfiguration { GetUrl = "https://cj.local/{D}", DeleteUrl = "https://cj.local/{D}/all", PutAllViewedUrl = "https://cj.local/{D}/viewed", DeleteEntryUrl = "https://cj.local/{D}/{E}", DeviceIdPlaceholder = "{D}", EntryIdPlaceholder = "{E}" },
            FirmwareConfigurations = new List<FirmwareConfiguration>
            {
                new FirmwareConfiguration { DeviceTypeId = "IPBS2", DeviceTargetFirmwareVersion = "13.1.2", DeviceFirmwareDownloadUrl = "https://fw.local/base/ipbs2.bin?v=2" },
                new FirmwareConfiguration { DeviceTypeId = "d43", DeviceTargetFirmwareVersion = "4.6.7", DeviceFirmwareDownloadUrl = "https://fw.local/d43.bin" }
            },
            LinkedDeviceConfigurations = linkedDevices
        };

        /// <summary>
        /// Every handset shares the same SIP user "201", display name and pickup alert "1"; the
        /// parameters vary only the IPEI, login state, system phone flag, language and keys, and
        /// keys default to an empty array.
        /// </summary>
        private static DeviceConfiguration Handset(string ipei, bool loggedIn = true, bool systemPhone = false, ProvisioningLanguage language = ProvisioningLanguage.GermanDe, DeviceKey[] keys = null) => new DeviceConfiguration
        {
            DeviceInfo = new DeviceInfo { DeviceClass = DeviceClass.Handset, Ipei = ipei },
            SipCredentials = new SipCredentialsDcf { SipUserName = "201", SipPassword = "pw201" },
            SipConfiguration = new SipConfiguration { UseAsSystemPhone = systemPhone },
            UserConfiguration = new UserConfiguration { LoggedIn = loggedIn, DisplayName = "Anna Berg", CallPickupAlert = "1" },
            LabelConfiguration = new LabelConfiguration { LabelLdapShort = "LDAP", LabelUnassigned = "Unassigned" },
            LanguageAndCultureConfiguration = new LanguageAndCultureConfiguration { Language = language },
            KeyConfiguration = keys ?? new DeviceKey[0]
        };

        /// <summary>
        /// Keeps only the level of each message trace so that tests can count levels; stream traces
        /// are ignored.
        /// </summary>
        private sealed class RecordingLog : ILog
        {
            public readonly List<TraceLevel> Levels = new List<TraceLevel>();

            public void Trace(TraceLevel level, string method, string message) => Levels.Add(level);

            public void Trace(Stream stream, DeviceContext deviceContext)
            {
            }
        }
    }
}
