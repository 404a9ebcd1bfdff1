namespace Better.Infrastructure.ThreadProject.Utility
{
    /// <summary>
    /// 提供日志操作类型
    /// </summary>
    public interface ILog
    {
        /// <param name="logContent">日志信息</param>
        /// <param name="logType">日志类型</param>
        /// <param name="fileCreateType">文件记录方式</param>
        /// <param name="logPath">日志文件夹路径</param>
        void WriteLog(string logContent, LogType logType, LogFileCreateType fileCreateType,string logPath);
    }

}
