using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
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

        public PhoneSession(Action<BackendState> prepare = null)
        {
            _servers = BackendHost.Build(new[] { "--urls", "http://127.0.0.1:0" });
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

        /// <summary>Types the lines (commands, or what the browser asks) and returns the screen once the phone has settled.</summary>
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
            Directory.Delete(Data, true);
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
}
