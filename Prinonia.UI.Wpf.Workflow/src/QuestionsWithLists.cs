/*
 * Manages four list-box columns of names for a workflow question: a main list, names in both,
 * names in XML and names in the submission agreement, each held as an ObservableCollection of
 * ListBoxItem. The Move methods transfer the selected item between these collections. They then
 * replace the changed collections with fresh copies and rebind ItemsSource so the WPF list boxes
 * redraw. SaveAnswer flattens the four lists in ListBoxItemNames order into a List<List<string>>
 * and stores it as XML on a question entry, and DeserializeAndLoadListItems reads that XML back
 * into the collections by index. Callers that pass collection arrays must keep that order: main,
 * XML, submission agreement, both.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Serialization;
using Telvevio.DomainEntities.Navigation;
using Remotion.Linq.Collections;
using System.Collections.ObjectModel;
using Castle.Core.Internal;
using MessageBox = System.Windows.Forms.MessageBox;
using PreviewKeyDownEventArgs = System.Windows.Forms.PreviewKeyDownEventArgs;

namespace Prinonia.UI.Wpf.Workflow
{
    public class QuestionsWithLists : QuestionBase
    {
        /// <summary>
        /// Main column. The Move methods take items out of it, and MoveItemToColumnOne puts items
        /// back. After each move it is reassigned to a fresh copy, and the list box is rebound to
        /// that copy.
        /// </summary>
        protected ObservableCollection<ListBoxItem> Names { get; private set; } = new ObservableCollection<ListBoxItem>();

        protected ObservableCollection<ListBoxItem> NamesInBoth { get; private set; } = new ObservableCollection<ListBoxItem>();

        /// <summary>
        /// AddWithoutDuplicates adds typed names to the collection at this column's enum index.
        /// Items that MoveItemToColumnOne removes from it are not returned to Names.
        /// </summary>
        protected ObservableCollection<ListBoxItem> NamesInSubmissionAgreement { get; set; } = new ObservableCollection<ListBoxItem>();

        protected ObservableCollection<ListBoxItem> NamesInXML { get; private set; } = new ObservableCollection<ListBoxItem>();

        protected QuestionsWithLists(QuestionParameters qp)
            : base(qp)
        { }

        private protected override QuestionBase Predecessor { get; }

        private protected override QuestionBase Successor { get; }

        /// <summary>
        /// One flag per instance, shared by every list box sorted through SortListBox, so any call
        /// flips the criterion used by the next call on any list box.
        /// </summary>
        private bool _listBoxSortedAlphabetically;

        /// <summary>
        /// RaisePropertyChanged assigns OnObserver to this event when it is empty and invokes it
        /// with a Reset action after each PropertyChanged raise.
        /// </summary>
        public event NotifyCollectionChangedEventHandler Observer;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Adds the text box's text to the submission agreement collection, unless a
        /// case-insensitive match already exists in any of the given collections.
        /// </summary>
        protected static void AddWithoutDuplicates(TextBox textBoxWithItem, ObservableCollection<ListBoxItem>[] listOfObservableCollections)
        {
            if (textBoxWithItem == null) { return; }
            var inputText = textBoxWithItem.Text;
            if (listOfObservableCollections != null)
            {
                bool isDuplicate;

                // Check that name does not exist multiple locations.
                foreach (var observableCollection in listOfObservableCollections)
                {
                    // The first match shows the refusal message and returns without clearing the
                    // text box, so the user can edit the entry.
                    isDuplicate = IsNameDuplicated(inputText, observableCollection);
                    if (isDuplicate)
                    {
                        return;// Just bail. The user has been notified that a duplicate is refused.
                    }
                }

                // The empty-text check runs only after the duplicate scan, and returning here also
                // leaves the text box unchanged.
                if (inputText.Length <= 0) { return; } // Only add the item if we have valid input.
                // Index 2 of the array must be the submission agreement collection; an array with
                // fewer than three entries throws here.
                listOfObservableCollections[(int) ListBoxItemNames.NamesInAfleveringsbestemmelse].Add(new ListBoxItem() { Content = inputText });
            }

            // Reached after a successful add, or when no collection array was given; in the latter
            // case the text is cleared without adding anything.
            textBoxWithItem.Text = string.Empty;
        }

        /// <summary>
        /// Fixes the slot of each column in the collection arrays and in the serialized outer list;
        /// GetTheListsAsListOfStrings builds its list in this same order.
        /// </summary>
        private enum ListBoxItemNames
        {
            Names = 0,
            NamesInXML = 1,
            NamesInAfleveringsbestemmelse = 2,
            NamesInBoth = 3
        }

        /// <summary>
        /// Deselects every item except the one equal to listboxSelected; a null selection leaves
        /// all items as they are.
        /// </summary>
        private void DeSelectItem(ObservableCollection<ListBoxItem> listboxItems, object listboxSelected)
        {
            if (listboxSelected == null) { return; }

            foreach (ListBoxItem listboxItem in listboxItems)
            {
                if (!listboxSelected.Equals(listboxItem))
                { listboxItem.IsSelected = false; }
            }
        }

        /// <summary>
        /// Run over several collections, this leaves only the given item selected across all their
        /// list boxes.
        /// </summary>
        protected void DeSelectItemsInCollections(IEnumerable<ObservableCollection<ListBoxItem>> listOfObservableCollections, object listboxSelected)
        {
            foreach (var observableCollection in listOfObservableCollections)
            {
                DeSelectItem(observableCollection, listboxSelected);
            }
        }

        /// <summary>
        /// Expects entry.AnswerAsText to hold the XML that SaveAnswer writes.
        /// </summary>
        protected static void DeserializeAndLoadListItems(QuestionsEntry entry, params ObservableCollection<ListBoxItem>[] listOfObservableCollections)
        {
            using (var stringReader = new StringReader(entry.AnswerAsText))
            {
                var serializer = new XmlSerializer(typeof(List<List<string>>));
                var deSerialized = serializer.Deserialize(stringReader) as List<List<string>>;
                // Only the collection at the Names index is cleared; the others get the loaded
                // names appended to what they already hold.
                listOfObservableCollections[(int) ListBoxItemNames.Names].Clear();

                if (deSerialized != null)
                {
                    // Each value of QuestionHelper.ListBoxItemNames is used both as the array
                    // index and as the index into the deserialized outer list, so both must follow
                    // the same order.
                    foreach (QuestionHelper.ListBoxItemNames listBoxItemNames in Enum.GetValues(typeof(QuestionHelper.ListBoxItemNames)))
                    {
                        LoadTableNamesToList(listOfObservableCollections[(int) listBoxItemNames], deSerialized[(int) listBoxItemNames]);
                    }
                }
            }
        }

        /// <summary>
        /// Overridden with an empty body, so key presses are not handled at this level.
        /// </summary>
        public override void ElementHost_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        { }

        private static void EnsureFocusOnListbox(System.Windows.Controls.ListBox currentBox)
        {
            // Does nothing for a null or empty list box, or for one that already has focus.
            if (currentBox == null || currentBox.IsFocused || currentBox.HasItems == false) { return; }

            currentBox.Focus();
            // Selects the first item only when nothing is selected, so the Move methods have an
            // item to move.
            if (currentBox.SelectedIndex == -1)
            { currentBox.SelectedIndex = 0; }
        }

        private List<string> GetTheListsAsListOfStrings(out List<List<string>> serialized)
        {
            // The as cast turns non-string Content into null entries.
            var allNames = Names.Select(listBoxItem => listBoxItem.Content as string).ToList();
            var namesInXml = NamesInXML.Select(listBoxItem => listBoxItem.Content as string).ToList();
            var namesInBoth = NamesInBoth.Select(listBoxItem => listBoxItem.Content as string).ToList();
            var namesInSubmissionAgreement = NamesInSubmissionAgreement.Select(listBoxItem => listBoxItem.Content as string).ToList();

            // The order matches ListBoxItemNames: main, XML, submission agreement, both. The main
            // list is also returned so SaveAnswer can test it for emptiness.
            serialized = new List<List<string>>() { allNames, namesInXml, namesInSubmissionAgreement, namesInBoth };
            return allNames;
        }

        private static bool IsNameDuplicated(string inputText, ObservableCollection<ListBoxItem> itemCollection)
        {
            // Compares lowercased strings, so "Anna" and "anna" count as the same name; a match
            // shows a message box before returning true.
            if (itemCollection.Any(listBoxItem => inputText.ToLower().Equals(listBoxItem.Content.ToString().ToLower())))
            {
                MessageBox.Show("Der kan ikke tilføjes et navn, der allerede eksisterer i afleveringsbestemmelsen", "Kan ikke tilføjes");
                return true;
            }
            return false;
        }

        private static void LoadTableNamesToList(ObservableCollection<ListBoxItem> currentCollection, IEnumerable<string> serializedList)
        {
            foreach (var serializedListItem in serializedList)
            {
                currentCollection.Add(new ListBoxItem() { Content = serializedListItem });
            }
        }

        /// <summary>
        /// Takes the selected item from the both, XML or submission agreement column and returns it
        /// to Names, or simply removes it if it came from the submission agreement.
        /// </summary>
        protected void MoveItemToColumnOne(ListBox listBoxWithNames, ListBox listBoxWithNamesInBoth, ListBox listBoxWithNamesInXml, ListBox submissionAgreementListBox)
        {
            var sourceCollection = NamesInBoth;
            var sourceListBox = listBoxWithNamesInBoth;
            var isFromColumnTwo = true;
            var freshCollection = new ObservableCollection<ListBoxItem>();
            var item = (ListBoxItem)listBoxWithNamesInBoth.SelectedItem;

            // The list boxes are checked in the order both, XML, submission agreement; the first
            // one with a selected item supplies it and the rest are ignored.
            if (item == null || sourceListBox.SelectedItems.IsNullOrEmpty())
            {
                sourceListBox = listBoxWithNamesInXml;
                sourceCollection = NamesInXML;
                item = (ListBoxItem)listBoxWithNamesInXml.SelectedItem;

                if (item == null || sourceListBox.SelectedItems.IsNullOrEmpty())
                {
                    sourceListBox = submissionAgreementListBox;
                    sourceCollection = NamesInSubmissionAgreement;
                    item = (ListBoxItem)submissionAgreementListBox.SelectedItem;

                    if (item == null || sourceListBox.SelectedItems.IsNullOrEmpty())
                    { return; }
                    // Submission agreement items are only removed, not added to Names.
                    isFromColumnTwo = false;
                }
            }

            // Cleared before the move so the item does not arrive selected in its new list box.
            item.IsSelected = false;
            if (isFromColumnTwo) { Names.Add(item); }
            sourceCollection.Remove(item);

            if (isFromColumnTwo)
            {
                Names = UpdateListBoxForGUIUpdate(Names);
                listBoxWithNames.ItemsSource = Names;
                RaisePropertyChanged("Names");
            }

            // The source list box is bound to a copy, while the protected collection property
            // keeps the original instance with the item removed.
            foreach (var currentItem in sourceCollection) { freshCollection.Add(currentItem); }
            sourceListBox.ItemsSource = freshCollection;
            RaisePropertyChanged("correctList");
        }

        /// <summary>
        /// Moves the selected main-column item into NamesInXML and rebinds both list boxes to fresh
        /// copies.
        /// </summary>
        private protected void MoveItemToColumnThree(ListBox listBoxWithNames, ListBox listBoxWithNamesInXML)
        {
            // Example: an unfocused list box holding A and B with nothing selected gets focus and
            // selects A, so A is the item moved.
            EnsureFocusOnListbox(listBoxWithNames);

            if (listBoxWithNames.SelectedItem == null) { return; }

            NamesInXML.Add((ListBoxItem)listBoxWithNames.SelectedItem);
            Names.Remove((ListBoxItem)listBoxWithNames.SelectedItem);
            Names = UpdateListBoxForGUIUpdate(Names);
            listBoxWithNames.ItemsSource = Names;
            RaisePropertyChanged("Names");

            NamesInXML = UpdateListBoxForGUIUpdate(NamesInXML);
            listBoxWithNamesInXML.ItemsSource = NamesInXML;
            RaisePropertyChanged("NamesInXML");

            // Selects the new first item so that repeated moves keep working down the list.
            listBoxWithNames.SelectedIndex = 0;
        }

        /// <summary>
        /// Same steps as MoveItemToColumnThree, but the target collection is NamesInBoth.
        /// </summary>
        protected void MoveItemToColumnTwo(ListBox listBoxWithNames, ListBox listBoxWithNamesInBoth)
        {
            EnsureFocusOnListbox(listBoxWithNames);

            if (listBoxWithNames.SelectedItem == null) { return; }

            NamesInBoth.Add((ListBoxItem)listBoxWithNames.SelectedItem);
            Names.Remove((ListBoxItem)listBoxWithNames.SelectedItem);
            Names = UpdateListBoxForGUIUpdate(Names);
            listBoxWithNames.ItemsSource = Names;
            RaisePropertyChanged("Names");

            NamesInBoth = UpdateListBoxForGUIUpdate(NamesInBoth);
            listBoxWithNamesInBoth.ItemsSource = NamesInBoth;
            RaisePropertyChanged("NamesInBoth");

            listBoxWithNames.SelectedIndex = 0;
        }

        internal override void NextCategory()
        { }

        internal override void NextQuestion(QuestionBase aQuestion)
        { }

        internal override void NextQuestion(NodeEntry nextNode)
        {
        }

        protected virtual void OnObserver(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        { }

        /// <summary>
        /// Raises PropertyChanged for the name and then a Reset through Observer, filling Observer
        /// with OnObserver first if it has no handler.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            if (Observer == null) { Observer = OnObserver; }
            var observerHandler = PropertyChanged;
            // With no PropertyChanged subscribers, neither event fires.
            if (observerHandler != null)
            {
                observerHandler(this, new PropertyChangedEventArgs(propertyName));
                Observer.Invoke(this,new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>
        /// Deselects items in the given collections so that only the sender list box's selection
        /// stays selected.
        /// </summary>
        protected void RefreshListboxes(object sender, params ObservableCollection<ListBoxItem>[] listOfBoxes)
        {
            try
            {
                var selectedItem = ((System.Windows.Controls.ListBox)sender).SelectedItem;
                DeSelectItemsInCollections(listOfBoxes, selectedItem);
            }
            catch (Exception e)
            {
                // A sender that is null or not a ListBox ends up here and is logged instead of
                // propagating.
                Log.Error(e);
            }
        }

        /// <summary>
        ///     Creates the modication and save it into the XML.
        /// </summary>
        /// <param name="comment"></param>
        /// <param name="questionIndex"></param>
        /// <param name="commentIndex"></param>
        protected void SaveAnswer(RichTextBox comment, int questionIndex, int commentIndex)
        {
            List<string> allNames;
            List<List<string>> serialized;
            allNames = GetTheListsAsListOfStrings(out serialized);

            // Both entries are looked up with NodeType.Dynamic and 0 and differ only by index.
            var entry = QuestionHelper.GetGivenQuestionsEntry(NodeType.Dynamic, 0, questionIndex);
            entry.IsAnswered = true;
            // True when the main column holds no names.
            entry.AnswerAsBoolean = allNames.IsNullOrEmpty(); // Use only if answer can represent true or false e.g. "Ingen"
            entry.AnswerAsText = SerializeToXML(serialized);

            var ce = QuestionHelper.GetGivenQuestionsEntry(NodeType.Dynamic, 0, commentIndex);
            QuestionHelper.SetCommentIfNotEmpty(comment, ce);
        }

        protected static IEnumerable<ListBoxItem> SearchList(ObservableCollection<ListBoxItem> names, string searchString)
        {
            // With no search text, the same collection instance is returned, not a copy.
            if (string.IsNullOrEmpty(searchString)) { return names; }
            var tmp = new ObservableCollection<ListBoxItem>();
            foreach (var note in names)
            {
                // A case-insensitive substring match, so "an" matches both "Anna" and "Jan".
                if (note.Content.ToString().ToLower().Contains(searchString.ToLower()))
                { tmp.Add(note); }
            }
            return tmp;
        }

        /// <summary>
        /// A null object yields an empty string; otherwise the XML is written for the object's
        /// runtime type, here List&lt;List&lt;string&gt;&gt;.
        /// </summary>
        private static string SerializeToXML(object obj)
        {
            using (var stringWriter = new StringWriter())
            {
                if(obj != null)
                {
                    var serializer = new XmlSerializer(obj.GetType());
                    serializer.Serialize(stringWriter, obj);
                }
                return stringWriter.ToString();
            }
        }

        /// <summary>
        ///     Sets the displayed sorting order of a given listboxes.
        /// </summary>
        /// <param name="listBox">A given listbox to flip the sort criteria on.</param>
        /// <param name="button">Displayed button, which label is the same to the displayed data in the listbox bucket below.</param>
        protected void SortListBox(ListBox listBox, Button button)
        {
            if (listBox == null) { return; }
            if (button == null) { return; }
            string sortCriteria;
            // First call: the flag is false, so the list sorts by Content and the button reads
            // "Sort Id". The next call sorts by TabIndex and shows "Sort A/Z".
            if (_listBoxSortedAlphabetically)
            {
                sortCriteria = nameof(ListBoxItem.TabIndex);
                button.Content = "Sort A/Z";
                _listBoxSortedAlphabetically = false;
            }
            else
            {
                sortCriteria = nameof(ListBoxItem.Content);
                button.Content = "Sort Id";
                _listBoxSortedAlphabetically = true;
            }
            // Clearing first leaves a single sort criterion; sorting changes only the list box's
            // view, not the order of the underlying collection.
            listBox.Items.SortDescriptions.Clear();
            listBox.Items.SortDescriptions.Add(new SortDescription(sortCriteria, ListSortDirection.Ascending));
        }

        /// <summary>
        /// Returns a shallow copy holding the same ListBoxItem instances; null input gives an empty
        /// collection.
        /// </summary>
        protected static ObservableCollection<ListBoxItem> UpdateListBoxForGUIUpdate(ObservableCollection<ListBoxItem> collection)
        {
            // Force property changed notification of single abstract item in ObservableCollection. Just updating one item will not force gui update.
            ObservableCollection<ListBoxItem> freshCollection = new ObservableCollection<ListBoxItem>();
            if (collection == null)
            {
                return freshCollection;
            }
            foreach (var itemInCollection in collection)
            {
                freshCollection.Add(itemInCollection);
            }
            return freshCollection;
        }
    }
}
