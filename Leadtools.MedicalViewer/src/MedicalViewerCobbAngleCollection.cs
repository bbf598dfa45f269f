namespace Leadtools.MedicalViewer
{
    using System.Collections.Generic;    
    using Leadtools.Annotations;

    /// <summary>
    /// Collection of "MedicalViewerCobbAngle" objects.
    /// </summary>
    /// <remarks>
    /// Objects are added and removed from the collection by using the 
    /// "CobbAngleCollection.Add and CobbAngleCollection.Remove" methods
    /// provided by this collection class.
    /// </remarks>
    /// <example>The following example shows how to use CobbAngles object:
    /// <code>
    /// MedicalViewerCobbAngle cobbAngle = new MedicalViewerCobbAngle(dlgBuilder.Line1, dlgBuilder.Line2);
    /// subCell.CobbAngles.Add(cobbAngle);
    /// </code></example>
	[System.Reflection.DefaultMember ( "Item" )]
    public class MedicalViewerCobbAngleCollection<T> : RasterCollection<MedicalViewerCobbAngle> where T : MedicalViewerCobbAngle
    {       
        private MedicalViewerSubCell _parent;

        /// <summary>
        ///	Gets the parent of this Cobb Angle collection object.
        /// </summary>
        /// <remarks>
        ///	Gets the parent of this Cobb Angle collection object.<br>
        /// </remarks>
        public MedicalViewerSubCell Parent
        {
            get { return _parent; }
            internal set { _parent = value; }
        }

        /// <summary>
        /// Only the first angle using the line is removed; with no parent attached nothing is
        /// removed.
        /// </summary>
        internal void RemoveLineIfAssigned ( AnnLineObject line )
        {
            if ( _parent != null )
            {
                MedicalViewerCobbAngle cobb = null;
                bool removeIt = false;
                foreach ( MedicalViewerCobbAngle angle in this )
                {
                    cobb = angle;
                    if ( cobb.Line1 == line || cobb.Line2 == line )
                    {
                        removeIt = true;
                        break;
                    }
                }
                if ( removeIt )
                    Remove ( cobb );
            }
        }

        /// <summary>
        /// Adds an item into the collection.
        /// </summary>
        /// <param name="item">The item to be added.</param>
        public override void Add ( MedicalViewerCobbAngle item )
        {
            // Any existing angle sharing either line is dropped first, so a line is never measured
            // by two angles in the same sub cell.
            RemoveLineIfAssigned ( item.Line1 );
            RemoveLineIfAssigned ( item.Line2 );
            base.Add ( item );

            // NeedsRecalculation reads the line coordinates, so it needs the Parent that the
            // ItemAdded handler sets during base.Add.
            if ( item.NeedsRecalculation )
                item.Calculate ();
        }

        /// <summary>
        /// Inserts an item into the collection.
        /// </summary>
        /// <param name="index">The index where the item will be inserted.</param>
        /// <param name="item">The item to be inserted.</param>
        public override void Insert ( int index, MedicalViewerCobbAngle item )
        {
            RemoveLineIfAssigned ( item.Line1 );
            RemoveLineIfAssigned ( item.Line2 );
            // Unlike Add, Insert does not recalculate the angle.
            base.Insert ( index, item );
        }

        /// <summary>
        /// Adds a collection of items at the end of the collection.
        /// </summary>
        /// <param name="cobbAngleArray">The collection of items to be added.</param>
        public override void AddRange ( ICollection<MedicalViewerCobbAngle> cobbAngleArray )
        {
            // Each item goes through Add, so an item sharing a line with an earlier item in the
            // same batch replaces it.
            foreach ( MedicalViewerCobbAngle cobbAngle in cobbAngleArray )
                Add ( cobbAngle );
        }
    }
}
