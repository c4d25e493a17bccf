using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The program's forms share process-wide state (static classes, the Bluetooth singleton, one
// stand-in), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SMARTONEB.Tests
{
    /// <summary>
    /// Drives the program's forms as a user does: clicks reach the handlers InitializeComponent
    /// attached, and the test thread pumps the message loop while the program works.
    /// </summary>
    public static class Ui
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Ui).Assembly.Location), "..", "..", "..", ".."));

        /// <summary>A control field of a form (or any field), by name.</summary>
        public static T Get<T>(object target, string name)
        {
            return (T)Find(target.GetType(), name).GetValue(target is Type ? null : target);
        }

        public static void Set(object target, string name, object value)
        {
            Find(target.GetType(), name).SetValue(target, value);
        }

        static FieldInfo Find(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, All);
                if (f != null) return f;
            }
            throw new MissingFieldException(type.Name, name);
        }

        /// <summary>Calls a method of the program by name (for the few jobs no control starts).</summary>
        public static object Call(object target, string name, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethods(All).First(x => x.Name == name && x.GetParameters().Length == args.Length);
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>A click on a control or menu item, whether or not its tab is the one shown.</summary>
        public static void Click(object control)
        {
            if (control is ToolStripItem item)
            {
                item.PerformClick();
                return;
            }
            MethodInfo onClick = typeof(Control).GetMethod("OnClick", All);
            try { onClick.Invoke(control, new object[] { EventArgs.Empty }); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        public static void Click(object form, string controlName)
        {
            Click(Get<object>(form, controlName));
        }

        /// <summary>Pumps the message loop until the condition holds; false when time runs out.</summary>
        public static bool Until(Func<bool> condition, double seconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > seconds) return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        public static void Pump(double seconds)
        {
            Until(() => false, seconds);
        }

        /// <summary>The main window, created and shown as Program.Main does.</summary>
        public static geminiConfigToolForm MainWindow(string fileName = null)
        {
            geminiConfigToolForm form = new geminiConfigToolForm();
            form.fileName = fileName;
            form.Show();
            Pump(0.3);
            return form;
        }
    }

    /// <summary>
    /// Answers every window the program opens while a test runs, as a user reading it would: it
    /// records the window's title and text, then closes it (a modal box with Answer). A test that
    /// wants to work with a window itself does so in Handle, returning true.
    /// </summary>
    public sealed class Dialogs : IDisposable
    {
        public readonly List<string> Seen = new List<string>();
        public DialogResult Answer = DialogResult.OK;
        public Func<Form, bool> Handle = f => false;
        readonly HashSet<Form> known;
        readonly HashSet<Form> handled = new HashSet<Form>();
        readonly List<Form> opened = new List<Form>();
        readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };

        public Dialogs()
        {
            known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            timer.Tick += delegate { Answer1(); };
            timer.Start();
        }

        /// <summary>Everything seen so far, one window a line.</summary>
        public string Text { get { return string.Join("\n", Seen); } }

        public static string TextOf(Form f)
        {
            FieldInfo box = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            if (box != null) return (string)box.GetValue(f);
            return string.Join(" ", Controls(f).OfType<Label>().Select(l => l.Text).Concat(Controls(f).OfType<TextBoxBase>().Select(t => t.Text)));
        }

        static IEnumerable<Control> Controls(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control grandChild in Controls(child)) yield return grandChild;
            }
        }

        void Answer1()
        {
            // A window hidden again (a dialog the program keeps and shows once more) is new when shown.
            handled.RemoveWhere(f => !f.Visible);
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (known.Contains(f) || handled.Contains(f) || !f.Visible || f is geminiConfigToolForm) continue;
                if (!opened.Contains(f)) opened.Add(f);
                if (Handle(f))
                {
                    handled.Add(f);
                    continue;
                }
                handled.Add(f);
                Seen.Add(f.GetType().Name + ": " + f.Text + ": " + TextOf(f));
                if (f.Modal) f.DialogResult = Answer;
                else f.Close();
            }
        }

        /// <summary>
        /// Runs open, which shows a modal window of type T, works on that window with body from
        /// inside its own message loop, then closes it; a failure in body fails the test.
        /// </summary>
        public void Work<T>(Action open, Action<T> body) where T : Form
        {
            ExceptionDispatchInfo failure = null;
            Handle = f =>
            {
                if (!(f is T)) return false;
                f.BeginInvoke((Action)(() =>
                {
                    try { body((T)f); }
                    catch (Exception e) { failure = ExceptionDispatchInfo.Capture(e); }
                    f.Close();
                }));
                return true;
            };
            open();
            failure?.Throw();
        }

        /// <summary>Waits until a window whose line contains the text was seen.</summary>
        public bool WaitFor(string text, double seconds)
        {
            return Ui.Until(() => Seen.Any(s => s.Contains(text)), seconds);
        }

        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
            // The program shows its dialogs with ShowDialog and never disposes them; under Mono the
            // finalizer of a window its owner still lists crashes the runner, so they go here.
            foreach (Form f in opened) f.Dispose();
        }
    }

    /// <summary>
    /// The device stand-in (stubs/standin) with its default units: a SmartOne B, C and Solar on
    /// /dev/ttyUSB0..2, a port with no unit on /dev/ttyUSB3, and the dongle on /dev/ttyACM0. One
    /// runs for all the tests that need units; a test that changes a unit puts it back.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        public const uint B = 2100123, C = 2600123, Solar = 2370123;
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "standin-tests-" + Process.GetCurrentProcess().Id);

        public StandIn()
        {
            Start("--empty");
        }

        /// <summary>(Re)starts it with these stubs/standin start arguments (options, units).</summary>
        public void Start(string args)
        {
            Script("start " + args);
        }

        public string Log { get { return File.ReadAllText(Path.Combine(Dir, "log")); } }

        /// <summary>The log lines written from here on, for checking what reached the units.</summary>
        public Func<string> LogFromNow()
        {
            int start = Log.Length;
            return () => Log.Substring(start);
        }

        /// <summary>A control line (set, mute, corrupt, remove), taken before it returns.</summary>
        public void Send(string line)
        {
            Script("send " + line);
        }

        void Script(string args)
        {
            ProcessStartInfo start = new ProcessStartInfo("bash", Path.Combine(Ui.Root, "stubs", "standin") + " " + args)
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true
            };
            start.EnvironmentVariables["STANDIN_DIR"] = Dir;
            using (Process p = Process.Start(start))
            {
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new InvalidOperationException("stubs/standin " + args + ": " + output);
            }
        }

        public void Dispose()
        {
            Script("stop");
        }
    }

    [CollectionDefinition("units")]
    public class UnitsCollection : ICollectionFixture<StandIn>
    {
    }
}
