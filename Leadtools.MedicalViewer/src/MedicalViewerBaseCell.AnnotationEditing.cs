/*
 * Handles annotation editing for a medical viewer cell whose sub-cells each hold an annotation
 * container and an optional active edit designer in _subCells. The code pushes calibration DPI
 * into measuring annotations, applies colors and creation options, and builds and starts edit
 * designers. It resolves custom annotation types through an event and forwards image and page
 * changes to native code through the control's window handle. SetAnnotationProprties stores the
 * cell-wide defaults _defaultAnnotationColor, _createFromCenter and _defaultSimpleRuler, and
 * GetAnnotationProprties reads them back. StartEditing needs _subCellIndex set first, which its
 * sub-cell overload does before delegating.
 */
using System;
using Leadtools;
using Leadtools.Annotations;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;

namespace Leadtools.MedicalViewer
{
   public partial class MedicalViewerBaseCell : System.Windows.Forms.Control, System.ComponentModel.INotifyPropertyChanged
   {
      #region private Function
      /// <summary>
      /// Returns true for Both or XAxis, so callers write horizontal DPI only for those axes; YAxis
      /// and any other value give false.
      /// </summary>
      private bool AllowedX(MedicalViewerCalibrationAxis axis)
      {
         if ((axis == MedicalViewerCalibrationAxis.Both) || (axis == MedicalViewerCalibrationAxis.XAxis))
         {
            return true;
         }
         return false;
      }

      /// <summary>
      /// Mirror of AllowedX: true for Both or YAxis, false for XAxis or anything else.
      /// </summary>
      private bool AllowedY(MedicalViewerCalibrationAxis axis)
      {
         if ((axis == MedicalViewerCalibrationAxis.Both) || (axis == MedicalViewerCalibrationAxis.YAxis))
         {
            return true;
         }
         return false;
      }

      /// <summary>
      /// Copies calibration DPI onto every ruler, cross product, protractor and poly ruler in the
      /// sub-cell's container and leaves other object types untouched. The axis picks which values
      /// are written: XAxis writes only DpiX, YAxis only DpiY, Both writes both. subCellIndex is
      /// not range-checked here, so an index outside _subCells throws.
      /// </summary>
      private void GoThroughRulersSetDPI(int subCellIndex, float fDpiX, float fDpiY, MedicalViewerCalibrationAxis axis)
      {
         AnnObject obj;
         AnnContainer cont = _subCells[subCellIndex]._container;
         for (int i = 0; i < cont.Objects.Count; i++)
         {
            obj = cont.Objects[i];
            if (obj is AnnRulerObject)
            {
               AnnRulerObject annRuler = (AnnRulerObject)obj;
               if (AllowedX(axis))
               {
                  annRuler.DpiX = fDpiX;
               }
               if (AllowedY(axis))
               {
                  annRuler.DpiY = fDpiY;
               }
            }
            else if (obj is AnnCrossProductObject)
            {
               AnnCrossProductObject annCross = (AnnCrossProductObject)obj;
               if (AllowedX(axis))
               {
                  annCross.DpiX = fDpiX;
               }
               if (AllowedY(axis))
               {
                  annCross.DpiY = fDpiY;
               }
            }
            else if (obj is AnnProtractorObject)
            {
               AnnProtractorObject annProt = (AnnProtractorObject)obj;
               if (AllowedX(axis))
               {
                  annProt.DpiX = fDpiX;
               }
               if (AllowedY(axis))
               {
                  annProt.DpiY = fDpiY;
               }
            }
            else if (obj is AnnPolyRulerObject)
            {
               AnnPolyRulerObject annRuler = (AnnPolyRulerObject)obj;
               if (AllowedX(axis))
               {
                  annRuler.DpiX = fDpiX;
               }
               if (AllowedY(axis))
               {
                  annRuler.DpiY = fDpiY;
               }
            }
         }
      }

      /// <summary>
      /// Fills the two caller-supplied float pointers with the sub-cell's ruler measurement DPI
      /// through the native layer, keyed on this control's window handle; both pointers must refer
      /// to writable floats for the duration of the call.
      /// </summary>
      private unsafe void GetDPI(float* fDpiX, float* fDpiY, int nSubCellIndex)
      {
         Module1.GetRulerMeasurment((HWND__*)Handle.ToPointer(), nSubCellIndex, fDpiX, fDpiY);
      }

