/*
 * Checks start-up behaviour: turning the eidsigner launch link into an HTTPS service address,
 * refusing missing or foreign links, and writing log lines to a per-run log folder whose path is
 * set when the test assembly loads.
 */
using System.Runtime.CompilerServices;
using eIDSigner.Exceptions;
using eIDSigner.Logging;

namespace eIDSigner.Tests;

public class StartTests
{
    /// <summary>
    /// The process id keeps concurrent test runs from sharing a log folder.
    /// </summary>
    internal static readonly string LogDirectory = Path.Combine(Path.GetTempPath(), "eidsigner-tests-" + Environment.ProcessId);

    /// <summary>
    /// The log file setting is in place for the whole test run, before anything logs.
    /// </summary>
    [ModuleInitializer]
    internal static void SetLogFilePath()
    {
        // A module initializer runs when the assembly loads, ahead of every test.
        Environment.SetEnvironmentVariable("EIDSIGNER_LOGFILEPATH", Path.Combine(LogDirectory, "eidsigner.log"));
    }

    [Fact]
    public void LinkGivesTheServiceUrl()
    {
        var provider = new CommandLineArgsServiceUriProvider("eIDSigner.exe", "eidsigner://host:8443/sign/session?id=42");

        // The eidsigner scheme becomes https, while host, port, path and query stay as they are.
        Assert.Equal(new Uri("https://host:8443/sign/session?id=42"), provider.GetServiceUri());
    }

    [Fact]
    public void MissingOrForeignLinkIsRefused()
    {
        Assert.Throws<MissingUrlException>(() => new CommandLineArgsServiceUriProvider("eIDSigner.exe").GetServiceUri());
        // A link that already uses https is refused, not passed through.
        Assert.Throws<InvalidUrlException>(() => new CommandLineArgsServiceUriProvider("eIDSigner.exe", "https://host/sign").GetServiceUri());
    }

    [Fact]
    public void LoggedLineLandsInTheLogFile()
    {
        string line = "log line " + Guid.NewGuid();

        LoggerFactory.Create<StartTests>().Information(line);

        // Every file matching eidsigner*.log is read and concatenated.
        string text = string.Concat(Directory.GetFiles(LogDirectory, "eidsigner*.log").Select(file =>
        {
            // ReadWrite sharing lets the file be opened while the logger still holds it open for
            // writing.
            using var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            return reader.ReadToEnd();
        }));
        Assert.Contains(line, text);
    }
}
