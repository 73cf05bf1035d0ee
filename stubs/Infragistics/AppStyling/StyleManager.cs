// Stand-in for the Infragistics WinForms controls (Infragistics.Win.AppStyling): the style manager.
// The program's style library is a blank placeholder, so loading one applies nothing; the file must
// exist all the same.
using System.IO;

namespace Infragistics.Win.AppStyling
{
    public static class StyleManager
    {
        /// <summary>
        /// The style library last loaded, or null.
        /// </summary>
        public static string FileName { get; private set; }

        /// <summary>
        /// Throws FileNotFoundException when the file is not there. A Windows path's backslashes are
        /// read as separators where they are not.
        /// </summary>
        public static void Load(string fileName, bool validate)
        {
            string path = fileName;
            if (!File.Exists(path) && Path.DirectorySeparatorChar != '\\')
            {
                path = fileName.Replace('\\', Path.DirectorySeparatorChar);
            }
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("The style library " + fileName + " was not found.", fileName);
            }
            FileName = path;
        }
    }
}
