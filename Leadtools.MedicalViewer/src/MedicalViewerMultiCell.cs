namespace Leadtools.MedicalViewer
{
   using System;
   using Leadtools.Annotations;

   /// <summary>
   /// Provides functionality for MedicalViewer's multi-cell.
   /// </summary>
   /// <remarks>
   /// <para>
   /// Multi-cell viewer can hold two or more image cells and provides functionality 
   /// for each one of them. For example, different views can applied to each cell
   /// such as 3x3 view, and operations can be performed for only the focused images,
   /// such as Rotation or annotation, etc.
   /// </para>
   /// </remarks>
   public partial class MedicalViewerMultiCell : MedicalViewerCell
   {
      #region Overrides

      /// <summary>
      /// Unlike the MPR cell, base handle creation runs before Initialize here.
      /// </summary>
      protected override void OnHandleCreated(EventArgs e)
      {
         base.OnHandleCreated(e);
         Initialize();
      }

      #endregion

      #region Constructor

      /// <summary>
      /// Creates a new instance of the <b>MedicalViewerMultiCell</b> using the specified image information.
      /// </summary>
      /// <param name="image">The image to be loaded to the cell,</param>
      public MedicalViewerMultiCell(RasterImage image) : base(image)
      {

      }

      public MedicalViewerMultiCell() : base(null, false)
      {

      }
      #endregion
   }
}
