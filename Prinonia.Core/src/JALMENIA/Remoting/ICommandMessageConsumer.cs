/*
 * Consumer contract whose handler matches CommandMessageHandler, so it can attach to a producer's
 * NewMessage event.
 */
namespace JALMENIA.Remoting
{
    public interface ICommandMessageConsumer : ICommandMessageBase
    {
         void IncomingMessageHandler(object sender,  CommandMessageArgs args);
    }
}
