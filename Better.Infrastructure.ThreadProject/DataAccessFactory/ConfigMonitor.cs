/*
 * Keeps a Configuration loaded from ThreadProject.config in the application base directory and
 * reloads it whenever a file system watcher reports that file changed, created, deleted or
 * renamed. After each reload it raises ConfigModifyInfoEvent so subscribers can react. The static
 * constructor starts the watcher and does the first load before any member is used.
 * SaveAppSettingsMethod edits the same file as raw XML, and that save is what triggers the reload.
 */
using System;
using System.Xml;
using System.IO;
using System.Configuration;
using System.Runtime.CompilerServices;
using Better.Infrastructure.ThreadProject.Utility;
namespace Better.Infrastructure.ThreadProject.DataAccessFactory
{
    /// <summary>
    /// 监听配置文件更改事件类
    /// </summary>
	public sealed class ConfigMonitor 
	{
        /// <summary>
        /// Maps the custom file name so the Configuration API reads ThreadProject.config instead of
        /// the executable's own config.
        /// </summary>
        private static ExeConfigurationFileMap map;
        /// <summary>
        /// Replaced as a whole on each reload, so code holding an earlier reference keeps the old
        /// settings; ConnectionFactory reads it afresh on every call.
        /// </summary>
        public static Configuration Config;
        private static string filePath;

        static ConfigMonitor()
        {
            filePath = string.Empty;

            // The watcher is attached before the first load, so a change made during that load
            // still leads to a reload.
            MonitorConfigFile();
            InitConnectionConfig();
        }

        //定义事件相关
        public static event EventHandlerAfterConfigModify ConfigModifyInfoEvent;
        public delegate void EventHandlerAfterConfigModify();
        /// <summary>
        /// Called from OnChanged on the watcher's callback thread, so subscribers run there rather
        /// than on the thread that wrote the file.
        /// </summary>
        private static void RaiseEvent()
        {
            if (ConfigModifyInfoEvent != null)
            {
                ConfigModifyInfoEvent(); //引发修改配置文件事件
            }
        }

        private static void InitConnectionConfig()
        {
            try
            {
                // Also sets filePath, which SaveAppSettingsMethod reads; the static constructor
                // ensures this has run before any public member is reached.
                filePath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\ThreadProject.config";
                map = new ExeConfigurationFileMap();
                map.ExeConfigFilename = filePath;
                //不用系统的 web.config，改用ThreadProject.config文件，来得到连接字串
                Config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            }
            catch (Exception ex)
            {
                // A malformed or locked file leaves Config as it was (null before the first load);
                // the error goes to the error log.
                new TextLog().WriteLog(ex.ToString(), LogType.Error, LogFileCreateType.OneFileEveryDay, "");
            }
        }

        /// <summary>
        /// Updates every appSettings entry whose key attribute matches exactly, so duplicate keys
        /// all change. An absent key is not added, and the file is rewritten even when nothing
        /// matched. Load and save errors go to the caller.
        /// </summary>
        public static void SaveAppSettingsMethod(string key, string value)
        {

            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(filePath);
            //得到根节点appSettings的节点列表
            XmlNodeList xNodes = xDoc.GetElementsByTagName("appSettings");
            //判断是否存在appSettings节点
            if (xNodes != null && xNodes.Count >= 1)
            {
                //得到根节点appSettings
                XmlNode xNode = xNodes[0];
                // Only the children of the first appSettings element are scanned.
                foreach (XmlNode xn in xNode)
                {
                    //判断节点元素是否是注释	
                    if (xn.NodeType == XmlNodeType.Comment)
                    {
                        // Comment nodes carry no attribute collection, so reading key from them
                        // would throw.
                        continue;
                    }
                    XmlAttribute xKey = xn.Attributes["key"];
                    XmlAttribute xValue = xn.Attributes["value"];
                    if (xKey != null && xValue != null && xKey.Value.Equals(key))
                    {
                        xValue.Value = value;
                    }
                }
            }
            //保存配置文件，会弓起配置文件修改事件
            xDoc.Save(filePath);
        }
        /// <summary>
        /// 监听是否修改配置文件，其中修改的配置文件为ThreadProject.config文件
        /// </summary>
        private static void MonitorConfigFile()
        {
            try
            {
                System.IO.FileSystemWatcher watcher = new System.IO.FileSystemWatcher();
                /* 监控的目录 */watcher.Path = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                /// 监控的文件
                watcher.Filter = "ThreadProject.config";
                /// 设置要监控的更改类型
                watcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName | NotifyFilters.CreationTime;
                // 事件定义
                watcher.Changed += new FileSystemEventHandler(OnChanged);
                // Created, Deleted and Renamed share one handler; RenamedEventArgs derives from
                // FileSystemEventArgs, so OnChanged accepts it.
                watcher.Created += new FileSystemEventHandler(OnChanged);
                watcher.Deleted += new FileSystemEventHandler(OnChanged);
                watcher.Renamed += new RenamedEventHandler(OnChanged);
                /// 启用组件
                watcher.EnableRaisingEvents = true;
            }
            catch
            {
            }
        }
        /// <summary>
        /// 当填写配置文件事件发生时重新载入数据库连接字串
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private static void OnChanged(object source, FileSystemEventArgs e)
        {
            // Reloads before raising the event so handlers see the new Config. One save can
            // produce several watcher notifications, and each one reloads and raises again.
            InitConnectionConfig();
            RaiseEvent();
        }
} 
}
