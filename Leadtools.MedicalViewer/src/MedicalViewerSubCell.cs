namespace Leadtools.MedicalViewer
{
    using System;
    using System.Drawing;
    using Leadtools.Annotations;
    using System.Windows.Forms;
    using System.Collections.Generic;    

    /// <summary>
    /// Medical viewer sub cell class.
    /// </summary>
    public class MedicalViewerSubCell
    {               
        private double[] _imageOrientation;
        /// <summary>
        /// The container must exist before Initialize runs, because Initialize subscribes to its
        /// object removal event.
        /// </summary>
        internal AnnContainer _container;
        internal AnnRectangle Bounds;
        private MedicalViewerUserMode _userMode;
        internal MedicalViewerBaseCell _parent;
        internal AnnEditDesigner EditDesigner;
        private MedicalViewerCobbAngleCollection<MedicalViewerCobbAngle> _cobbAngleCollection;
        private MedicalViewerPaletteType _paletteType;
        RasterCollection<MedicalViewerFusion> _fusion;

        private void Initialize ()
        {
            _cobbAngleCollection = new MedicalViewerCobbAngleCollection<MedicalViewerCobbAngle> ();
            _cobbAngleCollection.Parent = this;
            // The handler attaches each added Cobb angle to this sub cell, which Calculate and
            // NeedsRecalculation depend on.
            _cobbAngleCollection.ItemAdded += new EventHandler<RasterCollectionEventArgs<MedicalViewerCobbAngle>> ( CobbAngleAdded );
            _container.Objects.ItemRemoved += new EventHandler<RasterCollectionEventArgs<AnnObject>> ( OnAnnotationObjectRemoved );
            _fusion = new RasterCollection<MedicalViewerFusion> ();
            _fusion.ItemAdded+=new EventHandler<RasterCollectionEventArgs<MedicalViewerFusion>>(FusedImageAdded);
            _fusion.ItemRemoved+=new EventHandler<RasterCollectionEventArgs<MedicalViewerFusion>>(FusedImageRemoved);
        }

       
        
        // The goal of this collection is to check whether the cobbangle was removed due to the change on all of the cobbangle objects
        readonly RasterCollection<MedicalViewerCobbAngle> _changingCobbAngleObjects = new RasterCollection<MedicalViewerCobbAngle> ();

        internal MedicalViewerSubCell ( MedicalViewerBaseCell parent, Rectangle bounds )
        {
            _parent = parent;
            // Create the annotation container.
            _container = new AnnContainer ();
            // AnnRectangle receives Right and Bottom where the constructor takes width and height
            // arguments, matching the copy in Bounds.
            AnnRectangle containerBounds = new AnnRectangle ( bounds.Left, bounds.Top, bounds.Right, bounds.Bottom );
            _container.Bounds = containerBounds;

            this.Bounds = new AnnRectangle( bounds.Left, bounds.Top, bounds.Right, bounds.Bottom );
            // The cell configures the container before Initialize hooks events to it.
            _parent.InitializeAnnotationContainer ( _container );
            _userMode = MedicalViewerUserMode.Design;
            Initialize ();
        }

        /// <summary>
        /// Creates a new <b>MedicalViewerSubCell</b> object.
        /// </summary>
        public MedicalViewerSubCell ()
        {
            _container = new AnnContainer ();
            _userMode = MedicalViewerUserMode.Design;
            Initialize ();
        }

        /// <summary>
        /// Gets or sets the <see cref="MedicalViewerUserMode"/> of the sub cell.
        /// </summary>
        /// <remarks>
        /// Setting this property overwrites the value specified by the 
        /// <see cref=" MedicalViewerBaseCell.DefaultSubCellUserMode"/> property.
        /// </remarks>
        public MedicalViewerUserMode UserMode
        {
            get
            {
                return _userMode;
            }
            set
            {
                MedicalViewerBaseCell cell = _parent;
                // Changing the mode requires an owning cell, since the edit designer is ended
                // through it.
                if (cell == null)
                    throw new Exception ("This Sub-Cell is not attached to any cell");
               
                _userMode = value;
                // Make sure the edit designer is NULL or MedicalViewerUserMode.None mode so it will recreate where needed
                if (EditDesigner != null)
                    _parent.EndEditDesigner (cell.SubCells.IndexOf (this));
            }
        }

        /// <summary>
        /// Gets a reference to the AnnContainer for user operations.
        /// </summary>
        /// <remarks>
        /// Use AnnContainer to manipulate the annotation or to add new annotation objects. You can also
        /// use it to create a new user interactive session without having to use toolbars. Refer to
        /// "Drawing and Measuring Enhanced" demo located in "\LEADTOOLS 17\Examples\DotNet\C#\NET2005\DemosEnhanced"
        /// folder for a full example.
        /// </remarks>
        public AnnContainer AnnotationContainer
        {
            get { return _container; }
        }

        /// <summary>
        /// Returns a reference to the current object being edited
        /// </summary>
        public AnnObject SelectedObject
        {
            get
            {
                if ( EditDesigner != null )
                    return EditDesigner.EditObject;

                return null;
            }
        }

        /// <summary>
        /// Starts editing a specified object
        /// </summary>
        /// <param name="annObject">The object to start editing</param>
        /// <remarks>If there is already another object being edited, it will be finilaized</remarks>
        public void StartEditing ( AnnObject annObject )
        {
            // Only objects already inside this sub cell's container can be edited.
            if ( annObject.Container != _container )
                throw new Exception ( "Object doesn't belong to the container" );

            // Only text objects start an interactive edit; other objects are ignored.
            if ( annObject is AnnTextObject )
            {
                AnnObject currentObject = null;

                if ( EditDesigner != null )
                    currentObject = EditDesigner.EditObject;

                // Deselecting first closes any text edit in progress before the new object is
                // selected.
                SelectObject ( currentObject, false );  // to close previous edit text
                SelectObject ( annObject, true );

                if ( !_parent._editOpened )
                {
                    // A simulated double click opens the text editor, and the flag on the cell
                    // keeps it from being opened twice.
                    EditDesigner.DoubleClick ( EventArgs.Empty );
                    _parent.UpdateEditCursor ();
                    _parent._editOpened = true;
                }
            }
        }

        /// <summary>
        /// Adds or removes the specified object from the group being edited.
        /// </summary>
        /// <param name="annObject">The annotation object to select or remove from the group</param>
        /// <param name="select">The operation to perform, true to select, false to remove</param>
        public void SelectObject ( AnnObject annObject, bool select )
        {
            int index = _parent.SubCells.IndexOf ( this );

            if ( EditDesigner != null )
            {
                if ( EditDesigner.EditObject is AnnGroupObject )
                {
                    AnnGroupObject group = (AnnGroupObject) EditDesigner.EditObject;

                    if ( select )
                    {
                        if ( group.Objects.IndexOf ( annObject ) == -1 && group != annObject )
                        {
                            // Multi-selection is kept as a temporary group: the designer is ended,
                            // the members move from the container into a new group, and editing
                            // restarts on that group.
                            AnnObject[] newObjects = new AnnObject[group.Objects.Count + 1];
                            group.Objects.CopyTo ( newObjects, 0 );
                            newObjects[group.Objects.Count] = annObject;

                            _parent.EndEditDesigner ( index );

                            AnnGroupObject newGroup = new AnnGroupObject ();
                            foreach ( AnnObject groupObject in newObjects )
                            {
                                _container.Objects.Remove ( groupObject );
                                newGroup.Objects.Add ( groupObject );
                            }
                            newGroup.Temporary = true;
                            _container.Objects.Add ( newGroup );
                            _parent.StartEditing ( index, newGroup, null );
                        }
                    }
                    else
                    {
                        // Removing a member is only allowed from a temporary selection group; a
                        // group the user created cannot be split this way.
                        if ( !group.Temporary )
                            throw new Exception ( "You can't remove an object from a non temporary group" );

                        if ( group.Objects.IndexOf ( annObject ) != -1 )
                        {
                            AnnObject[] newObjects = new AnnObject[group.Objects.Count];
                            group.Objects.CopyTo ( newObjects, 0 );

                            _parent.EndEditDesigner ( index );

                            // When one of two members is removed, the remaining object is edited
                            // alone and no group is kept.
                            if ( newObjects.Length == 2 )
                            {
                                AnnObject m = null;

                                for ( int i = 0; i < 2; i++ )
                                {
                                    m = newObjects[i];
                                    if ( m != annObject )
                                        break;
                                }

                                // If both entries are the removed object, editing is not
                                // restarted.
                                if ( m != annObject )
                                    _parent.StartEditing ( index, m, null );
                            }
                            else
                            {
                                AnnGroupObject newGroup = new AnnGroupObject ();
                                foreach ( AnnObject groupObject in newObjects )
                                {
                                    if ( groupObject != annObject )
                                    {
                                        _container.Objects.Remove ( groupObject );
                                        newGroup.Objects.Add ( groupObject );
                                    }
                                }
                                newGroup.Temporary = true;
                                _container.Objects.Add ( newGroup );
                                _parent.StartEditing ( index, newGroup, null );
                            }
                        }
                        else if ( group == annObject )
                            _parent.EndEditDesigner ( index );
                    }
                }
                else
                {
                    if ( select )
                    {
                        if ( EditDesigner.EditObject != annObject )
                        {
                            // Selecting a second object while a single object is edited turns the
                            // selection into a temporary group of both.
                            AnnGroupObject group = new AnnGroupObject ();
                            AnnObject oldObject = EditDesigner.EditObject;
                            _parent.EndEditDesigner ( index );
                            _container.Objects.Remove ( oldObject );
                            _container.Objects.Remove ( annObject );
                            group.Objects.Add ( oldObject );
                            group.Objects.Add ( annObject );
                            group.Temporary = true;
                            _container.Objects.Add ( group );
                            _parent.StartEditing ( index, group, null );
                        }
                    }
                    else
                    {
                        _parent.EndEditDesigner ( index );
                    }
                }
            }
            else
            {
                if ( select )
                {
                    // With no designer active, deselecting does nothing and selecting starts
                    // editing the single object.
                    _parent.StartEditing ( index, annObject, null );
                }
            }
        }

        private void CobbAngleAdded ( object sender, RasterCollectionEventArgs<MedicalViewerCobbAngle> e )
        {
            e.Item.Parent = this;

            if ( _parent != null )
                _parent.RefreshAnnotation ();
        }

        private void OnAnnotationObjectRemoved ( object sender, RasterCollectionEventArgs<AnnObject> e )
        {
            // Any removed annotation is first dropped from the current selection.
            SelectObject ( e.Item, false );
            if ( e.Item is AnnLineObject )
                CobbAngles.RemoveLineIfAssigned ( (AnnLineObject) e.Item );
        }

        /// <summary>
        /// Gets the collection of Cobb Angles for the current <b>MedicalViewerSubCell</b>.
        /// </summary>
        public MedicalViewerCobbAngleCollection<MedicalViewerCobbAngle> CobbAngles
        {
            get
            {
                return _cobbAngleCollection;
            }
        }

        private unsafe void FusedImageAdded ( object sender, RasterCollectionEventArgs<MedicalViewerFusion> e )
        {
            // The fusion gets its parent before repainting so UpdateView can find the owning cell.
            e.Item.Parent = this;

            if ( _parent != null )
                Module1.RepaintCell ( (HWND__*) _parent.Handle.ToPointer (), _parent.SubCells.IndexOf ( this ) );
        }

        private unsafe void FusedImageRemoved ( object sender, RasterCollectionEventArgs<MedicalViewerFusion> e)
        {
            e.Item.Parent = null;
            // The copy of the fused image is owned by the fusion and is released when it leaves
            // the collection.
            PrivateUtilities.CallDispose ( e.Item.FusedCopy );
            
            if ( _parent != null )
                Module1.RepaintCell ( (HWND__*) _parent.Handle.ToPointer (), _parent.SubCells.IndexOf ( this ) );
        }

        /// <summary>
        /// Gets or Sets the palette type to use in viewing
        /// </summary>
        public unsafe MedicalViewerPaletteType PaletteType
        {
            set
            {
                // Repaint and window level are applied only when the palette actually changes and
                // the cell allows updating.
                if ( _paletteType != value )
                {
                    _paletteType = value;

                    if ( _parent != null )
                    {
                        int index = _parent.SubCells.IndexOf ( this );
                        if ( Module1.CanUpdateView ( (HWND__*) _parent.Handle.ToPointer () ) != 0 )
                            Module1.RepaintCellAndApplyWindowLevel ( (HWND__*) _parent.Handle.ToPointer (), index );
                    }
                }
            }

            get
            {
                return _paletteType;
            }
        }

        /// <summary>
        /// Gets the collection of fusions.
        /// </summary>
        public RasterCollection<MedicalViewerFusion> Fusion
        {
            get
            {
                return _fusion;
            }
        }

        /// <summary>
        /// Gets the Image Orientation along X and Y as indicated by ImageOrientationPatient DICOM metadata
        /// </summary>
        public double[] ImageOrientation
        {
            // Null unless set internally; when set it holds the row and column direction values.
            get { return _imageOrientation; }
        }
    }
}
