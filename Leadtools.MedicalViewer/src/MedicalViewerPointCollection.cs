namespace Leadtools.MedicalViewer
{
   using System;
   using System.Collections.Generic;
   using System.Runtime.InteropServices;

   using Leadtools.Drawing;
   using System.Drawing;

   /// <summary>
   /// Provides functionality and storage for a collection of points.
   /// </summary>
   /// <typeparam name="T">Point structure holding the points.</typeparam>
   /// <remarks>
   /// <para>
   /// Use this class to store <see cref="PointF"/>s, which can be used to define a region or any other functionality 
   /// that handles two dimensional flat points.
   /// </para>
   /// </remarks>
   [System.Reflection.DefaultMember("Item")]
   public class MedicalViewerPointCollection<T> : RasterCollection<PointF>
   {
      #region Public Properties

      /// <summary>
      /// Holds the IndexOf result computed before the most recent Add, Insert or Remove; that
      /// result is -1 when the point was absent.
      /// </summary>
      internal int Index;
      #endregion

      #region Public Methods

      [return: MarshalAs(UnmanagedType.U1)]
      public override bool Remove(PointF item)
      {
         // The index is captured before removal, since the item no longer exists afterwards.
         Index = this.IndexOf(item);
         return base.Remove(item);
      }

      public override void RemoveAt(int index)
      {
         base.RemoveAt(index);
      }

      public override void Add(PointF item)
      {
         // On Add the index is taken before appending, so it is -1 unless an equal point is
         // already present.
         Index = this.IndexOf(item);
         base.Add(item);
      }

      public override void Insert(int index, PointF item)
      {
         Index = this.IndexOf(item);
         base.Insert(index, item);
      }
      #endregion
   }
}
