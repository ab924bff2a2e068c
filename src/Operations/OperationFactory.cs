/*
 * Builds an operation of type T by reflection, passing the controller to its constructor; a result
 * that is not a T throws InvalidOperationException naming the type.
 */
using eIDSigner.Utils;

namespace eIDSigner.Operations
{
    class OperationFactory : IOperationFactory
    {
        public T Create<T>(Controller controller) where T : OperationBase
        {
            if (Activator.CreateInstance(typeof(T), controller) is not T operation)
                throw new InvalidOperationException("Unable to create operation of type " + typeof(T).Name);
            return operation;
        }
    }
}
