namespace Prinonia.Common
{
    /// <summary>
    /// The testCode of a TestLog row: which of Error's code enums its errorCode belongs to. The
    /// order follows OldJob's Log overloads.
    /// </summary>
    public enum ErrorGroup
    {
        SystemError,
        Documents,
        Structure,
        XmlParser,
        Tables
    }
}
