/*
 * Dispatches rows to a fixed pool of SubThread workers. CreateThreadLst starts
 * SystemParamSet.SubThreadCounts workers. Excute then loops every 50 ms while
 * SystemParamSet.IsEnableThread is 1, refilling dataRows when the list is empty and giving a row
 * to each worker whose ObjRow is null. GetExcuteModel skips rows whose ID matches a row a worker
 * currently holds. When the flag changes, every worker is told to stop, and Excute waits up to a
 * minute for their exit signals.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;

using Better.Infrastructure.ThreadProject.ParentBusiness;
using Better.Infrastructure.ThreadProject.Utility;
using Better.Infrastructure.ThreadProject.Model;

namespace Better.Infrastructure.ThreadProject.CoreBusiness
{
    public class BParentThread : BAbsBusiness
    {
        //模拟从外部获取批次数据
        private List<MCoreBus> dataRows = new List<MCoreBus>();

        #region 变量定义部分

        //线程状态对象
        private ManualResetEvent[] eventHandleArray = null;

        //线程对象列表
        private List<BAbsSubThread> threads = new List<BAbsSubThread>();

        //记录列表线程定位标识
        private int currentThreadIndex = 0;

        #endregion

        public BParentThread()
        {
        }

        public override void Excute()
        {
            //生成工作线程
            CreateThreadLst();

            while (SystemParamSet.IsEnableThread == 1)
            {
                try
                {
                    //获取一批次数据行
                    if (this.dataRows == null || this.dataRows.Count == 0)
                    {
                        GetDataRows();
                    }

                    // The scan resumes at currentThreadIndex rather than 0. For example, with 4
                    // workers, after filling index 1 the next pass starts at 1, and filling index
                    // 3 resets the start to 0.
                    for (int i = currentThreadIndex; i < threads.Count; i++)
                    {
                        if (SystemParamSet.IsEnableThread == 0)
                        {
                            break;
                        }

                        if (threads[i].ObjRow == null)
                        {
                            if (this.dataRows != null && this.dataRows.Count > 0)
                            {
                                // The result is null when every remaining row's ID is held by some
                                // worker. This worker then stays idle until a later pass.
                                MCoreBus modelRow = GetExcuteModel();

                                if (modelRow!=null)
                                {
                                    threads[i].ObjRow = modelRow;
                                    iMessage.SendMessage(String.Format("推送一条数据到线程:{0}", threads[i].ThreadNumber));
                                }
                            }
                            else
                            {
                                // Once no rows remain, the rest of the scan is dropped. The next
                                // outer pass refills dataRows first.
                                break;
                            }

                            // The position is recorded even when no row was assigned, so the next
                            // pass starts at this worker again.
                            currentThreadIndex = i;

                            if (currentThreadIndex == (threads.Count - 1))
                            {
                                currentThreadIndex = 0;
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    iLog.WriteLog(ex.ToString(), LogType.Error, LogFileCreateType.OneFileEveryDay, "");
                    iMessage.SendMessage(ex.Message);
                }
                finally
                {
                    Thread.Sleep(50);
                }
            }

            //注销线程
            OverAllSubThread();

            // The wait is capped at 60000 ms. After that the main loop reports its exit whether or
            // not every worker has signalled, and the return value is not read.
            WaitHandle.WaitAll(this.eventHandleArray, 1000 * 60);

            iMessage.SendMessage("主线程退出");
        }
        #region private method

        /// <summary>
        /// 获取批次数据
        /// </summary>
        private void GetDataRows()
        {
            // Each call appends 14 new rows, giving one batch.
            dataRows.Add(new MCoreBus());
            dataRows.Add(new MCoreBus());
            dataRows.Add(new MCoreBus());
            dataRows.Add(new MCoreBus());
            dataRows.Add(new MCoreBus());
            dataRows.Add(new MCoreBus());
            dataRows.Add(new MCoreBus());
            dataRows.Add(new MCoreBus());
            dataRows.Add(new MCoreBus());
            dataRows.Add(new MCoreBus());
            dataRows.Add(new MCoreBus());
            dataRows.Add(new MCoreBus());
            dataRows.Add(new MCoreBus());
            dataRows.Add(new MCoreBus());

            iMessage.SendMessage(String.Format("获取单批次数据行{0}条", dataRows.Count));
        }

        /// <summary>
        /// 释放所有子线程
        /// </summary>
        private void OverAllSubThread()
        {
            // Workers are only flagged here, not interrupted. A worker inside ExecuteMethod
            // finishes its current row, sees the flag at its next loop check, and then sets its
            // exit signal.
            foreach (BAbsSubThread thread in this.threads)
            {
                thread.IsContinue = false;
            }
        }

        //生成线程队列
        private void CreateThreadLst()
        {
            List<ManualResetEvent> waitHandles = new List<ManualResetEvent>();

            // One ManualResetEvent per worker, in the same order as threads, so eventHandleArray[i]
            // belongs to threads[i].
            for (int i = 0; i < SystemParamSet.SubThreadCounts; i++)
            {
                ManualResetEvent signal = new ManualResetEvent(false);

                waitHandles.Add(signal);
                // Each worker starts with an empty slot and its run flag set. Its number is its
                // index i, which matches its position in threads and its handle in
                // eventHandleArray.
                SubThread thread = new SubThread(null, signal, true, i);
                this.threads.Add(thread);
                thread.Execute();
            }

            // The array is built only after every worker has started, because WaitAll at shutdown
            // needs the full set.
            this.eventHandleArray = waitHandles.ToArray();

            iMessage.SendMessage(String.Format("线程队列创建完成，线程数量:{0}", this.threads.Count.ToString()));
        }


        private MCoreBus GetExcuteModel()
        {
            MCoreBus model = null;

            // Rows are tried in list order, and the first row whose ID no worker holds wins. For
            // example, with rows [A, B] and a worker holding A, B is returned and dataRows becomes
            // [A].
            for (int i=0;i<dataRows.Count;i++)
            {
                bool isFree = true;

                string actionID = dataRows[i].ID; //从该对象中读取ID属性

                 foreach (BAbsSubThread thread in this.threads)
                 {
                     // ObjRow is read once, as the worker may clear it at any time; ID is compared
                     // with Equals, so a null ID on a held row throws here.
                     MCoreBus heldRow = thread.ObjRow;
                     if (heldRow!=null && heldRow.ID.Equals(actionID) )
                     {
                         isFree = false;
                         break;
                     }
                 }

                 //当前线程没有正在处理的任务，则确定所属线程，推送一条数据
                if (isFree)
                {
                    model = dataRows[i];
                    // The row is removed before it is returned, so the same row is not dispatched
                    // twice.
                    dataRows.RemoveAt(i);
                    break;
                }
            }

            return model;
        }

        #endregion
    }
}
