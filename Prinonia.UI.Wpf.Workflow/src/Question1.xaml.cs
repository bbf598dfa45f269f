/*
 * Presents a yes/no question page whose answer and comment live in the two QuestionsEntry objects
 * returned by QuestionHelper.GetSubmissionAgreementQuestion. The constructor restores the toggles
 * and comment box from those entries and subscribes to the host's key events. The Yes, No and Skip
 * handlers write the answer flags and then call NextQuestion, which removes the key handler,
 * stores the comment box text and loads Question2. Going back does not load a predecessor question
 * but replaces the host's child with the main workflow window.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Forms;
using Telvevio.DomainEntities.Navigation;
using Button = System.Windows.Controls.Button;


namespace Prinonia.UI.Wpf.Workflow
{
    /// <summary>
    /// Pairs the answer entry with its comment entry. QuestionsEntry must be a reference type,
    /// since the handlers assign through Answer's properties, so writes made through a copy of this
    /// struct still reach the entries it was built from.
    /// </summary>
    internal struct SimpleAnswerHolder
    {
        #region Properties

        public QuestionsEntry Answer { get; set; }

        public QuestionsEntry Comment { get; set; }

        #endregion
    }

    public partial class Question1 : QuestionBase
    {
        #region Constructors

        public Question1(QuestionParameters qp)
            : base(qp)
        {
            InitializeComponent();
            QuestionHelper.InitializeFieldsAndViewer(this, false, true);
            // Keys pressed in the host are routed to this page until NextQuestion or
            // PreviousQuestion removes the handler again.
            this.QuestionParameters.ElementHost.PreviewKeyDown += ElementHost_PreviewKeyDown;

            SimpleAnswerHolder answerObjects = GetAndLoadAnswerHolder();
            this.SkipButton.IsChecked = answerObjects.Answer.IsSkipped;
            // Yes and No are restored only from an answered entry; for an unanswered one they stay
            // as InitializeComponent left them.
            if (answerObjects.Answer.IsAnswered)
            {
                this.YesButton.IsChecked = answerObjects.Answer.AnswerAsBoolean;
                this.NoButton.IsChecked = !this.YesButton.IsChecked;
            } 
            QuestionBase.UpdateCommentBox(CommentBox, answerObjects.Comment);
        }

        #endregion
        
        #region Properties

        private protected override QuestionBase Predecessor { get;}

        private protected override QuestionBase Successor
        {
            get { return new Question2(this.QuestionParameters); }
        }

        #endregion

        internal enum QuestionIndex
        {
            Correct = 0,
            Comment = 1
        }

        #region Methods

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            PreviousQuestion();
        }

        /// <summary>
        /// Records a skip: IsAnswered is cleared and IsSkipped is set, while AnswerAsBoolean keeps
        /// its previous value.
        /// </summary>
        private void Button_Click_Continue(object sender, RoutedEventArgs e)
        {
            SimpleAnswerHolder answerObjects = GetAndLoadAnswerHolder();
            answerObjects.Answer.IsAnswered = false;
            answerObjects.Answer.IsSkipped = true;

            NextQuestion(Successor);
        }

        /// <summary>
        /// Records Yes; the No handler below differs only in storing false.
        /// </summary>
        private void Button_Click_RightDoc(object sender, RoutedEventArgs e)
        {
            SimpleAnswerHolder answerObjects = GetAndLoadAnswerHolder();
            answerObjects.Answer.AnswerAsBoolean = true;
            answerObjects.Answer.IsAnswered = true;
            answerObjects.Answer.IsSkipped = false;

            NextQuestion(Successor);
        }

        private void Button_Click_WrongDoc(object sender, RoutedEventArgs e)
        {
            SimpleAnswerHolder answerObjects = GetAndLoadAnswerHolder();
            answerObjects.Answer.AnswerAsBoolean = false;
            answerObjects.Answer.IsAnswered = true;
            answerObjects.Answer.IsSkipped = false;

            NextQuestion(Successor);
        }

        /// <summary>
        /// Maps J, N and S to Yes, No and Skip, and the arrow keys to next and previous, by raising
        /// the buttons' Click events, so keyboard and mouse share one code path. Any other key is
        /// ignored.
        /// </summary>
        public override void ElementHost_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // While the comment box has focus, the letters must reach the text, so no shortcut
            // fires.
            if (CommentBox.IsFocused)
            {
                return;
            }

            switch (e.KeyCode)
            {
                case Keys.J:
                    this.YesButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case Keys.N:
                    this.NoButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case Keys.S:
                    this.SkipButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case Keys.Right:
                    this.NextButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                case Keys.Left:
                    this.PrevButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
            }
        }

        /// <summary>
        /// Builds a new holder on each call. Item 0 of the helper's list is the answer and item 1
        /// is the comment, so the list needs at least two items.
        /// </summary>
        internal static SimpleAnswerHolder GetAndLoadAnswerHolder()
        {
            var questionEntries = QuestionHelper.GetSubmissionAgreementQuestion();
            SimpleAnswerHolder answerObjects = new SimpleAnswerHolder
            {
                Answer = questionEntries[0],
                Comment = questionEntries[1]
            };
            return answerObjects;
        }

        internal override void NextCategory()
        {
        }

        private void NextPage_Click(object sender, RoutedEventArgs e)
        {
            NextQuestion(Successor);
        }

        internal override void NextQuestion(QuestionBase aQuestion)
        {
            // Prev and Next are disabled during the switch so that a second click cannot start
            // another transition. The handler is removed before loading so this page stops
            // reacting to keys once the next page subscribes its own.
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton> { this.PrevButton, this.NextButton }, false);
            this.QuestionParameters.ElementHost.PreviewKeyDown -= ElementHost_PreviewKeyDown;
            // The comment is saved before LoadNewQuestion, while this page's comment box still
            // holds the typed text.
            QuestionHelper.SetCommentIfNotEmpty(this.CommentBox, GetAndLoadAnswerHolder().Comment);
            this.LoadNewQuestion(aQuestion, this.QuestionParameters);
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton> { this.PrevButton, this.NextButton }, true);
        }

        internal override void NextQuestion(NodeEntry nextNode)
        {
        }

        private void PreviousQuestion()
        {
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton> { this.PrevButton, this.NextButton }, false);
            this.QuestionParameters.ElementHost.PreviewKeyDown -= ElementHost_PreviewKeyDown;
            // Back from this question returns to the main workflow window, built from the same
            // parameters, and the host is set to fill its container.
            this.QuestionParameters.ElementHost.Child = new MainWorkFlowWindow(this.QuestionParameters.AvNameProvider, this.QuestionParameters.ElementHost, this.QuestionParameters.DocPath, this.QuestionParameters.ThePopupElementHost);
            this.QuestionParameters.ElementHost.AutoSize = true;
            this.QuestionParameters.ElementHost.Dock = DockStyle.Fill;
            this.PrevButton.IsEnabled = true;
        }

        private void PrintButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The comment is stored first so that the entry holds the current box text when
            // PrintOut runs.
            var comment = QuestionHelper.GetSubmissionAgreementQuestion()[1];
            QuestionHelper.SetCommentIfNotEmpty(CommentBox, comment);
            PrintOut();
        }

        #endregion
    }
}
