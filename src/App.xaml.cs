using System.Globalization;
using System.Windows;

namespace eIDSigner
{
    public partial class App : Application
    {
        /// <summary>
        /// The user's language, taken once from the Windows UI culture when the program starts.
        /// </summary>
        private static readonly CultureInfo UserLanguage = CultureInfo.CurrentUICulture;

        /// <summary>
        /// Applies the user's language to the calling thread and to the card middleware's own
        /// dialogs.
        /// </summary>
        public static void SetLanguage()
        {
            Thread.CurrentThread.CurrentCulture = UserLanguage;
            Thread.CurrentThread.CurrentUICulture = UserLanguage;
            BeidMwSigner.SetLanguage(UserLanguage);
        }
    }
}
