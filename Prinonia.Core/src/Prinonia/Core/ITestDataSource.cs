using JALMENIA.Remoting;

namespace Prinonia.Core
{
    /// <summary>
    /// The Dispatcher side of the table channel: answers a DataTarget's requests from one database.
    /// </summary>
    public interface ITestDataSource : ICommandMessageProducer, ICommandMessageConsumer
    {
        void Close();
    }
}
