namespace Zenvatec.Presentation
{
    /// <summary>
    /// How the file picker of a field opens: its folder, default extension and filter.
    /// </summary>
    public class FileBrowserInfo
    {
        public string DefaultFileExtension { get; set; }

        public string Filter { get; set; }

        public string InitialDirectory { get; set; }
    }
}
