/*
 * Holds a Semaphore and a UniPacket together; both settable properties start as null.
 */
using System.Threading;
using Wup;
using WebSocket4Net;
using TelriTia;

namespace WpfNetService
{
    // 消息发送锁队列成员结点
    public class ReqSemaphoreItem
    {
        public Semaphore reqSignal { get; set; }
        public UniPacket Packet { get; set; }
    }
}
