namespace Better.Infrastructure.ThreadProject.Utility
{
    /// <summary>
    /// 日志文件的创建方式
    /// </summary>
    public enum LogFileCreateType
    {
        /// <summary>
        /// 每天创建一个
        /// </summary>
        OneFileEveryDay,
        /// <summary>
        /// 每个小时创建一个
        /// </summary>
        OneFileAnHour,
        /// <summary>
        /// 每十分钟创建一个
        /// </summary>
        OneFilePerTenMinutes
    }

}
