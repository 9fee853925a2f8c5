/*
 * Drives Form1 end to end inside the test process. The constructor makes a fresh temp working
 * folder holding Demo.exe, picks a free loopback port and starts an HttpListener whose background
 * thread serves files from the server folder beside the test binaries. Each test writes
 * UpdateSet.xml pointing at that URL, calls Start, and then checks the dialog captions gathered by
 * the timer, Log.txt and the files left behind. The missing set turns chosen server paths into 404
 * replies. Dispose stops the timer, closes the form and listener, and deletes the temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Update.Tests
{
    /// <summary>
    /// 通过 Form1 的加载和按钮测试各项工作：升级服务器是 HttpListener 提供的 stubs/server，消息框由计时器记下标题后关闭
    /// </summary>
    public class Form1Tests : IDisposable
    {
        static readonly string server = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "server");
        readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// Server-relative paths that Serve answers with 404 even when the file exists; tests fill
        /// it before calling Start.
        /// </summary>
        readonly HashSet<string> missing = new HashSet<string>();
        /// <summary>
        /// Titles of the dialogs the timer has answered, in order of appearance.
        /// </summary>
        readonly List<string> captions = new List<string>();
        readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// A Forms timer ticks on the UI thread, so it still fires inside a modal message box's
        /// loop and can answer dialogs that block the test's own call.
        /// </summary>
        readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
        readonly string url;
        Form1 form;

        public Form1Tests()
        {
            Directory.CreateDirectory(folder);
            // The tests read and write Demo.exe, UpdateSet.xml and Log.txt by relative path, so
            // each test works in its own empty folder.
            Environment.CurrentDirectory = folder;
            File.WriteAllText("Demo.exe", "Demo 1.0");
            // Port 0 makes the OS choose a free port; the probe is stopped at once so HttpListener
            // can bind that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(url);
            listener.Start();
            // Background, so a thread blocked in GetContext cannot keep the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext c;
                // GetContext throws once Dispose closes the listener, which ends this loop.
                try { c = listener.GetContext(); }
                catch (Exception) { return; }
                // A request for /pkg/data.zip maps to server/pkg/data.zip and is checked against
                // the key "pkg/data.zip" in missing.
                string name = c.Request.Url.AbsolutePath.TrimStart('/');
                string file = Path.Combine(server, name);
                if (File.Exists(file) && !missing.Contains(name))
                {
                    byte[] bytes = File.ReadAllBytes(file);
                    c.Response.ContentLength64 = bytes.Length;
                    c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    c.Response.StatusCode = 404;
                }
                c.Response.Close();
            }
        }

        void WriteUpdateSet(string version, params string[] names)
        {
            // One Soft element per name, all sharing the version and server URL;
            // WriteUpdateSet("1.0", "Demo") gives a single Demo entry at 1.0.
            File.WriteAllText("UpdateSet.xml", "<UpdateSet>" + string.Concat(names.Select(n =>
                "<Soft><SoftName>" + n + "</SoftName><Version>" + version + "</Version><Url>" + url + "</Url></Soft>")) + "</UpdateSet>");
        }

        /// <summary>
        /// 像 Update.exe 启动时那样显示 Form1，每个消息框记下标题并以 answer 作答
        /// </summary>
        void Start(DialogResult answer)
        {
            timer.Tick += (s, e) =>
            {
                // ToArray snapshots OpenForms, because answering a dialog closes it and changes
                // the collection; only non-Form1 forms still at None are taken, so each dialog is
                // recorded once.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (!(f is Form1) && f.DialogResult == DialogResult.None)
                    {
                        captions.Add(f.Text);
                        f.DialogResult = answer;
                    }
                }
            };
            timer.Start();
            form = new Form1();
            form.Show();
        }

        void WaitFor(string caption)
        {
            // Pumps messages for up to 30 seconds so Form1's later work can show its final dialog;
            // the Assert fails if the caption never appears.
            DateTime until = DateTime.Now.AddSeconds(30);
            while (!captions.Contains(caption) && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.Contains(caption, captions);
        }

        T Find<T>(string name) where T : Control
        {
            // Searches nested controls too; throws if no control has that name.
            return (T)form.Controls.Find(name, true)[0];
        }

        public void Dispose()
        {
            timer.Stop();
            if (form != null)
                form.Dispose();
            listener.Close();
            // Move out of the temp folder first, as Windows will not delete the current directory.
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(folder, true);
        }

        #region 启动

        [Fact]
        public void Start_WithoutUpdateSet_ShowsMessageAndCloses()
        {
            Start(DialogResult.OK);

            // With no UpdateSet.xml, one error dialog appears and the form disposes itself.
            Assert.Equal(new[] { "文件异常" }, captions);
            Assert.True(form.IsDisposed);
        }

        [Theory]
        [InlineData(new string[0], "未找到符合条件的软件")]
        [InlineData(new[] { "Demo", "Other" }, "请确认本目录下只有一款软件！")]
        public void Start_WithoutExactlyOneProgram_ShowsMessageAndCloses(string[] present, string message)
        {
            // An empty list leaves no matching program; two names leave two .exe files while the
            // set lists both.
            File.Delete("Demo.exe");
            foreach (string name in present)
                File.WriteAllText(name + ".exe", name);
            WriteUpdateSet("1.0", "Demo", "Other");

            Start(DialogResult.OK);

            Assert.Equal(new[] { "文件异常" }, captions);
            Assert.Contains(message, File.ReadAllText("Log.txt"));
            Assert.True(form.IsDisposed);
        }

        #endregion

        #region 检测新版本

        [Fact]
        public void Check_NewerVersion_AsksBeforeDownloading()
        {
            WriteUpdateSet("1.0", "Demo");

            // Answering No to the download prompt must leave Demo.exe untouched.
            Start(DialogResult.No);

            Assert.Equal(new[] { "检测到新版本" }, captions);
            Assert.Equal("Demo 1.0", File.ReadAllText("Demo.exe"));
        }

        [Fact]
        public void Check_SameVersion_LogsStepsAndOffersForceUpdate()
        {
            // 1.1 is the version a successful update saves, so here no new version is found.
            WriteUpdateSet("1.1", "Demo");

            Start(DialogResult.No);

            Assert.Equal(new[] { "检查结果" }, captions);
            string log = File.ReadAllText("Log.txt");
            // Both log entries must exist and the check start must come first.
            int start = log.IndexOf("开始升级检测"), result = log.IndexOf("未发现新版本 Demo");
            Assert.True(start >= 0 && start < result, log);
            Assert.True(Find<Button>("btnForceUpdate").Enabled);

            // Forcing and answering No adds one dialog and disables the button again.
            Find<Button>("btnForceUpdate").PerformClick();

            Assert.Equal(new[] { "检查结果", "未检测到新版本" }, captions);
            Assert.False(Find<Button>("btnForceUpdate").Enabled);
        }

        [Theory]
        [InlineData("Mapper.xml", "服务器无此软件的信息！")]
        [InlineData("pkg/data.zip", "服务器升级文件缺失")]
        public void Check_ServerWithoutFile_ShowsMessage(string absent, string message)
        {
            WriteUpdateSet("1.0", "Demo");
            // Hiding Mapper.xml or the package on the server must give the matching log message.
            missing.Add(absent);

            Start(DialogResult.Yes);

            Assert.Equal(new[] { "文件异常" }, captions);
            Assert.Contains(message, File.ReadAllText("Log.txt"));
        }

        #endregion

        #region 下载并安装

        [Fact]
        public void Update_Yes_DownloadsUnpacksAndSavesVersion()
        {
            // Unpacking goes under the exe folder from myAPI, not the working folder, so the old
            // copy is deleted first to prove it is recreated.
            string unpacked = Path.Combine(myAPI.GetExeFolder(), "data", "readme.txt");
            File.Delete(unpacked);
            WriteUpdateSet("1.0", "Demo");

            Start(DialogResult.Yes);
            WaitFor("更新完成");

            Assert.Equal(File.ReadAllBytes(Path.Combine(server, "Demo.exe")), File.ReadAllBytes("Demo.exe"));
            Assert.True(File.Exists(unpacked));
            Assert.Contains("<Version>1.1</Version>", File.ReadAllText("UpdateSet.xml"));
        }

        [Fact]
        public void Update_DownloadFails_StopsAndKeepsVersion()
        {
            WriteUpdateSet("1.0", "Demo");
            // A 404 for Log.txt makes that download fail; the saved version must stay 1.0.
            missing.Add("Log.txt");

            Start(DialogResult.Yes);
            WaitFor("文件异常");

            string log = File.ReadAllText("Log.txt");
            Assert.Contains("开始升级 Demo", log);
            Assert.Contains("Log.txt下载失败", log);
            Assert.Contains("<Version>1.0</Version>", File.ReadAllText("UpdateSet.xml"));
        }

        [Fact]
        public void ForceUpdate_Yes_DownloadsCurrentVersionAgain()
        {
            WriteUpdateSet("1.1", "Demo");

            Start(DialogResult.Yes);
            Find<Button>("btnForceUpdate").PerformClick();
            WaitFor("更新完成");

            // The check result, then the force prompt answered Yes, then completion.
            Assert.Equal(new[] { "检查结果", "未检测到新版本", "更新完成" }, captions);
            Assert.Equal(File.ReadAllBytes(Path.Combine(server, "Demo.exe")), File.ReadAllBytes("Demo.exe"));
        }

        [Fact]
        public void Unpack_EntryOutsideFolder_IsRefused()
        {
            // An entry named ../evil.txt would land one level above the extraction folder if
            // written.
            using (ZipArchive zip = ZipFile.Open("evil.zip", ZipArchiveMode.Create))
            using (StreamWriter w = new StreamWriter(zip.CreateEntry("../evil.txt").Open()))
                w.Write("evil");

            Assert.Throws<InvalidDataException>(() => ZipHelper.ExeAllFile("evil.zip"));
            Assert.False(File.Exists(Path.Combine(myAPI.GetExeFolder(), "..", "evil.txt")));
        }

        #endregion

        #region 移动窗口与退出

        [Fact]
        public void Window_MouseDownMoves_AndExitCloses()
        {
            WriteUpdateSet("1.1", "Demo");
            Start(DialogResult.OK);
            // OnMouseDown is protected, so reflection invokes it to press the left button on the
            // title panel and on the form itself.
            MethodInfo onMouseDown = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
            var down = new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0);

            onMouseDown.Invoke(Find<Panel>("ptitile"), new object[] { down });
            onMouseDown.Invoke(form, new object[] { down });
            // The close button must dispose the form.
            Find<Button>("btnClose").PerformClick();

            Assert.True(form.IsDisposed);
        }

        #endregion
    }
}
