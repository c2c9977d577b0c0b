using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PrireRa.ImageControl;
using Xunit;

namespace DorreVia.Tests.Players
{
    [CollectionDefinition("Players", DisableParallelization = true)]
    public class PlayersCollection { }

    /// <summary>
    /// Starts a player's Main with arguments on its own UI thread (under Xvfb when no X display is set),
    /// posts window messages to the window it opens and reads what it prints.
    /// </summary>
    sealed class PlayerRun : IDisposable
    {
        private readonly StringWriter _out = new StringWriter();
        private readonly TextWriter _syncOut;
        private readonly TextWriter _oldOut = Console.Out;
        private readonly Thread _thread;

        public ReceiveWinMsgForm Form { get; }

        public PlayerRun(string assembly, string title, params string[] args)
        {
            EnsureDisplay();
            _syncOut = TextWriter.Synchronized(_out);
            Console.SetOut(_syncOut);
            Console.SetIn(new StringReader(string.Empty));
            var main = Assembly.Load(assembly).EntryPoint;
            _thread = new Thread(() => main.Invoke(null, new object[] { args.Concat(new[] { "-window_title", title }).ToArray() })) { IsBackground = true };
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.Start();
            Form = Wait(() => Application.OpenForms.OfType<ReceiveWinMsgForm>().FirstOrDefault(f => f.Text == title && f.IsHandleCreated));
        }

        public static void EnsureDisplay()
        {
            lock (typeof(PlayerRun))
            {
                if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY"))) return;
                int n = 100 + Process.GetCurrentProcess().Id % 800;
                int pid = Process.GetCurrentProcess().Id;
                // Xvfb for this test process, ended by the shell once the test process is gone
                Process.Start(new ProcessStartInfo("sh", $"-c \"Xvfb :{n} -nolisten tcp & x=$!; while kill -0 {pid} 2>/dev/null; do sleep 1; done; kill $x\"") { UseShellExecute = false });
                WaitFor(() => File.Exists($"/tmp/.X11-unix/X{n}"));
                Environment.SetEnvironmentVariable("DISPLAY", $":{n}");
            }
        }

        // a view model's command run on a window's thread, which its file dialog (Mono's own, on the X display) holds until
        // it is answered with the file's path
        public static void AnswerFileDialog(System.Windows.Input.ICommand command, string file)
        {
            const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
            EnsureDisplay();
            var ui = new Thread(() => command.Execute(null)) { IsBackground = true };
            ui.Start();
            var form = WaitFor(() => Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm" && f.Visible));
            var dialog = form.GetType().GetField("owner", Private).GetValue(form);
            form.Invoke(new Action(() =>
            {
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Private).GetValue(dialog)).Text = file;
                ((Button)typeof(FileDialog).GetField("openSaveButton", Private).GetValue(dialog)).PerformClick();
            }));
            Assert.True(ui.Join(30000), "file dialog answered");
        }

        public static T WaitFor<T>(Func<T> get, int seconds = 30)
        {
            var sw = Stopwatch.StartNew();
            while (sw.Elapsed.TotalSeconds < seconds)
            {
                try
                {
                    var v = get();
                    if (v != null && !v.Equals(false)) return v;
                }
                catch (InvalidOperationException) { }
                Thread.Sleep(50);
            }
            throw new TimeoutException("timed out waiting");
        }

        private string Text { get { lock (_syncOut) return _out.ToString(); } }

        private T Wait<T>(Func<T> get)
        {
            try { return WaitFor(get); }
            catch (TimeoutException) { throw new TimeoutException("timed out; the player printed:\n" + Text); }
        }

        public string[] Lines => Text.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

        /// <summary> waits for a printed line starting with the prefix and returns it </summary>
        public string WaitLine(string prefix, int skip = 0) => Wait(() => Lines.Where(l => l.StartsWith(prefix)).Skip(skip).FirstOrDefault());

        /// <summary> waits for a frame status line of WorkerBase whose vq= value starts so (players of earlier tests may still print theirs) </summary>
        public string WaitFrameLine(string vq) => Wait(() => Lines.FirstOrDefault(l => l.Contains(" M - V: ") && l.Contains(" vq= " + vq)));

        /// <summary> posts a message to the player's window through the window system's queue (Mono's XplatUI) </summary>
        public void Post(int msg, int wParam = 0, int lParam = 0)
        {
            var post = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI")
                .GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .First(m => m.Name == "PostMessage" && m.GetParameters().Length == 4 && m.GetParameters()[0].ParameterType == typeof(IntPtr));
            var msgType = post.GetParameters()[1].ParameterType;
            post.Invoke(null, new object[] { Form.Handle, Enum.ToObject(msgType, msg), (IntPtr)wParam, (IntPtr)lParam });
        }

        public void Dispose()
        {
            try { Form.Invoke(new Action(Form.Close)); } catch (Exception) { }
            _thread.Join(10000);
            Console.SetOut(_oldOut);
        }
    }
}
