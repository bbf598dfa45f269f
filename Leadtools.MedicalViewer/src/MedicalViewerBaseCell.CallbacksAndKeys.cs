/*
 * Links a viewer cell's native display window to managed events, the annotation layer and the
 * public cell API. Native callbacks for user tags, annotation clicks, annotation creation and
 * window-level changes are wrapped in event-argument objects and raised as managed events.
 * Annotation edit and draw designers are ended here, and the cursor is chosen from what lies under
 * the mouse. The Delete key becomes delete-cell and delete-annotation events, after which the code
 * performs whichever deletions the handlers leave enabled. Public label, orientation, window-level
 * and action methods forward to native calls on the cell's window handle, which each constructor
 * forces into existence.
 */
namespace Leadtools.MedicalViewer
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Drawing;
   using System.Windows.Forms;

   using Leadtools;
   using Leadtools.Annotations;

   /// <summary>
   /// This class represents a viewing window for medical image data.
   /// </summary>
   public partial class MedicalViewerBaseCell : Control, INotifyPropertyChanged
   {
      /// <summary>
      /// Packs the designer, its kind, subcell index, container and object into one event-argument
      /// object and raises DesignerCreated; the container is passed to the constructor ahead of the
      /// object, unlike this method's own parameter order.
      /// </summary>
      private void SendDesignerCreated(AnnDesigner designer, MedicalViewerDesignerType type, int subCellIndex, AnnObject annObject, AnnContainer container)
      {
         MedicalViewerDesignerCreatedEventArgs e = new MedicalViewerDesignerCreatedEventArgs(type, designer, subCellIndex, container, annObject);
         raise_DesignerCreated(this, e);
      }

      /// <summary>
      /// Ends free drawing with a designer: the cursor confinement is released first, then, if a
      /// draw designer is active, it is detached and the drawing flag is cleared.
      /// </summary>
      private unsafe void EndDrawDesigner()
      {
         // Passing null releases any rectangle the pointer was confined to while drawing, even
         // when no draw designer is active.
         Module1.ClipCursor(null);
   
         if (_drawDesigner != null)
         {
            // Unsubscribing before dropping the reference stops the designer from calling
            // AnnotationDraw after drawing has ended.
            _drawDesigner.Draw -= new EventHandler<AnnDrawDesignerEventArgs>(AnnotationDraw);
            _drawDesigner = null;
            _draw = false;
         }
      }

      /// <summary>
      /// Runs for every object added to a container hooked up by InitializeAnnotationContainer; the
      /// annotation view is refreshed first, then the new object gets its fixed-state flags.
      /// </summary>
      private void OnAdvancedAnnotationItemAdded(object sender, RasterCollectionEventArgs<AnnObject> e)
      {
         RefreshAnnotation();
         e.Item.FixedState = GetFixedState(e.Item);
      }

      private void OnAdvancedAnnotationItemRemoved(object sender, RasterCollectionEventArgs<AnnObject> e)
      {
      }

      /// <summary>
      /// Returns the position of the first subcell whose container is the given one, or -1 when no
      /// subcell matches, including when the list is empty.
      /// </summary>
      private int FindAnnotationContainerIndex(AnnContainer container)
      {
         for (int i = 0; i < _subCells.Count; i++)
         {
            if (_subCells[i]._container == container)
            {
               return i;
            }
         }
         return -1;
      }

      /// <summary>
      /// Only text and text-pointer edit designers count as editable; null and every other designer
      /// type return false.
      /// </summary>
      private bool IsEditableAnnotation(AnnEditDesigner editDesigner)
      {
         if (editDesigner == null)
            return false;

         if (editDesigner is AnnTextEditDesigner)
            return true;

         if (editDesigner is AnnTextPointerEditDesigner)
            return true;

         return false;
      }

      /// <summary>
      /// Nothing is raised unless _data3DRequestedSubclassed is non-zero, so building the event
      /// arguments costs nothing when no one listens; the integer is cast straight to the request
      /// type without checking.
      /// </summary>
      private void SendCellInformation(int type)
      {
         if (_data3DRequestedSubclassed != 0)
         {
            MedicalViewerData3DRequestedEventArgs e = new MedicalViewerData3DRequestedEventArgs(this, (MedicalViewer3DRequestedInformationType)type);
            e._createdInternally = true;
            raise__data3DRequested(this, e);
         }
      }

      /// <summary>
      /// Requests information of type 16 through the same subscription check as the overload above.
      /// </summary>
      private void SendCellInformation()
      {
         SendCellInformation(16);
      }

      /// <summary>
      /// Raised like SendCellInformation but also carries the tag row and alignment, so a handler
      /// can tell which tag the request is about.
      /// </summary>
      private void SendTagEvent(int row, MedicalViewerTagAlignment alignment, int type)
      {
         if (_data3DRequestedSubclassed != 0)
         {
            MedicalViewerData3DRequestedEventArgs e = new MedicalViewerData3DRequestedEventArgs(this, (MedicalViewer3DRequestedInformationType)type);
            e._createdInternally = true;
            e.row = row;
            e.alignment = alignment;

            raise__data3DRequested(this, e);
         }
      }

      /// <summary>
      /// Starts from the cell-wide fixed-state flags and adds Scrolling only for ruler objects, so
      /// a ruler keeps every flag other objects have plus that one.
      /// </summary>
      private AnnFixedStateOperations GetFixedState(AnnObject annObject)
      {
         AnnFixedStateOperations operations = GetFixedState();

         if (annObject is AnnRulerObject)
         {
            operations |= AnnFixedStateOperations.Scrolling;
         }
         return operations;
      }

      /// <summary>
      /// Rebuilds the annotation data for exactly one subcell without freeing the old data, then
      /// marks it as an empty placeholder that RemoveEmptyAnnotationContainer can later discard.
      /// </summary>
      internal void UpdateAdvancedAnnotationData(bool forEmpty)
      {
         UpdateAdvancedAnnotationData(1, false);
         // The flag is set after the rebuild, so the rebuild still sees the previous value of
         // _forEmpty.
         _forEmpty = forEmpty;
      }

      /// <summary>
      /// When freePrevious is true the existing annotation objects are released before the new
      /// count is applied; otherwise the update builds on what is already there.
      /// </summary>
      internal void UpdateAdvancedAnnotationData(int newCount, bool freePrevious)
      {
         if (freePrevious)
         {
            FreeNetAnnotation();
         }
         UpdateAdvancedAnnotationData(newCount);
      }

      /// <summary>
      /// Discards the placeholder subcell created by UpdateAdvancedAnnotationData(bool), and only
      /// while _forEmpty is set.
      /// </summary>
      private void RemoveEmptyAnnotationContainer()
      {
         if (_forEmpty)
         {
            // The flag is cleared before anything else, so a second call does nothing even if the
            // list turns out to be empty.
            _forEmpty = false;
            if (_subCells.Count >= 1)
            {
               MedicalViewerSubCell subCell = _subCells[0];
               if (subCell.EditDesigner != null)
               {
                  EndEditDesigner(0);
               }
               // Any open edit designer on subcell 0 is ended before its container is disposed and
               // the subcell is removed, so the designer never points at a disposed container.
               PrivateUtilities.CallDispose(subCell._container);
               _subCells.RemoveAt(0);
            }
         }
      }

      /// <summary>
      /// Native drawing hook for user tags: the memory DC and rectangle from native code become a
      /// Graphics and a Rectangle that UserTag handlers draw on, and success is returned to the
      /// native caller.
      /// </summary>
      internal unsafe int UserTagCallback(int nCellIndex, HDC__* hMemDC, tagRECT* lpRect, void* pUserData)
      {
         Graphics g = null;
         try
         {
            Rectangle rcPosition = Tools.ConvertRect(lpRect);
            IntPtr hDC = new IntPtr(hMemDC);
            // The Graphics wraps the native memory DC and is disposed before returning, so
            // handlers must finish drawing within the event and must not keep it.
            g = Graphics.FromHdc(hDC);
            MedicalViewerUserTagEventArgs e = new MedicalViewerUserTagEventArgs(g, rcPosition, nCellIndex);
            raise_UserTag(this, e);
            g.Dispose();
            return (int)tag_L_ERROR.L_SUCCESS;
         }
         finally
         {
            PrivateUtilities.CallDispose(g);
         }
      }

      /// <summary>
      /// Turns a native annotation click into an AnnotationClicked event; any exception from a
      /// handler is swallowed, so the native caller always receives success.
      /// </summary>
      internal unsafe int AnnotationClickedCallback(uint uMessage, int nX, int nY, int nCellIndex, int nSubCellIndex, void* pUserData)
      {
         try
         {
            MedicalViewerMouseButtons messageButton = MedicalViewerMouseButtons.None;
            // Only these five message values map to a button; any other value leaves the button as
            // None, and the event is still raised.
            switch (uMessage)
            {
               case 514:
               {
                  messageButton = MedicalViewerMouseButtons.Left;
                  break;
               }
               case 517:
               {
                  messageButton = MedicalViewerMouseButtons.Right;
                  break;
               }
               case 520:
               {
                  messageButton = MedicalViewerMouseButtons.Middle;
                  break;
               }
               case 556:
               {
                  messageButton = MedicalViewerMouseButtons.Xbutton1;
                  break;
               }
               case 588:
               {
                  messageButton = MedicalViewerMouseButtons.Xbutton2;
                  break;
               }
            }
            MedicalViewerAnnotationClickedEventArgs e = new MedicalViewerAnnotationClickedEventArgs(nCellIndex, nSubCellIndex, nX, nY, messageButton);
            raise_AnnotationClicked(this, e);
         }
         catch (Exception)
         {
         }
         return (int)tag_L_ERROR.L_SUCCESS;
      }

      /// <summary>
      /// Raises AnnotationCreated with the annotation type cast straight to an action type; handler
      /// exceptions are swallowed and success is always returned.
      /// </summary>
      internal unsafe int AnnotationCreatedCallback(int nCellIndex, int nSubCellIndex, uint uAnnotationType, void* pUserData)
      {
         try
         {
            MedicalViewerAnnotationCreatedEventArgs e = new MedicalViewerAnnotationCreatedEventArgs(nCellIndex, nSubCellIndex, (MedicalViewerActionType)uAnnotationType);
            raise_AnnotationCreated(this, e);
         }
         catch (Exception)
         {
         }
         return (int)tag_L_ERROR.L_SUCCESS;
      }

      /// <summary>
      /// Raises ChangingWindowLevel with the old and new width and center; there is no try block
      /// here, so an exception from a handler leaves this method instead of returning success.
      /// </summary>
      internal unsafe int ChangingWindowLevelCallBack(int nSubCellIndex, int nOldWidth, int nOldCenter, int nWidth, int nCenter, void* pUserData)
      {
         MedicalViewerChangingWindowLevelEventArgs e = new MedicalViewerChangingWindowLevelEventArgs(nSubCellIndex, nOldWidth, nOldCenter, nWidth, nCenter);
         raise_ChangingWindowLevel(this, e);
         return (int)tag_L_ERROR.L_SUCCESS;
      }

      /// <summary>
      /// Sets the current subcell index before ending its edit designer, because the bool overload
      /// works only on _subCellIndex.
      /// </summary>
      internal void EndEditDesigner(int subCellIndex)
      {
         _subCellIndex = subCellIndex;
         EndEditDesigner(true);
      }

      /// <summary>
      /// Ends the edit designer of the subcell at _subCellIndex, if one exists, and clears it; that
      /// index must be valid in _subCells before the call.
      /// </summary>
      internal void EndEditDesigner(bool cancelUndo)
      {
         AnnEditDesigner editDesigner = _subCells[_subCellIndex].EditDesigner;
         if (editDesigner != null)
         {
            AnnGroupObject groupObject;
            bool isGroupEdit = false;
            // Whether the edited object is a group is recorded before End() is called, and that
            // recorded result decides the cleanup below.
            isGroupEdit |= (editDesigner.EditObject is AnnGroupObject);
            if (editDesigner.HasStarted)
            {
               editDesigner.End();
            }
            // A group being edited is broken up, removed from the subcell's container and
            // disposed, so the group object itself does not stay in the container.
            if (isGroupEdit)
            {
               groupObject = (AnnGroupObject)editDesigner.EditObject;
               AnnContainer cont = _subCells[_subCellIndex].AnnotationContainer;
               groupObject.Ungroup();
               cont.Objects.Remove(groupObject);
               PrivateUtilities.CallDispose(groupObject);
            }
            _subCells[_subCellIndex].EditDesigner = null;
         }
      }

      /// <summary>
      /// Chooses the cursor for the mouse position packed in lParam and returns true when a cursor
      /// was set or left unchanged on purpose, and false when the pointer is off a subcell, on a
      /// frozen subcell, or not over an annotation.
      /// </summary>
      private unsafe bool UpdateCursor(long lParam, bool calculateSubCellIndexAgain)
      {
         // ignore cursor updating while drawing
         if (_annotationActionStarted == true)
         {
            return true;
         }

         int newIndex;
         if (calculateSubCellIndexAgain)
         {
            // The low 16 bits of lParam hold x and the high 16 bits hold y, each read as a signed
            // short; for example 0x00320064 gives x = 100 and y = 50. A result of -1 means no
            // subcell is under that point.
            newIndex = Module1.GetSubCellIndex((HWND__*)this.Handle, (short)(uint)lParam, (short)((uint)lParam >> 16));
            if (newIndex == -1)
            {
               return false;
            }
         }
         else
         {
            newIndex = _subCellIndex;
         }

         MedicalViewerUserMode mode = _subCells[newIndex].UserMode;

         // Frozen subcells of a multi-cell get no annotation cursor at all.
         if (this is MedicalViewerMultiCell)
         {
            if (((MedicalViewerMultiCell)this).SubCellFrozen(newIndex) == true)
            {
               return false;
            }
         }

         //   while drawing annotation don't set cursor
         
         AnnRunDesigner annRunDesigner = _runDesigner;
         // While a run designer is active, the cursor is left unchanged and the method still
         // reports true.
         if(annRunDesigner != null && annRunDesigner.HasStarted)
         {
            return true;
         }

         // The same packed x and y as above are turned into an annotation point and hit-tested
         // against the subcell's container.
         AnnPoint point = new AnnPoint((float)(short)((uint)lParam), (float)(short)(((uint)lParam) >> 16));
         AnnObject pAnnObject = _subCells[newIndex].AnnotationContainer.HitTest(point, 3);

         // In Run mode only a hit matters: any annotation under the pointer shows the run-time
         // hand, and empty space restores the default cursor.
         if (mode == MedicalViewerUserMode.Run)
         {
            if (pAnnObject == null)
            {
               if (base.Cursor != Cursors.Arrow)
               {
                  base.Cursor = _defaultCursor;
               }
               return false;
            }
            else
            {
               SetNetAnnotationCursor(MedicalViewerCurrentCursor.RunTimeHand);
            }
         }
         else
         {
            // In design mode the open edit designer is read from _subCells[_subCellIndex], while
            // the hit test above uses newIndex.
            AnnEditDesigner editDesigner = _subCells[_subCellIndex].EditDesigner;
            if (editDesigner != null)
            {
               // A result of -1 means no control point was hit, -2 the rotation center, -3 the
               // rotation handle, and zero or more the index of a control point.
               int result = HitTestDesignerControlPoints(_subCells[newIndex].AnnotationContainer,
                  editDesigner, point);
               if (result != -1)
               {
                  if (result == -2)
                  {
                     SetNetAnnotationCursor(MedicalViewerCurrentCursor.MoveRotationCenter);
                  }
                  else if (result == -3)
                  {
                     SetNetAnnotationCursor(MedicalViewerCurrentCursor.RotateHandle);
                  }
                  else
                  {
                     // Objects that are not rectangles get the free-move handle for any control
                     // point; results below -3 set no cursor but still return true.
                     if (editDesigner.EditObject is AnnRectangleObject == false)
                     {
                        if (result >= 0)
                        {
                           SetNetAnnotationCursor(MedicalViewerCurrentCursor.MoveFreeHandle);
                        }
                     }
                     else
                     {
                        // The rotation angle is rounded to the nearest 45-degree step and added to
                        // the point index, and the sum modulo 8 picks the resize arrow, so the
                        // arrow turns with the object. For example, angle 0 with point 0 gives (23
                        // / 45 + 0) & 7 = 0, so NWSE is used; angle 90 with point 0 gives (113 /
                        // 45 + 0) & 7 = 2, so NESW is used.
                        switch ((uint)((((int)editDesigner.EditObject.CalculateRotateAngle() + 23) / 45 + result) & 0x07))
                        {
                           case 0:
                           {
                              SetNetAnnotationCursor(MedicalViewerCurrentCursor.ResizeNWSE);
                              break;
                           }
                           case 1:
                           {
                              SetNetAnnotationCursor(MedicalViewerCurrentCursor.ResizeVertical);
                              break;
                           }
                           case 2:
                           {
                              SetNetAnnotationCursor(MedicalViewerCurrentCursor.ResizeNESW);
                              break;
                           }
                           case 3:
                           {
                              SetNetAnnotationCursor(MedicalViewerCurrentCursor.ResizeHorizontal);
                              break;
                           }
                           case 4:
                           {
                              SetNetAnnotationCursor(MedicalViewerCurrentCursor.ResizeNWSE);
                              break;
                           }
                           case 5:
                           {
                              SetNetAnnotationCursor(MedicalViewerCurrentCursor.ResizeVertical);
                              break;
                           }
                           case 6:
                           {
                              SetNetAnnotationCursor(MedicalViewerCurrentCursor.ResizeNESW);
                              break;
                           }
                           case 7:
                           {
                              SetNetAnnotationCursor(MedicalViewerCurrentCursor.ResizeHorizontal);
                              break;
                           }
                        }
                     }
                  }
               }
               else
               {
                  // Over the object already being edited the pointer shows Move; over any other
                  // annotation it shows Select.
                  if (pAnnObject != null)
                  {
                     SetNetAnnotationCursor((pAnnObject == editDesigner.EditObject) ? MedicalViewerCurrentCursor.MoveAnnotation : MedicalViewerCurrentCursor.SelectAnnotation);
                  }
                  else
                  {
                     if (base.Cursor != _defaultCursor)
                     {
                        base.Cursor = _defaultCursor;
                     }
                     return false;
                  }
               }
            }
            else
            {
               if (pAnnObject != null)
               {
                  SetNetAnnotationCursor(MedicalViewerCurrentCursor.SelectAnnotation);
               }
               else
               {
                  if (base.Cursor != _defaultCursor)
                  {
                     base.Cursor = _defaultCursor;
                  }
                  return false;
               }
            }
         }
         return true;
      }

      private bool UpdateCursor(long lParam)
      {
         return UpdateCursor(lParam, true);
      }

      /// <summary>
      /// Hooks the container's add and remove notifications, so objects added later get fixed-state
      /// flags through OnAdvancedAnnotationItemAdded.
      /// </summary>
      internal void InitializeAnnotationContainer(AnnContainer container)
      {
         container.Objects.ItemAdded += new EventHandler<RasterCollectionEventArgs<AnnObject>>(OnAdvancedAnnotationItemAdded);
         container.Objects.ItemRemoved += new EventHandler<RasterCollectionEventArgs<AnnObject>>(OnAdvancedAnnotationItemRemoved);
      }

      /// <summary>
      /// One automation manager is shared by every cell in the process; it is created with its
      /// default objects on the first read and reused after that.
      /// </summary>
      internal static AnnAutomationManager Automation
      {
         get
         {
            if (_automation == null)
            {
               _automation = new AnnAutomationManager();
               _automation.CreateDefaultObjects();
            }
            return _automation;
         }
      }

      /// <summary>
      /// Codes from Keys.Left through Keys.Down (the four arrow keys) are claimed as input keys, so
      /// they reach OnKeyDown instead of moving focus; other keys fall back to the base class.
      /// </summary>
      protected override bool IsInputKey(Keys keyData)
      {
         try
         {
            if ((int)keyData >= (int)Keys.Left && (int)keyData <= (int)Keys.Down)
               return true;
            
            return base.IsInputKey(keyData);
         }
         finally
         {
         }
      }

      protected override unsafe void OnKeyDown(KeyEventArgs e)
      {
         base.OnKeyDown(e);
         // While an annotation action is in progress every key is marked handled, and the Delete
         // logic below does not run.
         if (_annotationActionStarted)
         {
            e.Handled = true;
         }
         else
         {
            try
            {
               int i;

               MedicalViewerDeleteEventArgs eCells;
               MedicalViewerDeleteEventArgs eAnnotation;

               ArrayList cellIndxesCell = new ArrayList();
               ArrayList cellIndxesAnnotation = new ArrayList();

               // Any exception during the Delete handling below is swallowed, so a failing handler
               // or deletion does not escape key processing.
               if (e.KeyCode == Keys.Delete)
               {
                  i = 0;
                  e.Handled = true;
                  
                  if (_parentViewer != null)
                  {
                     // First pass: selected cells that have a selected annotation (reported by a
                     // non-zero type) are queued for annotation deletion.
                     while (i < _parentViewer.Cells.Count)
                     {
                        if (_parentViewer.Cells[i].Selected == true && _parentViewer.Cells[i].SubCell_GetSelectedAnnotationAttributes(-2).Type != 0)
                        {
                           cellIndxesAnnotation.Add(i);
                        }
                        i++;
                     }

                     i = 0;
                     
                     // Second pass: selected cells that pass the native base-cell check and have
                     // no selected annotation are queued for cell deletion, so a cell lands in at
                     // most one list.
                     while (i < _parentViewer.Cells.Count)
                     {
                        if (Module1.IsDerivedFromBaseCell((HWND__*)_parentViewer.Cells[i].Handle, 0) != 0)
                        {
                           MedicalViewerBaseCell basecell = _parentViewer.Cells[i];
                           if (basecell.Selected == true && basecell.SubCell_GetSelectedAnnotationAttributes(-2).Type == 0)
                           {
                              cellIndxesCell.Add(i);
                           }
                        }
                        i++;
                     }

                     
                     int countCell = i;
                     // countCell.GetType() is typeof(int), so the ArrayList becomes an int array;
                     // the count variable plays no other part.
                     eCells = new MedicalViewerDeleteEventArgs((int[])cellIndxesCell.ToArray(countCell.GetType()));

                     
                     int countAnnotation = i;
                     eAnnotation = new MedicalViewerDeleteEventArgs((int[])cellIndxesAnnotation.ToArray(countAnnotation.GetType()));


                     if (eCells.CellIndexes.Length != 0)
                     {
                        // DeleteCell is raised on the parent viewer, but only when at least one
                        // cell was queued.
                        _parentViewer.raise_DeleteCell(_parentViewer, eCells);
                     }
                     if (eAnnotation.CellIndexes.Length != 0)
                     {
                        // DeleteAnnotation is raised only when something was queued and
                        // _deleteAnnotationSubClassed is positive; either way, the Delete flag
                        // below then decides whether deletion happens.
                        if (_deleteAnnotationSubClassed > 0)
                        {
                           raise_DeleteAnnotation(this, eAnnotation);
                        }
                     }


                     i = 0;
                     
                     // Annotations are deleted before any cell is removed, so the collected
                     // indexes still point at the intended cells.
                     if (eAnnotation.Delete == true)
                     {
                        i = 0;
                        MedicalViewerBaseCell cell = null;
                        while (i < eAnnotation.CellIndexes.Length)
                        {
                           cell = _parentViewer.Cells[eAnnotation.CellIndexes[i]];
                           cell.SubCell_DeleteSelectedAnnotation(-2);
                           i++;
                        }
                     }

                     
                     if (eCells.Delete == true)
                     {
                        // Cells are removed from the last collected index down to the first; the
                        // indexes were collected in ascending order, so removing from the end
                        // keeps the lower ones pointing at the same cells.
                        i = eCells.CellIndexes.Length - 1;
                        MedicalViewerBaseCell cell = null;
                        while (i >= 0)
                        {
                           cell = _parentViewer.Cells[eCells.CellIndexes[i]];
                           _parentViewer.Cells.Remove(cell);
                           PrivateUtilities.CallDispose(cell);
                           i--;
                        }
                     }
                     
                  }
                  else  // not a viewer so we can delete only the selected annotations
                  {
                     // Without a parent viewer only this cell is considered, and it is reported as
                     // index 0.
                     if (SubCell_GetSelectedAnnotationAttributes(-2).Type != 0)
                     {
                        cellIndxesAnnotation.Add(0);
                     }

                     
                     int countAnnotation = 0;
                     eAnnotation = new MedicalViewerDeleteEventArgs((int[])cellIndxesAnnotation.ToArray(countAnnotation.GetType()));
                     if (eAnnotation.CellIndexes.Length != 0)
                     {
                        if (_deleteAnnotationSubClassed > 0)
                        {
                           raise_DeleteAnnotation(this, eAnnotation);
                        }
                     }

                     // If deletion is allowed, the selected annotation is deleted on every subcell
                     // of this cell, not only on the subcell that reported a selection.
                     if (eAnnotation.Delete == true)
                     {
                        i = 0;
                        while (i < this.SubCells.Count)
                        {
                           SubCell_DeleteSelectedAnnotation(i);
                           i++;
                        }
                     }
                  }
               }
            }
            catch (Exception)
            {
            }
         }
      }

      /// <summary>
      /// Makes the control create its window from the native cell window class, clipping child
      /// windows, at position 0,0 with a size of 100 by 100; the values are applied only when the
      /// class name is not already set.
      /// </summary>
      protected override CreateParams CreateParams
      {
         get
         {
            CreateParams cps = base.CreateParams;
            if (cps.ClassName != "LEADCell32")
            {
               cps.ClassName = "LEADCell32";
               cps.Style |= (int)WS.WS_CLIPCHILDREN;

               cps.X = 0;
               cps.Y = 0;
               cps.Height = 100;
               cps.Width = 100;
            }
            return cps;

         }
      }

      /// <summary>
      /// Resets window-level values for all cells through the native call; any non-success status
      /// is thrown as a plain Exception.
      /// </summary>
      public virtual unsafe void ResetWindowLevelValues()
      {
         int status;
         status = Module1.L_DispContainerResetWindowLevelValues((HWND__*)this.Handle, (int)tag_L_CELLNUMBER.CELL_ALLCELLS, 0);
         if (status != (int)tag_L_ERROR.L_SUCCESS)
         {
            throw new Exception("Invalid paramter passed");
         }
      }

      /// <summary>
      /// Sets the default window width and center for all cells; any non-success status is thrown
      /// as a plain Exception.
      /// </summary>
      public unsafe void SetDefaultWindowLevelValues(int width, int center)
      {
         int status;
         status = Module1.L_DispContainerSetDefaultWindowLevelValues((HWND__*)this.Handle, (int)tag_L_CELLNUMBER.CELL_ALLCELLS, width, center, 0);
         if (status != (int)tag_L_ERROR.L_SUCCESS)
         {
            throw new Exception("Invalid paramter passed");
         }
      }

      /// <summary>
      /// Maps a measurement unit to the annotation unit; Default and any unlisted value both fall
      /// back to centimeters.
      /// </summary>
      internal AnnUnit GetAnnUnit(MedicalViewerMeasurementUnit measurementUnit)
      {
         switch(measurementUnit) 
         {
            case MedicalViewerMeasurementUnit.Inches:
               return AnnUnit.Inch;
               
            case MedicalViewerMeasurementUnit.Feet:
               return AnnUnit.Feet;
                              
            case MedicalViewerMeasurementUnit.Micrometers:
               return AnnUnit.Micrometer;
               
            case MedicalViewerMeasurementUnit.Millimeters:
               return AnnUnit.Millimeter;
               
            case MedicalViewerMeasurementUnit.Centimeters:
               return AnnUnit.Centimeter;
               
            case MedicalViewerMeasurementUnit.Meters:
               return AnnUnit.Meter;
               
            case MedicalViewerMeasurementUnit.Default:
            default:
               return AnnUnit.Centimeter;
         }
      }

      /// <summary>
      /// Calibrates with the unit converted by GetAnnUnit on the given axis; the overload below
      /// does the same on both axes.
      /// </summary>
      public void CalibrateRuler(double distance, MedicalViewerMeasurementUnit measurementUnit, MedicalViewerCalibrationAxis axis)
      {
         CalibrateUsingAdvancedAnnotation(distance, GetAnnUnit(measurementUnit), -1, axis);
      }

      public void CalibrateRuler(double distance, MedicalViewerMeasurementUnit measurementUnit)
      {
         CalibrateUsingAdvancedAnnotation(distance, GetAnnUnit(measurementUnit), -1, MedicalViewerCalibrationAxis.Both);
      }

      /// <summary>
      /// Repaints through the native container rather than Control.Invalidate, so calls made
      /// through a MedicalViewerBaseCell reference never reach the base invalidation.
      /// </summary>
      public unsafe void Invalidate()
      {
         try
         {
            Module1.L_DispContainerRepaintCell((HWND__*)this.Handle, 0);
         }
         finally
         {
         }
      }

      /// <summary>
      /// Accepts multiples of 90 only; the angle is brought into the range 0 to 359 and applied as
      /// that many native quarter-turns, followed by one repaint of all cells.
      /// </summary>
      public unsafe void RotateLabels(int degree)
      {
         int looper;
         // This is degree modulo 90 written out: for example 100 - 1 * 90 = 10, which is not zero,
         // so 100 throws.
         if(degree - ((degree / 90) * (90)) != 0)
         {
            throw new Exception("Invalid rotation degree, the degree must be a multiple of 90");
         }
         // Convert it to normal form by Reducing it to less than 360
         // Making it positive. Eg; 770 -> 50, -120 -> 240, 360 -> 0, -360 -> 0
         degree = degree + ((degree / -360) * 360);
         if (degree < 0)  // If it is negetive, making it positive
         {
            degree = degree + 360;
         }
         // For example -90 reduces to 270 and gives three calls, 450 reduces to 90 and gives one
         // call, and 360 reduces to 0 and gives none.
         for (looper = 0; looper < degree / 90; looper++)
         {
            Module1.L_RotateLabels((HWND__*)this.Handle);
         }
         Module1.RepaintCell((HWND__*)Handle, (int)tag_L_CELLNUMBER.CELL_ALLCELLS);
      }

      public unsafe void FlipLabels()
      {
         Module1.L_FlipLabels((HWND__*)this.Handle);
         Module1.RepaintCell((HWND__*)Handle, (int)tag_L_CELLNUMBER.CELL_ALLCELLS);
      }

      public unsafe void ReverseLabels()
      {
         Module1.L_ReverseLabels((HWND__*)this.Handle);
         Module1.RepaintCell((HWND__*)Handle, (int)tag_L_CELLNUMBER.CELL_ALLCELLS);
      }

      /// <summary>
      /// Records the action and the object type in two separate lists, each without duplicates;
      /// because each list skips duplicates on its own, a position in one list need not match the
      /// same position in the other.
      /// </summary>
      public void DeclareActionAsAnnotation(MedicalViewerActionType action, Type annotationObjectType)
      {
         if (_customAnnotationActionList == null)
         {
            _customAnnotationActionList = new List<int>();
         }
         if (_customAnnotationActionList.IndexOf((int)action) == -1)
         {
            _customAnnotationActionList.Add((int)action);
         }
         if (_customAnnotationTypeList == null)
         {
            _customAnnotationTypeList = new List<Type>();
         }
         if (_customAnnotationTypeList.IndexOf(annotationObjectType) == -1)
         {
            _customAnnotationTypeList.Add(annotationObjectType);
         }
      }

      public RasterCollection<MedicalViewerSubCell> SubCells { get { return _subCells; } }

      /// <summary>
      /// Fails early with an exception when too few GDI handles are left, then sets the layout
      /// defaults and forces creation of the native window; if anything throws, the control is
      /// disposed before the exception leaves.
      /// </summary>
      public MedicalViewerBaseCell(MedicalViewerLayoutPosition location)
      {
         // Make sure we can create regular cells. If a call to this function
         bool success = false;
         try
         {
            // fails it means the application does not have more GDI System handles
            int ret = Module1.TestAvailabeGDIMemory();
            if (ret == 0)
            {
               throw new Exception("Not enough GDI handles to allocate this cell");
            }
            _parentViewer = null;
            _selected = false;
            _frozen = false;
            _displayRulers = MedicalViewerRulers.Both;
            _showTags = true;
            _rows = 1;
            _columns = 1;
            _applyActionOnMove = false;
            _applyOnIndividualSubCell = false;
            _fitImageToCell = false;
            _added = true;
            _layoutPosition = location;

            // Reading Handle makes Windows Forms create the window right away, which the native
            // calls made later on this cell depend on.
            IntPtr ptr = Handle;
            success = true;
         }
         finally
         {
            // success is set only after the window exists, so any failure before that point
            // releases what the base control holds.
            if (!success)
            {
               base.Dispose(true);
            }
         }
      }

      /// <summary>
      /// Works like the constructor above but leaves all layout fields at their defaults.
      /// </summary>
      public MedicalViewerBaseCell()
      {
         // Make sure we can create regular cells. If a call to this function
         bool success = false;
         try
         {
            // fails it means the application does not have more GDI System handles
            int ret = Module1.TestAvailabeGDIMemory();
            if (ret == 0)
            {
               throw new Exception("Not enough GDI handles to allocate this cell");
            }

            IntPtr ptr = Handle;
            success = true;
         }
         finally
         {
            if (!success)
            {
               base.Dispose(true);
            }
         }
      }

      /// <summary>
      /// Tears down in this order: managed annotations first, then cell data, then the native thunk
      /// and the image source.
      /// </summary>
      private void FreeObjects()
      {
         FreeNetAnnotation(true);

         FreeCellData();
         
         FreeAllocatedObjects();
      }

      /// <summary>
      /// Releases the native thunk and disposes _source, and nulls each afterwards, so a repeated
      /// call skips both.
      /// </summary>
      private unsafe void FreeAllocatedObjects()
      {
         MedicalViewerBaseCellThunk* thunk = _thunk;
         if (thunk != null)
         {
            MedicalViewerBaseCellThunk* local = thunk;
            Module1.bnr((aj*)local);
            Module1.delete(local);
            _thunk = null;
         }
         IDisposable disposable = (IDisposable)_source;
         if (disposable != null)
         {
            PrivateUtilities.CallDispose(disposable);
            _source = null;
         }
      }

      public unsafe void FlipOrientation()
      {
         Module1.L_DispContainerFlipOrientation((HWND__*)this.Handle, (int)tag_L_CELLNUMBER.CELL_ALLCELLS);
      }

      public unsafe void ReverseOrientation()
      {
         Module1.L_DispContainerReverseOrientation((HWND__*)this.Handle, (int)tag_L_CELLNUMBER.CELL_ALLCELLS);
      }

      public unsafe void RotateOrientation(int angle)
      {
         Module1.L_DispContainerRotateOrientation((HWND__*)this.Handle, (int)tag_L_CELLNUMBER.CELL_ALLCELLS, angle);
      }

      public MedicalViewer ParentViewer { get { return this._parentViewer; } }

      /// <summary>
      /// Removes the action from the native container; the status is passed to the shared error
      /// checker.
      /// </summary>
      public virtual unsafe void RemoveAction(MedicalViewerActionType actionType)
      {
         int status;
         status = Module1.L_DispContainerRemoveAction((HWND__*)this.Handle, (int)actionType, 0);
         PrivateUtilities.CheckTheReturnValueForErrors(status);
      }
      
      public virtual unsafe void AddAction(MedicalViewerActionType actionType)
      {
         int status;
         status = Module1.L_DispContainerAddAction((HWND__*)this.Handle, (int)actionType, 0);
         PrivateUtilities.CheckTheReturnValueForErrors(status);
      }

      /// <summary>
      /// Actions rejected by CanExecuteAction throw before any native call is made; others are set
      /// with the button and flags, and the status is checked.
      /// </summary>
      public virtual unsafe void SetAction(MedicalViewerActionType actionType, MedicalViewerMouseButtons mouseButton, MedicalViewerActionFlags applyingOperation)
      {
         if (CanExecuteAction(actionType))
         {
            int status;
            status = Module1.L_DispContainerSetAction((HWND__*)this.Handle, (int)actionType, (int)mouseButton, (uint)applyingOperation);
            PrivateUtilities.CheckTheReturnValueForErrors(status);
         }
         else
         {
            throw new Exception("Action Not Supported");
         }
      }

      /// <summary>
      /// Any native result other than RETURN_FALSE counts as active.
      /// </summary>
      public virtual unsafe bool IsActionAdded(MedicalViewerActionType actionType)
      {
         return Module1.L_DispContainerIsActionActive((HWND__*)this.Handle, (int)actionType, (uint)tag_L_FLAGS.FLAGS_NONE) != (uint)tag_L_RETURNVALUE.RETURN_FALSE;
      }

      /// <summary>
      /// Every annotation action is checked as AnnotationRectangle, so all annotation actions share
      /// the rectangle's answer for a given button and flag combination.
      /// </summary>
      public virtual unsafe bool IsValidForAction(MedicalViewerActionType actionType, MedicalViewerMouseButtons mouseButton, MedicalViewerActionFlags applyingOperation)
      {
         actionType = IsAnnotationAction((uint)actionType) ? MedicalViewerActionType.AnnotationRectangle : actionType;
         return Module1.L_DispContainerIsButtonValid((HWND__*)this.Handle, (int)actionType, (int)mouseButton, (uint)applyingOperation) != (uint)tag_L_RETURNVALUE.RETURN_FALSE;
      }

      /// <summary>
      /// Same check with no specific button: FLAGS_NONE stands in for the button, and the overload
      /// below passes it for the flags instead.
      /// </summary>
      public virtual unsafe bool IsValidForAction(MedicalViewerActionType actionType, MedicalViewerActionFlags applyingOperation)
      {
         actionType = IsAnnotationAction((uint)actionType) ? MedicalViewerActionType.AnnotationRectangle : actionType;
         return Module1.L_DispContainerIsButtonValid((HWND__*)this.Handle, (int)actionType, (int)tag_L_FLAGS.FLAGS_NONE, (uint)applyingOperation) != (uint)tag_L_RETURNVALUE.RETURN_FALSE;
      }

      public virtual unsafe bool IsValidForAction(MedicalViewerActionType actionType, MedicalViewerMouseButtons mouseButton)
      {
         actionType = IsAnnotationAction((uint)actionType) ? MedicalViewerActionType.AnnotationRectangle : actionType;
         return Module1.L_DispContainerIsButtonValid((HWND__*)this.Handle, (int)actionType, (int)mouseButton, (uint)tag_L_FLAGS.FLAGS_NONE) != (uint)tag_L_RETURNVALUE.RETURN_FALSE;
      }
   }
}
