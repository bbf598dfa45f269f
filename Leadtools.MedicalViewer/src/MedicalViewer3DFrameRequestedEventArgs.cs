namespace Leadtools.MedicalViewer
{    
    using System;

    /// <summary>
    /// Provides information about the <see cref="MedicalViewerBaseCell.FrameRequested"/> event.
    /// </summary>
    public class MedicalViewer3DFrameRequestedEventArgs : EventArgs
    {
        private int _imageIndex;
        private RasterImage _image;

        /// <summary>
        /// Initializes a new instance of the <see cref="MedicalViewer3DFrameRequestedEventArgs"/> class with the specified frame index.
        /// </summary>
        /// <param name="frameIndex">The index of the requested image frame.</param>.
        public MedicalViewer3DFrameRequestedEventArgs(int frameIndex)
        {
            // The index is fixed at construction; handlers answer by setting Image.
            _imageIndex = frameIndex;
        }

        /// <summary>
        /// Gets or sets the <see cref="RasterImage"/> representing the requested frame ( the index parameter ).
        /// </summary>
        public RasterImage Image
        {
            get { return _image; }
            set { _image = value; }
        }

        /// <summary>
        /// Gets the zero-based index of requested frame.
        /// </summary>
        public int ImageIndex
        {
            get { return _imageIndex; }
            internal set { _imageIndex = value; }
        }
    }
}
