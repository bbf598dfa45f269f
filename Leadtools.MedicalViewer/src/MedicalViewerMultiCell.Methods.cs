namespace Leadtools.MedicalViewer
{
   using System;
   using System.Runtime.InteropServices;
   using Leadtools.Annotations;
   using System.Drawing;
   using System.ComponentModel;
   using System.Windows.Forms;

   public partial class MedicalViewerMultiCell
   {
      unsafe MedicalViewerMultiCellThunk* _thunk;


      /// <summary>
      /// Allocates an 8-byte native thunk and stores a Normal GCHandle to this cell in it, which
      /// keeps the cell alive until the handle is freed. If the allocation returns null, _thunk
      /// stays null.
      /// </summary>
      unsafe void Initialize()
      {
         MedicalViewerMultiCellThunk* thunk = (MedicalViewerMultiCellThunk*)Module1.@new(8UL);


         bool handled = false;
         MedicalViewerMultiCellThunk* result;
         try
         {

            if (thunk != null)
            {
               IntPtr thisPtr;

               thisPtr = (IntPtr)GCHandle.Alloc(this, GCHandleType.Normal);

               *(long*)thunk = thisPtr.ToInt64();
               result = thunk;


               handled = true;
            }
            else
            {
               result = null;

               handled = true;
            }

         }
         finally
         {
            // The thunk memory is freed only when an exception escaped before 'handled' was set.
            if (!handled)
            {
               Module1.delete((void*)thunk);
            }
         }
         _thunk = result;
      }

      /// <summary>
      /// Releases the native thunk once and sets the field to null, so DisposeManaged and the
      /// finalizer path can both call this safely.
      /// </summary>
      unsafe void DisposeUnManaged()
      {
         MedicalViewerMultiCellThunk* thunk = _thunk;
         if (thunk != null)
         {
            Module1.bnz((am*)thunk);
            Module1.delete((void*)thunk);
            _thunk = null;
         }
      }

      /// <summary>
      /// The managed path also performs the unmanaged cleanup.
      /// </summary>
      void DisposeManaged()
      {
         FreeCellData();
         DisposeUnManaged();
      }

      #region Public Methods
      /// <summary>
      /// Freezes the specified sub-cell. A frozen sub-cell is safe from shifting 
      /// Volume and CPU utilization when the layout changes to Multi-cell layout.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <param name="frozen">Whether to freeze or unfreeze the sub-cell.</param>
      public void FreezeSubCell(int subCellIndex, [MarshalAs(UnmanagedType.U1)] bool frozen)
      {
         SubCell_FreezeSubCell(subCellIndex, frozen);
      }

      /// <summary>
      /// Indicates whether the specified sub-cell is frozen.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>d
      /// <returns>true if the sub-cell is frozen, false otherwise.</returns>
      [return: MarshalAs(UnmanagedType.U1)]
      public bool SubCellFrozen(int subCellIndex)
      {
         return SubCell_SubCellFrozen(subCellIndex);
      }

      /// <summary>
      /// Invalidates the specified sub-cell.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      public void Invalidate(int subCellIndex)
      {
         try
         {
            unsafe
            {
               Module1.L_DispContainerRepaintSubCell((HWND__*)Handle.ToPointer(), subCellIndex, 0);
            }
         }
         finally
         {
         }
      }

      /// <summary>
      /// Gets the titlebar icon status of the specified cell.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <param name="iconIndex">The index of the titlebar icon (1, 2 or 3).</param>
      /// <returns>The current state of the titlebar icon.</returns>
      public MedicalViewerIconStatus GetTitlebarIconState(int subCellIndex, int iconIndex)
      {
         return SubCell_GetTitlebarIconState(subCellIndex, iconIndex);
      }
      
      /// <summary>
      /// Removes the region from the specified sub-cell (if any).
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      public void RemoveRegion(int subCellIndex)
      {
         SubCell_RemoveRegion(subCellIndex);
      }

      /// <summary>
      /// Flips-En/Dis-ables whether the image in the specified sub-cell is flipped.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      public void FlipImage(int subCellIndex)
      {
         SubCell_FlipImage(subCellIndex);
      }

      /// <summary>
      /// Mirrors-En/Dis-ables whether the image in the specified cell is reversed.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      public void ReverseImage(int subCellIndex)
      {
         unsafe
         {
            // The native call returns 1 on success; any other result is reported as an invalid
            // parameter.
            if (Module1.L_DispContainerReverseBitmap((HWND__*)Handle.ToPointer(), subCellIndex, 0) != 1)
            {
               throw new Exception("Invalid paramter passed");
            }
         }
      }

      /// <summary>
      /// Indicates whether the image in the specified sub-cell is reversed.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <returns>true if the image is reversed, false otherwise.</returns>
      [return: MarshalAs(UnmanagedType.U1)]
      public bool IsImageReversed(int subCellIndex)
      {
         return SubCell_IsImageReversed(subCellIndex);
      }

      /// <summary>
      /// Indicates whether the image in the specified sub-cell is flipped.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <returns>true if the image is flipped, false otherwise.</returns>
      [return: MarshalAs(UnmanagedType.U1)]
      public bool IsImageFlipped(int subCellIndex)
      {
         return SubCell_IsImageFlipped(subCellIndex);
      }

      /// <summary>
      /// Inverts the image on the specified sub-cell.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      public void InvertImage(int subCellIndex)
      {
         SubCell_InvertImage(subCellIndex);
      }

      /// <summary>
      /// Indicates whether the image in the specified sub-cell is inverted.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <returns>true if the image is inverted, false otherwise</returns>
      [return: MarshalAs(UnmanagedType.U1)]
      public bool IsImageInverted(int subCellIndex)
      {
         return SubCell_IsImageInverted(subCellIndex);
      }

      /// <summary>
      /// Sets the no-image text on the specified sub-cell.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <param name="text">The text to draw on the sub-cel when there is no image.</param>
      public void SetNoImageText(int subCellIndex, string text)
      {
         SubCell_SetNoImageText(subCellIndex, text);
      }

      /// <summary>
      /// Gets the no-image text of the specified sub-cell.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <returns>The no-image text as a sting.</returns>
      public string GetNoImageText(int subCellIndex)
      {
         return SubCell_GetNoImageText(subCellIndex);
      }

      /// <summary>
      /// Rotates the image in the specified sub-cell to simulate the perspective rotation.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <param name="angle">The angle to change the perspective with.</param>
      public void RotateImagePerspective(int subCellIndex, int angle)
      {
         SubCell_RotateImagePerspective(subCellIndex, angle);
      }

      /// <summary>
      /// Returns the current perspective rotated angle of the sub-cell.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <returns>The current perspective rotated angle of the sub-cell.</returns>
      public int GetRotateImagePerspectiveAngle(int subCellIndex)
      {
         return SubCell_GetRotateImagePerspectiveAngle(subCellIndex);
      }

      /// <summary>
      /// Converts the annotation container object on the specified sub-cell to a region.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <param name="combineMode">Describes how to combine two regions.</param>
      /// <param name="deleteAnnotation">true to delete the annotation object when created as a region, false to keep the annotation.</param>
      public void ConvertAnnotationToRegion(int subCellIndex, RasterRegionCombineMode combineMode, [MarshalAs(UnmanagedType.U1)] bool deleteAnnotation)
      {
         SubCell_ConvertAnnotationToRegion(subCellIndex, combineMode, deleteAnnotation);
      }

      /// <summary>
      /// Sets the titlebar icon status.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <param name="iconIndex">The icon index (1, 2, or 3).</param>
      /// <param name="status">The new status of the icon.</param>
      public void SetTitlebarIconState(int subCellIndex, int iconIndex, MedicalViewerIconStatus status)
      {
         SubCell_SetTitlebarIconState(subCellIndex, iconIndex, status);
      }

      /// <summary>
      /// Sets the scale factor of the cell image.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <param name="scale">The scale factor to be applied to the cell.</param>
      public void SetScale(int subCellIndex, double scale)
      {
         SubCell_SetScale(subCellIndex, scale);
      }
      /// <summary>
      /// Returns the current scaling of the cell image.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <returns>The current scale of the cell.</returns>
      public double GetScale(int subCellIndex)
      {
         return SubCell_GetScale(subCellIndex);
      }

      /// <summary>
      /// Sets the cell scale mode based on the specified value.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <param name="scaleMode">The scale mode to apply on the cell.</param>
      public void SetScaleMode(int subCellIndex, MedicalViewerScaleMode scaleMode)
      {
         SubCell_SetScaleMode(subCellIndex, scaleMode);
      }

      /// <summary>
      /// Gets the current scale mode for the cell.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <returns>The current scale mode.</returns>
      public MedicalViewerScaleMode GetScaleMode(int subCellIndex)
      {
         return SubCell_GetScaleMode(subCellIndex);
      }
      #endregion

      /// <summary>
      /// Adds a tag at the specified location for the cell using the specified information.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <param name="row">0 ot 1 whether the first or second row.</param>
      /// <param name="alignment">Whether the alignment is top, right, left, bottom.</param>
      /// <param name="type">The tag type (header text or user text)</param>
      /// <param name="userText">The text that will be used if the user text is set.</param>
      public void SetTag(int subCellIndex, int row, MedicalViewerTagAlignment alignment, MedicalViewerTagType type, string userText)
      {
         // This overload draws with the default font (null) and the cell's current TextColor.
         Color color = TextColor;
         SubCell_SetTag(subCellIndex, row, alignment, type, userText, null, color);
      }

      /// <summary>
      /// Adds a tag at the specified location for the cell using the specified information.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <param name="row">0 ot 1 whether the first or second row.</param>
      /// <param name="alignment">Whether the alignment is top, right, left, bottom.</param>
      /// <param name="type">The tag type (header text or user text)</param>
      public void SetTag(int subCellIndex, int row, MedicalViewerTagAlignment alignment, MedicalViewerTagType type)
      {
         SubCell_SetTag(subCellIndex, row, alignment, type);
      }

      /// <summary>
      /// Adds a tag at the specified location for the cell using the specified information.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <param name="row">0 ot 1 whether the first or second row.</param>
      /// <param name="alignment">Whether the alignment is top, right, left, bottom.</param>
      /// <param name="type">The tag type (header text or user text)</param>
      /// <param name="userText">The text that will be used if the user text is set.</param>
      /// <param name="font">Font to use when drawing, use null for default font.</param>
      /// <param name="fontColor">The color of the text.</param>
      public void SetTag(int subCellIndex, int row, MedicalViewerTagAlignment alignment, MedicalViewerTagType type, string userText, Font font, Color fontColor)
      {
         SubCell_SetTag(subCellIndex, row, alignment, type, userText, font, fontColor);
      }
      /// <summary>
      /// Gets the offset on the X and Y-axis relative to the center of the cell for the specified sub-cell.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <returns></returns>
      public Point2D GetOffset(int subCellIndex)
      {
         return SubCell_GetOffset(subCellIndex);
      }
      // Advanced functions
      /// <summary>
      /// Gets the width value for window/level processing for the specified sub-cell.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <returns>Width value for the image.</returns>
      public int GetWindowLevelWidth(int subCellIndex)
      {
         return SubCell_GetWindowLevelWidth(subCellIndex);
      }

      /// <summary>
      /// Gets the center value for window/level processing for the specified sub-cell.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <returns>Center value for the image.</returns>
      public int GetWindowLevelCenter(int subCellIndex)
      {
         return SubCell_GetWindowLevelCenter(subCellIndex);
      }

      /// <summary>
      /// Sets the offset on the X and Y-axis relative to the center of the cell for the specified sub-cell.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <param name="x">The new X position of the sub-cell image.</param>
      /// <param name="y">The new Y position of the sub-cell image.</param>
      public void SetOffset(int subCellIndex, double x, double y)
      {
         SubCell_SetOffset(subCellIndex, x, y);
      }
      /// <summary>
      /// Applies the width and center values for window/level processing for the specified sub-cell.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <param name="width">Width value to be applied to the image.</param>
      /// <param name="center">Center value to be applied to the image.</param>
      public void SetWindowLevel(int subCellIndex, int width, int center)
      {
         SubCell_SetWindowLevel(subCellIndex, width, center);
      }

      /// <summary>
      /// Returns a <see cref="Bitmap"/> containing the cell area (or the whole image).
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <param name="exploded">Whether to get the image in exploded mode or 3x3 mode.</param>
      /// <param name="features">Describes the required features</param>
      /// <returns>The <see cref="System.Drawing.Bitmap"/> containing the obtained image.</returns>
      /// <remarks>
      /// Note that the subcell coordinates are relative to the source image.
      /// </remarks>
      public Image GetCellImage(int subCellIndex, [MarshalAs(UnmanagedType.U1)] bool exploded, MedicalViewerCellImageFeatures features)
      {
         return SubCell_GetCellImage(subCellIndex, exploded, features);
      }

      /// <summary>
      /// Returns a <see cref="Bitmap"/> containing the cell area (or the whole image).
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <param name="exploded">Whether to get the image in exploded mode or 3x3 mode.</param>
      /// <returns>The <see cref="System.Drawing.Bitmap"/> containing the obtained image.</returns>
      /// <remarks>
      /// Note that the subcell coordinates are relative to the source image.
      /// </remarks>
      public Image GetCellImage(int subCellIndex, [MarshalAs(UnmanagedType.U1)] bool exploded)
      {
         return SubCell_GetCellImage(subCellIndex, exploded);
      }
      #region Exploded Modes

      /// <summary>
      /// Gets or sets a value indicating whether to show the images in the specified 
      /// MedicalViewerMultiCell in exploded or 3x3 mode.
      /// </summary>
      public unsafe bool Exploded
      {
         get
         {
            bool exploded;
            int bret;
            // A negative native result means failure; 0 means not exploded, and any other value
            // means exploded.
            bret = Module1.L_DispContainerIsExploded((HWND__*)Handle.ToPointer(), 0);
            if (bret < 0)
            {
               throw new Exception("Invalid parameter");
            }
            exploded = (bret != 0);
            _exploded = exploded;
            return exploded;
         }
         set
         {
            _exploded = value;

            int ivalue = (value ? 1 : 0);

            Module1.L_DispContainerSetExploded((HWND__*)this.Handle.ToPointer(), ivalue, 0);
         }
      }
      #endregion

      #region Public Methods

      /// <summary>
      /// Gets the rectangle containing the area of the image as it appears in the cell, client relative.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <returns>
      /// Rectangle containing the area of the image as it appears in the cell, client relative.
      /// </returns>
      public Rectangle GetDisplayedImageRectangle(int subCellIndex)
      {
         return SubCell_GetDisplayedImageRectangle(subCellIndex);
      }

      /// <summary>
      /// Returns the subcell rectangle with image area clipped to the subcell boudaries, client relative.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <returns>Client relative subcell rectangle</returns>
      public Rectangle GetDisplayedClippedImageRectangle(int subCellIndex)
      {
         return SubCell_GetDisplayedClippedImageRectangle(subCellIndex);
      }

      /// <summary>
      /// Returns the subcell rectangle, client relative.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <returns>Client relative subcell rectangle</returns>
      public Rectangle GetDisplayedRectangle(int subCellIndex)
      {
         return SubCell_GetDisplayedRectangle(subCellIndex);
      }

      /// <summary>
      /// Converts the specified point from screen coordinates to client coordinates.
      /// </summary>
      /// <param name="subCellIndex">Sub-cell index where 0 is the first sub cell.</param>
      /// <param name="point">A System.Drawing.Point that contains the screen coordinates to convert.</param>
      /// <returns>A System.Drawing.Point that contains the converted System.Drawing.Point.x and System.Drawing.Point.y coordinates.</returns>
      public Point PointToClient(int subCellIndex, Point point)
      {
         return SubCell_PointToClient(subCellIndex, point);
      }
      #endregion

      [Browsable(false)]
      public unsafe bool EnableExplodeMode
      {
         [return: MarshalAs(UnmanagedType.U1)]
         get
         {
            bool ret;
            int bret;
            // A negative native result means failure; otherwise a nonzero value means explode mode
            // is enabled.
            bret = Module1.L_DispContainerIsEnableExploded((HWND__*)Handle.ToPointer(), 0);
            if (bret < 0)
            {
               throw new Exception("Invalid parameter");
            }
            ret = (bret != 0);

            return ret;
         }
         [param: MarshalAs(UnmanagedType.U1)]
         set
         {
            Module1.L_DispContainerEnableExploded((HWND__*)this.Handle.ToPointer(), value ? 1 : 0, 0);
         }
      }

      public void RotateAnnotationContainer(double angle, int subCellIndex)
      {
         SubCell_RotateAnnotationContainer(angle, subCellIndex);
      }

      public void ReverseAnnotationContainer(int subCellIndex)
      {
         SubCell_ReverseAnnotationContainer(subCellIndex);
      }

      public void FlipAnnotationContainer(int subCellIndex)
      {
         // The second argument is always false for this public overload.
         SubCell_FlipAnnotationContainer(subCellIndex, false);
      }

      public void SetDefaultWindowLevelValues(int subCellIndex, int width, int center)
      {
         SubCell_SetDefaultWindowLevelValues(subCellIndex, width, center);
      }

      public void CalibrateRuler(double distance, MedicalViewerMeasurementUnit measurementUnit, int subCellIndex, MedicalViewerCalibrationAxis axis)
      {
         CalibrateUsingAdvancedAnnotation(distance, GetAnnUnit(measurementUnit), subCellIndex, axis);
      }

      public void CalibrateRuler(double distance, MedicalViewerMeasurementUnit measurementUnit, int subCellIndex)
      {
         CalibrateUsingAdvancedAnnotation(distance, GetAnnUnit(measurementUnit), subCellIndex, MedicalViewerCalibrationAxis.Both);
      }


      public MedicalViewerAnnotationAttributes GetSelectedAnnotationAttributes(int subCellIndex)
      {
         return SubCell_GetSelectedAnnotationAttributes(subCellIndex);
      }

      public MedicalViewerTagInformation GetTag(int subCellIndex, int row, MedicalViewerTagAlignment alignment)
      {
         return SubCell_GetTag(subCellIndex, row, alignment);
      }

      /// <summary>
      /// subCellIndex -1 saves every sub-cell and -2 means the active sub-cell. startPage must be
      /// at least 1, and nothing is written when there are no sub-cells.
      /// </summary>
      public void SaveAnnotations(string fileName, int subCellIndex, int startPage, MedicalViewerFileOperation operation)
      {
         RasterCollection<MedicalViewerSubCell> collection;
         MedicalViewerSubCell subCell;
         AnnCodecs codecs = new AnnCodecs();

         AnnCodecsSavePageMode pageMode = GetPageSaveMode(operation);

         if (startPage < 1)
         {
            throw new Exception("Invalid startPage value, the minimum allowed value is 1");
         }

         collection = _subCells;
         if (collection == null || collection.Count == 0)
         {
            return;
         }

         if (subCellIndex == -1)
         {
            // With Append, each container is saved with page -1 and mode 0; with Replace, sub-cell i
            // is saved at page startPage + i using pageMode.
            if (operation == MedicalViewerFileOperation.Append)
            {
               // append the annotation at the start page
               for (int i = 0; i < _subCells.Count; ++i)
               {
                  subCell = _subCells[i] as MedicalViewerSubCell;

                  codecs.Save(fileName, subCell._container, AnnCodecsFormat.Dicom, -1, (AnnCodecsSavePageMode)0);
               }
            }
            else if (operation == MedicalViewerFileOperation.Create)
            {
               // create single page
               AnnContainer[] containers = new AnnContainer[_subCells.Count];

               // Create writes every container in one call, one page per sub-cell in collection
               // order.
               for (int i = 0; i < _subCells.Count; ++i)
               {
                  subCell = _subCells[i] as MedicalViewerSubCell;

                  containers[i] = subCell._container;
               }
               codecs.Save(fileName, containers, AnnCodecsFormat.Dicom);
            }
            else
            {
               // replace existing annotation at the start page
               for (int i = 0; i < _subCells.Count; ++i)
               {
                  subCell = _subCells[i] as MedicalViewerSubCell;

                  codecs.Save(fileName, subCell._container, AnnCodecsFormat.Dicom, startPage + i, pageMode);
               }
            }
         }
         else
         {
            // Any index other than -1 or -2 is used directly; an out-of-range value surfaces from
            // the collection indexer.
            if (subCellIndex == -2)
               subCellIndex = this.Base_ActiveSubCell;

            subCell = _subCells[subCellIndex] as MedicalViewerSubCell;

            codecs.Save(fileName, subCell._container, AnnCodecsFormat.Dicom, startPage, pageMode);
         }
      }
      /// <summary>
      /// Saves to page subCellIndex + 1, so sub-cell 0 goes to page 1. Unlike the overload above, a
      /// null collection throws here.
      /// </summary>
      public void SaveAnnotations(string fileName, int subCellIndex)
      {
         RasterCollection<MedicalViewerSubCell> collection = _subCells;
         if (collection == null)
         {
            throw new Exception("Saving annotation is not supported using this class");
         }
         MedicalViewerSubCell subCell = (MedicalViewerSubCell)collection[(int)subCellIndex];
         AnnContainer container = subCell._container;

         AnnCodecs codecs = new AnnCodecs();
         codecs.Save(fileName, container, AnnCodecsFormat.Dicom, subCellIndex + 1, (AnnCodecsSavePageMode)0);
      }

      public void LoadAnnotations(string fileName, int subCellIndex, int startPage)
      {
         SubCell_LoadAnnotations(fileName, subCellIndex, startPage);
      }

      public void LoadAnnotations(string fileName, int subCellIndex)
      {
         // Loads starting from page 1.
         SubCell_LoadAnnotations(fileName, subCellIndex, 1);
      }

      #region Calibrate

      public void Calibrate(double sourceDistance, MedicalViewerMeasurementUnit sourceMeasurementUnit, double targetDistance, MedicalViewerMeasurementUnit targetMeasurementUnit, int subCellIndex, MedicalViewerCalibrationAxis axis)
      {
         // -2 is resolved to the active sub-cell first, so a resolved index of -1 then calibrates
         // the whole cell.
         if (subCellIndex == -2)
            subCellIndex = this.ActiveSubCell;
         if (subCellIndex == -1)
         {
            base.Calibrate(sourceDistance, sourceMeasurementUnit, targetDistance, targetMeasurementUnit, axis);
         }
         else
         {
            SubCell_Calibrate(sourceDistance, sourceMeasurementUnit, targetDistance, targetMeasurementUnit, subCellIndex, axis);
         }
      }

      public void Calibrate(double sourceDistance, MedicalViewerMeasurementUnit sourceMeasurementUnit, double targetDistance, MedicalViewerMeasurementUnit targetMeasurementUnit, int subCellIndex)
      {
         if (subCellIndex == -2)
            subCellIndex = this.ActiveSubCell;
         // Same index rules as the overload above, but without an axis argument.
         if (subCellIndex == -1)
            Calibrate(sourceDistance, sourceMeasurementUnit, targetDistance, targetMeasurementUnit);
         else SubCell_Calibrate(sourceDistance, sourceMeasurementUnit, targetDistance, targetMeasurementUnit, subCellIndex);
      }

      #endregion

      public void ResetWindowLevelValues(int subCellIndex)
      {
         SubCell_ResetWindowLevelValues(subCellIndex);
      }

      public void DeleteTag(int subCellIndex, int row, MedicalViewerTagAlignment alignment)
      {
         SubCell_DeleteTag(subCellIndex, row, alignment);
      }

      public void FlipOrientation(int subCellIndex)
      {
         unsafe
         {
            Module1.L_DispContainerFlipOrientation((HWND__*)Handle.ToPointer(), subCellIndex);
         }
      }

      public void ReverseOrientation(int subCellIndex)
      {
         unsafe
         {
            Module1.L_DispContainerReverseOrientation((HWND__*)Handle.ToPointer(), subCellIndex);
         }
      }

      public void RotateOrientation(int subCellIndex, int angle)
      {
         unsafe
         {
            Module1.L_DispContainerRotateOrientation((HWND__*)Handle.ToPointer(), subCellIndex, angle);
         }
      }
      #region Annotations
      public void SetAnnotationContainer(AnnContainer annContainer, int subCellIndex)
      {
         SubCell_SetAnnotationContainer(annContainer, subCellIndex);
      }

      public AnnContainer GetAnnotationContainer(int subCellIndex)
      {
         return SubCell_GetAnnotationContainer(subCellIndex);
      }

      public void EditTag(int subCellIndex, int row, MedicalViewerTagAlignment alignment, MedicalViewerTagInformation information)
      {
         SubCell_EditTag(subCellIndex, row, alignment, information);
      }

      public void DeleteSelectedAnnotation(int subCellIndex)
      {
         SubCell_DeleteSelectedAnnotation(subCellIndex);
      }
      #endregion

   }
}
