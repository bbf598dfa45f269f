using System;
using System.Drawing;
using Leadtools;
using Leadtools.Drawing;
using Leadtools.ImageProcessing;
namespace Leadtools.MedicalViewer
{
    public partial class MedicalViewerCell : MedicalViewerBaseCell
    {
        #region Members
		
        private unsafe MedicalViewerCellThunk  * _thunk;
        Point2D         _pixelSpacing;
        Point3D         _imagePosition;

        internal bool     _derivative;
        internal int      _generatorIndex;
        internal int      _generatorcellIndex;
        internal MedicalViewerCell GeneratorCell;

        Point3D         _firstPosition;
        Point3D         _secondPosition;
                        
        MedicalViewerReferenceLineProperties _referenceLineProperties;

        String _frameOfReference;
        float[] _imageOrientation;
        bool _orientationSet;
        
        String[] _patientOrientation;

        Color _regionBorderColor1;
        Color _regionBorderColor2;
        System.Windows.Forms.Cursor _regionDefaultCursor;
        bool _interactiveInterpolation;
        bool _showFreezeText;
        
        MedicalViewerPaintingMethod    _paintingMethod;
        bool _showCellScroll;
        bool _showViewerBoundaries;
        bool _alwaysInterplate;
        bool _autoCutLineDataDelete;
        String _synchronizationID;
        bool _useDPI;
                
        MedicalViewerCell _derivativeSource;
        bool _autoDisposeInternalData;
        String _photometricInterpretation;
        
        bool _forGetPage;
        RasterImage _getPageForLowMemory;
        bool _useWindowLevelBoundaries; 
        int _maximumScaleValue;
        int _minimumScaleValue;
        int _suspendCalcuationCounter ;
        
        bool _snapRulers;
        MedicalViewerScaleType _scaleType;
        PointF _zoomCenterPoint;

        EventHandler<EventArgs> _cellUpdated;
        int _prePaintSubclassed;
        EventHandler<MedicalViewerPaintInformationEventArgs> _prePaint;
        int _postPaintSubclassed;
        EventHandler<MedicalViewerPaintInformationEventArgs> _postPaint;
        String _axialName;
        String _sagittalName;
        String _coronalName;
        int _panoramicDataRequestedSubclassed;
        EventHandler<MedicalViewerPanoramicDataRequestedEventArgs> _panoramicDataRequested;
        int _framesRequestSubclassed;
        EventHandler<MedicalViewerRequestedFramesInformationEventArgs> _framesRequested;
        int _framesLoadedSubclassed;
        EventHandler<MedicalViewerFramesLoadedEventArgs> _framesLoaded;
        int _animationStartedSubclassed;
        EventHandler<MedicalViewerAnimationInformationEventArgs> _animationStarted;
        int _animationStoppedSubclassed;
        EventHandler<MedicalViewerAnimationInformationEventArgs> _animationStopped;
        EventHandler<MedicalViewerPlaneCutLineEventArgs> _planeCutLineClicked;
        int _planeCutLineClickedSubClassed;
        EventHandler<MedicalViewerUIChangedEventArgs> _uiChanged;
        int _UIChangedSubClassed;
        int _userActionSubclassed;
        EventHandler<MedicalViewerMouseEventArgs> _userActionMouse1;
        EventHandler<MedicalViewerMouseEventArgs> _userActionMouse2;
        EventHandler<MedicalViewerMouseEventArgs> _userActionMouse3;
        EventHandler<MedicalViewerMouseEventArgs> _userActionMouse4;
        EventHandler<MedicalViewerKeyEventArgs> _userActionKey1;
        EventHandler<MedicalViewerKeyEventArgs> _userActionKey2;
        int _customPaintSubclassed;
        EventHandler<MedicalViewerPaintEventArgs> _customPaint;
        int _regionCreatedSubclassed;
        EventHandler<MedicalViewerRegionCreatedEventArgs> _regionCreated;
        int _cellMouseMoveSubclassed;
        EventHandler<MedicalViewerCellMouseEventArgs> _cellMouseMove;
        int _cellMouseUpSubclassed;
        EventHandler<MedicalViewerCellMouseEventArgs> _cellMouseUp;
        int _cellMouseDownSubclassed;
        EventHandler<MedicalViewerCellMouseEventArgs> _cellMouseDown;
        int _cellMouseClickSubclassed;
        EventHandler<MedicalViewerCellMouseEventArgs> _cellMouseClick;
        int _cellMouseDoubleClickSubclassed;
        EventHandler<MedicalViewerCellMouseEventArgs> _cellMouseDoubleClick;
        EventHandler<MedicalViewerDerivativeGeneratedEventArgs> _derivativeGenerated;
        int _derivativeGeneratedClickSubclassed;
        int _cutlineCreatedSubclassed;
        EventHandler<MedicalViewerCutlineCreatedEventArgs> _cutlineCreated;
        int _data3DFrameRequestedSubclassed;
        EventHandler<MedicalViewer3DFrameRequestedEventArgs> _data3DFrameRequested;

