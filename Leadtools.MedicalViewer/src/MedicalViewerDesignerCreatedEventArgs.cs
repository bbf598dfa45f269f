/*
 * Carries the data of a designer-created notification: the designer type, the annotation designer
 * itself, the sub-cell index, and the annotation container and object involved. The constructor
 * stores all five values once, and each property only reads its field back, so the arguments
 * cannot change after they are raised.
 */
using System;

using Leadtools.Annotations;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Event arguments for MedicalViewerDesignerCreated event
   /// </summary>
   public class MedicalViewerDesignerCreatedEventArgs : EventArgs
   {
      private int _subCellIndex;
      private AnnDesigner _designer;
      private MedicalViewerDesignerType _type;
      AnnContainer _container;
      AnnObject _object;
      
      /// <summary>
      /// Constructor for the Default Event Arguments Class
      /// </summary>
      public MedicalViewerDesignerCreatedEventArgs(MedicalViewerDesignerType type, AnnDesigner designer, int subCellIndex, AnnContainer container, AnnObject annObject)
      {
         _type = type;
         _designer = designer;  
         _subCellIndex = subCellIndex;
         _container = container;
         _object = annObject;
      }

      /// <summary>
      /// Sub-cell index as given by the raiser; no range check is made here.
      /// </summary>
      public int SubCellIndex
      {
         get { return _subCellIndex; }
      }

      public AnnDesigner Designer
      {
         get { return _designer; }
      }

      public MedicalViewerDesignerType Type
      {
         get { return _type; }
      }

      public AnnContainer Container
      {
         get { return _container; }
      }

      public AnnObject Object
      {
         get { return _object; }
      }
   }
}
