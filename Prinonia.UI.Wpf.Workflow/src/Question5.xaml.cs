/*
 * Lets the user sort document titles from the navigation data into four list boxes, and stores
 * that arrangement with a comment. When a document path is set, the constructor fills Names with
 * one item per document. It then restores the comment from entry 9 and the list layout from entry
 * 8 of the submission agreement question list, and binds each list box to its collection. Move
 * buttons and shortcut keys shift items between columns, and two of the three moves call
 * SaveAnswer at once. Navigation to Question6 or back to Question4 unhooks the host key handler
 * first, so only the next page reacts to keys.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Telvevio.DomainEntities.Navigation;
using Prinonia.UI.Wpf.Workflow.Navigation;
using Remotion.Linq.Collections;
using System.Collections.ObjectModel;


namespace Prinonia.UI.Wpf.Workflow
{
    public partial class Question5 : QuestionsWithLists, INotifyPropertyChanged
    {

        #region ADefault stuff
        public Question5(QuestionParameters qp)
            : base(qp)
        {
            // Required to initialize variables
            InitializeComponent();
            QuestionHelper.InitializeFieldsAndViewer(this, false, false);
            QuestionParameters.ElementHost.PreviewKeyDown += ElementHost_PreviewKeyDown;

            // Without a document path, nothing is loaded and the list boxes are bound to the
            // collections as they stand.
            if (QuestionParameters.DocPath != null)
            {
                LoadNamesToListBox();

                // Set the comment if there is a node
                var q = QuestionHelper.GetSubmissionAgreementQuestion()[(int) QuestionIndex.Comment];
                UpdateCommentBox(Comment, q);

                // The stored list layout is only read back when its entry is marked answered.
                // Otherwise the columns hold just what LoadNamesToListBox added.
                var q2 = QuestionHelper.GetSubmissionAgreementQuestion()[(int)QuestionIndex.List];
                if (q2.IsAnswered)
                {
                    LoadAnswers(q2);
                }


            }

            // Each box shows one collection. SearchNameButton_OnClick and AddButton_OnClick later
            // replace some of these sources.
            ListBoxWithNames.ItemsSource = Names;
            ListBoxWithNamesInBoth.ItemsSource = NamesInBoth;
            ListBoxWithNamesInXML.ItemsSource = NamesInXML;
            ListBoxNamesInSubmissionAgreement.ItemsSource = NamesInSubmissionAgreement;

            // Return in these two boxes runs search or add. ElementHost_PreviewKeyDown stands
            // aside while they have focus, so the letters typed here are not taken as shortcuts.
            SearchNameTextBox.PreviewKeyDown += SearchNameTextBoxOnPreviewKeyDown;
            AddNameTextBox.PreviewKeyDown += AddNameTextBox_PreviewKeyDown;

            
        } 
        #endregion

        #region Overidable methods
        // Return the successor if pressing the forwards arrow
        private protected override QuestionBase Successor
        {
            get { return new Question6(QuestionParameters); }
        }
        #endregion

        #region Predecessor methods
        // Return the predecessor if pressing the backwards arrow
        private protected override QuestionBase Predecessor
        {
            get { return new Question4(QuestionParameters); }
        }
        #endregion

        #region Interface methods
        internal override void NextCategory()
        {

        }
        #endregion

        #region A-er-navigationskontakten methods

        #region "GUI"
        private void Button_Click_Continue(object sender, RoutedEventArgs e)
        {
            // Prev and Next stay off while the answer is saved and Question6 loads.
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton>() { PrevButton, NextButton }, false);
            // Stores the column contents at index 8 and the comment at index 9 before the page is
            // replaced.
            SaveAnswer(Comment, (int) QuestionIndex.List, (int)QuestionIndex.Comment);
            NextQuestion(new Question6(QuestionParameters));
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton>() { PrevButton, NextButton }, true);
        }

        public override void ElementHost_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            // Shortcuts are ignored while any of the three text inputs has focus, so letters typed
            // there are not taken as commands.
            if (!Comment.IsFocused && !SearchNameTextBox.IsFocused && !AddNameTextBox.IsFocused)
            {
                switch (e.KeyCode)
                {
                    case System.Windows.Forms.Keys.J:
                        // J calls the continue handler directly, which saves and moves to
                        // Question6. K and L move the selected name to the second or third column.
                        Button_Click_Continue(sender, new RoutedEventArgs());
                        break;
                    case System.Windows.Forms.Keys.K:
                        ToColumn2Button_OnClick(sender, new RoutedEventArgs());
                        break;
                    case System.Windows.Forms.Keys.L:
                        ToColumn3Button_OnClick(sender, new RoutedEventArgs());
                        break;
                    case System.Windows.Forms.Keys.Right:
                        // Right moves on without SaveAnswer, unlike J.
                        NextCategory_Click(sender, new RoutedEventArgs());
                        break;
                    case System.Windows.Forms.Keys.Left:
                        PreviuosCategory_Click(sender, new RoutedEventArgs());
                        break;
                    // Backspace and Delete both send the selection back to the first column.
                    case System.Windows.Forms.Keys.Back:
                    case System.Windows.Forms.Keys.Delete:
                        ToColumn1Button_OnClick();
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion


        #endregion

        #region Navigation
        private void NextCategory_Click(object sender, RoutedEventArgs e)
        {

            // On this path no buttons are disabled and nothing is saved.
            NextQuestion(new Question6(QuestionParameters));

        }
        private void PreviuosCategory_Click(object sender, RoutedEventArgs e)
        {
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton>() { PrevButton, NextButton }, false);
            NextQuestion(Predecessor);
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton>() { PrevButton, NextButton }, true);
        }

        internal override void NextQuestion(QuestionBase nextQuestion)
        {
            // Callers build nextQuestion before this runs, so the next page has already hooked its
            // own handler. Unhooking here leaves it as the only one.
            QuestionParameters.ElementHost.PreviewKeyDown -= ElementHost_PreviewKeyDown;
            LoadNewQuestion(nextQuestion, QuestionParameters);
        }
        #endregion




        #region "LIST Logic"

        #region lister logik

        private void LoadNamesToListBox()
        {
            // Each document gets one item: its title is shown and its key is kept in TabIndex.
            var documents = NavigationData.Instance.GetContextDocumentationDocumentFromDb(true);
            foreach (var document in documents)
            {
                Names.Add(new ListBoxItem()
                {
                    Content = document.DocumentTitle,
                    TabIndex = document.Key
                });
            }
            PropertyChanged += SubItemOnPropertyChanged;
            RaisePropertyChanged("Names");
        }
        #endregion

        #region Alle items fra listen til venstre i denne kolonne
        private void SearchNameButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Only the box's source is swapped for the search result; Names itself is not changed.
            ListBoxWithNames.ItemsSource = QuestionsWithLists.SearchList(Names, SearchNameTextBox.Text);
        }

        private void SearchNameTextBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The sender and args are placeholders, because the click handler uses neither.
                SearchNameButton_OnClick(new object(), new RoutedEventArgs());
            }
        }
        #endregion

        #region Mellemste kolonne -> højre kolonne

        private void ToColumn2Button_OnClick(object sender, RoutedEventArgs e)
        {
            // The layout is saved right after the move, so the stored answer follows each change
            // made this way.
            MoveItemToColumnTwo(ListBoxWithNames, ListBoxWithNamesInBoth);
            SaveAnswer(Comment, (int)QuestionIndex.List, (int)QuestionIndex.Comment);
        }
        #endregion

        #region Mellemste kolonne -> venstre kolonne
        /// <summary>
        /// No SaveAnswer follows this move, so the layout is stored at the next save.
        /// </summary>
        private void ToColumn1Button_OnClick()
        {
            MoveItemToColumnOne(ListBoxWithNames, ListBoxWithNamesInBoth, ListBoxWithNamesInXML, ListBoxNamesInSubmissionAgreement);
        }
        #endregion

        #region Mellemste kolonne -> Venstre (uden bestemmelse)
        /// <summary>
        /// Moves the selection to the XML column and saves, as the second-column move does.
        /// </summary>
        private void ToColumn3Button_OnClick(object sender, RoutedEventArgs e)
        {
            MoveItemToColumnThree(ListBoxWithNames, ListBoxWithNamesInXML);
            SaveAnswer(Comment, (int)QuestionIndex.List, (int)QuestionIndex.Comment);
        }
        #endregion

        #region Tilføj nye navne til listen
        private void AddNameTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                AddButton_OnClick(new object(), new RoutedEventArgs());
            }
        }

        private void AddButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The collections are listed in the same order LoadAnswers uses.
            var lists = new ObservableCollection<ListBoxItem>[]
                            {
                                Names,
                                NamesInXML,
                                NamesInSubmissionAgreement,
                                NamesInBoth
                            };
            QuestionsWithLists.AddWithoutDuplicates(AddNameTextBox, lists);
            // The method returns a collection that replaces the field, so the box is rebound and a
            // change is raised for the new reference.
            NamesInSubmissionAgreement = QuestionsWithLists.UpdateListBoxForGUIUpdate(NamesInSubmissionAgreement);
            ListBoxNamesInSubmissionAgreement.ItemsSource = NamesInSubmissionAgreement;
            RaisePropertyChanged("NamesInSubmissionAgreement");
        }
        #endregion



        #region ListBox navigaration
        /// <summary>
        /// Each selection handler passes the other three collections and leaves out the one behind
        /// the sender.
        /// </summary>
        private void ListBoxWithNames_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshListboxes(sender, NamesInXML, NamesInBoth, NamesInSubmissionAgreement);

        }

        private void ListBoxNamesInBoth_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshListboxes(sender, NamesInXML, Names, NamesInSubmissionAgreement);
        }

        private void ListBoxNamesInXML_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            RefreshListboxes(sender, Names, NamesInBoth, NamesInSubmissionAgreement);
        }

        private void ListBoxAfleveringsbestemmelse_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshListboxes(sender, NamesInXML, Names, NamesInBoth);
        }

        #endregion

        #endregion





        #region Miscellaneous methods
        private static void SubItemOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {

        }


        private void SortListBoxButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Sorts the first-column box; the button is passed along as well.
            SortListBox(ListBoxWithNames, SortListBoxButton);
        }




        /// <summary>
        /// Restores the yes state and refills the four collections from the stored entry.
        /// </summary>
        private void LoadAnswers(QuestionsEntry entry)
        {
            YesButton.IsChecked = entry.AnswerAsBoolean;

            var lists = new ObservableCollection<ListBoxItem>[]
                            {
                                Names,
                                NamesInXML,
                                NamesInSubmissionAgreement,
                                NamesInBoth
                            };
            // The collections are passed in the same order AddButton_OnClick uses.
            QuestionsWithLists.DeserializeAndLoadListItems(entry, lists);
        }
        #endregion

        #region Generate result from page
        /// <summary>
        /// Produces a printout of the page.
        /// </summary>
        private void OpretTilbagesvarButton_OnClick(object sender, RoutedEventArgs e)
        {

            PrintOut();


        }

      
        #endregion

        /// <summary>
        /// These are positions 8 and 9 in the submission agreement question list, used by the
        /// constructor and every SaveAnswer call; Question4 uses 6 and 7.
        /// </summary>
        internal enum QuestionIndex
        {
            List=8,
            Comment=9
        }
    }

}
