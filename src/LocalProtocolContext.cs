/*
 * Holds the current protocol state in a single field and writes each read, change and reset to the
 * view's detail log. Until it is first set, the field has the enum's default value;
 * RemoveProtocolState puts it back to unknown.
 */
using eIDSigner.Interfaces;
using eIDSigner.Shared.Protocol;

namespace eIDSigner
{
    internal class LocalProtocolContext : IProtocolContext
    {
        private readonly IView _view;
        private ProtocolState _protocolState;

        public LocalProtocolContext(IView view)
        {
            _view = view;
        }

        public ProtocolState GetProtocolState()
        {
            _view.AddDetailMessage("Current protocol state: " + _protocolState, true);
            return _protocolState;
        }

        public void SetProtocolState(ProtocolState protocolState)
        {
            _view.AddDetailMessage("Protocol state transition: " + protocolState, true);
            _protocolState = protocolState;
        }

        public void RemoveProtocolState()
        {
            _view.AddDetailMessage("Removing protocol state", true);
            _protocolState = ProtocolState.unknown;
        }
    }
}
