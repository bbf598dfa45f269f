/*
 * Shows one yes/no question beside a read-only text panel built from the archive period in the
 * navigation data, and records the answer plus a free-text comment. The constructor builds the
 * period fragment, loads it as RTF into RichTextBox, hooks the host's key handler and restores any
 * earlier answer and comment. The yes, no and skip handlers write flags into the entries returned
 * by GetAndLoadAnswerHolder, store a non-blank comment and move on to Question5, while the back
 * button loads Question3. Both navigation paths unhook the key handler before LoadNewQuestion, so
 * the replaced page no longer reacts to keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using Castle.Core.Internal;
using Telvevio.DomainEntities.Navigation;
using Prinonia.UI.Wpf.Common;
using Prinonia.UI.Wpf.Workflow.Navigation;


namespace Prinonia.UI.Wpf.Workflow
{
    public partial class Question4 : QuestionBase
    {

        #region ADefault stuff
        public Question4(QuestionParameters qp)
            : base(qp)
        {
            // Required to initialize variables
            InitializeComponent();
            QuestionHelper.InitializeFieldsAndViewer(this, false, false);

            var xmlCinetextqTemp = QuestionHelper.ExecuteMultipleTimes(GetArchiveInformationPackageID, 3);
            // The result is read as RTF by InitiateRichTExtBox, so whatever
            // SetupHighlightingString returns must be RTF text for the panel to show it.
            string xmlCinetext = QuestionHelper.SetupHighlightingString(xmlCinetextqTemp);

            // The handler is removed again in NextQuestion and BackButton_Click. Without that
            // removal, this page would keep answering keys after it has been replaced.
            QuestionParameters.ElementHost.PreviewKeyDown += ElementHost_PreviewKeyDown;

            // The stream is only needed while the RichTextBox loads, so it is released right after
            // InitiateRichTExtBox returns.
            var stream = new MemoryStream(Encoding.Default.GetBytes(xmlCinetext));
            InitiateRichTExtBox(stream);
            stream.Dispose();
            var answerHolder = GetAndLoadAnswerHolder();

            //Load History
            SkipButton.IsChecked = answerHolder.Answer.IsSkipped;
            // Yes and No are only set for an answered entry. A skipped or fresh entry leaves both
            // at their markup default.
            if (answerHolder.Answer.IsAnswered)
            {
                YesButton.IsChecked = answerHolder.Answer.AnswerAsBoolean;
                NoButton.IsChecked = !answerHolder.Answer.AnswerAsBoolean;
            }
            if (answerHolder.Comment.IsComment)
            {
                // Existing blocks are cleared first, so the restored comment replaces what the box
                // holds instead of extending it.
                Comment.Document.Blocks.Clear();
                Comment.AppendText(answerHolder.Comment.AnswerAsText);       
            }
           

        }
        #endregion

        #region Overidable methods
        // Return the successor if pressing the forwards arrow
        private protected override QuestionBase Successor
        {
            // Every read builds a new Question5, whose constructor hooks its own key handler. The
            // button handlers read this property before NextQuestion unhooks this page's handler.
            get { return new Question5(QuestionParameters); }
        }
        #endregion

        #region Predecessor methods
        // Return the predecessor if pressing the backwards arrow
        private protected override QuestionBase Predecessor
        {
            // Likewise, each read builds a new Question3.
            get { return new Question3(QuestionParameters); }
        }
        #endregion

        #region Interface methods
        internal override void NextQuestion(NodeEntry nextNode)
        {
        }
        #endregion


        #region Miscellaneous methods

        #region "BP-Specific"
        /// <summary>
        /// Builds an XML fragment from the archive index. When either period field is non-empty,
        /// both tags are written: a start of "A" and an empty end give
        /// "&lt;archivePeriodStart&gt;A&lt;/archivePeriodStart&gt;\r\n&lt;archivePeriodEnd&gt;&lt;/archivePeriodEnd&gt;".
        /// With no index, or both fields null or empty, only the self-closing start tag is
        /// returned. GetArchiveIndexFromDb is called again for each field read.
        /// </summary>
        private static string GetArchiveInformationPackageID()
        {
            NavigationData instance = NavigationData.Instance;
            if (instance.GetArchiveIndexFromDb() != null)
            {
                if (!String.IsNullOrEmpty(instance.GetArchiveIndexFromDb().ArchivePeriodStart)
                    || !String.IsNullOrEmpty(instance.GetArchiveIndexFromDb().ArchivePeriodEnd))
                {

                    return "<archivePeriodStart>" + instance.GetArchiveIndexFromDb().ArchivePeriodStart +
                           "</archivePeriodStart>\r\n<archivePeriodEnd>" +
                           instance.GetArchiveIndexFromDb().ArchivePeriodEnd + "</archivePeriodEnd>";
                }
            }
            return "<archivePeriodStart/>";
        }


        #endregion

        #region "RichTextBox: specifics"

        #region "Messages Tab: xmlCinetext"
        private void InitiateRichTExtBox(Stream stream)
        {
            RichTextBox.IsReadOnly = true;
            RichTextBox.Document.Blocks.Clear();
            // Loading through Selection right after Clear puts the RTF into the now-empty
            // document, so no earlier content remains beside it.
            RichTextBox.Selection.Load(stream, System.Windows.DataFormats.Rtf);

            // The range spans the whole document, so the font size of 22 and the centred baseline
            // override whatever the RTF set.
            TextRange text = new TextRange(RichTextBox.Document.ContentStart, RichTextBox.Document.ContentEnd);
            text.ApplyPropertyValue(FontSizeProperty, "22");
            text.ApplyPropertyValue(Inline.BaselineAlignmentProperty, BaselineAlignment.Center);
        }
        #endregion
        #endregion

        #region "GUI: Buttons yes, no and undecided"
        private void Button_Click_Yes(object sender, RoutedEventArgs e)
        {
            SimpleAnswerHolder ansHolder = GetAndLoadAnswerHolder();
            ansHolder.Answer.IsAnswered = true;
            // IsAnswered was just set to true, so this always stores false.
            ansHolder.Answer.IsSkipped = !ansHolder.Answer.IsAnswered;
            ansHolder.Answer.AnswerAsBoolean = true;
            // The comment is copied into its entry before navigation replaces the page.
            AppendToComment(ansHolder.Comment);

            NextQuestion(Successor);

        }

        private void Button_Click_No(object sender, RoutedEventArgs e)
        {
            SimpleAnswerHolder ansHolder = GetAndLoadAnswerHolder();
            ansHolder.Answer.IsAnswered = true;
            ansHolder.Answer.AnswerAsBoolean = false;
            ansHolder.Answer.IsSkipped = false;
            AppendToComment(ansHolder.Comment);

            NextQuestion(Successor);

        }

        /// <summary>
        /// Skip marks the entry as skipped and not answered, and leaves AnswerAsBoolean as it was
        /// stored.
        /// </summary>
        private void Button_Click_NotReadable(object sender, RoutedEventArgs e)
        {
            SimpleAnswerHolder ansHolder = GetAndLoadAnswerHolder();
            ansHolder.Answer.IsAnswered = false;
            ansHolder.Answer.IsSkipped = true;
            AppendToComment(ansHolder.Comment);

            NextQuestion(Successor);
        }

        #region "Helpers"

        /// <summary>
        /// Only a comment with visible text is stored. A blank box leaves IsComment and
        /// AnswerAsText as they were, so clearing the box does not erase an earlier comment through
        /// this path.
        /// </summary>
        private void AppendToComment(QuestionsEntry currentQuestion)
        {
            var range = new TextRange(Comment.Document.ContentStart, Comment.Document.ContentEnd);
            string CommentText = range.Text;
            if (!String.IsNullOrWhiteSpace(CommentText))
            {
                currentQuestion.IsComment = true;
                currentQuestion.AnswerAsText = CommentText;
            }
        }

        #endregion

        #endregion

        #region "Previous, next, next element "
        private void NextPage_Click(object sender, RoutedEventArgs e)
        {
            NextQuestion(Successor);
        }

        internal override void NextCategory()
        {

        }

        internal override void NextQuestion(QuestionBase question)
        {
            QuestionParameters.ElementHost.PreviewKeyDown -= ElementHost_PreviewKeyDown;
            // This runs while this page's Comment box still holds the text, before LoadNewQuestion
            // replaces the page.
            QuestionHelper.SetCommentIfNotEmpty(Comment, GetAndLoadAnswerHolder().Comment);
            LoadNewQuestion(question, QuestionParameters);
            
        }

        #endregion

        #region "Back button"
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            // Prev and Next are turned off for the load and back on afterwards. Unlike
            // NextQuestion, this path hands no comment to QuestionHelper.
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton>() { PrevButton, NextButton }, false);
            QuestionParameters.ElementHost.PreviewKeyDown -= ElementHost_PreviewKeyDown;
            LoadNewQuestion(Predecessor, QuestionParameters);
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton>() { PrevButton, NextButton }, true);
        }
        #endregion

        #region "Print"
        private void PrintButton_OnClick(object sender, RoutedEventArgs e)
        {
            PrintOut();
        }
        #endregion



        #region "Embrace handler: loading previous answers"

        /// <summary>
        /// Builds a fresh holder on every call from node type SubmissionAgreement, index 0. The
        /// answer comes from position 6 and the comment from position 7, as set in QuestionIndex.
        /// The handlers call this again each time instead of keeping one holder.
        /// </summary>
        internal static SimpleAnswerHolder GetAndLoadAnswerHolder()
        {
            
            return new SimpleAnswerHolder
                       {
                           Answer =

                               QuestionHelper.GetGivenQuestionsEntry(NodeType.SubmissionAgreement
                               , 0,
                                                                     (int) QuestionIndex.Answer),
                           Comment = QuestionHelper.GetGivenQuestionsEntry(NodeType.SubmissionAgreement
                               , 0,
                                                                           (int) QuestionIndex.Comment)
                       };
        }
        #endregion

        /// <summary>
        /// These are positions 6 and 7 in the submission agreement entries; Question5 uses 8 and 9
        /// for its own entries.
        /// </summary>
        internal enum QuestionIndex
        {
            Answer=6,
            Comment=7
        }

        public override void ElementHost_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {


            // Keys are ignored while Comment has focus, so letters such as J, N or S typed there
            // go into the comment instead of answering.
            if (!Comment.IsFocused)
            {
                switch (e.KeyCode)
                {
                    // Each shortcut raises the button's Click event, so it runs the same handler
                    // as a mouse click. J is the yes key.
                    case System.Windows.Forms.Keys.J:
                        YesButton.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                        break;
                    case System.Windows.Forms.Keys.N:
                        NoButton.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                        break;
                    case System.Windows.Forms.Keys.S:
                        SkipButton.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                        break;
                    case System.Windows.Forms.Keys.Right:
                        NextButton.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                        break;
                    case System.Windows.Forms.Keys.Left:
                        PrevButton.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                        break;
                    default:
                        break;
                }
            }
        }

        #region "Spintax"
        /// <summary>
        /// Turns the &amp;gt; and &amp;lt; entities back into angle brackets and drops escaped
        /// braces, so "\{&amp;lt;a&amp;gt;\}" becomes "&lt;a&gt;".
        /// </summary>
        private static string CleanMarkup(string highlightedCode)
        {
            highlightedCode = highlightedCode.Replace("&gt;", ">");
            highlightedCode = highlightedCode.Replace("&lt;", "<");
            highlightedCode = highlightedCode.Replace(@"\{", "");
            highlightedCode = highlightedCode.Replace(@"\}", "");
            return highlightedCode;
        }
        #endregion

        #endregion
    }
}
