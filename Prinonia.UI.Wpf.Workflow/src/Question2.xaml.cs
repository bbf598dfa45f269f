/*
 * Runs the second page of a question wizard hosted in a Windows Forms element host. The page asks
 * a yes/no question and shows a read-only, XML-highlighted RTF view of version information. The
 * constructor restores the saved answer, details text and comment from entries fetched by
 * GetAndLoadAnswerHolder. The answer handlers write to those entries and then call NextQuestion,
 * which unhooks this page's key handler, saves the comment and loads the next page.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Forms;
using Castle.Core.Internal;
using Highlight;
using Highlight.Engines;
using Telvevio.DomainEntities.Navigation;
using Clipboard = System.Windows.Forms.Clipboard;
using Control = System.Windows.Controls.Control;
using DataFormats = System.Windows.Forms.DataFormats;
using Keys = System.Windows.Forms.Keys;
using TextBox = System.Windows.Controls.TextBox;
using TextDataFormat = System.Windows.TextDataFormat;

namespace Prinonia.UI.Wpf.Workflow
{
    public partial class Question2 : QuestionBase
    {
        #region Constructors

        /// <summary>
        /// Second page: a yes answer also stores up to 500 characters of evolution details as the
        /// answer text.
        /// </summary>
        public Question2(QuestionParameters qp)
            : base(qp)
        {
            // This must run before any named control such as EvolutionDetailsBox or Comment is
            // used, because those fields are set by the generated component code.
            InitializeComponent();
            // Caps the details text at 500 characters; longer input cannot be typed or pasted.
            this.EvolutionDetailsBox.MaxLength = 500;

            QuestionHelper.InitializeFieldsAndViewer(this, false, false);
            InitializeRichTextbox();
            // The host comes from the shared QuestionParameters, so every page subscribes to the
            // same host event; NextQuestion removes this subscription when the page is left.
            this.QuestionParameters.ElementHost.PreviewKeyDown += ElementHost_PreviewKeyDown;

            SimpleAnswerHolder answerObjects = GetAndLoadAnswerHolder();

            // The saved details text is put back into the boxes before the toggles are restored.
            InitializeTextBoxes(answerObjects.Answer.AnswerAsText);
            QuestionBase.UpdateCommentBox(Comment, answerObjects.Comment);

            this.SkipButton.IsChecked = answerObjects.Answer.IsSkipped;
            // The toggles are set only for an answered entry, so a skipped or untouched question
            // leaves both yes and no unchecked.
            if (answerObjects.Answer.IsAnswered)
            {
                this.YesButton.IsChecked = answerObjects.Answer.AnswerAsBoolean;
                this.NoButton.IsChecked = !answerObjects.Answer.AnswerAsBoolean;
            }
            this.Loaded += Question2_Loaded;
        }

        #endregion

        #region Properties

        private protected override QuestionBase Predecessor
        {
            // A new page is built on every read, so its constructor runs and subscribes its own
            // key handler before NextQuestion runs.
            get { return new Question1(this.QuestionParameters); }
        }

        private protected override QuestionBase Successor
        {
            get { return new Question3(this.QuestionParameters); }
        }

        #endregion

        /// <summary>
        /// Answer and details share the entry at index 2 through AnswerAsText; EvolutionDetails (3)
        /// is not read by the loader.
        /// </summary>
        internal enum QuestionIndex
        {
            /// <summary>
            /// Answer and Comment are the only members passed to GetGivenQuestionsEntry, and a
            /// comment stored at 4 must not be confused with the answer at 2.
            /// </summary>
            Answer = 2,
            EvolutionDetails = 3,
            Comment = 4
        }

        public override void ElementHost_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // The details box also turns shortcuts off, so the letters can be typed in it.
            if (Comment.IsFocused || EvolutionDetailsBox.IsFocused)
            {
                return;
            }

            // Any key other than these five is ignored. Each case raises the toggle's Click routed
            // event, so a key press reaches the same click handlers as a mouse click.
            switch (e.KeyCode)
            {
                case Keys.J:
                    this.YesButton.RaiseEvent(new RoutedEventArgs(ToggleButton.ClickEvent));
                    break;
                case Keys.N:
                    this.NoButton.RaiseEvent(new RoutedEventArgs(ToggleButton.ClickEvent));
                    break;
                case Keys.S:
                    this.SkipButton.RaiseEvent(new RoutedEventArgs(ToggleButton.ClickEvent));
                    break;
                case Keys.Right:
                    this.NextButton.RaiseEvent(new RoutedEventArgs(ToggleButton.ClickEvent));
                    break;
                case Keys.Left:
                    this.PrevButton.RaiseEvent(new RoutedEventArgs(ToggleButton.ClickEvent));
                    break;
            }
        }

        #region Methods

        private void AppendToComment(QuestionsEntry currentQuestion)
        {
            // A rich box keeps its paragraph breaks in Text, so an empty box reads as only a line
            // break, which the whitespace check treats as no comment.
            var comment = new TextRange(Comment.Document.ContentStart, Comment.Document.ContentEnd).Text;
            if (!string.IsNullOrWhiteSpace(comment))
            {
                currentQuestion.IsComment = true;
                // The comment goes to the Comment entry (index 4), not to the answer entry, so it
                // cannot overwrite the details text stored with a yes.
                currentQuestion.AnswerAsText = comment;
            }
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            NextQuestion(Predecessor);
        }


        private void Button_Click_No(object sender, RoutedEventArgs e)
        {
            SimpleAnswerHolder answerObjects = GetAndLoadAnswerHolder();
            answerObjects.Answer.IsAnswered = true;
            answerObjects.Answer.AnswerAsBoolean = false;
            // No and skip clear the details text so that a stale yes explanation is not kept.
            answerObjects.Answer.AnswerAsText = "";
            // IsSkipped is derived from IsAnswered, so it is always false here; only the
            // not-relevant handler records a skip.
            answerObjects.Answer.IsSkipped = !answerObjects.Answer.IsAnswered;
            AppendToComment(answerObjects.Comment);

            NextQuestion(Successor);
        }

        private void Button_Click_NotRelevant(object sender, RoutedEventArgs e)
        {
            SimpleAnswerHolder answerObjects = GetAndLoadAnswerHolder();
            answerObjects.Answer.IsAnswered = false;
            // IsAnswered was just set to false, so IsSkipped becomes true, and AnswerAsBoolean
            // keeps its old value, which the constructor ignores for an unanswered entry.
            answerObjects.Answer.IsSkipped = !answerObjects.Answer.IsAnswered;
            answerObjects.Answer.AnswerAsText = "";
            AppendToComment(answerObjects.Comment);

            NextQuestion(Successor);
        }

        private void Button_Click_Yes(object sender, RoutedEventArgs e)
        {
            SimpleAnswerHolder answerObjects = GetAndLoadAnswerHolder();
            answerObjects.Answer.IsAnswered = true;
            answerObjects.Answer.AnswerAsBoolean = true;
            // Reads EvolutionDetailsBox, the box that the length limit and the focus check use.
            answerObjects.Answer.AnswerAsText = this.EvolutionDetailsBox.Text;
            answerObjects.Answer.IsSkipped = !answerObjects.Answer.IsAnswered;
            AppendToComment(answerObjects.Comment);

            NextQuestion(Successor);
        }

        /// <summary>
        /// The entries are read fresh on every call, so each handler and the constructor work on
        /// whatever is currently stored at the Answer and Comment indexes.
        /// </summary>
        internal static SimpleAnswerHolder GetAndLoadAnswerHolder()
        {
            SimpleAnswerHolder answerObjects = new SimpleAnswerHolder
            {
                Answer = QuestionHelper.GetGivenQuestionsEntry(NodeType.Question, 0, (int)QuestionIndex.Answer),
                Comment = QuestionHelper.GetGivenQuestionsEntry(NodeType.Question, 0, (int)QuestionIndex.Comment)
            };
            return answerObjects;
        }

        private void InitializeRichTextbox()
        {  
            var highlighter = new Highlighter(new RtfEngine());
            // The version node text is passed to the highlighter created above before CleanMarkup
            // and the RTF loader.
            var highlightedText = QuestionHelper.ExecuteMultipleTimes(GetVersioninformationxmlnode,3);
            // The language name "XML" selects the highlighting rules, and the RtfEngine makes the
            // output RTF text for the load below.
            highlightedText = highlighter.Highlight("XML", highlightedText);
            highlightedText = QuestionHelper.CleanMarkup(highlightedText);
            // The document is cleared first so that the selection is empty and Selection.Load
            // fills the whole box instead of inserting into old content.
            EvolutionVersionsRichTextBox.Document.Blocks.Clear();

            // Loading needs RTF input, so text that is not RTF may show as raw or fail to load.
            using (var ms = new MemoryStream(Encoding.Default.GetBytes(highlightedText)))
            {
                this.EvolutionVersionsRichTextBox.Selection.Load(ms, DataFormats.Rtf);
            }

            // Formatting comes after the load, so the size of 22 and the centred baseline replace
            // whatever the highlighter chose for every run.
            EvolutionVersionsRichTextBox.SelectAll();
            var textRange = new TextRange(EvolutionVersionsRichTextBox.Document.ContentStart, EvolutionVersionsRichTextBox.Document.ContentEnd);

            textRange.ApplyPropertyValue(Control.FontSizeProperty, "22");
            textRange.ApplyPropertyValue(Run.BaselineAlignmentProperty, BaselineAlignment.Center);
            // Read-only is set last, so the formatting calls above can still change the document.
            this.EvolutionVersionsRichTextBox.IsReadOnly = true;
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
            // Both navigation buttons are disabled while the next page loads, so a second click
            // cannot start another move halfway through.
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton> { this.PrevButton, this.NextButton }, false);
            // The target page was already built when its argument was evaluated, so it has
            // subscribed its own handler; removing this one stops keys from also acting on the old
            // page.
            this.QuestionParameters.ElementHost.PreviewKeyDown -= ElementHost_PreviewKeyDown;
            // Saves the current comment so it is kept on Back and on arrow-key moves, as on the
            // other pages.
            QuestionHelper.SetCommentIfNotEmpty(this.Comment, GetAndLoadAnswerHolder().Comment);
            // The comment is saved before loading, so Back and the arrow keys, which write no
            // answer, still keep the text typed into the comment box.
            this.LoadNewQuestion(aQuestion, this.QuestionParameters);
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton> { this.PrevButton, this.NextButton }, true);
        }

        internal override void NextQuestion(NodeEntry nextNode)
        {
        }

        private void PrintButton_OnClick(object sender, RoutedEventArgs e)
        {
            PrintOut();
        }


        private void Question2_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #endregion
    }
}
