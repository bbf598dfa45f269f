/*
 * Shows an XML snippet holding the archive information package id, syntax-highlighted and
 * read-only, above a yes/no/not-relevant question. The answer and comment for that question are
 * entries 4 and 5 fetched through QuestionHelper.GetGivenQuestionsEntry. The constructor renders
 * the snippet, restores the comment box and toggles from those entries, and subscribes to the
 * host's key events. Each answer handler sets the flags, copies non-blank comment text into the
 * comment entry, and calls NextQuestion. NextQuestion removes the key handler, saves the comment
 * again and loads the target page; Back loads Question2 the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Forms;
using Prinonia.UI.Wpf.Workflow.Navigation;
using Castle.Core.Internal;
using Highlight;
using Highlight.Engines;
using Telvevio.DomainEntities.Navigation;
using DataFormats = System.Windows.Forms.DataFormats;
using Button = System.Windows.Controls.Button;
using Clipboard = System.Windows.Forms.Clipboard;
using Control = System.Windows.Controls.Control;
using Keys = System.Windows.Forms.Keys;
using TextDataFormat = System.Windows.TextDataFormat;

namespace Prinonia.UI.Wpf.Workflow
{
    public partial class Question3 : QuestionBase
    {
        #region Constructors

        public Question3(QuestionParameters qp)
            : base(qp)
        {
            InitializeComponent();
            QuestionHelper.InitializeFieldsAndViewer(this, false, false);
            InitializeRichTextbox();
            this.QuestionParameters.ElementHost.PreviewKeyDown += ElementHost_PreviewKeyDown;

            SimpleAnswerHolder answerObjects = GetAndLoadAnswerHolder();

            QuestionBase.UpdateCommentBox(Comment, answerObjects.Comment);

            this.SkipButton.IsChecked = answerObjects.Answer.IsSkipped;
            if (answerObjects.Answer.IsAnswered)
            {
                this.YesButton.IsChecked = answerObjects.Answer.AnswerAsBoolean;
                this.NoButton.IsChecked = !answerObjects.Answer.AnswerAsBoolean;
            }
        }

        #endregion

        #region Properties

        private protected override QuestionBase Predecessor
        {
            get { return new Question2(this.QuestionParameters); }
        }

        private protected override QuestionBase Successor
        {
            get { return new Question4(this.QuestionParameters); }
        }

        #endregion

        /// <summary>
        /// Positions passed as the last argument to GetGivenQuestionsEntry to select the answer
        /// entry and the comment entry.
        /// </summary>
        internal enum QuestionIndex
        {
            Answer = 4,
            Comment = 5
        }

        #region Methods

        /// <summary>
        /// Reads the whole document text of the comment box. Only non-blank text is stored, so an
        /// empty or whitespace-only box leaves any earlier AnswerAsText and IsComment in the entry
        /// unchanged.
        /// </summary>
        private void AppendToComment(QuestionsEntry currentQuestion)
        {
            string text = new TextRange(Comment.Document.ContentStart, Comment.Document.ContentEnd).Text;
            if (!String.IsNullOrWhiteSpace(text))
            {
                currentQuestion.IsComment = true;
                currentQuestion.AnswerAsText = text;
            }
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            // Going back also runs through NextQuestion, so the comment is saved and the key
            // handler removed before Question2 is loaded.
            NextQuestion(Predecessor);
        }


        private void Button_Click_No(object sender, RoutedEventArgs e)
        {
            SimpleAnswerHolder answerObjects = GetAndLoadAnswerHolder();
            answerObjects.Answer.IsAnswered = true;
            answerObjects.Answer.AnswerAsBoolean = false;
            // IsSkipped is derived from IsAnswered, which was just set to true, so it becomes
            // false.
            answerObjects.Answer.IsSkipped = !answerObjects.Answer.IsAnswered;
            AppendToComment(answerObjects.Comment);
            NextQuestion(Successor);
        }

        /// <summary>
        /// Not relevant is stored as a skip: IsAnswered false gives IsSkipped true, and
        /// AnswerAsBoolean keeps its previous value.
        /// </summary>
        private void Button_Click_NotRelevant(object sender, RoutedEventArgs e)
        {
            SimpleAnswerHolder answerObjects = GetAndLoadAnswerHolder();
            answerObjects.Answer.IsAnswered = false;
            answerObjects.Answer.IsSkipped = !answerObjects.Answer.IsAnswered;
            AppendToComment(answerObjects.Comment);
            NextQuestion(Successor);
        }

        private void Button_Click_Yes(object sender, RoutedEventArgs e)
        {
            SimpleAnswerHolder answerObjects = GetAndLoadAnswerHolder();
            answerObjects.Answer.IsAnswered = true;
            answerObjects.Answer.AnswerAsBoolean = true;
            answerObjects.Answer.IsSkipped = !answerObjects.Answer.IsAnswered;
            AppendToComment(answerObjects.Comment);
            NextQuestion(Successor);
        }

        public override void ElementHost_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Typing in the comment box must not trigger the J, N or S shortcuts.
            if (Comment.IsFocused)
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

        internal static SimpleAnswerHolder GetAndLoadAnswerHolder()
        {
            SimpleAnswerHolder answerObjects = new SimpleAnswerHolder
            {
                Answer = QuestionHelper.GetGivenQuestionsEntry(NodeType.Question, 0, (int)QuestionIndex.Answer),
                Comment = QuestionHelper.GetGivenQuestionsEntry(NodeType.Question, 0, (int)QuestionIndex.Comment)
            };
            return answerObjects;
        }

        /// <summary>
        /// Returns the id wrapped in an XML element; for example, id ABC123 gives
        /// &lt;archiveInformationPackageID&gt;ABC123&lt;/archiveInformationPackageID&gt;. A null
        /// index or an empty id gives the self-closing empty element instead. GetArchiveIndexFromDb
        /// is called again for each use, up to three times, rather than kept in a variable.
        /// </summary>
        private static string GetArchiveinformationpackageid()
        {
            NavigationData data = NavigationData.Instance;
            if (data.GetArchiveIndexFromDb() != null && !String.IsNullOrEmpty(data.GetArchiveIndexFromDb().ArchiveInformationPackageId))
            {
                return "<archiveInformationPackageID>" + data.GetArchiveIndexFromDb().ArchiveInformationPackageId +
                       "</archiveInformationPackageID>";
            }
            else
            {
                return "<archiveInformationPackageID/>";
            }
        }


        private void InitializeRichTextbox()
        {
            // The snippet is highlighted as XML by an RTF engine. The source text comes from
            // QuestionHelper.ExecuteMultipleTimes, which is handed the builder and the count 3,
            // and CleanMarkup then post-processes the RTF.
            var highlighter = new Highlighter(new RtfEngine());
            var highlightedText = highlighter.Highlight("XML", QuestionHelper.ExecuteMultipleTimes(GetArchiveinformationpackageid, 3));
            highlightedText = QuestionHelper.CleanMarkup(highlightedText);
            // The existing blocks are cleared first, so the RTF loaded into the selection becomes
            // the whole document.
            RichTextBox.Document.Blocks.Clear();


            // Selection.Load reads from a stream, so the RTF string is turned into bytes with the
            // system default encoding.
            using (var ms = new MemoryStream(Encoding.Default.GetBytes(highlightedText)))
            {
              this. RichTextBox.Selection.Load(ms, DataFormats.Rtf);
            }

            // Font size 22 and a centred baseline are applied to the entire loaded text,
            // overriding what the RTF set, before the box is made read-only.
            RichTextBox.SelectAll();
            var textRange = new TextRange(RichTextBox.Document.ContentStart, RichTextBox.Document.ContentEnd);

            textRange.ApplyPropertyValue(Control.FontSizeProperty, "22");
            textRange.ApplyPropertyValue(Run.BaselineAlignmentProperty, BaselineAlignment.Center);
            this.RichTextBox.IsReadOnly = true;
        }

        internal override void NextCategory()
        {
            return;
        }

        private void NextPage_Click(object sender, RoutedEventArgs e)
        {
            NextQuestion(Successor);
        }

        internal override void NextQuestion(QuestionBase aQuestion)
        {
            // Buttons are disabled during the switch. The key handler is removed before the next
            // page is loaded, because that page subscribes its own.
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton> { this.PrevButton, this.NextButton }, false);
            this.QuestionParameters.ElementHost.PreviewKeyDown -= ElementHost_PreviewKeyDown;
            // The comment text is saved while this page's box still exists, before LoadNewQuestion
            // replaces the page.
            QuestionHelper.SetCommentIfNotEmpty(this.Comment, GetAndLoadAnswerHolder().Comment);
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

        #endregion
    }
}
