using log4net;
using Telvevio.DomainEntities.Navigation;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Windows.Forms.Integration;
using Prinonia.UI.Wpf.Workflow.Annotations;
using Prinonia.UI.Wpf.Workflow.Navigation.ViewModel;
using Prinonia.UI.Wpf.Workflow.Navigation;
using Highlight.Engines;
using System.Windows.Forms;
using RichTextBox = System.Windows.Controls.RichTextBox;

namespace Prinonia.UI.Wpf.Workflow
{
    public static class QuestionHelper
    {
        public enum ListBoxItemNames
        {
            Names = 0,
            NamesInXML,
            NamesInAfleveringsbestemmelse,
            NamesInBoth
        }

        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        internal static PopupWindow popupWindow;

        private static void AddSimpleQuestions(List<string> res)
        {
            // Sub-questions are read at even indexes only (0, 2, 4 and so on), so Q1 maps to index
            // 0 and Q7 to index 12.
            if (GetGivenQuestionsEntry(NodeType.Processes, 0, 0)?.IsAnswered != true) res.Add("Q1");
            if (GetGivenQuestionsEntry(NodeType.Processes, 0, 2)?.IsAnswered != true) res.Add("Q2");
            if (GetGivenQuestionsEntry(NodeType.Processes, 0, 4)?.IsAnswered != true) res.Add("Q3");
            if (GetGivenQuestionsEntry(NodeType.Processes, 0, 6)?.IsAnswered != true) res.Add("Q4");
            // A sub-question missing from the tree counts as unanswered. Q5 to Q7 also count as
            // missing when answered "no", so only a true answer clears them.
            if (GetGivenQuestionsEntry(NodeType.Processes, 0, 8)?.IsAnswered != true || !GetGivenQuestionsEntry(NodeType.Processes, 0, 8).AnswerAsBoolean) res.Add("Q5");
            if (GetGivenQuestionsEntry(NodeType.Processes, 0, 10)?.IsAnswered != true || !GetGivenQuestionsEntry(NodeType.Processes, 0, 10).AnswerAsBoolean) res.Add("Q6");
            if (GetGivenQuestionsEntry(NodeType.Processes, 0, 12)?.IsAnswered != true || !GetGivenQuestionsEntry(NodeType.Processes, 0, 12).AnswerAsBoolean) res.Add("Q7");
        }

        private static void CheckObjectForNull([CanBeNull] object someObject)
        {
            if (someObject == null) throw new ArgumentNullException(nameof(someObject));
        }

        /// <summary>
        /// Removes all the } signs from the given text.
        /// </summary>
        /// <param name="highlightedCode">The highlighted code.</param>
        /// <returns></returns>
        public static string CleanMarkup(string highlightedCode)
        {
            highlightedCode = highlightedCode.Replace("&gt;", ">");
            highlightedCode = highlightedCode.Replace("&lt;", "<");
            highlightedCode = highlightedCode.Replace("\\{", "");
            highlightedCode = highlightedCode.Replace("\\}", "");
            return highlightedCode;
        }

