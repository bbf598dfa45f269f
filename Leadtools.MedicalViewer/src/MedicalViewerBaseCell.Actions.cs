/*
 * Manages the action side of a viewer cell: it decides which action types a cell accepts, reads
 * and writes action settings, and edits the annotation containers kept for each subcell. Action
 * settings for annotation types go through the annotation getters and setters, while other types
 * are marshalled to unmanaged structures and passed, with the control's Handle, to native
 * DispContainer functions. Most of those native calls are checked against a return of 1 for
 * success. The SubCell_ helpers take a subcell index where -2 is replaced by Base_ActiveSubCell,
 * and the flip helper also treats -1 as the cell-wide container. Native active-subcell-change
 * callbacks are relayed to an event, and MPR polygon collection changes update the cell.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using Leadtools.Annotations;

namespace Leadtools.MedicalViewer
{
   public partial class MedicalViewerBaseCell : Control, INotifyPropertyChanged
   {
      /// <summary>
      /// Determines whether a <see cref="MedicalViewerActionType"/> can be executed on this cell.
      /// </summary>
      /// <param name="actionType">
      /// The <see cref="MedicalViewerActionType"/> to check
      /// </param>
      /// <returns>
      /// <b>true</b> if the actionType can be executed on the current cell; otherwise, <b>false</b>.
      /// </returns>
      public virtual bool CanExecuteAction(MedicalViewerActionType actionType)
      {
         // MPR cells are checked first and answered by the MedicalViewerMPRCell type's own
         // CanExecuteAction, so none of the tables in this method apply to them.
         if (this is MedicalViewerMPRCell)
         {
            return ((MedicalViewerMPRCell)this).CanExecuteAction(actionType);
         }
         if (this is MedicalViewerCell)
         {
            // A derivative MedicalViewerCell uses the narrower table in
            // CanExecuteActionForDerivative; a non-derivative cell falls through to the general
            // table below.
            if (((MedicalViewerCell)this).Derivative)
               return CanExecuteActionForDerivative(actionType);
         }

         // Every case listed before the first return is accepted outright. The 3D object, camera,
         // plane and spatial-locator cases break out of the switch, as do values with no case, and
         // all of them are decided by the numeric test after it.
         switch (actionType)
         {
            case MedicalViewerActionType.None:
            case MedicalViewerActionType.WindowLevel:
            case MedicalViewerActionType.Scale:
            case MedicalViewerActionType.Offset:
            case MedicalViewerActionType.Stack:
            case MedicalViewerActionType.MagnifyGlass:
            case MedicalViewerActionType.Alpha:
            case MedicalViewerActionType.AnnotationRuler:
            case MedicalViewerActionType.AnnotationAngle:
            case MedicalViewerActionType.AnnotationText:
            case MedicalViewerActionType.AnnotationArrow:
            case MedicalViewerActionType.AnnotationRectangle:
            case MedicalViewerActionType.AnnotationEllipse:
            case MedicalViewerActionType.AnnotationHilite:
            case MedicalViewerActionType.RectangleRegion:
            case MedicalViewerActionType.EllipseRegion:
            case MedicalViewerActionType.FreeHandRegion:
            case MedicalViewerActionType.PolygonRegion:
            case MedicalViewerActionType.MagicWandRegion:
            case MedicalViewerActionType.ColorRangeRegion:
            case MedicalViewerActionType.CircleRegion:
            case MedicalViewerActionType.SquareRegion:
            case MedicalViewerActionType.NudgeTool:
            case MedicalViewerActionType.ShrinkTool:
            case MedicalViewerActionType.CutPlane:
            case MedicalViewerActionType.DoubleCutPlane:
            case MedicalViewerActionType.AnnotationLine:
            case MedicalViewerActionType.AnnotationPolyline:
            case MedicalViewerActionType.AnnotationPolygon:
            case MedicalViewerActionType.AnnotationCurve:
            case MedicalViewerActionType.AnnotationClosedCurve:
            case MedicalViewerActionType.AnnotationTextPointer:
            case MedicalViewerActionType.AnnotationFreeHand:
            case MedicalViewerActionType.AnnotationTextRollup:
            case MedicalViewerActionType.AnnotationNote:
            case MedicalViewerActionType.AnnotationStamp:
            case MedicalViewerActionType.AnnotationHotSpot:
            case MedicalViewerActionType.AnnotationFreeHandHotSpot:
            case MedicalViewerActionType.AnnotationButton:
            case MedicalViewerActionType.AnnotationPoint:
            case MedicalViewerActionType.AnnotationPolyRuler:
            case MedicalViewerActionType.AnnotationCrossProduct:
            case MedicalViewerActionType.AnnotationRedaction:
            case MedicalViewerActionType.AnnotationEncrypt:
            case MedicalViewerActionType.AnnotationAudio:
            case MedicalViewerActionType.PanoramicPolygon:
            case MedicalViewerActionType.Logarithmic:
            case MedicalViewerActionType.Exponential:
            case MedicalViewerActionType.Sigmoid:
            case MedicalViewerActionType.ProbeTool:
            case MedicalViewerActionType.ClickZoomIn:
            case MedicalViewerActionType.ClickZoomOut:
            case MedicalViewerActionType.ZoomToRectangle:
            case MedicalViewerActionType.SpyGlass:
            case MedicalViewerActionType.FusionTranslucency:
               return true;
            // These types are not accepted by name; they reach the final comparison like any
            // unlisted value.
            case MedicalViewerActionType.Rotate3DObject:
            case MedicalViewerActionType.Scale3DObject:
            case MedicalViewerActionType.Rotate3DCamera:
            case MedicalViewerActionType.Translate3DCamera:
            case MedicalViewerActionType.TranslatePlane:
            case MedicalViewerActionType.RotatePlane:
            case MedicalViewerActionType.SpatialLocator:
               break;
         }
         // Only values whose integer form is greater than 100 pass here. For example,
         // Rotate3DCamera breaks out of the switch and returns true only if its underlying value
         // exceeds 100.
         return (int)actionType > 100;
      }

      /// <summary>
      /// Compared with the general table, a derivative cell accepts the annotation, window-level,
      /// zoom, probe and fusion types. It does not accept by name the region tools, nudge and
      /// shrink, cut planes, panoramic polygon, the logarithmic, exponential and sigmoid types, or
      /// spy glass.
      /// </summary>
      bool CanExecuteActionForDerivative(MedicalViewerActionType actionType)
      {
         switch (actionType)
         {
            case MedicalViewerActionType.None:
            case MedicalViewerActionType.WindowLevel:
            case MedicalViewerActionType.Scale:
            case MedicalViewerActionType.Offset:
            case MedicalViewerActionType.Stack:
            case MedicalViewerActionType.MagnifyGlass:
            case MedicalViewerActionType.Alpha:
            case MedicalViewerActionType.AnnotationRuler:
            case MedicalViewerActionType.AnnotationAngle:
            case MedicalViewerActionType.AnnotationText:
            case MedicalViewerActionType.AnnotationArrow:
            case MedicalViewerActionType.AnnotationRectangle:
            case MedicalViewerActionType.AnnotationEllipse:
            case MedicalViewerActionType.AnnotationHilite:
            case MedicalViewerActionType.AnnotationLine:
            case MedicalViewerActionType.AnnotationPolyline:
            case MedicalViewerActionType.AnnotationPolygon:
            case MedicalViewerActionType.AnnotationCurve:
            case MedicalViewerActionType.AnnotationClosedCurve:
            case MedicalViewerActionType.AnnotationTextPointer:
            case MedicalViewerActionType.AnnotationFreeHand:
            case MedicalViewerActionType.AnnotationTextRollup:
            case MedicalViewerActionType.AnnotationNote:
            case MedicalViewerActionType.AnnotationStamp:
            case MedicalViewerActionType.AnnotationHotSpot:
            case MedicalViewerActionType.AnnotationFreeHandHotSpot:
            case MedicalViewerActionType.AnnotationButton:
            case MedicalViewerActionType.AnnotationPoint:
            case MedicalViewerActionType.AnnotationPolyRuler:
            case MedicalViewerActionType.AnnotationCrossProduct:
            case MedicalViewerActionType.AnnotationRedaction:
            case MedicalViewerActionType.AnnotationEncrypt:
            case MedicalViewerActionType.AnnotationAudio:
            case MedicalViewerActionType.ProbeTool:
            case MedicalViewerActionType.ClickZoomIn:
            case MedicalViewerActionType.ClickZoomOut:
            case MedicalViewerActionType.ZoomToRectangle:
            case MedicalViewerActionType.FusionTranslucency:
               return true;
            // These cases, which include types the general table accepts, are decided only by the
            // greater-than-100 test below. For example, RectangleRegion on a derivative cell is
            // true only if its value exceeds 100.
            case MedicalViewerActionType.RectangleRegion:
            case MedicalViewerActionType.EllipseRegion:
            case MedicalViewerActionType.FreeHandRegion:
            case MedicalViewerActionType.PolygonRegion:
            case MedicalViewerActionType.MagicWandRegion:
            case MedicalViewerActionType.ColorRangeRegion:
            case MedicalViewerActionType.CircleRegion:
            case MedicalViewerActionType.SquareRegion:
            case MedicalViewerActionType.NudgeTool:
            case MedicalViewerActionType.ShrinkTool:
            case MedicalViewerActionType.CutPlane:
            case MedicalViewerActionType.DoubleCutPlane:
            case MedicalViewerActionType.Rotate3DObject:
            case MedicalViewerActionType.Scale3DObject:
            case MedicalViewerActionType.Rotate3DCamera:
            case MedicalViewerActionType.Translate3DCamera:
            case MedicalViewerActionType.TranslatePlane:
            case MedicalViewerActionType.RotatePlane:
            case MedicalViewerActionType.PanoramicPolygon:
            case MedicalViewerActionType.Logarithmic:
            case MedicalViewerActionType.Exponential:
            case MedicalViewerActionType.Sigmoid:
            case MedicalViewerActionType.SpatialLocator:
            case MedicalViewerActionType.SpyGlass:
               break;
         }

         return (int)actionType > 100;
      }

      /// <summary>
      /// Returns information about the 
      /// /// attributes we have on the selected annotation container within the cell.
      /// </summary>
      /// <returns>
      /// An instance of the <see cref="MedicalViewerAnnotationAttributes"/> class.
      /// </returns>
      public MedicalViewerAnnotationAttributes GetSelectedAnnotationAttributes()
      {
         // -2 makes SubCell_GetSelectedAnnotationAttributes resolve to Base_ActiveSubCell before
         // reading the edit designer.
         return SubCell_GetSelectedAnnotationAttributes(-2);
      }

      public MedicalViewerBaseAction GetActionProperties(MedicalViewerActionType actionType)
      {
         // Passes -2 as the subcell index, so an override that resolves it as the SubCell_ helpers
         // do works on the active subcell.
         return GetCellActionProperties(actionType, -2);
      }

      public void SetActionProperties(MedicalViewerActionType actionType, MedicalViewerBaseAction actionProperties)
      {
         // Unlike the getter, this passes -1 as the subcell index, and it reaches the annotation
         // setter or the native call unchanged.
         SetCellActionProperties(actionType, actionProperties, -1);
      }

      /// <summary>
      /// Annotation action types are handled by SetAnnotationProprties without any native
      /// structure. Other types are converted by ManagedToUnmanaged, and a null pointer from it
      /// ends the call without doing anything.
      /// </summary>
      protected virtual unsafe void SetCellActionProperties(MedicalViewerActionType actionType, MedicalViewerBaseAction actionProperties, Int32 subCellIndex)
      {
         int returnValue;
         if (IsAnnotationAction((uint)actionType))
         {
            SetAnnotationProprties(subCellIndex, actionType, actionProperties);
         }
         else
         {
            void* ptr = ManagedToUnmanaged(actionType, actionProperties);

            if (ptr != null)
            {
               // For Both, the native setter is called twice on the same buffer: first with a
               // final argument of 0, then with 1. The buffer is freed with flag 1 after the
               // second call.
               if (actionProperties.ActionApplyingLevel == MedicalViewerApplyingLevel.Both)
               {
                  returnValue = DispContainerSetActionProperties(Handle.ToPointer(), (int)actionType, subCellIndex, ptr, 0);
                  // If the first call does not return 1, the buffer is freed with flag 0 before
                  // the code is passed to CheckTheReturnValueForErrors.
                  if (returnValue != 1)
                  {
                     FreeStructure(actionType, ptr, 0);
                     PrivateUtilities.CheckTheReturnValueForErrors(returnValue);
                  }

                  DispContainerSetActionProperties(Handle.ToPointer(), (int)actionType, subCellIndex, ptr, 1);
                  FreeStructure(actionType, ptr, 1);
               }
               else
               {
                  // For a single level, the applying level's integer value minus one is the final
                  // argument. The buffer is freed before the return code is checked, so it is
                  // released whatever the result.
                  returnValue = (Int32)DispContainerSetActionProperties(Handle.ToPointer(), (int)actionType, subCellIndex, ptr, (uint)actionProperties.ActionApplyingLevel - 1);
                  FreeStructure(actionType, ptr, 1);
                  PrivateUtilities.CheckTheReturnValueForErrors(returnValue);
               }
            }
         }
      }

      /// <summary>
      /// Annotation types are read through GetAnnotationProprties. For other types, AllocStructure
      /// supplies a buffer, and a null buffer, meaning no structure exists for that type, returns
      /// null to the caller.
      /// </summary>
      protected virtual unsafe MedicalViewerBaseAction GetCellActionProperties(MedicalViewerActionType actionType, Int32 subCellIndex)
      {
         if (IsAnnotationAction((uint)actionType))
         {
            return GetAnnotationProprties(subCellIndex, actionType);
         }

         void* ptr = AllocStructure((int)actionType);
         if (ptr == null)
            return null;
         // The native getter fills the same buffer with final argument 0 and then 1.
         // UnmanagedToManaged converts the buffer to a managed action, and the buffer is then
         // freed with flag 0.
         DispContainerGetActionProperties(Handle.ToPointer(), (int)actionType, subCellIndex, ptr, 0);
         DispContainerGetActionProperties(Handle.ToPointer(), (int)actionType, subCellIndex, ptr, 1);
         MedicalViewerBaseAction actionProps = UnmanagedToManaged(actionType, ptr);
         FreeStructure(actionType, ptr, 0);

         return actionProps;
      }

      /// <summary>
      /// Reversing is the horizontal case of the flip below.
      /// </summary>
      internal void SubCell_ReverseAnnotationContainer(Int32 subCellIndex)
      {
         SubCell_FlipAnnotationContainer(subCellIndex, true);
      }

      /// <summary>
      /// The annotations are mirrored about the centre of the subcell's bounds. For example, bounds
      /// of 512 by 256 give a centre of (256, 128).
      /// </summary>
      internal void SubCell_FlipAnnotationContainer(Int32 subCellIndex, Boolean horizontal)
      {
         // An index of -1 flips the cell-wide container and returns without indexing the frames
         // list.
         if (subCellIndex == -1)
         {
            FlipAnnotationContainer();
            return;
         }
         else if (subCellIndex == -2)
            subCellIndex = Base_ActiveSubCell;

         // The index must be valid for _subCells here; -2 has already been replaced by the active
         // subcell.
         AnnContainer container = _subCells[subCellIndex]._container;

         AnnPoint center = new AnnPoint(_subCells[subCellIndex].Bounds.Width * 0.5f, _subCells[subCellIndex].Bounds.Height * 0.5f, AnnUnit.Pixel);
         AnnPoint origin;
         // A horizontal flip gives scale factors (-1, 1), which mirror left to right. Any other
         // flip gives (1, -1), which mirrors top to bottom.
         int pX = -1;
         if (!horizontal) pX = -pX;
         int pY = 1;
         if (!horizontal) pY = -pY;

         foreach (AnnObject obj in container.Objects)
         {
            float scaleX = pX;
            float scaleY = pY;
            obj.Scale(scaleX, scaleY, center);
            // With _maintainTextOrientation set, an object that carries text is mirrored a second
            // time with the same factors. This time the mirror is about the object's own origin,
            // which is mapped to physical coordinates through the container's unit converter and
            // the object's transform.
            if (_maintainTextOrientation && AnnotationHasText(obj))
            {
               AnnTransformer transformer = new AnnTransformer(container.UnitConverter, obj.Transform);
               origin = obj.Origin;
               AnnPoint newOrigin = transformer.PointToPhysical(origin);
               obj.Scale(scaleX, scaleY, newOrigin);
            }
         }
         // A single refresh follows after every object has been scaled.
         RefreshAnnotation();
      }

      /// <summary>
      /// Sends the width and center to the native container for the given subcell with a final
      /// argument of 0. Any return other than 1 raises a general Exception.
      /// </summary>
      internal unsafe void SubCell_SetDefaultWindowLevelValues(Int32 subCellIndex, Int32 width, Int32 center)
      {
         Int32 returnValue = DispContainerSetDefaultWindowLevelValues(Handle.ToPointer(), subCellIndex, width, center, 0);
         if (returnValue != 1)
         {
            throw new Exception("Invalid paramter passed");
         }
      }

      /// <summary>
      /// The -2 index is resolved before the empty check. With no subcells, or with no active edit
      /// designer, the result is typed None.
      /// </summary>
      internal MedicalViewerAnnotationAttributes SubCell_GetSelectedAnnotationAttributes(Int32 subCellIndex)
      {
         if (subCellIndex == -2)
            subCellIndex = Base_ActiveSubCell;

         MedicalViewerAnnotationAttributes attributes = new MedicalViewerAnnotationAttributes();
         if (_subCells.Count == 0)
         {
            attributes.SetType(MedicalViewerActionType.None);
            return attributes;
         }
         if (_subCells[subCellIndex].EditDesigner == null)
         {
            attributes.SetType(MedicalViewerActionType.None);
            return attributes;
         }
 
         AnnObject annObj = null;
 
         // For a group selection, the first member stands for the whole group. An empty group
         // leaves annObj null, and that gives None.
         if (_subCells[subCellIndex].EditDesigner.EditObject is AnnGroupObject)
         {
            AnnGroupObject group = (AnnGroupObject)_subCells[subCellIndex].EditDesigner.EditObject;
            if (group != null && group.Objects.Count > 0)
               annObj = group.Objects[0];
         }
         else
            annObj = _subCells[subCellIndex].EditDesigner.EditObject;
         if (annObj == null)
         {
            attributes.SetType(MedicalViewerActionType.None);
         }
         else
         {
            // The tests run in order and the first match wins. For example, an object that is both
            // an AnnClosedCurveObject and an AnnCurveObject is reported as ClosedCurve. A group
            // found as the first member of a group, and any object that matches no test, are
            // reported as AnnotationRectangle.
            if (annObj is AnnGroupObject)
               attributes.SetType(MedicalViewerActionType.AnnotationRectangle);
            else if (annObj is AnnProtractorObject)
               attributes.SetType(MedicalViewerActionType.AnnotationAngle);
            else if (annObj is AnnEllipseObject)
               attributes.SetType(MedicalViewerActionType.AnnotationEllipse);
            else if (annObj is AnnHiliteObject)
               attributes.SetType(MedicalViewerActionType.AnnotationHilite);
            else if (annObj is AnnClosedCurveObject)
               attributes.SetType(MedicalViewerActionType.AnnotationClosedCurve);
            else if (annObj is AnnCurveObject)
               attributes.SetType(MedicalViewerActionType.AnnotationCurve);
            else if (annObj is AnnTextPointerObject)
               attributes.SetType(MedicalViewerActionType.AnnotationTextPointer);
            else if (annObj is AnnTextRollupObject)
               attributes.SetType(MedicalViewerActionType.AnnotationTextRollup);
            else if (annObj is AnnNoteObject)
               attributes.SetType(MedicalViewerActionType.AnnotationNote);
            else if (annObj is AnnRubberStampObject)
               attributes.SetType(MedicalViewerActionType.AnnotationStamp);
            else if (annObj is AnnFreehandHotspotObject)
               attributes.SetType(MedicalViewerActionType.AnnotationFreeHandHotSpot);
            else if (annObj is AnnHotspotObject)
               attributes.SetType(MedicalViewerActionType.AnnotationHotSpot);
            else if (annObj is AnnButtonObject)
               attributes.SetType(MedicalViewerActionType.AnnotationButton);
            else if (annObj is AnnPointObject)
               attributes.SetType(MedicalViewerActionType.AnnotationPoint);
            else if (annObj is AnnPolyRulerObject)
               attributes.SetType(MedicalViewerActionType.AnnotationPolyRuler);
            else if (annObj is AnnCrossProductObject)
               attributes.SetType(MedicalViewerActionType.AnnotationCrossProduct);
            else
               if (annObj is AnnRedactionObject)
               attributes.SetType(MedicalViewerActionType.AnnotationRedaction);
            else if (IsAnnObjectEncryptionType(annObj))
               attributes.SetType(MedicalViewerActionType.AnnotationEncrypt);
            else if (IsAnnObjectAudioType(annObj))
               attributes.SetType(MedicalViewerActionType.AnnotationAudio);
            else if (IsAnnObjectTextType(annObj))
               attributes.SetType(MedicalViewerActionType.AnnotationText);
            else if (IsAnnObjectRulerType(annObj))
               attributes.SetType(MedicalViewerActionType.AnnotationRuler);
            else if (IsAnnObjectLineType(annObj))
               attributes.SetType(MedicalViewerActionType.AnnotationLine);
            else if (IsAnnObjectPolygon(annObj))
               attributes.SetType(MedicalViewerActionType.AnnotationPolygon);
            else if (IsAnnObjectPolyline(annObj))
               attributes.SetType(MedicalViewerActionType.AnnotationPolyline);
            else if (IsAnnObjectArrow(annObj))
               attributes.SetType(MedicalViewerActionType.AnnotationArrow);
            else if (IsAnnObjectRectangle(annObj))
               attributes.SetType(MedicalViewerActionType.AnnotationRectangle);
            else
            {
               attributes.SetType(MedicalViewerActionType.AnnotationRectangle);
            }
         }
         return attributes;
      }

      /// <summary>
      /// Calibrates through native code along the requested axis, then calls UpdateRulers for the
      /// same subcell and axis so that measurements shown on screen follow the new scale.
      /// </summary>
      internal unsafe void SubCell_Calibrate(double sourceDistance, MedicalViewerMeasurementUnit sourceMeasurementUnit, double targetDistance, MedicalViewerMeasurementUnit targetMeasurementUnit, Int32 subCellIndex, MedicalViewerCalibrationAxis axis)
      {
         DispContainerCalibrateCell(Handle.ToPointer(), subCellIndex, sourceDistance, (UInt32)sourceMeasurementUnit, targetDistance, (UInt32)targetMeasurementUnit, (UInt32)axis);
         UpdateRulers(subCellIndex, axis);
      }

      /// <summary>
      /// This overload passes 0 as the native axis argument and updates the rulers for both axes.
      /// </summary>
      internal unsafe void SubCell_Calibrate(double sourceDistance, MedicalViewerMeasurementUnit sourceMeasurementUnit, double targetDistance, MedicalViewerMeasurementUnit targetMeasurementUnit, Int32 subCellIndex)
      {
         DispContainerCalibrateCell(Handle.ToPointer(), subCellIndex, sourceDistance, (UInt32)sourceMeasurementUnit, targetDistance, (UInt32)targetMeasurementUnit, 0);
         UpdateRulers(subCellIndex, MedicalViewerCalibrationAxis.Both);
      }

      /// <summary>
      /// Asks the native container to restore the subcell's window-level values. A return other
      /// than 1 raises a general Exception.
      /// </summary>
      internal unsafe void SubCell_ResetWindowLevelValues(Int32 subCellIndex)
      {
         Int32 returnValue = DispContainerResetWindowLevelValues(Handle.ToPointer(), subCellIndex, 0);
         if (returnValue != 1)
         {
            throw new Exception("Invalid paramter passed");
         }
      }

      /// <summary>
      /// Throws when the cell has no subcell collection or an empty one. The caller gets the result
      /// of the container's Clone, not the stored container.
      /// </summary>
      internal AnnContainer SubCell_GetAnnotationContainer(int subCellIndex)
      {
         RasterCollection<MedicalViewerSubCell> subCells = _subCells;
         if (subCells == null)
            throw new Exception("This method is not supported by this class");
         if (subCells.Count == 0)
            throw new Exception("No annotation container are currently avaiable in this class");

         if (subCellIndex == -2)
            subCellIndex = Base_ActiveSubCell;
         return ((AnnContainer)(_subCells[subCellIndex]._container.Clone()));
      }

      /// <summary>
      /// Replacing a container keeps the old container's view transform. The matrix is cloned
      /// before the old container is disposed, then set on the new copy in place of that copy's own
      /// transform, which is disposed first.
      /// </summary>
      internal void SubCell_SetAnnotationContainer(AnnContainer annContainer, int subCellIndex)
      {
         if (_subCells.Count == 0)
            throw new Exception("This cell doesn't contain any frames to set the container into");

         if (subCellIndex == -2)
            subCellIndex = Base_ActiveSubCell;

         Matrix m = _subCells[subCellIndex]._container.Transform.Clone();
         // _subCellIndex must be set before EndEditDesigner(false) runs, so that the edit that is
         // ended belongs to the subcell being replaced.
         if (_subCells[subCellIndex].EditDesigner != null)
         {
            _subCellIndex = subCellIndex;
            EndEditDesigner(false);
         }
         PrivateUtilities.CallDispose(_subCells[subCellIndex]._container);
         _subCells[subCellIndex]._container = (AnnContainer)annContainer.Clone();
         PrivateUtilities.CallDispose(_subCells[subCellIndex]._container.Transform);
         _subCells[subCellIndex]._container.Transform = m.Clone(); 
      }

      /// <summary>
      /// Deletes a tag row at the given alignment from one subcell through native code. Any return
      /// other than 1 raises an Exception.
      /// </summary>
      internal unsafe void SubCell_DeleteTag(Int32 subCellIndex, Int32 row, MedicalViewerTagAlignment alignment)
      {
            Int32 returnValue = DispContainerDeleteSubCellTag(Handle.ToPointer(), subCellIndex, (UInt32)row, (UInt32)alignment, 0);
            if (returnValue != 1)
            {
                throw new Exception("Invalid Parameter Passed");
            }   
      }

      /// <summary>
      /// Does nothing when no edit designer is active. Otherwise it ends the edit, then removes and
      /// disposes each selected object.
      /// </summary>
      internal void SubCell_DeleteSelectedAnnotation(Int32 subCellIndex)
      {
         int subCellIndxe;

         if (subCellIndex == -2)
            subCellIndxe = Base_ActiveSubCell;
         else
            subCellIndxe = subCellIndex;
         MedicalViewerSubCell subCell = _subCells[subCellIndxe];
         AnnEditDesigner designer = subCell.EditDesigner;
         if (designer != null)
         {
            if (designer.EditObject is AnnGroupObject)
            {
               AnnGroupObject group = (AnnGroupObject)(designer.EditObject);
               // The members and their count are captured before EndEditDesigner. The removal loop
               // then works only from the array, not from the group held by the designer.
               Int32 count = group.Objects.Count;
               Int32 i;
               AnnObject[] objs = new AnnObject[group.Objects.Count];
               group.Objects.CopyTo(objs, 0);
               EndEditDesigner(subCellIndxe);

               for (i = 0; i < count; i++)
               {
                  (_subCells[subCellIndxe]._container.Objects).Remove(objs[i]);
                  PrivateUtilities.CallDispose(objs[i]);
               }
            }
            else
            {
               // The edited object is read from the designer before editing ends, because the
               // reference is needed after the designer is closed.
               AnnObject annObject = _subCells[subCellIndxe].EditDesigner.EditObject;
               EndEditDesigner(subCellIndxe);
               (_subCells[subCellIndxe]._container.Objects).Remove(annObject);
               PrivateUtilities.CallDispose(annObject);
            }
         }
      }

      /// <summary>
      /// Works on the active subcell through the -2 index.
      /// </summary>
      public void DeleteSelectedAnnotation()
      {
         SubCell_DeleteSelectedAnnotation(-2);
      }

      /// <summary>
      /// When the last MPR polygon is removed from a MedicalViewerCell that has
      /// AutoDisposeInternalData set, the cell's internal data is disposed. The annotations are
      /// refreshed after every removal.
      /// </summary>
      internal void OnMPRPolygonItemRemoved(object sender, RasterCollectionEventArgs<MedicalViewerMPRPolygon> e)
      {
         if (_polygons.Count == 0)
         {
            if (this is MedicalViewerCell)
            {
               MedicalViewerCell cell = (MedicalViewerCell)this;

               if (cell.AutoDisposeInternalData)
                  cell.DisposeInternalData();
            }
         }
         RefreshAnnotation();
      }

      internal void OnMPRPolygonItemAdded(object sender, RasterCollectionEventArgs<MedicalViewerMPRPolygon> e)
      {
         // The cast requires this cell to be a MedicalViewerCell; for any other cell type it
         // throws InvalidCastException.
         e.Item.Parent = (MedicalViewerCell)this;
      }

      public unsafe void DeleteTag(Int32 row, MedicalViewerTagAlignment alignment)
      {
         // The delete event is sent before the native call. Listeners are therefore told even when
         // the native delete then fails and the Exception is thrown.
         SendTagEvent(row, alignment, MedicalViewerCellTagEventType.Cell_Tag_Delete);
         Int32 returnValue = DispContainerDeleteCellTag(Handle.ToPointer(), (UInt32)row, (UInt32)alignment, 0);
         if (returnValue != 1)
         {
            throw new Exception("Invalid Parameter Passed");
         }
      }

      private event EventHandler<MedicalViewerUserTagEventArgs> _userTag;
      internal event EventHandler<MedicalViewerActiveSubCellChangedEventArgs> _activeSubCellChanged;
      private event EventHandler<MedicalViewerDeleteEventArgs> _deleteAnnotation;

      /// <summary>
      /// The handler is copied to a local first, so an unsubscribe between the null check and the
      /// call cannot leave a null delegate to invoke.
      /// </summary>
      protected void raise__userTag(object sender, MedicalViewerUserTagEventArgs e)
      {
         EventHandler<MedicalViewerUserTagEventArgs> handler = _userTag;
         if (handler != null)
            handler(sender, e);
      }

      protected void raise__activeSubCellChanged(object sender, MedicalViewerActiveSubCellChangedEventArgs e)
      {
         EventHandler<MedicalViewerActiveSubCellChangedEventArgs> handler = _activeSubCellChanged;
         if (handler != null)
            handler(sender, e);
      }

      /// <summary>
      /// Entry point for native code when the active subcell changes. It wraps the cell index, the
      /// new subcell index and the previous subcell index in event arguments and raises
      /// _activeSubCellChanged. Exceptions from handlers are caught and do not reach native code,
      /// and 1 is returned in every case.
      /// </summary>
      internal unsafe Int32 ActiveSubCellChangedCallback(Int32 nCellIndex, Int32 nSubCellIndex, Int32 nPreviousSubCellIndex, void* pUserData)
      {
         try
         {
            MedicalViewerActiveSubCellChangedEventArgs e = new MedicalViewerActiveSubCellChangedEventArgs(nCellIndex, nSubCellIndex, nPreviousSubCellIndex);
            raise__activeSubCellChanged(this, e);
         }
         catch (Exception ex)
         {
            string exceptionMessage = ex.Message;
         }
         return 1;
      }
   }
}
