/*
 * Declares three event handler signatures, each taking a sender and a differently typed message
 * argument.
 */
namespace JALMENIA.Remoting
{
    public delegate void CommandEventHandler(object sender, CommandEventArgs message);
    public delegate void CommandMessageHandler(object sender, CommandMessageArgs message);
    public delegate void MessageEventHandler(object sender, MessageEventArgs message);
}
