/*
 * Lets the user step through a randomly sampled list of documents of one document type, requested
 * with a count of 150, and record for each document whether it is readable, whether it is as
 * expected, and a comment. The constructor picks the type from QuestionParameters.TypeNumber,
 * opens a two-way enumerator over the sample and shows the answers already stored for the first
 * document. Continue saves the answers and calls NextDocument, which advances through
 * FindNextDocument; that method keeps documentNo one-based and the counter label in step. When the
 * documents run out, NextType replaces this page with a new instance for the next type, or with
 * the end question after the last type. The key handler subscribed in the constructor is detached
 * before any page replacement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Prinonia.Repositories;
using Prinonia.Utilities.ODT;
using Prinonia.UI.Wpf.Common;
using Prinonia.UI.Wpf.TableIndexViewer.Views;
using Telvevio.DomainEntities.Documents;
using Telvevio.DomainEntities.Navigation;
using WindowsFormsIntegration = System.Windows.Forms.Integration.ElementHost;
using System.Windows.Input;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using GalaSoft.MvvmLight.Messaging;

namespace Prinonia.UI.Wpf.Workflow
{
  public partial class Question12
  {
    public Question12(QuestionParameters qp)
      : base(qp)
    {
      InitializeComponent();
      QuestionHelper.InitializeFieldsAndViewer(this, false, true);
      // Subscribed before the early exits below on purpose: NextQuestion detaches this same
      // handler, so leaving for the end question never leaves a handler behind.
      QuestionParameters.ElementHost.PreviewKeyDown += ElementHost_PreviewKeyDown;
      QuestionParameters = qp;

      if (navigationData.IsDocIndexPresent)
      {
        DocIndexMissingLabel.Visibility = Visibility.Collapsed;
      }

      // Type indexes are zero-based, so with 3 sorted types only TypeNumber 0 to 2 are valid and 3
      // goes straight to the end question.
      if (QuestionParameters.TypeNumber > navigationData.GetSortedListOfDocumentTypes(true, 5).Keys.ToArray().Length - 1)
        // Alle typer er besvaret, hop videre til afslutningsspørgsmålet
      {
        NextQuestion(Successor);
        return;
      }
      type = navigationData.GetSortedListOfDocumentTypes(true, 5).Keys.ToArray()[QuestionParameters.TypeNumber];
      // A null enumerator means there is nothing to review for this type, so the page moves on to
      // the end question.
      files = navigationData.GetListOfRandomDocuments(type, 150).GetTwoWayEnumerator();
      if (files == null)
      {
        NextQuestion(Successor);
        return;
      }
      if (documentCount == 0)
      {
        try
        {
          // Counting uses a second call to the same method rather than the enumerator, so the
          // enumerator is still positioned before its first element. Failures are logged and then
          // rethrown to the caller.
          documentCount = navigationData.GetListOfRandomDocuments(type, 150).ToArray().Length;
        }
        catch (Exception e)
        {
          Log.Error(e);
          throw;
        }

      }
      // documentNo is still 0 here, so the label first reads, for example, ".pdf-fil 1/40".
      // FindNextDocument rewrites it with the value after its increment.
      DocNoLabel.Text = string.Format(".{0}-fil {1}/{2}", type, documentNo + 1, documentCount);
      IdAfleveringsbestemmelse = new List<int>();

      // Moves onto the first document. If the sample is empty, the page stays with the label set
      // above and no answers are loaded.
      if (!FindNextDocument())
      { // Der en dokumenter i den mappe.
        return;
      }
      if (documentNo < 1)
      {
        documentNo = 1;
      }


      // documentNo is one-based after FindNextDocument, and the stored answers are indexed from
      // zero, hence the minus one.
      DocQuestionHolder questions = GetQuestionsWithValues(
        documentNo - 1, QuestionParameters.TypeNumber);

      Comment.Document.Blocks.Clear();

      // Populate UI with current values
      if (questions.Readable != null)
      {
        YesButton.IsChecked = questions.Readable.IsAnswered;
      }
      if (questions.Comment != null && questions.Comment.IsAnswered)
      {
        Comment.AppendText(questions.Comment.AnswerAsText);
      }
      if (questions.Readable != null && questions.Expected != null
          && (questions.Readable.IsAnswered || questions.Expected.IsAnswered))
      {
        ReadableCheckBox.IsChecked = !questions.Readable.AnswerAsBoolean;   // Checkbox for Nej
        CorrectCheckBox.IsChecked = !questions.Expected.AnswerAsBoolean;    // Checkbox for Nej
      }
    }

    /// <summary>
    /// Total number of documents in the sample, used only in the counter label.
    /// </summary>
    private readonly int documentCount;
    /// <summary>
    /// Shared cursor over the sample, advanced by FindNextDocument and read by NextDocument and
    /// SkipAhead for the current file.
    /// </summary>
    private readonly IEnumerator<DocIndexEntry> files;
    private readonly string type;
    /// <summary>
    /// One-based position of the current document after the first FindNextDocument call, and 0
    /// before it.
    /// </summary>
    private int documentNo;
    private WindowsFormsIntegration TiffViewerElementHost { get; set; }

    /// <summary>
    /// Document numbers that FindNextDocument passes over without stopping.
    /// </summary>
    private List<int> IdAfleveringsbestemmelse { get; }

    /// <summary>
    /// Each access builds a new page instance from the shared parameters.
    /// </summary>
    private protected override QuestionBase Predecessor => new Question11(QuestionParameters);

    private protected override QuestionBase Successor => new QuestionEnd(QuestionParameters);

    private void BackButton_Click(object sender, RoutedEventArgs e)
    {
      NextQuestion(Predecessor);
    }

    private void Button_Click_Continue(object sender, RoutedEventArgs e)
    {
      if (documentNo < 1)
      {
        documentNo = 1;
      }
      // Store in model
      var questions = GetQuestionsWithValues(documentNo - 1, QuestionParameters.TypeNumber);
      if (questions.Readable != null)
      {
        questions.Readable.IsAnswered = true;
        questions.Expected.IsAnswered = true;
        // The check boxes mean "no", so a checked box is stored as false. For example,
        // ReadableCheckBox checked gives Readable.AnswerAsBoolean = false.
        questions.Readable.AnswerAsBoolean = !(ReadableCheckBox.IsChecked == true);
        questions.Expected.AnswerAsBoolean = !(CorrectCheckBox.IsChecked == true);
        QuestionHelper.SetCommentIfNotEmpty(Comment, questions.Comment);
      }



      NextDocument();
    }

    private void Button_Click_NextType(object sender, RoutedEventArgs e)
    {
      SkipAhead(true);
    }

    private void Button_Click_Unanswered(object sender, RoutedEventArgs e)
    {
      SkipAhead(acceptRest: false);
    }

    public override void ElementHost_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
        // Keeps letters typed into the comment box from also acting as shortcuts.
        if (Comment.IsFocused) { return; }

      switch (e.KeyCode)
      {
        case System.Windows.Forms.Keys.J:
          Button_Click_Continue(sender, new RoutedEventArgs());
          break;
        case System.Windows.Forms.Keys.L:
          // Negating a null bool? gives null, so an indeterminate box stays indeterminate.
          ReadableCheckBox.IsChecked = !ReadableCheckBox.IsChecked;
          break;
        case System.Windows.Forms.Keys.K:
          CorrectCheckBox.IsChecked = !CorrectCheckBox.IsChecked;
          break;
        case System.Windows.Forms.Keys.Right:
          // Right goes to the end question through NextPage_Click, not to the next document.
          NextPage_Click(sender, new RoutedEventArgs());
          break;
        case System.Windows.Forms.Keys.Left:
          BackButton_Click(sender, new RoutedEventArgs());
          break;
      }
    }

    private bool FindNextDocument()
    {
      var success = false;
      try
      {
        // Any exception from the enumerator is swallowed and treated as having no next document.
        success = files.MoveNext();
      }
      catch { }

      if (success)
      {
        // A listed number is still counted in documentNo before recursing, so the counter keeps
        // matching the enumerator position.
        if (IdAfleveringsbestemmelse.Contains(documentNo + 1))
        {
          documentNo++;
          DocNoLabel.Text = $".{type}-fil {documentNo}/{documentCount}";
          return FindNextDocument();
        }
        {
          // Reached only when the next number is not listed, because the branch above returns.
          documentNo++;
          DocNoLabel.Text = $".{type}-fil {documentNo}/{documentCount}";
        }
      }
      return success;
    }

    private static DocQuestionHolder GetQuestionsWithValues(int docNo, int typeNo)
    {
      // Each entry is looked up by document node type, type number, zero-based document number and
      // the ordinal of QuestionIndex.
      return new DocQuestionHolder()
      {
        Expected = QuestionHelper.GetQuestionsEntry(NodeType.Document, typeNo, docNo, (int)QuestionIndex.Expected),
        Comment = QuestionHelper.GetQuestionsEntry(NodeType.Document, typeNo, docNo, (int)QuestionIndex.Comment),
        Readable = QuestionHelper.GetQuestionsEntry(NodeType.Document, typeNo, docNo, (int)QuestionIndex.Readable)
      };
    }
    #region Navigation
    internal override void NextCategory()
    {
    }

    private void NextDocument()
    {
      // The navigation buttons stay disabled while the next document loads. Both exits re-enable
      // them.
      GUIHelper.EnableOrDisableButtons(new List<ToggleButton>()
      {
        PrevButton, NextButton
      }, false);
      if (FindNextDocument())
      {
        if (documentNo < 1) { documentNo = 1; }
        // Populate UI with current values
        var questions = GetQuestionsWithValues(documentNo - 1, QuestionParameters.TypeNumber);
        if (questions.Readable != null && questions.Expected != null
            && (questions.Readable.IsAnswered || questions.Expected.IsAnswered))
        {
          ReadableCheckBox.IsChecked = !questions.Readable.AnswerAsBoolean;   // Checkbox for Nej
          CorrectCheckBox.IsChecked = !questions.Expected.AnswerAsBoolean;    // Checkbox for Nej
        }
        else
        {
          // Resets the boxes for a document without answers, so the previous document's choices do
          // not carry over.
          ReadableCheckBox.IsChecked = false;
          CorrectCheckBox.IsChecked = false;
        }
        if (questions.Readable != null)
        {
          YesButton.IsChecked = questions.Readable.IsAnswered;
        }

        var nextFile = this.files?.Current?.GetAFullPath(QuestionParameters.DocPath());
        // The wait cursor covers building the viewer and loading the image, and is cleared after
        // the load.
        Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

        var docViewer = new DocViewer(QuestionParameters.DocPath(), files?.Current, usePath: true);
        QuestionParameters.ThePopupElementHost.Child = docViewer;

        // Page count is set before the form is shown and the image is loaded into the viewer.
        docViewer.FlowDocumentViewer.SetPageCount();

        FlowDocumentReader.Form.Show();



        QuestionHelper.LoadImageToControl(docViewer.FlowDocumentViewer, nextFile);
        Mouse.OverrideCursor = null;

        // Re-reads the comment entry for the current one-based position.
        questions.Comment = QuestionHelper.GetQuestionsEntry(NodeType.Document, QuestionParameters.TypeNumber, documentNo - 1, (int)QuestionIndex.Comment);
        // If there is no comment entry, the navigation buttons are enabled again and the method
        // returns.
        if (questions.Comment == null)  // repoen
        {
          GUIHelper.EnableOrDisableButtons(new List<ToggleButton>()
          {
            PrevButton, NextButton
          }, true);
          return;
        }

        Comment.Document.Blocks.Clear();

        if (questions.Comment.IsAnswered)
        {
          Comment.AppendText(questions.Comment.AnswerAsText);
        }
      }
      else  // nothing found so just continue
      {
        // The sample is used up, so the review continues with the next type or ends.
        NextType();
      }
      GUIHelper.EnableOrDisableButtons(new List<ToggleButton>()
      {
        PrevButton, NextButton
      }, true);
    }

    private void NextPage_Click(object sender, RoutedEventArgs e)
    {
      NextQuestion(Successor);
    }

    internal override void NextQuestion(QuestionBase aQuestion)
    {
      GUIHelper.EnableOrDisableButtons(new List<ToggleButton>()
      {
        PrevButton, NextButton
      }, false);

      // Detached before the replacement page loads so that this instance stops reacting to keys.
      QuestionParameters.ElementHost.PreviewKeyDown -= ElementHost_PreviewKeyDown;
      LoadNewQuestion(aQuestion, QuestionParameters);
      GUIHelper.EnableOrDisableButtons(new List<ToggleButton>()
      {
        PrevButton, NextButton
      }, true);
    }

    internal override void NextQuestion(NodeEntry nextNode)
    {
    }

    private void NextType()
    {
      // Example: with 3 types, TypeNumber 2 gives 3 > 2, so the end question follows.
      if (QuestionParameters.TypeNumber + 1 > navigationData.GetSortedListOfDocumentTypes(true, 5).Keys.ToArray().Length - 1)
      {
        NextQuestion(Successor);
      }
      else
      {
        // Detached first because the new instance subscribes its own handler in its constructor.
        // Otherwise both pages would react to each key.
        QuestionParameters.ElementHost.PreviewKeyDown -= ElementHost_PreviewKeyDown;
        QuestionParameters.TypeNumber = QuestionParameters.TypeNumber + 1;
        // The new page starts with its own fresh sample from the first document.
        QuestionParameters.DocumentNo = 0;
        QuestionParameters.ElementHost.Child = new Question12(QuestionParameters);
        QuestionParameters.ElementHost.AutoSize = true;
        QuestionParameters.ElementHost.Dock = DockStyle.Fill;
      }
    }

    private void OpretTilbagesvarButton_OnClick(object sender, RoutedEventArgs e)
    {
      PrintOut();
    }

    private void SkipAhead(bool acceptRest)
    {
      var typeNo = QuestionParameters.TypeNumber;
      DocQuestionHolder questions = new DocQuestionHolder()
      {
        Readable = QuestionHelper.GetQuestionsEntry(NodeType.Document, typeNo, documentNo - 1, (int)QuestionIndex.Readable)
      };
      // Advances while the current document's readable answer is already stored. With acceptRest
      // false it stops at the first unanswered document. With acceptRest true each document
      // reached is marked answered, so the loop runs until the sample is used up and then moves to
      // the next type.
      while (questions.Readable != null && questions.Readable.IsAnswered)
      {
        try
        {
          // Move to next document
          if (!FindNextDocument())
          {
            // Running out of documents moves on to the next type, which starts from its first
            // document with its own list.
            NextType();
            // NextType has already replaced the page, so the loop must stop here.
            break;
          }
          // Check if unanserwed questions even exist
          if (typeNo > navigationData.GetSortedListOfDocumentTypes(true, 5).Keys.ToArray().Length - 1)
            // Alle typer er besvaret, hop videre til afslutningsspørgsmålet
          {
            NextQuestion(Successor);
            break;
          }

          // Fetch question with no value
          questions.Readable = QuestionHelper.GetQuestionsEntry(NodeType.Document, typeNo, documentNo - 1, (int)QuestionIndex.Readable);


          // Accept unanswered
          if (acceptRest)
          {
            questions.Readable.IsAnswered = true;
          }


        }
        catch (Exception e)
        {
          // Fallen off data
          Log.Error(e);
          break;
        }
      }
      // Shows the file the loop stopped on in the popup host.
      QuestionParameters.ThePopupElementHost.Child = new DocViewer(QuestionParameters.DocPath(), files?.Current, true);
      var d = (DocViewer)QuestionParameters.ThePopupElementHost.Child;

      // A visible popup only gets the new viewer. Otherwise a new popup window with its own host
      // is built and becomes the shared popup host.
      if (QuestionHelper.popupWindow.Visible)
      {
        PopupWindow.DocViewer = d;
      }
      else
      {
        QuestionHelper.popupWindow.Hide();
        d = new DocViewer(QuestionParameters.DocPath(), files?.Current, true);
        PopupWindow p = new PopupWindow(d, false);
        TiffViewerElementHost = new WindowsFormsIntegration
        {
          Child = new DocViewer(QuestionParameters.DocPath(), files?.Current, true),
          Dock = DockStyle.Fill
        };
        p.Controls.Add(TiffViewerElementHost);
        QuestionParameters.ThePopupElementHost = TiffViewerElementHost;
      }
      d = new DocViewer(QuestionParameters.DocPath(), files?.Current, true);
      TiffViewerElementHost = QuestionParameters.ThePopupElementHost;
    }
    #endregion

    /// <summary>
    /// The ordinals 0, 1 and 2 are the question indexes passed to GetQuestionsEntry.
    /// </summary>
    private enum QuestionIndex { Readable, Expected, Comment }
  }

  /// <summary>
  /// Holds the three answer entries for one document. Callers treat each entry as possibly null
  /// when nothing is stored for that document.
  /// </summary>
  struct DocQuestionHolder
  {
    public QuestionsEntry Expected
    {
      get;
      set;
    }
    public QuestionsEntry Readable
    {
      get;
      set;
    }
    public QuestionsEntry Comment { get; set; }
  }

}
