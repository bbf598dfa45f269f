/*
 * Messenger contract that adds a parameterless UnSubscribe to the inherited URI and publisher
 * overloads.
 */
namespace JALMENIA.Remoting
{
    public interface IProxyObject : IBaseMessenger
    {
        void UnSubscribe();
    }
}
