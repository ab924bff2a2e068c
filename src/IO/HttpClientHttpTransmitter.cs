/*
 * Adapts an HttpRequestMessage as an IHttpTransmitter, so serializing a protocol message writes
 * its headers and body straight into the request.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using eIDSigner.Shared.Protocol;

namespace eIDSigner.IO
{
	public class HttpClientHttpTransmitter : IHttpTransmitter
	{
		private readonly HttpRequestMessage _httpRequestMessage;

		public HttpClientHttpTransmitter(HttpRequestMessage httpRequestMessage)
		{
			_httpRequestMessage = httpRequestMessage;
		}

		public bool IsSecure()
		{
			return _httpRequestMessage.RequestUri?.Scheme == "https";
		}

		public void AddHeader(string headerName, string headerValue)
		{
			_httpRequestMessage.Headers.Add(headerName, headerValue);
		}

		public void SetBody(byte[] bodyValue, string contentType)
		{
			var content = new ByteArrayContent(bodyValue);
			_httpRequestMessage.Content = content;

			// An empty content type leaves no Content-Type header, and one that fails to parse is
			// dropped without error.
			if (!string.IsNullOrEmpty(contentType))
			{
				if (MediaTypeHeaderValue.TryParse(contentType, out var mediaType) && mediaType != null)
				{
					_httpRequestMessage.Content.Headers.ContentType = mediaType;
				}
			}
		}
	}
}
