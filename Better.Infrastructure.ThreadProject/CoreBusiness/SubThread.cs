/*
 * A worker that keeps its row slot, exit signal, run flag and number in plain fields filled by the
 * constructor and exposed through the overridden properties. Its ExecuteMethod sleeps for 1 to 4
 * seconds and does nothing else.
 */
using System;
using System.Threading;

using Better.Infrastructure.ThreadProject.ParentBusiness;
using Better.Infrastructure.ThreadProject.Model;

namespace Better.Infrastructure.ThreadProject.CoreBusiness
{
    /// <summary>
    /// 工作线程
    /// </summary>
    public class SubThread : BAbsSubThread
    {
        private int threadNumber = 0;

        private MCoreBus objRow = null;

        private ManualResetEvent exitSignal = null;

        private bool isContinue = false;

        //通过构造方法传递到该SubThread内存中里
        public SubThread(MCoreBus row,ManualResetEvent exitSignal,bool isContinue,int number)
	    {
            this.objRow = row;
            this.exitSignal = exitSignal;
            // Passing true here lets the base loop start running as soon as Execute is called.
            this.isContinue = isContinue;
            this.threadNumber = number;
    	}

        public override int ThreadNumber
        {
            get { return this.threadNumber;}
            set { this.threadNumber = value;}
        }

        public override MCoreBus ObjRow
        {
            get { return this.objRow; }
            set { this.objRow = value; }
        }

        public override ManualResetEvent ExitSignal
        {
            get { return this.exitSignal; }
            set { this.exitSignal = value; }
        }

        public override bool IsContinue
        {
            get { return this.isContinue; }
            set { this.isContinue = value; }
        }

        /// <summary>
        /// 线程执行的内容为“假装处理数据”
        /// </summary>
        public override void ExecuteMethod()
        {
            // Next(4) yields 0 to 3, so the sleep is 1000, 2000, 3000 or 4000 ms. A new Random is
            // created on each call.
            Thread.Sleep((new Random().Next(4) + 1) * 1000);
        }
    }
}
