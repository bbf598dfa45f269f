/*
 * Exposes a medical viewer cell's view operations and turns native display-container callbacks
 * into .NET events. Public methods such as flipping, reversing, scaling and key binding pass the
 * cell's window handle to Module1 routines, and most throw when the native result is not 1. The
 * SubCell_ variants do the same for one sub-cell index. The internal callback methods receive raw
 * handles and indexes from native code, wrap them in event-args objects, raise the matching events
 * and return an int status. Several callbacks switch Image.Page to the sub-cell's page (index plus
 * one) while they work, and the orientation properties share the _orientationSet flag.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Leadtools;
using Leadtools.Drawing;
using Leadtools.Annotations;

namespace Leadtools.MedicalViewer
{
   public partial class MedicalViewerCell: MedicalViewerBaseCell
   {
      public MedicalViewerAnimation Animation
      {
         get
         { 
            return _animation; 
         }
      }

      [Browsable(false)]
      public MedicalViewerTitlebar Titlebar
      {
         get
         {
            return _titlebar;
         }
      }

      /// <summary>
      /// The getter returns only the stored flag, so it reflects the last value set here. The
      /// setter also tells the native container to draw the reference-line boundaries (1) or hide
      /// them (0).
      /// </summary>
      [
      Category("Reference Line"),
      Description("Shows or hide the boundaries that indicates the color of the reference line")
      ]
      public unsafe bool ShowCellBoundaries
      {
         [return: MarshalAs(UnmanagedType.U1)]
         get
         { 
            return _showViewerBoundaries; 
         }

         [param: MarshalAs(UnmanagedType.U1)]
         set
         {
            _showViewerBoundaries = value;
            Module1.L_DispContainerDrawReferenceLineBoundaries((HWND__*)Handle.ToPointer(), (value) ? 1 : 0, 0);
         }
      }

      public void FlipImage()
      {
         unsafe
         {
            // Passes 0 as the selector when Derivative is true and ~0 (that is, -1) otherwise. A
            // native result other than 1 becomes an exception.
            if (Module1.L_DispContainerFlipBitmap((HWND__*)Handle.ToPointer(), Derivative ? 0 : ~0, 0) != 1)
               throw new Exception("Invalid paramter passed");
         }
      }

      public void ReverseImage()
      {
         unsafe
         {
            // Uses the same Derivative-dependent selector as FlipImage.
            if (Module1.L_DispContainerReverseBitmap((HWND__*)Handle.ToPointer(), Derivative ? 0 : ~0, 0) != 1)
               throw new Exception("Invalid parameter passed");
         }
      }
      
      public void InvertImage()
      {
         unsafe
         {
            // Unlike FlipImage and ReverseImage, this always passes ~0, whatever the value of
            // Derivative.
            if (Module1.L_DispContainerInvertBitmap((HWND__*)Handle.ToPointer(), ~0, 0) != 1)
               throw new Exception("Invalid paramter passed");
         }
      }

      public void ConvertAnnotationToRegion(RasterRegionCombineMode combineMode, [MarshalAs(UnmanagedType.U1)] bool deleteAnnotation)
      {
         // Converts each sub-cell in index order with the same combine mode and delete flag. When
         // there are no sub-cells, nothing happens.
         for (int i = 0; i < _subCells.Count; i++)
            SubCell_ConvertAnnotationToRegion(i, combineMode, deleteAnnotation);
      }      

      public double GetScale()
      {
         // Reports only the scale of the active sub-cell, not a value shared by all sub-cells.
         return SubCell_GetScale(Base_ActiveSubCell);
      }

      public void BeginUpdate()
      {
         Base_BeginUpdate();
      }

      public void EndUpdate()
      {
         Base_EndUpdate();
      }

      public void UpdateView()
      {
         unsafe
         {
             // The native result is ignored, so this call never throws on failure.
             Module1.L_DispContainerUpdateCellView((HWND__*)Handle.ToPointer(), 0);
         }
      }

      public void SetRequestedImage(RasterImage image, int index)
      {
         // Accepts only a non-null, single-page image. The index is then wrapped in a one-element
         // array for the array overload with the Insert option; for example, index 5 becomes {5}.
         if (image == null)
            throw new Exception("No image was sent");

         if (image.PageCount > 1)
            throw new Exception("More than one page is sent");

         int[] indexes = new int[1];
         indexes[0] = index;

         SetRequestedImage(image, indexes, MedicalViewerSetImageOptions.Insert);
      }
      
      public void SetRequestedImageThumbnail(RasterImage image, int[] indexes, int[] widthArray, int[] heightArray)
      {
         int i;
         unsafe
         {
            HWND__* hWnd = (HWND__*)Handle.ToPointer();
            int imageCount = indexes.Length;

            // The image pages and the three arrays must match one to one. For example, a
            // three-page image needs three indexes, three widths and three heights. A null
            // argument fails with a NullReferenceException here, before any native call.
            if (imageCount != image.PageCount)
               throw new Exception("the image count are not the same as the indexes");

            if (imageCount != widthArray.Length)
               throw new Exception("the image count are not the same as the width array");

            if (imageCount != heightArray.Length)
               throw new Exception("the image count are not the same as the height array");

            // Repaint is switched off around the loop so the thumbnails are set without per-item
            // redraws. The previous repaint state is restored afterwards, followed by a single
            // repaint of the cell with -1.
            int OldPaint = Module1.DisableRepaint(hWnd);
            for (i = 0; i < heightArray.Length; i++)
               SetRequestedImageThumbnail(image, indexes[i], widthArray[i], heightArray[i]);

            Module1.RenableRepaint(hWnd, OldPaint);
            Module1.RepaintCell((HWND__*)Handle.ToPointer(), -1);
         }     
      }

      public void SetActionKeys(MedicalViewerActionType actionType, MedicalViewerKeys keyClass)
      {
         unsafe
         {
            // Codes 1 to 4 and codes above 100 get a mouse-down binding (slot 1) and a mouse-up
            // binding (slot 0). WindowLevel, Offset, Alpha and codes above 100 also get left (slot
            // 2) and right (slot 3) bindings. For example, code 101 registers all four, and a code
            // of 0 that matches none of the named types registers nothing.
            int action = (int)actionType;

            if ((action > 0 && action <= 4) || action > 100)
            {
               Module1.L_DispContainerSetKeyboardAction((HWND__*)Handle.ToPointer(), action, 1, (uint)keyClass.MouseDown, (uint)keyClass.Modifiers);
               Module1.L_DispContainerSetKeyboardAction((HWND__*)Handle.ToPointer(), action, 0, (uint)keyClass.MouseUp, (uint)keyClass.Modifiers);
            }

            if (actionType == MedicalViewerActionType.WindowLevel ||
                actionType == MedicalViewerActionType.Offset ||
                actionType == MedicalViewerActionType.Alpha ||
                action > 100)
            {
               Module1.L_DispContainerSetKeyboardAction((HWND__*)Handle.ToPointer(), action, 2, (uint)keyClass.MouseLeft, (uint)keyClass.Modifiers);
               Module1.L_DispContainerSetKeyboardAction((HWND__*)Handle.ToPointer(), action, 3, (uint)keyClass.MouseRight, (uint)keyClass.Modifiers);
            }
         }
      }

      public float[] ImageOrientation
      {
         get
         {
            // Returns the internal array itself, so editing the returned array changes the stored
            // values without informing native code.
            return _imageOrientation;
         }

         set
         {
            // Requires exactly six values. They are copied element by element into the existing
            // array, so that array must already hold six entries.
            if (value.Length != 6)
               throw new Exception("Image Orientation array must be of 6"); 

            _imageOrientation[0] = value[0];
            _imageOrientation[1] = value[1];
            _imageOrientation[2] = value[2];
            _imageOrientation[3] = value[3];
            _imageOrientation[4] = value[4];
            _imageOrientation[5] = value[5];
            // Marks the orientation as set. From this point, the PatientOrientation setter only
            // stores its values and no longer pushes them to native code.
            _orientationSet = true;

            unsafe
            {
               Module1.APISetCellImageOrientation((HWND__*)Handle.ToPointer(), _imageOrientation[0], _imageOrientation[1],
                                                  _imageOrientation[2], _imageOrientation[3],
                                                  _imageOrientation[4], _imageOrientation[5]);
            }
         }
      
      }

      public string[] PatientOrientation
      {
         get
         {
            return _patientOrientation;
         }

         set
         {
            // Only the first two strings are read, and each must be at most three characters long.
            // They are stored uppercased in a new two-element array; for example, {"lp", "a"} is
            // stored as {"LP", "A"}.
            if (value[0].Length > 3)
               throw new Exception("Invalid Orientation Row value");

            if (value[1].Length > 3)
               throw new Exception("Invalid Orientation Col value");

            _patientOrientation = new string[2];
            _patientOrientation[0] = value[0].ToUpper();
            _patientOrientation[1] = value[1].ToUpper();

            // The patient orientation reaches native code only while ImageOrientation has never
            // been set on this cell.
            if (_orientationSet == false)
            {
               unsafe
               {
                  Module1.APISetPatientOrientation((HWND__*)Handle.ToPointer(), PrivateUtilities.StringToCharArray(_patientOrientation[0]), 
                                                                       PrivateUtilities.StringToCharArray(_patientOrientation[1]));
               }
            }
         }
      }

      public void SetScale(double scale)
      {
         unsafe
         {
            // Passes -1 as the sub-cell index, where SubCell_SetScale passes a specific index.
            if (Module1.L_DispContainerSetCellScale((HWND__*)Handle.ToPointer(), -1, scale, 0) != 1)
               throw new Exception("Invalid parameter passed");
         }
      }

      public void SetScaleMode(MedicalViewerScaleMode scaleMode)
      {
         unsafe
         {
            int retValue = Module1.L_DispContainerSetCellScaleMode((HWND__*)Handle.ToPointer(), -1, (uint)scaleMode, 0);
            // A native result of 0 gets its own message about FitImageToCell, and any other result
            // besides 1 gets the generic message. SubCell_SetScaleMode treats every result other
            // than 1 the same way.
            if (retValue == 0)
               throw new Exception("You must set the FitImageToCell property to false before using this method");
            else if (retValue != 1)
               throw new Exception("Invalid parameter passed");
         }
      }

      /// <summary>
      /// Wraps the native memory DC in a Graphics object only for the duration of the CustomPaint
      /// handlers. The object is disposed in finally, so handlers must not keep it. Exceptions from
      /// handlers still propagate after disposal, and 1 is returned only on success.
      /// </summary>
      internal unsafe int CustomPaintCallback(HDC__* hMemDC, tagRECT* lpRect, int nCellIndex, int nSubCellIndex, void* pUserData)
      {
         Graphics g = null;
         try
         {
            Rectangle paintRect = Tools.ConvertRect(lpRect);
            IntPtr hdc = new IntPtr(hMemDC);
            g = System.Drawing.Graphics.FromHdc(hdc);

            MedicalViewerPaintEventArgs e = new MedicalViewerPaintEventArgs(g, paintRect, nCellIndex, nSubCellIndex);
            raise_CustomPaint(this, e);
            return 1;
         }
         finally
         {
            PrivateUtilities.CallDispose(g);
         }
      }

      /// <summary>
      /// The accessors are Synchronized, so adding and removing handlers lock on this instance. The
      /// raise method copies the delegate into a local before its null check, so a concurrent
      /// removal cannot empty it between the check and the call.
      /// </summary>
      private event EventHandler<MedicalViewerRequestedFramesInformationEventArgs> _framesRequested
      {
         [MethodImpl(MethodImplOptions.Synchronized)]
         add
         {
            bwn += value;
         }

         [MethodImpl(MethodImplOptions.Synchronized)]
         remove
         {
            bwn -= value;
         }
      }

      protected void raise__framesRequested(Object value0, MedicalViewerRequestedFramesInformationEventArgs value1)
      {
         EventHandler<MedicalViewerRequestedFramesInformationEventArgs> evt = bwn;
         if (evt != null) 
            evt((Object)value0,(MedicalViewerRequestedFramesInformationEventArgs)value1);
      }

      private event EventHandler<MedicalViewerFramesLoadedEventArgs> _framesLoaded
      {
         [MethodImpl(MethodImplOptions.Synchronized)]
         add
         {
            bwo += value;
         }

         [MethodImpl(MethodImplOptions.Synchronized)]
         remove
         {
            bwo -= value;
         }
      }

      protected void raise__framesLoaded( Object value0, MedicalViewerFramesLoadedEventArgs value1 )
      {
         EventHandler<MedicalViewerFramesLoadedEventArgs> evt = bwo;
         if ( evt != null ) 
            evt( (Object)value0, (MedicalViewerFramesLoadedEventArgs)value1 );
      }

      /// <summary>
      /// Turns a native region notification into a RegionCreated event. A null hRgn gives a null
      /// Region in the event args.
      /// </summary>
      internal unsafe int RegionCreatedCallback(HRGN__* hRgn, int nCellIndex, int nSubCellIndex, uint uOperation, void* pUserData)
      {
         try
         {
            Region regionHandle = null;
            if (hRgn != null)
            {
               IntPtr intPtrRegionHandle = new IntPtr(hRgn);
               regionHandle = Region.FromHrgn(intPtrRegionHandle);
            }

            MedicalViewerRegionState state;

            // Operation 1 maps to Added and 8 maps to Removed. Every other value, such as 2, is
            // reported as Modified.
            if (uOperation == 1)
               state = MedicalViewerRegionState.Added;
            else if (uOperation == 8)
               state = MedicalViewerRegionState.Removed;
            else
               state = MedicalViewerRegionState.Modified;

            MedicalViewerRegionCreatedEventArgs e = new MedicalViewerRegionCreatedEventArgs(regionHandle, nCellIndex, nSubCellIndex, state);
            raise_RegionCreated(this, e);
         }
         catch (Exception)
         {
         }
         return 1;
      }

      internal unsafe int GenerateCellCallBack(int nCellIndex, int nGeneratorIndex, void* pUserData, HWND__** phWnd, int bAfter, uint uType)
      {
         // uType 0 yields bOriginal 0; any other type yields 1. The native generator index is also
         // converted to the .NET sub-cell index used to find the derivative cell.
         int bOriginal = (uType == 0) ? 0 : 1;
         int netSubCellIndex = Module1.GetNETGeneratorIndex((HWND__*)Handle.ToPointer(), nGeneratorIndex , uType);
         MedicalViewerCell derivativeCell = GetDerivativeCell(this, netSubCellIndex, bOriginal, uType);
         // When no derivative cell is found, the callback returns 0 without acting on any bAfter
         // stage.
         if (derivativeCell == null)
            return 0;

         // Stage 0 prepares the new cell: it links the cell back to this generator, binds stacking
         // to the mouse wheel, hides its scroll bar and writes its window handle into *phWnd for
         // the native side.
         if (bAfter == 0)
         {
            derivativeCell.GeneratorCell = this;
            derivativeCell.SetAction(MedicalViewerActionType.Stack, MedicalViewerMouseButtons.Wheel, MedicalViewerActionFlags.Active);
            derivativeCell.ShowCellScroll = false;
            *phWnd = (HWND__*)derivativeCell.Handle.ToPointer();
         }
         else if (bAfter == 1)
         {
            // Stage 1 sizes the derivative cell's advanced annotation data and virtual image to
            // the frame count the native side now reports.
            int framesCount = Module1.GetFramesCount((HWND__*)derivativeCell.Handle.ToPointer(), 1);
            derivativeCell.UpdateAdvancedAnnotationData(framesCount);
            derivativeCell.UpdateVirtualImageSize(framesCount);
         }
         else if (bAfter == 2)
         {
            // Stage 2 raises DerivativeGenerated only when _derivativeGeneratedClickSubclassed is
            // at least 1. Every path of this callback returns 0.
            if (_derivativeGeneratedClickSubclassed < 1)
               return 0;

            MedicalViewerDerivativeGeneratedEventArgs e = new MedicalViewerDerivativeGeneratedEventArgs(derivativeCell);
            raise_DerivativeGenerated(this, e);
         }
         return 0;
      }

      internal unsafe int GeneratorClickedCallBack(int nCellIndex, int nX, int nY, int nSubCellIndex, int nGeneratorIndex, void* pUserData)
      {
         // The value that arrives as nSubCellIndex is cast and passed on as the mouse-button value
         // of the event.
         MedicalViewerPlaneCutLineEventArgs e = new MedicalViewerPlaneCutLineEventArgs(nCellIndex, nGeneratorIndex, nX, nY, (MedicalViewerMouseButtons)nSubCellIndex);
         raise_PlaneCutLineClicked(this, e);
         return 1;
      }

      internal unsafe int RemoveGeneratorCallBack(int nCellIndex, int nReferenceLineIndex, void* pUserData)
      {
         // Removes the cut line at the index native code supplies, so CutLines must stay in the
         // same order as the native reference-line list.
         ReferenceLine.CutLines.RemoveAt(nReferenceLineIndex);
         return 1;
      }

      internal unsafe int UIChangedCallBack(int nAction, int nCellIndex, int nSubCellIndex, int nX, int nY, uint uState, void* pUserData)
      {
         // The native action and state are cast straight to the enums. The event goes through
         // OnUIChanged rather than being raised directly.
         MedicalViewerUIChangedEventArgs arg = new MedicalViewerUIChangedEventArgs((MedicalViewerActionType)nAction, nCellIndex, nSubCellIndex, nX, nY, (MedicalViewerActionStatus)uState);
         this.OnUIChanged(arg);
         return 1;
      }

      private event EventHandler<MedicalViewerUIChangedEventArgs> _UIChanged
      {
         [MethodImpl(MethodImplOptions.Synchronized)]
         add
         {
            bws += value;
         }

         [MethodImpl(MethodImplOptions.Synchronized)]
         remove
         {
            bws -= value;
         }
      }

      private event EventHandler<MedicalViewerPlaneCutLineEventArgs> _planeCutLineClicked
      {
         [MethodImpl(MethodImplOptions.Synchronized)]
         add
         {
            bwr += value;
         }

         [MethodImpl(MethodImplOptions.Synchronized)]
         remove
         {
            bwr -= value;
         }
      }

      /// <summary>
      /// Uses the same copy-then-check pattern as the other raise methods.
      /// </summary>
      protected void raise__planeCutLineClicked( Object value0, MedicalViewerPlaneCutLineEventArgs value1 )
      {
         EventHandler<MedicalViewerPlaneCutLineEventArgs> evt = bwr;
         if ( evt != null ) 
            evt( value0, value1 );
      }

      private event EventHandler<MedicalViewerAnimationInformationEventArgs> _animationStarted
      {
         [MethodImpl(MethodImplOptions.Synchronized)]
         add
         {
            bwp += value;
         }

         [MethodImpl(MethodImplOptions.Synchronized)]
         remove
         {
            bwp -= value;
         }
      }

      protected void raise__animationStarted( Object value0, MedicalViewerAnimationInformationEventArgs value1 )
      {
         EventHandler<MedicalViewerAnimationInformationEventArgs> evt = bwp;
         if ( evt != null ) 
            evt( (Object)value0, (MedicalViewerAnimationInformationEventArgs)value1 );
      }

      private event EventHandler<MedicalViewerAnimationInformationEventArgs> _animationStopped
      {
         [MethodImpl(MethodImplOptions.Synchronized)]
         add
         {
            bwq += value;
         }

         [MethodImpl(MethodImplOptions.Synchronized)]
         remove
         {
            bwq -= value;
         }
      }

      protected void raise__animationStopped( Object value0, MedicalViewerAnimationInformationEventArgs value1 )
      {
         EventHandler<MedicalViewerAnimationInformationEventArgs> evt = bwq;
         if ( evt != null ) 
            evt( (Object)value0, (MedicalViewerAnimationInformationEventArgs)value1 );
      }

      internal unsafe int AnimationStartedCallBack(int nCellIndex, void* pAnimationStartedUserData)
      {
         // Both animation callbacks carry only the cell index and always return 1.
         MedicalViewerAnimationInformationEventArgs e = new MedicalViewerAnimationInformationEventArgs(nCellIndex);
         raise_AnimationStarted(this, e);
         return 1;
      }

      internal unsafe int AnimationStoppedCallBack(int nCellIndex, void* pAnimationStoppedUserData)
      {
         MedicalViewerAnimationInformationEventArgs e = new MedicalViewerAnimationInformationEventArgs(nCellIndex);
         raise_AnimationStopped(this, e);
         return 1;
      }

      /// <summary>
      /// Rebuilds a window-level lookup table from native parameters. A nonzero bInitalize selects
      /// fusion entry bInitalize - 1 of the sub-cell (1 selects Fusion[0]) and updates its fused
      /// copy; zero updates the main Image on the sub-cell's page.
      /// </summary>
      internal unsafe int WindowLevelDotNetCallBack(int nFrom, int nTo, int nLowBit, int nHighBit, uint crColorStart, uint crColorEnd, int nMin, int nMax, int nCellIndex, int nSubCellIndex, int nFactor, uint uFlags, void* pUserData, int bInitalize, double dCenter, double dWidth)
      {
         RasterImage rasterImage = Image;

         if (bInitalize != 0)
         {
            MedicalViewerFusion fusion = _subCells[nSubCellIndex].Fusion[bInitalize - 1];
            RasterImage fusedCopy = fusion.FusedCopy;
            rasterImage = fusedCopy;
            if (rasterImage != null)
            {
               // Each uint colour is unpacked from its low three bytes into the three RasterColor
               // components, lowest byte first. For example, 0x00FF8000 becomes (0x00, 0x80,
               // 0xFF).
               RasterColor rasterColorEnd = new RasterColor((int)(byte)(crColorEnd), (int)(byte)(crColorEnd >> 8), (int)(byte)(crColorEnd >> 16));
               RasterColor rasterColorStart = new RasterColor((int)(byte)(crColorStart), (int)(byte)(crColorStart >> 8), (int)(byte)(crColorStart >> 16));
               if (rasterImage.BitsPerPixel <= 8)
               {
                  // At 8 bits per pixel or fewer, the table has 2^BitsPerPixel entries (8 bits
                  // gives 256) and is installed as the palette. Otherwise, it is sized by the
                  // active bit range and set as the lookup table.
                  uint tableArraySize = (uint)(1 << rasterImage.BitsPerPixel);
                  RasterColor[] lookupTable = new RasterColor[tableArraySize];
                  RasterPalette.WindowLevelFillLookupTable(lookupTable, rasterColorStart, rasterColorEnd, nFrom, nTo, nLowBit, nHighBit, nMin, nMax, nFactor, (RasterPaletteWindowLevelFlags)uFlags);
                  // The fusion's colour palette is applied to the table only after the
                  // window-level fill.
                  AddGradientToLookupTable(lookupTable, fusion.ColorPalette);
                  rasterImage.SetPalette(lookupTable, 0, (int)tableArraySize);
               }
               else
               {
                  // The size is 2^(nHighBit - nLowBit + 1); for example, low bit 0 and high bit 11
                  // give 4096 entries.
                  RasterColor[] lookupTable = new RasterColor[1 << (nHighBit - nLowBit + 1)];
                  RasterPalette.WindowLevelFillLookupTable(lookupTable, rasterColorStart, rasterColorEnd, nFrom, nTo, nLowBit, nHighBit, nMin, nMax, nFactor, (RasterPaletteWindowLevelFlags)uFlags);
                  AddGradientToLookupTable(lookupTable, fusion.ColorPalette);
                  rasterImage.SetLookupTable(lookupTable);
               }
            }
         }
         else
         {            
            // When the cell has no image, the callback does nothing and returns 1.
            if (rasterImage == null)
               return 1;

            // Sub-cell 0 corresponds to page 1. The page is switched only when needed, and the
            // original page is restored afterwards under the same condition.
            int Page = rasterImage.Page;
            if (Page != nSubCellIndex + 1)
               rasterImage.Page = (nSubCellIndex + 1);

            RasterColor[] lookupTable = new RasterColor[1 << (nHighBit - nLowBit + 1)];
            RasterColor colorEnd = new RasterColor((int)(byte)(crColorEnd), (int)(byte)(crColorEnd >> 8), (int)(byte)(crColorEnd >> 16));
            RasterColor colorStart = new RasterColor((int)(byte)(crColorStart), (int)(byte)(crColorStart >> 8), (int)(byte)(crColorStart >> 16));
            RasterPalette.WindowLevelFillLookupTable(lookupTable, colorStart, colorEnd, nFrom, nTo, nLowBit, nHighBit, nMin, nMax, nFactor, (RasterPaletteWindowLevelFlags)uFlags);

            MedicalViewerPaletteType paletteType = _subCells[nSubCellIndex].PaletteType;
            // The sub-cell's palette type is merged into the table before WindowLevel applies it
            // in PaintAndProcessing mode.
            AddGradientToLookupTable(lookupTable, paletteType);
            rasterImage.WindowLevel(nLowBit, nHighBit, lookupTable, RasterWindowLevelMode.PaintAndProcessing);
            if (Page != nSubCellIndex + 1)
               rasterImage.Page = Page;
         }
         return 1;
         
      }

      /// <summary>
      /// Selects the page and leaves Image on it. Perspective codes map as follows: 2 flips and
      /// rotates 180, 3 rotates 180, 4 flips, 5 flips and rotates 90, 6 rotates 90, 7 flips and
      /// rotates 270, and 8 rotates 270. Code 1 and any other value change nothing.
      /// </summary>
      internal void ApplyImagePerspective(int page, uint uViewPerspective)
      {
         Image.Page = page;
         switch (uViewPerspective)
         {
            case 2:
               {
                  Image.FlipViewPerspective(false);
                  Image.RotateViewPerspective(180);
               }
               break;

            case 3:
               {
                  Image.RotateViewPerspective(180);
               }
               break;

            case 4:
               {
                  Image.FlipViewPerspective(false);
               }
               break;

            case 5:
               {
                  Image.FlipViewPerspective(false);
                  Image.RotateViewPerspective(90);
               }
               break;

            case 6:
               {
                  Image.RotateViewPerspective(90);
               }
               break;

            case 7:
               {
                  Image.FlipViewPerspective(false);
                  Image.RotateViewPerspective(270);
               }
               break;

            case 8:
               {
                  Image.RotateViewPerspective(270);
               }
               break;

            default:
               break;
         }
      }

      internal void SubCell_FreezeSubCell(int subCellIndex, [MarshalAs(UnmanagedType.U1)] bool frozen)
      {
         unsafe
         {
            // Sends 1 for frozen and 0 for not frozen; any native result other than 1 throws.
            if (Module1.L_DispContainerFreezeSubCell((HWND__*)Handle.ToPointer(), subCellIndex, frozen ? 1 : 0, 0) != 1)
               throw new Exception("Invalid paramter");
         }
      }

      [return: MarshalAs(UnmanagedType.U1)]
      internal bool SubCell_SubCellFrozen(int subCellIndex)
      {
         unsafe
         {
            // Any nonzero native result counts as frozen. The same nonzero-means-true rule is used
            // by the reversed, flipped and inverted queries.
            bool value = (Module1.L_DispContainerIsSubCellFrozen((HWND__*)Handle.ToPointer(), subCellIndex, 0) == 0) ? false : true;
            return value;
         }
      }

      internal MedicalViewerIconStatus SubCell_GetTitlebarIconState(int subCellIndex, int iconIndex)
      {
         unsafe
         {
            // A nonzero native result maps to Checked and zero maps to Unchecked.
            MedicalViewerIconStatus medicalViewerIconStatus = (Module1.L_DispContainerIsTitlebarIconChecked((HWND__*)Handle.ToPointer(), subCellIndex, iconIndex, 0) == 0) ? MedicalViewerIconStatus.Unchecked : MedicalViewerIconStatus.Checked;
            return medicalViewerIconStatus;
         }
      }

      internal void SubCell_RemoveRegion(int subCellIndex)
      {
         unsafe
         {
            if (Module1.L_DispContainerRemoveBitmapRegion((HWND__*)Handle.ToPointer(), subCellIndex, 0) != 1)
               throw new Exception("Invalid parameter passed");
         }
      }

      internal void SetImageInformation(int subCellIndex, int xResolution, int yResolution, int imageWidth, int imageHeight)
      {
         unsafe
         {
            // The native result is not checked, so this method never throws.
            Module1.SetSubCellInfo((HWND__*)Handle.ToPointer(), subCellIndex, xResolution, yResolution, imageWidth, imageHeight);
         }
      }

      internal void SubCell_FlipImage(int subCellIndex)
      {
         unsafe
         {
            if (Module1.L_DispContainerFlipBitmap((HWND__*)Handle.ToPointer(), subCellIndex, 0) != 1)
               throw new Exception("Invalid parameter passed");
         }
      }

      [return: MarshalAs(UnmanagedType.U1)]
      internal bool SubCell_IsImageReversed(int subCellIndex)
      {
         unsafe
         {
            bool value = (Module1.L_DispContainerIsBitmapReversed((HWND__*)Handle.ToPointer(), subCellIndex, 0) == 0) ? false : true;
            return value;
         }
      }

      [return: MarshalAs(UnmanagedType.U1)]
      internal bool SubCell_IsImageFlipped(int subCellIndex)
      {
         unsafe
         {
            bool value = (Module1.L_DispContainerIsBitmapFlipped((HWND__*)Handle.ToPointer(), subCellIndex, 0) == 0) ? false : true;
            return value;
         }
      }

      internal void SubCell_InvertImage(int subCellIndex)
      {
         unsafe
         {
            if (Module1.L_DispContainerInvertBitmap((HWND__*)Handle.ToPointer(), subCellIndex, 0) != 1)
               throw new Exception("Invalid paramter passed");
         }
      }

      [return: MarshalAs(UnmanagedType.U1)]
      internal bool SubCell_IsImageInverted(int subCellIndex)
      {
         unsafe
         {
            bool value = (Module1.L_DispContainerIsBitmapInverted((HWND__*)Handle.ToPointer(), subCellIndex, 0) == 0) ? false : true;
            return value;
         }
      }

      internal void SubCell_SetNoImageText(int subCellIndex, string text)
      {
         // Allowed only while the low-memory usage feature is enabled. A null text passes a null
         // pointer.
         if (_lowMemoryEnabled == false)
            throw new Exception("This method is used when the Low memory usage feature is enabled");

         unsafe
         {
            char* pText;

            if (text == null)
               pText = null;
            else
            {
               // Copies the string into COM task memory with StringToCoTaskMemAuto, which uses the
               // platform's default character width.
               IntPtr ptrText = Marshal.StringToCoTaskMemAuto(text);
               pText = (char*)ptrText.ToPointer();
            }

            if (Module1.L_DispContainerSetErrorText((HWND__*)Handle.ToPointer(), subCellIndex, pText, 0) != 1)
               throw new Exception("Invalid paramter passed");
         }
      }

      internal void SubCell_RotateImagePerspective(int subCellIndex, int angle)
      {
         unsafe
         {
            if (Module1.L_DispContainerRotateBitmapPerspective((HWND__*)Handle.ToPointer(), subCellIndex, angle, 0) != 1)
               throw new Exception("Invalid paramter passed");
         }
      }

      internal void SubCell_SetTitlebarIconState(int subCellIndex, int iconIndex, MedicalViewerIconStatus status)
      {
         // Checked is sent as 1 and any other status as 0. Unlike the other setters here, the
         // native result is ignored.
         int iconStatus = (status == MedicalViewerIconStatus.Checked) ? 1 : 0;
         unsafe
         {
            Module1.L_DispContainerCheckTitlebarIcon((HWND__*)Handle.ToPointer(), subCellIndex, iconIndex, iconStatus, 0);
         }
      }

      internal void SubCell_SetScale(int subCellIndex, double scale)
      {
         unsafe
         {
            if (Module1.L_DispContainerSetCellScale((HWND__*)Handle.ToPointer(), subCellIndex, scale, 0) != 1)
               throw new Exception("Invalid parameter passed");
         }
      }

      internal void SubCell_SetScaleMode(int subCellIndex, MedicalViewerScaleMode scaleMode)
      {
         unsafe
         {
            if (Module1.L_DispContainerSetCellScaleMode((HWND__*)Handle.ToPointer(), subCellIndex, (uint)scaleMode, 0) != 1)
               throw new Exception("Invalid parameter passed");
         }
      }

      public RasterCollection<MedicalViewerVirtualImage> VirtualImage
      {
         get
         {
            return _virtualImage;
         }
      }

      /// <summary>
      /// Copies a native region onto the image page of the given sub-cell, using a TopLeft view
      /// perspective and the Set combine mode.
      /// </summary>
      internal unsafe int DotNetCallBack(HRGN__* hRgn, _RGNXFORM* pRgnXForm, int nCellIndex, int nSubCellIndex, void* pUserData)
      {
         RasterRegionXForm xform = new RasterRegionXForm();
         xform.ViewPerspective = RasterViewPerspective.TopLeft;

         Region regionHandle = null;
         if (hRgn != null)
         {
            IntPtr intPtrRegionHandle = new IntPtr(hRgn);
            regionHandle = Region.FromHrgn(intPtrRegionHandle);
         }

         // The current page is saved, the sub-cell's page (index plus one) is selected for the
         // region update, and the saved page is restored before returning.
         int Page = Image.Page;
         Image.Page = (nSubCellIndex + 1);
         Leadtools.Drawing.RasterRegionConverter.AddRegionToRegion(Image, xform, regionHandle, RasterRegionCombineMode.Set);

         // When the native handle is null, the callback ends by emptying the page's region; it
         // always returns 0.
         if (hRgn == null)
            Image.MakeRegionEmpty();
         Image.Page = Page;
         return 0;
      }
   }
}
