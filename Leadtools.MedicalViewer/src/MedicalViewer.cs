/*
 * Hosts a set of image cells inside a native container window of class LEADCONTAINER32 and keeps
 * the managed state (cell collection, row and column splitter lists, flags) in step with the
 * native side through Module1 calls made on hContainer or on the control's Handle. The
 * constructors set grid mode, call InitializeProperties, and then read Handle to force the window
 * into existence, disposing the control if any of that throws. Native callbacks lead back into the
 * managed side: scrolling raises ViewerScroll, a native removal removes the matching managed cell,
 * and a layout change resizes the splitter lists. When not in grid mode, cell positions can be
 * written to and read from an XML stream. Events live in private delegate fields and are raised
 * through raise_ wrappers; drag events are taken from the control's own DragDrop and DragOver,
 * with the cell and sub-cell under the pointer resolved first.
 */
namespace Leadtools.MedicalViewer
{
   using Leadtools;
   using Leadtools.Annotations;
   using Leadtools.ImageProcessing;
   using Leadtools.Drawing;
   using System;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Drawing;
   using System.IO;
   using System.Runtime.CompilerServices;
   using System.Runtime.ExceptionServices;
   using System.Runtime.InteropServices;
   using System.Security;
   using System.Windows.Forms;
   using System.Xml;
   
   
   public partial class MedicalViewer : Control
   {
      
      /// <summary>
      /// Native container pointer passed to most Module1 calls; BeginUpdate, EndUpdate,
      /// SortByPriority and GetViewerArgs use window handles instead.
      /// </summary>
      internal IntPtr hContainer;
      
      /// <summary>
      /// Kept at one fewer entry than the row count by AdjustRows, which GenericCallBack runs when
      /// the native layout changes.
      /// </summary>
      internal MedicalViewerSplitterCollection<MedicalViewerSplitter> _rowSplitters;
      
      /// <summary>
      /// Kept at one fewer entry than the column count by AdjustColumns, in the same way as
      /// _rowSplitters.
      /// </summary>
      internal MedicalViewerSplitterCollection<MedicalViewerSplitter> _columnSplitters;
      
      /// <summary>
      /// Mirrors the native explode state; the Exploded setter changes it only after the native
      /// call returns 1.
      /// </summary>
      private bool _exploded;
      
      private int _cellCount;
      
      /// <summary>
      /// Written by the VisibleRow setter after the native call and its return check; there is no
      /// getter here.
      /// </summary>
      private int _visibleRow;
      
      private MedicalViewerCellCollection<MedicalViewerBaseCell> _cells;
      
      private int _rows;
      
      private int _columns;
      
      private Color _emptyCellBackgroundColor;
      
      /// <summary>
      /// Mirrors the native full-explode state; the FullExplode setter changes it only after the
      /// native call returns 1.
      /// </summary>
      private bool _fullExplode;
      
      private Cursor _resizeVerticalCursor;
      
      private Cursor _resizeHorizontalCursor;
      
      private Cursor _resizeBoth;
      
      private Cursor _defaultCursor;
      
      private MedicalViewerSynchronizationType _synchronizationType;
      
      private bool _useExtraSplitters;
      
      private Color _splitterColor;
      
      private bool _autoScroll;
      
      private MedicalViewerSplitterStyle _splitterStyle;
      
      private bool _customSplitterColor;
      
      private bool _cellMaintenance;
      
      private bool _allowMultipleSelection;
      
      /// <summary>
      /// Native object owned by this control; ReleaseUnmanaged frees it and sets it to null, so a
      /// second release does nothing.
      /// </summary>
      private unsafe MedicalViewerThunk* _thunk;
      
      private EventHandler<MedicalViewerSelectedCellsChangedEventArgs> _selectedCellsChanged;
      
      /// <summary>
      /// Count of SelectedCellsChanged handlers added; when removals bring it to 0, the native
      /// selection callback is cleared.
      /// </summary>
      private int _selectedCellsChangedSubClassed;
      
      /// <summary>
      /// Set by the constructors; SaveLayout and LoadLayout refuse to run while GridMode is true.
      /// </summary>
      private bool _gridMode;
      
      private MedicalViewerLayoutOptions _layoutOptions;
      
      /// <summary>
      /// Count of ViewerScroll handlers added; the remove accessor keeps it from going below 0 and
      /// clears the native scroll callback at 0.
      /// </summary>
      private int _viewerScrollSubclassed;
      
      private EventHandler<EventArgs> _viewerScroll;
      
      private EventHandler<MedicalViewerDeleteEventArgs> _deleteCell;
      
      private bool _showSelectedReferenceLine;
      
      private int _viewerDragDropSubClassed;
      
      private EventHandler<MedicalViewerDragEventArgs> _viewerDragDrop;
      
      private int _viewerDragOverSubClassed;
      
      private EventHandler<MedicalViewerDragEventArgs> _viewerDragOver;
      
