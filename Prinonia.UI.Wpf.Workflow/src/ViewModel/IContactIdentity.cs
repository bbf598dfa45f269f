namespace Prinonia.UI.Wpf.Workflow.ViewModel
{
    /// <summary>
    /// Interface for contactidentityviewmodel
    /// </summary>
    public interface IContactIdentity
    {
        /// <summary>
        /// Holds the role of the contact, one of the ContactArtEnum names as text.
        /// </summary>
        string ContactArt { get; }

        string ContactType { get; }

        string Mail { get; }

        string Name { get; }

        bool IsInDesignMode { get; }

        /// <summary>
        /// Raises the notify property changed
        /// </summary>
        /// <param name="propertyName"></param>
        void RaisePropertyChanged(string propertyName);
    }

    
}
