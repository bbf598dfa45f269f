/*
 * Handles annotation mouse input for a viewer cell. It turns packed native mouse messages into
 * MouseEventArgs and routes them by the subcell's user mode: to the run designer outside
 * Annotation mode, or to the draw designer, the edit designer or a rubber-band selection inside
 * it. The handlers share _subCellIndex, _annotationActionStarted, _draw, _startSelection,
 * _currentAction and the selection corners. Mouse move re-resolves the subcell only while no
 * action is running. Mouse up then finishes whatever that action began and turns a selection into
 * an edit through CreateASelectionGroupIfAny. Alongside this it raises the clicked and created
 * events, picks an edit designer for an object's type and sets the default annotation appearance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Drawing;
using Leadtools;
using Leadtools.Annotations;
using System.ComponentModel;

namespace Leadtools.MedicalViewer
{
   public partial class MedicalViewerBaseCell : System.Windows.Forms.Control, INotifyPropertyChanged
   {
      /// <summary>
      /// Finishes a rubber-band selection over the rectangle spanned by (_xSelection1,
      /// _ySelection1) and (_xSelection2, _ySelection2), then starts editing the result. A single
      /// hit is edited directly. Two or more hits are moved out of the container into a new
      /// temporary AnnGroupObject, and that group is added back and edited as one object. When
      /// nothing matches, no editing starts.
      /// </summary>
      private void CreateASelectionGroupIfAny(MouseEventArgs e)
      {
         AnnContainer container = _subCells[_subCellIndex].AnnotationContainer;
         Rectangle selRect = CreateARectangle(_xSelection1, _ySelection1, _xSelection2, _ySelection2);
         ArrayList list = new ArrayList();
         if (_selectMultipleAnnotation)
         {
            foreach (AnnObject tempAnnObject in container.Objects)
            {
               // Each object gets its own tolerance. Rectangle is a struct, so testRect is a fresh
               // copy and inflating it never widens selRect for the next object. Example: selRect
               // (10,10,100,100) inflated by 3 becomes (7,7,106,106).
               int inflationValue = GetObjectInflationValue(tempAnnObject);
               Rectangle testRect = selRect;
               testRect.Inflate(inflationValue, inflationValue);
               Rectangle invalidRect = tempAnnObject.InvalidRectangle;
               // Contains needs the whole invalid rectangle inside, so objects that the drag only
               // partly covers are not selected.
               if (testRect.Contains(invalidRect))
               {
                  list.Add(tempAnnObject);
               }
            }
         }
         else
         {
            // In single-select mode GetBestObjectInsideRectangle alone decides which object is
            // taken, and a null result leaves the list empty.
            AnnObject tempAnnObject = GetBestObjectInsideRectangle(container, selRect, true);
            if (tempAnnObject != null)
            {
               list.Add(tempAnnObject);
            }
         }
         if (list.Count > 0)
         {
            AnnObject annObject;
            if (list.Count == 1)
            {
               annObject = (AnnObject)list[0];
            }
            else
            {
               AnnGroupObject gp = new AnnGroupObject();
               // The loop walks the local list, not container.Objects, so removing from the
               // container while looping is allowed. Each object then sits only in the group, not
               // also at the top level.
               foreach (AnnObject tempAnnObject in list)
               {
                  container.Objects.Remove(tempAnnObject);
                  gp.Objects.Add(tempAnnObject);
               }
               gp.Temporary = true;
               container.Objects.Add(gp);
               annObject = gp;
            }
            if (annObject != null)
            {
               StartEditing(null,annObject, e);
            }
         }
      }

      /// <summary>
      /// Forwards the three uR values, the three uC values and pixelSpacing unchanged to the native
      /// side, keyed by this control's window handle and the given subcell.
      /// </summary>
      internal void SetOrientationAndMeasurement(int subCellIndex, uint uR1, uint uR2, uint uR3, uint uC1, uint uC2, uint uC3, float pixelSpacing)
      {
         unsafe
         {
            Module1.APISetOrientationAndMeasurement((HWND__*)Handle.ToPointer(), subCellIndex, uR1, uR2, uR3, uC1, uC2, uC3, pixelSpacing);
         }
      }

      private void SendAnnotationClickedEvent(MouseEventArgs e)
      {
         // The event is built and raised only while _annotationClickedSubclassed is nonzero.
         if (_annotationClickedSubclassed != 0)
         {
            int indexInViewer = 0; // Assume that only one cell
            if (_parentViewer != null)
            {
               // Without a parent viewer the index stays 0. Otherwise it is this cell's position
               // in the parent's Cells.
               indexInViewer = _parentViewer.Cells.IndexOf(this);
            }
            Leadtools.MedicalViewer.MedicalViewerAnnotationClickedEventArgs mevent = new Leadtools.MedicalViewer.MedicalViewerAnnotationClickedEventArgs(indexInViewer, _subCellIndex, e.X, e.Y, GetNetMedicalViewerButton(e.Button));
            raise__annotationClicked(this, mevent);
         }
      }

      private void SendAnnotationCreatedEvent(AnnObject annObject)
      {
         // Raised only while _annotationCreatedSubClassed is nonzero. The event reports the
         // _annotationType current at the time of the call.
         if (_annotationCreatedSubClassed != 0)
         {
            int indexInViewer = 0; // Assume that only one cell
            if (_parentViewer != null)
            {
               indexInViewer = _parentViewer.Cells.IndexOf(this);
            }
            MedicalViewerAnnotationCreatedEventArgs mevent = new MedicalViewerAnnotationCreatedEventArgs(indexInViewer, _subCellIndex, _annotationType, annObject);
            raise__annotationCreated(this, mevent);
         }
      }

      /// <summary>
      /// Repaints only the given subcell. The parameterless overload invalidates the whole window
      /// instead.
      /// </summary>
      public void RefreshAnnotation(int subCellIndex)
      {
         unsafe
         {
            Module1.RepaintSubCell((HWND__*)Handle.ToPointer(), subCellIndex);
         }
      }

      public void RefreshAnnotation()
      {
         unsafe
         {
            // When CanUpdateView returns zero, the refresh request is dropped rather than queued.
            if (Module1.CanUpdateView((HWND__*)Handle.ToPointer()) != 0)
            {
               Module1.InvalidateRect((HWND__*)Handle.ToPointer(), 0, 0);
            }
         }
      }

      /// <summary>
      /// Returns true for the fixed built-in action codes listed below. Any other code counts only
      /// if _customAnnotationActionList exists and contains it. A null list means false.
      /// </summary>
      internal bool IsAnnotationAction(uint uAction)
      {
         switch (uAction)
         {
            case 0:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 32:
            case 33:
            case 34:
            case 35:
            case 36:
            case 37:
            case 38:
            case 39:
            case 40:
            case 41:
            case 42:
            case 43:
            case 44:
            case 45:
            case 46:
            case 47:
            case 48:
            case 49:
            case 50: return true;
            default: if (_customAnnotationActionList == null) return false; return _customAnnotationActionList.IndexOf((int)uAction) != -1;
         }
      }

      /// <summary>
      /// A designer supplied through SendCustomDataRequested (index -1) takes precedence and is
      /// returned as is. A non-designer result would make the cast throw. Otherwise the designer is
      /// chosen by runtime type. Since `is` also matches subclasses, the first matching test wins,
      /// so a type must come before any base type of it in this chain. An unmatched type returns
      /// null.
      /// </summary>
      AnnEditDesigner CreateEditDesigner(AnnObject annObject)
      {
         AnnEditDesigner editDesigner;
         editDesigner = (AnnEditDesigner)this.SendCustomDataRequested(-1, annObject, MedicalViewerCustomAnnotationRequestedObject.EditDesigner);
         if (editDesigner != null)
         {
            return editDesigner;
         }
         if (annObject is AnnTextPointerObject)
         {
            editDesigner = new AnnTextPointerEditDesigner();
         }
         else if (annObject is AnnTextObject)
         {
            editDesigner = new AnnTextEditDesigner();
         }
         else if (annObject is AnnCrossProductObject)
         {
            editDesigner = new AnnCrossProductEditDesigner();
         }
         else if (annObject is AnnProtractorObject)
         {
            editDesigner = new AnnProtractorEditDesigner();
         }
         else if (annObject is AnnPointObject)
         {
            editDesigner = new AnnPointEditDesigner();
         }
         else if (annObject is AnnGroupObject)
         {
            editDesigner = new AnnNewGroupEditDesigner();
         }
         else if (annObject is AnnLineObject)
         {
            editDesigner = new AnnLineEditDesigner();
         }
         else if (annObject is AnnRectangleObject)
         {
            editDesigner = new AnnRectangleEditDesigner();
         }
         else if (annObject is AnnPolylineObject)
         {
            editDesigner = new AnnPolylineEditDesigner();
         }
         return editDesigner;
      }

      /// <summary>
      /// Sets the defaults for selection, drawing colors, thickness, font and fill, plus the
      /// appearance of control points and edit frames. UpdateAdvancedAnnotationData(true) runs
      /// last, after all of these fields are assigned.
      /// </summary>
      void InitAnnotationUI()
      {
         // Selection
         _selectMultipleAnnotation = true;

         // Drawing
         _showControlPoints = true;
         _maintainAspectRatio = true;
         _showRotationHandle = true;

         _defaultAnnotationColor = Color.Yellow;
         _defaultTextColor = Color.Black;
         _defaultAnnotationThickness = 1.0f;
         _maintainAnnotationThickness = true;

         _defaultDefaultRubberStampType = default(AnnRubberStampType);

         _defaultFont = new AnnFont(new FontFamily("Arial"), new AnnLength(12.0f), FontStyle.Regular);

         _currentBrush = new AnnSolidBrush(Color.White);

         _controlPoint = new AnnRectangleControlPoint();
         _controlPoint.Size = new AnnSize(8f, 8f, AnnUnit.Pixel);
         _controlPoint.Pen = new AnnPen(Color.Black, new AnnLength(1, AnnUnit.Pixel));
         _controlPoint.Brush = new AnnSolidBrush(Color.White);

         _rotateCenterControlPoint = new AnnDottedEllipseControlPoint();
         _rotateCenterControlPoint.Size = new AnnSize(10, 10, AnnUnit.Pixel);
         _rotateCenterControlPoint.Pen = new AnnPen(Color.Black, new AnnLength(1, AnnUnit.Pixel));
         _rotateCenterControlPoint.Brush = new AnnSolidBrush(Color.LightGreen);

         _rotateGripperControlPoint = new AnnEllipseControlPoint();
         _rotateGripperControlPoint.Size = new AnnSize(10, 10, AnnUnit.Pixel);
         _rotateGripperControlPoint.Pen = new AnnPen(Color.Black, new AnnLength(1, AnnUnit.Pixel));
         _rotateGripperControlPoint.Brush = new AnnSolidBrush(Color.LightGreen);

         // The dummy control point has zero size in both directions.
         _controlPointDummy = new AnnRectangleControlPoint();
         _controlPointDummy.Size = new AnnSize(0, 0, AnnUnit.Pixel);

         // The group edit frame uses two 3-pixel pens: a solid black back pen and a dashed
         // light-green fore pen.
         _groupEditFrameBackPen = new AnnPen(Color.Black, new AnnLength(3, AnnUnit.Pixel));
         _groupEditFrameForePen = new AnnPen(Color.LightGreen, new AnnLength(3, AnnUnit.Pixel));
         _groupEditFrameForePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

         _groupEditObjectPen = new AnnPen(Color.Blue, new AnnLength(2, AnnUnit.Pixel));
         _rotateLinePen = new AnnPen(Color.LightGreen, new AnnLength(3, AnnUnit.Pixel));

         UpdateAdvancedAnnotationData(true);
      }

      void InitPropUI()
      {
      }
      /// <summary>
      /// Returns false when there are no subcells, when the index is out of range or when no
      /// annotation action has started. Otherwise it consumes the release and returns true. In draw
      /// mode the action flag is not cleared here, so later moves keep going to the draw designer.
      /// </summary>
      bool HandleAnnotationMouseUp(uint uMessage, long lParam,uint uAction)
      {
         if (_subCells == null)
         {
            return false;
         }
         if (_subCellIndex != -1 && _subCellIndex < _subCells.Count)
         {
            if (!_annotationActionStarted)
            {
               return false;
            }
            MedicalViewerUserMode mode = _subCells[_subCellIndex].UserMode;
            MouseButtons button;
            // Maps the listed message codes to a button. Any other code yields MouseButtons.None,
            // which the non-Annotation branch ignores.
            switch (uMessage)
            {
               case 513:
               case 514:
                  button = MouseButtons.Left;
                  break;

               case 516:
               case 517:
                  button = MouseButtons.Right;
                  break;

               case 519:
               case 520:
                  button = MouseButtons.Middle;
                  break;

               case 555:
               case 556:
               case 587:
               case 588:
                  button = MouseButtons.XButton2;
                  break;

               default:
                  button = MouseButtons.None;
                  break;

            }

            // Unpacks the coordinates: the low 16 bits hold X and the next 16 hold Y, and each
            // passes through short, so values above 32767 come out negative. Example: 0x00C80064
            // gives X=100, Y=200.
            MouseEventArgs mouseEventArgs = new MouseEventArgs(button, 1, (short)(uint)(lParam & 0xFFFF),
               (short)(uint)(lParam >> 16), 0);

            bool handled = false;
            if ((int)mode != (int)MedicalViewerUserMode.Annotation)
            {
               // Outside Annotation mode only a left release ends the run designer and resets the
               // action. Other buttons leave it running.
               if (mouseEventArgs.Button == MouseButtons.Left)
               {
                  if (_runDesigner != null)
                  {
                     _runDesigner.MouseUp(mouseEventArgs);
                  }
                  // EndRunDesigner is called even when _runDesigner is null.
                  EndRunDesigner();
                  _annotationActionStarted = false;
                  _currentAction = (int)MedicalViewerActionType.None;
               }
            }
            else
            {
               AnnEditDesigner editDesigner = _subCells[_subCellIndex].EditDesigner;
               AnnPoint point;
               AnnContainer container = _subCells[_subCellIndex].AnnotationContainer;
               if (_draw)
               {
                  // _draw implies that _drawDesigner is set. The release is forwarded without a
                  // null check.
                  _drawDesigner.MouseUp(mouseEventArgs);
               }
               else if (editDesigner != null)
               {
                  editDesigner.MouseUp(mouseEventArgs);
                  handled = true;
                  point = new AnnPoint(mouseEventArgs.X, mouseEventArgs.Y);
                  // we need to send notification only when user just click on the object without moving the mouse
                  if (container.HitTest(point, AnnHitTestMode.Border) == editDesigner.EditObject
                     && mouseEventArgs.X == _currentX && mouseEventArgs.Y == _currentY)
                  {
                     SendAnnotationClickedEvent(mouseEventArgs);

                  }
                  _annotationActionStarted = false;
                  _currentAction = (int)MedicalViewerActionType.None;
               }
               // Selection
               if (_startSelection)
               {
                  // Releases mouse capture before grouping.
                  Capture = false;
                  _startSelection = false;
                  // Uses the end corner last stored by HandleAnnotationMouseMove, not this release
                  // position.
                  CreateASelectionGroupIfAny(mouseEventArgs);
                  _annotationActionStarted = false;
                  _currentAction = (int)MedicalViewerActionType.None;
                  RefreshAnnotation();
               }
               else if (handled)
               {
                  RefreshAnnotation();
               }
            }

            unsafe
            {
               // Runs for every handled release regardless of mode.
               Module1.ApplySelectionOnMouseUp((HWND__*)Handle.ToPointer(), uMessage);
            }

            UpdateCursor(lParam, false);
            return true;
         }
         return false;
      }

      /// <summary>
      /// While no action runs, the subcell under the pointer becomes current. During an action the
      /// index stays fixed, so a drag past a subcell border still targets the original subcell.
      /// Returns true when the cursor changed or a designer or selection consumed the move.
      /// </summary>
      bool HandleAnnotationMouseMove(uint uMessage, long lParam, uint uAction)
      {
         MouseButtons button;
         if (!_annotationActionStarted)
         {
            unsafe
            {
               _subCellIndex = Module1.GetSubCellIndex((HWND__*)Handle.ToPointer(), (short)(uint)(lParam & 0xFFFF),
                  (short)(uint)(lParam >> 16));
            }
         }
         if (_subCells == null)
         {
            return false;
         }

         if (_subCellIndex != -1 && _subCellIndex < _subCells.Count)
         {
            MedicalViewerUserMode mode = _subCells[_subCellIndex].UserMode;
            bool handled = false;
            switch (uMessage)
            {
               case 513:
               case 514:
                  button = MouseButtons.Left;
                  break;

               case 516:
               case 517:
                  button = MouseButtons.Right;
                  break;

               case 519:
               case 520:
                  button = MouseButtons.Middle;
                  break;

               case 555:
               case 556:
               case 587:
               case 588:
                  button = MouseButtons.XButton2;
                  break;

               default:
                  button = MouseButtons.None;
                  break;

            }
            // The args are kept in a field rather than a local, so they outlive this call.
            _globalMouseEventArgs = new MouseEventArgs(button, 1, (short)(uint)(lParam & 0xFFFF),
               (short)(uint)(lParam >> 16), 0);

            bool bUpdateCursor = false;
            // The cursor is updated only while idle. During a drag it keeps its shape.
            if (!_annotationActionStarted)
            {
               bUpdateCursor = UpdateCursor(lParam);
            }
            if ((int)mode != (int)MedicalViewerUserMode.Annotation)
            {
               // The button comes from the message code, so the run designer sees only moves whose
               // code maps to Left.
               if (_globalMouseEventArgs.Button == MouseButtons.Left)
               {
                  if (_runDesigner != null)
                  {
                     _runDesigner.MouseMove(_globalMouseEventArgs);
                  }
               }
            }
            else
            {
               if (_annotationActionStarted)
               {
                  AnnEditDesigner editDesigner = _subCells[_subCellIndex].EditDesigner;
                  if (_draw)
                  {
                     _drawDesigner.MouseMove(_globalMouseEventArgs);
                     handled = true;
                  }
                  else if (editDesigner != null)
                  {
                     editDesigner.MouseMove(_globalMouseEventArgs);
                     handled = true;
                  }
                  // Selection
                  if (_startSelection)
                  {
                     // Updates the selection's moving corner. The release reads it to build the
                     // selection rectangle.
                     _xSelection2 = _globalMouseEventArgs.X;
                     _ySelection2 = _globalMouseEventArgs.Y;
                     handled = true;
                  }
                  if (handled)
                  {
                     RefreshAnnotation();
                  }
               }
            }

            if (bUpdateCursor || handled)
            {
               return true;
            }
            else
            {
               return false;
            }
         }
         return false;
      }

      /// <summary>
      /// Resolves the subcell from the click position into a local and leaves _subCellIndex
      /// untouched. A frozen subcell of a multi-cell ignores the double click.
      /// </summary>
      bool HandleAnnotationMouseDoubleClick(long lParam, ulong wParam)
      {
         short y1 = (short)(uint)(lParam >> 16);
         short x1 = (short)(uint)(lParam & 0xFFFF);
         int subCellIndex;
         unsafe
         {
            subCellIndex = Module1.GetSubCellIndex((HWND__*)Handle.ToPointer(), x1, y1);
         }
         if (_subCells == null)
         {
            return false;

         }
         if (subCellIndex != -1 && subCellIndex < _subCells.Count)
         {
            MedicalViewerUserMode mode = _subCells[subCellIndex].UserMode;
            if (this is MedicalViewerMultiCell)
            {
               if (((MedicalViewerMultiCell)this).SubCellFrozen(subCellIndex))
               {
                  return false;
               }
            }
            // The synthetic event is always treated as a left double click: clicks 2, delta 1.
            MouseEventArgs mouseEventArgs = new MouseEventArgs(MouseButtons.Left, 2, x1, y1, 1);
            if ((int)mode != (int)MedicalViewerUserMode.Annotation)
            {
               if (mouseEventArgs.Button == MouseButtons.Left)
               {
                  if (_runDesigner != null)
                  {
                     _runDesigner.DoubleClick(mouseEventArgs);
                  }
               }

               // Outside Annotation mode the double click counts as handled even when no run
               // designer exists.
               return true;

            }
            AnnEditDesigner editDesigner = _subCells[subCellIndex].EditDesigner;
            if (_draw)
            {
               switch (_currentAction)
               {
                  // For these action codes, a synthetic down and up at the double-click point
                  // reach the draw designer before DoubleClick, so it first receives that point as
                  // an ordinary click.
                  case 33:
                  case 34:
                  case 35:
                  case 36:
                  case 46:
                     _drawDesigner.MouseDown(mouseEventArgs);
                     _drawDesigner.MouseUp(mouseEventArgs);
                     break;

                  default:
                     break;
               }
               // Double-clicked, close it..
               _drawDesigner.DoubleClick(mouseEventArgs);
               // Any double click while drawing ends the drawing and clears _draw.
               EndDrawDesigner();
               _draw = false;
               return true;
            }

            // Captures editability before the double click. _editOpened takes this earlier value
            // only when the double click hits the edited object's border. Otherwise it keeps
            // whatever value it had.
            bool bOldEditing = IsEditableAnnotation(editDesigner);

            if (editDesigner != null)
            {
               AnnPoint point = new AnnPoint(mouseEventArgs.X, mouseEventArgs.Y);
               AnnObject annObject = editDesigner.EditObject.HitTest(point, AnnHitTestMode.Border);
               if (annObject != null)
               {
                  editDesigner.DoubleClick(mouseEventArgs);
                  _editOpened = bOldEditing;
               }
            }

            if (_editOpened)
            {
               // Takes the cell's first child control, so Controls must not be empty here. Each
               // pass through this branch adds another CaptureChanged handler, then sets the IBeam
               // cursor and clears _currentCursor.
               _testControl = (Control)this.Controls[0];
               _testControl.MouseCaptureChanged += CaptureChanged;
               base.Cursor = Cursors.IBeam;
               _currentCursor = MedicalViewerCurrentCursor.None;
               return true;
            }
            return false;
         }
         else
         {
            return false;
         }
      }
   }
}
