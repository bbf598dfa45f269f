/*
 * Routes a medical viewer cell's events to subscribers, and saves, loads and rotates the
 * annotations of its subcells. Each event keeps its handlers in a private delegate field with
 * synchronized add/remove accessors, a protected raise__ method that invokes the field when it is
 * non-null, and usually a public raise_ wrapper. Several public events also count their
 * subscribers and clear the matching native callback on the cell's window handle when that count
 * reaches zero. Native callbacks for subcell selection and the spy glass build event args and
 * raise these events. The annotation methods work over _subCells, one annotation container per
 * subcell, and finish by refreshing the annotations.
 */
using Leadtools;
using Leadtools.Annotations;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Leadtools.MedicalViewer
{
    /// <summary>Represents the base control for each cell.</summary>
    /// <seealso cref="MedicalViewer"/>
    public partial class MedicalViewerBaseCell : Control, INotifyPropertyChanged
    {
        #region raise__deleteAnnotation method and deleteAnnotationEvent event

        /// <summary>
        /// Invokes the handlers stored in bvq when there are any; with no subscribers the field is
        /// null and nothing is called.
        /// </summary>
        protected void raise__deleteAnnotation(object value0, MedicalViewerDeleteEventArgs value1)
        {
            if (bvq != null)
            {
                bvq(value0, value1);
            }
        }

        /// <summary>
        /// Stores annotation-click handlers in bvr by combining and removing delegates by hand
        /// instead of using a field-like event.
        /// </summary>
        event EventHandler<MedicalViewerAnnotationClickedEventArgs> _annotationClicked
        {
            // Synchronized on an instance accessor locks on this cell, so concurrent subscribe and
            // unsubscribe calls cannot lose a handler while the delegate is rebuilt. The same
            // attribute guards every accessor pair in this region.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                bvr = (EventHandler<MedicalViewerAnnotationClickedEventArgs>)System.Delegate.Combine(bvr, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                // Delegate.Remove drops the last matching occurrence and returns null once no
                // handlers remain, which is what the null checks in the raise__ methods depend on.
                bvr = (EventHandler<MedicalViewerAnnotationClickedEventArgs>)System.Delegate.Remove(bvr, value);
            }
        }

        /// <summary>
        /// Calls every annotation-clicked handler in subscription order. An exception from a
        /// handler propagates to the caller.
        /// </summary>
        protected void raise__annotationClicked(object value0, MedicalViewerAnnotationClickedEventArgs value1)
        {
            if (bvr != null)
            {
                bvr(value0, value1);
            }
        }

        /// <summary>
        /// Backing event for annotation creation; handlers live in bvs.
        /// </summary>
        event EventHandler<MedicalViewerAnnotationCreatedEventArgs> _annotationCreated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                bvs = (EventHandler<MedicalViewerAnnotationCreatedEventArgs>)System.Delegate.Combine(bvs, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                bvs = (EventHandler<MedicalViewerAnnotationCreatedEventArgs>)System.Delegate.Remove(bvs, value);
            }
        }

        /// <summary>
        /// Raises annotation creation only when at least one handler is attached.
        /// </summary>
        protected void raise__annotationCreated(object value0, MedicalViewerAnnotationCreatedEventArgs value1)
        {
            if (bvs != null)
            {
                bvs(value0, value1);
            }
        }

        /// <summary>Gets or sets the default AnnFont to be used when annotation tool automation is enabled.</summary>
        [Browsable(false)]
        public AnnFont DefaultAnnotationFont
        {
            // Plain accessor over _defaultFont with no validation; null is stored as given.
            get
            {
                return _defaultFont;
            }
            set
            {
                _defaultFont = value;
            }
        }

        /// <summary>
        /// Native entry point for a subcell selection change. It packs the cell index, the new
        /// subcell index and the previous subcell index into event args and raises them through
        /// raise__selectedSubCellChanged. pUserData is not read.
        /// </summary>
        internal unsafe int SelectedSubCellChangedCallback(int nCellIndex, int nSubCellIndex, int nPreviousSubCellIndex, void* pUserData)
        {
            try
            {
                MedicalViewerActiveSubCellChangedEventArgs args = new MedicalViewerActiveSubCellChangedEventArgs(nCellIndex, nSubCellIndex, nPreviousSubCellIndex);
                // Runs the handlers synchronously on the thread that the native code used for the
                // callback.
                raise__selectedSubCellChanged(this, args);
            }
            // trap any exceptions to avoid unmanaged code debug assert.
            catch (Exception ex)
            {
                // The exception message is read into a local that nothing uses, so handler
                // failures are swallowed silently.
                string message = ex.Message;
            }

            // Returns 1 whether or not a handler threw.
            return 1;
        }

        /// <summary>
        /// Native entry point called before the spy glass is shown. It wraps the native source
        /// bitmap as a RasterImage, keeps a clone in SpyGlassImage, lets handlers edit that clone
        /// through the event, and then writes the result into pUpdatedBitmap. It returns null on
        /// every path.
        /// </summary>
        internal unsafe _BITMAPHANDLE* SpyGlassStartedCallback(int nCellIndex, int nSubCellIndex, _BITMAPHANDLE* pBitmap, _BITMAPHANDLE* pUpdatedBitmap, void* pUserData)
        {
            Exception exception = null;
            MedicalViewerSpyGlassStartedEventArgs args = null;
            try
            {
                IntPtr hBitmap = new IntPtr(pBitmap);
                // Gives the native bitmap pointer to RasterImage so that managed handlers can work
                // on it.
                RasterImage original = RasterImage.CreateFromBitmapHandle(hBitmap, true);

                // Disposes the image kept from the previous spy glass before it is replaced, so
                // only one clone is held at a time.
                PrivateUtilities.CallDispose(SpyGlassImage);
                // Handlers receive a clone rather than the wrapper around the native source
                // bitmap.
                SpyGlassImage = original.Clone();

                args = new MedicalViewerSpyGlassStartedEventArgs(SpyGlassImage, nCellIndex, nSubCellIndex);
                // Raised before the copy back below, so changes a handler makes to SpyGlassImage
                // end up in pUpdatedBitmap.
                raise__spyGlassStarted(this, args);
                // Copies SpyGlassImage into the native output bitmap handle.
                PrivateUtilities.GetBitmapHandle(pUpdatedBitmap, SpyGlassImage, 1);
            }
            // trap any exceptions to avoid unmanaged code debug assert.
            catch (Exception ex)
            {
                // Any failure, including one in the bitmap conversion, is caught here. In that
                // case pUpdatedBitmap may not have been filled.
                exception = ex;
                string message = exception.Message;
            }
            return null;
        }

        /// <summary>
        /// Backing event for built-in tag notifications; handlers live in bvt.
        /// </summary>
        event EventHandler<MedicalViewerBuiltInTagEventArgs> _builtInTag
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                bvt = (EventHandler<MedicalViewerBuiltInTagEventArgs>)System.Delegate.Combine(bvt, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                bvt = (EventHandler<MedicalViewerBuiltInTagEventArgs>)System.Delegate.Remove(bvt, value);
            }
        }

        protected void raise__builtInTag(object value0, MedicalViewerBuiltInTagEventArgs value1)
        {
            if (bvt != null)
            {
                bvt(value0, value1);
            }
        }

        /// <summary>This event is triggered when an undefined built-in tag is encountered.</summary>
        public event EventHandler<MedicalViewerBuiltInTagEventArgs> BuiltInTag
        {
            // Each subscription raises _builtInTagSubclassed by one. The counter is what decides
            // when the native callback is cleared on remove.
            add
            {
                _builtInTag += value;
                _builtInTagSubclassed++;
            }
            // Removing a handler lowers the counter; when it reaches exactly zero, the native
            // built-in tag callback on this cell's handle is reset to null. The counter is not
            // clamped, so it goes below zero when a handler that was never added is removed, and
            // the callback is then left in place.
            remove
            {
                _builtInTag -= value;
                _builtInTagSubclassed--;
                if (_builtInTagSubclassed == 0)
                {
                    // Reading Handle forces the control's window to be created if it does not
                    // exist yet. HandleRef keeps this cell alive until the native call returns.
                    NativeMethods.L_DispContainerSetBuiltInTagCallBack(new HandleRef(this, Handle), null, null);
                }
            }
        }
        
        /// <summary>
        /// Raises the BuiltInTag event.
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">A MedicalViewerBuiltInTagEventArgs that contains the event data</param>
        public void raise_BuiltInTag(object sender, MedicalViewerBuiltInTagEventArgs e)
        {
            // Public entry point that raises BuiltInTag from outside the class.
            raise__builtInTag(sender, e);
        }

        /// <summary>
        /// Internal backing event for subcell selection changes, which
        /// SelectedSubCellChangedCallback raises; handlers live in bvu.
        /// </summary>
        internal event EventHandler<MedicalViewerActiveSubCellChangedEventArgs> _selectedSubCellChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                bvu = (EventHandler<MedicalViewerActiveSubCellChangedEventArgs>)System.Delegate.Combine(bvu, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                bvu = (EventHandler<MedicalViewerActiveSubCellChangedEventArgs>)System.Delegate.Remove(bvu, value);
            }
        }

        protected void raise__selectedSubCellChanged(object value0, MedicalViewerActiveSubCellChangedEventArgs value1)
        {
            if (bvu != null)
            {
                bvu(value0, value1);
            }
        }

        /// <summary>
        /// Occurs when the current subcell is changed.
        /// </summary>
        public event EventHandler<MedicalViewerActiveSubCellChangedEventArgs>  SelectedSubCellChanged
        {
            // Counts subscribers in the same way as BuiltInTag.
            add
            {
                _selectedSubCellChanged += value;
                _selectedSubCellChangedSubclassed++;
            }
            remove
            {
                _selectedSubCellChanged -= value;
                _selectedSubCellChangedSubclassed--;
                // When the last counted subscriber is removed, the native selected-subcell
                // callback is cleared, so the native code stops calling
                // SelectedSubCellChangedCallback. This counter is not clamped at zero either.
                if (_selectedSubCellChangedSubclassed == 0)
                {
                    NativeMethods.L_DispContainerSetSelectedSubCellChangedCallBack(new HandleRef(this, Handle), null, null);
                }
            }
        }

        /// <summary>
        /// Occurs when the current subcell is changed.
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">A MedicalViewerActiveSubCellChangedEventArgs that contains the event data</param>
        public void raise_SelectedSubCellChanged(object sender, MedicalViewerActiveSubCellChangedEventArgs e)
        {
            // Public wrapper that lets code outside the class raise SelectedSubCellChanged.
            raise__selectedSubCellChanged(sender, e);
        }

        /// <summary>
        /// Backing event for probe tool text updates; handlers live in bvv.
        /// </summary>
        event EventHandler<MedicalViewerProbeToolTextChangedEventArgs> _probeToolTextChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                bvv = (EventHandler<MedicalViewerProbeToolTextChangedEventArgs>)System.Delegate.Combine(bvv, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                bvv = (EventHandler<MedicalViewerProbeToolTextChangedEventArgs>)System.Delegate.Remove(bvv, value);
            }
        }

        protected void raise__probeToolTextChanged(object value0, MedicalViewerProbeToolTextChangedEventArgs value1)
        {
            if (bvv != null)
            {
                bvv(value0, value1);
            }
        }

        /// <summary>Occurs when the probe tool measurements changed while moving the mouse around.</summary>
        public event EventHandler<MedicalViewerProbeToolTextChangedEventArgs>  ProbeToolTextChanged
        {
            // Unlike the counted events, subscribing and unsubscribing here only forward to the
            // private event and make no native call.
            add
            {
                _probeToolTextChanged += value;
            }
            remove
            {
                _probeToolTextChanged -= value;
            }
        }
        
        /// <summary>
        /// Occurs when the measurement text is changed.
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">A MedicalViewerProbeToolTextChangedEventArgs that contains the event data</param>
        public void raise_ProbeToolTextChanged(object sender, MedicalViewerProbeToolTextChangedEventArgs e)
        {
            // Public wrapper that raises ProbeToolTextChanged through the protected raise__
            // method.
            raise__probeToolTextChanged(sender, e);
        }

        /// <summary>
        /// Internal backing event for MPR polygon creation, stored in bvw. No public event in this
        /// class wraps it.
        /// </summary>
        internal event EventHandler<MedicalViewerMPRPolygonEventsArgs> _MPRPolygonCreated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                bvw = (EventHandler<MedicalViewerMPRPolygonEventsArgs>)System.Delegate.Combine(bvw, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                bvw = (EventHandler<MedicalViewerMPRPolygonEventsArgs>)System.Delegate.Remove(bvw, value);
            }
        }

        protected void raise__MPRPolygonCreated(object value0, MedicalViewerMPRPolygonEventsArgs value1)
        {
            if (bvw != null)
            {
                bvw(value0, value1);
            }
        }

        /// <summary>
        /// Internal backing event for MPR polygon clicks, stored in bvx. No public event wraps it.
        /// </summary>
        internal event EventHandler<MedicalViewerMPRPolygonClickedEventsArgs> _MPRPolygonClicked
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                bvx = (EventHandler<MedicalViewerMPRPolygonClickedEventsArgs>)System.Delegate.Combine(bvx, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                bvx = (EventHandler<MedicalViewerMPRPolygonClickedEventsArgs>)System.Delegate.Remove(bvx, value);
            }
        }

        protected void raise__MPRPolygonClicked(object value0, MedicalViewerMPRPolygonClickedEventsArgs value1)
        {
            if (bvx != null)
            {
                bvx(value0, value1);
            }
        }

        /// <summary>
        /// Backing event for designer creation; handlers live in bvy.
        /// </summary>
        event EventHandler<MedicalViewerDesignerCreatedEventArgs> _designerCreated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                bvy = (EventHandler<MedicalViewerDesignerCreatedEventArgs>)System.Delegate.Combine(bvy, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                bvy = (EventHandler<MedicalViewerDesignerCreatedEventArgs>)System.Delegate.Remove(bvy, value);
            }
        }

        protected void raise__designerCreated(object value0, MedicalViewerDesignerCreatedEventArgs value1)
        {
            if (bvy != null)
            {
                bvy(value0, value1);
            }
        }

        /// <summary>
        /// Backing event for the start of annotation drawing; handlers live in bvz.
        /// </summary>
        event EventHandler<MedicalViewerDrawingAnnotationsEventArgs> _startDrawingAnnotation
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                bvz = (EventHandler<MedicalViewerDrawingAnnotationsEventArgs>)System.Delegate.Combine(bvz, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                bvz = (EventHandler<MedicalViewerDrawingAnnotationsEventArgs>)System.Delegate.Remove(bvz, value);
            }
        }

        protected void raise__startDrawingAnnotation(object value0, MedicalViewerDrawingAnnotationsEventArgs value1)
        {
            if (bvz != null)
            {
                bvz(value0, value1);
            }
        }

        /// <summary>
        /// Occurs when the DesignerCreated.
        /// </summary>
        public event EventHandler<MedicalViewerDesignerCreatedEventArgs>  DesignerCreated
        {
            // Forwards straight to _designerCreated, with no counter and no native callback
            // involved.
            add
            {
                _designerCreated += value;
            }
            remove
            {
                _designerCreated -= value;
            }
        }
        
        /// <summary>
        /// Occurs when the DesignerCreated.
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">A MedicalViewerDesignerCreatedEventArgs that contains the event data</param>
        public void raise_DesignerCreated(object sender, MedicalViewerDesignerCreatedEventArgs e)
        {
            raise__designerCreated(sender, e);
        }

        /// <summary>Occurs when the Medical Viewer just start drawing a new annotation.</summary>
        public event EventHandler<MedicalViewerDrawingAnnotationsEventArgs>  StartDrawingAnnotation
        {
            // Forwards straight to _startDrawingAnnotation, with no counter and no native callback
            // involved.
            add
            {
                _startDrawingAnnotation += value;
            }
            remove
            {
                _startDrawingAnnotation -= value;
            }
        }
        
        /// <summary>
        /// Occurs when the DrawingAnnotations.
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">A MedicalViewerDrawingAnnotationsEventArgs that contains the event data</param>
        public void raise_StartDrawingAnnotation(object sender, MedicalViewerDrawingAnnotationsEventArgs e)
        {
            raise__startDrawingAnnotation(sender, e);
        }

        /// <summary>
        /// Runs after an object is added to Synchronization. The check for a count of exactly 1
        /// means that only the first object added to an empty collection calls Synchronize with
        /// this cell; later additions are stored without that call.
        /// </summary>
        internal void SynchronizationObjectAdded(object sender, RasterCollectionEventArgs<MedicalViewerSynchronizationObject> e)
        {
            if (Synchronization._objects.Count == 1)
                e.Item.Synchronize(this);
        }

        /// <summary>
        /// Runs after an object is removed. UnSynchronize is called only when the removal leaves
        /// the collection empty, which mirrors the first-object rule in SynchronizationObjectAdded.
        /// </summary>
        internal void SynchronizationObjectRemoved(object sender, RasterCollectionEventArgs<MedicalViewerSynchronizationObject> e)
        {
            if (Synchronization._objects.Count == 0)
                e.Item.UnSynchronize(this);
        }

        /// <summary>
        /// Internal DragDrop handler that CellDragDrop attaches. It turns the Windows Forms
        /// arguments into cell-aware arguments and raises CellDragDrop.
        /// </summary>
        internal void OnCellDragDrop(object sender, DragEventArgs args)
        {
            MedicalViewerDragEventArgs cellArgs = GetCellArgs(sender, args);
            raise_CellDragDrop(sender, cellArgs);
        }

        /// <summary>
        /// Internal DragOver handler that CellDragOver attaches. It is invoked repeatedly while the
        /// drag moves over the cell.
        /// </summary>
        internal void OnCellDragOver(object sender, DragEventArgs args)
        {
            MedicalViewerDragEventArgs cellArgs = GetCellArgs(sender, args);
            raise_CellDragOver(sender, cellArgs);
        }

        /// <summary>
        /// Builds cell-aware drag arguments. The cell index is this cell's position in the parent
        /// viewer's Cells, or 0 when the cell has no parent viewer. The subcell index comes from a
        /// native hit test at the mouse position.
        /// </summary>
        private unsafe MedicalViewerDragEventArgs GetCellArgs(object sender, DragEventArgs args)
        {
            int cellIndex;
            if (_parentViewer != null)
            {
                cellIndex = _parentViewer.Cells.IndexOf(this);
            }
            else
            {
                cellIndex = 0;
            }
            int subCellIndex;
            // DragEventArgs reports X and Y in screen coordinates, so they have to be converted to
            // client coordinates before the hit test. For example, a cell whose client origin is
            // at screen (100, 50) maps a drop at (130, 80) to client (30, 30).
            Point mouseScreenCoord = new Point(args.X, args.Y);
            Point mouseClientCoord = PointToClient(mouseScreenCoord);

            // The native layer decides which subcell lies under the converted point.
            subCellIndex = NativeMethods.GetSubCell(this.Handle, mouseClientCoord.X, mouseClientCoord.Y);

            // The original screen X and Y, the data, the key state and the effects are passed
            // through unchanged, so handlers can set the effect as they would for a plain drag
            // event.
            return new MedicalViewerDragEventArgs(this, cellIndex, subCellIndex, args.Data, args.KeyState, args.X, args.Y, args.AllowedEffect, args.Effect);
        }

        /// <summary>
        /// Backing event for cell drops; handlers live in bwa, which the CellDragDrop remove
        /// accessor checks for null.
        /// </summary>
        event EventHandler<MedicalViewerDragEventArgs> _cellDragDrop
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                bwa = (EventHandler<MedicalViewerDragEventArgs>)System.Delegate.Combine(bwa, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                bwa = (EventHandler<MedicalViewerDragEventArgs>)System.Delegate.Remove(bwa, value);
            }
        }

        protected void raise__cellDragDrop(object value0, MedicalViewerDragEventArgs value1)
        {
            if (bwa != null)
            {
                bwa(value0, value1);
            }
        }

        /// <summary>
        /// Backing event for cell drag-over; handlers live in bwb, which the CellDragOver remove
        /// accessor checks for null.
        /// </summary>
        event EventHandler<MedicalViewerDragEventArgs> _cellDragOver
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                bwb = (EventHandler<MedicalViewerDragEventArgs>)System.Delegate.Combine(bwb, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                bwb = (EventHandler<MedicalViewerDragEventArgs>)System.Delegate.Remove(bwb, value);
            }
        }

        protected void raise__cellDragOver(object value0, MedicalViewerDragEventArgs value1)
        {
            if (bwb != null)
            {
                bwb(value0, value1);
            }
        }

        /// <summary>
        /// Occurs when the DragDrop.
        /// </summary>
        public event EventHandler<MedicalViewerDragEventArgs> CellDragDrop
        {
            add
            {
                _cellDragDrop += value;
                // The internal DragDrop handler is attached once, while any handler is
                // subscribed, so each subscriber runs once per drop.
                DragDrop -= new DragEventHandler(OnCellDragDrop);
                DragDrop += new DragEventHandler(OnCellDragDrop);
            }
            remove
            {
                _cellDragDrop -= value;
                // Once the last handler has been removed, bwa is null and the internal DragDrop
                // handler is detached, so drops no longer trigger a native hit test.
                if (bwa == null)
                    DragDrop -= new DragEventHandler(OnCellDragDrop);
            }
        }
        
        /// <summary>
        /// Occurs when the DragDrop.
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">A MedicalViewerDragEventArgs that contains the event data</param>
        public void raise_CellDragDrop(object sender, MedicalViewerDragEventArgs e)
        {
            // Public wrapper that raises CellDragDrop with prepared arguments.
            raise__cellDragDrop(sender, e);
        }

        /// <summary>
        /// Occurs when the DragOver.
        /// </summary>
        public event EventHandler<MedicalViewerDragEventArgs> CellDragOver
        {
            add
            {
                _cellDragOver += value;
                // The internal DragOver handler is attached once, while any handler is
                // subscribed, so each subscriber runs once per move.
                DragOver -= new DragEventHandler(OnCellDragOver);
                DragOver += new DragEventHandler(OnCellDragOver);
            }
            remove
            {
                _cellDragOver -= value;
                // Once bwb is null, the internal DragOver handler is detached.
                if (bwb == null)
                    DragOver -= new DragEventHandler(OnCellDragOver);
            }
        }
        
        /// <summary>
        /// Occurs when the DragOver.
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">A MedicalViewerDragEventArgs that contains the event data</param>
        public void raise_CellDragOver(object sender, MedicalViewerDragEventArgs e)
        {
            // Public wrapper that raises CellDragOver with prepared arguments.
            raise__cellDragOver(sender, e);
        }

        /// <summary>
        /// Backing event for the spy glass, raised from SpyGlassStartedCallback; handlers live in
        /// bwc.
        /// </summary>
        event EventHandler<MedicalViewerSpyGlassStartedEventArgs> _spyGlassStarted
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                bwc = (EventHandler<MedicalViewerSpyGlassStartedEventArgs>)System.Delegate.Combine(bwc, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                bwc = (EventHandler<MedicalViewerSpyGlassStartedEventArgs>)System.Delegate.Remove(bwc, value);
            }
        }

        protected void raise__spyGlassStarted(object value0, MedicalViewerSpyGlassStartedEventArgs value1)
        {
            if (bwc != null)
            {
                bwc(value0, value1);
            }
        }

        /// <summary>Occurs right before the spy glass is displayed.</summary>
        public event EventHandler<MedicalViewerSpyGlassStartedEventArgs> SpyGlassStarted
        {
            add
            {
                _spyGlassStarted += value;
                // Counts subscribers in the same way as BuiltInTag.
                _spyGlassStartedSubclassed++;
            }
            remove
            {
                _spyGlassStarted -= value;
                _spyGlassStartedSubclassed--;
                // When the counter reaches exactly zero, the native spy glass callback is cleared,
                // so SpyGlassStartedCallback is no longer invoked.
                if (_spyGlassStartedSubclassed == 0)
                {
                    NativeMethods.L_DispContainerSetSpyGlassStartedCallBack(new HandleRef(this, Handle), null, null);
                }
            }
        }

        /// <summary>
        /// Occurs right before the spy glass is displayed.
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">A MedicalViewerSpyGlassStartedEventArgs that contains the event data</param>
        public void raise_SpyGlassStarted(object sender, MedicalViewerSpyGlassStartedEventArgs e)
        {
            // Public wrapper that raises SpyGlassStarted. Called directly, it does not copy
            // anything back to a native bitmap.
            raise__spyGlassStarted(sender, e);
        }

        /// <summary>
        /// Backing event for window level changes; handlers live in bwd.
        /// </summary>
        event EventHandler<MedicalViewerChangingWindowLevelEventArgs> _changingWindowLevel
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                bwd = (EventHandler<MedicalViewerChangingWindowLevelEventArgs>)System.Delegate.Combine(bwd, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                bwd = (EventHandler<MedicalViewerChangingWindowLevelEventArgs>)System.Delegate.Remove(bwd, value);
            }
        }

        protected void raise__changingWindowLevel(object value0, MedicalViewerChangingWindowLevelEventArgs value1)
        {
            if (bwd != null)
            {
                bwd(value0, value1);
            }
        }

        /// <summary>
        /// Occurs when the window level is being changed.
        /// </summary>
        public event EventHandler<MedicalViewerChangingWindowLevelEventArgs> ChangingWindowLevel
        {
            add
            {
                _changingWindowLevel += value;
                _changingWindowLevelSubClassed++;
            }
            remove
            {
                _changingWindowLevel -= value;
                _changingWindowLevelSubClassed--;
                // Clamps the counter, so extra removals leave it at 0 rather than negative. With
                // the clamp, the native call below also runs on every removal made while no
                // handlers are counted.
                if (_changingWindowLevelSubClassed < 0)
                {
                    _changingWindowLevelSubClassed = 0;
                }
                if (_changingWindowLevelSubClassed == 0)
                {
                    // Clears the native changing-window-level callback on this cell's handle.
                    NativeMethods.L_DispContainerSetChangingWindowLevelCallBack(new HandleRef(this, Handle), null, null);
                }
            }
        }

        /// <summary>
        /// Raises the ChangingWindowLevel event.
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">A MedicalViewerChangingWindowLevelEventArgs that contains the event data</param>
        public void raise_ChangingWindowLevel(object sender, MedicalViewerChangingWindowLevelEventArgs e)
        {
            raise__changingWindowLevel(sender, e);
        }

        /// <summary>
        /// Backing event for custom annotation data requests; handlers live in bwe.
        /// </summary>
        event EventHandler<MedicalViewerCustomAnnotationArgs> _customAnnotationDataRequested
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                bwe = (EventHandler<MedicalViewerCustomAnnotationArgs>)System.Delegate.Combine(bwe, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                bwe = (EventHandler<MedicalViewerCustomAnnotationArgs>)System.Delegate.Remove(bwe, value);
            }
        }

        protected void raise__customAnnotationDataRequested(object value0, MedicalViewerCustomAnnotationArgs value1)
        {
            if (bwe != null)
            {
                bwe(value0, value1);
            }
        }

        /// <summary>
        /// Occurs right before the custom object tag is used.
        /// </summary>
        public event EventHandler<MedicalViewerCustomAnnotationArgs> CustomAnnotationDataRequested
        {
            add
            {
                // The counter is raised before the handler is combined. No native callback is
                // touched on add or on remove.
                _customAnnotationDataRequestedSubClassed++;
                _customAnnotationDataRequested += value;
            }
            remove
            {
                _customAnnotationDataRequested -= value;
                _customAnnotationDataRequestedSubClassed--;
                // Clamped at 0 in the same way as the ChangingWindowLevel counter.
                if (_customAnnotationDataRequestedSubClassed < 0)
                {
                    _customAnnotationDataRequestedSubClassed = 0;
                }
            }
        }

        /// <summary>
        /// Raises the CustomAnnotationDataRequested event.
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">A MedicalViewerCustomAnnotationArgs that contains the event data</param>
        public void raise_CustomAnnotationDataRequested(object sender, MedicalViewerCustomAnnotationArgs e)
        {
            raise__customAnnotationDataRequested(sender, e);
        }

        #endregion

        #region Save/Load Annotation

        /// <summary>
        ///  Saves the annotation objects of all subcells to a multi-page file.
        /// </summary>
        public void SaveAnnotations(string fileName)
        {
            // A null _subCells marks a cell without per-subcell annotation containers, and saving
            // is refused with an exception.
            if (_subCells == null)
            {
                throw new Exception("Saving annotation is not supported using this class");
            }

            AnnContainer[] arr;
            MedicalViewerSubCell subcell;
            AnnCodecs codecs = new AnnCodecs();

            // Builds one page per subcell in subcell order, so page n of the file holds subcell
            // n-1's annotations. Loading with LoadAnnotations relies on this order.
            arr = new AnnContainer[_subCells.Count];

            for (int index = 0; index < _subCells.Count; index++)
            {
                subcell = _subCells[index];
                arr[index] = subcell._container;
            }

            // With zero subcells nothing is written, so no file is produced.
            if (_subCells.Count != 0)
            {
                codecs.Save(fileName, arr, AnnCodecsFormat.Multipage);
            }
        }

        /// <summary>
        ///  Loads annotation from a file to the cell, if the file loaded is a multi-page file, will load the same number of pages as subcells up to the subcell count.
        /// </summary>
        public void LoadAnnotations(string fileName)
        {
            // -1 selects the load-into-all-subcells path, and page numbering starts at 1, so the
            // first page goes to subcell 0.
            SubCell_LoadAnnotations(fileName, -1, 1);
        }

        /// <summary>
        /// subCellIndex -1 loads every subcell from consecutive pages, -2 stands for the active
        /// subcell, and any other value loads one page into that subcell. startPage is 1-based.
        /// </summary>
        internal unsafe void SubCell_LoadAnnotations(string fileName, int subCellIndex, int startPage)
        {
            if (subCellIndex == -2)
            {
                subCellIndex = Base_ActiveSubCell;
            }

            int index;
            AnnContainer[] objectContainers;
            AnnContainer container = null;
            AnnCodecs codecs = new AnnCodecs();

            // When the file exists but has fewer pages than startPage, the method returns before
            // any container is cleared, so existing annotations survive. For example, startPage 3
            // on a 2-page file changes nothing.
            if (File.Exists(fileName))
            {
                AnnCodecsInformation info = new AnnCodecsInformation();

                codecs.GetInformation(fileName, info);
                if (info.Pages < startPage)
                {
                    return;
                }
            }

            if (subCellIndex != -1)
            {
                container = _subCells[subCellIndex]._container;

                // Deselects the current object before the container is emptied, so the selection
                // does not point at an object that is about to be removed.
                if (_subCells[subCellIndex].SelectedObject != null)
                {
                    _subCells[subCellIndex].SelectObject(_subCells[subCellIndex].SelectedObject, false);
                }

                container.Objects.Clear();
                
                for (index = container.Objects.Count - 1; index >= 0; index--)
                {
                    AnnObject annobj = container.Objects[index];
                    container.Objects.RemoveAt(index);
                    PrivateUtilities.CallDispose(annobj);
                }
                // Loads only page startPage into the existing container, which keeps the subcell's
                // own container object.
                codecs.Load(fileName, container, startPage);
            }
            else
            {
                // Loads every page. At most min(subcell count, page count) subcells are visited.
                objectContainers = codecs.Load(fileName);
                int index2 = 0;
                int num = objectContainers.Length;
                int num2 = _subCells.Count < num ? _subCells.Count : num;
                for (index = 0; index < num2; index++)
                {
                    _subCells[index]._container.Transform.Clone();
                    if (_subCells[index].SelectedObject != null)
                    {
                        // Ends any active designer edit on a subcell that has a selected object
                        // before its objects are replaced.
                        EndEditDesigner(index);
                    }
                    // Stops once the page index would pass the end of the file. For example, with
                    // 3 subcells, 3 pages and startPage 2, subcell 0 gets page 2, subcell 1 gets
                    // page 3, and subcell 2 hits this break and keeps its annotations.
                    if (index + startPage > objectContainers.Length)
                    {
                        break;
                    }
                    container = objectContainers[index + startPage - 1];
                    // The loaded objects are copied to an array before the subcell's own objects
                    // are removed and disposed. They are then added to the subcell's container,
                    // which moves them from the loaded container into the cell.
                    AnnObject[] array = new AnnObject[container.Objects.Count];
                    container.Objects.CopyTo(array, 0);
                    for (index2 = _subCells[index]._container.Objects.Count - 1; index2 >= 0; index2--)
                    {
                        AnnObject annobj = _subCells[index]._container.Objects[index2];
                        _subCells[index]._container.Objects.RemoveAt(index2);
                        PrivateUtilities.CallDispose(annobj);
                    }
                    for (index2 = 0; index2 < array.Length; index2++)
                    {
                        _subCells[index]._container.Objects.Add(array[index2]);
                    }
                }
                // Disposes every loaded container, including pages that were never assigned to a
                // subcell.
                for (index2 = 0; index2 < objectContainers.Length; index2++)
                {
                    PrivateUtilities.CallDispose(objectContainers[index2]);
                }
            }
            // While _beginUpdate is set, the native annotation update is skipped, but the managed
            // refresh below still runs.
            if (!_beginUpdate)
            {
                NativeMethods.UpdateNetAnnotation(this.Handle);
            }
            RefreshAnnotation();
        }

        #endregion

        #region Rotate Annotation Functions
        /// <summary>
        /// Rotate the annotation contained in the Cell 
        /// </summary>
        public void RotateAnnotationContainer(double angle)
        {
            // Rotates each subcell's annotations by the same angle through the per-subcell method.
            for (int i = 0; i < _subCells.Count; i++)
            {
                SubCell_RotateAnnotationContainer(angle, i);
            }
        }

        /// <summary>
        /// Rounds angle to the nearest integer, with halves rounded away from zero, and requires a
        /// multiple of 90; for example 89.6 becomes 90, while 45 throws. Negative angles are
        /// shifted by 360, so -90 becomes 270. -1 means all subcells and -2 means the active
        /// subcell.
        /// </summary>
        internal void SubCell_RotateAnnotationContainer(double angle, int subCellIndex)
        {
            int angleTemp;

            if (angle < 0)
                angleTemp = (int)(angle - 0.5);
            else
                angleTemp = (int)(angle + 0.5);

            int usedAngle = angleTemp;

            // C# integer division truncates toward zero, so this expression is the remainder of
            // angleTemp divided by 90. For -90 it gives -90 - (-1 * 90) = 0, so the value is
            // accepted.
            if (angleTemp - angleTemp / 90 * 90 != 0)
            {
                throw new Exception("Angle value must be a multiple of 90");
            }
            else
            {
                if (angleTemp < 0)
                    usedAngle = angleTemp + 360;
            }
            // Validation runs before this branch, so an invalid angle throws even when every
            // subcell is requested.
            if (subCellIndex == -1)
            {
                RotateAnnotationContainer(angle);
                return;
            }
            else if (subCellIndex == -2)
            {
                subCellIndex = Base_ActiveSubCell;
            }
            // Moves the containers for the normalized angle before any object is rotated. For 180,
            // this is the only change made.
            MoveContainersToCenter(subCellIndex, usedAngle);
            if (usedAngle != 180)
            {
                AnnContainer rotatedContainer = _subCells[subCellIndex]._container;
                // The pivot is the center of the container bounds in pixels, for example (256,
                // 256) for a 512 by 512 container.
                AnnPoint rotationOrigin = new AnnPoint(rotatedContainer.Bounds.Width * 0.5f, rotatedContainer.Bounds.Height * 0.5f, AnnUnit.Pixel);
                foreach (AnnObject annObject in rotatedContainer.Objects)
                {
                    // Each object is rotated by 90 degrees about that center, whatever nonzero
                    // multiple of 90 other than 180 was requested.
                    annObject.Rotate(90f, rotationOrigin);
                    // With _maintainTextOrientation on, objects that carry text are turned back by
                    // 90 degrees about their own origin. Their position follows the rotation, but
                    // the text stays upright.
                    if (_maintainTextOrientation && AnnotationHasText(annObject))
                    {
                        AnnTransformer transformer = new AnnTransformer(rotatedContainer.UnitConverter, annObject.Transform);
                        AnnPoint origin = annObject.Origin;

                        // The origin is converted to physical coordinates through the container's
                        // unit converter and the object's own transform before it is used as the
                        // pivot.
                        AnnPoint physicalPoint = transformer.PointToPhysical(origin);

                        annObject.Rotate(-90f, physicalPoint);
                    }
                }
                RefreshAnnotation();
            }
        }

        /// <summary>
        /// Reverse the annotation contained in the Cell 
        /// </summary>
        public void ReverseAnnotationContainer()
        {
            // Applies the per-subcell reverse to each subcell in turn.
            for (int i = 0; i < _subCells.Count; i++)
            {
                SubCell_ReverseAnnotationContainer(i);
            }
        }

        /// <summary>
        /// Flip the annotation contained in the Cell horizontally
        /// </summary>
        public void FlipAnnotationContainer()
        {
            // Applies the per-subcell flip to each subcell in turn, passing false as the second
            // argument.
            for (int i = 0; i < _subCells.Count; i++)
            {
                SubCell_FlipAnnotationContainer(i, false);
            }
        }
        #endregion
    }
}
