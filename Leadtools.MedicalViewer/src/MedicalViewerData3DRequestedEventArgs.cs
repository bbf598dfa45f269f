using System;

namespace Leadtools.MedicalViewer
{
    /// <summary>
    /// Provides information about the <see cref="MedicalViewerBaseCell.DataRequested"/> and the 
    /// <see cref="MedicalViewerCell.OnDataRequested2"/> events.
    /// </summary>
    public class MedicalViewerData3DRequestedEventArgs : EventArgs
    {
        internal int uMPRType;

        internal MedicalViewer3DRequestedInformationType _informationType;
        internal MedicalViewerBaseCell _cell;
        internal object _source;
        private int _imageIndex;
        private MedicalViewerLowMemoryUsageState _state;
        private RasterImage _image;
        internal bool Exist;
        internal bool _updateScroll;
        internal int ReferenceLineIndex;

        /// <summary>
        /// Gets the <see cref="MedicalViewer3DRequestedInformationType"/> indicating the type of information requested in the event.
        /// </summary>
        public MedicalViewer3DRequestedInformationType InformationType
        {
            get { return _informationType; }
        }

        internal MedicalViewerLowMemoryUsageState LowMemoryUsageState
        {
            get { return _state; }
            set { _state = value; }
        }

        internal RasterImage Image
        {
            get { return _image; ; }
            set { _image = value; }
        }

        /// <summary>
        /// Gets the index of the image frame in the <see cref="MedicalViewerImagesCollection"/> corresponding to the current <see cref="MedicalViewerSubCell"/>. 
        /// </summary>
        public int ImageIndex
        {
            get { return _imageIndex; }
            internal set { _imageIndex = value; }
        }

        // When set to true, indicates that the requested image was successfully returned ( the MedicalViewerImage.Image is set to a valid image )
        // The flag should be set to False by the client code if the image is not found ( MedicalViewerImage.Image remains NULL )
        private bool _succeed;

        /// <summary>
        /// The fields below carry request details between internal callers; public code sees only
        /// the information type, image index and success flag.
        /// </summary>
        internal bool _createdInternally;
        internal int error;
        internal int row;
        internal int index;
        internal int polygonIndex;
        internal int paraxialIndex;
        /// <summary>
        /// Used instead of index when a request involves more than one index value.
        /// </summary>
        internal int[] indexes;  // This is only used if there are several index values
        internal MedicalViewerTagAlignment alignment;

        internal double dX1;
        internal double dY1;

        internal double dX2;
        internal double dY2;

        internal double dXThickness1;
        internal double dYThickness1;

        internal double dXThickness2;
        internal double dYThickness2;

        // The cell who triggered the event.
        internal MedicalViewerBaseCell _cell1;
        internal MedicalViewerBaseCell _cell2;

        /// <summary>
        /// Initializes a new instance of the <see cref="MedicalViewerData3DRequestedEventArgs"/> class with the specified 
        /// cell and <see cref="MedicalViewer3DRequestedInformationType"/>. 
        /// </summary>
        /// <param name="cell">The cell the data is requested for.</param>
        /// <param name="informationType">The <see cref="MedicalViewer3DRequestedInformationType"/> value indicating the type of data requested.</param>.
        public MedicalViewerData3DRequestedEventArgs(MedicalViewerBaseCell cell, MedicalViewer3DRequestedInformationType informationType)
        {
            // Succeed starts false, so a handler that sets nothing reports that no data was
            // provided.
            _cell = cell;
            _informationType = informationType;
        }

        /// <summary>
        /// Gets or sets a Boolean value indicating if the data was successfully provided.
        /// </summary>
        public bool Succeed
        {
            get
            {
                return _succeed;
            }

            set
            {
                _succeed = value;
            }
        }
    }
}
