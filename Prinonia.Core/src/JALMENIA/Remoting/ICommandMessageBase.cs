/*
 * Base contract that gives command message producers and consumers a read-only Channel name.
 */
namespace JALMENIA.Remoting
{
    public interface ICommandMessageBase
    {
        string Channel { get;}
    }
}
