/*
 * Repeats a demo business step every ten seconds while the shared thread flag is 1, reporting
 * progress and any exception message through the inherited message sender.
 */
using System;

using Better.Infrastructure.ThreadProject.ParentBusiness;

namespace Better.BusinessDemo
{
    /// <summary>
    ///  演示业务
    /// </summary>
    public class BDemo : BAbsBusiness
    {
        /// <summary>
        ///  执行
        /// </summary>
        public override void Excute()
        {
            // Checked again after each sleep, so any value other than 1 ends the loop.
            while (SystemParamSet.IsEnableThread == 1)
            {
                try
                {
                    //主要业务处理逻辑
                    this.iMessage.SendMessage("正在执行业务。。。。。。。。。。。。");
                    this.iMessage.SendMessage("业务执行完成");
                }
                catch (Exception ex)
                {
                    this.iMessage.SendMessage(ex.Message);
                }
                finally
                {
                   // In finally, so a failed pass still waits 10000 ms before retrying.
                   System.Threading.Thread.Sleep(10000);
                }
            }
        }
    }
}
