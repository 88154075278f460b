/*
 * Turns HTTP and SIP user-agent strings into device contexts, and produces provisioning content
 * for base stations and their linked handsets. A parameterless instance is used for discovery. It
 * parses the user agent, gets request settings from ContextSettings, and builds a DeviceContext
 * whose Builder is a second instance that carries the request's logger. GetProvisioning on that
 * builder chooses by content type and template file name. It either fills $KEY$ tokens in a text
 * template from a dictionary that the Configure* methods build, or serializes a Radios, Users or
 * Handset object to XML. Linked contexts copy most fields from the master context.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using IpPbx.DCF.Provisioning.Ascom.Data;
using IpPbx.DCF.Provisioning.Model;

namespace IpPbx.DCF.Provisioning.Ascom
{
	/// <summary>
	/// Exported for composition; that path uses the parameterless constructor, so _logger stays
	/// null on the exported instance.
	/// </summary>
	[Export(typeof(IProvisioningFileBuilder))]
	public class AscomVendor : IProvisioningFileBuilder, IDeviceTypeInfo
	{
		/// <summary>
		/// Set only through the private constructor, which BuildDeviceContext calls, so only
		/// builders made for a request can log.
		/// </summary>
		private readonly ILog _logger;

		#region Regex
		// e.g. ASCOM-IPBS2/04.12.00.00 (12345)
		private const string HttpUserAgentRegex = "^[ ]*(ascom)\\-([^\\/\\- ]+)\\/([\\d\\\\.]+) \\(([a-fA-F0-9\\-]+)\\)[ ]*$";
		/// <summary>
		/// Matched as prefixes of the parsed phone type, so a type such as "IPBS3xyz" also counts
		/// as supported.
		/// </summary>
		private readonly List<string> _supportedPhoneTypes = new List<string>()
		{
			"IPBS2","IPBS3"
		};
        /// <summary>
        /// Drops an optional "-suffix" after the product name, so a product "IPBS2-A" is reported
        /// as "IPBS2". Only positions 1 to 3 are mapped; the digits in parentheses are matched but
        /// unused.
        /// </summary>
        private readonly SipUserAgentRegExpression _sipUserAgentRegExpression = new SipUserAgentRegExpression()
        {
          RegularExpression = "^[ ]*(ascom)\\-([^\\/\\- ]+)(?:\\-[^\\/]*)?\\/([\\d.]+) \\(([\\d]+)\\)[ ]*$",
          FirmwareVersionPosition = 3,
          ProductNamePosition = 2,
          VendorPosition = 1
        };
		#endregion

		/// <summary>
		/// Fixed value written as FIRMWARE_CERT_THUMBPRINT into every master config, independent of
		/// the device configuration.
		/// </summary>
		private readonly string FirmwareDownloadCertThumbprint = "9e99a48a9960b14926bb7f3b02e22da2b0ab7280";

		public AscomVendor()
		{
		}

		/// <summary>
		/// Used by BuildDeviceContext so that the context's Builder can trace generated content
		/// through GetProvisioning.
		/// </summary>
		private AscomVendor(ILog logger)
		{
			_logger = logger;
		}

		public string GetMacAddressFromHttpUserAgentString(ILog logger, string userAgent)
		{
			// Returns null for an empty agent, a non-matching agent, the wrong vendor or an
			// unsupported phone type, and each of those gives null here.
			UserAgentData userAgentData = GetAscomUserAgentData(userAgent);
			if (userAgentData == null)
			{
				return null;
			}

			return userAgentData.MacAddress;
		}

		public DeviceContext GetDeviceContext(ILog logger, string userAgent, string filename, string ext, IDictionary<string, string> parameters)
		{
			UserAgentData userAgentData = GetAscomUserAgentData(userAgent);
			if (userAgentData == null)
			{
				return null;
			}

			// The MAC reaches this line with colons, because GetAscomUserAgentData turns hyphens
			// into colons. Stripping them gives ContextSettings a bare hex form, e.g.
			// "00:01:3E:12:34:56" becomes "00013E123456".
			ContextSettings contextSettings = ContextSettings.GetContextSettings(userAgentData.MacAddress.Replace(":", ""), filename, ext, parameters);
			if (contextSettings != null)
			{
				return BuildDeviceContext(logger, contextSettings, userAgentData);
			}

			// A null from ContextSettings means the file requested by a recognized device is not
			// one it serves. That is logged as info rather than an error.
			logger.Trace(TraceLevel.Info, nameof(GetDeviceContext), "Unknown Ascom request from " + userAgent + " for file " + filename + "." + ext);

			return null;
		}

		public DeviceContext GetLinkedDeviceContext(DeviceContext parentDeviceContext, string ipei, string macAddress, string deviceTypeId, string firmwareVersion)
		{
			if (parentDeviceContext == null)
			{
				return null;
			}

			// Null or blank MACs pass through unchanged, so no Replace is called on null.
			// Otherwise colons are removed, matching the form used for master contexts.
			string linkedMacAddress = string.IsNullOrWhiteSpace(macAddress) ? macAddress : macAddress.Replace(":", "");
			return BuildLinkedDeviceContext(parentDeviceContext, ipei, linkedMacAddress, deviceTypeId, firmwareVersion);
		}

		private UserAgentData GetAscomUserAgentData(string userAgent)
		{
			if (string.IsNullOrEmpty(userAgent))
			{
				return null;
			}

			// Case-insensitive, so "ASCOM-IPBS2/..." and "ascom-ipbs2/..." both match. The groups
			// are vendor, phone type, version and a hyphenated hex MAC.
			GroupCollection groups = Regex.Match(userAgent, HttpUserAgentRegex, RegexOptions.IgnoreCase).Groups;
			if (groups.Count != 5)
			{
				return null;
			}

			// The fourth group's hyphens become colons, e.g. "00-01-3E-12-34-56" gives
			// "00:01:3E:12:34:56".
			var userAgentData = new UserAgentData(groups[1].Value, groups[2].Value, groups[3].Value, groups[4].Value.Replace("-", ":"));
			// When the pattern does not match, every group value is empty, so this comparison
			// fails and null is returned.
			if (!userAgentData.Vendor.Equals("Ascom", StringComparison.InvariantCultureIgnoreCase))
			{
				return null;
			}

			bool isSupportedPhoneType = _supportedPhoneTypes.Any(x => userAgentData.PhoneType.StartsWith(x, StringComparison.InvariantCultureIgnoreCase));
			if (!isSupportedPhoneType)
			{
				return null;
			}

			return userAgentData;
		}

		public DeviceContext BuildDeviceContext(ILog logger, ContextSettings contextSettings, UserAgentData userAgentData)
		{
			// Everything request-specific comes from contextSettings. Device identity (vendor,
			// MAC, type, firmware) comes from the parsed user agent.
			return new DeviceContext()
			{
				Builder = new AscomVendor(logger),
				Scope = contextSettings.Scope,
				DataScope = contextSettings.DataScope,
				LinkedDeviceId = contextSettings.LinkedDeviceId,
				LinkedDeviceClasses = contextSettings.LinkedDeviceClasses,
				LinkedDeviceScope = contextSettings.LinkedDeviceScope,
				KeepCredentials = contextSettings.KeepCredentials,
				WebContentType = contextSettings.ContentType,
				Vendor = userAgentData.Vendor,
				MacAddress = userAgentData.MacAddress,
				DeviceTypeId = userAgentData.PhoneType,
				FirmwareVersion = userAgentData.Version,
				TemplateFileName = contextSettings.FileName,
				UpdateDevice = contextSettings.UpdateDevice,
				Parameters = contextSettings.Parameters,
				ProvisioningError = contextSettings.ProvisioningError
			};
		}

		public DeviceContext BuildLinkedDeviceContext(DeviceContext masterDeviceContext, string ipei, string macAddress, string deviceTypeId, string firmwareVersion)
		{
			// The linked device's DataScope is the master's LinkedDeviceScope. Its own
			// LinkedDeviceScope is None and its class list is empty, so a linked context does not
			// spawn further linked devices. ProvisioningError is not copied.
			return new DeviceContext()
			{
				Builder = masterDeviceContext.Builder,
				Scope = masterDeviceContext.Scope,
				DataScope = masterDeviceContext.LinkedDeviceScope,
				LinkedDeviceClasses = new List<DeviceClass>(),
				LinkedDeviceScope = DataScope.None,
				WebContentType = masterDeviceContext.WebContentType,
				Vendor = masterDeviceContext.Vendor,
				MacAddress = macAddress,
				Ipei = ipei,
				DeviceTypeId = deviceTypeId,
				FirmwareVersion = firmwareVersion,
				TemplateFileName = masterDeviceContext.TemplateFileName,
				UpdateDevice = masterDeviceContext.UpdateDevice,
				KeepCredentials = masterDeviceContext.KeepCredentials,
				Parameters = masterDeviceContext.Parameters
			};
		}

		public Stream GetProvisioning(StreamReader defaultConfigFile, DeviceConfiguration config, DeviceContext deviceContext)
		{
			var result = new MemoryStream();
			// A content type that is neither text nor XML produces an empty stream.
			if (deviceContext.WebContentType.Equals(ContextSettings.ContentTypeText))
			{
				GetProvisioningTextContent(defaultConfigFile, config, deviceContext, result);
			}
			else if (deviceContext.WebContentType.Equals(ContextSettings.ContentTypeXML))
			{
				GetProvisioningXmlContent(config, deviceContext, result);
			}

			if (_logger != null)
			{
				MemoryStream loggerStream = new MemoryStream();
				// Writing leaves result positioned at its end. It is rewound so the whole
				// generated content is copied into the separate stream handed to the logger.
				result.Position = 0;
				result.CopyTo(loggerStream);
				_logger.Trace(loggerStream, deviceContext);
			}

			return result;
		}

		public VelvodexRpsDeviceProvisioning GetRedirectDeviceProvisioning(RedirectDeviceConfig redirectDeviceConfig)
		{
			return null;
		}

		public ProvisioningError GetVendorSpecificError(VelvodexProvisioningError velvodexProvisioningError)
		{
			// Both linked-device lookup failures map to 412 Precondition Failed. Every other value
			// maps to 500.
			switch (velvodexProvisioningError)
			{
				case VelvodexProvisioningError.LinkedDeviceNotFound:
					return new ProvisioningError(HttpStatusCode.PreconditionFailed, "Linked device not found!");
				case VelvodexProvisioningError.NoMasterDeviceFoundInDectSystem:
					return new ProvisioningError(HttpStatusCode.PreconditionFailed, "Linked device not found in dect system!");
				default:
					return new ProvisioningError(HttpStatusCode.InternalServerError, "Unexpected error!");
			}
		}

		private void GetProvisioningTextContent(StreamReader templateFile, DeviceConfiguration config, DeviceContext deviceContext, Stream stream)
		{
			// Only the master config template gets output. Any other text template name leaves the
			// stream empty.
			if (deviceContext.TemplateFileName.Equals(ContextSettings.MasterConfigFilename))
			{
				var configParams = new Dictionary<string, string>();
				// Each Configure* call adds its keys to one shared dictionary. All of them must
				// run before the template is read, because ReplaceParams applies the full set to
				// each line.
				ConfigureAutoProvisioning(configParams, config);
				ConfigureWebAdministration(configParams, config);
				ConfigureCallSettings(configParams, config);
				ConfigureCulture(configParams, config);
				ConfigureLdap(configParams, config);
				ConfigureFirmware(configParams, config);
				ConfigureCertificate(configParams, config);
				ConfigureSipCredentials(configParams, config);
				ConfigureCallJournal(configParams, config);

				// UTF-8 without a byte-order mark. The writer is flushed rather than disposed, so
				// its buffered text reaches the MemoryStream without closing the stream
				// GetProvisioning returns.
				var writer = new StreamWriter(stream, new UTF8Encoding(false));
				string line;
				while ((line = templateFile.ReadLine()) != null)
				{
					writer.WriteLine(ReplaceParams(line, configParams));
				}
				writer.Flush();
			}
		}

		private void GetProvisioningXmlContent(DeviceConfiguration config, DeviceContext deviceContext, Stream stream)
		{
			// Each known XML template name writes exactly one document. An unknown name writes
			// nothing.
			if (deviceContext.TemplateFileName.Equals(ContextSettings.RadiosXmlFilename))
			{
				Radios radios = GetRadiosConfig(config);
				WriteToStream(stream, radios);
				return;
			}

			if (deviceContext.TemplateFileName.Equals(ContextSettings.UsersXmlFilename))
			{
				Users users = GetUsersConfig(config);
				WriteToStream(stream, users);
				return;
			}

			if (deviceContext.TemplateFileName.Equals(ContextSettings.HandsetXmlFilename))
			{
				Handset handset = GetHandsetConfig(config);
				WriteToStream(stream, handset);
			}
		}

		private Handset GetHandsetConfig(DeviceConfiguration config)
		{
			var handsetConfigFile = new Handset();
			// Only the first linked device shapes the handset file. With no linked devices, an
			// empty Handset is serialized.
			DeviceConfiguration linkedDevice = config.LinkedDeviceConfigurations.FirstOrDefault();
			if (linkedDevice == null)
			{
				return handsetConfigFile;
			}

			LanguageAndCultureConfiguration langConfig = linkedDevice.LanguageAndCultureConfiguration;
			bool isUsedAsSystemPhone = linkedDevice.SipConfiguration.UseAsSystemPhone;
			// System-phone mode uses star codes, e.g. "*7" for a new call. Otherwise R-key
			// sequences such as "R" and "R1" are used. The conference-call entry exists only in
			// system-phone mode.
			if (isUsedAsSystemPhone)
			{
				handsetConfigFile.AddParameter(new HandsetEntry() { Id = (int)HandsetParameter.ConferenceCall, Value = "*3" });
			}
			handsetConfigFile.AddParameter(new HandsetEntry() { Id = (int)HandsetParameter.NewCall, Value = isUsedAsSystemPhone ? "*7" : "R" });
			handsetConfigFile.AddParameter(new HandsetEntry() { Id = (int)HandsetParameter.EndCall, Value = isUsedAsSystemPhone ? "*8" : "R1" });
			handsetConfigFile.AddParameter(new HandsetEntry() { Id = (int)HandsetParameter.SwitchCall, Value = isUsedAsSystemPhone ? "*7" : "R2" });
			handsetConfigFile.AddParameter(new HandsetEntry() { Id = (int)HandsetParameter.TransferCall, Value = isUsedAsSystemPhone ? "*9" : "R4" });
			handsetConfigFile.AddParameter(new HandsetEntry() { Id = (int)HandsetParameter.TransferToNew, Value = isUsedAsSystemPhone ? "*9U#" : "RRU#" });
			handsetConfigFile.AddParameter(new HandsetEntry() { Id = (int)HandsetParameter.RKey, Value = isUsedAsSystemPhone ? "" : "R" });
			// Enum values are written in hexadecimal; a value of 10, for example, would become
			// "A".
			handsetConfigFile.AddParameter(new HandsetEntry() { Id = (int)HandsetParameter.RKeyLabel, Value = isUsedAsSystemPhone ? ((int)RKeyFunction.NotUsed).ToString("X") : ((int)RKeyFunction.RKey).ToString("X") });
			handsetConfigFile.AddParameter(new HandsetEntry() { Id = (int)HandsetParameter.Language, Value = ConvertLanguageToHandsetLanguage(langConfig.Language).ToString("X") });
			handsetConfigFile.AddParameter(new HandsetEntry() { Id = (int)HandsetParameter.DateFormat, Value = ConvertLanguageToDateFormat(langConfig.Language) }); // dateformat: dd.mm.yyyy, dd/mm/yyyy
			handsetConfigFile.AddParameter(new HandsetEntry() { Id = (int)HandsetParameter.VoiceMailNumber, Value = "##10" });
			handsetConfigFile.AddParameter(new HandsetEntry() { Id = (int)HandsetParameter.Contacts, Value = "1" });
			handsetConfigFile.AddParameter(new HandsetEntry() { Id = (int)HandsetParameter.DTMF, Value = "1" });
			handsetConfigFile.AddParameter(new HandsetEntry() { Id = (int)HandsetParameter.DeclineCallWaiting, Value = "R0" });
			// Keys are added after the fixed call parameters and before the softkey entries. That
			// order carries into the serialized XML.
			foreach (DeviceKey deviceKey in linkedDevice.KeyConfiguration)
			{
				handsetConfigFile.AddKey(deviceKey);
			}
			handsetConfigFile.AddParameter(new HandsetEntry() { Id = (int)HandsetParameter.SoftkeyMiddle_Label, Value = linkedDevice.LabelConfiguration.LabelLdapShort });
			handsetConfigFile.AddParameter(new HandsetEntry() { Id = (int)HandsetParameter.SoftkeyMiddle_Function, Value = ((int)HandsetMenu.CentralPhonebook).ToString("X") });
			handsetConfigFile.AddParameter(new HandsetEntry() { Id = (int)HandsetParameter.SoftkeyRight_Label, Value = "..." });
			handsetConfigFile.AddParameter(new HandsetEntry() { Id = (int)HandsetParameter.SoftkeyRight_Function, Value = ((int)HandsetMenu.CallServices).ToString("X") });
			handsetConfigFile.AddParameter(new HandsetEntry() { Id = (int)HandsetParameter.DisplayManagementAndLocalPhonebookName, Value = "1" });

			return handsetConfigFile;
		}

		private Users GetUsersConfig(DeviceConfiguration config)
		{
			var usersConfigFile = new Users();
			foreach (DeviceConfiguration linkedDevice in config.LinkedDeviceConfigurations)
			{
				SipCredentialsDcf sipCredentials = linkedDevice.SipCredentials;
				SipConfiguration sipConfiguration = linkedDevice.SipConfiguration;
				UserConfiguration userConfiguration = linkedDevice.UserConfiguration;
				// Linked devices without an IPEI get no user entry, because the IPEI is the
				// entry's required identifier. They are logged as errors and skipped.
				if (string.IsNullOrWhiteSpace(linkedDevice.DeviceInfo.Ipei))
				{
					_logger.Trace(TraceLevel.Error, nameof(GetUsersConfig), "Ipei undefined --> skip device");
					continue;
				}

				bool isLoggedIn = userConfiguration.LoggedIn;
				usersConfigFile.AddUser(new User()
				{
					Number = "",
					Name = sipCredentials.SipUserName,
					AuthUser = "",
					AuthPwd = sipCredentials.SipPassword,
					Dsp = isLoggedIn ? userConfiguration.DisplayName : linkedDevice.LabelConfiguration.LabelUnassigned,
					Ipei = linkedDevice.DeviceInfo.Ipei.Replace(" ", "").Substring(0, 12), // 12 first digits
					PickupGroup = new PickupGroup()
					{
						AudioAlert = !sipConfiguration.UseAsSystemPhone & isLoggedIn && userConfiguration.CallPickupAlert.Equals("1"),
						Notification = !sipConfiguration.UseAsSystemPhone & isLoggedIn ? PickupGroup.NotificationEnabled : string.Empty
					}
				});
			}

			return usersConfigFile;
		}

		private Radios GetRadiosConfig(DeviceConfiguration config)
		{
			var radiosConfigFile = new Radios();
			foreach (DeviceConfiguration linkedDevice in config.LinkedDeviceConfigurations)
			{
				// Colons are stripped from each linked device's MAC. There is one radio per linked
				// device, in the order of the collection.
				radiosConfigFile.AddRadio(new Radio() { Name = linkedDevice.DeviceInfo.FriendlyName, Mac = linkedDevice.DeviceInfo.Mac.Replace(":", "") });
			}

			return radiosConfigFile;
		}

		public ICollection<VendorDeviceInfo> GetSupportedDeviceInfos() => AscomDevices.GetAll();

		public IDeviceTypeInfo GetDeviceTypeInfo() => this;

		public Stream FormatCallJournal(ICollection<Call> calls)
		{
			var callLogFile = new CallLogResponse();
			// Entries are added in the given order. The XML is written with the same serializer
			// settings as the provisioning files.
			foreach (Call call in calls)
			{
				callLogFile.AddCall(call);
			}

			var stream = new MemoryStream();
			WriteToStream(stream, callLogFile);

			return stream;
		}

		public string GetMacAddressFromSipUserAgentString(string userAgent)
		{
			return string.Empty;
		}

		/// <summary>
		/// Delegates to the SIP pattern defined in this class. The call checks the vendor group
		/// against "Ascom" and returns the device type id through deviceTypeId.
		/// </summary>
		public bool TryParseSipUserAgentString(string userAgent, out SipUserAgentRegExpression sipUserAgentRegExpression, out string deviceTypeId)
		{
			return _sipUserAgentRegExpression.TryParseSipUserAgentStringAndCheckVendor(userAgent, "Ascom", out sipUserAgentRegExpression, out deviceTypeId);
		}

		public bool IsVendorMacAddress(string macAddress, out bool supportsOpenVpn)
		{
			supportsOpenVpn = false;
			return false;
		}

		public IEnumerable<string> GetCustomParamterSupportingDeviceIds() => new List<string>();

		#region CreateConfigFiles

		private void WriteToStream<T>(Stream stream, T data)
		{
			var ns = new XmlSerializerNamespaces();
			// Mapping the namespace to an empty prefix makes it the default namespace, so elements
			// are written without a prefix.
			ns.Add("", "http://velvodex.com");
			var xmlWriterSettings = new XmlWriterSettings() { Indent = true, NamespaceHandling = NamespaceHandling.OmitDuplicates, Encoding = new UTF8Encoding(false) };
			XmlWriter xmlWriter = XmlWriter.Create(stream, xmlWriterSettings);
			var xmlSerializer = new XmlSerializer(typeof(T));
			xmlSerializer.Serialize(xmlWriter, data, ns);
			// Close flushes the XmlWriter. CloseOutput is left at its default of false, so the
			// target stream stays open for the caller.
			xmlWriter.Close();
		}

		private void ConfigureCallSettings(Dictionary<string, string> configParams, DeviceConfiguration config)
		{
			// A transport mode of exactly "TCP" gives "TSIP". Any other value, including lowercase
			// "tcp", gives "SIP".
			SetParam(configParams, "PROTOCOL", config.GlobalConfiguration.TransportMode.Equals("TCP") ? "TSIP" : "SIP");
			SetParam(configParams, "MAX_INTERNAL_NUMBER_LENGTH", config.GlobalConfiguration.InternalNumberLength);
		}

		private void ConfigureCulture(Dictionary<string, string> configParams, DeviceConfiguration config)
		{
			SetParam(configParams, "TONES", ConvertLanguageToTone(config.LanguageAndCultureConfiguration.Language));
		}

		private void ConfigureAutoProvisioning(Dictionary<string, string> configParams, DeviceConfiguration config)
		{
			string deviceIdPlaceholder = config.AutoProvisioning.DeviceIdPlaceholder;
			string velvodexMacPlaceholder = "{VELVODEX-MAC}";
			// The device-id placeholder in the status URL is swapped for the "{VELVODEX-MAC}"
			// token in the config.
			string firmwareStatus = config.AutoProvisioning.DeviceStatusUrl.Replace(deviceIdPlaceholder, velvodexMacPlaceholder);

			SetParam(configParams, "SERVERADDRESS", config.GlobalConfiguration.ServerAddress);
			SetParam(configParams, "PROVISIONING_URL", config.AutoProvisioning.ProvisioningUrl);
			SetParam(configParams, "DEPLOYMENT_PIN", config.AutoProvisioning.Password);
			SetParam(configParams, "FIRMWARE_STATUS", firmwareStatus);
			SetParam(configParams, "SARI", config.AutoProvisioning.Sari);
		}

		private void ConfigureSipCredentials(Dictionary<string, string> configParams, DeviceConfiguration config)
		{
			SipCredentialsDcf sipCredentials = config.SipCredentials;
			SetParam(configParams, "SIP_USERNAME", sipCredentials.SipUserName);
			SetParam(configParams, "SIP_PASSWORD", sipCredentials.SipPassword);
		}

		private void ConfigureWebAdministration(Dictionary<string, string> configParams, DeviceConfiguration config)
		{
			SetParam(configParams, "WEB_ADMIN_PWD", config.LocalWebAccessPassword);
			SetParam(configParams, "FRIENDLY_NAME", config.DeviceInfo.FriendlyName);
		}

		private void ConfigureCertificate(Dictionary<string, string> configParams, DeviceConfiguration config)
		{
			SetParam(configParams, "LDAP_CERT_THUMBPRINT", config.CertificateConfiguration.TrustedCertificatesThumbprint);
			SetParam(configParams, "FIRMWARE_CERT_THUMBPRINT", FirmwareDownloadCertThumbprint);
		}

		private void ConfigureLdap(Dictionary<string, string> configParams, DeviceConfiguration config)
		{
			// For the two standard ports only the address is written, and a null address becomes
			// an empty string. Any other port is appended, e.g. port 3268 gives "<address>:3268".
			if (config.LdapConfiguration.LdapPort == 389 || config.LdapConfiguration.LdapPort == 636)
			{
				// LDAPS 636 and LDAP 389 is not part of the server address
				SetParam(configParams, "LDAP_SERVERADDRESS", config.LdapConfiguration.LdapServerAddress ?? "");
			}
			else
			{
				SetParam(configParams, "LDAP_SERVERADDRESS", $"{config.LdapConfiguration.LdapServerAddress}:{config.LdapConfiguration.LdapPort}");
			}

			SetParam(configParams, "LDAP_PASSWORD", config.LdapConfiguration.LdapPassword);
		}

		private void ConfigureFirmware(Dictionary<string, string> configParams, DeviceConfiguration config)
		{
			// Versions and URLs for each device family are looked up by device type id from the
			// configured firmware entries.
			AscomFirmwareSet ascomFirmwareSet = CreateAscomFirmwareSet(config.FirmwareConfigurations);
			SetParam(configParams, "FW_VERSION_D43", ascomFirmwareSet.GetVersion("d43"));
			SetParam(configParams, "FW_VERSION_D63", ascomFirmwareSet.GetVersion("d63"));
			SetParam(configParams, "FW_VERSION_D81", ascomFirmwareSet.GetVersion("d81"));
			SetParam(configParams, "FW_VERSION_D83", ascomFirmwareSet.GetVersion("d83"));
			SetParam(configParams, "FW_URL_D43", ascomFirmwareSet.GetUrl("d43"));
			SetParam(configParams, "FW_URL_D63", ascomFirmwareSet.GetUrl("d63"));
			SetParam(configParams, "FW_URL_D81", ascomFirmwareSet.GetUrl("d81"));
			SetParam(configParams, "FW_URL_D83", ascomFirmwareSet.GetUrl("d83"));

			SetParam(configParams, "FW_VERSION_IPBS2", ascomFirmwareSet.GetVersion("IPBS2"));
			// The BOOT version keys are filled with the same GetVersion lookup as the application
			// version. Only the boot URL uses a separate lookup.
			SetParam(configParams, "FW_VERSION_BOOT_IPBS2", ascomFirmwareSet.GetVersion("IPBS2"));
			SetParam(configParams, "FW_URL_IPBS2", ascomFirmwareSet.GetUrl("IPBS2"));
			SetParam(configParams, "FW_URL_BOOT_IPBS2", ascomFirmwareSet.GetBootUrl("IPBS2"));

			SetParam(configParams, "FW_VERSION_IPBS3", ascomFirmwareSet.GetVersion("IPBS3"));
			SetParam(configParams, "FW_VERSION_BOOT_IPBS3", ascomFirmwareSet.GetVersion("IPBS3"));
			SetParam(configParams, "FW_URL_IPBS3", ascomFirmwareSet.GetUrl("IPBS3"));
			SetParam(configParams, "FW_URL_BOOT_IPBS3", ascomFirmwareSet.GetBootUrl("IPBS3"));
		}

		private void ConfigureCallJournal(Dictionary<string, string> configParams, DeviceConfiguration config)
		{
			CallJournalConfiguration cjc = config.CallJournalConfiguration;
			// Each journal URL has its device-id and entry-id placeholders replaced by the IPEI
			// and call-id tokens. The read-all URL also gets a mostRecent query carrying a
			// max-count token.
			string readAll = ReplaceCallJournalPlaceholder(cjc.GetUrl, cjc);
			string deleteAll = ReplaceCallJournalPlaceholder(cjc.DeleteUrl, cjc);
			string viewAll = ReplaceCallJournalPlaceholder(cjc.PutAllViewedUrl, cjc);
			string delete = ReplaceCallJournalPlaceholder(cjc.DeleteEntryUrl, cjc);
			SetParam(configParams, "CALLJOURNAL_READALL", readAll + "?mostRecent={MAX-COUNT}");
			SetParam(configParams, "CALLJOURNAL_DELETEALL", deleteAll);
			SetParam(configParams, "CALLJOURNAL_VIEWALL", viewAll);
			SetParam(configParams, "CALLJOURNAL_DELETE", delete);
		}

		/// <summary>
		/// Every value goes through URI escaping, and null becomes an empty string. Since "$" is
		/// escaped to "%24", a value cannot form a new $KEY$ token for a later replacement in
		/// ReplaceParams.
		/// </summary>
		private void SetParam(Dictionary<string, string> configParams, string param, string value)
		{
			// Special letters such as the pound sign (#) have to be encoded
			configParams[param] = value != null ? Uri.EscapeDataString(value) : string.Empty;
		}

		/// <summary>
		/// Replaces every "$KEY$" occurrence in the line, e.g. "$SARI$" becomes the escaped SARI
		/// value. Tokens with no dictionary entry stay unchanged.
		/// </summary>
		private string ReplaceParams(string line, Dictionary<string, string> configParams)
		{
			string configLine = line;
			foreach (KeyValuePair<string, string> configParam in configParams)
			{
				configLine = configLine.Replace("$" + configParam.Key + "$", configParam.Value);
			}

			return configLine;
		}
		#endregion
		#region
		/// <summary>
		/// Turkish, British English, German, US English and French have their own values. Every
		/// other language falls back to the US English value.
		/// </summary>
		private string ConvertLanguageToTone(ProvisioningLanguage language)
		{
			switch (language)
			{
				case ProvisioningLanguage.TurkishTr: return "12";
				case ProvisioningLanguage.EnglishGb: return "3";
				case ProvisioningLanguage.GermanDe: return "8";
				case ProvisioningLanguage.EnglishUs: return "15";
				case ProvisioningLanguage.FrenchFr: return "4";
				default: return "15";
			}
		}

		/// <summary>
		/// Unlisted languages fall back to the US English value. GetHandsetConfig writes the result
		/// in hexadecimal.
		/// </summary>
		private int ConvertLanguageToHandsetLanguage(ProvisioningLanguage language)
		{
			switch (language)
			{
				case ProvisioningLanguage.TurkishTr: return 9;
				case ProvisioningLanguage.EnglishGb: return 0;
				case ProvisioningLanguage.GermanDe: return 6;
				case ProvisioningLanguage.EnglishUs: return 3;
				case ProvisioningLanguage.FrenchFr: return 7;
				default: return 3;
			}
		}

		/// <summary>
		/// Unlisted languages get the same format as US English.
		/// </summary>
		private string ConvertLanguageToDateFormat(ProvisioningLanguage language)
		{
			switch (language)
			{
				case ProvisioningLanguage.TurkishTr: return "dd/mm/yyyy";
				case ProvisioningLanguage.EnglishGb: return "dd/mm/yyyy";
				case ProvisioningLanguage.GermanDe: return "dd/mm/yyyy";
				case ProvisioningLanguage.EnglishUs: return "dd.mm.yyyy";
				case ProvisioningLanguage.FrenchFr: return "dd/mm/yyyy";
				default: return "dd.mm.yyyy";
			}
		}

		/// <summary>
		/// One entry per firmware configuration, keeping device type id, target version and
		/// download URL. An empty collection gives an empty set.
		/// </summary>
		private AscomFirmwareSet CreateAscomFirmwareSet(ICollection<FirmwareConfiguration> firmwareConfigurations)
		{
			var ascomFirmwareSet = new AscomFirmwareSet();
			foreach (FirmwareConfiguration firmwareConfiguration in firmwareConfigurations)
			{
				ascomFirmwareSet.FirmwareEntries.Add(new AscomFirmwareEntry(firmwareConfiguration.DeviceTypeId, firmwareConfiguration.DeviceTargetFirmwareVersion, firmwareConfiguration.DeviceFirmwareDownloadUrl));
			}

			return ascomFirmwareSet;
		}

		#region Call Journal
		/// <summary>
		/// Both placeholders are replaced wherever they occur in the URL. The placeholder strings
		/// come from the call-journal configuration itself.
		/// </summary>
		private string ReplaceCallJournalPlaceholder(string urlWithVelvodexPlaceholder, CallJournalConfiguration callJournalConfiguration)
		{
			return urlWithVelvodexPlaceholder
				.Replace(callJournalConfiguration.DeviceIdPlaceholder, "{VELVODEX-IPEI}")
				.Replace(callJournalConfiguration.EntryIdPlaceholder, "{VELVODEX-CALL-ID}");
		}
		#endregion

		#endregion
	}
}
