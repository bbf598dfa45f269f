/*
 * Maps gray lookup tables through built-in gradient palettes or per-cell custom color tables,
 * links derivative cells to the reference lines of the cell that generated them, and exposes
 * properties and events that push their values into a native display container addressed by the
 * cell's window handle. Most setters store the managed field and pass the value to a native
 * routine. Reading base.Handle creates the control's window if it does not exist yet. Public
 * events forward to private wrappers, and counters track subscribers; for the paint and 3D-data
 * events, a count of zero clears the native callback. Cut-plane teardown runs from
 * RemoveCutPlaneFromGeneratorCell to the generator's DisposeCutPlanesData, which empties its line
 * lists through RemoveGenerators and disposes _source.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using Leadtools;
using Leadtools.ImageProcessing;
using Leadtools.ImageProcessing.Gradient;
using Leadtools.ImageProcessing.Color;
using Leadtools.Internal.MedicalViewer;

namespace Leadtools.MedicalViewer
{
   public partial class MedicalViewerCell : MedicalViewerBaseCell
   {
      #region Static functions

      /// <summary>
      /// Returns the raw gradient bytes for a palette type, the same array AddGradientToLookupTable
      /// reads in groups of three (R, G, B) per gray level.
      /// </summary>
      public static byte[] GetPalette(MedicalViewerPaletteType lookupTableType)
      {

         return GetGradientArray(lookupTableType);
      }

      #endregion

      #region Private functions

      /// <summary>
      /// Rewrites each entry in place. The entry's R channel is read as a gray level and replaced
      /// with a palette color. A custom table takes precedence over a built-in gradient. Returns 1
      /// on every path, including when neither mapping is applied.
      /// </summary>
      private int AddGradientToLookupTable(RasterColor[] lookUpTable, MedicalViewerPaletteType lookupTableType)
      {
         // The gradient is fetched before the custom-table check, so it is computed even when a
         // custom table is used.
         byte[] gradientArray = GetGradientArray(lookupTableType);

         // Type values of 100 and above select a custom table. When one is applied, the gradient
         // pass is skipped so the custom colors are not remapped a second time.
         if (AddCustomLUTToLookupTable(lookupTableType, lookUpTable, lookUpTable.Length) != 0)
            return 1;

         if (gradientArray == null)
            return 1;

         // Each gray level owns three consecutive bytes, so gray 10 reads bytes 30, 31 and 32. The
         // array must hold at least 3 × (highest gray + 1) bytes.
         for (int i = 0; i < lookUpTable.Length; ++i)
         {
            int pos = lookUpTable[i].R * 3;
            lookUpTable[i].R = gradientArray[pos];
            lookUpTable[i].G = gradientArray[pos + 1];
            lookUpTable[i].B = gradientArray[pos + 2];
         }

         return 1;
      }

      /// <summary>
      /// Returns 0 when the type is below 100 or has no matching entry in _customLookupTable, which
      /// leaves the table untouched. Returns 1 after mapping the first length entries through the
      /// custom colors.
      /// </summary>
      private int AddCustomLUTToLookupTable(MedicalViewerPaletteType lookupTableType, RasterColor[] lookUpTable, int length)
      {
         if ((int)lookupTableType < 100)
            return 0;

         // Custom palette types are numbered from 100, so type 100 uses _customLookupTable[0],
         // type 101 uses [1], and so on.
         int indxCustomColorArray = (int)lookupTableType - 100;

         if (indxCustomColorArray >= _customLookupTable.Count)
            return 0;

         RasterColor[] tmpColorArray = _customLookupTable[indxCustomColorArray];
         // The highest valid index into the custom table. It scales gray values 0–255 onto
         // 0..colorLength.
         int colorLength = tmpColorArray.Length - 1;

         for (int i = 0; i < length; ++i)
         {
            int pos = lookUpTable[i].R;  // We stored gray value as RGB gray
            // Rounded scaling of gray onto the custom table. With 16 colors (colorLength 15), gray
            // 200 gives (3000+128)/255 = 12, gray 255 gives 3953/255 = 15, and gray 0 gives 0, so
            // the index always stays in range for grays 0–255.
            pos = (lookUpTable[i].R * colorLength + 128) / 255;
            lookUpTable[i].R = tmpColorArray[pos].R;
            lookUpTable[i].G = tmpColorArray[pos].G;
            lookUpTable[i].B = tmpColorArray[pos].B;
         }

         return 1;
      }

      /// <summary>
      /// When showing, strips the probe form's caption, taskbar entry, border and tab stop,
      /// positions it natively, makes it visible and parents it to this cell. When hiding, it only
      /// sets Visible to false. Returns 1 either way.
      /// </summary>
      unsafe internal int ShowForm(MedicalViewerProbeTool form, bool show)
      {
         if (show)
         {
            form.Text = "";
            form.ShowInTaskbar = false;
            form.FormBorderStyle = FormBorderStyle.None;
            form.TabStop = false;

            // Reading Handle creates the form's window if needed, so the native positioning call
            // receives a real window.
            IntPtr handle = form.Handle;
            {
               Module1.SetWindowPos((HWND__ *)handle.ToPointer(), (HWND__ *)(-1), 100, 100, 100, 100, 0x0050);
               form.Visible = true;
               form.Parent = this;
            }
         }
         else
            form.Visible = false;

         return 1;
      }

      /// <summary>
      /// Creates the accessories form through the ref argument only when it is null. The Type is
      /// reassigned on every call, so an existing form picks up the current spy-glass text
      /// settings.
      /// </summary>
      private int CreateAccessoriesIfNotAlready(ref MedicalViewerSpyGlassAccessories textForm, bool top)
      {
         if (textForm == null)
            textForm = new MedicalViewerSpyGlassAccessories(top);

         // top selects the zoom text, otherwise the position text.
         if (top)
            textForm.Type = _spyGlass.ZoomText;
         else
            textForm.Type = _spyGlass.PositionText;

         return 1;
      }

      #endregion

      #region Public methods

      unsafe public MedicalViewerScaleType ScaleType
      {
         get { return _scaleType; }
         // The field is stored before the native call, so the getter reports the new value even if
         // the native side rejects it.
         set
         {
            _scaleType = value;
            IntPtr handle = base.Handle;
            {
               Module1.API_SetScaleType((HWND__ *)handle.ToPointer(), (uint)value);
            }
         }
      }

      unsafe public PointF ZoomCenterPoint
      {
         get { return _zoomCenterPoint; }
         set
         {
            _zoomCenterPoint = value;
            IntPtr handle = base.Handle;
            {
               Module1.L_DispContainerSetZoomCenterPoint((HWND__ *)handle.ToPointer(), _zoomCenterPoint.X, _zoomCenterPoint.Y);
            }
         }
      }

      /// <summary>
      /// Private event backed by the bwj delegate. The public Resized event and raise__resized both
      /// go through it.
      /// </summary>
      private event EventHandler<EventArgs> _resized
      {
         add
         {
            bwj += value;
         }
         remove
         {
            bwj -= value;
         }
      }

      protected void raise__resized(object value0, System.EventArgs value1)
      {
         // Copying to a local first means a handler removed on another thread after the null check
         // cannot cause a null invocation.
         var __temp = this.bwj;
         if (__temp != null)
            __temp(value0, value1);
      }

      public event EventHandler<EventArgs> Resized
      {
         add
         {
            this._resized += value;
         }
         remove
         {
            this._resized -= value;
         }
      }

      public void raise_Resized(object sender, System.EventArgs e)
      {
         raise__resized(sender, e);
      }

      private void SetPaletteType(Int32 subCellIndex, MedicalViewerPaletteType paletteType)
      {
         _subCells[subCellIndex].PaletteType = paletteType;
      }

      /// <summary>
      /// Every assignment calls the native enable routine, even when the value is unchanged. The
      /// magnifier is then shown if the cursor is over the cell, or stopped when disabled.
      /// </summary>
      unsafe public bool AutoMagnifyEnabled
      {
         get { return _autoMagnifyGlassEnabled; }

         set
         {
            if (_autoMagnifyGlassEnabled != value)
            {
               _autoMagnifyGlassEnabled = value;
            }

            Int32 autoMagnifyEnabled;

            if (value == false)
            {
               autoMagnifyEnabled = 0;
            }
            else
            {
               autoMagnifyEnabled = 1;
            }

            IntPtr handle = base.Handle;
            {
               Module1.API_EnableAutomaticMangifyGlass((HWND__ *)handle.ToPointer(), autoMagnifyEnabled);
            }

            if (_autoMagnifyGlassEnabled == true)
            {
               IntPtr handle2 = base.Handle;
               {
                  Module1.API_ShowMangifyIfCursorIsOverTheCell((HWND__ *)handle2.ToPointer());
               }
            }
            else
            {
               IntPtr handle3 = base.Handle;
               {
                  Module1.API_StopMangnifyGlass((HWND__ *)handle3.ToPointer(), 0);
               }
            }
         }
      }

      /// <summary>
      /// Detaches this derivative cell from its generator by removing every single and double cut
      /// line that points to it. If that leaves the generator with no lines and the generator has
      /// AutoCutLineDataDelete set, the generator's cut-plane data is disposed too.
      /// </summary>
      private void RemoveCutPlaneFromGeneratorCell()
      {
         MedicalViewerCell generatorCell = this.GeneratorCell;

         if (generatorCell != null)
         {
            Int32 indexCutLines = 0;

            // The index advances only when nothing is removed, because RemoveAt shifts the next
            // item into the same slot. With lines [this, this, other], index 0 removes twice, then
            // steps past "other" and ends.
            while (indexCutLines < generatorCell.ReferenceLine.CutLines.Count)
            {
               if (generatorCell.ReferenceLine.CutLines[indexCutLines].DerivativeCell == this)
               {
                  generatorCell.ReferenceLine.CutLines.RemoveAt(indexCutLines);
               }
               else
               {
                  ++indexCutLines;
               }
            }

            Int32 indexDoubleCutLines = 0;

            while (indexDoubleCutLines < generatorCell.ReferenceLine.DoubleCutLines.Count)
            {
               // A double cut line is removed if this cell is either of its two derivatives.
               if (
                 generatorCell.ReferenceLine.DoubleCutLines[indexDoubleCutLines].FirstDerivativeCell == this
                 || generatorCell.ReferenceLine.DoubleCutLines[indexDoubleCutLines].SecondDerivativeCell == this
                 )
               {
                  generatorCell.ReferenceLine.DoubleCutLines.RemoveAt(indexDoubleCutLines);
               }
               else
               {
                  ++indexDoubleCutLines;
               }
            }

            // Checked only after both removal loops, so the generator's data is disposed only once
            // no line of either kind remains.
            if (generatorCell.ReferenceLine.DoubleCutLines.Count == 0 &&
              generatorCell.ReferenceLine.CutLines.Count == 0 &&
              generatorCell.AutoCutLineDataDelete == true)
               generatorCell.DisposeCutPlanesData();
         }
      }
      #endregion

      /// <summary>
      /// Resets the virtual image collection to exactly count new images, each bound to this cell.
      /// A count of zero or less leaves an empty collection, created if there was none.
      /// </summary>
      internal void UpdateVirtualImageSize(Int32 count)
      {
         RasterCollection<MedicalViewerVirtualImage> virtualImage = _virtualImage;

         if (virtualImage != null)
         {
            // Clearing reuses the existing collection. The garbage collection that follows runs
            // only on this branch.
            virtualImage.Clear();
            System.GC.Collect();
         }
         else
            _virtualImage = new RasterCollection<MedicalViewerVirtualImage>();

         if (count > 0)
         {
            for (Int32 temp = count; temp > 0; temp--)
               _virtualImage.Add(new MedicalViewerVirtualImage(this));
         }
      }

      /// <summary>
      /// Assigns fixed colors to indices 0–6: red, yellow, green, blue, magenta, cyan, white. Any
      /// other index, including negatives, gets a random color.
      /// </summary>
      private void InitializeReferenceLineColor(Int32 index)
      {
         switch (index)
         {
            case 0:
               System.Drawing.Color redTmpColor = System.Drawing.Color.FromArgb(255, 0, 0);
               _referenceLineProperties.Color = redTmpColor;
               break;
            case 1:
               System.Drawing.Color yellowTmpColor = System.Drawing.Color.FromArgb(255, 255, 0);
               _referenceLineProperties.Color = yellowTmpColor;
               break;
            case 2:
               System.Drawing.Color greenTmpColor = System.Drawing.Color.FromArgb(0, 255, 0);
               _referenceLineProperties.Color = greenTmpColor;
               break;
            case 3:
               System.Drawing.Color blueTmpColor = System.Drawing.Color.FromArgb(0, 0, 255);
               _referenceLineProperties.Color = blueTmpColor;
               break;
            case 4:
               System.Drawing.Color magentaTmpColor = System.Drawing.Color.FromArgb(255, 0, 255);
               _referenceLineProperties.Color = magentaTmpColor;
               break;
            case 5:
               System.Drawing.Color cyanTmpColor = System.Drawing.Color.FromArgb(0, 255, 255);
               _referenceLineProperties.Color = cyanTmpColor;
               break;
            case 6:
               System.Drawing.Color whiteTmpColor = System.Drawing.Color.FromArgb(255, 255, 255);
               _referenceLineProperties.Color = whiteTmpColor;
               break;
            default:
               // Each channel is scaled as rand() × 255 / 32767, so 32767 gives 255 and 16384
               // gives 127.
               Int32 red = Module1.rand() * 255 / 32767;
               Int32 green = Module1.rand() * 255 / 32767;
               Int32 blue = Module1.rand() * 255 / 32767;
               System.Drawing.Color randTmpColor = System.Drawing.Color.FromArgb(red, green, blue);
               _referenceLineProperties.Color = randTmpColor;
               break;
         }
      }

      /// <summary>
      /// A nonzero bDouble reads DoubleCutLines, where uType 1 picks the first derivative and any
      /// other value picks the second. Otherwise it reads CutLines. The index is not range-checked
      /// here.
      /// </summary>
      private MedicalViewerCell GetDerivativeCell(MedicalViewerCell cell, Int32 nActualGeneratorIndex, Int32 bDouble, UInt32 uType)
      {
         if (bDouble != 0)
         {
            if (uType == 1)
               return cell.ReferenceLine.DoubleCutLines[nActualGeneratorIndex].FirstDerivativeCell;

            return cell.ReferenceLine.DoubleCutLines[nActualGeneratorIndex].SecondDerivativeCell;
         }

         return cell.ReferenceLine.CutLines[nActualGeneratorIndex].DerivativeCell;
      }

      /// <summary>
      /// Empties both cut-line lists of this cell's reference line. The double-line list is reached
      /// only when the single-line list is non-null.
      /// </summary>
      internal void RemoveGenerators()
      {
         if (this.ReferenceLine != null)
         {
            if (this.ReferenceLine.CutLines != null)
            {
               Int32 sizeCutLines = this.ReferenceLine.CutLines.Count;
               if (sizeCutLines != 0)
               {
                  // Removes from the front once per original item, which leaves the list empty.
                  for (Int32 i = sizeCutLines; i > 0; i--)
                  {
                     this.ReferenceLine.CutLines.RemoveAt(0);
                  }
               }

               Int32 sizeDoubleCutLines = this.ReferenceLine.DoubleCutLines.Count;
               if (sizeDoubleCutLines != 0)
               {
                  for (Int32 i = sizeDoubleCutLines; i > 0; i--)
                  {
                     this.ReferenceLine.DoubleCutLines.RemoveAt(0);
                  }
               }
            }
         }
      }

      public bool AutoCutLineDataDelete
      {
         get
         {
            return _autoCutLineDataDelete;
         }

         set
         {
            _autoCutLineDataDelete = value;
         }
      }

      /// <summary>
      /// Static disposal handler. The sender must be a MedicalViewerBaseCell with a ParentViewer,
      /// and it is removed from that viewer's Cells.
      /// </summary>
      internal static void ItemDispoed(System.Object sender, System.EventArgs e)
      {
         ((MedicalViewerBaseCell)sender).ParentViewer.Cells.Remove((MedicalViewerBaseCell)sender);
      }

      /// <summary>
      /// Lines are cleared before the source is disposed and set to null, so no line outlives the
      /// data it depends on.
      /// </summary>
      public void DisposeCutPlanesData()
      {
         RemoveGenerators();
         PrivateUtilities.CallDispose(_source);
         _source = null;
      }

      /// <summary>
      /// Clears the native bitmap list first and then drops the link to the generator cell.
      /// </summary>
      unsafe internal void CleanDerivativeInformation()
      {
         IntPtr handle = base.Handle;
         {
            Module1.L_DispContainerSetCellBitmapList((HWND__ *)handle.ToPointer(), 0, 0, 0);
         }

         this.GeneratorCell = null;
      }

      /// <summary>
      /// Synchronously raises FramesRequested for a single page and returns whatever
      /// _getPageForLowMemory holds once the handlers return. Returns null when the subscriber
      /// counter is zero.
      /// </summary>
      unsafe internal RasterImage RequestPageFromLowMemoryUsageCallBack(Int32 pageIndex)
      {
         if (_framesRequestSubclassed != 0)
         {
            Int32[] pages = new Int32[1];
            pages[0] = pageIndex;

            MedicalViewerRequestedFramesInformationEventArgs requestInformationEventArgs;
            {
               IntPtr handle = base.Handle;
               {
                  requestInformationEventArgs = new MedicalViewerRequestedFramesInformationEventArgs(Module1.GetCellIndex((HWND__ *)handle.ToPointer()), pages);
               }
            }

            // Set before raising so the handling path can tell this request apart from an ordinary
            // frames request.
            _forGetPage = true;
            raise_FramesRequested(this, requestInformationEventArgs);

            return _getPageForLowMemory;
         }
         else
            return null;
      }

      /// <summary>
      /// Passes -1 as the sub-cell index. The overload below passes the caller's index instead.
      /// </summary>
      unsafe public void SetImagePerspective(RasterViewPerspective viewPerspective)
      {
         IntPtr handle = base.Handle;
         {
            Module1.SetFrameViewPerspective((HWND__ *)handle.ToPointer(), (uint)viewPerspective, -1);
         }
      }

      unsafe public void SetImagePerspective(RasterViewPerspective viewPerspective, Int32 subCellIndex)
      {
         IntPtr handle = base.Handle;
         {
            Module1.SetFrameViewPerspective((HWND__ *)handle.ToPointer(), (uint)viewPerspective, subCellIndex);
         }
      }

      /// <summary>
      /// Disposes and clears the panoramic object, then the cut-plane data, which also empties the
      /// reference line lists.
      /// </summary>
      public void DisposeInternalData()
      {
         MedicalViewerPanoramicObject panoramicObject = _panoramicObject;
         if (panoramicObject != null)
         {
            PrivateUtilities.CallDispose(panoramicObject);
            _panoramicObject = null;
         }

         this.DisposeCutPlanesData();
      }

      public bool AutoDisposeInternalData
      {
         get { return _autoDisposeInternalData; }
         set { _autoDisposeInternalData = value; }
      }

      #region Protected functions

      /// <summary>
      /// Initialize runs after the base handler, on every handle creation, so a recreated handle is
      /// initialized again.
      /// </summary>
      protected override void OnHandleCreated(EventArgs e)
      {
         base.OnHandleCreated(e);

         this.Initialize();
      }

      /// <summary>
      /// Raises UIChanged only when the subscription counter is nonzero.
      /// </summary>
      protected virtual void OnUIChanged(MedicalViewerUIChangedEventArgs args)
      {
         if (_UIChangedSubClassed != 0)
            raise_UIChanged(this, args);
      }

      #endregion
      #region Public Functions

      unsafe public Point2D PixelSpacing
      {
         get { return _pixelSpacing; }
         set
         {
            // The native call receives X and Y as floats with a fixed third value of 1. The field
            // is updated only after that call returns.
            IntPtr handle = base.Handle;
            {
               Module1.APISetCellVoxelSpacing((HWND__ *)handle.ToPointer(), (float)value.X, (float)value.Y, 1);
            }

            Point2D spacing = new Point2D(value.X, value.Y);
            _pixelSpacing = spacing;
         }
      }

      unsafe public bool UseDPI
      {
         get { return _useDPI; }
         // Maps the bool to 1 or 0 for the native call. The field is stored afterward.
         set
         {
            Int32 useDpi;

            if (value == false)
            {
               useDpi = 0;
            }
            else
            {
               useDpi = 1;
            }

            IntPtr handle = base.Handle;
            {
               Module1.SetUseDPIFeature((HWND__ *)handle.ToPointer(), useDpi);
            }


            _useDPI = value;
         }
      }

      public string FrameOfReferenceUID
      {

         get { return _frameOfReference; }
      }

      unsafe public string PhotometricInterpretation
      {
         get { return _photometricInterpretation; }
         // Compares trimmed lowercase text, so "MONOCHROME1 " equals "monochrome1" and triggers no
         // update. Both the current and the new value must be non-null. Only "monochrome1", in any
         // case and with spaces trimmed, sends 1 to the native side; empty text or any other
         // value, such as "MONOCHROME2", sends 0.
         set
         {
            Int32 photometricInterpretation = 0;

            if (_photometricInterpretation.ToLower().Trim() != value.ToLower().Trim())
            {
               _photometricInterpretation = value;


               if (value.ToLowerInvariant().Trim() == "")
                  photometricInterpretation = 0;
               else
               {
                  if (_photometricInterpretation.ToLowerInvariant().Trim() == "monochrome1")
                     photometricInterpretation = 1;
                  else
                     photometricInterpretation = 0;
               }

               IntPtr handle = base.Handle;
               {
                  Module1.SetPhotometricInterpretation((HWND__ *)handle.ToPointer(), (uint)photometricInterpretation);
               }

            }
         }
      }

      public MedicalViewerReferenceLineProperties ReferenceLine
      {
         get { return _referenceLineProperties; }
      }

      public Int32 ActiveSubCell
      {
         get { return Base_ActiveSubCell; }
         set { Base_ActiveSubCell = value; }
      }

      unsafe public bool Derivative
      {
         get
         {
            // A cell without a parent viewer is reported as not derivative, without querying the
            // native side.
            if (_parentViewer != null)
            {
               IntPtr handle = base.Handle;
               {
                  return Module1.L_DispContainerIsDerivative((HWND__ *)handle.ToPointer(), 0) != 0;
               }
            }
            else
               return false;
         }
      }

      public MedicalViewerCell DerivativeSource
      {
         get
         {
            return _derivativeSource;
         }

         internal set
         {
            _derivativeSource = value;
         }
      }

      unsafe public Int32 PageCount
      {
         get
         {
            IntPtr handle = base.Handle;
            {
               return Module1.GetFramesCount((HWND__ *)handle.ToPointer(), 0);
            }
         }
      }

      /// <summary>
      /// Delegates to RequestImage, which is not the low-memory callback path above.
      /// </summary>
      public RasterImage GetPage(Int32 pageIndex)
      {
         return this.RequestImage(pageIndex);
      }

      public void SetActionProperties(MedicalViewerActionType actionType, MedicalViewerBaseAction actionProperties, Int32 subCellIndex)
      {
         this.SetCellActionProperties((MedicalViewerActionType)actionType, (MedicalViewerBaseAction)actionProperties, (Int32)subCellIndex);
      }

      public MedicalViewerBaseAction GetActionProperties(MedicalViewerActionType actionType, Int32 subCellIndex)
      {
         return GetCellActionProperties(actionType, subCellIndex);
      }

      /// <summary>
      /// The whole-cell queries below forward to their SubCell_ counterparts with a fixed index of
      /// -2. GetRotateImagePerspectiveAngle uses 0 and GetCellImage uses -1.
      /// </summary>
      public Rectangle GetDisplayedImageRectangle()
      {
         return SubCell_GetDisplayedImageRectangle(-2);
      }

      public Rectangle GetDisplayedClippedImageRectangle()
      {
         return SubCell_GetDisplayedClippedImageRectangle(-2);
      }

      public Rectangle GetDisplayedRectangle()
      {
         return SubCell_GetDisplayedRectangle(-2);
      }

      public Int32 GetRotateImagePerspectiveAngle()
      {
         return SubCell_GetRotateImagePerspectiveAngle(0);
      }

      internal System.Drawing.Image SubCell_GetCellImage(global::System.Int32 subCellIndex, global::System.Boolean exploded)
      {
         return SubCell_GetCellImage(subCellIndex, exploded, MedicalViewerCellImageFeatures.All);
      }

      public bool IsImageReversed()
      {
         return SubCell_IsImageReversed(-2);
      }

      public bool IsImageFlipped()
      {
         return SubCell_IsImageFlipped(-2);
      }

      public bool IsImageInverted()
      {
         return SubCell_IsImageInverted(-2);
      }
      public global::System.Drawing.Image GetCellImage(global::System.Boolean exploded, global::Leadtools.MedicalViewer.MedicalViewerCellImageFeatures features)
      {
         return this.SubCell_GetCellImage(-1, exploded, features);
      }

      public global::System.Drawing.Point PointToClient(global::System.Drawing.Point point)
      {
         return this.SubCell_PointToClient(-2, point);
      }

      /// <summary>
      /// Private pre- and post-paint events backed by the bwk and bwl delegates. The public
      /// PrePaint and PostPaint events wrap them.
      /// </summary>
      private event global::System.EventHandler<MedicalViewerPaintInformationEventArgs> _prePaint
      {
         add
         {
            bwk += value;
         }
         remove
         {
            bwk -= value;
         }
      }

      protected void raise__prePaint(object value0, MedicalViewerPaintInformationEventArgs value1)
      {
         var __temp = bwk;
         if (__temp != null) __temp(value0, value1);
      }

      private event global::System.EventHandler<MedicalViewerPaintInformationEventArgs> _postPaint
      {
         add
         {
            bwl += value;
         }
         remove
         {
            bwl -= value;
         }
      }

      protected void raise__postPaint(object value0, MedicalViewerPaintInformationEventArgs value1)
      {
         var __temp = bwl;
         if (__temp != null) __temp(value0, value1);
      }

      /// <summary>
      /// Each add increments the subscriber counter. A remove decrements it, clamps it at zero, and
      /// at zero clears the native 3D-data callback. Adding a handler does not register a native
      /// callback here.
      /// </summary>
      unsafe public event EventHandler<MedicalViewerData3DRequestedEventArgs> Data3DRequested
      {
         add
         {
            _data3DRequested += value;
            _data3DRequestedSubclassed++;
         }
         remove
         {
            _data3DRequested -= value;
            _data3DRequestedSubclassed--;

            if (_data3DRequestedSubclassed < 0)
               _data3DRequestedSubclassed = 0;

            if (_data3DRequestedSubclassed == 0)
            {
               IntPtr handle = base.Handle;
               {
                  Module1.L_DispContainerSetRequest3DDataCallback((HWND__ *)handle.ToPointer(), 0, 0);
               }
            }
         }
      }

      public void raise_Data3DRequested(object sender, MedicalViewerData3DRequestedEventArgs e)
      {
         raise__data3DRequested(sender, e);
      }


      /// <summary>
      /// The name is stored and then copied into unmanaged memory for the native call. This
      /// property uses plane index 0, SagittalName uses 1 and CoronalName uses 2.
      /// </summary>
      unsafe public string AxialName
      {
         get { return _axialName; }
         set
         {
            _axialName = value;
            IntPtr axialName = System.Runtime.InteropServices.Marshal.StringToCoTaskMemAuto(value);
            IntPtr handle = base.Handle;
            {
               Module1.SetMPRName((HWND__ *)handle.ToPointer(), 0, (char *)axialName.ToPointer());
            }
         }
      }

      unsafe public string SagittalName
      {
         get { return _sagittalName; }
         set
         {
            _sagittalName = value;
            IntPtr sagittalName = System.Runtime.InteropServices.Marshal.StringToCoTaskMemAuto(value);
            IntPtr handle = base.Handle;
            {
               Module1.SetMPRName((HWND__ *)handle.ToPointer(), 1, (char *)sagittalName.ToPointer());
            }
         }
      }

      unsafe public string CoronalName
      {
         get { return _coronalName; }
         set
         {
            _coronalName = value;

            IntPtr coronalName = System.Runtime.InteropServices.Marshal.StringToCoTaskMemAuto(value);
            IntPtr handle = base.Handle;
            {
               Module1.SetMPRName((HWND__ *)handle.ToPointer(), 2, (char *)coronalName.ToPointer());
            }
         }
      }

      /// <summary>
      /// The counter is clamped so that extra removals cannot drive it negative. No native callback
      /// is cleared for this event.
      /// </summary>
      public event EventHandler<MedicalViewerMPRPolygonEventsArgs> MPRPolygonCreated
      {
         add
         {
            _MPRPolygonCreated += value;
            _MPRPolygonCreatedSubClassed++;
         }
         remove
         {
            _MPRPolygonCreated -= value;
            _MPRPolygonCreatedSubClassed--;

            if (_MPRPolygonCreatedSubClassed < 0)
               _MPRPolygonCreatedSubClassed = 0;
         }
      }

      public void raise_MPRPolygonCreated(object sender, MedicalViewerMPRPolygonEventsArgs e)
      {
         raise__MPRPolygonCreated(sender, e);
      }


      public event EventHandler<MedicalViewerMPRPolygonClickedEventsArgs> MPRPolygonClicked
      {
         add
         {
            _MPRPolygonClicked += value;
            _MPRPolygonClickedSubClassed++;
         }
         remove
         {
            _MPRPolygonClicked -= value;
            _MPRPolygonClickedSubClassed--;

            if (_MPRPolygonClickedSubClassed < 0)
               _MPRPolygonClickedSubClassed = 0;
         }
      }

      public void raise_MPRPolygonClicked(object sender, MedicalViewerMPRPolygonClickedEventsArgs e)
      {
         raise__MPRPolygonClicked(sender, e);
      }

      /// <summary>
      /// Aligns every cell in the fifth synchronization group (Objects[4]) natively with this cell.
      /// </summary>
      unsafe internal void SynchronizeCells()
      {
         foreach (MedicalViewerBaseCell cell in this.Synchronization.Objects[4].Cells)
         {
            IntPtr thisHandle, handle = cell.Handle;
            {
               thisHandle = base.Handle;
            }

            // Each target cell's handle is passed first and this cell's handle second.
            Module1.AlignCellWithThis((HWND__ *)handle.ToPointer(), (HWND__ *)thisHandle.ToPointer());
         }
      }

      unsafe public bool SnapRulers
      {
         get { return _snapRulers; }
         set
         {
            _snapRulers = value;

            Int32 status;

            if (value == false)
            {
               status = 0;
            }
            else
            {
               status = 1;
            }

            IntPtr handle = base.Handle;
            {
               Module1.L_DispContainerSetSnapRuler((HWND__ *)handle.ToPointer(), status, 0);
            }
         }
      }

      /// <summary>
      /// At zero subscribers the native pre-paint callback is cleared. PostPaint below follows the
      /// same pattern.
      /// </summary>
      unsafe public event EventHandler<MedicalViewerPaintInformationEventArgs> PrePaint
      {
         add
         {
            _prePaint += value;
            _prePaintSubclassed++;
         }

         remove
         {
            _prePaint -= value;
            _prePaintSubclassed--;

            if (_prePaintSubclassed < 0)
               _prePaintSubclassed = 0;

            if (_prePaintSubclassed == 0)
            {
               IntPtr handle = base.Handle;
               {
                  Module1.L_DispContainerSetPrePaintCallBack((HWND__ *)handle.ToPointer(), null, IntPtr.Zero);
               }
            }
         }
      }

      public void raise_PrePaint(object sender, MedicalViewerPaintInformationEventArgs e)
      {
         raise__prePaint(sender, e);
      }

      unsafe public event EventHandler<MedicalViewerPaintInformationEventArgs> PostPaint
      {
         add
         {
            _postPaint += value;
            _postPaintSubclassed++;
         }

         remove
         {
            _postPaint -= value;
            _postPaintSubclassed--;

            if (_postPaintSubclassed < 0)
               _postPaintSubclassed = 0;

            if (_postPaintSubclassed == 0)
            {
               IntPtr handle = base.Handle;
               {
                  Module1.L_DispContainerSetPostPaintCallBack((HWND__ *)handle.ToPointer(), null, IntPtr.Zero);
               }
            }
         }
      }

      public void raise_PostPaint(object sender, MedicalViewerPaintInformationEventArgs e)
      {
         raise__postPaint(sender, e);
      }

      private event global::System.EventHandler<MedicalViewerPanoramicDataRequestedEventArgs> _panoramicDataRequested
      {
         add
         {
            bwm += value;
         }
         remove
         {
            bwm -= value;
         }
      }

      protected void raise__panoramicDataRequested(object value0, MedicalViewerPanoramicDataRequestedEventArgs value1)
      {
         var __temp = bwm;
         if (__temp != null)
            __temp(value0, value1);
      }

      /// <summary>
      /// Counts subscribers, clamped at zero. No native callback is cleared when the count drops.
      /// </summary>
      public event global::System.EventHandler<MedicalViewerPanoramicDataRequestedEventArgs> PanoramicDataRequested
      {
         add
         {
            this._panoramicDataRequested += value;
            _panoramicDataRequestedSubclassed++;
         }
         remove
         {
            this._panoramicDataRequested -= value;
            _panoramicDataRequestedSubclassed--;

            if (_panoramicDataRequestedSubclassed < 0)
               _panoramicDataRequestedSubclassed = 0;
         }
      }

      public void raise_PanoramicDataRequested(object sender, MedicalViewerPanoramicDataRequestedEventArgs e)
      {
         raise__panoramicDataRequested(sender, e);
      }

      [global::System.ComponentModel.CategoryAttribute("Misc")]
      [global::System.ComponentModel.DescriptionAttribute("The first color of the region marching ants")]
      public global::System.Drawing.Color RegionBorderColor1
      {
         get
         {
            return _regionBorderColor1;
         }
      }

      [global::System.ComponentModel.CategoryAttribute("Misc")]
      [global::System.ComponentModel.DescriptionAttribute("The second color of the region marching ants")]
      public global::System.Drawing.Color RegionBorderColor2
      {
         get
         {
            return _regionBorderColor2;
         }
      }

      [global::System.ComponentModel.CategoryAttribute("Misc")]
      [global::System.ComponentModel.DescriptionAttribute("Make the viewer interpolate the image before release the mouse button of the keyboard key")]
      public global::System.Boolean InteractiveInterpolation
      {
         get
         {
            return _interactiveInterpolation;
         }
      }

      [global::System.ComponentModel.CategoryAttribute("Misc")]
      [global::System.ComponentModel.DescriptionAttribute("Make the viewer always use the interpolation even when in the middle of applying any action")]
      unsafe public global::System.Boolean AlwaysInterpolate
      {
         get
         {
            return _alwaysInterplate;
         }

         // Stores the flag, then passes 1 or 0 to the native routine.
         set
         {
            this._alwaysInterplate = value;
            global::System.Int32 alwaysInterpolate = value ? 1 : 0;
            IntPtr handle = base.Handle;
            {
               Module1.L_DispContainerAlwaysInterplate((HWND__ *)handle.ToPointer(), alwaysInterpolate, 0);
            }

         }
      }

      /// <summary>
      /// The ID is stored and copied into unmanaged memory before being passed natively.
      /// </summary>
      unsafe public global::System.String SynchronizationID
      {
         get { return _synchronizationID; }
         set
         {
            _synchronizationID = value;
            IntPtr synchronizationID = System.Runtime.InteropServices.Marshal.StringToCoTaskMemAuto(value);
            IntPtr handle = base.Handle;
            {
               Module1.SetSynchronizationID((HWND__ *)handle.ToPointer(), (char *)synchronizationID.ToPointer());
            }
         }
      }

      /// <summary>
      /// Throws whenever the native removal does not return 1.
      /// </summary>
      unsafe public void RemoveRegion()
      {
         IntPtr handle = base.Handle;
         {
            if (Module1.L_DispContainerRemoveBitmapRegion((HWND__ *)handle.ToPointer(), -1, 0) != 1)
            {
               throw (new System.Exception("Invalid parameter passed"));
            }
         }
      }

      /// <summary>
      /// Invalidate is called before UpdateView.
      /// </summary>
      override public void Refresh()
      {
         this.Invalidate();
         this.UpdateView();
      }

      public void SetNoImageText(string text)
      {
         SubCell_SetNoImageText(-1, text);
      }

      /// <summary>
      /// Queries Derivative natively to choose 0 for a derivative cell or -1 otherwise, and throws
      /// unless the rotation returns 1.
      /// </summary>
      unsafe public void RotateImagePerspective(Int32 angle)
      {
         Int32 toMainCell = Derivative ? 0 : -1;

         IntPtr handle = base.Handle;
         {
            if (Module1.L_DispContainerRotateBitmapPerspective((HWND__ *)handle.ToPointer(), toMainCell, angle, 0) != 1)
            {
               throw (new System.Exception("Invalid parameter passed"));
            }
         }
      }
      #endregion
   }
}
