/*
 * Holds what a drawing-annotations notification reports: the sub-cell index, the annotation object
 * and container, and an action type. All four values are fixed by the constructor and exposed
 * through read-only properties.
 */
using System;

using Leadtools.Annotations;

namespace Leadtools.MedicalViewer
{
   public class MedicalViewerDrawingAnnotationsEventArgs : EventArgs
   {
      private int _subCellIndex;
      AnnContainer _container;
      AnnObject _object;
      MedicalViewerActionType _type;
      /// <summary>
      /// The parameter order differs from the field order: the object comes second and the
      /// container comes last.
      /// </summary>
      public MedicalViewerDrawingAnnotationsEventArgs(int subCellIndex, AnnObject annObject, MedicalViewerActionType type, AnnContainer container)
      {
         _subCellIndex = subCellIndex;
         _object = annObject;
         _type = type;
         _container = container;
      }

      public int SubCellIndex
      {
         get { return _subCellIndex; }
      }

      public AnnContainer Container
      {
         get { return _container; }
      }

      public AnnObject Object
      {
         get { return _object; }
      }

      public MedicalViewerActionType Type
      {
         get { return _type; }
      }
   }
}