        #endregion        
        #region Cleanup

        private unsafe void CleanupCell ()
        {
            // remove association with Generators
            RemoveGenerators();
            RemoveCutPlaneFromGeneratorCell();

            // it is very important to free the Advanced Drawing
            // first since we might access the _image and that we
            // free it 
            FreeNetAnnotation(true);
            // Cell data is freed after the annotations and before the image, keeping the order
            // that lets annotation cleanup still reach _image.
            FreeCellData();

            CleanupCellImage();
        }

		private unsafe void CleanupCellImage()
		{
            RasterImage tmpImage = _image;

			// Now clean DLL data
			if (tmpImage != null)
				PrivateUtilities.CallDispose(tmpImage);

			// Read the thunk into a local so it is disposed and destroyed exactly once. Clearing
			// _thunk afterwards makes a repeated cleanup skip this block.
			MedicalViewerCellThunk* t = _thunk;
			if (t != null)
			{
				MedicalViewerCellThunk* resThunk;
				resThunk = t;
				// Dispose runs before Destroy, so the thunk is released while it still exists.
				Module1.MedicalViewerCellThunk_Dispose(resThunk);
				Module1.MedicalViewerCellThunk_Destroy(resThunk);
				_thunk = null;
			}
		}
		#endregion

        /// <summary>The image contained in the cell.</summary>
        public unsafe RasterImage Image
        {
            get
            {
                return _image;
            }
            set
            {
                // The USER-object check runs before any state changes, so a failing check throws
                // and leaves the current image and native list untouched. A null value skips the
                // check.
                if (value != null)
                {
                    IntPtr controlPtr = this.Handle;
                    if (Module1.IsThereEnoughUserObjects((HWND__ *)controlPtr.ToPointer(), value.PageCount) == 0)
                        throw new Exception("Not enough USER Objects available to allocate a cell with that amount of frames");
                }

                // Keep the previous image so its native list can be detached and its event
                // handlers removed after _image is replaced.
                RasterImage fi = _image;

                _image = value;
                RemoveCutPlaneFromGeneratorCell();
                // The old bitmap list is detached from the native cell before the new one is
                // attached, so the container never holds both.
                if (fi != null)
                {
                    IntPtr controlPtr = this.Handle;
                    
                    Module1.L_DispContainerSetCellBitmapList((HWND__ *)controlPtr.ToPointer(), (HBITMAPLIST__ *)null, 0, 1);
                }

                void  * image;
                // A null image hands a null list pointer to the native cell, which leaves the cell
                // empty.
                image = (value == null) ? null : (void  *)value.BitmapList;
                
                RasterImage tmpImage = _image;
                // Annotation data is sized to the new page count before the native list is
                // attached.
                if (tmpImage != null)
                    UpdateAdvancedAnnotationData(tmpImage.PageCount, true);

                IntPtr hWND = this.Handle;
                
                Module1.L_DispContainerSetCellBitmapList((HWND__ *)hWND.ToPointer(), (HBITMAPLIST__ *)image, 1, 0);
                
                // Handlers come off the old image only when a different image replaces it.
                // Reassigning the same image keeps its subscriptions.
                if (fi != value && fi != null)
                {
                    fi.PagesChanged -= new EventHandler<RasterImagePagesChangedEventArgs>(MedicalViewerCell_PagesChanged);
                    fi.Changed -= new EventHandler<RasterImageChangedEventArgs>(MedicalViewerCell_ImageChanged);
                    _added = false;
                }   

                // _added prevents subscribing twice to the same image, which would run each change
                // handler twice.
                if (!_added && _image != null)
                {
                    _image.PagesChanged += new EventHandler<RasterImagePagesChangedEventArgs>(MedicalViewerCell_PagesChanged);
                    _image.Changed += new EventHandler<RasterImageChangedEventArgs>(MedicalViewerCell_ImageChanged);
                    _added = true;

                }
            }
        }
 
        /// <summary>Suspends the calculation in the display container cell.</summary>
        public unsafe void SuspendCalculation()
        {
            // The counter lets suspend and resume calls nest. Every call switches native
            // recalculation off, and only the matching number of ResumeCalculation calls switches
            // it back on.
            _suspendCalcuationCounter += 1;
            IntPtr hWND = this.Handle;
            Module1.APISetResumeCalculation((HWND__ *)hWND.ToPointer(), 0/*FALSE*/);
        }

