namespace Leadtools.MedicalViewer
{
   using System;
   using System.Runtime.InteropServices;

   /// <summary>
   /// Provides functionality for MedicalViewer's main cell.
   /// </summary>
   public partial class MedicalViewerCell : MedicalViewerBaseCell
   {
      #region Events
      
      /// <summary>
      /// Occurs when the user clicks the dialog box button.
      /// </summary>
      public event EventHandler<MedicalViewerUIChangedEventArgs> UIChanged
      {
         // Each addition raises the subscriber count and each removal lowers it; the count is
         // clamped at zero so that removing a handler that was never added cannot drive it negative.
         add
         {
            _UIChanged += value;
            _UIChangedSubClassed++;
         }
         remove
         {
            _UIChanged -= value;
            _UIChangedSubClassed--;
            if (_UIChangedSubClassed < 0)
            {
               _UIChangedSubClassed = 0;
            }
            // The native UI-changed callback is cleared only when the last subscriber leaves, so
            // removing one of several handlers keeps notifications flowing to the rest.
            if (_UIChangedSubClassed == 0)
            {
               unsafe
               {
                  Module1.L_DispContainerSetUIChangedCallBack((HWND__*)Handle.ToPointer(), 0, 0);
               }
            }
         }
      }

      /// <summary>
      /// Public entry point that forwards to the protected raiser, so code outside the class
      /// hierarchy can fire UIChanged.
      /// </summary>
      public void raise_UIChanged(object sender, MedicalViewerUIChangedEventArgs e)
      {
         raise__UIChanged(sender, e);
      }

      /// <summary>
      /// Occurs when a plane cut line is selected.
      /// </summary>
      public event EventHandler<MedicalViewerPlaneCutLineEventArgs> PlaneCutLineClicked
      {
         // Same counting rule as UIChanged: the count never goes below zero, and the native
         // generator-clicked callback is detached only at zero.
         add
         {
            _planeCutLineClicked += value;
            _planeCutLineClickedSubClassed++;
         }
         remove
         {
            _planeCutLineClicked -= value;
            _planeCutLineClickedSubClassed--;
            if (_planeCutLineClickedSubClassed < 0)
            {
               _planeCutLineClickedSubClassed = 0;
            }
            if (_planeCutLineClickedSubClassed == 0)
            {
               unsafe
               {
                  Module1.L_DispContainerGeneratorClickedCallBack((HWND__*)Handle.ToPointer(), 0, 0);
               }
            }
         }
      }

      public void raise_PlaneCutLineClicked(object sender, MedicalViewerPlaneCutLineEventArgs e)
      {
         raise__planeCutLineClicked(sender, e);
      }
      
      /// <summary>
      /// Occurs when the user creates a region on the specified cell.
      /// </summary>
      public event EventHandler<MedicalViewerRegionCreatedEventArgs> RegionCreated
      {
         // Same counting rule as UIChanged: the native region callback is detached only once the
         // last RegionCreated handler is removed.
         add
         {
            _regionCreated += value;
            _regionCreatedSubclassed++;
         }
         remove
         {
            _regionCreated -= value;
            _regionCreatedSubclassed--;
            if (_regionCreatedSubclassed < 0)
            {
               _regionCreatedSubclassed = 0;
            }
            if (_regionCreatedSubclassed == 0)
            {
               unsafe
               {
                  Module1.L_DispContainerSetRegionCallBack((HWND__*)Handle.ToPointer(), 0, 0);
               }
            }
         }
      }

      public void raise_RegionCreated(object sender, MedicalViewerRegionCreatedEventArgs e)
      {
         raise__regionCreated(sender, e);
      }
      
      #endregion

      /// <summary>
      /// Managed cleanup runs only when disposing, unmanaged cleanup only from the finalizer path;
      /// base.Dispose runs in a finally so the base always releases its resources even if this
      /// class's cleanup throws.
      /// </summary>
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
