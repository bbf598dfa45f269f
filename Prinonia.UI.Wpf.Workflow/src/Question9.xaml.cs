/*
 * Runs a review step that walks through every column of every table node in the navigation data.
 * For each column it shows the metadata and sample values, and records four yes/no answers plus a
 * free-text comment. Navigation uses two two-way enumerators, one over the table nodes and one
 * over the current table's columns. MoveToNextTable replaces the column enumerator whenever the
 * table changes, so it always belongs to currentTableNode. FindColumn and FindPreviousColumn close
 * popups, step the enumerators, load the column into the controls and refresh the counters, and
 * hand over to the next or previous question step when the tables run out. Answers live in the
 * question list of the column's child node, and keyboard shortcuts arrive through the hosting
 * ElementHost's key events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Media;
using Prinonia.UI.Wpf.TableIndexViewer.Views;
using Prinonia.UI.Wpf.Workflow.Annotations;
using Prinonia.UI.Wpf.Workflow.Navigation;
using static Prinonia.UI.Wpf.Workflow.Navigation.TableNodeHandler;
using Castle.Core.Internal;
using GalaSoft.MvvmLight.Ioc;
using Telvevio.DomainEntities.Navigation;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using ContentAlignment = System.Drawing.ContentAlignment;
using DataObject = System.Windows.DataObject;
using DragDrop = System.Windows.DragDrop;
using DragDropKeyStates = System.Windows.DragDropKeyStates;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Label = System.Windows.Controls.Label;
using ListBox = System.Windows.Controls.ListBox;
using MessageBox = System.Windows.MessageBox;
using RichTextBox = System.Windows.Controls.RichTextBox;
using UserControl = System.Windows.Controls.UserControl;

namespace Prinonia.UI.Wpf.Workflow
{
    /// <summary>
    ///     Interaction logic for Question9.xaml
    /// </summary>
    public partial class Question9
    {
        /// <summary>
        /// Page size for the sample list in ColumnExamples; skipSampleNo moves up and down in steps
        /// of this value.
        /// </summary>
        private const int NoOfColumnSamples = 30;
        /// <summary>
        /// Upper limit on the distinct values put into the distinct-values popup, and also shown in
        /// that button's caption.
        /// </summary>
        private const int ViewDistinctSampleSize = 100;
        /// <summary>
        /// Cleared when this step is left through NextQuestion.
        /// </summary>
        public static bool ShowingQuestion9;
        /// <summary>
        /// Totals computed once in SetControls and used as the denominators of the status labels.
        /// </summary>
        private int allColumnCount;
        private int allTableCount;
        /// <summary>
        /// Answer entries of the column being shown; Button_Click_Continue and SkipAhead refresh it
        /// through GetQuestionValues.
        /// </summary>
        private ColumnAnswerHolder answerHolder;
        /// <summary>
        /// Columns of the current table only; MoveToNextTable replaces it each time the table
        /// changes.
        /// </summary>
        private ITwoWayEnumerator<ColumnInfoClass> columnsTwoWayEnumerator;
        private ColumnInfoClass currentColumn;
        private TableInfoClass currentTable;
        private NodeEntry currentTableNode;
        private ElementHost elementHost;
        /// <summary>
        /// One-based index of the last sample row on display; paging forward builds the next range
        /// from it.
        /// </summary>
        private int lastSampleNo;
        /// <summary>
        /// Number of sample rows skipped for the current page; SetColumnInfo resets it to 0 for
        /// every newly loaded column.
        /// </summary>
        private int skipSampleNo;
        /// <summary>
        /// Enumerator over all table nodes; its Current is the node whose children hold the answers
        /// for the shown columns.
        /// </summary>
        private ITwoWayEnumerator<NodeEntry> tableNodeCollection;
        private TableNodeHandler tableNodeHandler;

        /// <summary>
        /// The order matters: Initialize builds the controls and PreviousTablesColumns, FindColumn
        /// positions on a column, and SetControls then reads that position. With table null the
        /// step starts at the first column of the first table.
        /// </summary>
        public Question9(QuestionParameters questionParameters, string table = null, string column = null)
            : base(questionParameters)
        {
            Initialize();
            FindColumn(table, column);
            SetControls();
        }

        private void SetControls()
        {
            // Both totals must exist before the status labels show "n/total".
            allColumnCount = CountAllColumnsInAllTables();
            allTableCount = navigationData.GetTableNodes().Count;

            // Sets the counters to the first position against the new totals.
            InitiateStatusText();

            // Reads the stored answers of the column just positioned on and puts its saved comment
            // in the comment box.
            answerHolder = GetQuestionValues(tableNodeCollection.Current, currentColumn.ColumnNo);
            UpdateCommentBox(Comment, answerHolder.Comment);
        }

        private void Initialize()
        {
            // InitializeComponent must run first, because every later call touches named controls.
            InitializeComponent();
            // Created here because the first MoveToNextTable already adds tables to this list.
            PreviousTablesColumns = new List<TableInfoClass>();
            QuestionHelper.InitializeFieldsAndViewer(this, true, true);

            // Both handlers attach to the shared host. PreviewKeyDown is detached again in
            // NextCategory, PreviousCategory and NextQuestion, so a step that has been left stops
            // reacting to shortcuts.
            QuestionParameters.ElementHost.PreviewKeyDown += ElementHost_PreviewKeyDown;
            QuestionParameters.ElementHost.KeyDown += OnKeyDown;
        }

        private void FindColumn(string table = null, string column = null)
        {
            // The navigation buttons stay disabled while the position changes and are re-enabled
            // at the end.
            GUIHelper.EnableOrDisableButtons(
                new List<object>
                {
                    PrevColumnButton,
                    NextColumnButton,
                    PrevButton,
                    NextButton
                },
                false);

            ClosePopupWindows();

            // Lazy setup on the first call: the table enumerator is built and moved onto the first
            // table, which also installs that table's column enumerator.
            if (currentTableNode == null)
            {
                tableNodeCollection = TwoWayEnumeratorHelper.GetTwoWayEnumerator(navigationData.GetTableNodes());
                MoveToNextTable();
            }

            // A given table name means a search for that table and column; otherwise the position
            // advances by exactly one column.
            if (table != null)
            {
                MoveToColumn(table, column);
            }
            else
            {
                MoveToNextColumn();
            }

            // LoadColumn is async void, so control comes back here at its first await. The
            // remaining field updates and the answer loading finish after UpdateStatusText has
            // run.
            LoadColumn(currentTableNode, currentColumn);

            UpdateStatusText();
            GUIHelper.EnableOrDisableButtons(
                new List<object>
                {
                    PrevColumnButton,
                    NextColumnButton,
                    PrevButton,
                    NextButton
                },
                true);
        }

        public void MoveToNextColumn()
        {
            // When the table has no further column, the next table is loaded and the new
            // enumerator is moved onto its first column. For example, at column 3 of a
            // three-column table, MoveNext fails, the next table loads and MoveNext gives its
            // column 1.
            if (!columnsTwoWayEnumerator.MoveNext())
            {
                // When there is no next table either, NextCategory loads the following question
                // step.
                if (!MoveToNextTable())
                {
                    NextCategory();
                }

                columnsTwoWayEnumerator.MoveNext();
            }

            currentColumn = columnsTwoWayEnumerator.Current;
        }

        private void MoveToColumn(string table, string column)
        {
            // The table is matched by the last word of its argument; see MoveToTable.
            MoveToTable(table);

            // currentColumn is still null when no column has been taken yet, as on the constructor
            // path; the first column is used as the starting point of the search.
            if (currentColumn == null)
            {
                columnsTwoWayEnumerator.MoveNext();
                currentColumn = columnsTwoWayEnumerator.Current;
            }

            // Only the first whitespace-separated word of column is compared, lowercased, against
            // currentColumn.Number. For example, "a12 Name" is matched as "a12". The loop keeps
            // calling MoveNext until a column matches or the columns run out.
            while (!currentColumn.Number.Equals(column.Split().First().ToLower()))
            {
                if (!columnsTwoWayEnumerator.MoveNext()) break;
                currentColumn = columnsTwoWayEnumerator.Current;
            }
        }

        private void MoveToTable(string table)
        {
            var noMoreTables = false;
            // Compares the lowercased current table name with the lowercased last
            // whitespace-separated word of table, so "Folder Customers" matches a table named
            // "customers". The search only moves forward from the current table, and it stops when
            // the tables run out.
            while (!currentTable.Name.ToLower().Equals(table.Split().Last().ToLower()) && !noMoreTables)
            {
                if (!MoveToNextTable())
                {
                    columnsTwoWayEnumerator.MoveNext();
                    noMoreTables = true;
                }
            }
        }

        /// <summary>
        /// Popup that lists distinct values; it is null when none belongs to the current column.
        /// </summary>
        private PopupWindow DistinctRowsPopupWindow { get; set; }
        /// <summary>
        /// Foreign key of the current column, set in SetColumnInfo, whose ReferencedTable chooses
        /// the table shown in the foreign-key viewer.
        /// </summary>
        private ForeignKeyInfo? ForeignKeyField { get; set; }

        /// <summary>
        ///     The property to hold the database FK table viewer instance
        /// </summary>
        public static TableIndexViewer.Views.TableIndexViewer ForeignKeyTableViewer { set; get; }

        /// <summary>
        /// A new Question8 is built on every access; going back always loads that step.
        /// </summary>
        private protected override QuestionBase Predecessor => new Question8(QuestionParameters);

        /// <summary>
        /// Remembers a Control key press seen by ElementHost_PreviewKeyDown, so that a following T
        /// opens the table viewer.
        /// </summary>
        private bool PressedControl { get; set; }

        /// <summary>
        /// Goes on to QuestionEnd when QuestionHelper reports no documents, and to Question11
        /// otherwise.
        /// </summary>
        [NotNull]
        private protected override QuestionBase Successor
        {
            get
            {
                if (!QuestionHelper.IsThereAnyDocuments())
                    return new QuestionEnd(QuestionParameters);
                return new Question11(QuestionParameters);
            }
        }

        /// <summary>
        /// Name of the current table, set by SetTableInfo and passed to TableViewer by the Ctrl+T
        /// shortcuts.
        /// </summary>
        private string TableNameField { get; set; }

        /// <summary>
        ///     The property to hold the database table viewer instance
        /// </summary>
        public static TableIndexViewer.Views.TableIndexViewer TableViewer { set; get; }

        /// <summary>
        /// WinForms popup that hosts the foreign-key viewer through elementHost.
        /// </summary>
        private PopupWindow TableViewForm { get; set; }

        private void Button_Click_Continue(object sender, RoutedEventArgs e)
        {
            // Re-reads the answer entries of the current column before writing, so the answers go
            // to the column on display.
            answerHolder = GetQuestionValues(tableNodeCollection.Current, currentColumn.ColumnNo);
            // Each of the four questions is marked answered even when its box is unchecked, and an
            // indeterminate (null) checkbox is stored as false.
            answerHolder.ErroneouslyTranslation.IsAnswered = true;
            answerHolder.ErroneouslyTranslation.AnswerAsBoolean =
                ErroneouslyTranslationCheckBox.IsChecked.GetValueOrDefault();

            answerHolder.MissingTranslation.IsAnswered = true;
            answerHolder.MissingTranslation.AnswerAsBoolean = MissingTranslationCheckBox.IsChecked.GetValueOrDefault();

            answerHolder.MissingUnitDescription.IsAnswered = true;
            answerHolder.MissingUnitDescription.AnswerAsBoolean =
                MissingUnitDescriptionCheckBox.IsChecked.GetValueOrDefault();

            // TestCheckBox holds the answer to the markup question.
            answerHolder.MarkupInColumn.IsAnswered = true;
            answerHolder.MarkupInColumn.AnswerAsBoolean = TestCheckBox.IsChecked.GetValueOrDefault();

            // TextRange.Text over a whole FlowDocument ends with a paragraph break, which Trim
            // removes. An empty box therefore leaves the comment unanswered, while any visible
            // text marks it answered.
            answerHolder.Comment.AnswerAsText = new TextRange(Comment.Document.ContentStart, Comment.Document.ContentEnd).Text;
            answerHolder.Comment.IsAnswered = answerHolder.Comment.AnswerAsText.Trim().Length > 0;

            // After saving, the step moves forward one column.
            FindColumn();
        }

        private void Button_Click_NextUnanswered(object sender, RoutedEventArgs e)
        {
            GUIHelper.EnableOrDisableButtons(
                new List<object>
                {
                    PrevColumnButton,
                    NextColumnButton,
                    PrevButton,
                    NextButton
                },
                false);

            // SkipAhead may call FindColumn several times; the buttons stay disabled for the whole
            // jump.
            SkipAhead();
            GUIHelper.EnableOrDisableButtons(
                new List<object>
                {
                    PrevColumnButton,
                    NextColumnButton,
                    PrevButton,
                    NextButton
                },
                true);
        }

        private void CloseDistinctRowsPopupWindow()
        {
            // Setting the reference to null makes DistinctRows_Click build a fresh popup for the
            // next column.
            DistinctRowsPopupWindow?.Close();
            DistinctRowsPopupWindow = null;
        }

        private void ClosePopupWindows()
        {
            // Called before every column move and when the step is left, so no popup shows data
            // from an earlier column.
            CloseDistinctRowsPopupWindow();
            CloseTableViewFormPopupWindow();
        }

        private void CloseTableViewFormPopupWindow()
        {
            // The form reference is kept; ShowForeignKeyTableViewer builds a new form once this
            // one is disposed.
            TableViewForm?.Close();
            if (elementHost != null)
            {
                // Detaching the shared ForeignKeyTableViewer lets it be set as the child of a host
                // again, since a WPF element can have only one parent.
                elementHost.Child = null;
            }
        }

        /// <summary>
        /// Count all columns in all tables
        /// </summary>
        private int CountAllColumnsInAllTables()
        {
            // Sums NoOfColumns over every table node; for example, tables with 4, 2 and 5 columns
            // give 11, the denominator of the "Alle kolonner" label.
            var tableNodes = navigationData.GetTableNodes();
            return tableNodes.Sum(tableNode => navigationData.GetTableNodeHandler(tableNode).TableInformation.NoOfColumns);
        }

        private async void DistinctRows_Click(object sender, EventArgs e)
        {
            // The popup is built once per column, since ClosePopupWindows clears it when the
            // column changes, and again once the user has closed it. It shows at most
            // ViewDistinctSampleSize values.
            if (DistinctRowsPopupWindow == null || DistinctRowsPopupWindow.IsDisposed)
            {
                // The second argument is the distinct-value count text that SetColumnInfo already
                // put on screen.
                DistinctRowsPopupWindow =
                    new PopupWindow(currentColumn.GetDistinctData().Take(ViewDistinctSampleSize),
                                    numberOfUniqueValues.Text);
            }
            DistinctRowsPopupWindow.Show();
        }

        public override void ElementHost_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Shortcuts are ignored while the comment box or the sample list has focus, so typing
            // there does not toggle answers.
            if (Comment.IsFocused || ColumnExamples.IsFocused)
                return;

            var myKeyEvent = e.KeyCode;

            switch (myKeyEvent)
            {
                // J saves the answers and continues. B, K, E and O toggle the four checkboxes, and
                // the arrow keys switch to the next or previous question step.
                case Keys.J:
                    Button_Click_Continue(sender, new RoutedEventArgs());
                    break;
                case Keys.B:
                    // Negation of a nullable bool swaps true and false, and leaves an
                    // indeterminate null as null.
                    ErroneouslyTranslationCheckBox.IsChecked = !ErroneouslyTranslationCheckBox.IsChecked;
                    break;
                case Keys.K:
                    MissingTranslationCheckBox.IsChecked = !MissingTranslationCheckBox.IsChecked;
                    break;
                case Keys.E:
                    MissingUnitDescriptionCheckBox.IsChecked = !MissingUnitDescriptionCheckBox.IsChecked;
                    break;
                case Keys.O:
                    TestCheckBox.IsChecked = !TestCheckBox.IsChecked;
                    break;
                case Keys.Right:
                    NextCategory_Click(sender, new RoutedEventArgs());
                    break;
                case Keys.Left:
                    PreviousCategory_Click(sender, new RoutedEventArgs());
                    break;
                // Control arrives as its own key event before T, so it is remembered here rather
                // than read from T's event.
                case Keys.ControlKey:
                    PressedControl = true;
                    break;
                case Keys.T:
                    // Ctrl+T opens the current table in the table viewer and then forgets the
                    // Control press.
                    if (PressedControl)
                    {
                        TableViewer.ShowTableFromName(TableNameField);
                        PressedControl = false;
                    }
                    break;
                default:
                    // Any other key clears the flag, so Control must come directly before T.
                    PressedControl = false;
                    break;
            }
        }

        public void FindPreviousColumn(bool fromDelegate = false)
        {
            // Backward mirror of FindColumn with the same button locking, popup closing and lazy
            // setup.
            GUIHelper.EnableOrDisableButtons(
                new List<object>
                {
                    PrevColumnButton,
                    NextColumnButton,
                    PrevButton,
                    NextButton
                },
                false);

            ClosePopupWindows();

            if (currentTableNode == null)
            {
                tableNodeCollection = TwoWayEnumeratorHelper.GetTwoWayEnumerator(navigationData.GetTableNodes());
                MoveToNextTable();
            }

            // When the current table has no earlier column, the previous table is loaded and
            // removed from PreviousTablesColumns.
            if (!columnsTwoWayEnumerator.MovePrevious())
            {
                // When there is no previous table either, PreviousCategory loads Question8.
                if (!MoveToNextTable(false))
                {
                    PreviousCategory();
                }

                // Backward moves land on the last column of the previous table; a table with 5
                // columns gives column 5.
                columnsTwoWayEnumerator.MoveLast();
            }

            currentColumn = columnsTwoWayEnumerator.Current;

            LoadColumn(currentTableNode, currentColumn);

            UpdateStatusText();
            GUIHelper.EnableOrDisableButtons(
                new List<object>
                {
                    PrevColumnButton,
                    NextColumnButton,
                    PrevButton,
                    NextButton
                },
                true);
        }

        private static ColumnAnswerHolder GetQuestionValues(NodeEntry anEntry, int theColumnNo)
        {
            // ColumnNo is one-based while Children is zero-based, so column 1 reads Children[0].
            theColumnNo--;
            // Question slots 0 to 4 follow the order of QuestionIndex: missing translation,
            // erroneous translation, missing unit description, markup and comment.
            return new ColumnAnswerHolder
            {
                MissingTranslation = anEntry.Children[theColumnNo].Questions[0],
                ErroneouslyTranslation = anEntry.Children[theColumnNo].Questions[1],
                MissingUnitDescription = anEntry.Children[theColumnNo].Questions[2],
                MarkupInColumn = anEntry.Children[theColumnNo].Questions[3],
                Comment = anEntry.Children[theColumnNo].Questions[4]
            };
        }

        /// <summary>
        ///     Keep track of the tables already passed, so that columns are counted
        ///     correctly when moving in both directions
        /// </summary>
        private bool GetTableMoveDirection(bool forwardDirection)
        {
            // A forward move pushes the table being left onto PreviousTablesColumns, and a
            // backward move pops the last one. UpdateStatusText sums the columns of that list, so
            // the list must match the tables passed.
            if (currentTable != null)
            {
                if (forwardDirection)
                {
                    PreviousTablesColumns.Add(currentTable);
                }
                else if (!PreviousTablesColumns.IsNullOrEmpty())
                {
                    PreviousTablesColumns.RemoveAt(PreviousTablesColumns.Count - 1);
                }
            }

            // Returns whether the table enumerator could move in the requested direction.
            return (forwardDirection) ? tableNodeCollection.MoveNext() : tableNodeCollection.MovePrevious();
        }

        /// <summary>
        /// Tables passed so far, in forward order; only their column counts are used for the
        /// overall column number.
        /// </summary>
        public List<TableInfoClass> PreviousTablesColumns { get; set; }

        private void InitiateStatusText()
        {
            DistinctRowsButton.Content = $"Vis unikke værdier (max {ViewDistinctSampleSize})";

            // {1} is a literal 1 inside the interpolation, so with 11 columns this shows "Alle
            // kolonner 1/11".
            AllColumnsLabel.Text = $@"Alle kolonner {1}/{allColumnCount}";
            TableNoLabel.Text = $@"Tabel {1}/{allTableCount}";
        }

        private void ListOfForeignKeysButton(object sender, RoutedEventArgs e)
        {
            ShowTableViewerWithCurrentColumn();
        }

        private async void LoadColumn(NodeEntry columnEntry, ColumnInfoClass columnClass)
        {
            // The column details are filled first, and then the stored answers of that column are
            // put into the checkboxes and comment box.
            await SetColumnInfo(columnClass);
            var myAnswerHolder = GetQuestionValues(columnEntry, columnClass.ColumnNo);
            SetControlsToEntryValues(myAnswerHolder);
        }

        /// <summary>
        /// Move to the next or previous table
        /// </summary>
        private bool MoveToNextTable(bool moveForward = true)
        {
            // When the enumerator cannot move, false is returned and the current table, handler
            // and column enumerator stay in place.
            if (!GetTableMoveDirection(moveForward))
            {
                return false;
            }

            currentTableNode = tableNodeCollection.Current;
            // Throws when the enumerator reports success but holds no node.
            tableNodeHandler = new TableNodeHandler(currentTableNode ?? throw new InvalidOperationException());
            currentTable = tableNodeHandler.TableInformation;

            SetTableInfo(tableNodeHandler.TableInformation);

            // The new table's column enumerator replaces the old one; callers move it onto a
            // column themselves.
            columnsTwoWayEnumerator = tableNodeHandler.ColumnInformations;
            return true;
        }

        internal override void NextCategory()
        {
            GUIHelper.EnableOrDisableButtons(new List<object> {PrevButton, NextButton}, false);

            // The preview handler is detached before loading the next step, so this instance stops
            // answering shortcuts.
            QuestionParameters.ElementHost.PreviewKeyDown -= ElementHost_PreviewKeyDown;
            LoadNewQuestion(Successor, QuestionParameters);
            GUIHelper.EnableOrDisableButtons(new List<object> {PrevButton, NextButton}, true);
        }

        private void NextCategory_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            // Goes through NextQuestion, which also clears ShowingQuestion9 and closes the popups.
            NextQuestion(Successor);
        }

        private void NextColumnButton_OnClick(object sender, RoutedEventArgs e)
        {
            FindColumn();
        }

        private void NextColumnExamplesButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Pages forward. From skip 0 it becomes 30 and shows rows 31-60 when they exist.
            skipSampleNo += NoOfColumnSamples;
            if (currentColumn.ColumnNo < 0)
            {
                return;
            }

            var stopRecursion = false;
            // A column number of 0 is reset to 1 and no page is shown.
            if (currentColumn.ColumnNo <= 0 || stopRecursion)
            {
                currentColumn.ColumnNo = 1;

                return;
            }

            var myOut = currentColumn.GetDataLines().Skip(skipSampleNo).Take(NoOfColumnSamples).ToList();

            // On an empty page the skip is rolled back, so the display and counters stay on the
            // last page that had data.
            if (!myOut.Any())
            {
                skipSampleNo -= NoOfColumnSamples;
                return;
            }

            PopulateColumnSamples(myOut);

            // Continues from the previous range: with lastSampleNo 30 and 30 new rows the button
            // shows "31-60"; with only 12 rows it shows "31-42".
            var firstSampleNo = lastSampleNo + 1;
            lastSampleNo = lastSampleNo + myOut.Count();
            SetButtonText(firstSampleNo, lastSampleNo, currentTableNode);
        }

        internal override void NextQuestion(QuestionBase aQuestion)
        {
            // Leaving the step clears the flag, detaches the preview handler, loads the target
            // step and finally closes any open popups.
            ShowingQuestion9 = false;
            GUIHelper.EnableOrDisableButtons(
                new List<object>
                {
                    PrevColumnButton,
                    NextColumnButton,
                    PrevButton,
                    NextButton
                },
                false);
            GUIHelper.EnableOrDisableButtons(new List<ToggleButton>(), false);
            QuestionParameters.ElementHost.PreviewKeyDown -= ElementHost_PreviewKeyDown;
            LoadNewQuestion(aQuestion, QuestionParameters);
            GUIHelper.EnableOrDisableButtons(
                new List<object>
                {
                    PrevColumnButton,
                    NextColumnButton,
                    PrevButton,
                    NextButton
                },
                true);
            ClosePopupWindows();
        }

        internal override void NextQuestion(NodeEntry nextNode)
        {
        }

        private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            var pressedKey = e.KeyData;

            // KeyData carries the modifiers together with the key, so this matches Ctrl+T exactly
            // and not Ctrl+Shift+T.
            if (pressedKey == (Keys.T | Keys.Control))
            {
                TableViewer.ShowTableFromName(TableNameField);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            var key = e.Key;

            // The browser favorites key also opens the current table in the table viewer.
            if (key == System.Windows.Input.Key.BrowserFavorites)
            {
                TableViewer.ShowTableFromName(TableNameField);
            }
        }


        private void PopulateColumnSampleData(IEnumerable<Tuple<int, string>> rows)
        {
            // Replaces the list with the text of each row; the number in Item1 is not shown. This
            // version is used when a column loads and when paging back.
            ColumnExamples.Items.Clear();
            foreach (var tuple in rows)
            {
                ColumnExamples.Items.Add(tuple.Item2);
            }
        }

        private void PopulateColumnSamples(IEnumerable<Tuple<int, string>> rows)
        {
            // Same replacement of the list contents, used when paging forward.
            ColumnExamples.Items.Clear();

            foreach (var tuple in rows)
            {
                ColumnExamples.Items.Add(tuple.Item2);
            }
        }

        private void PrevColumnButton_OnClick(object sender, RoutedEventArgs e)
        {
            FindPreviousColumn();
        }

        private void PrevColumnExamplesButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Pages back. From skip 60 it becomes 30 and shows rows 31-60; from skip 0 it would be
            // -30, so it is restored and nothing changes.
            skipSampleNo -= NoOfColumnSamples;
            if (skipSampleNo < 0)
            {
                skipSampleNo += NoOfColumnSamples;
                return;
            }

            if (currentColumn.ColumnNo < 0)
            {
                return;
            }

            if (currentColumn.ColumnNo <= 0)
            {
                currentColumn.ColumnNo = 1;

                return;
            }

            var myOut = currentColumn.GetDataLines().Skip(skipSampleNo).Take(NoOfColumnSamples).ToList();

            PopulateColumnSampleData(myOut);

            // Recomputed from the skip rather than accumulated: skip 30 with 30 rows gives
            // lastSampleNo 60 and the button text "31-60".
            lastSampleNo = skipSampleNo + myOut.Count();
            SetButtonText(skipSampleNo + 1, lastSampleNo, currentTableNode);
        }

        private void PreviousCategory()
        {
            GUIHelper.EnableOrDisableButtons(new List<object> {PrevButton, NextButton}, false);
            QuestionParameters.ElementHost.PreviewKeyDown -= ElementHost_PreviewKeyDown;
            LoadNewQuestion(Predecessor, QuestionParameters);
            GUIHelper.EnableOrDisableButtons(new List<object> {PrevButton, NextButton}, true);
        }

        private void PreviousCategory_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            NextQuestion(Predecessor);
        }

        private void PrintButton_OnClick(object sender, RoutedEventArgs e)
        {
            PrintOut();
        }

        private int SafeGuardColumnNo(int currentColumnNo)
        {
            // Clamps to the range 0 to NoOfColumns; with 10 columns, -2 becomes 0 and 12 becomes
            // 10.
            if (currentColumnNo < 0)
                currentColumnNo = 0;
            if (currentColumnNo > currentTable.NoOfColumns)
                currentColumnNo = currentTable.NoOfColumns;
            return currentColumnNo;
        }

        private void SetButtonText(int from, int to, NodeEntry currentEntry)
        {
            // Null-conditional access leaves the row count empty in the text when no handler or
            // table information is found, giving for example "1-30 af ".
            var noOfRows = navigationData.GetTableNodeHandler(currentEntry)?.TableInformation?.NoOfRows;
            Next30Button.Content = $@"{from}-{to} af {noOfRows}";
        }

        private async Task SetColumnInfo(ColumnInfoClass currentInfo)
        {
            // Empty columns are not shown. FindColumn moves one column further, and the column
            // after that is loaded through its own LoadColumn call.
            if (currentInfo.IsEmpty)
            {
                FindColumn();
                return;
            }

            // The null count and, further down, the distinct count are awaited one after the
            // other, so the fields fill in stages.
            numberOfNullValues.Text = await currentInfo.GetNoOfNullValuesAsync(currentInfo.TableName, currentInfo.Name);
            nullable.Text = currentInfo.Nullable.ToString();
            ColumnDescription.SetText(currentInfo.Description);
            functionalDescription.Text = currentInfo.FunctionalDescription;
            primaryKey.Text = currentInfo.PrimaryKeyInfo.Info;

            // The foreign-key viewer button is only enabled when the column has a named foreign
            // key.
            ShowForeignKeyButton.IsEnabled = currentInfo.ForeignKeyInfo.Name.Length != 0;

            ForeignKeyField = currentInfo.ForeignKeyInfo;

            foreignKey.Text = currentInfo.ForeignKeyInfo.Info;
            foreignKey.ToolTip = currentInfo.ForeignKeyInfo.Name;
            originalType.Text = currentInfo.OrigDataType;
            defaultValue.Text = currentInfo.DefaultValue;
            numberOfUniqueValues.Text = await currentInfo.GetNoOfDistinctValuesAsync(currentInfo.TableName, currentInfo.Name);
            type.Text = currentInfo.DataType;
            ColumnName.Text = "Kolonne \"" + currentInfo.Number + "\" - \"" + currentInfo.Name + "\"";

            // Loads the first page of samples and resets paging, so a column with 7 rows shows
            // "1-7" and one with many rows shows "1-30".
            var myOut = currentInfo.GetDataLines().Take(NoOfColumnSamples).ToList();

            PopulateColumnSampleData(myOut);

            skipSampleNo = 0;
            // This local shadows the field and is copied back into it below.
            var lastSampleNo = myOut.Count();

            SetButtonText(skipSampleNo + 1, lastSampleNo, currentTableNode);
            this.lastSampleNo = lastSampleNo;
        }

        private void SetCommentBox(String commentText)
        {
            // The whole document is replaced by one paragraph holding the stored comment.
            Comment.Document.Blocks.Clear();
            Comment.Document.Blocks.Add(new Paragraph(new Run(commentText)));
        }

        private void SetControlsToEntryValues(ColumnAnswerHolder myAnswerHolder)
        {
            // The yes button mirrors whether the erroneous-translation question has been answered.
            YesButton.IsChecked = myAnswerHolder.ErroneouslyTranslation.IsAnswered;
            // Stored values are restored only when at least one of the four questions has been
            // answered. Otherwise every box is set to false and the comment is cleared, so no
            // values from the previous column carry over.
            if (myAnswerHolder.ErroneouslyTranslation.IsAnswered || myAnswerHolder.MissingTranslation.IsAnswered ||
                myAnswerHolder.MissingUnitDescription.IsAnswered || myAnswerHolder.MarkupInColumn.IsAnswered)
            {
                ErroneouslyTranslationCheckBox.IsChecked = myAnswerHolder.ErroneouslyTranslation.AnswerAsBoolean;
                MissingTranslationCheckBox.IsChecked = myAnswerHolder.MissingTranslation.AnswerAsBoolean;
                MissingUnitDescriptionCheckBox.IsChecked = myAnswerHolder.MissingUnitDescription.AnswerAsBoolean;
                TestCheckBox.IsChecked = myAnswerHolder.MarkupInColumn.AnswerAsBoolean;
                SetCommentBox(myAnswerHolder.Comment.AnswerAsText);
            }
            else
            {
                MissingTranslationCheckBox.IsChecked = ErroneouslyTranslationCheckBox.IsChecked =
                    MissingUnitDescriptionCheckBox.IsChecked = TestCheckBox.IsChecked = false;
                Comment.Document.Blocks.Clear();
            }
        }

        private void SetTableInfo(TableInfoClass currentTableInfo)
        {
            // Null-conditional access means a null table shows as "\"\" - \"\"" with empty
            // description and row count.
            TableNameField = currentTableInfo?.Name;
            TableName.Text = "\"" + currentTableInfo?.Folder + "\" - \"" + TableNameField + "\"";
            Description.SetText(currentTableInfo?.Description);
            numberOfRows.Text = currentTableInfo?.NoOfRows;
        }

        private void ShowForeignKeyTableViewer()
        {
            // The popup and its host are reused until the popup is closed, which disposes both,
            // and are then created anew.
            if (TableViewForm == null || TableViewForm.IsDisposed)
            {
                TableViewForm = new PopupWindow();
                elementHost = new ElementHost();
            }
            TableViewForm.Name = "tabPageTableViewWpf";
            TableViewForm.Text = "Tabelviser (Fremmednøgle)";
            // The static ForeignKeyTableViewer is hosted again here after
            // CloseTableViewFormPopupWindow detached it.
            elementHost.Child = ForeignKeyTableViewer;
            TableViewForm.Controls.Add(elementHost);
            elementHost.Dock = DockStyle.Fill;
            elementHost.AutoSize = true;
            TableViewForm.Show();
        }

        private void ShowTableViewerWithCurrentColumn()
        {
            ShowForeignKeyTableViewer();
            // Navigates the viewer to the table the current column's foreign key references.
            ForeignKeyTableViewer.ShowTableFromName(ForeignKeyField?.ReferencedTable);
        }

        private void SkipAhead()
        {
            // When no column node is left unanswered anywhere, the step moves straight on to the
            // next question step.
            var unansweredTableNodes = QuestionHelper.UnansweredQuestions().Where(unansweredQuestion => unansweredQuestion.NodeType == NodeType.ColumnNode).ToList();
            if (!unansweredTableNodes.Any())
            {
                NextCategory();
                return;
            }

            // Button_Click_Continue sets ErroneouslyTranslation answered together with the other
            // three questions, so the loop below uses it as the column's answered flag.
            answerHolder = GetQuestionValues(tableNodeCollection.Current, currentColumn.ColumnNo);

            // Each FindColumn call moves one column forward and loads it; the answers are read
            // again for the column it lands on.
            while (answerHolder.ErroneouslyTranslation != null && answerHolder.ErroneouslyTranslation.IsAnswered)
            {
                FindColumn();
                answerHolder = GetQuestionValues(tableNodeCollection.Current, currentColumn.ColumnNo);
            }
        }

        internal void UpdateStatusText()
        {
            // CurrentIndex is zero-based, hence the +1.
            TableNoLabel.Text = $@"Tabel {tableNodeCollection.CurrentIndex() + 1}/{allTableCount}";
            ColumnNoLabel.Text = $@"Testkolonner {currentColumn.ColumnNo}/{currentTable.NoOfColumns}";

            var noOfColumnsInTables = 0;
            // The overall position is the sum of the columns in the tables passed plus the current
            // column number. After tables with 4 and 2 columns, column 3 gives "Alle kolonner
            // 9/11".
            PreviousTablesColumns.ForEach(e => noOfColumnsInTables += e.NoOfColumns);

            AllColumnsLabel.Text = $@"Alle kolonner {noOfColumnsInTables + currentColumn.ColumnNo}/{allColumnCount}";
        }

        /// <summary>
        /// The values 0 to 4 follow the question slot order read in GetQuestionValues.
        /// </summary>
        internal enum QuestionIndex
        {
            MissingTranslation,
            ErroneouslyTranslation,
            MissingUnitDescription,
            MarkupInColumn,
            Comment
        }
    }
}
