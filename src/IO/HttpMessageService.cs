/*
 * Sends protocol messages to the service URI over one lazily created HttpClient and hands each
 * response to the unmarshaller. SendMessage stamps the client name and version, then retries
 * SendMessageInternal on transport errors. Between attempts it disposes the client, so the next
 * attempt builds a fresh one with the system proxy. HTTP error statuses are shown in the view and
 * raised as ApplicationException without retry.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using eIDSigner.Interfaces;
using eIDSigner.Logging;
using eIDSigner.Shared.Messages;
using eIDSigner.Shared.Protocol;
using Serilog;

namespace eIDSigner.IO
{
	public class HttpMessageService : IMessageService, IDisposable
	{
		private readonly ILogger _logger;
		private readonly IView _view;
		private readonly IServiceUriProvider _serviceUriProvider;
		private readonly Unmarshaller _unmarshaller;
		private readonly RetryPolicy _retryPolicy;
		private HttpClient? _httpClient;

		public HttpMessageService(IView view, IServiceUriProvider serviceUriProvider, Unmarshaller unmarshaller, RetryPolicy retryPolicy)
		{
			_logger = LoggerFactory.Create<HttpMessageService>();
			_view = view;
			_serviceUriProvider = serviceUriProvider;
			_unmarshaller = unmarshaller;
			_retryPolicy = retryPolicy;
		}

		public Uri GetServiceUri()
		{
			return _serviceUriProvider.GetServiceUri();
		}

		private void Log(string message)
		{
			_logger.Information(message);
		}

		public object? SendMessage(ProtocolMessage message)
		{
			message.ClientName = "eIDSigner";
			message.ClientVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version?.ToString() ?? "unknown";

			Func<object?> call = () => SendMessageInternal(message);

			// With MaxRetries 2, attempts 0 and 1 are guarded and attempt 2 runs unguarded, giving
			// three tries; a negative MaxRetries skips the loop and reaches the final throw.
			for (int retries = 0; retries <= _retryPolicy.MaxRetries; retries++)
			{
				if (retries > 0)
				{
					Log("Retrying sending of message to service");
				}

				// Last attempt: the exception is left to reach the caller
				if (retries == _retryPolicy.MaxRetries)
				{
					return call();
				}

				try
				{
					return call();
				}
				catch (AggregateException)
				{
					DisposeHttpClient();
				}
				catch (HttpRequestException)
				{
					DisposeHttpClient();
				}

				Log($"Delaying retry for {_retryPolicy.RetryTimeout / 1000:D} seconds");
				// RetryTimeout is in milliseconds, so 5000 is logged as 5 seconds.
				System.Threading.Thread.Sleep(_retryPolicy.RetryTimeout);
			}

			throw new ApplicationException("Error sending message to service.");
		}

		private object? SendMessageInternal(ProtocolMessage message)
		{
			if (_httpClient == null)
			{
				Log("Creating new HttpClient");
				_httpClient = CreateHttpClient();
				Log("HttpClient created");
			}
			else
			{
				Log("Reusing existing HttpClient");
			}

			Log("Getting service uri");
			Uri requestUri = GetServiceUri();
			Log("Creating HttpRequestMessage");
			var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, requestUri);
			Log("Creating HttpClientHttpTransmitter");
			var httpClientHttpTransmitter = new HttpClientHttpTransmitter(httpRequestMessage);
			Log("Serializing message to transmitter");
			Transport.Transfer(message, httpClientHttpTransmitter);
			Log("Sending HttpRequestMessage to HttpClient");
			// Blocks on the async send, so its failures arrive wrapped in AggregateException,
			// which the retry loop catches.
			HttpResponseMessage httpResponseMessage = _httpClient.SendAsync(httpRequestMessage).Result;
			Log("Received response from HttpClient");
			if (!httpResponseMessage.IsSuccessStatusCode)
			{
				// A 404 gets a hint that the service may not be running instead of the bare status
				// name.
				string statusCode = httpResponseMessage.StatusCode == HttpStatusCode.NotFound
					? "HTTP NOT FOUND! eID Signer Service not running?"
					: httpResponseMessage.StatusCode.ToString();
				_view.AddDetailMessage("HTTP response code: " + statusCode, true);
				PrintHttpResponseContent(httpResponseMessage);
				throw new ApplicationException("Error sending message to service. HTTP status code: " + statusCode);
			}

			Log("Creating HttpClientHttpReceiver");
			var receiver = new HttpClientHttpReceiver(httpResponseMessage);
			Log("Deserializing message from receiver");
			return _unmarshaller.Receive(receiver);
		}

		private HttpClient CreateHttpClient()
		{
			var handler = new HttpsClientHandler();
			SetProxy(handler);
			// Passing true makes disposing the client also dispose the handler.
			return new HttpClient(handler, true);
		}

		private void DisposeHttpClient()
		{
			if (_httpClient == null)
				return;

			Log("Disposing HttpClient");
			_httpClient.Dispose();
			_httpClient = null;
		}

		private void SetProxy(HttpClientHandler handler)
		{
			IWebProxy proxy = WebRequest.GetSystemWebProxy();
			// The bypass check only feeds the detail message; the system proxy is assigned either
			// way.
			bool bypassed = proxy.IsBypassed(GetServiceUri());
			_view.AddDetailMessage($"Using proxy: {!bypassed}", true);
			handler.Proxy = proxy;
		}

		private void PrintHttpResponseContent(HttpResponseMessage responseMessage)
		{
			// Each line of the error body goes to the view as its own detail message.
			using var reader = new StringReader(responseMessage.Content.ReadAsStringAsync().Result);
			while (reader.ReadLine() is { } line)
			{
				_view.AddDetailMessage(line, true);
			}
		}

		public void Dispose()
		{
			DisposeHttpClient();
		}
	}
}
