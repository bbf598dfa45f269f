using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Prinonia.UI.Wpf.Workflow;
using Telvevio.DomainEntities.Navigation;
using Telvevio.DomainEntities.TableIndex;
using Remotion.Linq.Collections;
using System.Collections.ObjectModel;

namespace Prinonia.UI.Wpf.Workflow
{
    /// <summary>
    /// Interaction logic for Question7.xaml
    /// </summary>
    public partial class Question7 : QuestionsWithLists
    {
        internal enum QuestionIndex
        {
            /// <summary>
            /// These are stored entry indexes for this question's list answer and comment. Changing
            /// them stops existing saved answers from loading.
            /// </summary>
            List = 12,
            Comment = 13
        }

        private protected override QuestionBase Predecessor
        {
            // A fresh page is built on each access, sharing the same QuestionParameters.
            get { return new Question6(QuestionParameters); }
        }

        private protected override QuestionBase Successor
        {
            get { return new Question8(QuestionParameters); }
        }

        public Question7(QuestionParameters qp, Boolean changeDocViewerContent = false) : base(qp)
        {
            InitializeComponent();
            QuestionHelper.InitializeFieldsAndViewer(this, false, changeDocViewerContent);
            this.QuestionParameters.ElementHost.PreviewKeyDown += ElementHost_PreviewKeyDown;

            //Hent listen af alle omstående navne
            foreach (View q in Prinonia.UI.Wpf.Workflow.Navigation.NavigationData.Instance.GetViewsFromDb(true))
            {
                Names.Add(new ListBoxItem() { Content = q.Name });
            }
            PropertyChanged += SubItemOnPropertyChanged;
            RaisePropertyChanged("Names");

            //Hent comment for Question7
            QuestionsEntry comment = QuestionHelper.GetGivenQuestionsEntry(NodeType.Spec, 0, (int)QuestionIndex.Comment);
            if (comment != null && comment.IsComment)
            {
                QuestionHelper.SetText(Comment, comment.AnswerAsText);
            }

            //Hent spørgsmål + svar for Question7
            QuestionsEntry question = QuestionHelper.GetGivenQuestionsEntry(NodeType.Spec, 0, (int)QuestionIndex.List);
            // When nothing has been answered, every name stays in Names. When an answer exists,
            // its names are moved out into their lists before the list boxes are bound below.
            if (question.IsAnswered)
            {
                LoadAnswers(question);
            }

            // The sources are bound after LoadAnswers has distributed the names, so the first
            // display already shows the saved split.
            ListBoxWithNames.ItemsSource = Names;
            ListBoxWithNamesInBoth.ItemsSource = NamesInBoth;
            ListBoxWithNamesInXML.ItemsSource = NamesInXML;
            ListBoxNamesInSubmissionAgreement.ItemsSource = NamesInSubmissionAgreement;

            SearchNameTextBox.PreviewKeyDown += SearchNameTextBoxOnPreviewKeyDown;
            AddNameTextBox.PreviewKeyDown += AddNameTextBox_PreviewKeyDown;

        }

        private void LoadAnswers(QuestionsEntry entry)
        {
            //Sæt JA som default.
            YesButton.IsChecked = entry.AnswerAsBoolean;

            //Find de af brugeren valgte navne og læg dem over i NamesInSubmissionAgreement, og fjern dem fra andre lister.
            ObservableCollection<ListBoxItem>[] olda = { Names, NamesInXML, NamesInSubmissionAgreement, NamesInBoth };
            DeserializeAndLoadListItems(entry, olda);
        }

        private void SubItemOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            //Den går tit i gang med at modificere tingene når man lige har trykket på en af listerne. Det er for at deaktivere den i stedet.
            //Man kan dog godt lave det om igen, så det bruges som før, men så skal man finde ud af hvordan det fungerer at modificere listerne her mht. undgå Stackoverflow Exceptions.
            return;
        }

