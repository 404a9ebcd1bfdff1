using System;

namespace Better.Infrastructure.ThreadProject.Utility
{
    /// <summary>
    /// 事件消息
    /// </summary>
    public class EventMessage : IMessagePipe
    {
        #region 实现消息传递的事件

        /// <summary>
        /// Handlers run synchronously on the thread that calls SendMessage, so a slow handler
        /// delays the sender.
        /// </summary>
        public event WriteInfoEventHandler InfoEvent;
        public delegate void WriteInfoEventHandler(String msg);

        #endregion
               

        private EventMessage()
        {
        }

        private static EventMessage instance = null;
        private static object lockObj = new object();

        /// <summary>
        /// 获取当前类的功能Handler
        /// </summary>
        /// <returns></returns>
        public static EventMessage GetInstance()
        {
            // Double-checked locking: the outer check skips the lock once the instance exists, and
            // the inner check stops two racing threads from each creating one.
            if (instance == null)
            {
                lock (lockObj)
                {
                    if (instance == null)
                        instance = new EventMessage();
                }
            }
            return instance;
        }      


        #region 实现IMessagePipe接口,用来实现消息通知机制

        public void SendMessage(string message)
        {
            // Sending with no subscribers does nothing; the handlers are read once, as another
            // thread may detach the last one at any time.
            WriteInfoEventHandler handler = this.InfoEvent;
            if (handler != null)
                handler(message);
        }

        #endregion
    }
}
