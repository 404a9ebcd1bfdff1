namespace Better.Infrastructure.ThreadProject.Utility
{
    /// <summary>
    /// 日志类型
    /// </summary>
    public enum LogType
    {
        /// <summary>
        /// 错误日志
        /// </summary>
        Error,
        /// <summary>
        /// 调试日志
        /// </summary>
        Debug,
        /// <summary>
        /// 信息日志
        /// </summary>
        Info,
        /// <summary>
        /// 成功信息
        /// </summary>
        Success,
        /// <summary>
        /// 警告信息
        /// </summary>
        Warning
    }
}
