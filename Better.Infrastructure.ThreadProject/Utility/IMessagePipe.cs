/*
 * Declares one operation for sending a text message; EventMessage implements it.
 */
namespace Better.Infrastructure.ThreadProject.Utility
{
    /// <summary>
    /// 提供消息发送功能
    /// </summary>
    public interface IMessagePipe
    {
        void SendMessage(string message);
    }

}
