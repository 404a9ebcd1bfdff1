/*
 * Runs one background worker that polls its ObjRow slot every 50 ms and hands any row found there
 * to the subclass's ExecuteMethod, then clears the slot so the dispatcher can fill it again. The
 * loop lasts while IsContinue is true. Once the loop ends, the worker reports its exit and sets
 * ExitSignal.
 */
using System;
using System.Threading;

using Better.Infrastructure.ThreadProject.ParentBusiness;
using Better.Infrastructure.ThreadProject.Model;
using Better.Infrastructure.ThreadProject.Utility;

namespace Better.Infrastructure.ThreadProject.CoreBusiness
{
    public abstract class BAbsSubThread
    {
        protected IMessagePipe iMessage = EventMessage.GetInstance();

        protected ILog iLog = new TextLog();

        public abstract int ThreadNumber { get; set; }

        public abstract MCoreBus ObjRow { get; set; }

        public abstract ManualResetEvent ExitSignal { get; set; }

        public abstract bool IsContinue { get; set; }

        /// <summary>
        /// 子类实现具体的业务逻辑
        /// </summary>
        public abstract void ExecuteMethod();

	    public virtual void Execute()
        {
            // Execute starts the polling loop and returns at once, so the caller can go on
            // creating more workers.
            Thread th = new Thread(DoWork);
            th.IsBackground = true;
            th.Start();
            iMessage.SendMessage(String.Format("启用子线程{0}", this.ThreadNumber.ToString()));
        }
        
        private void DoWork()
        {
            while (this.IsContinue)
            {
                try
                {
                    if (this.ObjRow != null)
                    {
                        ExecuteMethod();
                        // A null ObjRow is how the dispatcher sees this worker as free. If
                        // ExecuteMethod throws, this line is skipped and the same row is run again
                        // on the next pass.
                        this.ObjRow = null;

                        iMessage.SendMessage(String.Format("子线程{0}处理完当前数据行", this.ThreadNumber.ToString()));
                    }
                }
                catch (Exception ex)
                {
                    iMessage.SendMessage(String.Format("子线程{0}处理出错:{1}", this.ThreadNumber.ToString(), ex.ToString()));
                    iLog.WriteLog(ex.ToString(), LogType.Error, LogFileCreateType.OneFileEveryDay, "");
                }
                finally
                {
                   // The finally sleep paces every iteration, idle or not, so an empty slot costs
                   // one check per 50 ms.
                   Thread.Sleep(50);
                }
            }

            iMessage.SendMessage(String.Format("子线程{0} 退出", this.ThreadNumber));
            // ExitSignal must be set before IsContinue turns false, or this line throws.
            this.ExitSignal.Set();
        }

        
    }
}