        /// <summary>Resumes the calculation in the display container cell.</summary>
        public unsafe void ResumeCalculation()
        {
            // Extra resumes are ignored rather than driving the counter negative. After two
            // suspends and three resumes the counter is 0, not -1.
            if (_suspendCalcuationCounter > 0)
                _suspendCalcuationCounter -= 1;
            // Recalculation resumes only when the outermost suspend has been matched. With a count
            // of 2, the first resume leaves it suspended.
            if (_suspendCalcuationCounter == 0)
            {
                IntPtr hWND = this.Handle;
                Module1.APISetResumeCalculation((HWND__ *)hWND.ToPointer(), 1/*TRUE*/);
            }
        }

        /// <summary>Zooms the image data to fit in a defined rectangle.</summary>
        /// <param Name="rectangle">The rectangle that the image data will zoom to fit into.</param>
        public unsafe void ZoomToRectangle(Rectangle rectangle)
        {
            IntPtr hWND = this.Handle;
            // The native call takes left, right, top, bottom in that order, not the usual left,
            // top, right, bottom.
            Module1.API_ZoomToRectangle((HWND__ *)hWND.ToPointer(), rectangle.Left, rectangle.Right, rectangle.Top, rectangle.Bottom);
        }

        private unsafe void SetScaleLimitHelper()
        {
            /* Call to the C API to make sure the max/min is valid  -  note the api changes the value if its invalid with a warning and so we must sincronize.*/
            IntPtr hWND = this.Handle;
            // The native call can adjust an invalid minimum or maximum, and any return other than
            // 1 is turned into an exception.
            if (1 != Module1.L_DispContainerSetScaleMinMaxValue((HWND__ *)hWND.ToPointer(), _minimumScaleValue, _maximumScaleValue))
                throw new Exception("invalid maximum scale value, must be less than minimum scale value");
        }

        /// <summary>Gets or sets the maximum allowed value when using the SetZoomPercentageUsingCenter Or SetZoomPercentageUsingCenterPoint zoom functions.</summary>
        public unsafe int MaximumScaleValue
        {
            get { return _maximumScaleValue; }
            set
            {
                // Assigning the current value does nothing, so the native limits are only pushed
                // when the maximum actually changes.
                if (_maximumScaleValue != value)
                {
                  // The field is updated before validation because SetScaleLimitHelper sends both
                  // stored fields to the native side.
                  _maximumScaleValue = value;
                  SetScaleLimitHelper();
                }
            }
        }

        /// <summary>Gets or sets the minimum allowed value when using the SetZoomPercentageUsingCenter Or SetZoomPercentageUsingCenterPoint zoom functions.</summary>
        public unsafe int MinimumScaleValue
        {
            get { return _minimumScaleValue; }
            set
            {
                // As with the maximum, setting an unchanged minimum skips the native call.
                if (_minimumScaleValue != value)
                {
                      _minimumScaleValue = value;
                      SetScaleLimitHelper();
                }
            }
        }
        /// <summary>Gets a MedicalViewerCustomLookupTableCollection, which consists of a number of custom lookup tables.</summary>
        /// <remarks>The ApplyCustomLookupTable property can be set to one of the LUTs in this collection.</remarks>
        public RasterCollection<RasterColor[]> CustomLookupTable
        {
            get
            {
                return _customLookupTable;
            }
        }


      
        public MedicalViewerSpyGlass SpyGlass
        {
            get
            {
                return _spyGlass;
            }
        }
        /// <summary>Gets a MedicalViewerMPRPolygonCollection to access a collection of MedicalViewerMPRPolygons. </summary>
        public RasterCollection<MedicalViewerMPRPolygon> Polygons
        {
            get
            {
                return _polygons;
            }
        }
        /// <summary>Restricts Window Level margins to the window level boundaries</summary>
        /// <remarks>If this property is set to true, the window width and level margins
        /// will stay within the boundaries specified by the window level boundaries.  
        /// If set to false,the window width and margins will be set to a higher 
        /// margin if change by the user is larger than boundary.
        /// </remarks>
        public unsafe bool UseWindowLevelBoundaries
        {
            get
            {
                return _useWindowLevelBoundaries;
            }
            set
            {
                // The field is stored before the native call, so the getter reports the new value
                // even if the native call reports an error.
                _useWindowLevelBoundaries = value;
                // The native API takes an integer flag, 1 for true and 0 for false.
                int v = (value == true) ? 1/*TRUE*/ : 0/*FALSE*/;
                IntPtr hWND = this.Handle;
                PrivateUtilities.CheckTheReturnValueForErrors(Module1.EnableCellWindowLevelBoundaries((HWND__ *)hWND.ToPointer(), v));
            }
        }
    }
}
