namespace Leadtools.MedicalViewer
{
   using System.Runtime.InteropServices;

   /// <summary>
   /// A cell representing a result of using an MPR polygon.
   /// </summary>
   /// <remarks>
   /// <para>
   /// When using the <see cref="MedicalViewerMPRPolygon"/> utility to define a user-defined path to 
   /// reformat an image volume, the result of using this utility is a panoramic image.
   /// This class represents such a cell, where image information will be stored.
   /// </para>
   /// </remarks>
   public class MedicalViewerPanoramicCell : MedicalViewerCell
   {
      #region Fields

      MedicalViewerMPRPolygon _polygon;
      int _polylineIndex;
      #endregion
      #region Constructor
      /// <summary>
      /// Creates a new instance of the <b>MedicalViewerPanoramicCell</b> class.
      /// </summary>
      public MedicalViewerPanoramicCell()
      {
      }

      /// <summary>
      /// Creates a new instance of the <b>MedicalViewerPanoramicCell</b> class using the specified polygon.
      /// </summary>
      /// <param name="polygon">The <see cref="MedicalViewerMPRPolygon"/> utility used to create this cell.</param>
      public MedicalViewerPanoramicCell(MedicalViewerMPRPolygon polygon)
      {
         // If linking to the polygon throws, the cell disposes itself so that a half-built
         // instance does not keep resources.
         bool res = false;
         try
         {
            _polygon = polygon;
            // The link goes both ways; DisposeManaged clears the polygon's back-reference.
            polygon.PanoramicRepresentation = this;
            res = true;
         }
         finally
         {
            if (!res)
               base.Dispose(true);
         }
      }
      #endregion

      #region Private Methods
      /// <summary>
      /// Breaks the polygon's back-reference to this cell before dropping the field.
      /// </summary>
      void DisposeManaged()
      {
         if (_polygon != null)
         {
            _polygon.PanoramicRepresentation = null;
         }
         _polygon = null;
      }

      void DisposeUnManaged()
      {
      }
      #endregion
      #region Public Properties

      /// <summary>
      /// Gets the <see cref="MedicalViewerMPRPolygon"/> utility used to create this cell.
      /// </summary>
      public MedicalViewerMPRPolygon Polygon
      {
         get
         {
            return _polygon;
         }
         // The setter does not update the polygon's PanoramicRepresentation, so the two links can
         // drift apart.
         set
         {
            _polygon = value;
         }
      }
      #endregion
      #region Overrides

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
      #endregion
   }
}