      /// <summary>
      /// Applies the cell's editing preferences to a designer before it starts: owner, cursor
      /// clipping, aspect ratio, text auto-sizing, group frame pens, control point visibility and
      /// rotation handle drawing.
      /// </summary>
      private void UpdateEditDesigner(AnnEditDesigner editDesigner)
      {
         editDesigner.Owner = this;
         editDesigner.ClipCursor = true;
         editDesigner.RotateModifierKey = Keys.None;
         editDesigner.MaintainAspectRatio = _maintainAspectRatio;

         // Text designers resize their object after editing only when the cell uses fixed text
         // size.
         if (editDesigner is AnnTextEditDesigner)
         {
            ((AnnTextEditDesigner)editDesigner).AutoSizeAfterEdit = _fixedTextSize;
         }

         if (editDesigner is AnnNewGroupEditDesigner)
         {
            // A new-group designer is assumed to edit an AnnGroupObject; any other EditObject
            // makes this cast throw InvalidCastException.
            AnnGroupObject groupObject = (AnnGroupObject)editDesigner.EditObject;

            groupObject.FrameBackPen = _groupEditFrameBackPen;
            groupObject.FrameForePen = _groupEditFrameForePen;
            groupObject.ObjectPen = _groupEditObjectPen;
         }

         // Set the show control points flags
         if (_showControlPoints)
         {
            ShowDesignerControlPoints(editDesigner);
         }
         else
         {
            HideControlPoints(editDesigner);
         }

         // Set the rotation handle drawing flags
         editDesigner.UseRotateControlPoints = _showRotationHandle;
         // Rotation points and pen are assigned only when the handle is shown; otherwise the
         // designer keeps whatever values it already had.
         if (editDesigner.UseRotateControlPoints)
         {
            editDesigner.RotateCenterControlPoint = _rotateCenterControlPoint;
            editDesigner.RotateGripperControlPoint = _rotateGripperControlPoint;
            editDesigner.RotateLinePen = _rotateLinePen;
         }
      }

      /// <summary>
      /// Translates a WinForms button to the viewer's button enum; None and combined values such as
      /// Left|Right match no case and map to None.
      /// </summary>
      private MedicalViewerMouseButtons GetNetMedicalViewerButton(MouseButtons button)
      {
         switch (button)
         {
            case MouseButtons.Left:
               return MedicalViewerMouseButtons.Left;
            case MouseButtons.Right:
               return MedicalViewerMouseButtons.Right;
            case MouseButtons.Middle:
               return MedicalViewerMouseButtons.Middle;
            case MouseButtons.XButton1:
               return MedicalViewerMouseButtons.Xbutton1;
            case MouseButtons.XButton2:
               return MedicalViewerMouseButtons.Xbutton2;
            default:
               return MedicalViewerMouseButtons.None;
         }
      }

      /// <summary>
      /// Asks the user's handler for a custom designer or object. Returns null when no custom
      /// actions are registered or nobody handles the event. If action is not in the action list,
      /// it is inferred from the object's type: that type's position in _customAnnotationTypeList
      /// is used as the position in _customAnnotationActionList, so both lists are read in
      /// parallel. Example: actions [100, 101], types [TypeA], an object of TypeA with action 5
      /// gives index 0, so action becomes 100.
      /// </summary>
      object SendCustomDataRequested(int action, AnnObject annObject, MedicalViewerCustomAnnotationRequestedObject request)
      {
         if (_customAnnotationActionList == null) { return null; }

         if (_customAnnotationTypeList == null) { _customAnnotationTypeList = new List<Type>(); }

         if (_customAnnotationActionList.IndexOf(action) == -1)
         {
            if (annObject == null) { return null; }

            // Get the action type from the object if the action type should be changed
            int index = _customAnnotationTypeList.IndexOf(annObject.GetType());
            if (index == -1) { return null; }
            action = _customAnnotationActionList[index];
         }

         //  By default(if custom annotation is not implemented by user) we do not want to create any designer
         if (this._customAnnotationDataRequestedSubClassed == 0)
         { return null; }

         MedicalViewerCustomAnnotationArgs args;
         args = new MedicalViewerCustomAnnotationArgs((MedicalViewerActionType)action, request);
         // The handler fills args; the requested member is read back below.
         raise__customAnnotationDataRequested(this, args);

