/*
 * Holds descriptive data about a piece of software being updated: its name, version, a URL and a
 * text of what changed. Each value sits in a private field behind a plain get/set property.
 */
using System;

namespace Update
{
    /// <summary>
    /// 软件信息结构
    /// </summary>
    public class updateInfo
    {

        /// <summary>
        /// 软件名称
        /// </summary>
        private string softName;
        public string SoftName
        {
            get { return softName; }
            set { softName = value; }
        }
        /// <summary>
        /// 版本
        /// </summary>
        private string version;
        public string Version
        {
            get { return version; }
            set { version = value; }
        }
        /// <summary>
        /// 升级程序
        /// </summary>
        private string url;
        /// <summary>
        /// Url and the other properties take null or any string unchanged, and nothing here checks
        /// a format or compares versions.
        /// </summary>
        public string Url
        {
            get { return url; }
            set { url = value; }
        }
        /// <summary>
        /// 更新内容
        /// </summary>
        private string updated;
        public string Updated
        {
            get { return updated; }
            set { updated = value; }
        }
    }
}