      /// <summary>
      /// Reorders the cells' child windows to match the order IndexCompare gives. The cells are
      /// first copied into a list so that sorting leaves the collection itself unchanged. Each
      /// window from the second one on is then passed to SetWindowPos, with the previous window in
      /// sorted order as the insert-after window. This chains the windows one after another; for a
      /// sorted A, B, C, B goes after A and C goes after B. An empty or one-cell collection leads
      /// to no SetWindowPos call.
      /// </summary>
      internal unsafe static void SortByPriority(MedicalViewerCellCollection<MedicalViewerBaseCell> cells)
      {
         List<MedicalViewerBaseCell> list = new List<MedicalViewerBaseCell>();
         for (int index = 0; index < cells.Count; index++)
         {
            list.Add(cells[index]);
         }
         if (list.Count > 0)
         {
            list.Sort(new IndexCompare());
            for (int index = 0; index < list.Count; index++)
            {
               // The first window has no predecessor, so the index starts the chain at 1 by
               // skipping i2 == -1.
               int i2 = index - 1;
               if (i2 >= 0)
               {
                  IntPtr handle = list[index].Handle;
                  IntPtr handle2 = list[i2].Handle;
                  Module1.SetWindowPos(((HWND__*)handle.ToPointer()), ((HWND__*)handle2.ToPointer()), 0, 0, 0, 0, 3);
               }
            }
         }
      }
      
      [SpecialName]
      protected void raise__selectedCellsChanged(object value0, MedicalViewerSelectedCellsChangedEventArgs value1)
      {
         // Reads the delegate into a local once, so that a handler removed between the null check
         // and the call cannot make the call run on null.
         var tmp0 = this._selectedCellsChanged;
         if (tmp0 != null)
         {
            tmp0(value0, value1);
         }
      }
      
      /// <summary>
      /// Makes the native container class create the window instead of a plain WinForms window. The
      /// fields are changed only when the class name is not already LEADCONTAINER32; then the fixed
      /// style bit is ORed in and the window starts at 0,0 with a size of 100 by 100.
      /// </summary>
      protected unsafe override CreateParams CreateParams
      {
         get
         {
            CreateParams createParams = base.CreateParams;
            if (createParams.ClassName != "LEADCONTAINER32")
            {
               createParams.ClassName = "LEADCONTAINER32";
               createParams.Style |= 33554432;
               createParams.X = 0;
               createParams.Y = 0;
               createParams.Height = 100;
               createParams.Width = 100;
            }
            return createParams;
         }
      }
      
      /// <summary>
      /// Sets grid mode from the argument and starts with one row and one column.
      /// </summary>
      public MedicalViewer([MarshalAs(UnmanagedType.U1)] bool gridmode)
      {
         bool flag = false;
         try
         {
            this._gridMode = gridmode;
            this.InitializeProperties(1, 1);
            // Reading Handle forces the native window to be created inside the constructor; flag
            // is set only after this succeeds.
            IntPtr handle = this.Handle;
            flag = true;
         }
         finally
         {
            // If InitializeProperties or window creation threw, the partly built control is
            // disposed here, and the exception still leaves the constructor.
            if (!flag)
            {
               base.Dispose(true);
            }
         }
      }
      
      /// <summary>
      /// Always grid mode, sized to the given rows and columns; it uses the same dispose-on-failure
      /// pattern as the other constructors.
      /// </summary>
      public MedicalViewer(int rows, int columns)
      {
         bool flag = false;
         try
         {
            this._gridMode = true;
            this.InitializeProperties(rows, columns);
            IntPtr handle = this.Handle;
            flag = true;
         }
         finally
         {
            if (!flag)
            {
               base.Dispose(true);
            }
         }
      }
      
      /// <summary>
      /// Default constructor: grid mode with a single one-by-one grid.
      /// </summary>
      public MedicalViewer()
      {
         bool flag = false;
         try
         {
            this._gridMode = true;
            this.InitializeProperties(1, 1);
            IntPtr handle = this.Handle;
            flag = true;
         }
         finally
         {
            if (!flag)
            {
               base.Dispose(true);
            }
         }
      }
      
      /// <summary>
      /// Both dispose paths end in ReleaseUnmanaged, so the native object is freed whether or not
      /// disposing is true.
      /// </summary>
      private void ReleaseManaged()
      {
         this.ReleaseUnmanaged();
      }
      
      private unsafe void ReleaseUnmanaged()
      {
         MedicalViewerThunk* thunk = _thunk;
         if (thunk != null)
         {
            MedicalViewerThunk* ptr = thunk;
            // The native object is handed to Module1.bkr before its memory is deleted; the null
            // store afterwards stops a double free.
            Module1.bkr(((ak*)ptr));
            Module1.delete(((void*)ptr));
            _thunk = null;
         }
      }
      