        /// <summary>
        /// For when running methods that needs to check if they have executed succesfully
        /// </summary>
        /// <param name="currentMethod">The method needing checking</param>
        /// <param name="noOfTries">The number of times you want it to check before throwing an exception</param>
        /// <returns></returns>
        public static string ExecuteMultipleTimes(Func<string> currentMethod, int noOfTries = 3)
        {
            // Placeholder so the final throw has something to raise when noOfTries starts at zero
            // or below and the delegate never runs.
            Exception exception = new ApplicationException();
            // Each failure uses up one try; the first successful call returns at once, so with the
            // default of 3 the delegate runs at most three times.
            while (noOfTries > 0)
            {
                try
                {
                    return currentMethod.Invoke();
                }
                catch (Exception e)
                {
                    exception = e;
                    noOfTries--;
                }
            }

            // Only the last failure is rethrown, and rethrowing it this way replaces its original
            // stack trace.
            throw exception;
        }
        private static IEnumerable<NodeEntry> GetAllChildNodes(NodeEntry node)
        {
            // Breadth-first walk: the starting node itself is never yielded, only its descendants,
            // level by level.
            if (!node.Children.Any()) yield break;

            var queue = new Queue<NodeEntry>(node.Children);

            while (queue.Count > 0)
            {
                var subNode = queue.Dequeue();
                yield return subNode;
                if (subNode.Children.Any())
                {
                    foreach (var nodeEntry in subNode.Children)
                    {
                        queue.Enqueue(nodeEntry);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the get given questions entry finds the parent node and returns the given node parentnode
        /// </summary>
        /// <param name="nodeType"></param>
        /// <param name="questionNo"></param>
        /// <param name="subQuestionNo"></param>
        /// <returns></returns>
        public static QuestionsEntry GetGivenQuestionsEntry(NodeType nodeType, int questionNo, int subQuestionNo)
        {
            // Builds and loads a new navigation model on every call, so repeated lookups redo that
            // load each time.
            var navigationStuff = new NavigationViewModel();
            navigationStuff.Load();


            var nodeEntry = navigationStuff.NavigationNodes;

            try
            {
                // Any missing node or out-of-range index ends up in the catch below, so callers
                // get null rather than an exception and must check for it.
                return NavigationData.FindNodeById(nodeEntry.First().Parent, nodeType).Children[questionNo].Questions[subQuestionNo];
            }
            catch(Exception e)
            {
                Log.Error(e);
                return null;
            }
        }


        public static QuestionsEntry GetGivenQuestionsEntry(NodeType nodeType, int groupWithIndex)
        {
            return GetGivenQuestionsEntry(nodeType, 0, groupWithIndex);
        }

        public static ImageTypeEnum GetImageType(FileSystemInfo pathToFile)
        {
            // Matching is on the upper-cased extension, so ".tif", ".TIF" and ".Tiff" all map to
            // Tiff.
            switch (pathToFile.Extension.ToUpper(CultureInfo.CurrentCulture))
            {
                case ".JP2":
                    return ImageTypeEnum.Jp2000;
                case ".TIFF":
                case ".TIF":
                    return ImageTypeEnum.Tiff;
                default:
                    return ImageTypeEnum.UnKnown;
            }
        }

        public static IList<QuestionsEntry> GetQuestionsEntries()
        {
            var navigationStuff = new NavigationViewModel();
            navigationStuff.Load();
            // Relies on the third top-level navigation node and its first child; fewer nodes or no
            // children makes this throw.
            return navigationStuff.NavigationNodes.ToList()[2].Children.First().Questions;
        }

        /// <summary>
        /// Uses the get given question entry finds the parent node and returns the given node parentnode
        /// </summary>
        /// <param name="nodeType"></param>
        /// <param name="questionNo"></param>
        /// <returns></returns>
        public static QuestionsEntry GetQuestionsEntry(NodeType nodeType, int questionNo, int subQuestionNo, int subSubQuestionNo)
        {
            var navigationStuff = new NavigationViewModel();
            navigationStuff.Load();
            var nodeEntry = navigationStuff.NavigationNodes.ToList();

            try
            {
                // The node type's numeric value is used as an index into the top-level node list,
                // so the enum order has to match the order of those nodes.
                return nodeEntry[(int)nodeType].Children[questionNo].Children[subQuestionNo].Questions[subSubQuestionNo];
            }
            catch (Exception e)
            {
                Log.Error(e);
                return null;
            }
        }

        internal static IList<QuestionsEntry> GetSubmissionAgreementQuestion()
        {
            // Returns null instead of throwing when there are no submission agreement nodes or the
            // list is empty.
            return NavigationData.Instance.GetSubmissionAgreementNodes()?.FirstOrDefault()?.Questions;
        }

        /// <summary>
        /// Checks against all the nodes and makes sure they have questions that have been asked
        /// </summary>
        /// <returns>Returns a list of string names of questions that haven't been asked</returns>
        public static List<string> GetUnanswered()
        {
            var res = new List<string>();
            AddSimpleQuestions(res);

            #region Q8

            // Becomes true when any sibling question in the Q8 group is still unanswered; the name
            // does not reflect that.
            var hasAnsweredManyOrFew = false;
            var q8Index = 0;
            // Errors while walking the Q8 nodes are swallowed, so a broken tree just leaves Q8 off
            // the list.
            try
            {
                var nodesEntries = GetGivenQuestionsEntry(NodeType.Processes, q8Index, 0)?.Node?.Parent?.Children;

                if (nodesEntries != null)
                    foreach (var src in nodesEntries)
                    {
                        var question = src.Questions.First();
                        if (!question.IsAnswered)
                        {
                            hasAnsweredManyOrFew = true;
                            break;
                        }

                        q8Index++;
                    }
            }
            catch
            {
            }

            if (hasAnsweredManyOrFew) res.Add("Q8");

            #endregion Q8

            #region Q12 & Q13

            var hasHandledNodes = false;
            // The counter is reused as the sub-question index for Q12 and starts again for each
            // document type.
            q8Index = 0;
            var q13Index = 0;
            // One pass per document type returned; the type value itself is never read, only the
            // count of passes.
            foreach (var src in NavigationData.Instance.GetSortedListOfDocumentTypes(true, 5))
            {
                q8Index = 0;
                // Reaching index q13Index assumes the document node has at least as many children
                // as there are document types.
                var nodesEntries = GetQuestionsEntry(NodeType.Document, q13Index, q8Index, 0)?.Node?.Parent?.Children;
                if (nodesEntries != null)
                    foreach (var src2 in nodesEntries)
                    {
                        var question = src2.Questions.First();
                        if (!question.IsAnswered)
                        {
                            hasHandledNodes = true;
                            break;
                        }

                        q8Index++;
                    }

                q13Index++;
            }

            // Q12 and Q13 share one flag, so only "Q12" is reported for either.
            if (hasHandledNodes) res.Add("Q12");

            #endregion Q12 & Q13

            return res;
        }

        internal static bool IsThereAnyDocuments()
        {
            return NavigationData.Instance.IsDocIndexPresent;
        }

        public static void InitializeFieldsAndViewer(QuestionBase question, bool hideWindow = false, bool changeContent = false)
        {
            if (question == null) return;

            // Order matters: hiding wins over everything else, then without changeContent the
            // existing window is only reshown and no new viewer is built.
            if (hideWindow)
            {
                popupWindow?.Hide();
                return;
            }

            if (!changeContent)
            {
                OpenWindowIfClosed();
                return;
            }

            DocViewer docViewer;
            var navigationData = NavigationData.Instance;
            if (question is Question8)
            {
               
                // Skip(1) drops the first row; if nothing is left, MoveNext is false and Current
                // is the default value passed on to the viewer.
                var dataRow = navigationData.GetContextDocumentationDocumentFromDb(true).Skip(1).GetEnumerator();
                dataRow.MoveNext();
                docViewer = new DocViewer(question.QuestionParameters.DocPath(),
                    dataRow?.Current, true);
            }
           
            else if (question is Question12 && navigationData.IsDocIndexPresent)
            {
                // Throws when the sorted list is empty; the IsDocIndexPresent check above is the
                // only guard.
                var docType = navigationData.GetSortedListOfDocumentTypes(true,5).Keys.ToArray()[0];

                var row = navigationData.GetListOfRandomDocuments(docType, 150).GetEnumerator();
                row.MoveNext();
                docViewer = new DocViewer(question.QuestionParameters.DocPath(), row?.Current , true);
                row.Dispose();
               
            }
            else
            {
                var submParam = navigationData.GetSubmissionAgreementsFromIndex().FirstOrDefault();
                docViewer = new DocViewer(question.QuestionParameters.DocPath(), submParam, false );
            }

            

            // A single shared window is reused; later calls swap in the new viewer and hide the
            // window before it is shown again below.
            if (popupWindow == null)
            {
                popupWindow = new PopupWindow(docViewer);
            }
            else
            {
                PopupWindow.DocViewer = docViewer;
                popupWindow.Hide();
            }

            question.QuestionParameters.ThePopupElementHost = new ElementHost
            {
                Dock = DockStyle.Fill,
                Child = docViewer
            };
          
            // Clears the window's controls so only the new viewer's host stays in it.
            popupWindow.Controls.Clear();
            popupWindow.Controls.Add(question.QuestionParameters.ThePopupElementHost);
            popupWindow.Show();
            // Page count is set after Show, once the viewer is hosted in a visible window.
            docViewer.FlowDocumentViewer.SetPageCount();
        }

        /// <summary>
        /// Gets whether or not the popupwindow instance is closed and opens it
        /// </summary>
        public static void OpenWindowIfClosed()
        {
            if ((popupWindow != null) && (!popupWindow.Visible)) popupWindow.Show();
        }

        /// <summary>
        /// Gets the file extension of a given image(currently only tiff and jp2)
        /// puts the image into a pageviewer
        /// </summary>
        /// <param name="viewer">The component to load the image in</param>
        /// <param name="path">The path to the image</param>
        public static void LoadImageToControl(FlowDocumentReader viewer, string path)
        {
            var filetype = GetImageType(new FileInfo(path));

            switch (filetype)
            {
                case ImageTypeEnum.Tiff:
                    LoadTiffDocumentToSource(viewer, path);
                    break;
                case ImageTypeEnum.Jp2000:
                    LoadJp2DocumentToSource(viewer, path);
                    break;
                case ImageTypeEnum.UnKnown:
                    // Unsupported extensions only show a message box; the default branch cannot be
                    // reached with the current enum values.
                    MessageBox.Show("Dokumentviseren understøtter ikke formatet for '" + path + "' endnu");
                    break;
                default:
                    throw new ArgumentOutOfRangeException(path);
            }
        }

        /// <summary>
        /// Cannot load a jp2000 via a make a bitmapUri. Thus we get a bitmap and put it in a memory stream and make it the source to the image viewer
        /// </summary>
        /// <param name="pathToJp2"></param>
        /// <returns></returns>
        private static Bitmap LoadJp2DocumentToBitmap(string pathToJp2)
        {
            var dib = FreeImageAPI.FreeImage.LoadEx(pathToJp2);
            return FreeImageAPI.FreeImage.GetBitmap(dib);
        }

        private static void LoadJp2DocumentToSource(FlowDocumentReader flowDocumentReader, string pathToJp2)
        {
            var bi = new BitmapImage();

            using (var ms = new MemoryStream())
            {
                LoadJp2DocumentToBitmap(pathToJp2).Save(ms, ImageFormat.Bmp);

                bi.BeginInit();
                // OnLoad decodes the whole image during EndInit, so the memory stream can be
                // disposed once the using block ends.
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.StreamSource = ms;
                bi.EndInit();
            }

            flowDocumentReader.PageImage.Source = bi;
        }

        /// <summary>
        /// Loads the tiff from the path and sets the source of the FlowDocumentReader
        /// </summary>
        /// <param name="flowDocumentReader"></param>
        /// <param name="pathToTiff"></param>
        private static void LoadTiffDocumentToSource(FlowDocumentReader flowDocumentReader, string pathToTiff)
        {
            var bitMap = ImageHandler.LoadTiffTOBitMap(new FileInfo(pathToTiff));
            // Clearing the source first makes the control refresh even when the new frame is the
            // same object.
            flowDocumentReader.PageImage.Source = null;
            flowDocumentReader.PageImage.Source = bitMap.Frames.FirstOrDefault();
            flowDocumentReader.CurrentFrames = bitMap.Frames.ToList();
        }

        /// <summary>
        /// Sets the comment to questionsEntry if the given rich textbox has text
        /// </summary>
        /// <param name="richTextBox"></param>
        /// <param name="questionsEntry"></param>
        public static void SetCommentIfNotEmpty([NotNull] RichTextBox richTextBox, [NotNull] QuestionsEntry questionsEntry)
        {
            CheckObjectForNull(richTextBox);
            CheckObjectForNull(questionsEntry);

            var commentString = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd).Text;
            // An empty RichTextBox still returns a line break, so "\r\n" is removed before the
            // emptiness test.
            var commentHasText = !string.IsNullOrEmpty(commentString.Replace("\r\n", "")); // If nothing is there then this field turns out to be the Microsoft default of newline instead of an empty string

            if (commentHasText)
            {
                // Only non-empty text counts as an answer; an empty box clears IsComment but
                // leaves IsAnswered and the earlier text as they were.
                questionsEntry.IsSkipped = false;
                questionsEntry.IsAnswered = true;
                questionsEntry.AnswerAsText = commentString;
            }

            questionsEntry.IsComment = commentHasText;
        }

        public static void SetText(this RichTextBox textbox, string data)
        {
            if (textbox != null)
            {
                textbox.Document.Blocks.Clear();
                textbox.AppendText(data);
            }
        }

        public static string SetupHighlightingString(string targetString)
        {
            var rtbtext = new Highlight.Highlighter(new RtfEngine());

            // Highlights the text as XML into RTF, then CleanMarkup turns escaped angle brackets
            // back into real ones and removes escaped braces.
            var highlightedText = rtbtext.Highlight("XML", targetString);

            return CleanMarkup(highlightedText);
        }

        /// <summary>
        /// Checks the whole navigationData for unanswered questions
        /// </summary>
        /// <returns></returns>
        public static List<NodeEntry> UnansweredQuestions()
        {
            var res = new List<NodeEntry>();

            foreach (var node in GetAllChildNodes(NavigationData.Instance.MainNode))
            {
                if (node.Questions.Any())
                {
                    foreach (var questionsEntry in node.Questions)
                    {
                        if (!questionsEntry.IsComment && !questionsEntry.IsAnswered)
                        {
                            // Adds the owning node once for every open question, so a node with
                            // several open questions shows up more than once.
                            res.Add(questionsEntry.Node);
                        }
                    }
                }
            }

            return res;
        }
    }
}
