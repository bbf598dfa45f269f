/*
 * Contract for objects that expose a single parameterless Load operation.
 */
namespace Prinonia.UI.Wpf.Common
{
    public interface ILoadable
    {
        void Load();
    }
}
