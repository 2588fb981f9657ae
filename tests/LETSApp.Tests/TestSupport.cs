/*
 * Provides the shared setup for the test classes. The static constructor places an xdg-open script
 * that records URLs, together with the repo's stubs/bin, at the front of PATH. NewHome gives each
 * test its own data home and clears server answers; Install and Server lay down what the setup and
 * the download site would provide; Start and Run launch programs under Mono with HOME,
 * XDG_DATA_HOME and TMPDIR pointing into that home. In-process tests use Call, Get and Set to
 * reach private members, NewHideForm to build a quiet resident form, Dialogs to answer dialogs
 * from a WinForms timer, and FileServer to serve downloads over HTTP. The tests call NewHome
 * first, since Server reads the XDG_DATA_HOME it sets.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace LETSApp.Tests
{
    /// <summary>Folders, processes, private members, dialogs and a local HTTP server for the tests.</summary>
    static class TestSupport
    {
        /// <summary>
        /// Lets the reflection helpers find private, public, instance and static members alike.
        /// </summary>
        const BindingFlags ANY = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>
        /// Five levels up from the test binaries' folder: framework, configuration, bin, test
        /// project and tests.
        /// </summary>
        public static readonly string Repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", ".."));
        /// <summary>
        /// The configuration name comes from the binaries' parent folder, so SetupDir and AppDir
        /// use the same build configuration as the tests.
        /// </summary>
        public static readonly string Config = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name;
        public static string SetupDir { get { return Path.Combine(Repo, "LETSAppSetup", "bin", Config, "net48"); } }
        public static string AppDir { get { return Path.Combine(Repo, "LETS-App", "bin", Config, "net48"); } }

        /// <summary>Where the system's URL opener (xdg-open, which Mono calls for Process.Start(url)) writes the URLs it opens.</summary>
        public static readonly string OpenedUrls = Path.Combine(Path.GetTempPath(), "letstest-bin", "opened-urls.txt");

        /// <summary>
        /// Runs once before the first use of this class. It writes an executable shell script that
        /// appends its first argument to OpenedUrls, then puts its folder and stubs/bin in front of
        /// this process's PATH, so URLs opened in-process end up in that file.
        /// </summary>
        static TestSupport()
        {
            string bin = Path.GetDirectoryName(OpenedUrls);
            Directory.CreateDirectory(bin);
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" >> '" + OpenedUrls + "'\n");
            // The chmod has to finish before the script can be run, hence the wait.
            Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", bin + ":" + Path.Combine(Repo, "stubs", "bin") + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        public static string[] Opened()
        {
            // Waits up to 5 seconds for a non-empty file, then returns its lines or an empty
            // array; the lines are those appended since NewHome deleted the file.
            WaitFor(() => File.Exists(OpenedUrls) && new FileInfo(OpenedUrls).Length > 0, 5000);
            return File.Exists(OpenedUrls) ? File.ReadAllLines(OpenedUrls) : new string[0];
        }

        /// <summary>A fresh LocalApplicationData (and temp folder for the programs run by the test); no server answers.</summary>
        public static string NewHome()
        {
            // A GUID name keeps the homes of separate tests apart; tmp is made now because Start
            // passes it as TMPDIR and the app's log goes there.
            string home = Path.Combine(Path.GetTempPath(), "letstest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(home, "tmp"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            // Setting null removes the variable, so no server answers are found until Server is
            // called.
            Environment.SetEnvironmentVariable("LETS_SERVER_DIR", null);
            File.Delete(OpenedUrls);
            return home;
        }

        /// <summary>What the setup leaves: the installed LETS-App, LETS-Fujin/Raijin and (optionally) the registry key.</summary>
        public static string Install(string home, bool registryKey = true)
        {
            string app = Util.getPath(Const.App.LETSApp);
            Directory.CreateDirectory(app);
            // Every file from the app's build output is copied, not only the exe.
            foreach (string file in Directory.GetFiles(AppDir))
            {
                File.Copy(file, Path.Combine(app, Path.GetFileName(file)));
            }
            Directory.CreateDirectory(Util.getPath(Const.App.LETSFujin));
            // LETS-Fujin and LETS-Raijin are laid down as empty files; only their presence is
            // given.
            File.WriteAllText(Util.getAppFullPath(Const.App.LETSFujin), "");
            File.WriteAllText(Util.getAppFullPath(Const.App.LETSRaijin), "");
            if (registryKey)
            {
                // Mono keeps the registry as folders under HOME/.mono/registry, so an empty key
                // folder is enough for the app to find the setup's key.
                Directory.CreateDirectory(Path.Combine(home, ".mono", "registry", "CurrentUser", "software", "meldebex", "lets-fontace"));
            }
            return Util.getAppFullPath(Const.App.LETSApp);
        }

        /// <summary>Writes server answers (file name, lines) and points LETS_SERVER_DIR at them.</summary>
        public static string Server(params string[] fileAndLines)
        {
            string dir = Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "server");
            Directory.CreateDirectory(dir);
            // Arguments come in pairs, name then content; an odd count throws at the last index.
            for (int i = 0; i < fileAndLines.Length; i += 2)
            {
                File.WriteAllText(Path.Combine(dir, fileAndLines[i]), fileAndLines[i + 1]);
            }
            Environment.SetEnvironmentVariable("LETS_SERVER_DIR", dir);
            return dir;
        }

        /// <summary>Starts a program under Mono with the test's folders (HOME, XDG_DATA_HOME, TMPDIR under home).</summary>
        public static Process Start(string exe, string args, string home, string workDir = null)
        {
            // The exe path is quoted so a home or repo path with spaces stays one argument to
            // mono.
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + args)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = workDir ?? Path.GetDirectoryName(exe)
            };
            info.EnvironmentVariables["HOME"] = home;
            info.EnvironmentVariables["XDG_DATA_HOME"] = home;
            info.EnvironmentVariables["TMPDIR"] = Path.Combine(home, "tmp");
            // Only stubs/bin is prepended for the child; the xdg-open folder is already at the
            // front of this process's PATH from the static constructor, so it comes along as well.
            info.EnvironmentVariables["PATH"] = Path.Combine(Repo, "stubs", "bin") + ":" + Environment.GetEnvironmentVariable("PATH");
            var p = Process.Start(info);
            // The redirected output is drained in the background so a child that writes a lot
            // cannot stall on a full pipe; the task is not awaited.
            p.StandardOutput.ReadToEndAsync();
            return p;
        }

        public static int Run(string exe, string args, string home, string workDir = null, int timeoutMs = 60000)
        {
            using (var p = Start(exe, args, home, workDir))
            {
                // A timeout throws through the local Assert with the command in its message,
                // before ExitCode is read.
                Assert(p.WaitForExit(timeoutMs), "timed out: " + exe + " " + args);
                return p.ExitCode;
            }
        }

        /// <summary>Waits until the condition holds, pumping the UI thread; false after the timeout.</summary>
        public static bool WaitFor(Func<bool> condition, int timeoutMs = 20000)
        {
            var watch = Stopwatch.StartNew();
            // The condition is checked before any wait, so one that already holds returns true at
            // once.
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > timeoutMs)
                {
                    return false;
                }
                // DoEvents lets WinForms timers, such as the one in Dialogs, run on this thread
                // while the test waits.
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                throw new Exception(message);
            }
        }

        public static object Call(object target, string name, params object[] args)
        {
            // A Type as target means a static call with a null instance; otherwise the methods of
            // the object's runtime type are searched.
            Type type = target as Type ?? target.GetType();
            // The first method with this name and argument count is taken, so overloads with the
            // same count are not told apart; none found throws InvalidOperationException.
            MethodInfo method = type.GetMethods(ANY).First(m => m.Name == name && m.GetParameters().Length == args.Length);
            try
            {
                return method.Invoke(target is Type ? null : target, args);
            }
            catch (TargetInvocationException ex)
            {
                // Rethrows the method's own exception so assertions and test output see it instead
                // of the reflection wrapper.
                throw ex.InnerException;
            }
        }

        public static T Get<T>(object target, string name)
        {
            // Only fields found on the runtime type itself are used; an unknown name gives null
            // here and a NullReferenceException.
            return (T)target.GetType().GetField(name, ANY).GetValue(target);
        }

        public static void Set(object target, string name, object value)
        {
            target.GetType().GetField(name, ANY).SetValue(target, value);
        }

        /// <summary>
        /// LETS-App's resident form, made as Program does, with its IPC channel closed again, its one-minute
        /// timer stopped and neither check due (the start offsets them at random): the tests drive MyClock
        /// themselves, moving back the clock of the check they want, and a form left from another test must not.
        /// </summary>
        public static HideForm NewHideForm()
        {
            Directory.CreateDirectory(Util.getPath(Const.App.LETSFujin));
            var form = new HideForm();
            Get<System.Windows.Forms.Timer>(form, "_timer").Stop();
            Set(form, "_curTimerCheckDate1", DateTime.Now);
            Set(form, "_curTimerCheckDate2", DateTime.Now);
            // Every registered remoting channel is unregistered, not only the form's, so the next
            // HideForm made in this process starts with none registered.
            foreach (var channel in System.Runtime.Remoting.Channels.ChannelServices.RegisteredChannels)
            {
                System.Runtime.Remoting.Channels.ChannelServices.UnregisterChannel(channel);
            }
            return form;
        }
    }

    /// <summary>
    /// Answers the dialogs that open while it lives: records each one's type and texts, and presses the
    /// button whose caption the answer function gives (OK, 閉じる or the first button when it gives null).
    /// </summary>
    sealed class Dialogs : IDisposable
    {
        /// <summary>
        /// One entry per answered form, in the order seen, as type name, colon and collected text.
        /// </summary>
        public readonly List<string> Seen = new List<string>();
        /// <summary>
        /// Forms already answered are remembered, so a form that stays open after the click is not
        /// answered twice.
        /// </summary>
        readonly HashSet<Form> mHandled = new HashSet<Form>();
        readonly Func<Form, string, string> mAnswer;
        /// <summary>
        /// A WinForms timer ticks on the UI thread only while messages are pumped, by a modal
        /// dialog's loop or by WaitFor's DoEvents.
        /// </summary>
        readonly System.Windows.Forms.Timer mTimer = new System.Windows.Forms.Timer { Interval = 100 };
        /// <summary>
        /// Called before the answer is chosen, so a test can read or change the form before its
        /// button is pressed.
        /// </summary>
        public Action<Form> OnShown;

        public Dialogs(Func<Form, string, string> answer = null)
        {
            // With no answer function every dialog gets null, which picks OK, 閉じる or the first
            // button.
            mAnswer = answer ?? ((f, text) => null);
            mTimer.Tick += (s, e) => Poll();
            mTimer.Start();
        }

        public string All { get { return string.Join("\n", Seen); } }

        public static string TextOf(Control control)
        {
            // A control with a private msgbox_text field gives that; otherwise a Label gives its
            // Text and other controls nothing.
            var field = control.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            string own = field != null ? (string)field.GetValue(control) : (control is Label ? control.Text : "");
            // Children's texts are appended depth first with no separator, so a form's text is all
            // its labels run together.
            return own + string.Concat(control.Controls.Cast<Control>().Select(c => TextOf(c)));
        }

        void Poll()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                // the hidden owners of message boxes, progress windows, pop-ups still fading in and the notice list
                // that a test drives itself are left alone
                if (form is HideForm || !form.Visible || mHandled.Contains(form) || form.GetType() == typeof(Form)
                    || form is DownloadForm || form is ProgressForm || form is LETSInfoForm || form.Opacity < 1 || form.GetType().Name == "BalloonWindow")
                {
                    continue;
                }
                string text = TextOf(form);
                // The form is marked before the answer, so a click that runs long or throws cannot
                // bring it back on the next tick.
                mHandled.Add(form);
                Seen.Add(form.GetType().Name + ": " + text);
                if (OnShown != null)
                {
                    OnShown(form);
                }
                string caption = mAnswer(form, text);
                var buttons = Buttons(form).Where(b => b.Visible).ToList();
                // An exact caption match wins; a null answer takes OK or 閉じる; otherwise the first
                // visible button, so even a caption that matches nothing still presses a button.
                Button button = buttons.FirstOrDefault(b => b.Text == caption)
                    ?? buttons.FirstOrDefault(b => caption == null && (b.Text == "OK" || b.Text == "閉じる"))
                    ?? buttons.FirstOrDefault();
                if (button != null)
                {
                    // Invokes the protected OnClick directly, which raises Click and, for a button
                    // with a DialogResult, sets the form's result.
                    typeof(Button).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
                }
            }
        }

        static IEnumerable<Button> Buttons(Control control)
        {
            // Depth first: a button is yielded before the buttons nested inside it, and each child
            // container is searched in turn.
            foreach (Control c in control.Controls)
            {
                if (c is Button)
                {
                    yield return (Button)c;
                }
                foreach (Button b in Buttons(c))
                {
                    yield return b;
                }
            }
        }

        public void Dispose()
        {
            // Stopping the timer ends answering; forms already answered stay in Seen for
            // assertions made after disposal.
            mTimer.Stop();
            mTimer.Dispose();
        }
    }

    /// <summary>An HTTP server on 127.0.0.1 that serves the given files; a path in ProxyOnce answers 407 once.</summary>
    sealed class FileServer : IDisposable
    {
        readonly HttpListener mListener = new HttpListener();
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public readonly HashSet<string> ProxyOnce = new HashSet<string>();
        public readonly List<string> Requests = new List<string>();
        public readonly string Url;

        public FileServer()
        {
            // Port 0 lets the system choose a free port, which is read back and released before
            // HttpListener claims it.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            mListener.Prefixes.Add(Url);
            mListener.Start();
            // A background thread does not keep the test process alive after the tests end.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            try
            {
                while (true)
                {
                    var context = mListener.GetContext();
                    // The leading slash is trimmed so paths match Files keys such as file0.exe.
                    string path = context.Request.Url.AbsolutePath.TrimStart('/');
                    lock (Requests)
                    {
                        Requests.Add(path);
                    }
                    byte[] data;
                    // Remove is true only the first time, so that path answers 407 once with a
                    // Basic challenge and is served normally after that.
                    if (ProxyOnce.Remove(path))
                    {
                        context.Response.StatusCode = 407;
                        context.Response.AddHeader("Proxy-Authenticate", "Basic realm=\"test\"");
                    }
                    else if (Files.TryGetValue(path, out data))
                    {
                        context.Response.ContentLength64 = data.Length;
                        context.Response.OutputStream.Write(data, 0, data.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    // Each response is closed, so clients get the end of the body and the listener
                    // can take the next request.
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
                // stopped
            }
        }

        public void Dispose()
        {
            // Closing makes the pending GetContext throw, which ends Serve's loop through the
            // catch.
            mListener.Close();
        }
    }
}