      /// <summary>
      /// Writes one cell element per cell under MVLAYOUT/cells, giving its rows and columns and its
      /// lefttop and rightbottom corners. For a plain cell at LeftTop (0,0) and RightBottom
      /// (0.5,1), this gives: cell rows="1" columns="1", then position, then lefttop x="0" y="0"
      /// and rightbottom x="0.5" y="1". A null stream throws ArgumentNullException and grid mode
      /// throws InvalidOperationException; in both cases nothing is written.
      /// </summary>
      public void SaveLayout(Stream stream)
      {
         if (stream == null)
         {
            throw new ArgumentNullException();
         }
         else if (GridMode)
         {
            throw new InvalidOperationException();
         }
         else
         {
            XmlDocument document = new XmlDocument();
            XmlNode declaration ;
            string declaration_param1 = "";
            string declaration_param2 = "";
            declaration = document.CreateNode(XmlNodeType.XmlDeclaration, declaration_param1, declaration_param2);
            document.AppendChild(declaration);
            XmlElement element = document.CreateElement("MVLAYOUT");
            document.AppendChild((XmlNode)element);
            XmlElement element2 = document.CreateElement("cells");
            element.AppendChild((XmlNode)element2);
            for (int index = 0; index < this._cells.Count; index++)
            {
               XmlElement element3 = document.CreateElement("cell");
               XmlAttribute attribute = document.CreateAttribute("rows");
               XmlAttribute attribute2 = document.CreateAttribute("columns");
               XmlElement element4 = document.CreateElement("position");
               XmlElement element5 = document.CreateElement("lefttop");
               XmlElement element6 = document.CreateElement("rightbottom");
               XmlAttribute attribute3 = document.CreateAttribute("x");
               XmlAttribute attribute4 = document.CreateAttribute("y");
               XmlAttribute attribute5 = document.CreateAttribute("x");
               XmlAttribute attribute6 = document.CreateAttribute("y");
               // The exact type test means only cells whose runtime type is MedicalViewerMultiCell
               // write their own Rows and Columns; every other cell, subclasses included, writes 1
               // and 1.
               if (typeof(MedicalViewerMultiCell) == this._cells[index].GetType())
               {
                  try
                  {
                     attribute.Value = Convert.ToString(((MedicalViewerMultiCell)this._cells[index]).Rows);
                  }
                  finally
                  {
                  }
                  try
                  {
                     attribute2.Value = Convert.ToString(((MedicalViewerMultiCell)this._cells[index]).Columns);
                  }
                  finally
                  {
                  }
               }
               else
               {
                  try
                  {
                     attribute.Value = Convert.ToString(1);
                  }
                  finally
                  {
                  }
                  try
                  {
                     attribute2.Value = Convert.ToString(1);
                  }
                  finally
                  {
                  }
               }
               element3.Attributes.Append(attribute);
               element3.Attributes.Append(attribute2);
               MedicalViewerLayoutPosition layoutPosition = this._cells[index].LayoutPosition;
               try
               {
                  // Convert.ToString on a float uses the current culture's number format;
                  // LoadLayout reads it back with Convert.ToSingle, which uses the same culture.
                  attribute3.Value = Convert.ToString((float)layoutPosition.LeftTop.X);
               }
               finally
               {
               }
               try
               {
                  attribute4.Value = Convert.ToString((float)layoutPosition.LeftTop.Y);
               }
               finally
               {
               }
               element5.Attributes.Append(attribute3);
               element5.Attributes.Append(attribute4);
               element4.AppendChild((XmlNode)element5);
               try
               {
                  attribute5.Value = Convert.ToString((float)layoutPosition.RightBottom.X);
               }
               finally
               {
               }
               try
               {
                  attribute6.Value = Convert.ToString((float)layoutPosition.RightBottom.Y);
               }
               finally
               {
               }
               element6.Attributes.Append(attribute5);
               element6.Attributes.Append(attribute6);
               element4.AppendChild((XmlNode)element6);
               element3.AppendChild((XmlNode)element4);
               element2.AppendChild((XmlNode)element3);
            }
            // The document is built in full in memory and written to the stream only once, at the
            // end.
            document.Save(stream);
         }
      }
      
