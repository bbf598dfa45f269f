/*
 * Shows a summary page listing up to five document formats with a count for each, taken from the
 * sorted collection that navigationData returns. The constructor fills the rows and hides any row
 * without an entry, and it hides the missing-docIndex notice when a docIndex is present. Back,
 * continue, the Right arrow and J all end in NextQuestion, which loads either Predecessor (a new
 * Question9) or Successor (a new Question12). Before the next page loads, NextQuestion disables
 * the toggle buttons and unhooks this page's key handler from the shared ElementHost. The keyboard
 * shortcuts are ignored while the Comment box has focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using Telvevio.DomainEntities.Navigation;

namespace Prinonia.UI.Wpf.Workflow
{
    /// <summary>
    /// Interaction logic for Question11.xaml
    /// </summary>
    public partial class Question11 : QuestionBase
    {
        public Question11(QuestionParameters qp)
            : base(qp)
        {
            InitializeComponent();
            // Subscribing here is what makes the shortcuts work on this page; every exit path
            // removes the handler again, since the host outlives the page.
            QuestionHelper.InitializeFieldsAndViewer(this, true);
            QuestionParameters.ElementHost.PreviewKeyDown += ElementHost_PreviewKeyDown;
            // Hvis docIndex er udfyldt da skjul bemeldingskassen
            TestForPresenceOfDocIndex();
           
            // How many document types to display
            var formatDictionary = navigationData.GetSortedListOfDocumentTypes(true, 5);
            // The number in the heading is the count actually returned, which can be less than the
            // 5 passed in the call above.
            NumberOfTypesLabel.Text = string.Format("Her de {0} mest hyppige originalformater samt et antal",
                formatDictionary.Count);
            // Number of numberlabels and typelabels are always equal
            var numberOfDocumentTypes = formatDictionary.Count;

            // The checks cascade without else, so each row whose position exceeds the count is
            // hidden; e.g. a count of 3 trips the <5 and <4 tests and hides rows 5 and 4, leaving
            // rows 1 to 3 visible.
            if (numberOfDocumentTypes < 5)
            {
                TypeLabel5.Visibility = Visibility.Hidden;
                NumberLabel5.Visibility = Visibility.Hidden;
                SplitLabel5.Visibility = Visibility.Hidden;
            }
            if (numberOfDocumentTypes < 4)
            {
                TypeLabel4.Visibility = Visibility.Hidden;
                NumberLabel4.Visibility = Visibility.Hidden;
                SplitLabel4.Visibility = Visibility.Hidden;
            }
            if (numberOfDocumentTypes < 3)
            {
                TypeLabel3.Visibility = Visibility.Hidden;
                NumberLabel3.Visibility = Visibility.Hidden;
                SplitLabel3.Visibility = Visibility.Hidden;
            }
            if (numberOfDocumentTypes < 2)
            {
                TypeLabel2.Visibility = Visibility.Hidden;
                NumberLabel2.Visibility = Visibility.Hidden;
                SplitLabel2.Visibility = Visibility.Hidden;
            }
            if (numberOfDocumentTypes < 1)
            {
                TypeLabel1.Visibility = Visibility.Hidden;
                NumberLabel1.Visibility = Visibility.Hidden;
                SplitLabel1.Visibility = Visibility.Hidden;
            }

            // Rows are filled by position, so the i-th key and the i-th value go into TypeLabel i
            // and NumberLabel i; with a count of 0 every label keeps its XAML text, now hidden.
            switch (numberOfDocumentTypes)
            {
                case 0:
                    break;
                case 1:
                    TypeLabel1.Text = formatDictionary.Keys.ToArray()[0];

                    NumberLabel1.Text = formatDictionary.Values.ToArray()[0].ToString();
                    break;
                case 2:
                    TypeLabel1.Text = formatDictionary.Keys.ToArray()[0];
                    TypeLabel2.Text = formatDictionary.Keys.ToArray()[1];

                    NumberLabel1.Text = formatDictionary.Values.ToArray()[0].ToString();
                    NumberLabel2.Text = formatDictionary.Values.ToArray()[1].ToString();
                    break;
                case 3:
                    TypeLabel1.Text = formatDictionary.Keys.ToArray()[0];
                    TypeLabel2.Text = formatDictionary.Keys.ToArray()[1];
                    TypeLabel3.Text = formatDictionary.Keys.ToArray()[2];

                    NumberLabel1.Text = formatDictionary.Values.ToArray()[0].ToString();
                    NumberLabel2.Text = formatDictionary.Values.ToArray()[1].ToString();
                    NumberLabel3.Text = formatDictionary.Values.ToArray()[2].ToString();
                    break;
                case 4:
                    TypeLabel1.Text = formatDictionary.Keys.ToArray()[0];
                    TypeLabel2.Text = formatDictionary.Keys.ToArray()[1];
                    TypeLabel3.Text = formatDictionary.Keys.ToArray()[2];
                    TypeLabel4.Text = formatDictionary.Keys.ToArray()[3];

                    NumberLabel1.Text = formatDictionary.Values.ToArray()[0].ToString();
                    NumberLabel2.Text = formatDictionary.Values.ToArray()[1].ToString();
                    NumberLabel3.Text = formatDictionary.Values.ToArray()[2].ToString();
                    NumberLabel4.Text = formatDictionary.Values.ToArray()[3].ToString();
                    break;
                // Any count of 5 or more lands here, and only the first five entries are shown.
                default:
                    TypeLabel1.Text = formatDictionary.Keys.ToArray()[0];
                    TypeLabel2.Text = formatDictionary.Keys.ToArray()[1];
                    TypeLabel3.Text = formatDictionary.Keys.ToArray()[2];
                    TypeLabel4.Text = formatDictionary.Keys.ToArray()[3];
                    TypeLabel5.Text = formatDictionary.Keys.ToArray()[4];

                    NumberLabel1.Text = formatDictionary.Values.ToArray()[0].ToString(Thread.CurrentThread.CurrentCulture);
                    NumberLabel2.Text = formatDictionary.Values.ToArray()[1].ToString(Thread.CurrentThread.CurrentCulture);
                    NumberLabel3.Text = formatDictionary.Values.ToArray()[2].ToString(Thread.CurrentThread.CurrentCulture);
                    NumberLabel4.Text = formatDictionary.Values.ToArray()[3].ToString(Thread.CurrentThread.CurrentCulture);
                    NumberLabel5.Text = formatDictionary.Values.ToArray()[4].ToString(Thread.CurrentThread.CurrentCulture);
                    break;
            }
        }

        #region Navigation List ()
        /// <summary>
        /// Each read builds a new page whose constructor subscribes its own key handler to the
        /// shared host, so read this only when actually navigating.
        /// </summary>
        private protected override QuestionBase Predecessor
        {
            get { 
                return new Question9(QuestionParameters);
            }
        }
    
        private protected override QuestionBase Successor
        {
            get { return new Question12(QuestionParameters); }
        } 
        #endregion

        #region event-handlers 

        /// <summary>
        /// The buttons are disabled for the duration of the page switch so a second click can't
        /// start another load.
        /// </summary>
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton>{PrevButton,NextButton}, false);
            // Unbind event handler from This class as it is no longer visible 
            QuestionParameters.ElementHost.PreviewKeyDown -= ElementHost_PreviewKeyDown;
            NextQuestion(Predecessor); // Kør next question metoden
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton> { PrevButton, NextButton }, true);
        }


        /// <summary>
        /// Moves forward exactly as NextPage_Click does; nothing on this page is recorded first.
        /// </summary>
        private void Button_Click_Continue(object sender, RoutedEventArgs e)
        {
            NextQuestion(Successor);
        }

       
        // Sikre at vi også har tastaturgenveje på dette spørgeskema 
        public override void ElementHost_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Arrow keys and J must still type into the comment box, so the shortcuts act only
            // when it lacks focus.
            if (!Comment.IsFocused) // Man har lov til at gå i ultimoboksen hvis man vil. Ellers -->
            {
                // Right and J both lead to Question12, Left leads to Question9, and every other
                // key is ignored.
                switch (e.KeyCode)
                {
                    case Keys.Right: // Pil til højre går videre.
                        NextPage_Click(sender, new RoutedEventArgs());
                        break;
                    case Keys.Left:
                        BackButton_Click(sender, new RoutedEventArgs());
                        break;
                    case Keys.J: // Knappen bør kaldes for fortsæt hvis den har til opgave at springe over.
                        Button_Click_Continue(sender, new RoutedEventArgs());
                        break;
                }
            }
        }

        #endregion event-handlers 

        #region properties and methods

        internal override void NextCategory()
        {
            // not applicable
        }

        private void NextPage_Click(object sender, RoutedEventArgs e)
        {
            NextQuestion(Successor);
        }

        /// <summary>
        /// The order matters: the handler is unhooked before LoadNewQuestion, so this page stops
        /// reacting to keys once the next page has subscribed its own.
        /// </summary>
        internal override void NextQuestion(QuestionBase aQuestion)
        {
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton> {PrevButton,NextButton}, false);
            QuestionParameters.ElementHost.PreviewKeyDown -= ElementHost_PreviewKeyDown;
            LoadNewQuestion(aQuestion, QuestionParameters);
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton> { PrevButton, NextButton }, true);
        }

        internal override void NextQuestion(NodeEntry nextNode)
        {
            // not applicable
        }

        #endregion
        private void OpretTilbagesvarButton_OnClick(object sender, RoutedEventArgs e)
        {
          // Calls the inherited PrintOut; nothing on this page is saved first.
          PrintOut();
        }

        private void TestForPresenceOfDocIndex()
        {
            // The notice is only ever hidden here, so when no docIndex is present it keeps the
            // visibility set in XAML.
            if (navigationData.IsDocIndexPresent)
            {
                DocIndexMissingLabel.Visibility = Visibility.Hidden; // Skal gøre indholdet invisible
            }
        }
    }
}
