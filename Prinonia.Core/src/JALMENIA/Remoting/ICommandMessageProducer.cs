/*
 * Producer contract for a channel member that raises NewMessage with CommandMessageArgs payloads.
 */
namespace JALMENIA.Remoting
{
    public interface ICommandMessageProducer : ICommandMessageBase
    {
         event CommandMessageHandler NewMessage;
    }
}
