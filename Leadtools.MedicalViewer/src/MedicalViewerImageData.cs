/*
 * Holds the metadata for one image in a series: position, pixel spacing, echo and instance
 * numbers, frame of reference, sequence name, capture time, an arbitrary data object and the
 * RasterImage itself. Most members are plain stored values with no checks. The orientation is kept
 * in two forms, backslash-separated text and a float array. Assigning either ImageOrientation or
 * ImageOrientationArray rebuilds the other, so callers can read whichever form they need.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using Leadtools;
using Leadtools.Annotations;
using System.Globalization;
using System.Windows.Forms;
using Leadtools.ImageProcessing.Core;

namespace Leadtools.MedicalViewer
{
   public class MedicalViewerImageData
   {      
      private RasterImage _image;
      private Object _data;
      private Point3D _imagePosition;
      private string _imageOrientation;
      private float[] _imageOrientationArray;
      private Point3D _voxelSpacing;
      private Point2D _pixelSpacing;
      private int _echoNumber;
      private string _frameOfReferenceUID;
      private string _sequenceName;
      private int _instanceNumber;
      private DateTime _captureTime;

      /// <summary>
      /// The orientation text goes straight into the field rather than through ImageOrientation, so
      /// ImageOrientationArray stays null until one of the orientation properties is assigned;
      /// Image, SequenceName and CaptureTime keep their defaults.
      /// </summary>
      public MedicalViewerImageData(Object data, Point3D imagePosition, string imageOrientation, Point2D pixelSpacing, int echoNumber, string frameOfReferenceUID, int instanceNumber)
      {
         _data = data;
         _imagePosition = imagePosition;
         _imageOrientation = imageOrientation;
         _pixelSpacing = pixelSpacing;
         _echoNumber = echoNumber;
         _frameOfReferenceUID = frameOfReferenceUID;
         _instanceNumber = instanceNumber;
      }

      public MedicalViewerImageData()
      {
      }
      public Object Data
      {
         get 
         { 
            return _data; 
         }
         set 
         {
            _data = value;
         }
      }
      public RasterImage Image
      {
         get 
         {
            return _image; 
         }
         set
         {
            _image = value;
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

      
      public Point3D ImagePosition
      {
         get 
         {
            return _imagePosition; 
         }
         set
         {
            _imagePosition = value;
         }
      }
      public string ImageOrientation
      {
         get 
         {
            return _imageOrientation;
         }
         set 
         {

            string[] arr;
            double tempFloat;
            CultureInfo culture;

            // A new array is made on each assignment, so an array returned earlier by
            // ImageOrientationArray is left unchanged.
            _imageOrientationArray = new float[6];


            if(value != null)
            {
                  // Only the first six parts are read: fewer than six makes arr[i] throw
                  // IndexOutOfRangeException, and extra parts are ignored.
                  arr = value.Split("\\".ToCharArray());
                  for(int i=0; i<6; i++)
                  {  
                      // en-US fixes '.' as the decimal separator whatever the thread culture is,
                      // so "1\0\0\0\-0.5\0" yields {1, 0, 0, 0, -0.5, 0}.
                      culture = new CultureInfo("en-US", false);
                  
                      tempFloat = double.Parse(arr[i], culture);
                      _imageOrientationArray[i] = (float)tempFloat;
                  }
            }
            else
               _imageOrientationArray = null;
            
            _imageOrientation = value;
         }
      }
      public float[] ImageOrientationArray
      {
         get 
         {
            return _imageOrientationArray; 
         }
         set 
         {
            if(value == null)
            {
               this._imageOrientation = "";
               return;
            }

               
            // Elements are joined with backslashes in invariant culture, so {1, 0, 0, 0, 1, 0}
            // becomes "1\0\0\0\1\0"; any length is accepted, but an empty array throws at
            // value[0].
            _imageOrientation = value[0].ToString(CultureInfo.InvariantCulture);

            for(int i=1; i<value.Length; i++)
            {
               _imageOrientation += "\\" + value[i].ToString(CultureInfo.InvariantCulture);
            }
      
            // The caller's array is kept by reference, so later edits to it show through this
            // getter but not in ImageOrientation.
            _imageOrientationArray = value;
         }
      }

      
      public string FrameOfReferenceUID
      {
         get 
         {
            return _frameOfReferenceUID; 
         }
         set
         {
            _frameOfReferenceUID = value;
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

      public DateTime CaptureTime
      {
         get 
         {
            return _captureTime;
         }
         set 
         {
            _captureTime = value;       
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


   };
 }
