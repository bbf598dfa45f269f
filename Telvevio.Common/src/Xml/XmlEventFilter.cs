namespace Telvevio.Common.Xml
{
    /// <summary>
    /// Decides which reader events reach the listeners of XmlEvent.
    /// </summary>
    public interface IXmlEventFilter
    {
        event XmlHandlerEventHandler XmlEvent;
        void Handle(object sender, XmlHandlerEventArgs args);
    }

    /// <summary>
    /// Lets every event through.
    /// </summary>
    public class XmlEventFilter : IXmlEventFilter
    {
        public event XmlHandlerEventHandler XmlEvent;

        public void Handle(object sender, XmlHandlerEventArgs args)
        {
            XmlEvent?.Invoke(sender, args);
        }
    }
}
