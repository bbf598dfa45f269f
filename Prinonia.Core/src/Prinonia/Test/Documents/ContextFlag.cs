/*
 * Two-valued flag that chooses between context documentation and documents.
 */
namespace Prinonia.Test.Documents
{
    public enum ContextFlag
    {
        ContextDocumentation,
        Documents
    }
}