         switch (request)
         {
            case MedicalViewerCustomAnnotationRequestedObject.EditDesigner:
               return args.EditDesigner;
            case MedicalViewerCustomAnnotationRequestedObject.DrawDesigner:
               return args.DrawDesigner;
            case MedicalViewerCustomAnnotationRequestedObject.AnnotationObject:
               // A returned object's runtime type is recorded once, so later calls can infer the
               // action from objects of that type.
               if (args.AnnotationObject != null)
               {
                  //	add the object type
                  if (_customAnnotationTypeList.IndexOf(args.AnnotationObject.GetType()) == -1)
                  {
                     _customAnnotationTypeList.Add(args.AnnotationObject.GetType());
                  }
               }
               return args.AnnotationObject;
         }

         // Reached only for a request value other than the three handled above.
         return null;
      }

      /// <summary>
      /// Maps each listed built-in action to its drawing cursor; any action not listed, such as a
      /// custom action, gets None.
      /// </summary>
      MedicalViewerCurrentCursor GetCursorType(MedicalViewerActionType currentAction)
      {
         switch (currentAction)
         {
            case MedicalViewerActionType.TextPointer:
               return MedicalViewerCurrentCursor.AnnotationTextPointer;
            case MedicalViewerActionType.TextRollup:
               return MedicalViewerCurrentCursor.AnnotationTextRollup;
            case MedicalViewerActionType.Note:
               return MedicalViewerCurrentCursor.AnnotationNote;
            case MedicalViewerActionType.Stamp:
               return MedicalViewerCurrentCursor.AnnotationStamp;
            case MedicalViewerActionType.HotSpot:
               return MedicalViewerCurrentCursor.AnnotationHotSpot;
            case MedicalViewerActionType.FreeHandHotSpot:
               return MedicalViewerCurrentCursor.AnnotationFreeHandHotSpot;
            case MedicalViewerActionType.Button:
               return MedicalViewerCurrentCursor.AnnotationButton;
            case MedicalViewerActionType.Point:
               return MedicalViewerCurrentCursor.AnnotationPoint;
            case MedicalViewerActionType.PolyRuler:
               return MedicalViewerCurrentCursor.AnnotationPolyRuler;
            case MedicalViewerActionType.CrossProduct:
               return MedicalViewerCurrentCursor.AnnotationCrossProduct;
            case MedicalViewerActionType.Redaction:
               return MedicalViewerCurrentCursor.AnnotationRedaction;
            case MedicalViewerActionType.Encrypt:
               return MedicalViewerCurrentCursor.AnnotationEncrypt;
            case MedicalViewerActionType.Audio:
               return MedicalViewerCurrentCursor.AnnotationAudio;
            case MedicalViewerActionType.ProtractorObject:
               return MedicalViewerCurrentCursor.AnnotationAngle;
            case MedicalViewerActionType.Text:
               return MedicalViewerCurrentCursor.AnnotationText;
            case MedicalViewerActionType.Arrow:
               return MedicalViewerCurrentCursor.AnnotationArrow;
            case MedicalViewerActionType.Rectangle:
               return MedicalViewerCurrentCursor.AnnotationRectangle;
            case MedicalViewerActionType.Ellipse:
               return MedicalViewerCurrentCursor.AnnotationEllipse;
            case MedicalViewerActionType.Hilite:
               return MedicalViewerCurrentCursor.AnnotationHilite;
            case MedicalViewerActionType.Line:
               return MedicalViewerCurrentCursor.AnnotationLine;
            case MedicalViewerActionType.Polyline:
               return MedicalViewerCurrentCursor.AnnotationPolyline;
            case MedicalViewerActionType.Polygon:
               return MedicalViewerCurrentCursor.AnnotationPolygon;
            case MedicalViewerActionType.Curve:
               return MedicalViewerCurrentCursor.AnnotationCurve;
            case MedicalViewerActionType.ClosedCurve:
               return MedicalViewerCurrentCursor.AnnotationClosedCurve;
            case MedicalViewerActionType.FreeHand:
               return MedicalViewerCurrentCursor.AnnotationFreeHand;
            default:
               // Custom Annotations
               return MedicalViewerCurrentCursor.None;
         }
      }

      /// <summary>
      /// Linear search of the registered custom annotations by exact runtime type (subclasses do
      /// not match); the first match wins and null means none. annObject must not be null.
      /// </summary>
      AnnEditDesigner GetCustomEditDesigner(AnnObject annObject)
      {
         for (int i = 0; i < _customAnnotation.Count; i++)
         {
            if (annObject.GetType() == _customAnnotation[i].AnnObject.GetType())
            {
               AnnEditDesigner editDesigner = _customAnnotation[i].EditDesigner;
               return editDesigner;
            }
         }
         return null;
      }

