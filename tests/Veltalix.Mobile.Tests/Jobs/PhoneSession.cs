using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Android.Host;
using Microsoft.AspNetCore.Builder;
using Xunit;
using Veltalix.Backend;

namespace Veltalix.Mobile.Tests.Jobs
{
    /// <summary>
    /// A user with the phone: the servers' stand-in runs in the test, the phone (stubs/Device) in its own process,
    /// started as README says and driven through its commands; each step gives back the screen it shows.
    /// </summary>
    public sealed class PhoneSession : IDisposable
    {
        private readonly WebApplication _servers;
        private Process _phone;

        /// <summary>The servers' address of the sessions whose app runs in this process: the app reads its configuration
        /// once a process, so each of them finds its servers there.</summary>
        public static readonly string HereServers = "http://127.0.0.1:" + FreePort();

        public PhoneSession(Action<BackendState> prepare = null, string servers = "http://127.0.0.1:0")
        {
            _servers = BackendHost.Build(new[] { "--urls", servers });
            _servers.StartAsync().GetAwaiter().GetResult();
            Servers = BackendHost.State(_servers);
            prepare?.Invoke(Servers);
            Data = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "veltalix-phone-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        public BackendState Servers { get; }

        /// <summary>The phone's storage, kept across restarts of the app.</summary>
        public string Data { get; }

        public string Screen { get; private set; }

        /// <summary>Turns the phone on with the app (again, keeping its data) and returns the first screen.</summary>
        public string Start(params string[] options)
        {
            Stop();
            var info = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
                WorkingDirectory = AppContext.BaseDirectory
            };
            foreach (var argument in new[] { Path.Combine(AppContext.BaseDirectory, "Veltalix.Device.dll"), "--data", Data, "--backend", BackendHost.BaseAddress(_servers) })
            {
                info.ArgumentList.Add(argument);
            }
            foreach (var option in options)
            {
                info.ArgumentList.Add(option);
            }
            _phone = Process.Start(info);
            _phone.ErrorDataReceived += (_, _) => { };
            _phone.BeginErrorReadLine();
            return Read();
        }

        /// <summary>Types one command, with what the browser then asks, and returns the screen once the phone has settled.</summary>
        public string Do(params string[] lines)
        {
            foreach (var line in lines)
            {
                _phone.StandardInput.WriteLine(line);
            }
            _phone.StandardInput.Flush();
            return Read();
        }

        /// <summary>Signs in through the sign-in page, as on the pre-connection screen.</summary>
        public string SignIn(string user = "marie.dubois@example.com", string password = "Veltalix2024") => Do("tap connectButton", user, password);

        /// <summary>Signs in and goes through the onboarding pages to Home.</summary>
        public string SignInToHome(string user = "marie.dubois@example.com", string password = "Veltalix2024")
        {
            SignIn(user, password);
            return FinishOnBoarding();
        }

        /// <summary>Goes through the onboarding pages on screen and taps the last one's finish text.</summary>
        public string FinishOnBoarding()
        {
            for (var page = 0; page < 5 && Screen.Contains("== GenericOnBoardingActivity =="); page++)
            {
                Do(Screen.Contains("finish_textView") ? "tap finish_textView" : "tap next_button");
            }
            return Screen;
        }

        /// <summary>Each command in turn, as the user would; the last screen.</summary>
        public string Steps(params string[] commands)
        {
            foreach (var command in commands)
            {
                Do(command);
            }
            return Screen;
        }

        /// <summary>Turns the phone off and runs the app again in this process, on the phone's data, for the jobs that
        /// have no screen: their view models come from the app's own container. Such tests run alone, in <see cref="InProcess"/>.</summary>
        public void StartHere()
        {
            Stop();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Data, "local"));
            Phone.AssetOverlayDirectory = Path.Combine(Data, "settings");
            Phone.Boot(Assembly.Load("Veltalix.Mobile.TalviDor.Android"), Data);
            Phone.WaitForIdle(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(60));
        }

        public void Stop()
        {
            if (_phone == null)
            {
                return;
            }
            if (!_phone.HasExited)
            {
                _phone.StandardInput.WriteLine("quit");
                if (!_phone.WaitForExit(10000))
                {
                    _phone.Kill(true);
                }
            }
            _phone.Dispose();
            _phone = null;
        }

        public void Dispose()
        {
            Stop();
            _servers.StopAsync().GetAwaiter().GetResult();
            try
            {
                Directory.Delete(Data, true);
            }
            catch (IOException)
            {
                // An app run in this process may still be writing its files.
            }
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private string Read()
        {
            var screen = new StringBuilder();
            var reading = Task.Run(() =>
            {
                string line;
                while ((line = _phone.StandardOutput.ReadLine()) != null && line != ">")
                {
                    screen.AppendLine(line);
                }
            });
            if (!reading.Wait(TimeSpan.FromSeconds(90)))
            {
                throw new TimeoutException("The phone did not settle:\n" + screen);
            }
            Screen = screen.ToString();
            return Screen;
        }
    }

    /// <summary>The tests that run the app in this process: one at a time, and none beside them.</summary>
    [CollectionDefinition(nameof(InProcess), DisableParallelization = true)]
    public sealed class InProcess
    {
    }
}
