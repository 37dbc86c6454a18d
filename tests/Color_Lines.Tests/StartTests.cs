/*
 * Starts the built game as a separate dotnet process, finds its window through wmctrl, closes it,
 * and checks the exit code and the order of the lines the host printed. Output is gathered line by
 * line on another thread while the test polls for the window. The small Run helper runs one short
 * wmctrl command and returns all of its output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Color_Lines.Tests
{
    /// <summary>
    /// The game as a player starts it: Program hands Activity1 to the host's lifecycle, and the
    /// window is closed through the window manager.
    /// </summary>
    public class StartTests
    {
        static string Run(string program, string arguments)
        {
            // Reads all of the output before WaitForExit, so a full pipe cannot block the child
            // process.
            var process = Process.Start(new ProcessStartInfo(program, arguments) { RedirectStandardOutput = true });
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        [Fact]
        public void The_host_start_asks_consent_places_the_banner_and_removes_it_on_stop()
        {
            // Runs from the test's base directory so Color_Lines.dll is found there.
            var game = Process.Start(new ProcessStartInfo("dotnet", "Color_Lines.dll")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardOutput = true
            });
            var output = new StringWriter();
            // The handler runs on a thread-pool thread, so writes to the shared writer are locked.
            game.OutputDataReceived += (s, e) => { lock (output) output.WriteLine(e.Data); };
            game.BeginOutputReadLine();
            try
            {
                string window = null;
                // Polls up to 100 times at 200 ms, so it waits about 20 s for the window. In
                // wmctrl -lp output, column 0 is the window id and column 2 is the owning process
                // id.
                for (int i = 0; i < 100 && window == null; i++)
                {
                    Thread.Sleep(200);
                    window = Run("wmctrl", "-lp").Split('\n').Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                        .FirstOrDefault(f => f.Length > 2 && f[2] == game.Id.ToString())?[0];
                }
                Assert.NotNull(window);
                Thread.Sleep(2000);
                // -i reads the argument as a numeric window id, and -c asks the window to close
                // rather than killing the process.
                Run("wmctrl", "-i -c " + window);
                Assert.True(game.WaitForExit(30000));
                // The untimed WaitForExit also waits for the redirected output events to finish,
                // so no late lines are lost.
                game.WaitForExit();
            }
            finally
            {
                // Stops the process if an assertion failed before it exited.
                if (!game.HasExited)
                    game.Kill();
            }

            string[] lines = output.ToString().Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
            Assert.Equal(0, game.ExitCode);
            // Ads must be initialised before consent is requested. Two banners must load, and the
            // last banner line must report its removal.
            Assert.True(Array.IndexOf(lines, "ads initialised") < Array.IndexOf(lines, "consent info requested"));
            Assert.Single(lines, "consent form shown");
            Assert.Equal(2, lines.Count(l => l.StartsWith("banner ") && l.EndsWith(" loaded")));
            Assert.EndsWith(" removed", lines.Last(l => l.StartsWith("banner ")));
        }
    }
}
