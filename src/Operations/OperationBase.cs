/*
 * Base for operations, holding the Controller each one works through.
 */
namespace eIDSigner.Operations
{
    abstract class OperationBase
    {
        protected readonly Controller Ctrl;

        protected OperationBase(Controller ctrl)
        {
            Ctrl = ctrl;
        }

    }
}
