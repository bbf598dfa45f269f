/*
 * Walks the user through the context documents after the first one, one at a time, recording for
 * each whether it is readable and as expected, plus an optional comment. The constructor counts
 * the document nodes, moves a skipped enumerator of database documents to its first item, and
 * fills the labels, check boxes and comment from stored answers. Continuing, by button or the J
 * key, writes the check boxes back as inverted booleans into the entries at index documentNo - 1,
 * then calls NextDocument, which shows the next document in the popup viewer and restores its
 * answers. Once the enumerator is exhausted, control passes to Question9; going back replaces the
 * page with Question7.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using Telvevio.DomainEntities.ContextDocumentationIndex;
using Telvevio.DomainEntities.Navigation;

namespace Prinonia.UI.Wpf.Workflow
{
    /// <summary>
    /// Interaction logic for Question8.xaml
    /// </summary>
    public partial class Question8
    {
        /// <summary>
        /// Total number of context document nodes, including the skipped first one; it is set once
        /// in the constructor and shown as the denominator in the labels.
        /// </summary>
        private readonly int documentCount;

        /// <summary>
        /// Database documents after the first, advanced only through FindNextDocument so that
        /// documentNo stays in step with Current.
        /// </summary>
        private readonly IEnumerator<ContextDocumentationDocument> documents;
        /// <summary>
        /// One-based position of the current document among all context documents; it starts at
        /// the skipped first document, so the first document reached here is number 2 and uses
        /// entry index 1, the node built from it.
        /// </summary>
        private int documentNo = 1;

        public Question8(QuestionParameters qp) : base(qp)
        {
            InitializeComponent();
            QuestionHelper.InitializeFieldsAndViewer(this, false, true);
            QuestionParameters.ElementHost.PreviewKeyDown += ElementHost_PreviewKeyDown;
            var contextNodeEntries = navigationData.GetContextDocumentNodes().Skip(1);

            // A readonly int starts at 0, so this branch always runs here. Adding one back for the
            // skipped node gives the full count: four nodes give Skip(1).Count() = 3, so
            // documentCount is 4. With no nodes at all the result is still 1.
            if (documentCount == 0)
            {
                documentCount = contextNodeEntries.Count() + 1;
            }

            documents =
                navigationData.GetContextDocumentationDocumentFromDb(true).Skip(1).GetTwoWayEnumerator();

            // When no document follows the first, the details, check boxes and comment are left as
            // the XAML set them.
            if (FindNextDocument())
            {
                SetDocumentDetails(documents?.Current);
                // The entry index is documentNo - 1, so after the first move this reads the
                // answers stored at index 1.
                var docQuestionHolder = GetQuestionsWithValues(documentNo - 1);
                SetControlsToEntryValue(docQuestionHolder.Readable, docQuestionHolder.Expected);
                UpdateComment(docQuestionHolder.Comment);
            }
        }

        /// <summary>
        /// Built fresh on each access; BackButton_Click creates its own Question7 rather than using
        /// this property.
        /// </summary>
        private protected override QuestionBase Predecessor => new Question7(QuestionParameters, true);

        private protected override QuestionBase Successor => new Question9(QuestionParameters);

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            // The buttons are disabled while the host's child is swapped and re-enabled
            // afterwards.
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton>
            {
                PrevButton, NextButton
            },false);
            // Unsubscribing before the swap stops the shared ElementHost from routing keys to this
            // page once it is replaced; without it, each visit would leave another live handler
            // behind.
            QuestionParameters.ElementHost.PreviewKeyDown -= ElementHost_PreviewKeyDown;
            QuestionParameters.ElementHost.Child = new Question7(QuestionParameters, true);
            QuestionParameters.ElementHost.AutoSize = true;
            QuestionParameters.ElementHost.Dock    = DockStyle.Fill;
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton>
            {
                PrevButton, NextButton
            },true);
        }

        private void Button_Click_Continue(object sender, RoutedEventArgs e)
        {
            //Find the current questions
            var readableEntry =
                QuestionHelper.GetGivenQuestionsEntry(NodeType.ContextDocumentationReadable, documentNo - 1,
                    (int) QuestionIndex.Readable);
            var expectedEntry =
                QuestionHelper.GetGivenQuestionsEntry(NodeType.ContextDocumentationReadable, documentNo - 1,
                    (int) QuestionIndex.Expected);
            var commentEntry =
                QuestionHelper.GetGivenQuestionsEntry(NodeType.ContextDocumentationReadable, documentNo - 1,
                    (int) QuestionIndex.Comment);

            // Both entries are marked answered even if the check boxes were never touched, so a
            // later visit restores them.
            readableEntry.IsAnswered = true;
            expectedEntry.IsAnswered = true;

            // The stored value is the inverse of the check box. Checked gives false and unchecked
            // gives true. An indeterminate (null) box also gives true, because the lifted ! keeps
            // null and ?? then supplies true.
            readableEntry.AnswerAsBoolean = !ReadableCheckBox.IsChecked ?? true;
            expectedEntry.AnswerAsBoolean = !CorrectCheckBox.IsChecked ?? true;

            QuestionHelper.SetCommentIfNotEmpty(Comment, commentEntry);

            // On the last document this moves on to Question9.
            NextDocument();
        }

        public override void ElementHost_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // While the comment box has focus, keys go to the text, so typing J, K or L there does
            // not trigger the shortcuts.
            if (Comment.IsFocused)
            {
                return;
            }
            switch (e.KeyCode)
            {
                case Keys.J:
                    Button_Click_Continue(sender, new RoutedEventArgs());
                    break;
                case Keys.L:
                    // Negating a bool? leaves an indeterminate box as null.
                    ReadableCheckBox.IsChecked = !ReadableCheckBox.IsChecked;
                    break;
                case Keys.K:
                    CorrectCheckBox.IsChecked = !CorrectCheckBox.IsChecked;
                    break;
                case Keys.Right:
                    // Right goes straight to Question9 without saving the current check boxes or
                    // comment.
                    NextPage_Click(sender, new RoutedEventArgs());
                    break;
                case Keys.Left:
                    BackButton_Click(sender, new RoutedEventArgs());
                    break;
            }
        }

        private bool FindNextDocument()
        {
            // documentNo is incremented only after a successful move, so it never counts past the
            // last document.
            if (!documents.MoveNext())
            {
                return  false;
            }
            documentNo ++;
            return true;
        }

        private static DocQuestionHolder GetQuestionsWithValues(int docNo)
        {
            // The local names are crossed, but the holder ends up consistent: Expected receives
            // the entry at QuestionIndex.Expected and Readable the one at QuestionIndex.Readable.
            var readableEntry =
                QuestionHelper.GetGivenQuestionsEntry(NodeType.ContextDocumentationReadable, docNo, (int) QuestionIndex.Expected);
            var commentEntry =
                QuestionHelper.GetGivenQuestionsEntry(NodeType.ContextDocumentationReadable, docNo, (int) QuestionIndex.Comment);
            var expectedEntry =
                QuestionHelper.GetGivenQuestionsEntry(NodeType.ContextDocumentationReadable, docNo, (int) QuestionIndex.Readable);
            return new DocQuestionHolder{Expected = readableEntry , Comment = commentEntry, Readable = expectedEntry};
        }

        internal override void NextCategory()
        {
            
        }

        private void NextDocument()
        {
            if (FindNextDocument())
            {
                // Restores the controls the same way SetControlsToEntryValue does, using the new
                // entry index.
                var readableEntry =
                    QuestionHelper.GetGivenQuestionsEntry(NodeType.ContextDocumentationReadable, documentNo - 1, (int)QuestionIndex.Readable);

                var expectedEntry =
                    QuestionHelper.GetGivenQuestionsEntry(NodeType.ContextDocumentationReadable, documentNo - 1, (int) QuestionIndex.Expected);
                //Sets YES if previously answered
                if (readableEntry != null)
                {
                    YesButton.IsChecked = readableEntry.IsAnswered;
                }
                //Sets checkboxes if answered
                if (readableEntry != null &&
                    (readableEntry.IsAnswered || expectedEntry.IsAnswered))
                {
                    ReadableCheckBox.IsChecked = !readableEntry.AnswerAsBoolean;
                    CorrectCheckBox.IsChecked = !expectedEntry.AnswerAsBoolean;
                }
                else
                {
                    ReadableCheckBox.IsChecked = false;
                    CorrectCheckBox.IsChecked = false;
                }
                //Gets document with path
                var docViewer = new DocViewer(QuestionParameters.DocPath.Invoke(),documents.Current, true);
                QuestionParameters.ThePopupElementHost.Child = docViewer;
                //Loads the image to the viewer
                QuestionHelper.LoadImageToControl(docViewer.FlowDocumentViewer,
                    documents.Current?.GetAFullPath(QuestionParameters.DocPath.Invoke()));
                //Gets details and sets them
                SetDocumentDetails(documents.Current);
                //Sets the page count
                docViewer.FlowDocumentViewer.SetPageCount();
                QuestionHelper.OpenWindowIfClosed();
                var commentEntry= QuestionHelper.GetGivenQuestionsEntry(NodeType.ContextDocumentationReadable,
                    documentNo - 1, (int)QuestionIndex.Comment);

                //Shows the comment of the next document
                Comment.Document.Blocks.Clear();
                if (commentEntry.IsAnswered)
                {
                    Comment.AppendText(commentEntry.AnswerAsText);
                }
            }
            else
            {
                // No documents remain, so the workflow leaves this page.
                NextQuestion(Successor);
            }
        }

        private void NextPage_Click(object sender, RoutedEventArgs e)
        {
            //Goes to question 9
            NextQuestion(Successor);
        }

        internal override void NextQuestion(QuestionBase aQuestion)
        {
            // As in BackButton_Click, the key handler is detached before loading so that only the
            // new page reacts to the shared host's keys.
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton>
            {
                PrevButton, NextButton
            }, false);

            QuestionParameters.ElementHost.PreviewKeyDown -= ElementHost_PreviewKeyDown;
            LoadNewQuestion(aQuestion, QuestionParameters);

            GUIHelper.EnableOrDisableButtons(new List<ToggleButton>
            {
                PrevButton, NextButton
            }, true);
        }

        internal override void NextQuestion(NodeEntry nextNode)
        {
            
        }

        private void OpretTilbagesvarButton_OnClick(object sender,RoutedEventArgs e)
        {
            PrintOut();
        }

        private void SetControlsToEntryValue(QuestionsEntry entryReadable, QuestionsEntry entryExpected)
        {
            //Sets YES if previously answered
            if (entryReadable != null)
            {
                // YesButton is set only when a readable entry exists; otherwise it keeps its
                // current state.
                YesButton.IsChecked = entryReadable.IsAnswered;
            }
            //Sets checkboxes if answered
            if (entryReadable != null &&
                (entryReadable.IsAnswered || entryExpected.IsAnswered))
            {
                // Inverts the stored booleans back to check-box state, so a saved true shows as
                // unchecked and a saved false as checked.
                ReadableCheckBox.IsChecked = !entryReadable.AnswerAsBoolean;
                CorrectCheckBox.IsChecked = !entryExpected.AnswerAsBoolean;
            }
            else
            {
                ReadableCheckBox.IsChecked = false;
                CorrectCheckBox.IsChecked = false;
            }
        }

        private void SetDocumentDetails(ContextDocumentationDocument currentContextDocumentationDocument)
        {
            // documentNo already counts the skipped first document. For example, the first shown
            // document with four nodes reads "2/4".
            var numberOutOfNumberText = $"{documentNo}/{documentCount}";
            TitleLabel.Content = $"Kontektsdokument {numberOutOfNumberText} har titlen:";
            DateLabel.Content = $"Kontektsdokument {numberOutOfNumberText} har datoen:";
            DescriptionLabel.Content = $"Kontektsdokument {numberOutOfNumberText} har beskrivelsen:";

            // A null or empty title, date or description shows "N/A".
            TitleTextBlock.Text = !string.IsNullOrEmpty(currentContextDocumentationDocument.DocumentTitle) ? currentContextDocumentationDocument.DocumentTitle : "N/A";
            DateTextBlock.Text = !string.IsNullOrEmpty(currentContextDocumentationDocument.DocumentDate) ? currentContextDocumentationDocument.DocumentDate : "N/A";
            DescriptionTextBlock.Text = !string.IsNullOrEmpty(currentContextDocumentationDocument.DocumentDescription) ? currentContextDocumentationDocument.DocumentDescription : "N/A";
        }

        private void UpdateComment(QuestionsEntry commentEntry)
        {
            // AppendText adds to existing content, so the box is emptied before the stored answer
            // is written.
            Comment.Document.Blocks.Clear();
            if (commentEntry.IsAnswered)
            {
                Comment.AppendText(commentEntry.AnswerAsText);
            }
        }

        /// <summary>
        /// Slots for the three answers kept per document. Each value is cast to int and passed as
        /// the question index to GetGivenQuestionsEntry, alongside the document's entry index.
        /// </summary>
        internal enum QuestionIndex
        {
            Readable = 0,
            Expected = 1,
            Comment = 2
        }
    }
}
