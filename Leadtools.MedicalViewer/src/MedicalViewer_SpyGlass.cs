/*
 * Defines the spyglass tool and the arguments raised when it starts. The started arguments carry
 * the image together with its cell and sub-cell indexes. The spyglass extends the magnifying glass
 * with zoom-text, position-text and scroll-zoom settings. Every setter stores its value and then
 * calls UpdateParameters, even when the value has not changed.
 */
using System;

using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Leadtools.MedicalViewer
{
   public class MedicalViewerSpyGlassStartedEventArgs : EventArgs
   {
      RasterImage _image;
      int _cellIndex;
      int _subCellIndex;

      public MedicalViewerSpyGlassStartedEventArgs(RasterImage image, int cellIndex, int subCellIndex)
      {
         _image = image;
         _cellIndex = cellIndex;
         _subCellIndex = subCellIndex;
      }

      public RasterImage Image
      {
         get { return _image; }
      }

      public int CellIndex
      {
         get { return _cellIndex; }
      }

      public int SubCellIndex
      {
         get { return _subCellIndex; }
      }
   }

   public class MedicalViewerSpyGlass : MedicalViewerMagnifyGlass
   {
      MedicalViewerSpyGlassTextType _positionText;
      MedicalViewerSpyGlassTextType _zoomText;
      bool _scrollZoom;

      public MedicalViewerSpyGlass(int width, int height, int zoom, Color penColor, [MarshalAs(UnmanagedType.U1)] bool elliptical, int borderSize, [MarshalAs(UnmanagedType.U1)] bool border3d, MedicalViewerCrosshairStyle crosshair)
         : base(width, height, zoom, penColor, elliptical, borderSize, border3d, crosshair)
      {
      }

      /// <summary>
      /// Settings are left to the base parameterless constructor, so the text types and the scroll
      /// flag keep their default values.
      /// </summary>
      public MedicalViewerSpyGlass()
      {
      }

      internal override void UpdateParameters()
      {
         // Reapplies the settings by passing the inherited current zoom value to the overload.
         UpdateParameters(_zoom);
      }

      public MedicalViewerSpyGlassTextType ZoomText
      {
         get { return _zoomText; }
         set
         {
            _zoomText = value;
            UpdateParameters();
         }
      }

      public MedicalViewerSpyGlassTextType PositionText
      {
         get { return _positionText; }
         set
         {
            _positionText = value;
            UpdateParameters();
         }
      }

      public bool ZoomOnScroll
      {
         get { return _scrollZoom; }
         set
         {
            _scrollZoom = value;
            UpdateParameters();
         }
      }
   }
}
