/*
 * Defines a Windows Forms viewer cell whose settings are partly cached in fields and partly pushed
 * through Module1 calls that take the control's Handle. Getters such as Selected and Frozen query
 * Module1 and refresh their cached field, while setters write the field first and then forward the
 * value. Annotation settings are applied to every sub-cell in _subCells, by rewriting each
 * container object's FixedState or refreshing each sub-cell's edit designer, and then
 * RefreshAnnotation redraws once. Event accessors count subscribers and clear the matching Module1
 * callback when the count drops to zero. A small EventArgs class carries the per-frame data that a
 * handler supplies for a panoramic data request.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Leadtools;
using Leadtools.Drawing;
using Leadtools.Annotations;
using Leadtools.ImageProcessing.Core;

namespace Leadtools.MedicalViewer
{
   public partial class MedicalViewerBaseCell : Control, INotifyPropertyChanged
   {
      // *********************************
      // Public Event
      // *********************************
      public event EventHandler<MedicalViewerAnnotationCreatedEventArgs> AnnotationCreated
      {
         add
         {
            // The counter goes up on every add, even when the handler is null, so it counts add
            // calls rather than distinct handlers.
            _annotationCreated += value;
            _annotationCreatedSubClassed++;
         }
         remove
         {
            // Removing a handler that was never added still decrements the counter; the clamp
            // below keeps it from going negative.
            _annotationCreated -= value;
            _annotationCreatedSubClassed--;
            if (_annotationCreatedSubClassed < 0)
               _annotationCreatedSubClassed = 0;
            // With no subscribers left, the annotation-created callback is cleared by passing
            // zeros, so Module1 stops calling back for this cell.
            if (_annotationCreatedSubClassed == 0)
               Module1.L_DispContainerSetAnnotationCreatedCallBack(Handle, 0, 0);
         }
      }

      public void raise_AnnotationCreated(object sender, MedicalViewerAnnotationCreatedEventArgs e)
      {
         // Raising with no subscribers does nothing.
         if (_annotationCreated != null)
            _annotationCreated(sender, e);
      }

      internal event EventHandler<MedicalViewerData3DRequestedEventArgs> _data3DRequested;

      public virtual event PropertyChangedEventHandler PropertyChanged;

      protected void OnPropertyChanged(string info)
      {
         if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(info));
      }

      // *********************************
      // Internal variables
      // *********************************

      internal MedicalViewer _parentViewer;
      /// <summary>
      /// Cached copy of the frozen state, overwritten each time the Frozen getter queries Module1.
      /// </summary>
      internal bool _frozen;
      /// <summary>
      /// Cached copy of the selected state, overwritten each time the Selected getter queries
      /// Module1.
      /// </summary>
      internal bool _selected;
      internal Color _rulerInColor;
      internal Color _rulerOutColor;
      internal Cursor _annotationMoveCursor;
      internal Cursor _annotationSelectCursor;
      internal Cursor _annotationDefaultCursor;
      internal MedicalViewerMeasurementUnit _measurementUnit;
      private AnnRubberStampType _defaultDefaultRubberStampType;
      /// <summary>
      /// Every annotation-related setter below walks this collection by index, and each entry owns
      /// its own annotation container and edit designer.
      /// </summary>
      internal RasterCollection<MedicalViewerSubCell> _subCells;

      // *********************************
      // Private variables
      // *********************************
      private bool _maintainAspectRatio;
      private bool _showRotationHandle;
      private Color _defaultAnnotationColor;
      private AnnUnit _defaultAnnotationUnit;
      private bool _createFromCenter;
      private float _defaultAnnotationThickness;
      private bool _maintainAnnotationThickness;
      internal bool _maintainTextOrientation;
      private bool _selectMultipleAnnotation;
      private Font _font;
      private MedicalViewerScaleTagType _scaleTagType;
      private int _rulerLength;
      private bool _enableRulerLongTicks;
      private int _rulerTickSize;
      private bool _showCellRulerUnit;
      private Metafile _designImage;
      internal bool _fixedTextSize;

      /// <summary>
      /// Subscriber counters for the event accessors; each is clamped at zero on remove.
      /// </summary>
      private int _userTagSubclassed = 0;

      private int _deleteAnnotationSubClassed = 0;
      private int _annotationClickedSubclassed = 0;
      private int _annotationCreatedSubClassed = 0;

      // *********************************
      // Public functions
      // *********************************

      public void Calibrate(double sourceDistance, MedicalViewerMeasurementUnit sourceMeasurementUnit, double targetDistance, MedicalViewerMeasurementUnit targetMeasurementUnit, MedicalViewerCalibrationAxis axis)
      {
         int framesCount;
         int i;

         // Passes -1 together with both distances, both units and the axis, all cast to int,
         // before the rulers are rebuilt.
         Module1.L_DispContainerCalibrateCell(Handle, -1, sourceDistance, unchecked((int)sourceMeasurementUnit), targetDistance, unchecked((int)targetMeasurementUnit), unchecked((int)axis));
         // Rulers are refreshed once per frame, with frame indices from 0 to framesCount - 1. With
         // zero frames the loop body never runs, so no ruler is updated.
         framesCount = Module1.GetFramesCount(Handle, 0);
         for (i = 0; i < framesCount; i++)
         {
            UpdateRulers(i, axis);
         }
      }

      public void Calibrate(double sourceDistance, MedicalViewerMeasurementUnit sourceMeasurementUnit, double targetDistance, MedicalViewerMeasurementUnit targetMeasurementUnit)
      {
         int framesCount;
         int i;

         // This overload passes 0 for the axis argument to Module1, while the ruler refresh below
         // uses MedicalViewerCalibrationAxis.Both.
         Module1.L_DispContainerCalibrateCell(Handle, -1, sourceDistance, unchecked((int)sourceMeasurementUnit), targetDistance, unchecked((int)targetMeasurementUnit), 0);
         framesCount = Module1.GetFramesCount(Handle, 0);
         for (i = 0; i < framesCount; i++)
         {
            UpdateRulers(i, MedicalViewerCalibrationAxis.Both);
         }
      }

      public bool Selected
      {
         get
         {
            bool checkedSelected;

            // Module1 is always queried, so the cached _selected field is corrected whenever it
            // has drifted from the Module1 state.
            checkedSelected = Module1.L_DispContainerIsCellSelected(Handle, 0) != 0;
            _selected = checkedSelected;
            return checkedSelected;
         }
         set
         {
            _selected = value;
            // The boolean is sent as 1 or 0. SendCellInformation runs after the selection has been
            // applied, so it reports the new state.
            Module1.L_DispContainerSelectCell(Handle, _selected ? 1 : 0, 0);
            SendCellInformation();
         }
      }

      public bool Frozen
      {
         get
         {
            bool checkedFrozen;

            // Like Selected, this re-reads the state from Module1 and updates the cached field on
            // every get.
            checkedFrozen = Module1.L_DispContainerIsCellFrozen(Handle, 0) != 0;
            _frozen = checkedFrozen;
            return checkedFrozen;
         }
         set
         {
            _frozen = value;
            Module1.L_DispContainerFreezeCell(Handle, _frozen ? 1 : 0, 0);
         }
      }

      public bool FixedTextSize
      {
         get
         {
            return _fixedTextSize;
         }
         set
         {
            int i;
            AnnObjectCollection objects;
            int j;
            AnnFixedStateOperations fixFlags;

            // The field is assigned before GetFixedState runs, and the single flag set it returns
            // is then applied to every annotation object in every sub-cell.
            _fixedTextSize = value;
            i = 0;
            fixFlags = GetFixedState();
            while (i < _subCells.Count)
            {
               j = 0;
               objects = _subCells[i]._container.Objects;
               // The Objects collection is fetched again after each step, so the loop bound
               // follows the container's current count.
               while (j < objects.Count)
               {
                  _subCells[i]._container.Objects[j].FixedState = fixFlags;
                  j++;
                  objects = _subCells[i]._container.Objects;
               }
               // After a sub-cell's objects are updated, UpdateFixedText(i, true) runs for that
               // sub-cell. RefreshAnnotation then runs only once, after all sub-cells are done.
               UpdateFixedText(i, true);
               i++;
            }
            RefreshAnnotation();
         }
      }

      public bool SelectMultipleAnnotation
      {
         get
         {
            return _selectMultipleAnnotation;
         }
         set
         {
            int i;
            AnnObject annotation;
            AnnObject bestObject;
            Rectangle oldInvalidRectangle;

            _selectMultipleAnnotation = value;
            oldInvalidRectangle = new Rectangle();
            // Turning the option on only stores the flag. Turning it off reduces each group
            // selection to a single object.
            if (!value)
            {
               i = 0;
               while (i < _subCells.Count)
               {
                  if (_subCells[i].EditDesigner != null && _subCells[i].EditDesigner.EditObject != null)
                  {
                     annotation = _subCells[i].EditDesigner.EditObject;
                     // Only a group that is currently being edited is replaced. A single edited
                     // object stays selected.
                     if (annotation is AnnGroupObject)
                     {
                        // The group's invalid rectangle is captured before deselecting.
                        // GetBestObjectInsideRectangle then picks one object inside that area to
                        // select instead. If it returns null, the sub-cell is left with nothing
                        // selected.
                        oldInvalidRectangle = annotation.InvalidRectangle;
                        _subCells[i].SelectObject(annotation, false);
                        bestObject = GetBestObjectInsideRectangle(_subCells[i].AnnotationContainer, oldInvalidRectangle, false);
                        if (bestObject != null)
                        {
                           _subCells[i].SelectObject(bestObject, true);
                        }
                     }
                  }
                  i++;
               }
            }
         }
      }

      [DescriptionAttribute("The ruler measurement unit")]
      [CategoryAttribute("Cell ruler properties")]
      public MedicalViewerMeasurementUnit MeasurementUnit
      {
         set
         {
            try
            {
               // The Module1 return code is checked first. The cached unit and SendCellInformation
               // are reached only after that check returns, so a raised error leaves
               // _measurementUnit unchanged.
               PrivateUtilities.CheckTheReturnValueForErrors(Module1.L_DispContainerSetRulerUnit(Handle, unchecked((int)value), 0));
               _measurementUnit = value;
               SendCellInformation();
            }
            finally
            {
            }
         }
      }

      public override Cursor Cursor
      {
         get
         {
            return base.Cursor;
         }
      }

      [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
      [Browsable(false)]
      public Cursor AnnotationMoveCursor
      {
         get
         {
            return _annotationMoveCursor;
         }
         set
         {
            _annotationMoveCursor = value;
         }
      }

      [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
      [Browsable(false)]
      public Cursor AnnotationSelectCursor
      {
         get
         {
            return _annotationSelectCursor;
         }
         set
         {
            _annotationSelectCursor = value;
         }
      }

      [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
      [Browsable(false)]
      public Cursor AnnotationDefaultCursor
      {
         get
         {
            return _annotationDefaultCursor;
         }
         set
         {
            _annotationDefaultCursor = value;
         }
      }

      protected override void OnHandleCreated(EventArgs e)
      {
         base.OnHandleCreated(e);
         // Initialize runs after the base handler, once the window handle exists, because the
         // Module1 calls in this class take Handle.
         Initialize();
      }

      // *********************************
      // Properties
      // *********************************

      [CategoryAttribute("Cell ruler properties")]
      [DescriptionAttribute("The inner color of the ruler, valid if the ruler is bordered")]
      public Color RulerInColor
      {
         get
         {
            return _rulerInColor;
         }
      }

      [CategoryAttribute("Cell ruler properties")]
      [DescriptionAttribute("The outer color of the ruler, valid if the ruler is bordered")]
      public Color RulerOutColor
      {
         get
         {
            return _rulerOutColor;
         }
      }

      [Browsable(false)]
      public AnnRubberStampType DefaultRubberStampType
      {
         get
         {
            return _defaultDefaultRubberStampType;
         }
         set
         {
            _defaultDefaultRubberStampType = value;
         }
      }

      [Browsable(false)]
      public override Font Font
      {
         get
         {
            // A font assigned through this setter takes priority over the base Control font.
            if (_font != null)
               return _font;

            return base.Font;
         }
         set
         {
            int fontStyleId;
            FontStyle fontStyle;

            base.Font = value;
            _font = value;
            // Style bits are packed as bold = 1, italic = 2 and underline = 4. For example, Bold |
            // Underline gives 1 | 4 = 5. Strikeout is not represented.
            fontStyleId = 0;
            if (value != null)
               fontStyle = value.Style;
            else
               fontStyle = FontStyle.Regular;
            if ((fontStyle & FontStyle.Bold) != 0)
               fontStyleId = 1;
            if ((fontStyle & FontStyle.Italic) != 0)
               fontStyleId |= 2;
            if ((fontStyle & FontStyle.Underline) != 0)
               fontStyleId |= 4;
            // A null font sends an empty family name, style 0 and size 0. The family name is
            // passed as a char array, and -1 is passed as the second argument.
            Module1.UpdateAllTagsFont(Handle, -1, PrivateUtilities.StringToCharArray((value == null ? "" : value.FontFamily.Name)), fontStyleId, (value == null ? 0 : value.Size));
         }
      }

      [Browsable(false)]
      public bool MaintainAnnotationObjectAspectRatio
      {
         get
         {
            return _maintainAspectRatio;
         }
         set
         {
            int i;

            _maintainAspectRatio = value;
            // Only sub-cells that already have an edit designer are updated. The others are
            // skipped.
            for (i = 0; i < _subCells.Count; i++)
            {
               if (_subCells[i].EditDesigner != null)
                  UpdateEditDesigner(_subCells[i].EditDesigner);
            }
         }
      }

      [Browsable(false)]
      public bool ShowRotationHandle
      {
         get
         {
            return _showRotationHandle;
         }
         set
         {
            int i;

            _showRotationHandle = value;
            // Each existing edit designer is refreshed, and then the annotations are redrawn so
            // the rotation handle change is visible.
            for (i = 0; i < _subCells.Count; i++)
            {
               if (_subCells[i].EditDesigner != null)
                  UpdateEditDesigner(_subCells[i].EditDesigner);
            }
            RefreshAnnotation();
         }
      }

      [Browsable(false)]
      public bool CreateFromCenter
      {
         get
         {
            return _createFromCenter;
         }
         set
         {
            _createFromCenter = value;
         }
      }

      [Browsable(false)]
      public Color DefaultAnnotationColor
      {
         get
         {
            return _defaultAnnotationColor;
         }
         set
         {

            _defaultAnnotationColor = value;
         }
      }

      [Browsable(false)]
      public AnnUnit DefaultAnnotationUnit
      {
         get
         {
            return _defaultAnnotationUnit;
         }
         set
         {
            _defaultAnnotationUnit = value;
         }
      }

      [Browsable(false)]
      public float DefaultAnnotationThickness
      {
         get
         {
            return _defaultAnnotationThickness;
         }
         set
         {
            _defaultAnnotationThickness = value;
         }
      }

      [Browsable(false)]
      public bool MaintainAnnotationThickness
      {
         get
         {
            return _maintainAnnotationThickness;
         }
         set
         {
            int i;
            int j;
            AnnObjectCollection objects;
            AnnFixedStateOperations fixFlags;

            _maintainAnnotationThickness = value;
            // This follows the same pattern as FixedTextSize: the field is set, the flags are
            // computed once and stamped on every object, and the view is redrawn once. Unlike
            // FixedTextSize, no per-sub-cell UpdateFixedText step is made.
            fixFlags = GetFixedState();
            for (i = 0; i < _subCells.Count; i++)
            {
               j = 0;
               objects = _subCells[i]._container.Objects;
               while (j < objects.Count)
               {
                  _subCells[i]._container.Objects[j].FixedState = fixFlags;
                  j++;
                  objects = _subCells[i]._container.Objects;
               }
            }
            RefreshAnnotation();
         }
      }

      [Browsable(false)]
      public bool MaintainTextOrientation
      {
         get
         {
            return _maintainTextOrientation;
         }
         set
         {
            _maintainTextOrientation = value;
         }
      }

      [Browsable(false)]
      public MedicalViewerScaleTagType ScaleTagType
      {
         get
         {
            return _scaleTagType;
         }
         set
         {
            _scaleTagType = value;
            // The scale tag type is sent to Module1 as an int, with no sub-cell or frame argument,
            // unlike most calls in this class.
            Module1.L_DispContainerSetScaleTagType(Handle, unchecked((int)_scaleTagType));
         }
      }
      
      /// <summary>
      /// The ruler getters in this region only return cached fields; none of them queries Module1.
      /// </summary>
      [Browsable(false)]
      public bool EnableRulerLongTicks
      {
         get
         {
            return _enableRulerLongTicks;
         }
      }
      
      [Browsable(false)]
      public bool ShowCellRulerUnit
      {
         get
         {
            return _showCellRulerUnit;
         }
      }
      
      [Browsable(false)]
      public int RulerLength
      {
         get
         {
            return _rulerLength;
         }
      }
      
      [Browsable(false)]
      public int RulerTickSize
      {
         get
         {
            return _rulerTickSize;
         }
      }

      public Metafile DesignImage
      {
         get
         {
            // Returns null until the cell has a parent viewer, even if _designImage holds a value.
            if (_parentViewer != null)
            {
               return _designImage;
            }
            return null;
         }
      }

      // *********************************
      // Cell Events
      // *********************************

      public event EventHandler<MedicalViewerDeleteEventArgs> DeleteAnnotation
      {
         add
         {
            // Removing the last subscriber clears only the counter and the delegate; no Module1
            // callback is reset for this event.
            _deleteAnnotationSubClassed++;
            _deleteAnnotation += value;
         }
         remove
         {
            _deleteAnnotationSubClassed--;
            _deleteAnnotation -= value;
            if (_deleteAnnotationSubClassed < 0)
               _deleteAnnotationSubClassed = 0;
         }
      }

      public void raise_DeleteAnnotation(object sender, MedicalViewerDeleteEventArgs e)
      {
         if (_deleteAnnotation != null)
            _deleteAnnotation(sender, e);
      }

      public event EventHandler<MedicalViewerAnnotationClickedEventArgs> AnnotationClicked
      {
         add
         {
            _annotationClicked += value;
            _annotationClickedSubclassed++;
         }
         remove
         {
            _annotationClicked -= value;
            _annotationClickedSubclassed--;
            if (_annotationClickedSubclassed < 0)
               _annotationClickedSubclassed = 0;
            // When the last handler is removed, the annotation-click callback is cleared by
            // passing zeros.
            if (_annotationClickedSubclassed == 0)
               Module1.L_DispContainerSetAnnotationCallBack(Handle, 0, 0);
         }
      }

      public void raise_AnnotationClicked(object sender, MedicalViewerAnnotationClickedEventArgs e)
      {
         if (_annotationClicked != null)
            _annotationClicked(sender, e);
      }

      public event EventHandler<MedicalViewerUserTagEventArgs> UserTag
      {
         add
         {
            _userTag += value;
            _userTagSubclassed++;
         }
         remove
         {
            _userTag -= value;
            _userTagSubclassed--;
            if (_userTagSubclassed < 0)
               _userTagSubclassed = 0;
            // When the last handler is removed, the tag callback is cleared by passing zeros.
            if (_userTagSubclassed == 0)
               Module1.L_DispContainerSetTagCallBack(Handle, 0, 0);
         }
      }

      public void raise_UserTag(object sender, MedicalViewerUserTagEventArgs e)
      {
         if (_userTag != null)
            _userTag(sender, e);
      }

      public void SetAnnotationContainer(AnnContainer annContainer)
      {
         // Passes -2 as the sub-cell argument. GetAnnotationContainer passes the same value, so
         // the pair reads and writes the same container slot.
         SubCell_SetAnnotationContainer(annContainer, -2);
      }

      public AnnContainer GetAnnotationContainer()
      {
         return SubCell_GetAnnotationContainer(-2);
      }

      [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
      protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
         // For disposing, managed resources are released. From the finalizer path, only unmanaged
         // resources are released.
         if (disposing)
         {
            try
            {
               Dispose_DisposeManagedResource();
            }
            finally
            {
               // base.Dispose sits in a finally block, so the Control is disposed even if the
               // cleanup step throws.
               base.Dispose(true);
            }
         }
         else
         {
            try
            {
               Dispose_DisposeUnmanagedResource();
            }
            finally
            {
               base.Dispose(false);
            }
         }
      }
   }

   // *************************
   // EventArgs
   // *************************

   public class MedicalViewerPanoramicDataRequestedEventArgs : EventArgs
   {
      /// <summary>
      /// Only FrameIndex is fixed by the requester. The handler fills the other three values.
      /// </summary>
      private int _frameIndex;
      private DateTime _captureDate;
      private int _instanceNumber;
      private RasterImage _frame;

      public MedicalViewerPanoramicDataRequestedEventArgs(int frameIndex)
      {
         // Defaults are the default DateTime value, an instance number of 1 and a null Frame. The
         // request sees these defaults if a handler leaves them unset.
         _captureDate = new DateTime();
         _instanceNumber = 1;
         _frameIndex = frameIndex;
      }

      public int FrameIndex
      {
         get
         {
            return _frameIndex;
         }
      }

      public DateTime CaptureDate
      {
         get
         {
            return _captureDate;
         }
         set
         {
            _captureDate = value;
         }
      }

      public int InstanceNumber
      {
         get
         {
            return _instanceNumber;
         }
         set
         {
            _instanceNumber = value;
         }
      }

      public RasterImage Frame
      {
         get
         {
            return _frame;
         }
         set
         {
            _frame = value;
         }
      }
   }
}
