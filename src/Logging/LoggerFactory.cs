/*
 * Builds one Serilog logger on first use and hands out per-type contexts of it. Output goes to a
 * file only when EIDSIGNER_LOGFILEPATH is set; otherwise the logger has no sink.
 */
using System;
using System.Net.Http;
using Serilog;
using Serilog.Core;
using Serilog.Events;

namespace eIDSigner.Logging
{
	public static class LoggerFactory
	{
		private static readonly Lazy<LoggerConfiguration> Configuration = new(CreateConfiguration);
		private static readonly Lazy<Serilog.Core.Logger> Logger = new(() => Configuration.Value.CreateLogger());

		public static ILogger Create<TType>()
		{
			return Logger.Value.ForContext<TType>();
		}

		private static LoggerConfiguration CreateConfiguration()
		{
			var configuration = new LoggerConfiguration();
			configuration.Enrich.WithProperty("ProcessId", Environment.ProcessId);
			string? logFilePath = Environment.GetEnvironmentVariable("EIDSIGNER_LOGFILEPATH");
			if (logFilePath == null)
				return configuration;

			// A missing or unparseable EIDSIGNER_LOGLEVEL falls back to Verbose.
			LogEventLevel logLevel = Enum.TryParse(Environment.GetEnvironmentVariable("EIDSIGNER_LOGLEVEL"), out LogEventLevel level) ? level : LogEventLevel.Verbose;
			configuration.MinimumLevel
				.Is(logLevel)
				.WriteTo
				.File(logFilePath,
					LogEventLevel.Verbose,
					"{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{ProcessId}] [{Level:u3}] {Message:lj}{NewLine}{Exception}",
					fileSizeLimitBytes: 1024 * 1024 * 1024,
					shared: true,
					rollingInterval: RollingInterval.Day,
					retainedFileCountLimit: 31,
					retainedFileTimeLimit: TimeSpan.FromDays(14));
			return configuration;
		}
	}
}
