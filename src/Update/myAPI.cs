/*
 * Static helpers for the updater: a timestamped log writer, an ICMP reachability test, HTTP probes
 * for existence and content length, a standalone file downloader, and a writer that stores a
 * version in the local XML. Most network helpers catch failures and return false or 0, so callers
 * only branch on the result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net.NetworkInformation;
//------------------------------
using System.Xml;
using System.Reflection;
using System.Net;

namespace Update
{
    class myAPI
    {
        /// <summary>
        /// Appends one line per call to Log.txt in the working directory, prefixed with the local
        /// time in year-month-day hour:minute:second form.
        /// </summary>
        static public void WriteLog(string msg)
        {
            string path = "Log.txt";
            File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + msg + Environment.NewLine);
        }
        #region PingIP 

        /// <summary>
        /// pingIP
        /// </summary>
        /// <param name="strIpOrDName"></param>
        /// <returns></returns>
        static public bool PingIP(string strIpOrDName)
        {
            // Sends one ICMP echo with an empty payload, the don't-fragment flag and a 120 ms
            // timeout. Returns true only for Success. Any exception, such as an unresolvable or
            // null host, gives false.
            try
            {
                Ping ping = new Ping();
                PingOptions options = new PingOptions();
                options.DontFragment = true;
                string data = "";
                byte[] buffer = Encoding.UTF8.GetBytes(data);
                int timeout = 120;
                PingReply pr = ping.Send(strIpOrDName, timeout, buffer, options);
                string result = pr.Status.ToString();
                if (result == "Success")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                return false;
            }
        }
        #endregion
        #region GetExeFolder

        /// <summary>
        /// Returns the folder of the executing assembly without a trailing separator, e.g.
        /// "dir\Update.exe" gives "dir".
        /// </summary>
        static public string GetExeFolder()
        {
            string appFile = Assembly.GetExecutingAssembly().Location;
            appFile = appFile.Substring(0, appFile.LastIndexOf(Path.DirectorySeparatorChar));
            return appFile;
        }
        #endregion

        /// <summary>
        /// Appends a child element with the given name and text and no namespace.
        /// </summary>
        static public void CreateNode(XmlDocument xmlDoc, XmlNode parentNode, string name, string value)
        {
            XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element, name, null);
            node.InnerText = value;
            parentNode.AppendChild(node);
        }

        #region TestURL

        /// <summary>
        /// Sends a request and returns true only for a final 200 OK. Error statuses arrive as a
        /// WebException that carries the response; connection failures carry none, which also gives
        /// false. Both paths close the response and abort the request so the connection is released
        /// without reading the body.
        /// </summary>
        static public bool TestURL(string sURL)
        {
            //创建WebRequest对象
            HttpWebRequest myWebRequest =
              (HttpWebRequest)WebRequest.Create(sURL);
            //获取响应
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)myWebRequest.GetResponse();
            }
            catch (WebException ex)
            {
                response = (HttpWebResponse)ex.Response;
            }
            if (response == null || response.StatusCode != HttpStatusCode.OK)
            {
                myWebRequest.KeepAlive = false;
                if (response != null)
                {
                    response.Close();
                }
                if (myWebRequest != null)
                {
                    myWebRequest.Abort();
                }
                return false;
            }
            else
            {
                myWebRequest.KeepAlive = false;
                if (response != null)
                {
                    response.Close();
                }
                if (myWebRequest != null)
                {
                    myWebRequest.Abort();
                }
                return true;
            }
        }
        #endregion
        #region GetHttpLength

        /// <summary>
        /// Returns the Content-Length of a 200 response, 0 for any other status or exception, and
        /// -1 if the server omits the header. Both GetResponse and the status check sit in the try,
        /// so a missing file simply gives 0.
        /// </summary>
        static public long GetHttpLength(string sURL)
        {
            long length = 0;
            try
            {
                HttpWebRequest myWebRequest =
                  (HttpWebRequest)WebRequest.Create(sURL);
                HttpWebResponse Response = (HttpWebResponse)myWebRequest.GetResponse();
                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    if (Response != null)
                    {
                        Response.Close();
                    }
                    if (myWebRequest != null)
                    {
                        myWebRequest.Abort();
                    }
                    length = Response.ContentLength;
                }
                if (Response != null)
                {
                    Response.Close();
                }
                if (myWebRequest != null)
                {
                    myWebRequest.Abort();
                }
                return length;
            }
            catch (Exception e)
            {
                return length;
            }
        }
        #endregion
        #region DownloadFile

        /// <summary>
        /// Same algorithm as DataWrite.DownloadFile: same length probe, folder creation, Range
        /// request and 512-byte loop. It does not report progress.
        /// </summary>
        static public bool Download(string url, string localfile)
        {
            bool flag = false;         //记录下载是否成功
            long startPos = 0;         //记录从网络上下载的文件的总长度
            FileStream fs;

            //------------------------------
            //打开上次下载的文件或新建文件 
            //------------------------------
            long hLength = GetHttpLength(url);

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
                //-----------------------------
                //向服务器请求，获得服务器回应数据流
                //-----------------------------
                HttpWebRequest myRequest = (HttpWebRequest)HttpWebRequest.Create(url);
                if (startPos > 0)
                {
                    myRequest.AddRange((int)startPos); //设置Range值
                }
                Stream ns = myRequest.GetResponse().GetResponseStream();

                //-----------------------------
                //读取数据
                //-----------------------------
                byte[] nbytes = new byte[512];
                int nReadSize = ns.Read(nbytes, 0, nbytes.Length);
                long current = startPos;
                while (nReadSize > 0)
                {
                    current += nReadSize;
                    int cent = (int)(current * 100 / hLength);              //计算百分比
                    fs.Write(nbytes, 0, nReadSize);
                    nReadSize = ns.Read(nbytes, 0, nbytes.Length);
                }
                fs.Close();
                ns.Close();
                flag = true;
            }
            catch (Exception err)
            {
                fs.Close();
                flag = false;
            }
            return flag;
        }
        #endregion
        #region SaveVersion

        /// <summary>
        /// Loads the local XML, sets the first Version child of every Soft whose SoftName matches,
        /// and saves the file. Because the reader skips comments, comments in the file are lost on
        /// save.
        /// </summary>
        static public void SaveVersion(string softname,string version)
        {
            XmlReaderSettings xmlsetting = new XmlReaderSettings();

            #region 方法1
            //这种方法最简单
            xmlsetting.IgnoreComments = true;
            XmlReader reads = XmlReader.Create(myHelper.Localxml, xmlsetting);
            XmlDocument docs = new XmlDocument();
            docs.Load(reads);
            XmlElement roots = docs.DocumentElement;
            XmlNodeList nodes = roots.GetElementsByTagName("Soft");
            foreach (XmlNode node in nodes)
            {
                string name = ((XmlElement)node).GetElementsByTagName("SoftName")[0].InnerText;
                if (name == softname)
                {
                    XmlNodeList softnode = ((XmlElement)node).GetElementsByTagName("Version");
                    softnode[0].InnerText = version;
                }
            }
            // The reader holds the file open. Closing it first frees the file so Save can rewrite
            // the same path.
            reads.Close();
            docs.Save(myHelper.Localxml);
            #endregion
        }
        #endregion
    }
}