      /// <summary>
      /// Same exact-type search as GetCustomEditDesigner, returning the registered draw designer
      /// instead.
      /// </summary>
      AnnDrawDesigner GetCustomDrawDesigner(AnnObject annObject)
      {
         for (int i = 0; i < _customAnnotation.Count; i++)
         {
            if (annObject.GetType() == _customAnnotation[i].AnnObject.GetType())
            {
               AnnDrawDesigner drawDesigner = _customAnnotation[i].DrawDesigner;
               return drawDesigner;
            }
         }
         return null;
      }

      /// <summary>
      /// Overload keyed by action type rather than object; it returns the result of Clone on the
      /// registered prototype, never the prototype itself, or null if no registration has that
      /// action type.
      /// </summary>
      AnnObject GetCustomDrawDesigner(MedicalViewerActionType type)
      {
         for (int i = 0; i < _customAnnotation.Count; i++)
         {
            if (type == _customAnnotation[i].ActionType)
            {
               AnnObject annObject = (AnnObject)_customAnnotation[i].AnnObject.Clone();
               return annObject;
            }
         }
         return null;
      }
      #endregion

      /// <summary>
      /// Applies user settings for one annotation kind. Only -1 selects the active sub-cell; other
      /// negative values pass through unchanged. Each supported action applies colors through
      /// ApplyColorProperty, filtered on the matching annotation type, and some also store creation
      /// defaults. Unlisted action types do nothing. actionProperties must be the matching settings
      /// subclass or the casts throw.
      /// </summary>
      internal void SetAnnotationProprties(int subCellIndex, MedicalViewerActionType actionType, MedicalViewerBaseAction actionProperties)
      {
         if (subCellIndex == -1)
         {
            subCellIndex = Base_ActiveSubCell;
         }

         switch (actionType)
         {
            // protractor
            case MedicalViewerActionType.ProtractorObject:
               {
                  // Every case except Text passes AnnotationColor as the text color as well; only
                  // Text takes a separate TextColor.
                  Color annotationColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;
                  Color textColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;
                  ApplyColorProperty(subCellIndex, ((MedicalViewerAnnotation)actionProperties).Flags, annotationColor, textColor, typeof(AnnProtractorObject));
               }
               break;
            // ruler
            case MedicalViewerActionType.Ruler:
               {
                  MedicalViewerAnnotationRuler ruler = (MedicalViewerAnnotationRuler)actionProperties;
                  Color annotationColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;
                  Color textColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;
                  ApplyColorProperty(subCellIndex, ((MedicalViewerAnnotation)actionProperties).Flags, annotationColor, textColor, typeof(AnnRulerObject));
                  // A simple ruler hides both tick marks and gauge on existing rulers of exactly
                  // AnnRulerObject type in the sub-cell, and the flag becomes the default reported
                  // by GetAnnotationProprties.
                  _defaultSimpleRuler = ((MedicalViewerAnnotationRuler)actionProperties).SimpleRuler;
                  // When the sub-cell does not exist, existing objects are skipped but the default
                  // above is still updated.
                  if (_subCells.Count > subCellIndex)
                  {
                     foreach (AnnObject obj in _subCells[subCellIndex]._container.Objects)
                     {
                        if (obj.GetType() == typeof(AnnRulerObject))
                        {
                           AnnRulerObject rObj = (AnnRulerObject)obj;
                           rObj.ShowTickMarks = !ruler.SimpleRuler;
                           rObj.ShowGauge = !ruler.SimpleRuler;
                        }
                     }
                  }
               }
               break;

            // text
            case MedicalViewerActionType.Text:
               {
                  Color textColor = ((MedicalViewerAnnotationText)actionProperties).TextColor;
                  Color annotationColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;
                  ApplyColorProperty(subCellIndex, ((MedicalViewerAnnotation)actionProperties).Flags, annotationColor, textColor, typeof(AnnTextObject));
               }
               break;

            // arrow
            case MedicalViewerActionType.Arrow:
               {
                  Color annotationColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;
                  Color textColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;
                  ApplyColorProperty(subCellIndex, ((MedicalViewerAnnotation)actionProperties).Flags, annotationColor, textColor, typeof(AnnPointerObject));
               }
               break;

            // rectangle
            case MedicalViewerActionType.Rectangle:
               {
                  Color annotationColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;
                  Color textColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;
                  ApplyColorProperty(subCellIndex, ((MedicalViewerAnnotation)actionProperties).Flags, annotationColor, textColor, typeof(AnnRectangleObject));
                  // _createFromCenter is one field shared by rectangle, ellipse and hilite, so
                  // setting it for one changes what all three report.
                  _createFromCenter = ((MedicalViewerAnnotationRectangle)actionProperties).CreateFromCenter;
               }
               break;

            // elipse
            case MedicalViewerActionType.Ellipse:
               {
                  Color annotationColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;
                  Color textColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;
                  ApplyColorProperty(subCellIndex, ((MedicalViewerAnnotation)actionProperties).Flags, annotationColor, textColor, typeof(AnnEllipseObject));
                  _createFromCenter = ((MedicalViewerAnnotationEllipse)actionProperties).CreateFromCenter;
               }
               break;

            //  highlight
            case MedicalViewerActionType.Hilite:
               {
                  Color annotationColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;
                  Color textColor = ((MedicalViewerAnnotation)actionProperties).AnnotationColor;
                  ApplyColorProperty(subCellIndex, ((MedicalViewerAnnotation)actionProperties).Flags, annotationColor, textColor, typeof(AnnHiliteObject));
                  _createFromCenter = ((MedicalViewerAnnotationHilite)actionProperties).CreateFromCenter;
               }
               break;
         }
      }

