namespace Leadtools.MedicalViewer
{
   using System;
   using System.Runtime.InteropServices;

   /// <summary>
   /// Provides functionality for a multi-planar reformatting cell (MPR).
   /// </summary>
   /// <remarks>
   /// <para>
   /// Multi-planar reformatting (MPR) is used to view images from any point in the view-lattice 
   /// coordinates. Creating this cell type allows loading a volume and reformat it in the direction of the user.
   /// </para>
   /// </remarks>
   public partial class MedicalViewerMPRCell : MedicalViewerCell
   {
      bool _showSlabBoundaries;
      bool _distinguishMPRByColor;
      bool _showCrossHair;
      bool _slabIsEnabled;
      object _control3DHolder;

      /// <summary>
      /// Native thunk owned by this cell; DisposeUnManaged releases it and sets the field to null
      /// so a second dispose does nothing.
      /// </summary>
      unsafe MedicalViewerMPRCellThunk* _thunk;
      /// <summary>
      /// Calls into the native API with this control's window handle, so it can run only once a
      /// handle exists.
      /// </summary>
      internal unsafe void Initialize()
      {
         Module1.APIInit((HWND__*)Handle.ToPointer());
      }

      #region Overrides

      /// <summary>
      /// Native initialization must come before base.OnHandleCreated so that handlers of the
      /// HandleCreated event already see an initialized native cell.
      /// </summary>
      protected override void OnHandleCreated(EventArgs e)
      {
         Initialize();
         base.OnHandleCreated(e);
      }

      /// <summary>
      /// Cell data is freed before the thunk, then the thunk is released and set to null so a
      /// repeated call skips it.
      /// </summary>
      private unsafe void DisposeUnManaged()
      {
         FreeCellData();

         // Free the unmanaged thunk
         MedicalViewerMPRCellThunk* thunk = _thunk;
         if (thunk != null)
         {
            Module1.boc((an*)thunk);
            Module1.delete((void*)thunk);

            _thunk = null;
         }
      }

      #endregion

      #region Public Properties

      /// <summary>
      /// Gets or sets a value indicating whether to show the boundaries of the slab viewing.
      /// </summary>
      /// <remarks>
      /// Slab viewing allows to specify a value above the current slice or below it to create 
      /// a slab image that have the combined values between the current slice and this value.
      /// </remarks>
      public unsafe bool ShowSlabBoundaries
      {
         // The getter reads the native slab-enabled state and caches it; it returns whether slab
         // is enabled, not the value last passed to the setter.
         get
         {
            bool slabEnabled;

            slabEnabled = Module1.L_DispContainerIsSlabEnabled((HWND__*)this.Handle.ToPointer(), 0) != 0;
            _slabIsEnabled = slabEnabled;

            return slabEnabled;
         }
         // The setter caches the value in _slabIsEnabled, the same field the getter refreshes.
         set
         {
            _slabIsEnabled = value;

            // The native API expects an int flag: 1 for true, 0 for false.
            int ivalue = (value ? 1 : 0);

            Module1.L_DispContainerShowSlabBoundaries((HWND__*)this.Handle.ToPointer(), ivalue, 0);
         }
      }

      /// <summary>
      /// Gets or sets a value indicating whether to show the cross hair of the current cell.
      /// </summary>
      /// <remarks>
      /// Cross hair consists of a horizontal and a vertical lines in each cell that shows the
      /// current location.  This is useful when using two or more MPR cells to find the origin 
      /// of each cell represention.  Also, it can be used to find the MPR origin in the 3D model.
      /// </remarks>
      public unsafe bool ShowMPRCrossHair
      {
         // Returns the cached value only; a change made on the native side is not reflected here.
         get
         {
            return _showCrossHair;
         }
         set
         {
            _showCrossHair = value;

            int ivalue = (value ? 1 : 0);

            Module1.L_DispContainerShowMPRCrossHair((HWND__*)this.Handle.ToPointer(), 0, (uint)ivalue, 0);
         }
      }

