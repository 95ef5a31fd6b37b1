using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using DraneZa.Logger;
using SolreDor.Xml.Eni;
using EsiParser = SolreDor.Xml.Esi.EcEsiFile;

namespace SolreDor.Example
{
    /// <summary>
    /// Host for the jobs of the SolreDor library: creates the library's classes, calls each job's
    /// entry point on the files in esi/ and data/ (next to the program) and prints what comes back:
    /// the result, the engine's notifications, or the exception and the library frames where it
    /// stopped. Output files go to a temporary folder.
    /// </summary>
    internal static class Program
    {
        private const uint VendorId = 0xABC;
        private static readonly uint[] Dio = { 0x11010, 0x10000 }, Drive = { 0x22001, 2 };
        private static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly string Esi = Path.Combine(Dir, "esi", "TwoDevices.xml");
        private static readonly string Out = Path.Combine(Path.GetTempPath(), "SolreDor.Example");
        private static readonly string LogFile = Path.Combine(Out, "SolreDor.log");
        private static long _logRead;

        private static readonly Action[] Jobs =
        {
            ReadDeviceDescriptions, BuildNetwork, WriteNetworkConfiguration, ImportAndReport,
            EepromAndCSource, ReadOtherDescriptions, VersionAndUpdateCheck
        };

        private static int Main(string[] args)
        {
            int job = 0;
            if (args.Length != 1 || (args[0] != "all" && (!int.TryParse(args[0], out job) || job < 1 || job > Jobs.Length)))
            {
                Console.WriteLine("usage: SolreDor.Example <1-" + Jobs.Length + ">|all");
                return 1;
            }
            Directory.CreateDirectory(Out);
            // the library logs the exceptions it catches; they are shown after each step
            LogManager.GlobalLogger.RegisterLogger(new FileLogger(LogFile, false, 0));
            for (int i = 0; i < Jobs.Length; i++)
            {
                if (job == 0 || job == i + 1)
                {
                    Console.WriteLine("Job " + (i + 1) + ": " + Jobs[i].Method.Name);
                    Jobs[i]();
                }
            }
            return 0;
        }

        private static string Data(string name)
        {
            return Path.Combine(Dir, "data", name);
        }

        // 1. ESI file -> vendor, devices (PDOs, sync managers, DC op modes, CoE objects); a malformed file
        private static void ReadDeviceDescriptions()
        {
            foreach (string file in new[] { Esi, Data("example-malformed-esi.xml") })
            {
                string msg;
                int line, pos;
                bool ok = EcEsiManager.IsEsiFile(file, out msg, out line, out pos);
                Console.WriteLine("  EcEsiManager.IsEsiFile(" + Path.GetFileName(file) + ") -> " + ok + (ok ? "" : " (line " + line + ", pos " + pos + ": " + msg + ")"));
            }
            var engine = Engine();
            Step("EcEsiManager.ParseEsiFile", () =>
            {
                using (Stream stream = File.OpenRead(Esi))
                {
                    return Describe(EcEsiManager.Create(engine).ParseEsiFile(stream, Path.GetFileName(Esi)));
                }
            });
            Step("EcEsiFile.Load", () => Load(engine, Esi));
            Step("EcEsiFile.Load(malformed)", () => Load(engine, Data("example-malformed-esi.xml")));
        }

        // 2. network of the two ESI devices: PDO assignment, process image and variables, DC settings
        private static void BuildNetwork()
        {
            Step("network", () =>
            {
                SyvoLioFile app = Network(Dio, Drive);
                SyvoLioSlave drive = app.Device.Slaves[1];
                drive.DcData.Write(new SyvoLioSlaveDc.DcSettings { OpMode = drive.DcData.OpModes.First(m => m.Name == "DC") });
                return string.Join("; ", app.Device.Slaves.Select(s => s.Name + ": PDOs " + string.Join(",", s.PdosData.Pdos.Select(p => "#x" + p.Index.ToString("X4")))
                    + (s.DcData.DcActive ? ", DC " + s.DcData.Settings.OpMode.Name : "")))
                    + " | variables: " + string.Join(", ", app.Device.GetProcessVariables().Select(v => v.Name + " " + v.DataType + " @" + v.Offset));
            });
        }

