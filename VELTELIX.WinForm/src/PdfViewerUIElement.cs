namespace VELTELIX.Pdf
{
    /// <summary>
    /// The UI elements of a PdfViewer that ShowUIElement shows or hides.
    /// </summary>
    public enum PdfViewerUIElement
    {
        Toolbar,
        PageLabel,
        FindBox,
    }
}
