/*
 * Groups MedicalViewerImageData items into one stack that shares pixel spacing, echo number and
 * sequence name. Items has no setter and returns the list itself, so callers add, remove and
 * reorder images directly on it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Leadtools;
using Leadtools.Annotations;
using System.Windows.Forms;
using Leadtools.ImageProcessing.Core;

namespace Leadtools.MedicalViewer
{
	public class MedicalViewerSeriesStack
   {
		// Voxel Spacing = Pixel Spacing + Slice Spaceing
		private Point3D _voxelSpacing;
      private Point2D _pixelSpacing;
      private int _echoNumber;
      private string _sequenceName;
      private List<MedicalViewerImageData> _items;

      public List<MedicalViewerImageData> Items
      {
         get
         {
            return _items;
         }
      }
      public Point2D PixelSpacing
      {
         get 
         {
            return _pixelSpacing;
         }
         set
         {
            _pixelSpacing = value;
         }
      }
      public int EchoNumber
      {
         get 
         {
            return _echoNumber;
         }
         set
         {
            _echoNumber = value; 
         }
      }
      public string SequenceName
      {
         get
         {
             return _sequenceName;
         }
         set
         {
             _sequenceName = value;
         }
      }

      public MedicalViewerSeriesStack()
      {
          _items = new List<MedicalViewerImageData>();
         
          // The stack starts with echo number -1 and an empty sequence name rather than 0 and
          // null; PixelSpacing is left unset until assigned.
          _echoNumber = -1;
          _sequenceName = "";
      }
   };
}
