namespace Prinonia.UI.Wpf.Workflow
{
    /// <summary>
    /// Enum for type of image
    /// </summary>
    public enum ImageTypeEnum
    {   /// <summary>
        /// Tiff type
        /// </summary>
        Tiff, 
        /// <summary>
        /// Jp2000 type
        /// </summary>
        Jp2000,
        /// <summary>
        /// Filetype not known
        /// </summary>
        UnKnown
    }
}
