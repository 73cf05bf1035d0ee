/*
 * Starts the compiled program under mono as a separate process, with HOME pointing at a fresh
 * temporary folder, and checks what it leaves on disk. Each test polls the cache database or the
 * desktop folder from outside the process, then kills the program, because it stops at a dialog
 * instead of exiting. The first test checks the dial-up phonebook entry that the -m option writes.
 * The second test starts the program twice: once to build the database, then again after inserting
 * an access key. The third test seeds an older database and waits for the start to upgrade it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;
using Zenvatec.TapWatch.Databases;
using Zenvatec.TapWatch.Shared.Security;

namespace Zenvatec.Tests
{
    /// <summary>
    /// The program started as a user starts it (mono Zenvatec.exe), with a home folder of this
    /// test's own (the dial-up phonebook and the desktop, where the error report goes).
    /// </summary>
    public class ProgramStartTests
    {
        /// <summary>
        /// A unique folder per test instance, so phonebook, data and desktop files never collide
        /// between tests.
        /// </summary>
        private readonly string home = Path.Combine(Path.GetTempPath(), "zenvatec-" + Guid.NewGuid().ToString("N"));

        private Process Start(string arguments)
        {
            // The assembly path is quoted so a path containing spaces stays one argument;
            // UseShellExecute must be false for the environment changes below to reach the child
            // process.
            var start = new ProcessStartInfo("mono", "\"" + typeof(Main).Assembly.Location + "\" " + arguments) { UseShellExecute = false };
            start.EnvironmentVariables["HOME"] = home;
            // Without these XDG variables, the config and desktop folders resolve under the
            // overridden HOME rather than wherever the variables point.
            start.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
            start.EnvironmentVariables.Remove("XDG_DESKTOP_DIR");
            // Makes Mono ignore differences in letter case and in slash direction when the program
            // uses paths.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(start);
        }

        [Fact]
        public void MOptionMakesTheDialUpEntryAndExits()
        {
            using (Process program = Start("-m"))
            {
                Assert.True(program.WaitForExit(60000));
                Assert.Equal(1, program.ExitCode);
            }
            // The phonebook lands under HOME/.config because HOME was redirected and
            // XDG_CONFIG_HOME was removed.
            string phoneBook = Path.Combine(home, ".config", "Microsoft", "Network", "Connections", "Pbk", "rasphone.pbk");
            Assert.StartsWith("TapWatch3\t", File.ReadAllText(phoneBook));
        }

        [Fact]
        public void FirstStartBuildsTheCacheDatabaseAndWithAKeyTheStartEndsAtTheAppAccessGate()
        {
            // The same Folder string is passed to the program with -f, so the test and the program
            // open the same database file.
            var settings = new ConnectionSettings { DBName = "TapWatch.sdf", Folder = Path.Combine(home, "Data") + "/", FolderPath = string.Empty };
            var cache = new CacheDB(settings);
            using (Process program = Start("-q -f \"" + settings.Folder + "\""))
            {
                try
                {
                    // With no key the start waits at the Request and Import a Key dialog, its database built and seeded.
                    Assert.True(User.Until(() =>
                    {
                        // The file shows up before its tables are seeded, so its existence alone
                        // does not count as ready.
                        if (!File.Exists(Path.Combine(settings.Folder, "TapWatch.sdf"))) return false;
                        // Querying while the program is still building the database may throw, and
                        // that counts as not ready yet.
                        try { using (var context = cache.GetDataContext()) return context.BugTypes.Any() && context.SystemSettings.Any(); }
                        catch { return false; }
                    }, 90));
                    // A program that is still running is waiting at the dialog; one that has
                    // exited has failed to start.
                    Assert.False(program.HasExited);
                }
                finally { program.Kill(); program.WaitForExit(); }
            }

            using (var context = cache.GetDataContext())
            {
                // A Global Administrator key lets the second start get past the key dialog to the
                // app-access step.
                context.AccessKeys.InsertOnSubmit(new Zenvatec.TapWatch.Databases.DataEntities.AccessKey { ID = Guid.NewGuid(), FullName = "Test Admin",
                    CompanyName = "Test Network", Role = Role.GlobalAdministrator.Code, NetworkKey = Guid.NewGuid(), SystemKey = Guid.NewGuid() });
                context.SubmitChanges();
            }
            string desktop = Path.Combine(home, "Desktop");
            // The error report is written to this folder, so it must exist first.
            Directory.CreateDirectory(desktop);
            using (Process program = Start("-q -f \"" + settings.Folder + "\""))
            {
                try
                {
                    // The withheld app-access token stops the start; the error report says why and who was starting.
                    Assert.True(User.Until(() => Directory.GetFiles(desktop, "EVVIMEX-TW3-Error-*.txt").Any(), 90));
                    // Single() fails if anything other than exactly one report is on the desktop.
                    string report = File.ReadAllText(Directory.GetFiles(desktop).Single());
                    Assert.Contains("Test Admin, Global Administrator", report);
                    Assert.Contains("at Zenvatec.Program.SetupAppAccess", report);
                }
                finally { program.Kill(); program.WaitForExit(); }
            }
        }

        [Fact]
        public void StartUpgradesAnOlderCacheDatabaseAndGoesOnToTheKeyDialog()
        {
            var settings = new ConnectionSettings { DBName = "TapWatch.sdf", Folder = Path.Combine(home, "Data") + "/", FolderPath = string.Empty };
            var cache = new CacheDB(settings);
            cache.Build();
            using (var context = cache.GetDataContext())
                CacheUpkeepTests.MakeVersion143(context);
            using (Process program = Start("-q -f \"" + settings.Folder + "\""))
            {
                try
                {
                    // The status window shows the upgrade before any Main window exists.
                    Assert.True(User.Until(() =>
                    {
                        try { using (var context = cache.GetDataContext()) return context.DatabaseInfos.Any(d => d.Version == "1.44"); }
                        catch { return false; }
                    }, 90));
                    Assert.False(program.HasExited);
                }
                finally { program.Kill(); program.WaitForExit(); }
            }
        }
    }
}
