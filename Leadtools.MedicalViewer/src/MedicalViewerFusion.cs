namespace Leadtools.MedicalViewer
{
    using System;
    using System.Drawing;

    /// <summary>
    /// Medical viewer fusion class.
    /// </summary>
    public class MedicalViewerFusion
    {
        /// <summary>
        /// Initializes a new instance of the "MedicalViewerFusion" class.
        /// </summary>
        public MedicalViewerFusion ()
        {
            // Offset, scale, rotation, windowing and palette all start at their default values of
            // zero or false.
            _fusedImage = null;
            _fusionScale = 0;
            _displayRectangle = RectangleF.Empty;
        }

        private unsafe void UpdateView ()
        {
            MedicalViewerSubCell subCell = Parent;            
            // Draw the subcell only if parent is set and the subcell is not hidden
            if ( ( subCell != null ) && ( subCell._parent != null ) )
            {
                int index = subCell._parent.SubCells.IndexOf ( subCell );
                // A hidden sub cell is skipped entirely, including the refresh of FusedCopy, so
                // the copy stays stale until a later change while visible.
                if ( Module1.SubCellVisible ( (HWND__*) Parent._parent.Handle.ToPointer (), index ) == 0 )
                    return;
            }

            if (_fusedImage != null)
            {
                // The previous copy is disposed before being replaced so that only one clone is
                // held per fusion.
                PrivateUtilities.CallDispose(FusedCopy);
                FusedCopy = _fusedImage.Clone();
            }

            subCell = Parent;
            if ((subCell != null) && (subCell._parent != null))
                Module1.RepaintCell((HWND__*) Parent._parent.Handle.ToPointer(), Parent._parent.Base_ActiveSubCell);
        }

        /// <summary>
        /// Gets the <b>RectangleF</b> that specifies the position of the image.
        /// </summary>
        /// <remarks>
        /// The position of the image is specified in regard to the top-left corner of the <b>MedicalViewerSubCell</b>.
        /// </remarks>
        public RectangleF DisplayRectangle
        {
            get
            {
                return _displayRectangle;
            }

            set
            {
                _displayRectangle = value;
                UpdateView ();
            }
        }

        /// <summary>
        /// Gets the <b>RasterImage</b> of the fused image.
        /// </summary>
        public RasterImage FusedImage
        {
            get
            {
                return _fusedImage;
            }
        }

        /// <summary>
        /// Gets or Sets the <b>float</b> value of the fusion image zoom scale.
        /// </summary>
        public float FusionScale
        {
            get
            {
                return _fusionScale;
            }
            
            set
            {
                _fusionScale = value;
                UpdateView ();
            }
        }

        /// <summary>
        /// Gets or Sets the palette to be used
        /// </summary>
        public MedicalViewerPaletteType ColorPalette
        {
            get
            {
                return _colorPalette;
            }
            set
            {
                _colorPalette = value;

                UpdateView ();
            }
        }

        /// <summary>
        /// Gets or Sets the width to be used in windowing the fused image.
        /// </summary>
        public int Width
        {
            get 
            { 
                return _width; 
            }

            set 
            { 
                _width = value;
                UpdateView ();
            }
        }

        /// <summary>
        /// Gets or Sets the center to be used in windowing the fused image.
        /// </summary>
        public int Center
        {
            get 
            { 
                return _center; 
            }

            set 
            { 
                _center = value; 
                UpdateView ();
            }
        }

        /// <summary>
        /// Gets or Sets the fit to be used for the fused image.
        /// </summary>
        public bool Fit
        {
            get 
            { 
                return _fit; 
            }

            set 
            { 
                // Fit repaints only when the value actually changes, unlike most other setters
                // here.
                if ( _fit != value )
                {
                    _fit = value;
                    UpdateView ();
                }
            }
        }

        /// <summary>
        /// Gets or Sets the rotation to be used.
        /// </summary>
        public float Rotation
        {
            get 
            { 
                return _rotation; 
            }

            set 
            { 
                _rotation = value;
                UpdateView ();
            }
        }

        /// <summary>
        /// Gets or Sets the X offset to be used for the fused image.
        /// </summary>
        public int OffsetX
        {
            get 
            { 
                return _offsetX; 
            }

            set 
            { 
                // Offsets are stored without repainting; the new value shows on the next update
                // triggered elsewhere.
                _offsetX = value;
            }
        }

        /// <summary>
        /// Gets or Sets the Y offset to be used to the fused image.
        /// </summary>
        public int OffsetY
        {
            get 
            { 
                return _offsetY; 
            }

            set 
            { 
                _offsetY = value;
            }
        }

        /// <summary>
        /// Gets or Sets the Zoom scale to be used for the fused image.
        /// </summary>
        public double Scale
        {
            get
            {
                return _scale;
            }

            set
            {
                double _oldScale = _scale;

                // The check runs on the new value before it is stored.
                if ( value < 0 )
                    throw new Exception ( "scale value cannot be less than zero" );

                if ( _oldScale != value )
                {
                    _scale = value;

                    UpdateView ();
                }
            }
        }

        private RasterImage _fusedImage;
        private float _fusionScale;
        private MedicalViewerPaletteType _colorPalette;
        internal RasterImage FusedCopy;
        private float _rotation;
        private int _offsetY;
        private int _offsetX;
        private double _scale;
        private bool _fit;
        private int _width;
        private int _center;
        private RectangleF _displayRectangle;
        /// <summary>
        /// Set by the sub cell when the fusion is added to its Fusion collection and cleared when
        /// removed.
        /// </summary>
        internal MedicalViewerSubCell Parent;
    }
}
