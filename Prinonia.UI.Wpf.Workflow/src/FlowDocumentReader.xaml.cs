/*
 * Shows a document's pages one image frame at a time, keeping a zero-based index into
 * CurrentFrames. The constructor stores the viewer and title, then has
 * QuestionHelper.LoadImageToControl load the path; any failure is logged and shown in a message
 * box. NextPage and PreviousPage move the index and swap the image. After each move, SetPageCount
 * writes "Side: n/total title" into the shared static Form's text.
 */
namespace Prinonia.UI.Wpf.Workflow
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using Castle.Core.Internal;
    using log4net;
    using CommonServiceLocator;
    using ToolTip = System.Windows.Controls.ToolTip;

    /// <summary>
    /// Interaction logic for FlowDocumentReader.xaml, displays the page images of a document. 
    /// </summary>
    public partial class FlowDocumentReader : UserControl
    {
        internal string documentTitle;

        /// <summary>
        /// Zero-based position of the shown frame in CurrentFrames; it starts at 0.
        /// </summary>
        private int index;

        public FlowDocumentReader(DocViewer docViewer, string path, bool usePath = false, string aDocumentTitle = "")
        {
            this.InitializeComponent();

            try
            {
                this.DocViewer = docViewer;

                this.documentTitle = aDocumentTitle;

                QuestionHelper.LoadImageToControl(this, path);
            }
            catch (Exception e)
            {
                Log.Error(e);

                System.Windows.Forms.MessageBox.Show(e.Message);
            }
        }

        public List<BitmapFrame> CurrentFrames { get; internal set; }

        private static string GetLastDocumentTitle()
        {
            var documents = Navigation.NavigationData.Instance.GetSubmissionAgreementsFromIndex().ToList();

            // Takes the last agreement's title; an empty list throws here, and SetPageCount
            // catches and logs that.
            return documents.ToList()[documents.Count - 1].DocumentTitle;
        }

        private DocViewer DocViewer { get; }

        public static PopupWindow Form { get; set; }

        public void NextPage()
        {
            try
            {
                if (this.CurrentFrames == null)
                {
                    return;
                }

                // The index is raised first and lowered again if it passes the last frame. With 3
                // frames at index 2, it becomes 3, fails the check and returns to 2.
                ++index;

                if (index < this.CurrentFrames.Count)
                {
                    this.PageImage.Source = this.CurrentFrames[index];
                    this.SetPageCount();
                }
                else
                {
                    --index;
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        public void PreviousPage()
        {
            // Stops at the first page so the index never goes below zero.
            if (index == 0)
            {
                return;
            }

            --index;
            this.PageImage.Source = this.CurrentFrames[index];
            this.SetPageCount();
        }

        internal void SetPageCount()
        {
            try
            {
                if (this.documentTitle.IsNullOrEmpty())
                {
                    // When no title was given, the last submission agreement's title is fetched
                    // through ExecuteMultipleTimes with 3.
                    this.documentTitle = QuestionHelper.ExecuteMultipleTimes(GetLastDocumentTitle, 3);
                }

                // With no frames loaded this shows "1/1". Otherwise index 1 of 4 frames shows
                // "2/4".
                var pageText = this.CurrentFrames == null ? "1/1" : $"{index + 1}/{this.CurrentFrames?.Count}";

                Form.Text = "Side: " + pageText + " " + this.documentTitle;
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        private static readonly ILog Log =
            LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
    }
}
