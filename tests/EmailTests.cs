/*
 * Runs a Python smtpd DebuggingServer on a free loopback port for each test, collects what it
 * prints, and publishes the port in the SMTP_PORT environment variable once the server accepts
 * connections. The test completes the last task, sends the popup an empty, a malformed and a valid
 * address, and polls the printed output for the delivered message.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Example;
using MiteTix;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Job 22: the crossroad popup e-mails the typed address through an SMTP server on this machine.</summary>
    public class EmailTests : EngineTest
    {
        readonly StringBuilder _received = new StringBuilder();
        readonly Process _server;

        public EmailTests()
        {
            // Binding port 0 lets the system pick a free port, and the listener is stopped at once
            // so the server process can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // DebuggingServer prints each message it receives to standard output, and -u stops
            // Python from buffering those lines, so they reach the handler as they are written.
            var start = new ProcessStartInfo("python3", "-u -m smtpd -n -c DebuggingServer 127.0.0.1:" + port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            _server = Process.Start(start);
            // The handler runs on a reader thread while the test reads the buffer, so both sides
            // lock it.
            _server.OutputDataReceived += (sender, e) => { lock (_received) _received.AppendLine(e.Data); };
            _server.BeginOutputReadLine();
            _server.BeginErrorReadLine();
            Until(() => Listening(port), "the SMTP server to listen");
            Environment.SetEnvironmentVariable("SMTP_PORT", port.ToString());
        }

        public override void Dispose()
        {
            _server.Kill();
            base.Dispose();
        }

        static bool Listening(int port)
        {
            try
            {
                // A connection succeeds only once the server listens; a refused one throws
                // SocketException, which counts as not ready yet.
                using (new TcpClient("127.0.0.1", port)) return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// Steps the engine between checks so that frame-driven work, such as the send and the
        /// popup closing, keeps moving while the test waits; after 20 seconds the assertion fails
        /// the test.
        /// </summary>
        static void Until(Func<bool> done, string what)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), "timed out waiting for " + what);
                EngineHost.Step();
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void PopupAfterTheLastTaskSendsTheTypedAddressToTheCompany()
        {
            LoadSim();
            Assert.False(Shown("CrossroadEmail"));
            TaskController.instance.taskCompleted[Scenes.LastTask] = true;
            EngineHost.Step();
            Assert.True(Shown("CrossroadEmail") && Shown("Background"));

            Run("button Send");
            Assert.True(Shown("Info"));
            Assert.False(Shown("Error"));

            Run("type Email not-an-address", "button Send");
            Assert.True(Shown("Error"));
            Assert.False(Shown("Info"));

            Run("type Email user@example.com", "button Send");
            Until(() => !Shown("CrossroadEmail"), "the send to complete");
            Assert.False(Shown("Background"));
            Until(() => { lock (_received) return _received.ToString().Contains("User e-mail: user@example.com"); }, "the e-mail");
            string mail;
            lock (_received) mail = _received.ToString();
            Assert.Contains("To: company@localhost", mail);
            Assert.Contains("From: simulator@localhost", mail);

            // Extra frames show that the popup stays closed even though the last task is still
            // marked complete.
            EngineHost.Step(3);
            Assert.False(Shown("CrossroadEmail"));
        }
    }
}
