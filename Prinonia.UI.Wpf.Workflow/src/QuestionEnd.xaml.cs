/*
 * Final page of the question flow: it lists the codes that QuestionHelper.GetUnanswered reports as
 * still open, or says that all are answered. It has no successor. Going back, by button or by the
 * Left arrow key, first detaches its key handler and then loads Question12 when a document index
 * exists, otherwise Question9. The print button calls PrintOut, and the other navigation overrides
 * do nothing.
 */
using System.Windows;
using System.Windows.Forms;
using Prinonia.UI.Wpf.Workflow.Annotations;
using Castle.Core.Internal;
using Telvevio.DomainEntities.Navigation;

namespace Prinonia.UI.Wpf.Workflow
{
    /// <summary>
    ///     Interaction logic for QuestionEnd.xaml
    /// </summary>
    public partial class QuestionEnd : QuestionBase
    {
        public QuestionEnd(QuestionParameters qp) : base(qp)
        {
            InitializeComponent();
            // BackButton_Click removes this handler again; if it stayed attached, the shared
            // ElementHost would keep sending key presses here after this page is left.
            QuestionParameters.ElementHost.PreviewKeyDown += ElementHost_PreviewKeyDown;

            var questionsAnswered = QuestionHelper.GetUnanswered(); 

            if (questionsAnswered.IsNullOrEmpty())
            {
                QuestionLabel.Text = "Alle spørgsmål er besvaret.";
                MissingQuestionList.Text = string.Empty;
            }

            else
            {

                var missingQuestions = string.Empty;
                foreach (var question in questionsAnswered)
                {
                    missingQuestions = missingQuestions + question + ", ";
                }
                // Drops the trailing ", ". For ["Q1", "Q8"] the loop builds "Q1, Q8, ", which
                // becomes "Q1, Q8". The list is non-empty in this branch, so the length is at
                // least 4.
                missingQuestions = missingQuestions.Substring(0, missingQuestions.Length - 2);
                MissingQuestionList.Text = missingQuestions;
            }
        }
       
        [NotNull]
        private protected override QuestionBase Predecessor
        {
            get
            {
                // Without a document index, the document questions are skipped, so going back
                // returns to Question9 rather than Question12.
                if (!QuestionHelper.IsThereAnyDocuments()) return new Question9(QuestionParameters);
                return new Question12(QuestionParameters);
                
            }   
        }

        

        [CanBeNull]
        private protected override QuestionBase Successor
        {
            // A null successor marks this page as the end of the flow.
            get { return null; }
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            QuestionParameters.ElementHost.PreviewKeyDown -= ElementHost_PreviewKeyDown;
            LoadNewQuestion(Predecessor,QuestionParameters);
        }

        

        public override void ElementHost_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Only the Left arrow key is handled; every other key is ignored here.
                case Keys.Left: // LEFT
                    BackButton_Click(sender, new RoutedEventArgs());
                    return;
            }
        }

        internal override void NextCategory()
        {
            
        }

        /// <summary>
        ///     Loads a question given by entering a question implemented from QuestionBase
        /// </summary>
        /// <param name="aQuestion">New Question to be loaded</param>
        internal override void NextQuestion(QuestionBase aQuestion)
        {
            
        }

        internal override void NextQuestion(NodeEntry nextNode)
        {
            
        }

       

        private void OnObserver()
        {
        }

      
        

        private void OpretTilbagesvarButton_OnClick(object sender, RoutedEventArgs e)
        {
            PrintOut();
        }
    }
}