      /// <summary>
      /// Replaces all cells with empty MedicalViewerMultiCell cells placed at the positions stored
      /// by SaveLayout. The same null-stream and grid-mode checks as SaveLayout apply.
      /// </summary>
      public void LoadLayout(Stream stream)
      {
         if (stream == null)
         {
            throw new ArgumentNullException();
         }
         else if (GridMode)
         {
            throw new InvalidOperationException();
         }
         else
         {
            XmlDocument document = new XmlDocument();
            // With no resolver, the XmlDocument does not fetch external resources that the stream
            // refers to.
            document.XmlResolver = null;
            try
            {
               // Cells are cleared before the stream is parsed, so a stream that fails to parse or
               // lacks MVLAYOUT/cells leaves the viewer with no cells.
               this.Cells.Clear();
               document.Load(stream);
               if (document.SelectSingleNode("MVLAYOUT/cells") == null)
               {
                  throw new ArgumentException("Can't find cells tag");
               }
               else
               {
                  // Collects cell elements anywhere in the document, not only those under
                  // MVLAYOUT/cells. The rows and columns attributes written by SaveLayout are not
                  // read back.
                  XmlNodeList nodeListEltName = document.GetElementsByTagName("cell");
                  for (int index = 0; index < nodeListEltName.Count; index++)
                  {
                     XmlNode node = nodeListEltName[index].SelectSingleNode("position");
                     // A cell with no position element is skipped. A missing lefttop or
                     // rightbottom keeps that corner's value from a new
                     // MedicalViewerLayoutPosition. A corner element without an x or y attribute
                     // throws at .Value.
                     if (node != null)
                     {
                        XmlNode node2 = node.SelectSingleNode("lefttop");
                        MedicalViewerLayoutPosition layoutPosition = new MedicalViewerLayoutPosition();
                        if (node2 != null)
                        {
                           PointF leftTop;
                           leftTop = new PointF(Convert.ToSingle(node2.Attributes["x"].Value), Convert.ToSingle(node2.Attributes["y"].Value));
                           layoutPosition.LeftTop = leftTop;
                        }
                        XmlNode node3 = node.SelectSingleNode("rightbottom");
                        if (node3 != null)
                        {
                           PointF poiRightbottomPos;
                           poiRightbottomPos = new PointF(Convert.ToSingle(node3.Attributes["x"].Value), Convert.ToSingle(node3.Attributes["y"].Value));
                           layoutPosition.RightBottom = poiRightbottomPos;
                        }
                        // Each loaded cell has no image and is set to fit its image to the cell.
                        MedicalViewerCell item = new MedicalViewerMultiCell((RasterImage)null);
                        item.LayoutPosition = layoutPosition;
                        item.FitImageToCell = true;
                        this._cells.Add(item);
                     }
                  }
               }
            }
            finally
            {
            }
         }
      }
      
      [SpecialName]
      protected void raise__viewerScroll(object value0, EventArgs value1)
      {
         // Same local-copy pattern as raise__selectedCellsChanged.
         var tmp0 = this._viewerScroll;
         if (tmp0 != null)
         {
            tmp0(value0, value1);
         }
      }
      
      /// <summary>
      /// Invalidates each cell rather than the control's own surface; if _cells is null, it does
      /// nothing.
      /// </summary>
      public void Invalidate()
      {
         MedicalViewerCellCollection<MedicalViewerBaseCell> medicalViewerBaseCells = this._cells;
         if (medicalViewerBaseCells != null)
         {
            using (IEnumerator<MedicalViewerBaseCell> enumerator = medicalViewerBaseCells.GetEnumerator())
            {
               while (enumerator.MoveNext())
               {
                  enumerator.Current.Invalidate();
               }
            }
         }
      }
      
      /// <summary>
      /// Invalidates every cell and also calls UpdateView on the cells that are MedicalViewerCell;
      /// it does not call base.Refresh.
      /// </summary>
      public override void Refresh()
      {
         MedicalViewerCell medicalViewerCell;
         MedicalViewerCellCollection<MedicalViewerBaseCell> medicalViewerBaseCells = this._cells;
         if (medicalViewerBaseCells != null)
         {
            using (IEnumerator<MedicalViewerBaseCell> enumerator = medicalViewerBaseCells.GetEnumerator())
            {
               while (enumerator.MoveNext())
               {
                  MedicalViewerBaseCell current = enumerator.Current;
                  current.Invalidate();
                  if (current is MedicalViewerCell)
                  {
                     medicalViewerCell = (MedicalViewerCell) current;
                     medicalViewerCell.UpdateView();
                  }
               }
            }
         }
      }
      
      /// <summary>
      /// Walks cells in index order and returns the first one the native container reports as
      /// selected. The loop bound comes from the native cell count but indexes _cells, so the two
      /// counts must agree. If none is selected, it returns 0, the same value as when the first
      /// cell is selected.
      /// </summary>
      private unsafe int SearchForFirstSelected()
      {
         int cellCount = Module1.L_DispContainerGetCellCount(((void*)this.hContainer), 0);
         for (int index = 0; index < cellCount; index++)
         {
            IntPtr handle = this._cells[index].Handle;
            if (Module1.L_DispContainerIsCellSelected(((HWND__*)handle.ToPointer()), 0) != 0)
            {
               return index;
            }
         }
         return (0);
      }
      
      /// <summary>
      /// Links a cell newly added to the collection to this viewer.
      /// </summary>
      private void MedicalViewer_ItemAdded(object sender, RasterCollectionEventArgs<MedicalViewerBaseCell> e)
      {
         _cells.AttachToParent(this, e.Item);
      }
      
      /// <summary>
      /// Unlinks a cell from this viewer when it leaves the collection.
      /// </summary>
      private void MedicalViewer_ItemRemoved(object sender, RasterCollectionEventArgs<MedicalViewerBaseCell> e)
      {
         _cells.DeAttachFromParent(e.Item);
      }
      
