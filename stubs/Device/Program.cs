// The start, standing in for the phone that hosts the app: it does the host's part and no more. It loads the app
// (004), lets the phone stand-in (stubs/Android) create its Application and start its launcher activity, and is the
// phone's screen and touch: after each step it prints what is on screen, and it reads the user's actions from
// standard input, one a line (see Commands.Help). Its browser fetches the pages the app opens (Browser.cs).
//   dotnet run --project stubs/Device [-- --data DIR] [--backend URL] [--location LAT,LNG | --no-location] [--deny-location] [--rooted] [--reset]
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Android.Host;
using Android.OS;

namespace Veltalix.Device
{
    public static class Program
    {
        /// <summary>The servers' address the app is built with (its Configuration.json asset).</summary>
        private const string BuiltInServers = "http://127.0.0.1:5080";

        public static int Main(string[] args)
        {
            var data = Path.Combine(Path.GetTempPath(), "veltalix-device");
            var backend = BuiltInServers;
            var reset = false;
            (double, double)? position = (50.8467, 4.3525);
            for (var i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--data": data = args[++i]; break;
                    case "--backend": backend = args[++i].TrimEnd('/'); break;
                    case "--location":
                        var parts = args[++i].Split(',');
                        position = (double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
                        break;
                    case "--no-location": Phone.LocationEnabled = false; break;
                    case "--deny-location": Phone.LocationPermissionGranted = false; break;
                    case "--rooted": Build.Tags = "test-keys"; break;
                    case "--reset": reset = true; break;
                    default:
                        Console.Error.WriteLine($"unknown option {args[i]}");
                        return 2;
                }
            }

            // The app's files: its local data folder (where the libraries keep their stores) lives in the phone's.
            data = Path.GetFullPath(data);
            if (reset && Directory.Exists(data)) Directory.Delete(data, true);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(data, "local")).FullName);
            Phone.Position = position;

            var app = Assembly.Load("Veltalix.Mobile.TalviDor.Android");
            Phone.AssetOverlayDirectory = PointConfigurationAt(app, backend, Path.Combine(data, "settings"));

            var console = new DeviceConsole(Console.In, Console.Out, Console.IsInputRedirected);
            var browser = new Browser(console);
            var commands = new Commands(console, browser);
            Phone.OtherAppOpened += browser.Opened;
            Phone.Boot(app, data);
            commands.Run();
            return 0;
        }

        /// <summary>The device's setting of the servers' address: a copy of the app's Configuration.json with the
        /// built-in address replaced, which the phone hands the app instead of its own asset.</summary>
        private static string PointConfigurationAt(Assembly app, string backend, string folder)
        {
            using var reader = new StreamReader(app.GetManifestResourceStream("Assets/Configuration.json"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Configuration.json"), reader.ReadToEnd().Replace(BuiltInServers, backend));
            return folder;
        }
    }

    /// <summary>The user's side of the screen: lines in, text out. Piped input is echoed after the prompt, and a line
    /// with a single "&gt;" ends each screen, so a script or a test knows the phone has settled.</summary>
    public sealed class DeviceConsole
    {
        private readonly TextReader _input;
        private readonly TextWriter _output;
        private readonly bool _echo;

        public DeviceConsole(TextReader input, TextWriter output, bool echo)
        {
            _input = input;
            _output = output;
            _echo = echo;
        }

        public string Ask(string prompt)
        {
            _output.Write(prompt);
            _output.Flush();
            var line = _input.ReadLine();
            if (_echo && line != null)
            {
                _output.WriteLine(line);
            }
            return line?.Trim();
        }

        public void Write(string text)
        {
            _output.Write(text);
            _output.Flush();
        }

        public void WriteLine(string text = "")
        {
            _output.WriteLine(text);
            _output.Flush();
        }
    }
}