      /// <summary>
      /// Recolors objects by scope, checked in this order: AllObjects recolors objects whose exact
      /// type equals type, AllAnnotation recolors every object in the sub-cell, otherwise only the
      /// object in the active edit designer. Flags with both bits set take the AllObjects branch.
      /// The first two scopes also become the default color for new annotations; the selected-only
      /// scope leaves the default unchanged. The view is refreshed in every case.
      /// </summary>
      private void ApplyColorProperty(int subCellIndex, MedicalViewerAnnotationFlags flags, Color annotationColor, Color textColor, Type type)
      {
         // apply to all objects of this type
         if ((flags & MedicalViewerAnnotationFlags.AllObjects) == MedicalViewerAnnotationFlags.AllObjects)
         {
            if (_subCells.Count > subCellIndex)
            {
               foreach (AnnObject obj in _subCells[subCellIndex]._container.Objects)
               {
                  if (obj.GetType() == type)
                  {
                     SetColor(obj, annotationColor, textColor);
                  }
               }
            }
            _defaultAnnotationColor = annotationColor;
         }
         // apply to all annotation objects
         else if ((flags & MedicalViewerAnnotationFlags.AllAnnotation) == MedicalViewerAnnotationFlags.AllAnnotation)
         {
            if (_subCells.Count > subCellIndex)
            {
               foreach (AnnObject obj in _subCells[subCellIndex]._container.Objects)
               {
                  SetColor(obj, annotationColor, textColor);
               }

            }
            _defaultAnnotationColor = annotationColor;
         }
         // only selected object
         else
         {
            // With no sub-cell or no active designer nothing is recolored, but the refresh below
            // still runs.
            if (_subCells.Count > subCellIndex)
            {
               if (_subCells[subCellIndex].EditDesigner != null)
               {
                  SetColor(_subCells[subCellIndex].EditDesigner.EditObject, annotationColor, textColor);
               }
            }
         }
         RefreshAnnotation();
      }

      /// <summary>
      /// Create inserts a page, Replace replaces one, and Append or any unlisted operation appends.
      /// </summary>
      internal AnnCodecsSavePageMode GetPageSaveMode(MedicalViewerFileOperation operation)
      {
         switch (operation)
         {
            case MedicalViewerFileOperation.Create:
               return AnnCodecsSavePageMode.Insert;

            case MedicalViewerFileOperation.Append:
               return AnnCodecsSavePageMode.Append;

            case MedicalViewerFileOperation.Replace:
               return AnnCodecsSavePageMode.Replace;

            default:
               return AnnCodecsSavePageMode.Append;
         }
      }

