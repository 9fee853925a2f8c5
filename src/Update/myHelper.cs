using System.Collections.Generic;

namespace Update
{
    /// <summary>
    /// Holds update settings and state in public static fields shared by the whole process. Nothing
    /// here clears LnewFiles or soft, so a later update run keeps earlier entries.
    /// </summary>
    class myHelper
    {
        /// <summary>
        /// 是否在调试
        /// </summary>
        public static bool IsDebug = true;
        /// <summary>
        /// 本地文件表
        /// </summary>
        public static string Localxml = "UpdateSet.xml";
        /// <summary>
        /// 服务器文件表
        /// </summary>
        public static string Serverxml = "Mapper.xml";
        /// <summary>
        /// 软件信息
        /// </summary>
        public static updateInfo soft = new updateInfo();
        /// <summary>
        /// 所有需要更新的文件
        /// </summary>
        public static List<string> LnewFiles = new List<string>();
        /// <summary>
        /// 最新版本
        /// </summary>
        public static string snewVersion = "";
        /// <summary>
        /// 计算机文件信息存放位置
        /// </summary>
        public static string localFolder = "";
    }
}
