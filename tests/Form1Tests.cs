/*
 * xUnit tests drive Form1 inside the test process: one checks its state after Show, one raises the
 * donate link's click through reflection, and two click FIX WMI through RunFixWmi. RunFixWmi
 * builds a random temporary Windows folder that a test fills, makes it the current directory, puts
 * the stubs folder first on PATH, then captures and closes the message box the click shows. Both
 * settings are process-wide, and RunFixWmi puts them back in its finally block.
 */
namespace WMI_Rocker.Tests
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using Xunit;

    public class Form1Tests
    {
        /// <summary>
        /// Found once, when the class is first used, by walking up parent folders from the test
        /// binaries.
        /// </summary>
        private static readonly string Stubs = FindStubs(AppDomain.CurrentDomain.BaseDirectory);

        [Fact]
        public void StartShowsTheVersionedTitleCentredWithThePicturesAndTheIcon()
        {
            using (var form = new Form1())
            {
                form.Show();
                Assert.Equal("WMI Rocker version " + FileVersionInfo.GetVersionInfo(Application.ExecutablePath).FileVersion, form.Text);
                Rectangle area = Screen.FromControl(form).WorkingArea;
                // Centring allows one pixel for odd halving: a 400-wide form at Left 300 in a
                // 1000-wide area gives 600 + 400 - 1000 = 0, and a 401-wide one at 299 gives -1.
                Assert.InRange(2 * (form.Left - area.Left) + form.Width - area.Width, -1, 1);
                Assert.InRange(2 * (form.Top - area.Top) + form.Height - area.Height, -1, 1);
                Assert.All(new[] { form.Panel2, form.Panel3, form.Panel4 }, panel => Assert.NotNull(panel.BackgroundImage));
                Assert.Equal(new Size(32, 32), form.Icon.Size);
            }
        }

        [Fact]
        public void DonateLinkAsksTheShellToOpenTheDonateAddress()
        {
            using (var form = new Form1())
            {
                // Mono hands no URL to a browser: its Process.Start throws from inside the handler.
                MethodInfo onLinkClicked = typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance);
                // OnLinkClicked is protected, so reflection calls it on the first link. It raises
                // LinkClicked, and reflection wraps whatever the handler throws in
                // TargetInvocationException.
                var error = Assert.Throws<TargetInvocationException>(
                    () => onLinkClicked.Invoke(form.LinkLabel2, new object[] { new LinkLabelLinkClickedEventArgs(form.LinkLabel2.Links[0]) }));
                Assert.IsType<Win32Exception>(error.InnerException);
                // The inner stack trace shows the exception came from Process.Start inside the
                // form's own handler.
                Assert.Contains("Process.Start", error.InnerException.StackTrace);
                Assert.Contains("Form1.LinkLabel2_LinkClicked", error.InnerException.StackTrace);
            }
        }

        [Fact]
        public void FixWmiRunsTheThreeLoopsOnTheWbemFolderAndReportsSuccess()
        {
            // Set inside prepare and read later inside check.
            string log = null;
            RunFixWmi(windows =>
            {
                string wbem = Directory.CreateDirectory(Path.Combine(windows, "System32", "wbem")).FullName;
                foreach (string sample in Directory.GetFiles(Path.Combine(Stubs, "Windows", "System32", "wbem")))
                {
                    File.Copy(sample, Path.Combine(wbem, Path.GetFileName(sample)));
                }

                // None of the loops picks up this file, so the expected log has no line for it.
                File.WriteAllText(Path.Combine(wbem, "other.txt"), "");
                log = Path.Combine(wbem, "stand-ins.log");
            }, (form, caption, message) =>
            {
                Assert.Equal("Success", caption);
                Assert.Equal("WMI fixed successfully, please check your application now.", message);
                Assert.Equal("Process Completed", form.lblTxt.Text);
                Assert.Equal(100, form.ProgressBar1.Value);
                // One line per command in run order: the DLLs, then the EXE, then the .mof and
                // .mfl files.
                Assert.Equal(
                    new[] { "RegSvr32 -s sample1.dll", "RegSvr32 -s sample2.dll", "sample.exe /RegServer", "Mofcomp sample.mof", "Mofcomp sample.mfl" },
                    File.ReadAllLines(log));
            });
        }

        [Theory]
        [InlineData(null)]
        [InlineData("no-entry-point.dll")]
        public void FixWmiShowsTheErrorWithoutTheWbemFolderOrWhenACommandFails(string emptyDll)
        {
            // With null no wbem folder exists; otherwise it holds one empty DLL.
            RunFixWmi(windows =>
            {
                if (emptyDll != null)
                {
                    // RegSvr32 fails on a DLL without DllRegisterServer, so cmd.exe exits with its code.
                    File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(windows, "System32", "wbem")).FullName, emptyDll), "");
                }
            }, (form, caption, message) =>
            {
                Assert.Equal("Error", caption);
                Assert.StartsWith("An error occurred: ", message);
                Assert.Equal("Error occurred", form.lblTxt.Text);
            });
        }

        /// <summary>
        /// Clicks FIX WMI in a new Windows folder that <paramref name="prepare"/> fills, with stubs/ first on PATH,
        /// closes the message box it shows, then hands on the form, the box's caption and its text.
        /// </summary>
        private static void RunFixWmi(Action<string> prepare, Action<Form1, string, string> check)
        {
            string folder = Directory.GetCurrentDirectory();
            string path = Environment.GetEnvironmentVariable("PATH");
            string windows = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            try
            {
                prepare(windows);
                // Under Mono the Windows folder is empty, so the code's wbem folder lies below the current one.
                Directory.SetCurrentDirectory(windows);
                // With stubs first on PATH, commands the form starts by name resolve there before
                // any system copy.
                Environment.SetEnvironmentVariable("PATH", Stubs + Path.PathSeparator + path);
                using (var form = new Form1())
                using (var timer = new Timer { Interval = 100 })
                {
                    string caption = null, message = null;
                    // A Windows Forms timer ticks on the UI thread, and it keeps ticking while the
                    // modal message box runs its own loop during the click.
                    timer.Tick += (sender, e) =>
                    {
                        // The box is any open form other than the main one; the timer keeps
                        // ticking until one appears.
                        Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(open => open != form);
                        if (box != null)
                        {
                            timer.Stop();
                            caption = box.Text;
                            message = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                            box.Close();
                        }
                    };
                    form.Show();
                    timer.Start();
                    // PerformClick returns only after the handler ends, which waits on the box the
                    // timer closes, so caption and message are set before check runs.
                    form.Button1.PerformClick();
                    check(form, caption, message);
                }
            }
            finally
            {
                // Runs even when an assertion fails, so later tests see the original directory and
                // PATH, and the temporary folder is removed.
                Directory.SetCurrentDirectory(folder);
                Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(windows, true);
            }
        }

        private static string FindStubs(string folder)
        {
            // Climbs one parent at a time until a folder holding stubs is found.
            while (!Directory.Exists(Path.Combine(folder, "stubs")))
            {
                folder = Path.GetDirectoryName(folder);
            }

            return Path.Combine(folder, "stubs");
        }
    }
}
