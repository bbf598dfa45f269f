/*
 * Enums for querying media file information: file-open option values, the kind of detail to return
 * for a field, option columns, and the categories of stream a file holds.
 */
namespace MediaInfoLib
{
    public enum InfoFileOptions
    {
        /// <summary>
        /// The values are zero and powers of two, so the options can be combined with bitwise OR.
        /// </summary>
        FileOption_Nothing = 0x00,
        FileOption_NoRecursive = 0x01,
        FileOption_CloseAll = 0x02,
        FileOption_Max = 0x04
    }

    public enum InfoKind
    {
        Name,
        Text,
        Measure,
        Options,
        NameText,
        MeasureText,
        Info,
        HowTo
    }

    public enum InfoOptions
    {
        ShowInInform,
        Support,
        ShowInSupported,
        TypeOfValue
    }

    public enum StreamKind
    {
        General,
        Video,
        Audio,
        Text,
        Chapters,
        Image
    }
}