        #region Button Clicks

        //Går videre til næste spørgsmål.
        private void Button_Click_Continue(object sender, RoutedEventArgs e)
        {
            // Prev/Next stay disabled while saving and navigating, so repeated clicks or key
            // presses cannot start a second navigation.
            GUIHelper.EnableOrDisableButtons(new List<System.Windows.Controls.Primitives.ToggleButton>() { PrevButton, NextButton }, false);
            // The answer is saved before NextQuestion replaces the page; NextQuestion then
            // persists navigation state with navigationData.Save.
            SaveAnswer(Comment, (int)QuestionIndex.List, (int)QuestionIndex.Comment);
            NextQuestion(Successor);
            GUIHelper.EnableOrDisableButtons(new List<System.Windows.Controls.Primitives.ToggleButton>() { PrevButton, NextButton }, true);
        }

        private void AddButton_OnClick(object sender, RoutedEventArgs e)
        {
            //Vi starter med at lave et array af alle listerne, hvori elementerne kan forekomme.
            ObservableCollection<ListBoxItem>[] olda = { Names, NamesInXML, NamesInSubmissionAgreement, NamesInBoth };

            //Dernæst kan vi tilføje tekstfeltets indhold til NamesInSubmissionAgreement
            AddWithoutDuplicates(AddNameTextBox, olda);
            // The collection is replaced, so the list box must be pointed at the new instance.
            // Otherwise the list box keeps showing the old collection.
            NamesInSubmissionAgreement = UpdateListBoxForGUIUpdate(NamesInSubmissionAgreement);
            ListBoxNamesInSubmissionAgreement.ItemsSource = NamesInSubmissionAgreement;
            RaisePropertyChanged("NamesInSubmissionAgreement");
        }