      protected override void OnCreateControl()
      {
         base.OnCreateControl();
      }
      
      /// <summary>
      /// Treats the four arrow keys (Left, Up, Right, Down are consecutive Keys values) as input
      /// keys, so they reach key events instead of moving focus. A combination such as Shift+Left
      /// carries modifier bits above Down and falls through to base.IsInputKey.
      /// </summary>
      protected override bool IsInputKey(Keys keyData)
      {
         int f0 ;
         try
         {
            f0 = (keyData >= Keys.Left && keyData <= Keys.Down) ? 1 : (base.IsInputKey(keyData)?1:0);
         }
         finally
         {
         }
         return f0 != 0;
      }
      
      protected override void OnSizeChanged (EventArgs e)
      {
         try
         {
         }
         finally
         {
         }
      }
      
      /// <summary>
      /// Called from the native container on scroll. It raises ViewerScroll with empty EventArgs,
      /// so nCurPos is not passed on to handlers, and it returns 1.
      /// </summary>
      internal unsafe int ViewerScrollCallBack(void* hCon, int nCurPos, void* pViewerScrollUserData)
      {
         EventArgs e = new EventArgs();
         raise_ViewerScroll(this, e);
         return 1;
      }
      
      /// <summary>
      /// Called when the native container removes a cell; it removes the managed cell at the same
      /// index so both sides keep the same order.
      /// </summary>
      internal unsafe int RemoveCellCallBack(int nCellIndex, void* pUserData)
      {
         _cells.RemoveAt(nCellIndex);
         return 1;
      }
      
      /// <summary>
      /// Only flag value 1 is acted on: it resizes both splitter lists to match the current Rows
      /// and Columns. Every flag returns 1.
      /// </summary>
      internal unsafe int GenericCallBack(void* Struct, uint uFlags, void* pUserData)
      {
         if (uFlags == 1)
         {
            this.AdjustRows(this.Rows);
            this.AdjustColumns(this.Columns);
         }
         return 1;
      }
      
      [SpecialName]
      protected void raise__deleteCell(object value0, MedicalViewerDeleteEventArgs value1)
      {
         var tmp0 = this._deleteCell;
         if (tmp0 != null)
         {
            tmp0(value0, value1);
         }
      }
      
      /// <summary>
      /// Plain delegate event; handlers run through raise_DeleteCell.
      /// </summary>
      public event EventHandler<MedicalViewerDeleteEventArgs> DeleteCell
      {
         add
         {
            _deleteCell += value;
         }
         remove
         {
            _deleteCell -= value;
         }
      }
      
      [SpecialName]
      public void raise_DeleteCell(object sender, MedicalViewerDeleteEventArgs e)
      {
         raise__deleteCell(sender, e);
      }
      
      /// <summary>
      /// Adding a handler only counts it; removing the handler that brings the count to 0 passes
      /// zeros to L_DispContainerSetSelectedCellsCallBack to clear the native callback.
      /// </summary>
      public unsafe event EventHandler<MedicalViewerSelectedCellsChangedEventArgs> SelectedCellsChanged
      {
         add
         {
            _selectedCellsChanged += value;
            this._selectedCellsChangedSubClassed++;
         }
         remove
         {
            _selectedCellsChanged -= value;
            int subClassed = --this._selectedCellsChangedSubClassed;
            if (subClassed == 0)
            {
               Module1.L_DispContainerSetSelectedCellsCallBack(((void*)this.hContainer), 0L, 0L);
            }
         }
      }
      
      [SpecialName]
      public void raise_SelectedCellsChanged(object sender, MedicalViewerSelectedCellsChangedEventArgs e)
      {
         raise__selectedCellsChanged(sender, e);
      }
      
      /// <summary>
      /// Like SelectedCellsChanged, except that the count is clamped at 0 before it is tested, so
      /// an extra removal still clears the native scroll callback.
      /// </summary>
      public unsafe event EventHandler<EventArgs> ViewerScroll
      {
         add
         {
            _viewerScroll += value;
            this._viewerScrollSubclassed++;
         }
         remove
         {
            _viewerScroll -= value;
            int subClassed = --this._viewerScrollSubclassed;
            if (subClassed < 0)
            {
               this._viewerScrollSubclassed = 0;
            }
            if (this._viewerScrollSubclassed == 0)
            {
               Module1.L_DispContainerSetScrollCallBack(((void*)this.hContainer), 0L, 0L);
            }
         }
      }
      
      [SpecialName]
      public void raise_ViewerScroll(object sender, EventArgs e)
      {
         raise__viewerScroll(sender, e);
      }
      
