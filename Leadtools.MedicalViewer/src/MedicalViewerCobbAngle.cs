namespace Leadtools.MedicalViewer
{
    using System;
    using System.Windows.Forms;
    using Leadtools;
    using Leadtools.Annotations;
    using System.Drawing;

    /// <summary>
    ///	Cobb Angle class.
    /// </summary>
    /// <remarks>
    /// Click <a href="Formats_and_Types.htm">here</a> for a list of common types
    /// you might need to use with Cobb Angles.
    /// <para>For C examples, you need to include the the medimgw.h and medview.h files</para>
    /// </remarks>
    ///
    public class MedicalViewerCobbAngle
    {
        /// <summary>
        /// Create a new Cobb Angle object.
        /// </summary>
        /// <param name="line1">First line.</param>
        /// <param name="line2">Second Line.</param>
        public MedicalViewerCobbAngle ( AnnLineObject line1, AnnLineObject line2 )
        {
            // Both lines may be null here; the angle stays at zero until a setter or the
            // collection triggers Calculate with a parent attached.
            _line1 = line1;
            _line2 = line2;

            // Default colors.
            _backgroundColor = Color.FromArgb ( 255, 255, 255, 255 );
            _borderColor = Color.FromArgb ( 255, 0, 0, 0 );
        }

        /// <summary>
        ///	Gets the parent of this Cobb Angle object.
        /// </summary>
        /// <remarks>
        ///	Gets the parent of this Cobb Angle object.<br>
        /// </remarks>
        public MedicalViewerSubCell Parent
        {
            get { return _parent; }
            internal set { _parent = value; }
        }

        /// <summary>
        /// Gets or sets the first line (this line must be a valid "AnnLineObject") of 
        /// the object that will be used in the Cobb Angle calculation.
        /// </summary>
        public AnnLineObject Line1
        {
            get { return _line1; }
            set
            {
                _line1 = value;
                // A line can belong to only one Cobb angle in the same sub cell, so any other
                // angle already using this line is removed from the collection.
                if ( Parent != null && Parent.CobbAngles != null )
                    Parent.CobbAngles.RemoveLineIfAssigned ( value );

                // Calculate returns immediately while Parent is null, so setting a line before the
                // object is added to a collection leaves the angle unchanged.
                Calculate ();
            }
        }

        /// <summary>
        /// Gets the calculated angle in radians.
        /// </summary>
        public double Angle
        {
            get { return _resultAngle; }
        }

        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        public Color BackgroundColor
        {
            get { return _backgroundColor; }
            set 
            {
                _backgroundColor = value;
                // Only the owning cell repaints; with no parent cell the new color shows on the
                // next refresh.
                if ( Parent != null && Parent._parent != null )
                    Parent._parent.RefreshAnnotation ();
            }
        }

        /// <summary>
        /// Gets or sets the border color
        /// </summary>
        public Color BorderColor
        {
            get { return _borderColor; }
            set
            {
                _borderColor = value;
                if ( Parent != null && Parent._parent != null )
                    Parent._parent.RefreshAnnotation ();
            }
        }

        /// <summary>
        /// Gets or set the second line (this line must be a valid "AnnLineObject") of 
        /// the object that will be used in the Cobb Angle calculation.
        /// </summary>
        public AnnLineObject Line2
        {
            get { return _line2; }
            set
            {
                _line2 = value;
                if ( Parent != null && Parent.CobbAngles != null )
                    Parent.CobbAngles.RemoveLineIfAssigned ( value );

                // Setting Line2 to the line already used by this object's Line1 removes this
                // object itself from the collection.
                Calculate ();
            }
        }

        internal bool NeedsRecalculation
        {
            get
            {
                // Don't attempt recalc if not fully attached.
                if ( _line1 != null && _line2 != null )
                {
                    // This getter assumes a parent is set once both lines are set; an unattached
                    // object with two lines reaches this line with a null parent.
                    AnnContainer container = _parent.AnnotationContainer;
                    if ( container == null )
                        return false;

                    // Get the current line coordinates.
                    AnnTransformer transformer1 = new AnnTransformer ( container.UnitConverter, _line1.Transform );
                    AnnPoint tstartpoint1 = transformer1.PointToPhysical ( _line1.StartPoint );
                    AnnPoint tendpoint1 = transformer1.PointToPhysical ( _line1.EndPoint );

                    AnnTransformer transformer2 = new AnnTransformer( container.UnitConverter, _line2.Transform );
                    AnnPoint tstartpoint2 = transformer2.PointToPhysical ( _line2.StartPoint );
                    AnnPoint tendpoint2 = transformer2.PointToPhysical ( _line2.EndPoint );

                    // The cached points are the ones Calculate stored, so this reports true only
                    // when a line moved or was transformed since the last calculation.
                    if ( PrivateUtilities.PointsEqual ( _startPoint1, tstartpoint1 ) &&
                        PrivateUtilities.PointsEqual ( _endPoint1, tendpoint1 ) &&
                        PrivateUtilities.PointsEqual ( _startPoint2, tstartpoint2 ) &&
                        PrivateUtilities.PointsEqual ( _endPoint2, tendpoint2 ) )
                    {
                        _needsRecalculation = false;
                    }
                    else
                    {
                        _needsRecalculation = true;
                    }

                    // The getter also overwrites the stored flag, so a value assigned through the
                    // setter is replaced on the next read.
                    return _needsRecalculation;
                }

                return false;
            }
            set
            {
                _needsRecalculation = value;
            }
        }

        /// <summary>
        /// Returns a point at distance times factor along the given direction; with distance 40 and
        /// factor -1 the point lies 40 units behind point1, for example (10,0) at angle 0 gives
        /// (-30,0).
        /// </summary>
        internal AnnPoint GetPointExtension ( AnnPoint point1, double angle, float distance, float factor )
        {
            double length = ( (double) distance * factor );
            double x = Math.Cos ( angle ) * length;
            double y = Math.Sin ( angle ) * length;
            AnnPoint result = new AnnPoint ( (float) ( (double) point1.X + x ), (float) ( (double) point1.Y + y ) );
            return result;
        }

        internal int Calculate ()
        {
            if ( _parent == null || _line1 == null || _line2 == null )
                return 0;

            int min = 0;
            double resultAngle;
            double angle2;

            // Both lines are read through the properties and must be non-null here, otherwise the
            // transformer construction fails.
            AnnContainer container = Parent._container;

            AnnTransformer transformer1 = new AnnTransformer ( container.UnitConverter, Line1.Transform );
            AnnPoint tstartpoint1 = transformer1.PointToPhysical ( Line1.StartPoint );
            _startPoint1 = tstartpoint1;
            AnnPoint tendpoint1 = transformer1.PointToPhysical ( Line1.EndPoint );
            _endPoint1 = tendpoint1;

            AnnTransformer transformer2 = new AnnTransformer ( container.UnitConverter, Line2.Transform );
            AnnPoint tstartpoint2 = transformer2.PointToPhysical ( Line2.StartPoint );
            _startPoint2 = tstartpoint2;
            AnnPoint tendpoint2 = transformer2.PointToPhysical ( Line2.EndPoint );
            _endPoint2 = tendpoint2;

            // Calculate the angles of each Line.
            resultAngle = PrivateUtilities.GetLineAngle ( _startPoint1, _endPoint1 );
            _angle2 = PrivateUtilities.GetLineAngle ( _startPoint2, _endPoint2 );

            AnnPoint result = new AnnPoint ();
            // The four endpoint distances find the pair of endpoints, one per line, that are
            // closest together; the label is placed at that end.
            float d1 = PrivateUtilities.Distance ( _startPoint1.X, _startPoint1.Y, _startPoint2.X, _startPoint2.Y ), 
                d2 = PrivateUtilities.Distance ( _startPoint1.X, _startPoint1.Y, _endPoint2.X, _endPoint2.Y ),
                d3 = PrivateUtilities.Distance ( _endPoint1.X, _endPoint1.Y, _startPoint2.X, _startPoint2.Y ),
                d4 = PrivateUtilities.Distance ( _endPoint1.X, _endPoint1.Y, _endPoint2.X, _endPoint2.Y );
            // Ties are resolved toward the later pair, for example equal d1 and d2 count as d2
            // being smaller.
            bool d1d2 = false;

            if ( d1 < d2 )
                d1d2 = true;

            if ( d3 < d4 )
            {
                if ( d1d2 )
                {
                    if ( d1 < d3 )
                        min = 0;
                    else
                        min = 2;
                }
                else
                {
                    if ( d2 < d3 )
                        min = 1;
                    else
                        min = 2;
                }
            }
            else
            {
                if ( d1d2 )
                {
                    if ( d1 < d4 )
                        min = 0;
                    else
                        min = 3;
                }
                else
                {
                    if ( d2 < d4 )
                        min = 1;
                    else
                        min = 3;
                }
            }

            // This value indicates if the calculation must calculate the obtuse angle or the acute angle
            _factor1 = +1;
            _factor2 = +1;

            // Determine the point over which will be displayed the result
            switch ( min )
            {
                case 0:
                    _factor1 = -1;
                    _factor2 = -1;
                    _point1 = _startPoint1;
                    _point2 = _startPoint2;
                    break;
                case 1:
                    _factor1 = -1;
                    _point1 = _startPoint1;
                    _point2 = _endPoint2;
                    break;
                case 2:
                    _factor2 = -1;
                    _point1 = _endPoint1;
                    _point2 = _startPoint2;
                    break;
                case 3:
                    _point1 = _endPoint1;
                    _point2 = _endPoint2;
                    break;
            }

            // Get the coordinate where the result will be displayed
            result = GetPointExtension ( _point1, (float) resultAngle, 40.0F, _factor1 );

            // Calculate the angle between 0 and PI
            _intersectionPoint = result;
            // Raw line angles are taken as lying between minus pi and pi; adding pi maps them into
            // 0 to pi so that line direction does not matter.
            if ( resultAngle < 0 )
                resultAngle += 3.1415926535;
            angle2 = _angle2;
            if ( angle2 < 0 )
                _angle2 = angle2 + 3.1415926535;

            // Calculate the Cobb Angle in degrees
            resultAngle = ( ( resultAngle - _angle2 ) * 180 ) / 3.1415926535;
            // if the angle is negative, convert to positive adding 180
            if ( resultAngle < 0 )
                resultAngle += 180;

            // Return always the acute angle
            if ( resultAngle > 90 )
                resultAngle = 180 - resultAngle;

            // Although Angle is documented in radians, the stored value is in degrees, between 0
            // and 90.
            _resultAngle = resultAngle;

            // Returns 1 when computed and 0 when no parent is attached.
            return 1;
        }

        internal void Recalculate ()
        {
        }

        private AnnLineObject _line1;
        private AnnLineObject _line2;
        private MedicalViewerSubCell _parent;
        private bool _needsRecalculation;

        // Colors
        private Color _backgroundColor;
        private Color _borderColor;

         // Intermediate values
        private double _resultAngle;
        private AnnPoint _startPoint1;
        private AnnPoint _endPoint1;
        private AnnPoint _startPoint2;
        private AnnPoint _endPoint2;
        private double _angle2;
        private float _factor1;
        private float _factor2;
        private AnnPoint _intersectionPoint;
        private AnnPoint _point1;
        private AnnPoint _point2;

        private void RemoveLineIfAssigned ( AnnLineObject line )
        {
            if ( Parent != null && Parent.CobbAngles != null )
                Parent.CobbAngles.RemoveLineIfAssigned ( line );
        }
    }
}
