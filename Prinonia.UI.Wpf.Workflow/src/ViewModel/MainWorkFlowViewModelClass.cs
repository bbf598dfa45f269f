/*
 * Holds the start page's facts as bindable properties and keeps them in one XML file per AV. These
 * facts are classification, media, journal number, return address, tester details and six
 * contacts. StoragePath is worked out again from GlobalSettings on every call. Load deserializes
 * the stored file into a separate instance and copies every property into this one, so existing
 * references to this object see the values. Save serializes this instance back to the same path.
 * When there is no DB creation folder or no test factory, Load only fills in defaults and Save
 * writes nothing.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using GalaSoft.MvvmLight;
using Global;

namespace Prinonia.UI.Wpf.Workflow.ViewModel
{
    /// <summary>
    /// The facts the start page asks for (Prolog: "Indtast grundoplysninger") and the reply letter
    /// prints. Save writes them beside the AV's databases as "&lt;AV&gt;.workflow.xml" in the DB
    /// creation folder; Load reads them back, and starts with the six contacts and the tester's
    /// user name when nothing is stored.
    /// </summary>
    public class MainWorkFlowViewModel : ViewModelBase, IMainWorkFlowViewModel
    {
        private ClassificationEnum classificationLevel;
        private ContactIdentityViewModel contactPerson1Deliver;
        private ContactIdentityViewModel contactPerson1Supplier;
        private ContactIdentityViewModel contactPerson2Deliver;
        private ContactIdentityViewModel contactPerson2Supplier;
        private ContactIdentityViewModel deliver;
        private DeliveredMediaEnum isMediaEncrypted;
        private string journalNumber;
        private string returnAddress;
        private string returnAtt;
        private string returnPerson;
        private string returnPostNCity;
        private ContactIdentityViewModel supplier;
        private string systemName;
        private string testerMail;
        private string testerName;
        private string testerPhone;

        /// <summary>
        /// Every setter uses MvvmLight's Set, so PropertyChanged fires only on a real change.
        /// CopyFrom relies on this to update bound views one property at a time.
        /// </summary>
        public ClassificationEnum ClassificationLevel { get => classificationLevel; set => Set(ref classificationLevel, value); }
        public ContactIdentityViewModel ContactPerson1Deliver { get => contactPerson1Deliver; set => Set(ref contactPerson1Deliver, value); }
        public ContactIdentityViewModel ContactPerson1Supplier { get => contactPerson1Supplier; set => Set(ref contactPerson1Supplier, value); }
        public ContactIdentityViewModel ContactPerson2Deliver { get => contactPerson2Deliver; set => Set(ref contactPerson2Deliver, value); }
        public ContactIdentityViewModel ContactPerson2Supplier { get => contactPerson2Supplier; set => Set(ref contactPerson2Supplier, value); }
        public ContactIdentityViewModel Deliver { get => deliver; set => Set(ref deliver, value); }
        public DeliveredMediaEnum IsMediaEncrypted { get => isMediaEncrypted; set => Set(ref isMediaEncrypted, value); }
        public string JournalNumber { get => journalNumber; set => Set(ref journalNumber, value); }
        public string ReturnAddress { get => returnAddress; set => Set(ref returnAddress, value); }
        public string ReturnAtt { get => returnAtt; set => Set(ref returnAtt, value); }
        public string ReturnPerson { get => returnPerson; set => Set(ref returnPerson, value); }
        public string ReturnPostNCity { get => returnPostNCity; set => Set(ref returnPostNCity, value); }
        public ContactIdentityViewModel Supplier { get => supplier; set => Set(ref supplier, value); }
        public string SystemName { get => systemName; set => Set(ref systemName, value); }
        public string TesterMail { get => testerMail; set => Set(ref testerMail, value); }
        public string TesterName { get => testerName; set => Set(ref testerName, value); }
        public string TesterPhone { get => testerPhone; set => Set(ref testerPhone, value); }

        /// <summary>
        /// Path.Combine joins the folder and the AV id. Example: folder "Db" and FullID "A" give
        /// "Db\A.workflow.xml". The result is null when the folder is empty or no test factory is
        /// set. It is worked out again on every access, so switching AV between Load and Save
        /// writes to the new AV's file.
        /// </summary>
        private static string StoragePath =>
            string.IsNullOrEmpty(GlobalSettings.DbCreationFolder) || GlobalSettings.TestFactory == null
                ? null
                : Path.Combine(GlobalSettings.DbCreationFolder, GlobalSettings.TestFactory.AVID.FullID + ".workflow.xml");

        public void Load()
        {
            var path = StoragePath;
            // A null path and a missing file both lead to the defaults below.
            if (path != null && File.Exists(path))
            {
                using (var stream = File.OpenRead(path))
                {
                    // The deserialized instance is used only as a source and then dropped. Its
                    // values are copied into this object, so anything holding this object keeps
                    // the same reference. XmlSerializer builds it through the implicit public
                    // parameterless constructor.
                    CopyFrom((MainWorkFlowViewModel) new XmlSerializer(typeof(MainWorkFlowViewModel)).Deserialize(stream));
                }
                // Stored values skip the defaults entirely. An element missing from the file
                // leaves its property at null or the type default, including a contact.
                return;
            }

            // These defaults replace only the six contacts and the tester name. Any other values
            // already on this instance are left as they are.
            Deliver = new ContactIdentityViewModel(ContactArtEnum.Deliver);
            ContactPerson1Deliver = new ContactIdentityViewModel(ContactArtEnum.ContactPerson1Deliver);
            ContactPerson2Deliver = new ContactIdentityViewModel(ContactArtEnum.ContactPerson2Deliver);
            Supplier = new ContactIdentityViewModel(ContactArtEnum.Supplier);
            ContactPerson1Supplier = new ContactIdentityViewModel(ContactArtEnum.ContactPerson1Supplier);
            ContactPerson2Supplier = new ContactIdentityViewModel(ContactArtEnum.ContactPerson2Supplier);
            // The tester name defaults to the name of the logged-on Windows user.
            TesterName = Environment.UserName;
        }

        public void Save()
        {
            var path = StoragePath;
            // With no folder or no AV, Save returns without writing and without any error.
            if (path == null)
                return;
            // File.Create truncates an existing file, so each Save replaces the whole stored
            // record.
            using (var stream = File.Create(path))
            {
                new XmlSerializer(typeof(MainWorkFlowViewModel)).Serialize(stream, this);
            }
        }

        /// <summary>
        /// Every public property must be listed here. A property added to the class but left out
        /// here would have its stored value dropped on Load. The contacts are taken over as the
        /// same objects, not copied.
        /// </summary>
        private void CopyFrom(MainWorkFlowViewModel stored)
        {
            ClassificationLevel = stored.ClassificationLevel;
            ContactPerson1Deliver = stored.ContactPerson1Deliver;
            ContactPerson1Supplier = stored.ContactPerson1Supplier;
            ContactPerson2Deliver = stored.ContactPerson2Deliver;
            ContactPerson2Supplier = stored.ContactPerson2Supplier;
            Deliver = stored.Deliver;
            IsMediaEncrypted = stored.IsMediaEncrypted;
            JournalNumber = stored.JournalNumber;
            ReturnAddress = stored.ReturnAddress;
            ReturnAtt = stored.ReturnAtt;
            ReturnPerson = stored.ReturnPerson;
            ReturnPostNCity = stored.ReturnPostNCity;
            Supplier = stored.Supplier;
            SystemName = stored.SystemName;
            TesterMail = stored.TesterMail;
            TesterName = stored.TesterName;
            TesterPhone = stored.TesterPhone;
        }
    }
}
