/*
 * Records a yes, no or skip answer to one question, together with a free-text comment. Both values
 * live in question entries that QuestionHelper returns for group indexes 2 and 3, and
 * GetAndLoadAnswerHolder wraps the pair in a new SimpleAnswerHolder on every call. The constructor
 * restores the toggle states and the comment text from those entries. The answer buttons set the
 * answer flags and copy the comment, then NextQuestion saves the comment once more, unhooks the
 * key handler and loads Question3. Keyboard shortcuts raise Click on the buttons, unless the
 * comment box has focus.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using Castle.Core.Internal;
using Telvevio.DomainEntities.Navigation;
using ButtonBase = System.Windows.Controls.Primitives.ButtonBase;

namespace Prinonia.UI.Wpf.Workflow
{
    /// <summary>
    /// Interaction logic for Question2.xaml
    /// </summary>
    public partial class Question2 : QuestionBase
    {
        public Question2(QuestionParameters qp)
            : base(qp)
        {
            InitializeComponent();
            QuestionHelper.InitializeFieldsAndViewer(this);
            QuestionParameters.ElementHost.PreviewKeyDown += ElementHost_PreviewKeyDown;
            // The host takes focus so its PreviewKeyDown, subscribed on the line above, receives
            // key presses straight away.
            QuestionParameters.ElementHost.Focus();
            var currentQuestion = GetAndLoadAnswerHolder();

            // Skip is restored unconditionally, but Yes and No only when an answer exists;
            // otherwise they keep their XAML state.
            SkipButton.IsChecked = currentQuestion.Answer.IsSkipped;
            if (currentQuestion.Answer.IsAnswered)
            {
                YesButton.IsChecked = currentQuestion.Answer.AnswerAsBoolean;
                NoButton.IsChecked = !currentQuestion.Answer.AnswerAsBoolean;
            }
            // Clearing first leaves only the stored comment in the box rather than adding it after
            // the empty starting content.
            CommentBox.Document.Blocks.Clear();
            if (currentQuestion.Comment.IsComment)
            {
                CommentBox.AppendText(currentQuestion.Comment.AnswerAsText);
            }
        }
        
        #region Navigation List ()
        private protected override QuestionBase Predecessor
        {
            get { return new Question1(QuestionParameters); }
        }

        private protected override QuestionBase Successor
        {
            get { return new Question3(QuestionParameters); }
        }
        #endregion
       
        
#region event-handlers

        /// <summary>
        /// Unlike NextQuestion, this path goes straight to LoadNewQuestion and saves no comment, so
        /// text typed before pressing back is not stored.
        /// </summary>
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton> { PrevButton, NextButton }, false);
            QuestionParameters.ElementHost.PreviewKeyDown -= ElementHost_PreviewKeyDown;
            LoadNewQuestion(Predecessor, QuestionParameters); // Kør next question metoden
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton> { PrevButton, NextButton }, true);
        }


        /// <summary>
        /// Skipping marks the answer unanswered but leaves AnswerAsBoolean as it was; the comment
        /// is still saved by NextQuestion.
        /// </summary>
        private void Button_Click_Continue(object sender, RoutedEventArgs e)
        {
            var currentQuestion = GetAndLoadAnswerHolder();

            currentQuestion.Answer.IsAnswered = false;
            currentQuestion.Answer.IsSkipped = true;
            NextQuestion(Successor);
        }


        private void Button_Click_NotReadable(object sender, RoutedEventArgs e)
        {
            var currentQuestion = GetAndLoadAnswerHolder();

            // IsAnswered and IsSkipped are set as opposites by every button, so a stored entry is
            // either answered or skipped.
            currentQuestion.Answer.IsAnswered = true;
            currentQuestion.Answer.AnswerAsBoolean = false;
            currentQuestion.Answer.IsSkipped = false;
            SetComment(currentQuestion.Comment);
            NextQuestion(Successor);
        }


        private void Button_Click_Yes(object sender, RoutedEventArgs e)
        {
            var currentQuestion = GetAndLoadAnswerHolder();

            currentQuestion.Answer.IsAnswered = true;
            currentQuestion.Answer.AnswerAsBoolean = true;
            currentQuestion.Answer.IsSkipped = false;
            SetComment(currentQuestion.Comment);
            NextQuestion(Successor);
        }


        // Sikre at vi også har tastaturgenveje på dette spørgeskema 
        public override void ElementHost_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            // Letters and arrows typed in the comment box must reach the text, so the shortcuts
            // are suppressed while it has focus.
            if (CommentBox.IsFocused)
            {
                return; // Skulle gøre at vi ikke får en hændelse
            }

            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.J: // Knappen bør kaldes for fortsæt hvis den har til opgave at springe over.
                    // Raising Click, rather than calling a handler, runs whatever the XAML wires
                    // to each button, so a shortcut behaves exactly like a mouse click.
                    YesButton.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                    break;
                case System.Windows.Forms.Keys.N:
                    NoButton.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                    break;
                case System.Windows.Forms.Keys.S:
                    SkipButton.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                    break;
                case System.Windows.Forms.Keys.Right: // Pil til højre går videre.
                    NextButton.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                    break;
                case System.Windows.Forms.Keys.Left:
                    PrevButton.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                    break;
            }
        }

#endregion event-handlers

#region properties and methods
        /// <summary>
        /// The values are cast to short and used as the group index in GetGivenQuestionsEntry;
        /// changing them points the page at different stored entries.
        /// </summary>
        internal enum QuestionIndex
        {
            Readable = 2,
            Comment = 3
        }

    internal static SimpleAnswerHolder GetAndLoadAnswerHolder()
        {
            return new SimpleAnswerHolder
                {
                    Answer = QuestionHelper.GetGivenQuestionsEntry(NodeType.Question,
                                                                   groupWithIndex: (short) QuestionIndex.Readable),
                    Comment = QuestionHelper.GetGivenQuestionsEntry(NodeType.Question,
                                                                    groupWithIndex: (short) QuestionIndex.Comment)
                };
        }

        internal override void NextCategory()
        {
            // not applicable
        }

        private void NextPage_Click(object sender, RoutedEventArgs e)
        {
            NextQuestion(Successor);
        }

        /// <summary>
        /// The comment is saved before LoadNewQuestion while CommentBox still holds the text; for
        /// the answer buttons this follows SetComment, so it is written twice.
        /// </summary>
        internal override void NextQuestion(QuestionBase nextQuestion)
        {
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton> { PrevButton, NextButton }, false);
            QuestionParameters.ElementHost.PreviewKeyDown -= ElementHost_PreviewKeyDown;
            QuestionHelper.SetCommentIfNotEmpty(CommentBox, GetAndLoadAnswerHolder().Comment);
            LoadNewQuestion(nextQuestion, QuestionParameters);
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton> { PrevButton, NextButton }, true);
        }

        internal override void NextQuestion(NodeEntry nextNode)
        {
            // not applicable 
        }

        private void PrintButton_OnClick(object sender, RoutedEventArgs e)
        {
           PrintOut();
        }

      /// <summary>
      /// Callers pass the holder's Comment entry, not the answer entry, despite the parameter name.
      /// </summary>
      private void SetComment(QuestionsEntry currentQuestion)
        {
            // The TextRange text from a RichTextBox ends with a line break, so a box holding only
            // white space leaves the stored comment unchanged, and an earlier comment is never
            // cleared here.
            string newComment = new TextRange(CommentBox.Document.ContentStart, CommentBox.Document.ContentEnd).Text;
            if (!string.IsNullOrWhiteSpace(newComment))
            {
                currentQuestion.IsComment = true;
                currentQuestion.AnswerAsText = newComment;
            }
        }
#endregion
    }
}
