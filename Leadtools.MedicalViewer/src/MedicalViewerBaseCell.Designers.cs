/*
 * Routes a native mouse-down message into the annotation toolkit for one sub-cell of the cell. It
 * decodes the point from lParam and hit-tests that sub-cell's annotation container. The press then
 * goes, in order of priority, to the active draw designer, the sub-cell's edit designer, a new run
 * designer, a new edit session, or a selection rectangle or new drawing. Fields such as
 * _subCellIndex, _currentAction, _annotationActionStarted and the _xSelection/_ySelection
 * coordinates keep what this press decided for the messages that follow. Helpers hit-test designer
 * control points in physical coordinates, scale pen width into an inflation value, map tool states
 * to cursors, find or create custom annotation records, and measure the distance from a point to a
 * line intersection.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using System.Xml.Serialization;
using System.ComponentModel;
using Leadtools;
using Leadtools.Drawing;
using Leadtools.ImageProcessing;
using Leadtools.Annotations;

using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using Leadtools.MedicalViewer;

namespace Leadtools.MedicalViewer
{
   public partial class MedicalViewerBaseCell : Control, INotifyPropertyChanged
   {
      /// <summary>
      /// Keeps mouse capture on child controls. A sender that is not a direct child loses capture,
      /// the edit flag is cleared and focus returns to the cell. A child that lost capture gets it
      /// back. The sender must be a Control, or the cast throws.
      /// </summary>
      private void CaptureChanged(object sender, EventArgs e)
      {
         Control control = (Control)sender;
         if (Controls.IndexOf(control) == -1)
         {
            // Control does not contain this, reset it
            control.Capture = false;
            _editOpened = false;    /* edit is not opened anymore*/
            Focus();
         }
         else
         {
            if (!control.Capture)
               control.Capture = true;
         }
      }

      #region Private stuff

      /// <summary>
      /// Returns false when there are no sub-cells, the point is outside every sub-cell, it falls
      /// on an MPR polygon, or something else claimed the press (retVal nonzero). Otherwise it
      /// returns true, including when StartEditing refuses the object.
      /// </summary>
      private unsafe bool HandleAnnotationMouseDown(uint uMessage, long lParam, uint uAction)
      {
         int xPos = 0;
         int retVal = 0;

         // The low 16 bits are x and the next 16 are y, both sign-extended through short. For
         // example, lParam 0x00C80064 gives x=100, y=200, and a low word of 0xFFFF gives x=-1.
         _currentX = (int)unchecked((short)lParam);
         _currentY = (int)unchecked((short)(lParam >> 16));

         // This is stored in a field, so StartRunning and GetObjectInflationValue later read the
         // sub-cell chosen here.
         _subCellIndex = Global.GetSubCellIndex(Handle.ToPointer(), _currentX, _currentY);
         if (_subCells == null)
            return false;
         if (_subCellIndex != -1 && _subCellIndex < _subCells.Count)
         {
            // xPos becomes 1 only when the tool changed while the previous action was still marked
            // started. That press is then reported as a right-button press, and
            // _annotationActionStarted is cleared again before returning.
            if (_currentAction != (int)uAction)
               xPos = _annotationActionStarted ? 1 : 0;

            _currentAction = (int)uAction;
            _annotationActionStarted = false;

            AnnPoint ptOld;

            MedicalViewerUserMode userMode = _subCells[_subCellIndex].UserMode;
            AnnContainer annCont = _subCells[_subCellIndex].AnnotationContainer;

            ptOld = new AnnPoint((float)_currentX, (float)_currentY);

            bool bRet = false;
            bool invisible = false;
            AnnObject annObject;
            AnnObject mouseActionObject;


            // The same 3-unit tolerance is used by the run designer and the control-point tests,
            // so all hit tests agree on what lies under the pointer.
            annObject     = annCont.HitTest(ptOld, 3);
            mouseActionObject = annObject;

            bRet = false;

            MouseButtons btn = xPos == 0 ? MouseButtons.Left : MouseButtons.Right;
            MouseEventArgs mouseEvent = new MouseEventArgs(btn, 1, _currentX, _currentY, 0);

            AnnEditDesigner editDesigner = _subCells[_subCellIndex].EditDesigner;
            AnnDrawDesigner drawDesigner = _drawDesigner;

            // The draw designer is a cell-wide field, not a per-sub-cell one. While it exists it
            // takes every press, and nothing below runs.
            if (drawDesigner != null) // Draw designer
            {
               drawDesigner.MouseDown(mouseEvent);
               _annotationActionStarted = true;
               bRet = true;
            }
            else
            {
               if (editDesigner != null)   // Edit designer is running - there is an object over mouse
               {
                  // A press on a handle of the edited object always goes to the designer. A press
                  // on a different object is withheld (bRet false) so that the code below starts
                  // editing that object instead.
                  if (IsHandleClicked(annCont, editDesigner, ptOld))
                  {
                     bRet = editDesigner.MouseDown(mouseEvent);
                     _annotationActionStarted = true;
                  }
                  else
                  {
                     AnnObject hitTestObject = annCont.HitTest(ptOld, 3);
                     if (hitTestObject != null && editDesigner.EditObject != hitTestObject)
                     {
                        bRet = false;
                     }
                     else
                     {
                        bRet = editDesigner.MouseDown(mouseEvent);
                     }
                  }
                  // This overrides the true set on the handle path, so "started" ends up meaning
                  // only that the designer accepted the press.
                  _annotationActionStarted = bRet;
               }

               // Reached when no designer consumed the press. From here, run mode, a hit object
               // and empty space are handled separately.
               if (!bRet)
               {
                  // Different treatment for the sessions that are open-destroyed per click
                  if (userMode == MedicalViewerUserMode.RunMode)   // RunMode
                  {
                     // In run mode the press counts as handled even on empty space, so no
                     // selection rectangle or drawing starts. Only an unlocked object pressed with
                     // the left button, read from the raw message and not from btn, gets a run
                     // designer.
                     bRet = true;
                     if (mouseActionObject != null && !mouseActionObject.IsLocked)
                     {
                        if (Global.MouseButtonsFromMessage(uMessage) == MouseButtons.Left)
                        {
                           // StartRunning forwards this press to the new run designer.
                           StartRunning(mouseActionObject, mouseEvent);

                           _annotationActionStarted = true;
                        }
                     }
                  }
                  else if (mouseActionObject != null)  // obj created
                  {
                     // If StartEditing declines, this returns true at once. The active sub-cell,
                     // the selection and the cursor are then left unchanged.
                     if (!StartEditing(null, mouseActionObject, mouseEvent))
                        return true;

                     bRet = true;
                     _annotationActionStarted = true;
                  }
                  else
                  {
                     // A press on an MPR polygon is left to other code. It returns false before
                     // the sub-cell is activated or any edit designer is ended.
                     bool c = CheckIfOverMPRPolygon(_currentX, _currentY);
                     if (c == true)
                        return false;

                     // A nonzero result means another element lies on top. A tool that
                     // IsAnnotationAction rejects is treated the same way by forcing retVal to 1.
                     // Both cases make the method return false at the end.
                     retVal = Global.CheckIfMouseOverOtherStuff(Handle.ToPointer(), _subCellIndex, mouseEvent.X, mouseEvent.Y);
                     // Check if mouse is over some other object on top
                     if (retVal != 0)
                     {
                        invisible = true;
                     }
                     else if (IsAnnotationAction((uint)_currentAction) == false)
                     {
                        retVal = 1;
                        invisible = true;
                     }
                  }
               }
            }

            // invisible ends the edit designer without touching selection. Otherwise the pressed
            // sub-cell becomes active and the native selection logic sees the message.
            if (invisible)
            {
               EndEditDesigner(true);
            }
            else
            {
               Global.SetActiveSubCell(Handle.ToPointer(), lParam);
               Global.ApplySelectionOnMouseDown(Handle.ToPointer(), uMessage);
            }

            _startSelection = false;
            // Only a press that nothing else consumed (bRet false, retVal 0) starts a selection
            // rectangle, with no annotation tool chosen (None, the state each finished action
            // returns to), or a new drawing.
            if (!bRet && retVal == 0)
            {
               EndEditDesigner(true);

               if (_currentAction == (int)MedicalViewerActionType.None)
               {
                  // Capturing the mouse keeps move and up messages coming to the cell while the
                  // rectangle is dragged, even outside its bounds. Both corners start at the press
                  // point, so the rectangle begins with zero size.
                  this.Capture = true;
                  _startSelection = true;                      
                  _xSelection1 = mouseEvent.X;                      
                  _ySelection1 = mouseEvent.Y;                      
                  _xSelection2 = mouseEvent.X;                      
                  _ySelection2 = mouseEvent.Y;                      
                  _annotationActionStarted = true;  // this is to indicate WM_LBUTTONUP message
                  SetNetAnnotationCursor(MedicalViewerCurrentCursor.SelectionRectangle);
               }
                      
               if (_currentAction != (int)MedicalViewerActionType.None)
               {                      
                  // Drawing starts only inside the visible, clipped image area of the sub-cell.
                  // Outside it, _annotationActionStarted keeps its earlier false value.
                  Rectangle clippedDisplayedImageRect = SubCell_GetDisplayedClippedImageRectangle(_subCellIndex);
                  Point gotoPoint = new Point(_currentX, _currentY);
                  if (clippedDisplayedImageRect.Contains(gotoPoint))
                     _annotationActionStarted = StartDrawing(mouseEvent);
               }
            }
            if (xPos != 0)
               _annotationActionStarted = false;

            // The cursor is refreshed only for presses this method kept. When retVal is nonzero it
            // returns false without changing the cursor.
            if (retVal == 0)
               UpdateCursor(lParam);
            else
               return false;

            return true;
         }
         return false;
      }

      private void HidePropTool()
      {
      }

      internal void UnHidePropTool()
      {
      }

      /// <summary>
      /// Callers must check that _runDesigner is not null. End is called only on a designer that
      /// started, and the field is always cleared afterwards.
      /// </summary>
      private void EndRunDesigner()
      {
         if (_runDesigner.HasStarted)
         {
             _runDesigner.End();
         }
         _runDesigner = null;
      }

      /// <summary>
      /// Picks the specialised run designer for button, audio and text-rollup objects. Any other
      /// object gets the plain AnnRunDesigner.
      /// </summary>
      private AnnRunDesigner CreateRunDesigner(AnnObject annObject)
      {
         AnnRunDesigner runDesigner;

         if (annObject as AnnButtonObject != null)
         {
            runDesigner = new AnnButtonRunDesigner();
         }
         else if (annObject as AnnAudioObject != null)
         {
            runDesigner = new AnnAudioRunDesigner();
         }
         else if (annObject as AnnTextRollupObject != null)
         {
            runDesigner = new AnnTextRollupRunDesigner();
         }
         else
         {
            runDesigner = new AnnRunDesigner();
         }
         return runDesigner;
      }

      /// <summary>
      /// Any previous run designer is ended first, so at most one runs per cell. The new one uses
      /// the current sub-cell's container.
      /// </summary>
      private void StartRunning(AnnObject hitTestObject, MouseEventArgs e)
      {
         AnnContainer runContainer;

         runContainer = _subCells[_subCellIndex].AnnotationContainer;

         if (_runDesigner != null)
            EndRunDesigner();

         _runDesigner = CreateRunDesigner(hitTestObject);
         _runDesigner.Owner = this;

         _runDesigner.Container = runContainer;
         _runDesigner.ClipCursor = true;
         _runDesigner.HitTestBuffer = 3;
         _runDesigner.Object = hitTestObject;

         // Start and the DesignerCreated notification come before the press is forwarded.
         // Listeners therefore see the designer before it handles its first mouse-down.
         _runDesigner.Start();
         SendDesignerCreated( _runDesigner ,MedicalViewerDesignerType.RunDesigner  , _subCellIndex , hitTestObject , runContainer);

         _runDesigner.MouseDown(e);

      }

      /// <summary>
      /// Returns -2 for the rotation-center point, -3 for the rotation gripper, a control-point
      /// index for a handle, and -1 for no hit or null input. The rotation points are tested first,
      /// so they win where they overlap a handle.
      /// </summary>
      private int HitTestDesignerControlPoints(AnnContainer container , AnnEditDesigner editDesigner , AnnPoint testPoint)
      {
         if (container == null)
            return -1;

         if (editDesigner == null)
            return -1;

         AnnPoint[] controlPoints;
         AnnPoint rotateCenterPoint;
         AnnPoint rotateGripperPpoint;

         // Control-point locations are in the object's own coordinates. They are mapped through
         // its PhysicalTransform so they can be compared with the pointer position.
         System.Drawing.Drawing2D.Matrix physicalTransform = editDesigner.EditObject.PhysicalTransform;
         AnnTransformer editTransformer = new AnnTransformer(container.UnitConverter ,physicalTransform);

         if (editDesigner.RotateCenterControlPoint != null)
         {
            rotateCenterPoint = editDesigner.RotateCenterControlPointLocation;
            AnnPoint rotatePoint = editTransformer.PointToPhysical(rotateCenterPoint);
            if (editDesigner.RotateCenterControlPoint.HitTest(testPoint, rotatePoint, container.UnitConverter, 3))
               return -2; // move center control point   
         }

         if (editDesigner.RotateGripperControlPoint != null)
         {
            rotateGripperPpoint = editDesigner.RotateGripperControlPointLocation;
            AnnPoint rotatePoint = editTransformer.PointToPhysical(rotateGripperPpoint);
            if (editDesigner.RotateGripperControlPoint.HitTest(testPoint, rotatePoint, container.UnitConverter, 3))            
               return -3;
         }

         controlPoints = editDesigner.GetControlPointsLocation();
         if (controlPoints != null)
         {
            if (controlPoints.Length > 0)
            {
               controlPoints = editTransformer.PointToPhysical(controlPoints);
            }

            // This assumes editDesigner.ControlPoints has at least as many entries as the location
            // array. Null entries are skipped.
            for (int i = 0; i < controlPoints.Length; i++)
            {
               if (editDesigner.ControlPoints[i] != null)
                  if (editDesigner.ControlPoints[i].HitTest(testPoint, controlPoints[i], container.UnitConverter, 3))
                     return i;
            }
         }

         return -1;
      }

      private unsafe int GetObjectInflationValue(AnnObject @object)
      {
         int inflationValue;
         double imageScale;

         if (_maintainAnnotationThickness)
         {
            // Fixed thickness
            imageScale = 100;
         }
         else
         {
            // Scale thickness
            imageScale = Global.GetImageScale(Handle.ToPointer(), _subCellIndex);
         }

         // With no pen, the width defaults to 1.
         float annotationThickness = 1;

         AnnPen pen = ((AnnDrawable)@object).Pen;
         if (pen != null)
         {
            annotationThickness = pen.Width.Value;
         }
         inflationValue = (int)(annotationThickness * imageScale / 100 + 0.5);
         
         return inflationValue;
      }

      #endregion

      /// <summary>
      /// First updates the DPI of the rulers for the given index through
      /// GoThroughRulersAndUpdateDPI. It then passes annRuler's resulting DpiX/DpiY to the native
      /// cell, and repaints only when asked.
      /// </summary>
      internal unsafe void UpdateCellMeasurments(int index, float rulerLength, float distance, MedicalViewerCalibrationAxis axis, AnnRulerObject annRuler, bool repaint)
      {
         GoThroughRulersAndUpdateDPI(index, rulerLength, distance, axis);
         Global.SetRulerMeasurment(Handle.ToPointer(), index, annRuler.DpiX, annRuler.DpiY);

         if (repaint)
            Global.L_DispContainerRepaintCell(Handle.ToPointer(), (uint)0);

      }

      #region Cursors

      /// <summary>
      /// Does nothing when the requested cursor is already current, so repeated calls from mouse
      /// handling are cheap. Tool cursors come from fixed indexes into Automation.Objects.
      /// </summary>
      private void SetNetAnnotationCursor(MedicalViewerCurrentCursor newCursor)
      {
         if (_currentCursor != newCursor)
         {
            Cursor cursor = null;
            switch (newCursor)
            {
               case MedicalViewerCurrentCursor.None:
                  cursor = _defaultCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationRuler:
                  cursor = Automation.Objects[22].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationAngle:
                  cursor = Automation.Objects[24].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationText:
                  cursor = Automation.Objects[12].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationArrow:
                  cursor = Automation.Objects[9].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationRectangle:
                  cursor = Automation.Objects[3].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationEllipse:
                  cursor = Automation.Objects[4].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationHilite:
                  cursor = Automation.Objects[11].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationLine:
                  cursor = Automation.Objects[2].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationPolyline:
                  cursor = Automation.Objects[5].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationPolygon:
                  cursor = Automation.Objects[6].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationCurve:
                  cursor = Automation.Objects[7].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationClosedCurve:
                  cursor = Automation.Objects[8].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationTextPointer:
                  cursor = Automation.Objects[14].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationFreeHand:
                  cursor = Automation.Objects[10].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationTextRollup:
                  cursor = Automation.Objects[13].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationNote:
                  cursor = Automation.Objects[15].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationStamp:
                  cursor = Automation.Objects[17].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationHotSpot:
                  cursor = Automation.Objects[18].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationFreeHandHotSpot:
                  cursor = Automation.Objects[19].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationButton:
                  cursor = Automation.Objects[20].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationPoint:
                  cursor = Automation.Objects[21].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationPolyRuler:
                  cursor = Automation.Objects[23].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationCrossProduct:
                  cursor = Automation.Objects[25].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationRedaction:
                  cursor = Automation.Objects[26].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationEncrypt:
                  cursor = Automation.Objects[27].DrawCursor;
                  break;

               case MedicalViewerCurrentCursor.AnnotationAudio:
                  cursor = Automation.Objects[28].DrawCursor;
                  break;
               // The run, move and rotate states use the automation's dedicated cursors instead of
               // per-object draw cursors.
               case MedicalViewerCurrentCursor.RunTimeHand: // Run Designer
                  cursor = Automation.RunCursor;
                  break;
               case MedicalViewerCurrentCursor.MoveObject:
                  cursor = Automation.SelectedObjectCursor;
                  break;
               case MedicalViewerCurrentCursor.RotateHandle:
                  cursor = Automation.RotateGripperControlPointCursor;
                  break;

               case MedicalViewerCurrentCursor.MoveRotationCenter:
                  cursor = Automation.RotateCenterControlPointCursor;
                  break;

               // All resize and free-handle states share one cursor, _annotationDefaultCursor.
               case MedicalViewerCurrentCursor.ResizeVertical:
               case MedicalViewerCurrentCursor.ResizeHorizontal: // resize handles
               case MedicalViewerCurrentCursor.ResizeNESW:
               case MedicalViewerCurrentCursor.ResizeNWSE:
               case MedicalViewerCurrentCursor.MoveFreeHandle:
                  cursor = _annotationDefaultCursor;
                  break;

               case MedicalViewerCurrentCursor.SelectAnnotation: // Select Tool
                  cursor = Automation.SelectObjectCursor;
                  break;
               case MedicalViewerCurrentCursor.SelectionRectangle:
                  cursor = Automation.SelectRectangleCursor;
                  break;
               // An unlisted value leaves cursor null. That null is still assigned and recorded as
               // the current state.
               default:
                  break;
            }

            base.Cursor = cursor;
            _currentCursor = newCursor;
         }
      }
      #endregion


      #region Custom Annotations

      /// <summary>
      /// Linear search by action type. A missing type gets a new record appended, so repeated calls
      /// for the same type return the same record.
      /// </summary>
      private MedicalViewerCustomAnnotationData GetCustomAnnotationClass(MedicalViewerActionType actionType)
      {
         int count = _customAnnotation.Count;
         int index;

         for (index = 0; index < count; index++)
         {
            if (_customAnnotation[index].ActionType == actionType)
            {
               break;
            }
         }

         if (index < count)
         {
            return _customAnnotation[index];
         }

         MedicalViewerCustomAnnotationData newCustomAnnotation = new MedicalViewerCustomAnnotationData(actionType);

         _customAnnotation.Add(newCustomAnnotation);

         return newCustomAnnotation;
      }
      /// <summary>
      /// Intersects the infinite lines P1P2 and P3P4 and returns the distance from P1 to the
      /// crossing, or -1 when the lines are parallel (zero denominator). Despite their names,
      /// distance holds the crossing's x and nominatorB its y. For example, P1(0,0), P2(2,0),
      /// P3(1,-1), P4(1,1) give denominator 4, crossing (1,0), and a result of 1.
      /// </summary>
      private double GetDistanceFromP1(PointF P1, PointF P2, PointF P3, PointF P4)
      {
         float denominator;
         float nominatorB;
         float distance;

         double dxd = P1.X - P2.X;

         double tp1 = (P3.Y - P4.Y) * dxd;

         double tp2 = P1.Y - P2.Y;
         double tp3 = P3.X - P4.X;

         denominator = (float)(tp1 - tp2 * tp3);

         if (denominator == 0)
         {
            return -1;
         }

         // The intermediate products are computed in double. Only the final coordinates are stored
         // as float.
         distance = (float)((((double)P1.X * P2.Y - (double)P1.Y * P2.X) * (P3.X - P4.X) - (P1.X - P2.X) * ((double)P3.X * P4.Y - (double)P3.Y * P4.X)) / denominator);

         double tmp1 = ((double)P1.X * P2.Y - (double)P1.Y * P2.X) * (P3.Y - P4.Y);
         double tmp2 = ((double)P3.X * P4.Y - (double)P3.Y * P4.X) * (P1.Y - P2.Y);

         nominatorB = (float)((tmp1 - tmp2) / denominator);

         // dx and dy are the squared offsets from P1, so the result is never negative and ignores
         // which side of P1 the crossing lies on.
         double tmp3 = P1.Y - nominatorB;
         double dy = (P1.Y - nominatorB) * tmp3;

         double tmp4 = P1.X - distance;
         double dx = (P1.X - distance) * tmp4;

         return Math.Sqrt(dx + dy);

      }
      /// <summary>
      /// Returns true when the point is on any handle or rotation point of the edited object.
      /// Unlike HitTestDesignerControlPoints, it tests handles before rotation points, and reports
      /// no position. EditObject must be non-null.
      /// </summary>
      private bool IsHandleClicked(AnnContainer container,
                                   AnnEditDesigner editDesigner, AnnPoint ptPoint)
      {
         AnnPoint[] controlPoints;


         System.Drawing.Drawing2D.Matrix physicalTransform = editDesigner.EditObject.PhysicalTransform;
         AnnTransformer editTransformer = new AnnTransformer(container.UnitConverter, physicalTransform);
         controlPoints = editDesigner.GetControlPointsLocation();
         if (controlPoints != null)
         {
            if (controlPoints.Length > 0)
            {
               controlPoints = editTransformer.PointToPhysical(controlPoints);
            }

            for (int i = 0; i < controlPoints.Length; i++)
            {
               if (editDesigner.ControlPoints[i] != null)
                  if (editDesigner.ControlPoints[i].HitTest(ptPoint, controlPoints[i], container.UnitConverter, 3))
                     return true;
            }
            // The rotation points are tested only when GetControlPointsLocation returned an array.
            // With a null array this returns false even if a rotation point was hit.
            if (editDesigner.RotateCenterControlPoint != null)
            {
               AnnPoint rotateCenterPoint = editDesigner.RotateCenterControlPointLocation;
               AnnPoint rotatePoint = editTransformer.PointToPhysical(rotateCenterPoint);
               if (editDesigner.RotateCenterControlPoint.HitTest(ptPoint, rotatePoint, container.UnitConverter, 3))
                  return true; // move center control point  
            }

            if (editDesigner.RotateGripperControlPoint != null)
            {
               AnnPoint rotateGripperPoint = editDesigner.RotateGripperControlPointLocation;
               AnnPoint rotatePoint = editTransformer.PointToPhysical(rotateGripperPoint);
               if (editDesigner.RotateGripperControlPoint.HitTest(ptPoint, rotatePoint, container.UnitConverter, 3))
                  return true;
            }

         }
         return false;
      }

      #endregion Custom Annotations
   }
}