        // 3. ENI file, behind the licence check
        private static void WriteNetworkConfiguration()
        {
            Step("SyvoLioDevice.GenerateEni", () => Network(Dio, Drive).Device.GenerateEni(Path.Combine(Out, "network.xml")));
            // the check GenerateEni asks first, on its own
            object detail = null;
            Step("SolreDorApp.CheckRestrictions", () => SolreDorApp.CheckRestrictions(2, out detail) + " " + detail);
        }

        // 4. import of a configuration file, then the process-data report
        private static void ImportAndReport()
        {
            string eni = Data("example-network.eni.xml");
            Step("SyvoLioImport.GetImportFormat", () => SyvoLioImport.GetImportFormat(eni));
            Step("SyvoLioImport.ImportEni + GeneratePdi", () =>
            {
                var app = new SyvoLioFile(new Notifications());
                var import = new SyvoLioImport(app.Device);
                bool imported = import.ImportEni(eni, SyvoLioImport.EFormat.EEni);
                return "imported " + imported + ", " + app.Device.Slaves.Count + " slaves, report " + app.Device.GeneratePdi(Path.Combine(Out, "report.txt"));
            });
            // the report writer GeneratePdi creates, on its own
            Step("new EniReportExporter", () => new EniExport.EniReportExporter());
        }

        // 5. EEPROM image and C source for the servo drive
        private static void EepromAndCSource()
        {
            Step("EcEsiToEeprom.CreateFromSlave", () =>
            {
                byte[] image = EcEsiToEeprom.CreateFromSlave(Network(Drive).Device.Slaves[0]);
                File.WriteAllBytes(Path.Combine(Out, "EA-SD200.bin"), image);
                return image.Length + " bytes: " + BitConverter.ToString(image, 0, 16);
            });
            Step("EcEsiToCGenerator.Generate", () => EcEsiToCGenerator.Generate(Network(Drive).Device, Path.Combine(Out, "network.c")));
        }

        // 6. EDS, GSD and IODD files
        private static void ReadOtherDescriptions()
        {
            Step("EcEdsFile.Parse", () =>
            {
                EcEdsFile eds;
                string err;
                return EcEdsFile.Parse(File.ReadAllBytes(Data("example-adapter.eds")), out eds, out err)
                    ? eds.Device.ProdName + ", " + eds.Params.Entries.Length + " parameters" : "false: " + err;
            });
            byte[] gsd = File.ReadAllBytes(Data("example-coupler.gsd"));
            Step("EcGsdFile.IsValid", () => EcGsdFile.IsValid(gsd));
            Step("EcGsdFile.Parse", () =>
            {
                EcGsdFile content;
                string err;
                return EcGsdFile.Parse(gsd, out content, out err) ? content.ModelName + ", " + content.Modules.Length + " modules" : "false: " + err;
            });
            string iodd = Data("example-sensor-IODD1.1.xml");
            Step("EcIoddFile.IsValid", () => EcIoddFile.IsValid(iodd));
            Step("EcIoddFile.Parse", () =>
            {
                EcIoddFile content;
                string err;
                return EcIoddFile.Parse(File.ReadAllBytes(iodd), out content, out err) ? content.DeviceName + ", " + content.Pdos.Length + " PDOs" : "false: " + err;
            });
        }

        // 7. version line and update check
        private static void VersionAndUpdateCheck()
        {
            Step("SolreDorApp.GetCmdLineVersionInfo", () => SolreDorApp.GetCmdLineVersionInfo("SolreDor.Example"));
            Step("EcUpdateChecker.UpdateAvailable", () =>
            {
                string version, link;
                bool found = EcUpdateChecker.UpdateAvailable(out version, out link);
                return found + " " + version + " " + link;
            });
        }