      /// <summary>
      /// Returns true at the first other cell whose layout rectangle passes all four edge tests
      /// against cell's rectangle; cell itself is skipped by reference. On the X axis, edges that
      /// only touch do not count: 0–0.5 against 0.5–1 fails because 0.5 &gt;= 0.5.
      /// </summary>
      [return: MarshalAs(UnmanagedType.U1)]
      internal bool CellOverlaps(MedicalViewerBaseCell cell)
      {
         for (int i = 0; i < this._cells.Count; i++)
         {
            MedicalViewerBaseCell medicalViewerBaseCell = this._cells[i];
            if ((object) cell != (object) medicalViewerBaseCell)
            {
               MedicalViewerLayoutPosition layoutPosition = medicalViewerBaseCell.LayoutPosition;
               MedicalViewerLayoutPosition layoutPosition2 = cell.LayoutPosition;
               bool overlaps = !(layoutPosition.LeftTop.X >= layoutPosition2.RightBottom.X)
                  && !(layoutPosition2.LeftTop.X >= layoutPosition.RightBottom.X)
                  && !(layoutPosition.LeftTop.Y <= layoutPosition2.RightBottom.Y)
                  && !(layoutPosition2.LeftTop.Y <= layoutPosition.RightBottom.Y);
               if (overlaps)
               {
                  return (true);
               }
            }
         }
         return (false);
      }
      
      /// <summary>
      /// Must be paired with EndUpdate. Both go through the control's Handle rather than
      /// hContainer, and the native result goes through
      /// PrivateUtilities.CheckTheReturnValueForErrors.
      /// </summary>
      public unsafe void BeginUpdate()
      {
         try
         {
            IntPtr handle = this.Handle;
            PrivateUtilities.CheckTheReturnValueForErrors(Module1.L_DispContainerBeginUpdate(((HWND__*)handle.ToPointer()), 0));
         }
         finally
         {
         }
      }
      
      public unsafe void EndUpdate()
      {
         try
         {
            IntPtr handle = this.Handle;
            PrivateUtilities.CheckTheReturnValueForErrors(Module1.L_DispContainerEndUpdate(((HWND__*)handle.ToPointer()), 0));
         }
         finally
         {
         }
      }
      
      /// <summary>
      /// Set-only. The row index is cast unchecked to uint, so -1 reaches the native call as
      /// 4294967295.
      /// </summary>
      [Browsable(false)]
      public unsafe int VisibleRow
      {
         set
         {
            try
            {
               PrivateUtilities.CheckTheReturnValueForErrors(Module1.L_DispContainerSetFirstVisibleRow(((void*)this.hContainer), unchecked((uint) value), 0));
               this._visibleRow = value;
            }
            finally
            {
            }
         }
      }
      
      /// <summary>
      /// Returns the live collection; adding to or removing from it goes through the ItemAdded and
      /// ItemRemoved handlers, which attach and detach cells.
      /// </summary>
      [Browsable(false)]
      public MedicalViewerCellCollection<MedicalViewerBaseCell> Cells
      {
         get
         {
            return this._cells;
         }
      }
      
      /// <summary>
      /// Reports the empty-cell background color rather than the base control's BackColor.
      /// </summary>
      public override Color BackColor
      {
         get
         {
            Color color;
            try
            {
               color = this._emptyCellBackgroundColor;
            }
            finally
            {
            }
            return (color);
         }
      }
      
      /// <summary>
      /// Every set stores the value and passes 1 or 0 to the native container, even when the value
      /// is unchanged.
      /// </summary>
      [Category("Misc"), Description("Allow multiple selection")]
      public unsafe bool AllowMultipleSelection
      {
         [return: MarshalAs(UnmanagedType.U1)]
         get
         {
            return (this._allowMultipleSelection);
         }
         [param: MarshalAs(UnmanagedType.U1)]
         set
         {
            this._allowMultipleSelection = value;
            int f0 ;
            if (!value)
            {
               f0 = 0;
            }
            else
            {
               f0 = 1;
            }
            int value2 = f0;
            Module1.SetAllowMultipleSelection(((void*)this.hContainer), value2);
         }
      }
      
      [Category("Layout"), Description("Controls viewer layout options")]
      public MedicalViewerLayoutOptions LayoutOptions
      {
         get
         {
            return this._layoutOptions;
         }
      }
      
      /// <summary>
      /// Returns the stored default cursor rather than the base control's Cursor.
      /// </summary>
      public override Cursor Cursor
      {
         get
         {
            return (this._defaultCursor);
         }
      }
      
      [Category("Appearance"), Description("The cursor that appears when the pointer moves over one of the horizontal splitters")]
      public Cursor ResizeVerticalCursor
      {
         get
         {
            try
            {
            }
            finally
            {
            }
            return (this._resizeVerticalCursor);
         }
      }
      
      [Category("Appearance"), Description("The cursor that appears when the pointer moves over one of the vertical splitters")]
      public Cursor ResizeHorizontalCursor
      {
         get
         {
            try
            {
            }
            finally
            {
            }
            return (this._resizeHorizontalCursor);
         }
      }
      
