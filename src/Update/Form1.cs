/*
 * Checks for and installs updates for the single application whose executable sits next to this
 * updater. On load, btnLoad_Click reads the local XML list and stores the one matching Soft entry
 * in myHelper.soft. btnCheck_Click then pings a configured host and downloads the server XML. It
 * confirms that every listed file exists on the server and fills myHelper.LnewFiles and
 * myHelper.snewVersion. When the server version is higher, or the user forces an update, a
 * background thread runs DataWrite.Doupdate. Doupdate downloads each file, extracts archives,
 * stores the new version, and reports progress back through UpdataUIStatus. The steps share state
 * mainly through static members of myHelper, so loading must come before checking, and checking
 * before updating.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Net;
using System.Threading;
using System.IO;
using System.Runtime.InteropServices;
using System.Configuration;
namespace Update
{
    public partial class Form1 : Form
    {
        #region 委托

        /// <summary>
        /// Delegate type used to marshal a progress value onto the UI thread through
        /// Control.Invoke.
        /// </summary>
        private delegate void AsynUpdateUI(int step);
        /// <summary>
        /// Update worker that runs on a background thread. It takes the file list, server URL and
        /// target folder from myHelper and reports progress through UpdateUIDelegate. That delegate
        /// must be assigned before Doupdate starts, because DownloadFile invokes it without a null
        /// check.
        /// </summary>
        public class DataWrite
        {
            /// <summary>
            /// The object parameter matches ParameterizedThreadStart, so the method can be passed
            /// to new Thread and started with an argument. Files are handled in list order. The
            /// first failed download shows a message, logs it and returns, so files already written
            /// stay in place and the stored version is not changed.
            /// </summary>
            public void Doupdate(object lineCount)
            {
                //下载覆盖文件
                foreach (string filename in myHelper.LnewFiles)
                {
                    string localfilename = filename;//待下载
                    if (filename.Substring(filename.Length - 4).ToLower() == ".exe")
                    {
                        // An .exe entry is saved under the local software name instead of its
                        // server name. For example, server file "bin/New.exe" with SoftName "App"
                        // is written to localFolder + "App.exe".
                        localfilename = myHelper.soft.SoftName + ".exe";//待更新
                    }
                    // Url always ends in '/' and filename has had any leading '/' removed (both
                    // done in btnCheck_Click), so plain concatenation gives the full file URL.
                    string path = myHelper.soft.Url + filename;//url服务器

                    // Server names use '/', which is turned into the platform separator. So
                    // "lib/a.dll" becomes localFolder + "lib\a.dll", and DownloadFile creates the
                    // missing "lib" folder.
                    if (!DownloadFile(path, (myHelper.localFolder + localfilename).Replace('/', Path.DirectorySeparatorChar)))
                    {
                        MessageBox.Show(filename + "下载失败，请稍后重试！", "文件异常", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        myAPI.WriteLog(filename + "下载失败，请稍后重试！");
                        return;
                    }
                    else
                    {
                        if (filename.Substring(filename.Length - 4).ToLower() == ".exe")
                            myAPI.WriteLog(localfilename + "下载成功");
                        else
                            myAPI.WriteLog(filename + "下载成功");
                    }
                    // Archives are extracted only after they have downloaded successfully.
                    // ZipHelper.ExeAllFile receives the name as it appears in the server list.
                    if (filename.Substring(filename.Length - 4).ToLower() == ".rar"
                        || filename.Substring(filename.Length - 4).ToLower() == ".zip"
                        )
                    {
                        ZipHelper.ExeAllFile(filename);
                        myAPI.WriteLog(filename + "解压成功");
                    }
                }

                // The version is written to the local XML only after every file has succeeded. It
                // is also copied into myHelper.soft so that a later check compares against the new
                // number.
                myAPI.SaveVersion(myHelper.soft.SoftName,myHelper.snewVersion);
                myHelper.soft.Version = myHelper.snewVersion;

                MessageBox.Show("自动更新已完成！", "更新完成", MessageBoxButtons.OK, MessageBoxIcon.Information);
                myAPI.WriteLog("自动更新已完成");
            }

            #region 方法3
        
            /// <summary>
            /// Streams url into localfile in 512-byte chunks and reports a 0–100 percentage after
            /// each chunk. Returns false when GetHttpLength gives 0 (missing file, non-OK status or
            /// request error), when the local file is already at least hLength bytes, or when the
            /// transfer throws.
            /// </summary>
            public bool DownloadFile(string url, string localfile)
            {
                bool flag = false;         //记录下载是否成功
                long startPos = 0;         //记录从网络上下载的文件的总长度
                FileStream fs;

                // Length comes from a separate request. A 0 result is treated as "not on the
                // server", so a server file with zero length is also rejected.
                long hLength = myAPI.GetHttpLength(url);

                if (hLength == 0)//网络上没有该文件
                {
                    return false;
                }
                string dir = Path.GetDirectoryName(localfile);
                if (!string.IsNullOrEmpty(dir) & !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                if (File.Exists(localfile))
                {
                    fs = File.Create(localfile);
                    startPos = fs.Length;
                    if (startPos >= hLength)
                    {
                        fs.Close();
                        return false;
                    }
                    fs.Seek(startPos, SeekOrigin.Current);
                }
                else
                {
                    fs = new FileStream(localfile, FileMode.Create);
                    startPos = 0;
                }
                try
                {
                    HttpWebRequest myRequest = (HttpWebRequest)HttpWebRequest.Create(url);
                    if (startPos > 0)
                    {
                        // Asks the server for bytes from startPos onward, so the response
                        // continues from where the local file ends.
                        myRequest.AddRange((int)startPos); //设置Range值
                    }
                    Stream ns = myRequest.GetResponse().GetResponseStream();

                    byte[] nbytes = new byte[512];
                    int nReadSize = ns.Read(nbytes, 0, nbytes.Length);
                    long current = startPos;
                    while (nReadSize > 0)
                    {
                        current += nReadSize;
                        // Percentage is measured against the server length. For example, 1536
                        // bytes read of 4096 gives 153600 / 4096 = 37.
                        int cent = (int)(current * 100 / hLength);              //计算百分比
                        // Called on the worker thread. UpdataUIStatus moves the update onto the UI
                        // thread.
                        UpdateUIDelegate.Invoke(cent);
                        fs.Write(nbytes, 0, nReadSize);
                        nReadSize = ns.Read(nbytes, 0, nbytes.Length);
                    }
                    fs.Close();
                    ns.Close();
                    flag = true;
                }
                catch (Exception err)
                {
                    // The partial file is closed but left on disk. The caller treats false as a
                    // reason to stop the whole update.
                    fs.Close();
                    flag = false;
                }
                return flag;

            }
            #endregion
            /// <summary>
            /// Set by the form to UpdataUIStatus before the thread starts. DownloadFile invokes it
            /// after every chunk.
            /// </summary>
            public UpdateUI UpdateUIDelegate;          //用于更新界面进度条
            public AccomplishTask TaskCallBack;        //回调方法

            public delegate void UpdateUI(int step);
            public delegate void AccomplishTask();
        }

        #endregion

        #region 移动
        //用来标记窗口被点击事件  
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        //拖动窗口时候需要sendmessage来强制标记拖动标记 若执行不到 描述错误信息提示在窗口移动层提示菜单的问题  
        [DllImport("user32.dll")]
        public static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);
        /// <summary>
        /// Win32 values. Sending SC_MOVE + HTCAPTION as a WM_SYSCOMMAND makes the system start a
        /// window drag as if the caption had been grabbed. The form is borderless and has no
        /// caption of its own.
        /// </summary>
        public const int WM_SYSCOMMAND = 0x0112;
        public const int SC_MOVE = 0xF010;
        public const int HTCAPTION = 0x0002;
        #endregion

        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets localFolder to the working directory with a trailing separator, so relative file
        /// names can be appended directly. Also raises the process-wide limit on concurrent HTTP
        /// connections per host.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            myHelper.localFolder = Environment.CurrentDirectory + Path.DirectorySeparatorChar;
            ServicePointManager.DefaultConnectionLimit = 200;
            btnForceUpdate.Enabled = false;

            // btnLoad_Click closes the form when the local XML is missing or no single application
            // matches. The IsDisposed check then skips the server check, which needs
            // myHelper.soft.
            btnLoad_Click(sender, e);
            if (!this.IsDisposed)
                btnCheck_Click(sender, e);
        }

        /// <summary>
        /// Reads the local XML and keeps only Soft entries whose SoftName + ".exe" exists in the
        /// working directory. Exactly one entry must match; zero or several matches log, warn and
        /// close the form.
        /// </summary>
        private void btnLoad_Click(object sender, EventArgs e)
        {
            #region 读取xml文件，返回列表
            if(!File.Exists(myHelper.Localxml))
            {
                myAPI.WriteLog(myHelper.Localxml + "文件不存在，请重新下载文件！");
                MessageBox.Show(myHelper.Localxml + "文件不存在，请重新下载文件！", "文件异常", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.Close();
                return;
            }

            XmlReaderSettings xmlsetting = new XmlReaderSettings();
            #region 方法1
            //这种方法最简单
            xmlsetting.IgnoreComments = true;
            XmlReader reads = XmlReader.Create(myHelper.Localxml, xmlsetting);
            XmlDocument docs = new XmlDocument();
            docs.Load(reads);
            List<updateInfo> soft = new List<updateInfo>();
            XmlElement roots = docs.DocumentElement;
            XmlNodeList nodes = roots.GetElementsByTagName("Soft");
            foreach (XmlNode node in nodes)
            {
                updateInfo u = new updateInfo();
                u.SoftName = ((XmlElement)node).GetElementsByTagName("SoftName")[0].InnerText;

                #region 检测到此软件，增加
                // Entries without a matching executable are skipped before Version and Url are
                // read, so those elements are only needed for installed software.
                if (!File.Exists(u.SoftName + ".exe"))
                {
                    continue;
                }
                u.Version = ((XmlElement)node).GetElementsByTagName("Version")[0].InnerText;
                u.Url = ((XmlElement)node).GetElementsByTagName("Url")[0].InnerText;
                soft.Add(u);
                #endregion
            }
            reads.Close();

            // In debug mode the matched entries are bound to dgvData so they can be inspected.
            if(myHelper.IsDebug)//测试模式：可视化
            { 
                dgvData.DataSource = soft;
                dgvData.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                dgvData.MultiSelect = true;
                dgvData.ReadOnly = true;
                dgvData.RowHeadersVisible = false;
                dgvData.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
                dgvData.AllowUserToAddRows = false;
                dgvData.AllowUserToResizeRows = false;
            }

            if (soft.Count == 0)
            {
                myAPI.WriteLog( "未找到符合条件的软件，请重新安装软件！");
                MessageBox.Show("未找到符合条件的软件，请重新安装软件！", "文件异常", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.Close();
            }
            else if(soft.Count > 1)
                {
                    myAPI.WriteLog("请确认本目录下只有一款软件！" );
                    MessageBox.Show("请确认本目录下只有一款软件！", "文件异常", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.Close();
                }
            else
                {
                    // The single match becomes the shared current software that btnCheck_Click and
                    // Doupdate work on.
                    myHelper.soft = soft[0];
                }
            #endregion
             #endregion
        }

        /// <summary>
        /// Validates the server and builds the update list, then compares versions. It stops with a
        /// message on a failed ping (host taken from the PingHost app setting), a missing server
        /// XML, or any listed file that is not reachable. LnewFiles keeps whatever entries were
        /// added before such a stop.
        /// </summary>
        private void btnCheck_Click(object sender, EventArgs e)
        {
            //当前地址检测
            if (myHelper.soft.Url[myHelper.soft.Url.Length-1] != '/')
                myHelper.soft.Url += "/";

            //ping百度，检测是否断网
            string path = myHelper.soft.Url + myHelper.Serverxml;
            myAPI.WriteLog("开始升级检测");
            if(!myAPI.PingIP(ConfigurationManager.AppSettings["PingHost"]))
            {
                myAPI.WriteLog( "服务器连接异常！");
                MessageBox.Show("服务器连接异常！", "请检查网络连接!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            //检测服务器url是否正确
            if(!myAPI.TestURL(path))
            {
                //服务器错误
                myAPI.WriteLog("服务器无此软件的信息！");
                MessageBox.Show("服务器无此软件的信息！", "文件异常", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            #region 解析xml
            //正式获取服务器的xml
            XmlReaderSettings xmlsetting = new XmlReaderSettings();
            #region 方法1
            //这种方法最简单
            xmlsetting.IgnoreComments = true;
            XmlReader reads = XmlReader.Create(path, xmlsetting);
            XmlDocument docs = new XmlDocument();
            docs.Load(reads);
            XmlElement roots = docs.DocumentElement;
            //最新版本
            myHelper.LnewFiles.Clear();
            // Takes the first Version element anywhere under the root and only the first Soft
            // element, so the server XML describes one application.
            myHelper.snewVersion = roots.GetElementsByTagName("Version")[0].InnerText;
            //此程序的节点
            XmlNode node= roots.GetElementsByTagName("Soft")[0];
            #region 查询该软件的节点
            var softnode = ((XmlElement)node).GetElementsByTagName("File");

            //读取Soft节点下的文件名
            foreach (XmlNode filenode in softnode)
            {

                // Normalises each entry. For example, "\sub\a.dll" becomes "/sub/a.dll" and then
                // "sub/a.dll".
                string filename = filenode.InnerText.Replace("\\", "/");
                if (filename[0] == '/')
                    filename = filename.Substring(1);
                filename = filename.Trim();
                path = myHelper.soft.Url + filename;
                //检测服务器该升级文件都含在内吗
                if (!myAPI.TestURL(path))
                {
                    //服务器错误
                    myAPI.WriteLog("服务器升级文件缺失，请联系管理员更新服务器文件！" );
                    MessageBox.Show("服务器升级文件缺失，请联系管理员更新服务器文件！", "文件异常", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                myHelper.LnewFiles.Add(filename);
            }
            // Log.txt is added after the probing loop, so it is not tested here. Doupdate
            // downloads it like any other file into localFolder, which is where WriteLog appends.
            myHelper.LnewFiles.Add("Log.txt");
            #endregion
            #endregion
            #endregion

            #region 版本检测
            // Versions are compared as numbers, so "1.10" (1.1) counts as lower than "1.9". Text
            // that is not numeric throws FormatException.
            if (double.Parse(myHelper.snewVersion) > double.Parse(myHelper.soft.Version))
            {
                if(MessageBox.Show("是否将 "+ myHelper.soft.SoftName +" 从 "+ myHelper.soft.Version +" 更新到 "
                    + myHelper.snewVersion + " ？", "检测到新版本", MessageBoxButtons.YesNo, MessageBoxIcon.Question)== DialogResult.Yes)
                {
                    myAPI.WriteLog("开始升级 " + myHelper.soft.SoftName +" 从 "+ myHelper.soft.Version +" 更新到 "
                    + myHelper.snewVersion);
                    //开始升级
                    btnCheck.Enabled = false;
                    int totalCount = 100;//默认100，展示下载进度
                    pBar1.Value = 0;
                    lPer.Text = " ";
                    DataWrite dataWrite = new DataWrite();

                    dataWrite.UpdateUIDelegate = UpdataUIStatus;

                    dataWrite.TaskCallBack = Accomplish;
                    // A background thread keeps the form responsive during downloads and does not
                    // keep the process alive after the form closes.
                    Thread t = new Thread(dataWrite.Doupdate);
                    t.IsBackground = true;
                    t.Start(totalCount);

                }
            }
            else
            {
                MessageBox.Show("未发现新版本，如需要可进行强制更新。", "检查结果", MessageBoxButtons.OK, MessageBoxIcon.Information);
                myAPI.WriteLog("未发现新版本 " + myHelper.soft.SoftName);
                btnForceUpdate.Enabled = true;
            }
            #endregion
        }

        /// <summary>
        /// Runs the same worker using the LnewFiles built by the last check. It is only enabled
        /// after a check finds no newer version. Declining disables the button and reloads the
        /// local XML.
        /// </summary>
        private void btnForceUpdate_Click(object sender, EventArgs e)
        {
            #region 强制
            if (MessageBox.Show("是否强制更新 " + myHelper.soft.SoftName + " ？", "未检测到新版本", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                myAPI.WriteLog("强制更新 " + myHelper.soft.SoftName +"到当前版本");
                //开始升级
                btnCheck.Enabled = false;
                btnForceUpdate.Enabled = false;
                #region

                int totalCount = 100;//默认100，展示下载进度
                pBar1.Value = 0;
                lPer.Text = " ";
                DataWrite dataWrite = new DataWrite();

                dataWrite.UpdateUIDelegate = UpdataUIStatus;

                dataWrite.TaskCallBack = Accomplish;
                Thread t = new Thread(dataWrite.Doupdate);
                t.IsBackground = true;
                t.Start(totalCount);

                #endregion
            }
            else { btnForceUpdate.Enabled = false;
                btnLoad_Click(sender, e);
            }
            #endregion

        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Releasing mouse capture and sending the move command lets the user drag the borderless
        /// window by its title panel; Form1_MouseDown does the same for empty form areas.
        /// </summary>
        private void ptitile_MouseDown(object sender, MouseEventArgs e)
        {
            ReleaseCapture();
            SendMessage(this.Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
        }
        private void Form1_MouseDown(object sender, MouseEventArgs e)
        {
            ReleaseCapture();
            SendMessage(this.Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
        }//鼠标在窗体移动

        #region 同步更新进度条

        /// <summary>
        /// Applies a progress step from any thread. Off the UI thread, Invoke blocks the worker
        /// until the UI thread has set the bar and a label such as "37/100". ProgressBar throws if
        /// step falls outside 0..Maximum.
        /// </summary>
        private void UpdataUIStatus(int step)//线程下更新界面属性
        {
            AsynUpdateUI _asynUpdateUi = null;  //就是通过实例化委托类型为AsynUpdateUI 可以进行跨越线程的访问  
            if (this.InvokeRequired)
            {  //InvokeRequired属性判断调用方是否需要调用Invoke方法，如果不需要Invoke，则直接调用该控件。  
                if (_asynUpdateUi == null)
                    _asynUpdateUi = s =>
                    {
                        pBar1.Value = s;
                        lPer.Text = pBar1.Value + @"/" + pBar1.Maximum;                             //提示消息
                    };
                this.Invoke(_asynUpdateUi, step);
            }
            else
            {
                pBar1.Value = step;
                lPer.Text = pBar1.Value.ToString() + @"/" + pBar1.Maximum.ToString();                             //提示消息
            }
        }
        #endregion
        private void Accomplish()
        { }
    
        private void ptitile_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Creates an empty Log.txt if none exists, then asks the shell to open it with the program
        /// associated with .txt files.
        /// </summary>
        private void btnLogFile_Click(object sender, EventArgs e)
        {
            string logfile = "Log.txt";
            if (!File.Exists(logfile))
            {
                FileStream f = File.Create(logfile);
                f.Close();
            }
            //记事本打开文件
            System.Diagnostics.Process.Start(logfile);
        }
    }
}