      /// <summary>
      /// Builds a new settings object from the stored defaults. Any negative index means the active
      /// sub-cell, unlike SetAnnotationProprties, which only checks -1. Unsupported action types
      /// return null.
      /// </summary>
      internal MedicalViewerBaseAction GetAnnotationProprties(int subCellIndex, MedicalViewerActionType actionType)
      {
         MedicalViewerBaseAction annotation = null;

         if (subCellIndex < 0)
         {
            subCellIndex = Base_ActiveSubCell;
         }

         switch (actionType)
         {
            // protractor
            case MedicalViewerActionType.ProtractorObject:
               MedicalViewerAnnotationAngle angle = new MedicalViewerAnnotationAngle();
               angle.AnnotationColor = _defaultAnnotationColor;
               annotation = angle;
               break;
            // ruler
            case MedicalViewerActionType.Ruler:
               MedicalViewerAnnotationRuler ruler = new MedicalViewerAnnotationRuler();
               ruler.SimpleRuler = _defaultSimpleRuler;
               ruler.AnnotationColor = _defaultAnnotationColor;
               annotation = ruler;
               break;
				
				// text
            case MedicalViewerActionType.Text:
               // For text, the annotation color comes from the selected object's pen when that
               // object is a text object; in all other cases the stored default is used.
               Color annotationColor = _defaultAnnotationColor;
               if (_subCells.Count != 0)
               {
                  if (_subCells.Count > subCellIndex)
                  {
                     if (_subCells[subCellIndex].SelectedObject != null)
                     {
                        if (_subCells[subCellIndex].SelectedObject is AnnTextObject)
                        {
                           AnnTextObject textAnnObject = (AnnTextObject)_subCells[subCellIndex].SelectedObject;
                           annotationColor = textAnnObject.Pen.Color;
                        }
                     }
                  }
               }
               MedicalViewerAnnotationText text = new MedicalViewerAnnotationText();
               text.TextColor = _defaultTextColor;
               text.AnnotationColor = annotationColor;
               annotation = text;
               break;
            //arrow
            case MedicalViewerActionType.Arrow:
               MedicalViewerAnnotationArrow line = new MedicalViewerAnnotationArrow();
               line.AnnotationColor = _defaultAnnotationColor;
               annotation = line;
               break;

            // rectangle
            case MedicalViewerActionType.Rectangle:
               MedicalViewerAnnotationRectangle rectangle = new MedicalViewerAnnotationRectangle();
               rectangle.CreateFromCenter = _createFromCenter;
               rectangle.AnnotationColor = _defaultAnnotationColor;
               annotation = rectangle;
               break;

            // elipse
            case MedicalViewerActionType.Ellipse:
               MedicalViewerAnnotationEllipse elipse = new MedicalViewerAnnotationEllipse();
               elipse.CreateFromCenter = _createFromCenter;
               elipse.AnnotationColor = _defaultAnnotationColor;
               annotation = elipse;
               break;

            //  highlight
            case MedicalViewerActionType.Hilite:
               MedicalViewerAnnotationHilite hilite = new MedicalViewerAnnotationHilite();
               hilite.CreateFromCenter = _createFromCenter;
               hilite.AnnotationColor = _defaultAnnotationColor;
               annotation = hilite;
               break;
         }
         return annotation;
      }

      /// <summary>
      /// Each flag is tested separately, so one event can trigger several native updates: Region
      /// recounts regions, Data refreshes the cell view. ViewPerspective is handled only when it is
      /// the sole flag, since it uses equality rather than a bit test. The image's 1-based Page
      /// becomes a 0-based index, so page 3 is sent as 2. sender must be a RasterImage.
      /// </summary>
      internal unsafe void MedicalViewerCell_ImageChanged(object sender, RasterImageChangedEventArgs e)
      {
         RasterImageChangedFlags flags = e.Flags;

         if ((flags & RasterImageChangedFlags.Region) != 0)
         {
            Module1.RecalcalculateRegionCount((HWND__*)Handle.ToPointer());
         }

         if ((flags & RasterImageChangedFlags.Data) != 0)
         {
            Module1.L_DispContainerUpdateCellView((HWND__*)Handle.ToPointer(), 0);
         }

         if (flags == RasterImageChangedFlags.ViewPerspective)
         {
            Module1.UpdateViewPerspectiveData((HWND__*)Handle.ToPointer(), ((RasterImage)sender).Page - 1);
         }
      }

      /// <summary>
      /// Converts page event positions before updating annotation data and the native cell. Insert
      /// uses StartIndex - 1 as the index and index + Count as the native position; other actions
      /// use StartIndex for both. Example: inserting 2 pages at StartIndex 5 gives index 4 and
      /// position 6; removing at 5 gives 5 and 5.
      /// </summary>
      internal unsafe void MedicalViewerCell_PagesChanged(object sender, RasterImagePagesChangedEventArgs e)
      {
         int index;
         if (e.Action == RasterImagePagesChangedAction.Insert)
         {
            index = e.StartIndex - 1;
         }
         else
         {
            index = e.StartIndex;
         }

         UpdateAdvancedAnnotationData(index, e.Count, e.Action);

         int position;
         if (e.Action == RasterImagePagesChangedAction.Insert)
         {
            position = e.Count + index;
         }
         else
         {
            position = index;
         }

         Module1.UpdateCellData((HWND__*)Handle.ToPointer(), (int)e.Action, position, e.Count);
      }