      [Category("Appearance"), Description("The cursor that appears when the pointer moves over the intersection between the horizontal and the vertical splitter")]
      public Cursor ResizeBoth
      {
         get
         {
            try
            {
            }
            finally
            {
            }
            return (this._resizeBoth);
         }
      }
      
      [Category("Splitters"), Description("Show the splitters at the right and the bottom of the viewer to allow changing the layout automatically")]
      public bool UseExtraSplitters
      {
         [return: MarshalAs(UnmanagedType.U1)]
         get
         {
            return (this._useExtraSplitters);
         }
      }
      
      [Browsable(false)]
      public unsafe MedicalViewerSynchronizationType SynchronizationType
      {
         get
         {
            return (this._synchronizationType);
         }
         // The enum value goes through int to uint unchecked before it reaches the native
         // container.
         set
         {
            this._synchronizationType = value;
            Module1.SetSynchronizationFlag(((void*)(IntPtr)this.hContainer), unchecked((uint) (int) value));
         }
      }
      
      private void AdjustRows (int newRowCount)
      {
         this.AdjustList(this._rowSplitters, newRowCount);
         this.FillSplittersValues(this._rowSplitters);
      }
      
      private void AdjustColumns(int newColumnCount)
      {
         this.AdjustList(this._columnSplitters, newColumnCount);
         this.FillSplittersValues(this._columnSplitters);
      }
      
      /// <summary>
      /// Keeps one splitter fewer than the row or column count. For 4 rows the target is 3: with 5
      /// splitters, RemoveRange(3, 2) trims the last two; with 1, AddRange(2) adds two.
      /// FillSplittersValues runs after this in both callers.
      /// </summary>
      private void AdjustList(MedicalViewerSplitterCollection<MedicalViewerSplitter> list, int newRowCount)
      {
         int num = newRowCount - 1;
         int count = list.Count;
         if (count != num)
         {
            if (count > num)
            {
               list.RemoveRange(num, count - num);
            }
            else
            {
               list.AddRange(num - count);
            }
         }
      }
      
      [Category("Splitters"), Description("The vertical splitter position")]
      public MedicalViewerSplitterCollection<MedicalViewerSplitter> RowSplitters
      {
         get
         {
            return this._rowSplitters;
         }
      }
      
      [Category("Splitters"), Description("The horizontal splitter position")]
      public MedicalViewerSplitterCollection<MedicalViewerSplitter> ColumnSplitters
      {
         get
         {
            return this._columnSplitters;
         }
      }
      
      [Category("Misc"), Description("Show the reference line of the cell only if it's selected")]
      public unsafe bool ShowSelectedReferenceLine
      {
         [return: MarshalAs(UnmanagedType.U1)]
         get
         {
            return (this._showSelectedReferenceLine);
         }
         [param: MarshalAs(UnmanagedType.U1)]
         set
         {
            this._showSelectedReferenceLine = value;
            int f0 ;
            if (!value)
            {
               f0 = 0;
            }
            else
            {
               f0 = 1;
            }
            int value2 = f0;
            Module1.L_SetShowReferenceLineForSelectedCellsOnly(((void*)this.hContainer), value2);
         }
      }
      
      /// <summary>
      /// Handler hooked to the control's DragDrop by the ViewerDragDrop event; it wraps the
      /// arguments with the cell under the pointer and raises ViewerDragDrop.
      /// </summary>
      internal void OnViewerDragDrop (object sender, DragEventArgs args)
      {
         MedicalViewerDragEventArgs viewerArgs = GetViewerArgs(sender, args);
         raise_ViewerDragDrop (sender, viewerArgs);
      }
      
      /// <summary>
      /// Handler hooked to DragOver by the ViewerDragOver event, built the same way as
      /// OnViewerDragDrop.
      /// </summary>
      internal void OnViewerDragOver(object sender, DragEventArgs args)
      {
         MedicalViewerDragEventArgs viewerArgs = GetViewerArgs(sender, args);
         raise_ViewerDragOver (sender, viewerArgs);
      }
      
      /// <summary>
      /// X and Y are screen coordinates, as in DragEventArgs, so they are converted to client
      /// coordinates first. The first visible cell in collection order whose Bounds contain the
      /// point is returned, so where cells overlap the lowest index wins. Null means no visible
      /// cell is under the point.
      /// </summary>
      private MedicalViewerBaseCell GetCell(int X, int Y)
      {
         Point point = PointToClient(new Point(X, Y));
         for (int index = 0; index < Cells.Count; index++)
         {
            if (Cells[index].Visible)
            {
               Rectangle bounds = Cells[index].Bounds;
               if (bounds.Contains (point))
               {
                  return (Cells[index]);
               }
            }
         }
         return (null);
      }
      
