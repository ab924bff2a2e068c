/*
 * Builds operations of any OperationBase-derived type for a given controller.
 */
namespace eIDSigner.Operations;

internal interface IOperationFactory
{
    T Create<T>(Controller controller) 
        where T : OperationBase;
}
