/*
 * Exposes the ActiveSubCellChanged event by handing subscriptions to add and remove helpers, and
 * splits disposal into managed or unmanaged cleanup, each followed by the base Dispose.
 */
namespace Leadtools.MedicalViewer
{
   using System;

   public partial class MedicalViewerMultiCell
   {
      #region Events

      /// <summary>
      /// Occurs when sub-cell active state has changed.
      /// </summary>
      public event EventHandler<MedicalViewerActiveSubCellChangedEventArgs> ActiveSubCellChanged
      {
         add

         {
            // The accessor keeps no state of its own; all subscription bookkeeping goes through
            // AddActiveSubCellChanged.
            AddActiveSubCellChanged(value);
         }
         remove
         {
            RemoveActiveSubCellChanged(value);
         }
      }

      public void raise_ActiveSubCellChanged(object sender, MedicalViewerActiveSubCellChangedEventArgs e)
      {
         raise__activeSubCellChanged(sender, e);
      }
      #endregion

      [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
      protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
      {
         if (disposing)
         {
            try
            {
               // If managed cleanup throws, the finally block still runs base.Dispose(true).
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
               // When disposing is false, only unmanaged cleanup runs here; the finally block
               // still calls base.Dispose(false).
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
