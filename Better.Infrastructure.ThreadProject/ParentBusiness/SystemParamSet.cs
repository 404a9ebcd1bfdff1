/*
 * Exposes the two integer appSettings that drive the businesses, reading ConfigMonitor.Config on
 * every get instead of caching the value.
 */
using System;

using Better.Infrastructure.ThreadProject.DataAccessFactory;

namespace Better.Infrastructure.ThreadProject.ParentBusiness
{
    /// <summary>
    /// 系统参数：读取ThreadProject.config的appSettings，每次读取都取ConfigMonitor重新载入后的值
    /// </summary>
    public static class SystemParamSet
    {
        /// <summary>
        /// 线程开关：1运行，0停止
        /// </summary>
        public static int IsEnableThread
        {
            get { return GetAppSetting("IsEnableThread"); }
        }

        /// <summary>
        /// 工作线程数量
        /// </summary>
        public static int SubThreadCounts
        {
            get { return GetAppSetting("SubThreadCounts"); }
        }

        private static int GetAppSetting(string key)
        {
            // A missing key makes the indexer return null, so .Value throws
            // NullReferenceException; text that is not a number makes Convert.ToInt32 throw
            // FormatException.
            return Convert.ToInt32(ConfigMonitor.Config.AppSettings.Settings[key].Value);
        }
    }
}
