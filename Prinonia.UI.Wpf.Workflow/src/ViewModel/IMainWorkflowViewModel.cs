using Prinonia.UI.Wpf.Common;

namespace Prinonia.UI.Wpf.Workflow.ViewModel
{
    /// <summary>
    /// Interface for MainWorkflowViewModel
    /// </summary>
    public interface IMainWorkFlowViewModel : ILoadable
    {
        /// <summary>
        /// Raises the notify property changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        void RaisePropertyChanged(string propertyName);

        /// <summary>
        /// Saves this instance.
        /// </summary>
        void Save();

        /// <summary>
        /// Gets or sets the classification level.
        /// </summary>
        /// <value>The classification level.</value>
        ClassificationEnum ClassificationLevel { get; set; }
        /// <summary>
        /// Gets or sets the contact person1 deliver.
        /// </summary>
        /// <value>The contact person1 deliver.</value>
        ContactIdentityViewModel ContactPerson1Deliver { get; set; }
        /// <summary>
        /// Gets or sets the contact person1 supplier.
        /// </summary>
        /// <value>The contact person1 supplier.</value>
        ContactIdentityViewModel ContactPerson1Supplier { get; set; }

        /// <summary>
        /// Gets or sets the contact person2 deliver.
        /// </summary>
        /// <value>The contact person2 deliver.</value>
        ContactIdentityViewModel ContactPerson2Deliver { get; set; }
        /// <summary>
        /// Gets or sets the contact person2 supplier.
        /// </summary>
        /// <value>The contact person2 supplier.</value>
        ContactIdentityViewModel ContactPerson2Supplier { get; set; }

        /// <summary>
        /// Gets or sets the deliver.
        /// </summary>
        /// <value>The deliver.</value>
        ContactIdentityViewModel Deliver { get; set; }


        /// <summary>
        /// Gets or sets a value indicating whether [media encrypted].
        /// </summary>
        /// <value><c>true</c> if [media encrypted]; otherwise, <c>false</c>.</value>
        DeliveredMediaEnum IsMediaEncrypted { get; set; }
        /// <summary>
        /// Gets the journal number.
        /// </summary>
        /// <value>The journal number.</value>
        string JournalNumber { get; }
        /// <summary>
        /// Gets or sets the return address.
        /// </summary>
        /// <value>The return address.</value>
        string ReturnAddress { get; set; }
        /// <summary>
        /// Gets or sets the att: name for return.
        /// </summary>
        /// <value>The return ATT.</value>
        string ReturnAtt { get; set; }

        /// <summary>
        /// Gets or sets the return person.
        /// </summary>
        /// <value>The return person.</value>
        string ReturnPerson { get; set; }
        /// <summary>
        /// Gets or sets the return post N city.
        /// </summary>
        /// <value>The return post N city.</value>
        string ReturnPostNCity { get; set; }
        /// <summary>
        /// Gets the supplier.
        /// </summary>
        /// <value>The supplier.</value>
        ContactIdentityViewModel Supplier { get; }
        /// <summary>
        /// Gets the name of the system.
        /// </summary>
        /// <value>The name of the system.</value>
        string SystemName { get; }
        /// <summary>
        /// Gets the tester mail.
        /// </summary>
        /// <value>The tester mail.</value>
        string TesterMail { get; }
        /// <summary>
        /// Gets the name of the tester.
        /// </summary>
        /// <value>The name of the tester.</value>
        string TesterName { get; }
        /// <summary>
        /// Gets the tester phone.
        /// </summary>
        /// <value>The tester phone.</value>
        string TesterPhone { get; }
    }
}