      internal bool AnnotationHasText(AnnObject anObject)
      {
         // The is test is true for AnnTextObject and any subclass, and false for null.
         return (anObject is AnnTextObject) == true ? true : false;
      }

      /// <summary>
      /// Switches to the text-editing cursor, clears the tracked viewer cursor, and subscribes
      /// CaptureChanged on the first child control, so the cell must have at least one child.
      /// </summary>
      internal void UpdateEditCursor()
      {
         Cursor = Cursors.IBeam;
         _currentCursor = MedicalViewerCurrentCursor.None;
         Controls[0].MouseCaptureChanged += new EventHandler(CaptureChanged);
      }

      /// <summary>
      /// Hilite objects get only the annotation color as HiliteColor. Text objects get textColor
      /// for their text and annotationColor on their pen. Every other object gets the annotation
      /// color on its pen; pen updates are skipped when the pen is null.
      /// </summary>
      private void SetColor(AnnObject annObject, Color annotationColor, Color textColor)
      {
         if (annObject is AnnHiliteObject)
         {
            ((AnnHiliteObject)annObject).HiliteColor = annotationColor;
         }
         else if (annObject is AnnTextObject)
         {
            ((AnnTextObject)annObject).TextColor = textColor;
            if (((AnnTextObject)annObject).Pen != null)
            {
               ((AnnTextObject)annObject).Pen.Color = annotationColor;
            }
         }
         else
         {
            if (annObject.Pen != null)
            {
               annObject.Pen.Color = annotationColor;
            }
         }
      }

      /// <summary>
      /// The getter returns the cached field without asking native code; the setter updates the
      /// field first, then tells the native layer. The value is not validated here.
      /// </summary>
      internal unsafe int Base_ActiveSubCell
      {
         get
         {
            return _activeSubCell;
         }
         set
         {
            _activeSubCell = value;
            Module1.SetActiveSubCellIndex((HWND__*)Handle.ToPointer(), value, 0, 1, 1);
         }
      }

      /// <summary>
      /// Does nothing unless fixed text size is on; then each object of exactly AnnTextObject type
      /// is auto-sized. When asked, an object under edit has its designer closed and is reselected
      /// before resizing, so resizing never happens under an open designer.
      /// </summary>
      internal void UpdateFixedText(int subCellIndex, bool refereshDesginer)
      {
         MedicalViewerSubCell subCell = _subCells[subCellIndex];
         AnnContainer container = subCell._container;

         if (_fixedTextSize)
         {
            foreach (AnnObject obj in container.Objects)
            {
               if (typeof(AnnTextObject) == obj.GetType())
               {
                  if (refereshDesginer == true)
                  {
                     // if item is selected for edit, we need to change it to view to prevent crashes
                     AnnEditDesigner designer = subCell.EditDesigner;
                     if (designer != null)
                     {
                        if (designer.EditObject == obj)
                        {
                           EndEditDesigner(subCellIndex);
                           subCell.SelectObject(obj, true);
                        }
                     }
                  }
                  ((AnnTextObject)obj).AutoSize();
               }
            }
         }
      }

      /// <summary>
      /// Normalizes two arbitrary corners into a rectangle with non-negative size. Example: (10,
      /// 40) and (30, 20) give left 10, top 20, right 30, bottom 40, which is 20 by 20. Equal
      /// corners give an empty rectangle.
      /// </summary>
      internal Rectangle CreateARectangle(int x1, int y1, int x2, int y2)
      {
         if (x1 <= x2 && y1 <= y2)
         {
            return Rectangle.FromLTRB(x1, y1, x2, y2);
         }
         else
         {
            int minX = Math.Min(x1, x2);
            int minY = Math.Min(y1, y2);
            int maxX = Math.Max(x1, x2);
            int maxY = Math.Max(y1, y2);

            return Rectangle.FromLTRB(minX, minY, maxX, maxY);
         }
      }

      /// <summary>
      /// Stores the sub-cell in the shared _subCellIndex that the other overload reads, then
      /// delegates.
      /// </summary>
      internal bool StartEditing(int subCellIndex, AnnObject hitTestObject, MouseEventArgs e)
      {
         _subCellIndex = subCellIndex;
         return StartEditing(null, hitTestObject, e);
      }

