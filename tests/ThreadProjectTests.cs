/*
 * xUnit tests that run the parent and demo businesses on background threads, switch IsEnableThread
 * through ConfigMonitor, and check the EventMessage text they produce. A SubThread subclass that
 * fails once checks error reporting and a repeated call. TextLog is checked for appending under
 * each file layout, and ConnectionFactory for provider types and connection strings.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading;

using Better.BusinessDemo;
using Better.Infrastructure.ThreadProject.CoreBusiness;
using Better.Infrastructure.ThreadProject.DataAccessFactory;
using Better.Infrastructure.ThreadProject.Model;
using Better.Infrastructure.ThreadProject.ParentBusiness;
using Better.Infrastructure.ThreadProject.Utility;
using MySql.Data.MySqlClient;
using Xunit;

// 业务测试共用ThreadProject.config和EventMessage单例，不能并行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Better.ThreadProject.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the constructor and Dispose bracket every
    /// test.
    /// </summary>
    public class BusinessTests : IDisposable
    {
        /// <summary>
        /// Locked on each access because InfoEvent handlers run on business threads while the test
        /// thread polls.
        /// </summary>
        private readonly List<string> messages = new List<string>();

        public BusinessTests()
        {
            // Waiting for the reload here means a 0 left by the previous test cannot stop the new
            // business at once.
            SetSwitch(1);
            EventMessage.GetInstance().InfoEvent += Receive;
        }

        public void Dispose()
        {
            // The singleton outlives the test, so without this the handler would keep filling this
            // list during later tests.
            EventMessage.GetInstance().InfoEvent -= Receive;
        }

        [Fact]
        public void ParentThreadHandsRowsToWorkersAndReturnsWhenSwitchedOff()
        {
            Thread parent = Start(new BParentThread().Excute);

            // Worker 0 finishing a row shows rows reached workers before the switch goes off.
            Assert.True(SpinWait.SpinUntil(() => Seen("子线程0处理完当前数据行"), 30000));
            Assert.True(Seen("线程队列创建完成，线程数量:4"));
            Assert.True(Seen("推送一条数据到线程:0"));

            SetSwitch(0);
            // Join returns false if the parent is still running after 70 seconds, failing the test
            // instead of hanging it.
            Assert.True(parent.Join(70000));
            Assert.True(Seen("子线程3 退出"));
            Assert.True(Seen("主线程退出"));
        }

        [Fact]
        public void DemoSendsItsRoundAndReturnsWhenSwitchedOff()
        {
            Thread demo = Start(new BDemo().Excute);

            Assert.True(SpinWait.SpinUntil(() => Seen("业务执行完成"), 5000));
            Assert.True(Seen("正在执行业务"));

            SetSwitch(0);
            Assert.True(demo.Join(15000));
        }

        [Fact]
        public void FailingRowKeepsWorkerBusyAndIsRetriedUntilItSucceeds()
        {
            ManualResetEvent exit = new ManualResetEvent(false);
            FailingOnceThread worker = new FailingOnceThread(exit);
            worker.Execute();

            Assert.True(SpinWait.SpinUntil(() => Seen("子线程9处理完当前数据行"), 5000));
            Assert.True(Seen("子线程9处理出错:System.InvalidOperationException"));
            // The first call throws and is reported, the second returns normally, and the row is
            // then cleared, as the null check asserts.
            Assert.Equal(2, worker.Calls);
            Assert.Null(worker.ObjRow);

            worker.IsContinue = false;
            Assert.True(exit.WaitOne(5000));
        }

        private class FailingOnceThread : SubThread
        {
            public int Calls;

            /// <summary>
            /// The 9 passed last is the number that appears in this worker's messages asserted
            /// above.
            /// </summary>
            public FailingOnceThread(ManualResetEvent exitSignal) : base(new MCoreBus(), exitSignal, true, 9)
            {
            }

            public override void ExecuteMethod()
            {
                if (++Calls == 1)
                {
                    throw new InvalidOperationException("第一次处理失败");
                }
            }
        }

        private static Thread Start(ThreadStart excute)
        {
            Thread thread = new Thread(excute);
            // Background threads cannot keep the test process alive if a business never returns.
            thread.IsBackground = true;
            thread.Start();
            return thread;
        }

        // 保存后等待ConfigMonitor监听到文件修改并重新载入
        private static void SetSwitch(int value)
        {
            ConfigMonitor.SaveAppSettingsMethod("IsEnableThread", value.ToString());
            // The read only changes once ConfigMonitor reloads the saved file, so this polls for
            // up to ten seconds.
            Assert.True(SpinWait.SpinUntil(() => SystemParamSet.IsEnableThread == value, 10000));
        }

        private void Receive(string msg)
        {
            lock (messages)
            {
                messages.Add(msg);
            }
        }

        private bool Seen(string text)
        {
            lock (messages)
            {
                return messages.Any(m => m.Contains(text));
            }
        }
    }

    public class TextLogTests
    {
        [Fact]
        public void EachFileCreateTypeAppendsToItsOwnFile()
        {
            DateTime now = DateTime.Now;
            string day = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log", "Tests", "Info", now.ToString("yyyyMM"), now.ToString("yyyyMMdd"));
            // The day file sits beside the day folder and hourly files are named by hour;
            // ten-minute files count from 1, e.g. minute 37 gives 37 / 10 + 1 = 4.txt.
            Dictionary<LogFileCreateType, string> files = new Dictionary<LogFileCreateType, string>
            {
                { LogFileCreateType.OneFileEveryDay, day + ".txt" },
                { LogFileCreateType.OneFileAnHour, Path.Combine(day, now.Hour + ".txt") },
                { LogFileCreateType.OneFilePerTenMinutes, Path.Combine(day, now.Hour.ToString(), (now.Minute / 10 + 1) + ".txt") },
            };

            foreach (KeyValuePair<LogFileCreateType, string> file in files)
            {
                // A fresh GUID keeps lines from earlier runs in the same file from being counted.
                string line = file.Key + " " + Guid.NewGuid();
                new TextLog().WriteLog(line, LogType.Info, file.Key, "Tests");
                new TextLog().WriteLog(line, LogType.Info, file.Key, "Tests");

                // Two matching lines from two separate TextLog instances show the file is appended
                // to.
                Assert.Equal(2, File.ReadAllLines(file.Value).Count(l => l.EndsWith(line)));
            }
        }
    }

    public class ConnectionFactoryTests
    {
        [Fact]
        public void ConnectionsByProviderCarryDecryptedCredentials()
        {
            MySqlConnection read = Assert.IsType<MySqlConnection>(ConnectionFactory.CompriceReadConnection);
            // MySqlConnection会规范化连接字串，所以和同一明文字串规范化后的结果比较
            Assert.Equal(new MySqlConnection("Server=localhost;Port=3306;Database=threadproject;UID=threadreader;PWD=Reader#2026;SslMode=Disabled").ConnectionString, read.ConnectionString);

            SqlConnection write = Assert.IsType<SqlConnection>(ConnectionFactory.CompriceWriteConnection);
            Assert.Equal("Server=localhost;Database=threadproject;UID=threadwriter;PWD=Writer#2026", write.ConnectionString);
        }
    }
}
