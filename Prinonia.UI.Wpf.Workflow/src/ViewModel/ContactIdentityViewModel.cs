/*
 * Bindable record of one contact: its kind, type, mail and name. Each setter goes through
 * MvvmLight's Set, which raises PropertyChanged only when the value actually changes.
 */
using GalaSoft.MvvmLight;

namespace Prinonia.UI.Wpf.Workflow.ViewModel
{
    /// <summary>
    /// One party or contact person of the delivery, as the reply letter names it.
    /// </summary>
    public class ContactIdentityViewModel : ViewModelBase, IContactIdentity
    {
        private string contactArt;
        private string contactType;
        private string mail;
        private string name;

        /// <summary>
        /// XmlSerializer needs this constructor when MainWorkFlowViewModel reads stored contacts
        /// back.
        /// </summary>
        public ContactIdentityViewModel()
        {
        }

        public ContactIdentityViewModel(ContactArtEnum contactArt)
        {
            // The kind is stored as the enum member's name, so ContactArtEnum.Deliver becomes
            // "Deliver".
            this.contactArt = contactArt.ToString();
        }

        public string ContactArt
        {
            get { return contactArt; }
            set { Set(ref contactArt, value); }
        }

        public string ContactType
        {
            get { return contactType; }
            set { Set(ref contactType, value); }
        }

        public string Mail
        {
            get { return mail; }
            set { Set(ref mail, value); }
        }

        public string Name
        {
            get { return name; }
            set { Set(ref name, value); }
        }
    }
}
