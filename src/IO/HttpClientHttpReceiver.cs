/*
 * Wraps an HttpResponseMessage as an IHttpReceiver, logging its status, headers and body on
 * construction and then serving headers, body and a scheme check. Header values in the UTF-8
 * base64 RFC 2047 form are decoded before being returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using eIDSigner.Logging;
using eIDSigner.Shared.Protocol;
using Serilog;

namespace eIDSigner.IO
{
	public class HttpClientHttpReceiver : IHttpReceiver
	{
		private readonly HttpResponseMessage _httpResponseMessage;

		public HttpClientHttpReceiver(HttpResponseMessage httpResponseMessage)
		{
			var logger = LoggerFactory.Create<HttpClientHttpReceiver>();
			_httpResponseMessage = httpResponseMessage;
			logger.Debug("Receive message");
			logger.Debug("Status code: {StatusCode}", _httpResponseMessage.StatusCode);
			logger.Debug("Status reason: {ReasonPhrase}", _httpResponseMessage.ReasonPhrase);
			foreach (string name in GetHeaderNames())
			{
				logger.Debug(name + ": " + GetHeaderValue(name));
			}

			// A failure to read the body is only logged, so construction never fails on it;
			// GetBody reads the content again later.
			try
			{
				byte[] body = _httpResponseMessage.Content.ReadAsByteArrayAsync().Result;
				logger.Debug("Body ({BodyLength} bytes): {Body}", body.Length, BitConverter.ToString(body));
			}
			catch
			{
				logger.Debug("Body: -error while reading body-");
			}
		}

		public bool IsSecure()
		{
			return _httpResponseMessage.RequestMessage?.RequestUri?.Scheme == "https";
		}

		public IEnumerable<string> GetHeaderNames()
		{
			return _httpResponseMessage.Headers.Select(h => h.Key);
		}

		public string? GetHeaderValue(string headerName)
		{
			// Only response headers are seen here, not content headers such as Content-Type; a
			// missing header yields null and only the first value is returned.
			if (!_httpResponseMessage.Headers.TryGetValues(headerName, out var values))
				return null;

			string value = values.FirstOrDefault() ?? "";

			if (IsRfc2047Encoded(value))
				return DecodeRfc2047(value);

			return value;
		}

		public byte[] GetBody()
		{
			return _httpResponseMessage.Content.ReadAsByteArrayAsync().Result;
		}

		private static bool IsRfc2047Encoded(string value)
		{
			return value.StartsWith("=?UTF-8?B?") && value.EndsWith("?=");
		}

		private static string DecodeRfc2047(string value)
		{
			// Strips the 10-character "=?UTF-8?B?" prefix and the 2-character "?=" suffix, so a
			// 16-character value leaves 4 base64 characters.
			string base64 = value.Substring(10, value.Length - 12);
			return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(base64));
		}
	}
}
