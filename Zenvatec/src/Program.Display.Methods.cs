/*
 * Exposes program-wide display state as static properties of Program: a settable splash form
 * instance and a DoNotPromptForExit flag.
 */
using Zenvatec.Forms;
using System.Windows.Forms;

namespace Zenvatec {
    public static partial class Program {
        /// <summary>
        /// Splash form
        /// </summary>
        public static SplashForm SplashForm { get; set; }

        public static bool DoNotPromptForExit { get; set; }
    }
}