      /// <summary>
      /// Opens an edit designer on hitTestObject in the current sub-cell, first ending any designer
      /// already there. Returns false with the cursor reset when no designer can be made for the
      /// object. Otherwise it configures hit testing with a 3-pixel tolerance against the object
      /// body, then starts the designer and refreshes.
      /// </summary>
      internal bool StartEditing(AnnObject editObject, AnnObject hitTestObject, MouseEventArgs e)
      {
         AnnContainer activoToCont = _subCells[_subCellIndex].AnnotationContainer;

         if (_subCells[_subCellIndex].EditDesigner != null)
         {
            EndEditDesigner(true);
         }

         _subCells[_subCellIndex].EditDesigner = CreateEditDesigner(hitTestObject);
         AnnEditDesigner editDesigner = _subCells[_subCellIndex].EditDesigner;

         if (editDesigner == null)
         {
            SetNetAnnotationCursor(MedicalViewerCurrentCursor.None);
            return false;
         }

         editDesigner.Container = activoToCont;
         editDesigner.EditObject = hitTestObject;
         editDesigner.HitTestBuffer = 3;
         editDesigner.ControlPointsHitTestBuffer = 3;
         editDesigner.HitTestObject = "Body";
         editDesigner.Owner = this;
         editDesigner.AutomationControl = null;
         editDesigner.ClipCursor = true;
         editDesigner.ControlPointsHitTestBuffer = 3;

         // Listeners see the designer before UpdateEditDesigner runs, so the cell's preferences
         // override any listener changes to the properties UpdateEditDesigner sets.
         SendDesignerCreated(editDesigner, MedicalViewerDesignerType.EditDesigner, _subCellIndex, hitTestObject, activoToCont);

         UpdateEditDesigner(editDesigner);
         editDesigner.Start();

         // Send the mouse down message to the temp edit designer to make it active
         if (e != null)
         {
            editDesigner.MouseDown(e);
         }

         RefreshAnnotation();
         return true;
      }

      /// <summary>
      /// Picks the non-group object whose InvalidRectangle lies wholly inside the query rectangle,
      /// widened by the object's inflation value and by another 20 pixels per side in easy mode,
      /// and whose center is nearest the query center. The starting limit is the larger of center.X
      /// + width and center.Y + height: for (0,0,10,10) the center is (5,5) and the limit 15.
      /// Objects at or beyond the limit are never chosen. Ties keep the first object found. Returns
      /// null if nothing qualifies.
      /// </summary>
      private AnnObject GetBestObjectInsideRectangle(AnnContainer container, Rectangle rectangle, bool easySelection)
      {
         Point objPoint = new Point();
         float distance;
         Rectangle cursorRectangle;
         Rectangle invalidRectangle;

         Point cursorPoint = PrivateUtilities.GetCenterPoint(rectangle);
         float maxDistance = (cursorPoint.X + rectangle.Width) > (cursorPoint.Y + rectangle.Height) ?
            cursorPoint.X + rectangle.Width : cursorPoint.Y + rectangle.Height;


         AnnObject hitTestObject = null;

         foreach (AnnObject obj in container.Objects)
         {
            if (obj is AnnGroupObject)
            {
               continue;
            }

            cursorRectangle = rectangle;

            int value = GetObjectInflationValue(obj);
            // we need to inflate the cursor or the object touching cursor rectangle
            cursorRectangle.Inflate(value, value);

            if (easySelection)
            {
               // Inflate(20, 20) grows each side by 20, so the width and height grow by 40 in
               // total.
               cursorRectangle.Inflate(20, 20);
            }

            // Check that the object is hit
            invalidRectangle = obj.InvalidRectangle;

            if (cursorRectangle.Contains(invalidRectangle))
            {
               objPoint = PrivateUtilities.GetCenterPoint(obj.InvalidRectangle);
               distance = PrivateUtilities.Distance(cursorPoint.X, cursorPoint.Y, objPoint.X, objPoint.Y);
               if (distance < maxDistance)
               {
                  maxDistance = distance;
                  hitTestObject = obj;
               }
            }
         }
         return hitTestObject;
      }
      #region Events firing

      /// <summary>
      /// Wraps the sub-cell, object, action and container into event args and raises
      /// StartDrawingAnnotation to subscribers.
      /// </summary>
      void SendStartDrawingAnnotation(MedicalViewerActionType type, int subCellIndex, AnnObject annObject, AnnContainer container)
      {
         MedicalViewerDrawingAnnotationsEventArgs e;
         e = new MedicalViewerDrawingAnnotationsEventArgs(subCellIndex, annObject, type, container);
         raise_StartDrawingAnnotation(this, e);
      }
      #endregion
   }
}
