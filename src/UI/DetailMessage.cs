/*
 * A timestamped log line; ToString gives, for example, "14:03:07.25 Reading photo file", with
 * hundredths of a second.
 */
namespace eIDSigner.UI
{
    public class DetailMessage
    {
        public DateTime Timestamp { get; set; } = DateTime.MinValue;
        public string Message { get; set; } = string.Empty;

        public override string ToString()
        {
            return string.Join(" ", [Timestamp.ToString("HH:mm:ss.ff"), Message]);
        }
    }
}
