/*
 * Shows a WPF question page where table names read from the database are sorted among four list
 * boxes, together with a yes/no toggle and a free-text comment. The constructor fills Names,
 * restores any stored comment and column layout, binds the four collections to their list boxes
 * and hooks the keyboard handlers. Each column move calls SaveAnswer with the List and Comment
 * indices from QuestionIndex. Navigation builds a new Question5 or Question7 and hands it to
 * LoadNewQuestion through NextQuestion, which first detaches the element host key handler.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Prinonia.UI.Wpf.Common;
using Prinonia.UI.Wpf.Workflow.Navigation;
using Telvevio.DomainEntities.Navigation;
using Telvevio.DomainEntities.TableIndex;
using Remotion.Linq.Collections;
using System.Collections.ObjectModel;
using Key = System.Windows.Input.Key;
using Keys = System.Windows.Forms.Keys;

// ReSharper disable once CheckNamespace
namespace Prinonia.UI.Wpf.Workflow
{
    public partial class Question6 : QuestionsWithLists
    {
        /// <summary>
        /// Names is filled and any stored answer is loaded before the list boxes are bound. The
        /// element host handler subscribed here is removed again in NextQuestion.
        /// </summary>
        public Question6(QuestionParameters qp) : base(qp)
        {
            InitializeComponent();
            QuestionHelper.InitializeFieldsAndViewer(this);
            
            QuestionParameters.ElementHost.PreviewKeyDown += ElementHost_PreviewKeyDown;

            // Each table from the database becomes one ListBoxItem showing its name; no duplicate
            // check is made here.
            foreach (var table in NavigationData.Instance.GetTablesFromDb())
            {
                Names.Add(new ListBoxItem() {Content = table.Name});
            }

           
            

            PropertyChanged += SubItemOnPropertyChanged;
            RaisePropertyChanged("Names");

            // The comment text is restored only when an entry exists at the Comment index and is
            // flagged as a comment.
            var entryForQuestion11 = QuestionHelper.GetGivenQuestionsEntry(NodeType.QuestionSet, 0, (int)QuestionIndex.Comment);
            if (entryForQuestion11 != null)
                if (entryForQuestion11.IsComment) QuestionHelper.SetText(Comment, entryForQuestion11.AnswerAsText);

            // This entry is dereferenced without a null check, so the lookup for the List index
            // must return an entry.
            var entry = QuestionHelper.GetGivenQuestionsEntry(NodeType.QuestionSet, 0, (int) QuestionIndex.List);

            // When the entry is not marked answered, the collections keep the content they already
            // hold.
            if(entry.IsAnswered) LoadAnswers(entry);

            

            // Binding comes after LoadAnswers so the list boxes show the restored collections.
            ListBoxWithNames.ItemsSource = Names;
            ListBoxWithNamesInBoth.ItemsSource = NamesInBoth;
            ListBoxWithNamesInXML.ItemsSource = NamesInXML;
            ListBoxWithNamesInSubmissionAgreement.ItemsSource = NamesInSubmissionAgreement;

            SearchNameTextBox.PreviewKeyDown += SearchNameTextBoxOnPreviewKeyDown;
            AddNameTextBox.PreviewKeyDown += AddNameTextBox_PreviewKeyDown;
        }

       
        /// <summary>
        /// Restores the toggle from the boolean answer and spreads the serialized items over the
        /// four collections, passed in the same Names, XML, submission agreement, both order that
        /// AddButton_OnClick uses.
        /// </summary>
        private void LoadAnswers(QuestionsEntry entry)
        {
            YesButton.IsChecked = (bool?)entry.AnswerAsBoolean;
            DeserializeAndLoadListItems(entry, Names, NamesInXML, NamesInSubmissionAgreement, NamesInBoth);
        }

        /// <summary>
        /// Indices of this page's stored entries: List carries the toggle answer and the column
        /// layout, Comment the free text.
        /// </summary>
        internal enum QuestionIndex
        {
            List = 10,
            Comment = 11
        }


        private static void SubItemOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
        }

        /// <summary>
        /// Detaching the handler first stops the element host from routing shortcut keys to this
        /// page after it has been replaced.
        /// </summary>
        internal override void NextQuestion(QuestionBase nextQuestion)
        {
            QuestionParameters.ElementHost.PreviewKeyDown -= ElementHost_PreviewKeyDown;
            LoadNewQuestion(nextQuestion, QuestionParameters);
            return;
        }

        internal override void NextCategory()
        {
        }

        /// <summary>
        /// Moves forward without calling SaveAnswer, unlike Button_Click_Continue.
        /// </summary>
        private void NextPage_Click(object sender, RoutedEventArgs e)
        {
            NextQuestion(Successor);
        }

        private void PrintOutButton_Click()
        {
            PrintOut();
        }


        private void OpretTilbagesvarButton_OnClick(object sender, RoutedEventArgs e)
        {
            PrintOutButton_Click();
        }


        /// <summary>
        /// Prev and Next are disabled while the previous page is built and loaded, then enabled
        /// again.
        /// </summary>
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton> {PrevButton, NextButton}, false);
            NextQuestion(Predecessor);
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton> { PrevButton, NextButton }, true);
        }

        /// <summary>
        /// Takes no event arguments and is reached here through the Back and Delete keys; it
        /// returns the selected item to the Names column and then saves.
        /// </summary>
        private void ToColumn1Button_OnClick()
        {
            MoveItemToColumnOne(ListBoxWithNames, ListBoxWithNamesInBoth, ListBoxWithNamesInXML, ListBoxWithNamesInSubmissionAgreement);
            SaveAnswer(Comment, (int)QuestionIndex.List, (int)QuestionIndex.Comment);
        }
        private void ToColumn2Button_OnClick(object sender, RoutedEventArgs e)
        {
            MoveItemToColumnTwo(ListBoxWithNames, ListBoxWithNamesInBoth);
            SaveAnswer(Comment, (int)QuestionIndex.List, (int)QuestionIndex.Comment);
        }

        private void ToColumn3Button_OnClick(object sender, RoutedEventArgs e)
        {
            MoveItemToColumnThree(ListBoxWithNames, ListBoxWithNamesInXML);
            SaveAnswer(Comment, (int)QuestionIndex.List, (int)QuestionIndex.Comment);
        }


        private void AddButton_OnClick(object sender, RoutedEventArgs e)
        {
            // All four collections are passed so the typed name is checked against every column.
            var collectionsOfListbox = new ObservableCollection<ListBoxItem>[]{Names, NamesInXML,
                NamesInSubmissionAgreement,NamesInBoth};
            AddWithoutDuplicates(AddNameTextBox, collectionsOfListbox);


            // UpdateListBoxForGUIUpdate returns the collection that is kept, so the list box is
            // rebound to it and the property change is raised.
            NamesInSubmissionAgreement = UpdateListBoxForGUIUpdate(NamesInSubmissionAgreement);
            ListBoxWithNamesInSubmissionAgreement.ItemsSource = NamesInSubmissionAgreement;
            RaisePropertyChanged("NamesInSubmissionAgreement");
        }

        private void SearchNameButton_OnClick(object sender, RoutedEventArgs e)
        {
            ListBoxWithNames.ItemsSource = SearchList(Names, SearchNameTextBox.Text);
        }

        private void SortListBoxButton_OnClick(object sender, RoutedEventArgs e)
        {
            SortListBox(ListBoxWithNames, SortListBoxButton);
        }

        private void SearchNameTextBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The button handler reads neither its sender nor its arguments, so new empty ones are
            // enough.
            if(e.Key == Key.Return) SearchNameButton_OnClick(new object(), new RoutedEventArgs());
        }

        private void AddNameTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return) AddButton_OnClick(new object(), new RoutedEventArgs());
        }

        private void Button_Click_Continue(object sender, RoutedEventArgs e)
        {
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton> { PrevButton, NextButton }, false);
            // Saving comes before navigation so the current layout and comment are stored before
            // the page is left.
            SaveAnswer(Comment, (int)QuestionIndex.List, (int)QuestionIndex.Comment);
            NextQuestion(Successor);
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton> { PrevButton, NextButton }, true);
        }

        private protected override QuestionBase Predecessor
        {
            get { return new Question5(QuestionParameters);}
        }
        private protected override QuestionBase Successor
        {
            get { return new Question7(QuestionParameters);}
        }

        public override void ElementHost_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            // Shortcuts are skipped while any text box has focus, so typing J, K, L, Backspace or
            // Delete there does not move items or navigate.
            if (Comment.IsFocused || SearchNameTextBox.IsFocused || AddNameTextBox.IsFocused) return;
            // J saves and continues, K and L move the selection to the second or third column, the
            // arrow keys navigate without saving, and Back and Delete return the selection to
            // Names.
            switch (e.KeyCode)
            {
                case Keys.J:
                    Button_Click_Continue(sender, new RoutedEventArgs());
                    break;
                case Keys.K:
                    ToColumn2Button_OnClick(sender, new RoutedEventArgs());
                    break;
                case Keys.L:
                    ToColumn3Button_OnClick(sender, new RoutedEventArgs());
                    break;
                case Keys.Right:
                    NextPage_Click(sender, new RoutedEventArgs());
                    break;
                case Keys.Left:
                    BackButton_Click(sender, new RoutedEventArgs());
                    break;
                case Keys.Back:
                case Keys.Delete:
                    ToColumn1Button_OnClick();
                    break;
                default:
                    break;
            }
        }

        #region ListBoxes

        /// <summary>
        /// Each selection handler passes its sender and the three collections other than its own to
        /// RefreshListboxes.
        /// </summary>
        private void ListBoxNames_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshListboxes(sender, NamesInXML, NamesInBoth, NamesInSubmissionAgreement);
        }

        private void ListBoxNamesInBoth_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshListboxes(sender, NamesInXML, Names, NamesInSubmissionAgreement);
        }

        private void ListBoxNamesInSubmissionAgreement_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshListboxes(sender, NamesInXML, Names, NamesInBoth);
        }

        private void ListBoxNamesInXML_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshListboxes(sender, Names, NamesInBoth, NamesInSubmissionAgreement);
        }

        #endregion

    }
}
