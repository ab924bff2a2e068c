/*
 * Waits out a document lock: a zero duration becomes 30 seconds and the view is told. The calling
 * thread then sleeps before WaitForLockFinishedMessage is sent and its reply returned.
 */
using eIDSigner.Shared.Messages;

namespace eIDSigner.Operations
{
    internal class WaitForLockOperation : OperationBase
    {
        public WaitForLockOperation(Controller ctrl)
            : base(ctrl)
        {
        }

        public virtual object Process(WaitForLockMessage waitForLockMessage)
        {
            if (waitForLockMessage.LockDuration == 0)
            {
                waitForLockMessage.LockDuration = 30;
            }
            TimeSpan waitTime = TimeSpan.FromSeconds(waitForLockMessage.LockDuration);
            Ctrl.View.AddDetailMessage($"Document locked: waiting for {waitTime.TotalSeconds} seconds", true);
            Ctrl.View.WaitForLock(waitTime, waitForLockMessage.GetReason().GetValueOrDefault());
            // The wait is truncated to whole seconds; the default of 30 gives 30000 ms.
            Thread.Sleep((int)waitTime.TotalSeconds * 1000);

            return Ctrl.SendMessage<WaitForLockFinishedMessage>();
        }
    }
}
