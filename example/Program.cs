// Stands in for the provisioning server, which can't be had here: finds the plug-in through its
// MEF export and answers one device request the way the server would.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using IpPbx.DCF.Provisioning.Model;

namespace IpPbx.DCF.Provisioning.Example
{
    public static class Program
    {
        /// <summary>
        /// Enum values in the JSON data file, such as a call's Direction or a device's DeviceClass,
        /// may be written by name ("Incoming") as well as by number.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Converters = { new JsonStringEnumConverter() } };

        public static int Main(string[] args)
        {
            // The catalog takes every assembly in the output folder, and GetExportedValue throws
            // unless exactly one IProvisioningFileBuilder export is found among them.
            using var container = new CompositionContainer(new DirectoryCatalog(AppContext.BaseDirectory));
            IProvisioningFileBuilder plugin = container.GetExportedValue<IProvisioningFileBuilder>();

            if (args.Length == 1 && args[0] == "devices")
            {
                foreach (VendorDeviceInfo info in plugin.GetDeviceTypeInfo().GetSupportedDeviceInfos())
                {
                    Console.WriteLine($"{info.DeviceTypeId}\t{info.DeviceTypeName}\t{info.DeviceClass}\t{info.DefaultFirmwareVersion}");
                }
                return 0;
            }

            if (args.Length == 2 && args[0] == "sip")
            {
                // The matched pattern is discarded; exit code 1 means the plug-in did not claim
                // the agent.
                if (!plugin.TryParseSipUserAgentString(args[1], out _, out string deviceTypeId))
                {
                    Console.WriteLine("no Ascom agent");
                    return 1;
                }
                Console.WriteLine(deviceTypeId);
                return 0;
            }

            // Every other call needs at least a user agent and a file name; exit code 2 marks
            // wrong usage.
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: \"<HTTP user agent>\" <file> [<data.json>] [name=value ...] | devices | sip \"<SIP user agent>\"");
                return 2;
            }

            var logger = new ConsoleLog();
            string userAgent = args[0];
            // Written to standard error so that standard output carries only the answer to the
            // device.
            Console.Error.WriteLine("MAC: " + plugin.GetMacAddressFromHttpUserAgentString(logger, userAgent));

            // Splits at the last dot: "master.cfg" gives "master" and "cfg", "a.b.xml" gives "a.b"
            // and "xml", and "CallJournal" gives an empty extension.
            int dot = args[1].LastIndexOf('.');
            string filename = dot < 0 ? args[1] : args[1].Substring(0, dot);
            string ext = dot < 0 ? string.Empty : args[1].Substring(dot + 1);
            // Only the first extra argument without '=' is taken as the data file; it stays null
            // when there is none.
            string dataFile = args.Skip(2).FirstOrDefault(a => !a.Contains('='));
            // Splits at the first '=', so "x=a=b" gives key "x" and value "a=b"; a repeated name
            // makes ToDictionary throw.
            var parameters = args.Skip(2).Where(a => a.Contains('=')).ToDictionary(a => a.Substring(0, a.IndexOf('=')), a => a.Substring(a.IndexOf('=') + 1));

            DeviceContext context = plugin.GetDeviceContext(logger, userAgent, filename, ext, parameters);
            // A null context means the plug-in serves no such file, so the server's 404 is shown.
            if (context == null)
            {
                Console.WriteLine("404 Not Found");
                return 1;
            }
            if (context.ProvisioningError != null)
            {
                return Fail(context.ProvisioningError);
            }

            Stream result;
            // For the call journal the data file must hold a JSON array of calls.
            if (context.TemplateFileName == "CallJournal")
            {
                result = plugin.FormatCallJournal(JsonSerializer.Deserialize<List<Call>>(File.ReadAllText(dataFile), JsonOptions));
            }
            else
            {
                // Without a data file the builder gets an empty configuration whose members are
                // all null.
                var config = dataFile == null ? new DeviceConfiguration() : JsonSerializer.Deserialize<DeviceConfiguration>(File.ReadAllText(dataFile), JsonOptions);
                IEnumerable<DeviceConfiguration> linked = config.LinkedDeviceConfigurations ?? new List<DeviceConfiguration>();
                // Keeps only linked devices of the classes the context asks for; each of them must
                // have DeviceInfo set.
                if (context.LinkedDeviceClasses != null)
                {
                    linked = linked.Where(d => context.LinkedDeviceClasses.Contains(d.DeviceInfo.DeviceClass));
                }
                // A device id narrows the list to the linked devices whose IPEI matches it
                // exactly; if none is left, the plug-in's LinkedDeviceNotFound error is reported.
                if (!string.IsNullOrEmpty(context.LinkedDeviceId))
                {
                    linked = linked.Where(d => d.DeviceInfo.Ipei == context.LinkedDeviceId);
                    if (!linked.Any())
                    {
                        return Fail(plugin.GetVendorSpecificError(VelvodexProvisioningError.LinkedDeviceNotFound));
                    }
                }
                // ToList runs the deferred filters once, before the builder sees the collection.
                config.LinkedDeviceConfigurations = linked.ToList();

                // A template missing from the output folder is passed on as a null reader, and a
                // using declaration over null is allowed.
                string templatePath = Path.Combine(AppContext.BaseDirectory, context.TemplateFileName);
                using StreamReader template = File.Exists(templatePath) ? new StreamReader(templatePath) : null;
                result = context.Builder.GetProvisioning(template, config, context);
            }

            // Copying starts at the stream's current position, so the result is rewound first,
            // which needs a seekable stream.
            result.Position = 0;
            using Stream stdout = Console.OpenStandardOutput();
            result.CopyTo(stdout);
            return 0;
        }

        /// <summary>
        /// Prints the numeric status and the message, for example "412 Parameter deviceId not
        /// set!", and returns exit code 1.
        /// </summary>
        private static int Fail(ProvisioningError error)
        {
            Console.WriteLine($"{(int)error.HttpStatusCode} {error.ErrorMessage}");
            return 1;
        }

        /// <summary>
        /// Sends every trace to standard error, which keeps standard output for the file.
        /// </summary>
        private sealed class ConsoleLog : ILog
        {
            public void Trace(TraceLevel level, string method, string message)
            {
                Console.Error.WriteLine($"[{level}] {method}: {message}");
            }

            /// <summary>
            /// Reports only the stream's length without reading it; Length needs a seekable stream.
            /// </summary>
            public void Trace(Stream stream, DeviceContext deviceContext)
            {
                Console.Error.WriteLine($"[trace] {deviceContext.TemplateFileName}: {stream.Length} bytes");
            }
        }
    }
}
