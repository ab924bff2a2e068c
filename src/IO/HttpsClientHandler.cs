/*
 * Pins HTTPS connections made through this handler to known servers. Its callback replaces the
 * default certificate check. It passes a server certificate only if it equals a listed certificate
 * byte for byte, or if it builds a chain up to the listed root.
 */
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using eIDSigner.IO.AllowList;

namespace eIDSigner.IO
{
	/// <summary>
	/// Accepts the service's certificate only when it is one of the allow-listed server
	/// certificates or chains to the allow-listed root CA, whatever the machine's own trust store
	/// says.
	/// </summary>
	public class HttpsClientHandler : HttpClientHandler
	{
		private static readonly X509Certificate2[] AllowedCertificates =
			new[] { EGovFlow.EGovFlow2027, EGovFlow.EGovFlow2026, ESignFlow.ESignFlow2027, ESignFlow.ESignFlow2026, RalneZa.RalneZa2026 }
				.Select(pem => X509Certificate2.CreateFromPem(pem)).ToArray();

		private static readonly X509Certificate2 RootCa = X509Certificate2.CreateFromPem(RalneZa.RalneZaRootCa2035);

		public HttpsClientHandler()
		{
			ServerCertificateCustomValidationCallback = ValidateServerCertificate;
		}

		internal static bool ValidateServerCertificate(HttpRequestMessage request, X509Certificate2? certificate, X509Chain? chain, SslPolicyErrors errors)
		{
			if (certificate == null)
				return false;

			if (AllowedCertificates.Any(allowed => allowed.RawData.AsSpan().SequenceEqual(certificate.RawData)))
				return true;

			using var rootChain = new X509Chain();
			// With CustomRootTrust and only RootCa in the store, no root of the machine can make
			// the chain succeed, and NoCheck skips revocation lookups.
			rootChain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
			rootChain.ChainPolicy.CustomTrustStore.Add(RootCa);
			rootChain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
			// The certificates the platform gathered serve only as intermediates to search, so
			// they don't vouch for the certificate themselves.
			if (chain != null)
			{
				foreach (var element in chain.ChainElements)
					rootChain.ChainPolicy.ExtraStore.Add(element.Certificate);
			}

			return rootChain.Build(certificate);
		}
	}
}
