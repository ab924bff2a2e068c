/*
 * Turns the second command-line argument, a URL with the "eidsigner" scheme, into an https URL
 * with the same authority, path and query. The result is cached after the first successful call.
 */
using System;
using eIDSigner.Exceptions;
using eIDSigner.Interfaces;

namespace eIDSigner
{
    public class CommandLineArgsServiceUriProvider : IServiceUriProvider
    {
        string[] _args;
        
        const string Scheme = "https://";
        Uri _protocolUrl;
        Uri _serviceUrl;
        
        public CommandLineArgsServiceUriProvider(params string[] args)
        {
            this._args = args;
        }

        internal string[] Args { get { return _args; } }

        public Uri GetServiceUri()
        {
            if (_serviceUrl != null)
                return _serviceUrl;

            // Index 0 is the executable path when the arguments come from
            // Environment.GetCommandLineArgs, so the URL is expected at index 1.
            if (_args.Length <= 1)
                throw new MissingUrlException();

            _protocolUrl = new Uri(_args[1]);

            if (_protocolUrl.Scheme != "eidsigner")
                throw new InvalidUrlException();

            return _serviceUrl = new Uri($"{Scheme}{_protocolUrl.Authority}{_protocolUrl.PathAndQuery}");
        }

        internal static CommandLineArgsServiceUriProvider Default
        {
            get { return new CommandLineArgsServiceUriProvider(Environment.GetCommandLineArgs()); }
        }
    }
}
