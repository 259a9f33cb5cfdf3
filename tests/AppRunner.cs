/*
 * Starts a built program as a child `dotnet` process, types commands on its standard input and
 * returns its standard output, failing on a timeout or a nonzero exit code. RepoRoot and
 * Configuration find the program's DLL next to the solution, in the same build configuration as
 * the tests. A settings dictionary becomes a temporary JSON overlay named by TIZEN_SETTINGS, and a
 * startup hook is set through DOTNET_STARTUP_HOOKS. Input holding " until " goes through
 * TypeUntil, which reads the output as it arrives and strips its own dumps. Screens and Focused
 * parse the blocks that each `dump` prints between `== screen` and `--`.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace Tests
{
    /// <summary>Runs a built program the way the README does: commands on standard input, standard output back.</summary>
    public static class AppRunner
    {
        /// <summary>
        /// Walks up from the test binaries' folder until a folder holds FrontEnd.sln, and throws
        /// once the parent chain runs out.
        /// </summary>
        public static string RepoRoot
        {
            get
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (dir != null && !File.Exists(Path.Combine(dir.FullName, "FrontEnd.sln")))
                {
                    dir = dir.Parent;
                }
                return dir?.FullName ?? throw new InvalidOperationException("FrontEnd.sln not found");
            }
        }

        /// <summary>
        /// Picks Release only when the test's own path has a Release folder segment, so tests built
        /// in Release run Release builds of the programs.
        /// </summary>
        private static string Configuration => AppContext.BaseDirectory.Contains($"{Path.DirectorySeparatorChar}Release{Path.DirectorySeparatorChar}") ? "Release" : "Debug";

        /// <param name="folder">the program's project folder, e.g. 014_QuickLaunch</param>
        /// <param name="settings">settings that the device starts with, over stubs/Tizen/settings.json</param>
        /// <param name="afterPause">commands typed after `pauseMs` of real time (for the code's real-time timers)</param>
        /// <param name="startupHook">an assembly with a `StartupHook` class that the program loads before its Main</param>
        public static string Run(string folder, string program, string input, string args = "", IDictionary<string, object> settings = null, string afterPause = null, int pauseMs = 0, string startupHook = null)
        {
            // For example, folder 005_comquavilortvAccountNudgeService and program
            // AccountNudgeService give
            // <root>/005_comquavilortvAccountNudgeService/bin/Debug/net10.0/AccountNudgeService.dll.
            string dll = Path.Combine(RepoRoot, folder, "bin", Configuration, "net10.0", program + ".dll");
            // Only the DLL path is quoted; args is appended as is, so its spaces separate the
            // arguments.
            var psi = new ProcessStartInfo("dotnet", $"\"{dll}\" {args}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            string overlay = null;
            if (settings != null)
            {
                overlay = Path.GetTempFileName();
                // Strings are wrapped in quotes as they are, bools are written in lower case and
                // other values through ToString, so an int 1 is written as 1.
                var pairs = settings.Select(kv => "\"" + kv.Key + "\": " + (kv.Value is string s ? "\"" + s + "\"" : kv.Value is bool b ? (b ? "true" : "false") : kv.Value.ToString()));
                // For example, login_status 1 gives `{ "settings": { "memory/sso/login_status": 1
                // } }`.
                File.WriteAllText(overlay, "{ \"settings\": { " + string.Join(", ", pairs) + " } }");
                psi.Environment["TIZEN_SETTINGS"] = overlay;
            }
            if (startupHook != null)
            {
                psi.Environment["DOTNET_STARTUP_HOOKS"] = startupHook;
            }
            using var p = Process.Start(psi);
            // Standard error is read in the background from the start, so a full error pipe cannot
            // stall the child while the standard output is read.
            var stderr = p.StandardError.ReadToEndAsync();
            StringBuilder read = null;
            // For "until" input, output is read line by line through events, so TypeUntil can
            // watch the screens while it types; the handler runs on another thread, hence the
            // lock.
            if (input.Contains(" until "))
            {
                read = new StringBuilder();
                p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (read) read.Append(e.Data).Append('\n'); };
                p.BeginOutputReadLine();
                TypeUntil(p, input.Replace("\r", ""), read);
            }
            else
            {
                // Carriage returns are dropped so that every command ends in a plain newline.
                p.StandardInput.Write(input.Replace("\r", ""));
            }
            if (afterPause != null)
            {
                // The flush sends the first commands before the real-time pause; afterPause is
                // typed only once pauseMs has passed.
                p.StandardInput.Flush();
                System.Threading.Thread.Sleep(pauseMs);
                p.StandardInput.Write(afterPause.Replace("\r", ""));
            }
            // Closing standard input ends the command stream; the wait below needs the process to
            // finish.
            p.StandardInput.Close();
            // ReadToEnd is used only when no event reading was started, since .NET does not allow
            // both on one stream.
            string output = read == null ? p.StandardOutput.ReadToEnd() : null;
            // Gives the program 60 seconds and kills its whole process tree if it is still
            // running.
            if (!p.WaitForExit(60000))
            {
                p.Kill(true);
                throw new TimeoutException(program + " did not end");
            }
            if (read != null)
            {
                // The WaitForExit call without a timeout also waits for the last output events, so
                // the buffer is complete before it is read.
                p.WaitForExit();
                output = read.ToString();
            }
            // Standard error must be complete before its text can go into the exit-code message.
            stderr.Wait();
            if (overlay != null)
            {
                File.Delete(overlay);
            }
            if (p.ExitCode != 0)
            {
                throw new InvalidOperationException($"{program} exited {p.ExitCode}: {stderr.Result}");
            }
            return output;
        }

        /// <summary>
        /// Types the input; a line `key NAME until TEXT` presses the key until the focused view's line holds TEXT (at most 12
        /// times, each followed by a `dump` that is left out of the output), so that a test goes to what it reads wherever it is.
        /// </summary>
        private static void TypeUntil(Process p, string input, StringBuilder read)
        {
            // dumps counts the `dump` commands sent so far and removed counts the helper screens
            // already cut from read, so Ends + removed reaches dumps once the last dump has
            // printed.
            int dumps = 0, removed = 0;
            foreach (string line in input.Split('\n'))
            {
                // Splitting on '\n' leaves an empty last item after a final newline; it is
                // skipped.
                if (line.Length == 0)
                {
                    continue;
                }
                int until = line.IndexOf(" until ", StringComparison.Ordinal);
                if (until < 0)
                {
                    // A plain `dump` also counts, so the waits that follow include its screen.
                    dumps += line == "dump" ? 1 : 0;
                    p.StandardInput.Write(line + "\n");
                    continue;
                }
                // Each try presses the key given before " until " and adds a dump, at most 12
                // times.
                for (int i = 0; i < 12; i++)
                {
                    dumps++;
                    p.StandardInput.Write(line.Substring(0, until) + "\ndump\n");
                    p.StandardInput.Flush();
                    var time = Stopwatch.StartNew();
                    // Polls every 20 ms, for up to 30 seconds, until this dump's closing `--` line
                    // has arrived.
                    while (Ends(read) + removed < dumps && time.ElapsedMilliseconds < 30000)
                    {
                        System.Threading.Thread.Sleep(20);
                    }
                    string screen;
                    lock (read)
                    {
                        string text = read.ToString();
                        // Takes the last screen block; end points just past "\n--\n". For a start
                        // at 100 and "\n--\n" at 150, end is 154 and 54 characters are cut. A
                        // missing end makes end 3, which stops the loop.
                        int start = text.LastIndexOf("== screen\n", StringComparison.Ordinal);
                        int end = text.IndexOf("\n--\n", Math.Max(start, 0), StringComparison.Ordinal) + 4;
                        if (start < 0 || end < 4)
                        {
                            // Breaking without a screen stops pressing this key and goes on with
                            // the next input line.
                            break;
                        }
                        screen = text.Substring(start, end - start);
                        read.Remove(start, end - start);
                        removed++;
                    }
                    // The text after " until " (7 characters) is looked for in the focused line;
                    // with no focused line the key is pressed again.
                    if (Focused(screen)?.Contains(line.Substring(until + 7)) == true)
                    {
                        break;
                    }
                }
            }
        }

        private static int Ends(StringBuilder read)
        {
            lock (read)
            {
                // Counts lines that are exactly "--", the line that closes each dump.
                return read.ToString().Split('\n').Count(l => l == "--");
            }
        }

        /// <summary>The screens printed by `dump`, in order.</summary>
        public static List<string> Screens(string output)
        {
            // Collects the lines between "== screen" and "--", leaving both markers out; a dump
            // that prints only "(window hidden)" gives that one line as its screen.
            var screens = new List<string>();
            var cur = new List<string>();
            bool inDump = false;
            foreach (var line in output.Split('\n'))
            {
                if (line == "--")
                {
                    screens.Add(string.Join("\n", cur));
                    cur.Clear();
                    inDump = false;
                    continue;
                }
                if (line == "== screen")
                {
                    inDump = true;
                }
                else if (inDump)
                {
                    cur.Add(line);
                }
            }
            return screens;
        }

        /// <summary>The line of the focused view.</summary>
        public static string Focused(string screen) => screen.Split('\n').FirstOrDefault(l => l.EndsWith(" *"))?.Trim();
    }
}
