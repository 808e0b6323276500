/*
 * Test harness for running the built server and phone as separate processes. Build walks up from
 * the test output to the checkout holding LorvoNia.sln and reads the build configuration from the
 * test output's path. ServerFixture starts the server DLL on a free loopback port and polls it
 * until it answers. PhoneRun starts one phone, types the commands on its standard input, and
 * returns everything it printed. The helpers cut that output at lines starting with "> " followed
 * by a command and read the numbered rows of printed lists.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace LorvoNia.Tests
{
    /// <summary>
    /// Finds the built server and phone of this checkout, in the configuration the tests were built in.
    /// </summary>
    static class Build
    {
        public static readonly string Root = FindRoot();
        /// <summary>
        /// The base directory is like ".../bin/Debug/net10.0/": with the trailing slash trimmed,
        /// its parent's name is the configuration, here "Debug".
        /// </summary>
        public static readonly string Configuration = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/')).Parent.Name;

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "LorvoNia.sln")))
                dir = dir.Parent;
            return dir.FullName;
        }

        /// <summary>
        /// For example, Dll("Server") gives Root/stubs/Server/bin/Debug/net10.0/Server.dll when the
        /// tests were built in Debug.
        /// </summary>
        public static string Dll(string project) => Path.Combine(Root, "stubs", project, "bin", Configuration, "net10.0", project + ".dll");

        public static string NewFolder()
        {
            var path = Path.Combine(Path.GetTempPath(), "lorvonia-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    }

    /// <summary>The server replacement, started on a free 127.0.0.1 port with its own data.</summary>
    public class ServerFixture : IDisposable
    {
        readonly Process process;
        public string Url { get; }

        public ServerFixture()
        {
            // Port 0 lets the system pick a free port; the listener is stopped at once so the
            // server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = $"http://127.0.0.1:{port}";
            process = Process.Start(new ProcessStartInfo("dotnet", $"\"{Build.Dll("Server")}\" --urls {Url}")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
            // Both redirected streams are read and dropped so the server never stalls on a full
            // pipe.
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            using var client = new HttpClient();
            // Polls up to 300 times, 100 ms apart (about 30 seconds), until GET / returns a
            // success status.
            for (var i = 0; i < 300; i++)
            {
                try
                {
                    client.GetStringAsync(Url + "/").Wait();
                    return;
                }
                catch (Exception)
                {
                    Thread.Sleep(100);
                }
            }
            throw new InvalidOperationException("the server did not start");
        }

        public string Get(string path)
        {
            using var client = new HttpClient();
            return client.GetStringAsync(Url + path).Result;
        }

        public void Dispose()
        {
            // Kills the whole process tree; an already exited process throws
            // InvalidOperationException, which is ignored.
            try { process.Kill(true); } catch (InvalidOperationException) { }
        }
    }

    /// <summary>
    /// One run of the phone stand-in: the app started against the server, the commands typed one a
    /// line, and everything the phone printed. A phone keeps its settings in its own folder.
    /// </summary>
    public static class PhoneRun
    {
        public static string Run(string serverUrl, string settingsFolder, string commands, string gps = null, bool offline = false)
        {
            var phone = $"\"{Build.Dll("Phone")}\" {serverUrl}";
            // Offline runs go through unshare -n, a fresh network namespace with no interface up
            // apart from loopback.
            var start = offline ? new ProcessStartInfo("unshare", "-n dotnet " + phone) : new ProcessStartInfo("dotnet", phone);
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            start.StandardOutputEncoding = Encoding.UTF8;
            start.Environment["XDG_CONFIG_HOME"] = settingsFolder;
            if (gps != null)
                start.Environment["GEOLOCATOR_POSITION"] = gps;
            using var process = Process.Start(start);
            // Reading starts before the input is written, so a phone that prints a lot cannot
            // block on a full output pipe.
            var output = process.StandardOutput.ReadToEndAsync();
            // Carriage returns are dropped so every command line ends in a bare "\n"; closing the
            // input ends the phone.
            process.StandardInput.Write(commands.Replace("\r", ""));
            process.StandardInput.Close();
            if (!process.WaitForExit(180000))
                process.Kill(true);
            return output.Result;
        }

        /// <summary>The part printed after the command (its last time, or its time number nth from 0), up to the next command.</summary>
        public static string After(string output, string command, int nth = -1)
        {
            // With nth -1 the last match is used; with nth 1, i=0 finds the first match from 0 and
            // i=1 the next one after it.
            var start = output.LastIndexOf("> " + command + "\n", StringComparison.Ordinal);
            for (var i = 0; nth >= 0 && i <= nth; i++)
                start = output.IndexOf("> " + command + "\n", i == 0 ? 0 : start + 1, StringComparison.Ordinal);
            Assert.True(start >= 0, "no command " + command + " in:\n" + output);
            var end = output.IndexOf("\n> ", start + 1, StringComparison.Ordinal);
            return end < 0 ? output.Substring(start) : output.Substring(start, end - start);
        }

        /// <summary>The number of the row of a printed list that holds the text.</summary>
        public static int Row(string screen, string text)
        {
            // Rows look like "  3: text"; First throws when no row holds the text.
            var match = Regex.Matches(screen, @"^ +(\d+): (.*)$", RegexOptions.Multiline).Cast<Match>()
                .First(m => m.Groups[2].Value.Contains(text));
            return int.Parse(match.Groups[1].Value);
        }

        /// <summary>
        /// Unlike Row, only rows indented by exactly four spaces are counted.
        /// </summary>
        public static int RowCount(string screen) => Regex.Matches(screen, @"^    \d+: ", RegexOptions.Multiline).Count;
    }
}