      /// <summary>
      /// Index and subCellIndex stay -1 when no cell is under the pointer. GetSubCell receives the
      /// unconverted screen X and Y along with the cell's window handle.
      /// </summary>
      private unsafe MedicalViewerDragEventArgs GetViewerArgs (object sender, DragEventArgs args)
      {
         int index = -1;
         int subCellIndex = -1;
         MedicalViewerBaseCell cell = GetCell(args.X, args.Y);
         if (cell != null)
         {
            index = Cells.IndexOf(cell);
            IntPtr handle = cell.Handle;
            subCellIndex = Module1.GetSubCell(((HWND__*)handle.ToPointer()), args.X, args.Y);
         }
         return (new MedicalViewerDragEventArgs (cell, index, subCellIndex, args.Data, args.KeyState, args.X, args.Y, args.AllowedEffect, args.Effect));
      }
      
      [SpecialName]
      protected void raise__viewerDragDrop(object value0, MedicalViewerDragEventArgs value1)
      {
         var tmp0 = this._viewerDragDrop;
         if (tmp0 != null)
         {
            tmp0(value0, value1);
         }
      }
      
      [SpecialName]
      protected void raise__viewerDragOver(object value0, MedicalViewerDragEventArgs value1)
      {
         var tmp0 = this._viewerDragOver;
         if (tmp0 != null)
         {
            tmp0(value0, value1);
         }
      }
      
      /// <summary>
      /// DragDrop is hooked once, while any handler is added, so OnViewerDragDrop raises all
      /// handlers once per drop.
      /// </summary>
      public event EventHandler<MedicalViewerDragEventArgs> ViewerDragDrop
      {
         add
         {
            _viewerDragDrop += value;
            DragDrop -= OnViewerDragDrop;
            DragDrop += OnViewerDragDrop;
         }
         // When the last handler is removed, the control's DragDrop handler is unhooked as well.
         remove
         {
            _viewerDragDrop -= value;
            if (_viewerDragDrop == null)
               DragDrop -= OnViewerDragDrop;
         }
      }
      
      [SpecialName]
      public void raise_ViewerDragDrop(object sender, MedicalViewerDragEventArgs e)
      {
         raise__viewerDragDrop(sender, e);
      }
      
      /// <summary>
      /// DragOver is hooked once, while any handler is added, so OnViewerDragOver raises all
      /// handlers once per move.
      /// </summary>
      public event EventHandler<MedicalViewerDragEventArgs> ViewerDragOver
      {
         add
         {
            _viewerDragOver += value;
            DragOver -= OnViewerDragOver;
            DragOver += OnViewerDragOver;
         }
         // When the last handler is removed, the control's DragOver handler is unhooked as well.
         remove
         {
            _viewerDragOver -= value;
            if (_viewerDragOver == null)
               DragOver -= OnViewerDragOver;
         }
      }
      
      [SpecialName]
      public void raise_ViewerDragOver(object sender, MedicalViewerDragEventArgs e)
      {
         raise__viewerDragOver(sender, e);
      }
      
      [Browsable (false)]
      public unsafe bool Exploded
      {
         [return: MarshalAs(UnmanagedType.U1)]
         get
         {
            return (this._exploded);
         }
         [param: MarshalAs(UnmanagedType.U1)]
         set
         {
            // The native explode call is made only when the value changes, and _exploded is
            // updated only if that call returns 1; any other result leaves the getter unchanged
            // and throws nothing.
            if (this._exploded != value)
            {
               int f0 ;
               if (!value)
               {
                  f0 = 0;
               }
               else
               {
                  f0 = 1;
               }
               int value2 = f0;
               if (Module1.L_DispContainerExplodeViewer(((void*)(IntPtr)this.hContainer), value2, 0) == 1)
               {
                  this._exploded = value;
               }
            }
         }
      }
      
      [Browsable (false)]
      public unsafe bool FullExplode
      {
         [return: MarshalAs(UnmanagedType.U1)]
         get
         {
            return (this._fullExplode);
         }
         [param: MarshalAs(UnmanagedType.U1)]
         set
         {
            // Same guard as Exploded: no native call when the value is unchanged, and the field
            // changes only on a return of 1.
            if (this._fullExplode != value)
            {
               int f0 ;
               if (!value)
               {
                  f0 = 0;
               }
               else
               {
                  f0 = 1;
               }
               int value2 = f0;
               if (Module1.L_DispContainerSetFullExploded(((void*)(IntPtr)this.hContainer), value2, 0) == 1)
               {
                  this._fullExplode = value;
               }
            }
         }
      }
      
      [HandleProcessCorruptedStateExceptions]
      protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool value)
      {
         // With disposing true, the native object is released through ReleaseManaged; on the
         // finalizer path it is released directly. In both cases base.Dispose runs in finally, so
         // it is reached even if the release throws.
         if (value)
         {
            try
            {
               this.ReleaseManaged();
            }
            finally
            {
               base.Dispose(true);
            }
         }
         else
         {
            try
            {
               this.ReleaseUnmanaged();
            }
            finally
            {
               base.Dispose(false);
            }
         }
      }
   }
}