        // the root object with slaves of the ESI devices (product code, revision), in this order
        private static SyvoLioFile Network(params uint[][] devices)
        {
            var app = new SyvoLioFile(new Notifications());
            foreach (uint[] id in devices)
            {
                using (Stream stream = File.OpenRead(Esi))
                {
                    app.Device.AddSlave(app.CreateEsiSlaveFromEsiFile(stream, Path.GetFileName(Esi), VendorId, id[0], id[1], null));
                }
            }
            return app;
        }

        private static SolreDorApp Engine()
        {
            var engine = new SolreDorApp();
            engine.AddNotificationHandler((code, args) => Console.WriteLine("  notification " + code + " " + string.Join(", ", args)));
            return engine;
        }

        private static string Load(SolreDorApp engine, string file)
        {
            var esi = new EsiParser(engine);
            return esi.Load(file) ? Describe(esi) : "false";
        }

        private static string Describe(EsiParser esi)
        {
            return "vendor #x" + esi.EsiFile.Vendor.Id.ToString("X8") + " " + esi.EsiFile.Vendor.Name + ": " + string.Join("; ", esi.Slaves.Select(s =>
                s.Information.Type + " PDOs out " + s.Information.OutputPdos.Count + "/in " + s.Information.InputPdos.Count
                + ", SMs " + s.Information.SyncManagers.Count
                + ", DC op modes " + (s.Information.Dc == null ? 0 : s.Information.Dc.OpModes.Count)
                + ", CoE objects " + s.Information.Profiles.Where(p => p.ObjectDictionary != null).Sum(p => p.ObjectDictionary.Objects.Count)));
        }

        private static void Step<T>(string what, Func<T> call)
        {
            try
            {
                Console.WriteLine("  " + what + " -> " + call());
            }
            catch (Exception e)
            {
                Console.WriteLine("  " + what + " stopped: " + Where(e));
            }
            ShowLog();
        }

        // exception type and the library frames from where it was thrown up to the host's call
        private static string Where(Exception e)
        {
            string text = "";
            for (; e != null; e = e.InnerException)
            {
                var frames = (new StackTrace(e).GetFrames() ?? new StackFrame[0]).Select(f => f.GetMethod())
                    .TakeWhile(m => m.DeclaringType == null || m.DeclaringType.Assembly != Assembly.GetExecutingAssembly());
                string where = string.Join(" <- ", frames.Select(m => (m.DeclaringType == null ? "" : m.DeclaringType.FullName + ".") + m.Name));
                text += (text.Length > 0 ? ", inner " : "") + e.GetType().Name + " at " + (where.Length > 0 ? where : "the call into the library");
            }
            return text;
        }

        // exceptions the library caught and logged: first line and top frames of each
        private static void ShowLog()
        {
            if (!File.Exists(LogFile) || new FileInfo(LogFile).Length == _logRead)
            {
                return;
            }
            string[] lines;
            using (var reader = new StreamReader(File.OpenRead(LogFile)))
            {
                reader.BaseStream.Position = _logRead;
                lines = reader.ReadToEnd().Split('\n');
                _logRead = reader.BaseStream.Length;
            }
            int frames = 0;
            foreach (string line in lines.Select(l => l.TrimEnd()).Where(l => l.Length > 0))
            {
                bool frame = line.TrimStart().StartsWith("at ");
                frames = frame ? frames + 1 : 0;
                if (frames <= 3)
                {
                    string text = line.Trim();
                    int cut = frame ? text.IndexOf(" [0x") : text.IndexOf("[");
                    Console.WriteLine("    logged: " + (frame ? text.Substring(0, cut < 0 ? text.Length : cut) : text.Substring(Math.Max(cut, 0))));
                }
            }
        }

        private class Notifications : SyvoLioFile.IErrorHandler
        {
            public void HandleEniEngineNotification(SolreDorCode code, params object[] args)
            {
                Console.WriteLine("  notification " + code + " " + string.Join(", ", args));
            }
        }
    }
}