        private void SearchNameButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The first list box shows the filtered result, while Names itself stays unchanged.
            // Moves and saves still work on Names.
            ListBoxWithNames.ItemsSource = SearchList(Names, SearchNameTextBox.Text);
        }
        #endregion
        #region Next question

        //Gå til næste spørgsmål.
        internal override void NextQuestion(QuestionBase nextQuestion)
        {
            // Detach this page's key handler before loading the next question, because the
            // ElementHost is shared and every new question attaches its own handler in its
            // constructor. If this is left attached, the keys would also run against this
            // discarded page.
            this.QuestionParameters.ElementHost.PreviewKeyDown -= ElementHost_PreviewKeyDown;
            LoadNewQuestion(nextQuestion, QuestionParameters);
            navigationData.Save();
        }
        #endregion Next question
        internal override void NextCategory()
        {
            NextQuestion(Successor);
        }

        #region Tastatur-genvejstaster

        /// <summary>
        /// This handler listens on the Windows Forms host, so it uses Forms key codes rather than
        /// WPF keys.
        /// </summary>
        public override void ElementHost_PreviewKeyDown(Object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
         
            //Its an override because of the hardcoded keys
            if (Comment.IsFocused || SearchNameTextBox.IsFocused || AddNameTextBox.IsFocused)
                return;

            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.J:
                    Button_Click_Continue(sender, new RoutedEventArgs());
                    break;
                case System.Windows.Forms.Keys.K:
                    ToColumn2Button_OnClick(sender, new RoutedEventArgs());
                    break;
                case System.Windows.Forms.Keys.L:
                    ToColumn3Button_OnClick(sender, new RoutedEventArgs());
                    break;
                case System.Windows.Forms.Keys.Right:
                    NextCategory_Click(sender, new RoutedEventArgs());
                    break;
                case System.Windows.Forms.Keys.Left:
                    PreviousCategory_Click(sender, new RoutedEventArgs());
                    break;
                // Back and Delete both return the selected names from any list to the first list.
                case System.Windows.Forms.Keys.Back:
                case System.Windows.Forms.Keys.Delete:
                    ToColumn1Button_OnClick();
                    break;
                default:
                    return;
            }
        }

        #endregion

        #region GUI elements

        private void ListBoxNames_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //De andre lister skal have det med, som der ikke var fokus på
            ObservableCollection<ListBoxItem>[] olda = { NamesInXML, NamesInBoth, NamesInSubmissionAgreement };
            RefreshListboxes(sender, olda);
        }

        private void ListBoxNamesInBoth_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //De andre lister skal have det med, som der ikke var fokus på
            ObservableCollection<ListBoxItem>[] olda = { NamesInXML, Names, NamesInSubmissionAgreement };
            RefreshListboxes(sender, olda);
        }

        private void ListBoxNamesInSubmissionAgreement_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //De andre lister skal have det med, som der ikke var fokus på
            ObservableCollection<ListBoxItem>[] olda = { NamesInXML, Names, NamesInBoth };
            RefreshListboxes(sender, olda);
        }

        private void ListBoxNamesInXML_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //De andre lister skal have det med, som der ikke var fokus på
            ObservableCollection<ListBoxItem>[] olda = { Names, NamesInBoth, NamesInSubmissionAgreement };
            RefreshListboxes(sender, olda);
        }

        #region ToColumnButtonClicks
        private void ToColumn2Button_OnClick(object sender, RoutedEventArgs e)
        {
            //If the answer isn't saved
            MoveItemToColumnTwo(ListBoxWithNames, ListBoxWithNamesInBoth);
            // Each move is saved right away, so the split survives even if the user leaves with
            // the Next or Previous buttons.
            SaveAnswer(Comment, (int)QuestionIndex.List, (int)QuestionIndex.Comment);
        }

        private void ToColumn3Button_OnClick(object sender, RoutedEventArgs e)
        {
            //If the answer isn't saved
            MoveItemToColumnThree(ListBoxWithNames, ListBoxWithNamesInXML);
            SaveAnswer(Comment, (int)QuestionIndex.List, (int)QuestionIndex.Comment);
        }
        private void ToColumn1Button_OnClick()
        {
            //If the answer isn't saved
            MoveItemToColumnOne(ListBoxWithNames, ListBoxWithNamesInBoth, ListBoxWithNamesInXML, ListBoxNamesInSubmissionAgreement);
            SaveAnswer(Comment, (int)QuestionIndex.List, (int)QuestionIndex.Comment);
        }
        #endregion

        private void PreviousCategory_Click(object sender, RoutedEventArgs e)
        {
            GUIHelper.EnableOrDisableButtons(new List<System.Windows.Controls.Primitives.ToggleButton>() { PrevButton, NextButton }, false);
            NextQuestion(Predecessor);
            GUIHelper.EnableOrDisableButtons(new List<System.Windows.Controls.Primitives.ToggleButton>() { PrevButton, NextButton }, true);
        }

        /// <summary>
        /// Unlike Continue (J), Next (Right) and Previous (Left) move on without calling
        /// SaveAnswer, so only list moves and Continue store the current answer.
        /// </summary>
        private void NextCategory_Click(object sender, RoutedEventArgs e)
        {
            NextQuestion(Successor);
        }

        private void SearchNameTextBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return in the search box runs the search the same way as the Søg button.
                SearchNameButton_OnClick(new object(), new RoutedEventArgs());
            }
        }

        private void AddNameTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return in the add box adds the name the same way as the Tilføj button.
                AddButton_OnClick(new object(), new RoutedEventArgs());
            }
        }


        private void PrintOutButton_Click()
        {
            PrintOut();
        }

        #endregion //Button clicks
        private void SortListBoxButton_OnClick(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            // Only the first list, the unsorted names, is sorted by this button.
            SortListBox(ListBoxWithNames, SortListBoxButton);
        }

        private void OpretTilbagesvarButton_OnClick(object sender, RoutedEventArgs e)
        {
            PrintOutButton_Click();
        }
    }
}
