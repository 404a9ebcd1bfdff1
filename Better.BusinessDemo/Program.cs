/*
 * Sends every message from the EventMessage singleton to the console, then runs BParentThread and
 * BDemo on two threads and blocks until both Excute methods return.
 */
using System;
using System.Threading;

using Better.Infrastructure.ThreadProject.CoreBusiness;
using Better.Infrastructure.ThreadProject.Utility;

namespace Better.BusinessDemo
{
    /// <summary>
    ///  程序入口：把所有消息输出到控制台，并在各自线程中运行两个业务
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // Subscribing before the threads start means no early message is missed.
            EventMessage.GetInstance().InfoEvent += Console.WriteLine;

            Thread parent = new Thread(new BParentThread().Excute);
            Thread demo = new Thread(new BDemo().Excute);
            parent.Start();
            demo.Start();

            // 两个业务在ThreadProject.config的IsEnableThread为0后返回
            parent.Join();
            demo.Join();
        }
    }
}
