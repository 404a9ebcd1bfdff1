/*
 * Gives every business subclass the shared EventMessage pipe and its own TextLog instance, and
 * leaves the Excute loop for the subclass to write.
 */
using Better.Infrastructure.ThreadProject.Utility;

namespace Better.Infrastructure.ThreadProject.ParentBusiness
{
    /// <summary>
    /// 业务基类：子类在Excute中循环执行，直到IsEnableThread为0
    /// </summary>
    public abstract class BAbsBusiness
    {
        protected IMessagePipe iMessage = EventMessage.GetInstance();

        protected ILog iLog = new TextLog();

        /// <summary>
        /// 子类实现具体的业务逻辑
        /// </summary>
        public abstract void Excute();
    }
}