      /// <summary>
      /// Gets or sets a value indicating whether each MPR cell will have a unique color 
      /// that distinguish it during the cut line when MPR intersects in different cells.
      /// </summary>
      public unsafe bool DistinguishMPRByColor
      {
         // Returns the cached value only, like ShowMPRCrossHair.
         get
         {
            return _distinguishMPRByColor;
         }
         set
         {
            _distinguishMPRByColor = value;

            int ivalue = (value ? 1 : 0);

            Module1.L_DispContainerSetMPRColor((HWND__*)this.Handle.ToPointer(), (uint)ivalue, 0);
         }
      }

      internal object Control3DHolder
      {
         get { return _control3DHolder; }
         set { _control3DHolder = value; }
      }
      #endregion
      #region Public Methods

      /// <see cref="MedicalViewerBaseCell.CanExecuteAction"/>
      [return: MarshalAs(UnmanagedType.U1)]
      public override bool CanExecuteAction(MedicalViewerActionType actionType)
      {
         // Allowed actions: every type from 0 through RotateAnnotation, StartUserAction through
         // Contour, the two fusion actions, and every value from StartUserMPRAction upward. The
         // ranges depend on the enum's numeric order.
         if ((actionType >= 0 && actionType <= MedicalViewerActionType.RotateAnnotation) ||
             (actionType >= MedicalViewerActionType.StartUserAction && actionType <= MedicalViewerActionType.Contour) ||
             (actionType == MedicalViewerActionType.FusionBrightness) ||
             (actionType == MedicalViewerActionType.FusionTranslucency) ||
             (actionType >= MedicalViewerActionType.StartUserMPRAction))
            return true;

         return false;
      }

      /// <summary>
      /// Native callback that wraps the request type in event args and raises MPRRequested; it
      /// always returns 1 regardless of what the handlers do.
      /// </summary>
      internal unsafe int MPRDataRequestedCallBack(uint uRequestType, void* pUserData)
      {
         MedicalViewerMPRRequestedEventArgs requested = new MedicalViewerMPRRequestedEventArgs((MedicalViewerMPRRequestType)uRequestType);
         raise_MPRRequested(this, requested);
         return 1;

      }

      private event EventHandler<MedicalViewerMPRRequestedEventArgs> _mprRequested;

      protected void raise__mprRequested(object sender, MedicalViewerMPRRequestedEventArgs e)
      {
         EventHandler<MedicalViewerMPRRequestedEventArgs> handler = _mprRequested;
         if (handler != null)
         {
            handler(sender, e);
         }
      }

      /// <summary>
      /// Occurs when MPR data is requested.
      /// </summary>
      internal event EventHandler<MedicalViewerMPRRequestedEventArgs> MPRRequested
      {
         // Same counting rule as the public events: the native MPR callback is cleared only when
         // the count reaches zero.
         add
         {
            _mprRequested += value;
            _mprRequestedSubclassed++;
         }
         remove
         {
            _mprRequested -= value;
            _mprRequestedSubclassed--;
            if (_mprRequestedSubclassed < 0)
            {
               _mprRequestedSubclassed = 0;
            }
            if (_mprRequestedSubclassed == 0)
            {
               unsafe
               {
                  Module1.L_SetMPRCallBack((HWND__*)Handle.ToPointer(), 0, 0);
               }
            }
         }
      }
      int _mprRequestedSubclassed;

      internal void raise_MPRRequested(object sender, MedicalViewerMPRRequestedEventArgs e)
      {
         raise__mprRequested(sender, e);
      }

      #endregion

      [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
      protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
         if (disposing)
         {
            try
            {
               DisposeManaged();
            }
            finally
            {
               base.Dispose(true);
            }
         }
         else
         {
            try
            {
               DisposeUnManaged();
            }
            finally
            {
               base.Dispose(false);
            }
         }
      }
   }
}
