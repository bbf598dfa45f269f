/*
 * Links cells and synchronization objects in both directions. Each object owns a cell collection
 * and each cell holds an object collection. Adding to or removing from either side calls the other
 * side's NoEvent methods, which go straight to the base collection, so the pair stays consistent
 * without recursing. A cell may hold one object per action type, and adding a second one throws.
 * The stack object, once attached to a cell, aligns every other cell in its collection to the one
 * whose active sub-cell changed.
 */
using System;
using System.Windows.Forms;

using System.Collections.Generic;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// A class for creating a cell collection. (Using the generic Raster Collection)
   /// </summary>
   [System.Reflection.DefaultMember("Item")]
   public class MedicalViewerSynchronizedCellCollection<T> : RasterCollection<MedicalViewerBaseCell> where T : MedicalViewerBaseCell
   {
      /// <summary>
      /// The object that owns this collection. SetCollectionParent sets it right after
      /// construction, and it is null until then.
      /// </summary>
      MedicalViewerSynchronizationObject _object;

      /// <summary>
      /// Gets a Synchronization Object and  the Parent of this collection.
      /// </summary>
      public MedicalViewerSynchronizationObject Parent
      {
         get { return _object; }
      }

      private void RemoveObjectFromCell(MedicalViewerBaseCell item)
      {
         if (_object != null)
            item.Synchronization._objects.NoEventRemove(_object);
      }

      /// <summary>
      /// Returns false and changes nothing if the cell already holds an object of this collection's
      /// type; otherwise it registers this object with the cell.
      /// </summary>
      private bool AddObjectToCell(MedicalViewerBaseCell item)
      {
         if (item.Synchronization._objects.IsSynchronized(_object.Type))
            return false;
         if (_object != null)
            item.Synchronization._objects.NoEventAdd(_object);
         return true;
      }

      internal void SetCollectionParent(MedicalViewerSynchronizationObject Object)
      {
         _object = Object;
      }

      /// <summary>
      /// These bypass the overrides, so the other collection can update this one without the change
      /// echoing back.
      /// </summary>
      internal void NoEventRemove(MedicalViewerBaseCell item)
      { base.Remove(item); }
      internal void NoEventAdd(MedicalViewerBaseCell item)
      { base.Add(item); }

      /// <summary>
      /// Removes the cell
      /// </summary>
      public override bool Remove(MedicalViewerBaseCell item)
      {
         //Remove Cell Object from Object
         RemoveObjectFromCell(item);
         return base.Remove(item);
      }

      public override void RemoveAt(int index)
      {
         // The cell is read before it is removed, so its link to this object can be dropped first.
         RemoveObjectFromCell(this[index]);
         base.RemoveAt(index);
      }

      public override void Add(MedicalViewerBaseCell item)
      {

         // Throws instead of adding when the cell is already synchronized for this type; the
         // message names the action type.
         if (AddObjectToCell(item))
            base.Add(item);
         else
            throw new Exception(string.Format("The cell is already synchronized to \" {0} \" ", ((MedicalViewerActionType)_object.Type).ToString()));
      }

      public override void Insert(int index, MedicalViewerBaseCell item)
      {
         if (AddObjectToCell(item))
            base.Insert(index, item);
         else
            throw new Exception(string.Format("The cell is already synchronized to \" {0} \" ", ((MedicalViewerActionType)_object.Type).ToString()));
      }

      public override void Clear()
      {
         // Removes from the end, so each RemoveAt leaves the earlier indexes valid and every cell
         // also drops its link.
         for (int i = Count - 1; i >= 0; i--)
            RemoveAt(i);
      }

      public override void AddRange(ICollection<MedicalViewerBaseCell> cellArray)
      {
         // Cells are added one by one through Add, so a duplicate type throws partway through and
         // the earlier cells stay added.
         foreach (MedicalViewerBaseCell iter in cellArray)
            Add(iter);
      }
   }

   /// <summary>
   /// Abstract class Synchronization Object
   /// </summary>
   public abstract class MedicalViewerSynchronizationObject
   {
      MedicalViewerSynchronizationType _mode;
      MedicalViewerSynchronizedCellCollection<MedicalViewerBaseCell> _cells;
      MedicalViewerActionType _type;

      internal MedicalViewerBaseCell _parent;

      protected abstract void DoSynchronize(MedicalViewerBaseCell baseCell);
      protected abstract void DoUnSynchronize(MedicalViewerBaseCell baseCell);

      /// <summary>
      /// Acts only in Automatic mode, aligning each cell's native window with the parent cell's
      /// window. The parent must be set by then, because its handle is read.
      /// </summary>
      private void Synchronize()
      {
         if (_mode == MedicalViewerSynchronizationType.Automatic)
         {
            foreach (MedicalViewerBaseCell iter in _cells)
            {
               unsafe { Imports.AlignCellWithThis((HWND)iter.Handle.ToPointer(), (HWND)this._parent.Handle.ToPointer()); }
            }
         }
      }

      internal void Synchronize(MedicalViewerBaseCell baseCell)
      {
         DoSynchronize(baseCell);
      }

      internal void UnSynchronize(MedicalViewerBaseCell baseCell)
      {
         DoUnSynchronize(baseCell);
      }

      private void InitializeAction()
      {
         _parent = null;
         _cells = new MedicalViewerSynchronizedCellCollection<MedicalViewerBaseCell>();
         _cells.SetCollectionParent(this);
      }

      /// <summary>
      /// Each constructor creates the cell collection and points it back at this object, so a cell
      /// added through Cells receives this object in its own list.
      /// </summary>
      public MedicalViewerSynchronizationObject(MedicalViewerActionType type)
      {
         _type = type;
         _parent = null;
         _cells = new MedicalViewerSynchronizedCellCollection<MedicalViewerBaseCell>();
         _cells.SetCollectionParent(this);
      }

      public MedicalViewerSynchronizationObject()
      {
         _type = MedicalViewerActionType.Stack;
         _parent = null;
         _cells = new MedicalViewerSynchronizedCellCollection<MedicalViewerBaseCell>();
         _cells.SetCollectionParent(this);
      }

      /// <summary>
      /// Gets or set the Synchronization mode. \sa MedicalViewerSynchronizationType
      /// </summary>
      public MedicalViewerSynchronizationType Mode
      {
         set
         {
            // Setting the same mode again does nothing. Switching to any mode other than Manual
            // runs Synchronize, which acts only in Automatic mode.
            if (_mode != value)
            {
               _mode = value;

               if (value != MedicalViewerSynchronizationType.Manual)
                  Synchronize();
            }
         }
         get
         {
            return _mode;
         }
      }

      /// <summary>
      /// Gets the Synchronization type
      /// </summary>
      public MedicalViewerActionType Type
      {
         get { return _type; }
      }

      /// <summary>
      /// Gets the Synchronization object parent cell
      /// </summary>
      public MedicalViewerBaseCell Parent
      {
         get { return _parent; }
         internal set { _parent = value; }
      }

      /// <summary>
      /// Gets a collection of cells the are synchronized with this object
      /// </summary>
      public MedicalViewerSynchronizedCellCollection<MedicalViewerBaseCell> Cells
      {
         get { return _cells; }
      }
   }

   /// <summary>
   /// Class implementing Stack Synchronization Objects
   /// </summary>
   public class MedicalViewerStackSynchronizationObject : MedicalViewerSynchronizationObject
   {
      /// <summary>
      /// Constructor
      /// </summary>
      public MedicalViewerStackSynchronizationObject()
         : base(MedicalViewerActionType.Stack)
      {
      }

      private void SubCellChanged(object sender, MedicalViewerActiveSubCellChangedEventArgs e)
      {
         //one of the synchronized cells has changed - align the rest to it.
         foreach (MedicalViewerBaseCell Cell in Cells)
         {

            // The cell that raised the event is the reference, and every other cell in the
            // collection is aligned to it.
            MedicalViewerBaseCell Cell2 = (MedicalViewerBaseCell)sender;

            if (Cell2 != Cell)
            {
               // The handler is detached from the cell while it is aligned and reattached
               // afterwards, so if the alignment raises a change event on that cell, this handler
               // does not run for it.
               DoUnSynchronize(Cell);
               unsafe { Imports.AlignCellWithThis((HWND)Cell.Handle.ToPointer(), (HWND)Cell2.Handle.ToPointer()); }
               DoSynchronize(Cell);
            }
         }
      }


      protected override void DoSynchronize(MedicalViewerBaseCell baseCell)
      {
         // Subscribes SubCellChanged to the cell's active-sub-cell change; DoUnSynchronize removes
         // a delegate built from the same method and instance.
         baseCell.AddActiveSubCellChanged(new System.EventHandler<MedicalViewerActiveSubCellChangedEventArgs>(SubCellChanged));
      }

      protected override void DoUnSynchronize(MedicalViewerBaseCell baseCell)
      {
         baseCell.RemoveActiveSubCellChanged(new System.EventHandler<MedicalViewerActiveSubCellChangedEventArgs>(SubCellChanged));
      }
   }

   public class MedicalViewerSynchronizationObjectCollection<T> : RasterCollection<MedicalViewerSynchronizationObject> where T : MedicalViewerSynchronizationObject
   {
      MedicalViewerBaseCell _parent;
      int _index;

      public MedicalViewerBaseCell Parent
      {
         get { return _parent; }
      }

      /// <summary>
      /// Returns the first object with the given action type, or null when there is none.
      /// </summary>
      public virtual MedicalViewerSynchronizationObject this[MedicalViewerActionType type]
      {
         get
         {
            int index = FindObject(type);
            return index == -1 ? null : this[index];
         }
      }

      internal void SetCollectionParent(MedicalViewerBaseCell parent)
      {
         _parent = parent;
      }

      private void RemoveCellFromObject(MedicalViewerSynchronizationObject item)
      {
         if (_parent != null)
            item.Cells.NoEventRemove(_parent);
      }

      /// <summary>
      /// A linear search that returns -1 when no object of that type is held.
      /// </summary>
      private int FindObject(MedicalViewerActionType type)
      {
         for (int i = 0; i < this.Count; i++)
         {
            if (this[i].Type == type)
               return i;
         }
         return -1;
      }

      public bool IsSynchronized(MedicalViewerActionType type)
      {
         return FindObject(type) != -1 ? true : false;
      }

      /// <summary>
      /// Only the stack type is reported as synchronizable; the collection's contents are not
      /// consulted.
      /// </summary>
      public bool CanSynchronize(MedicalViewerActionType action)
      {
         return action == MedicalViewerActionType.Stack ? true : false;
      }

      private bool AddCellToObject(MedicalViewerSynchronizationObject item)
      {
         // Reads Parent, so the parent cell must be set before adding. Returns false if that cell
         // already holds an object of the same type.
         if (Parent.Synchronization._objects.IsSynchronized(item.Type))
            return false;
         if (_parent != null)
            item.Cells.NoEventAdd(_parent);
         return true;
      }

      internal void NoEventRemove(MedicalViewerSynchronizationObject item)
      { base.Remove(item); }
      internal void NoEventAdd(MedicalViewerSynchronizationObject item)
      { base.Add(item); }

      public override bool Remove(MedicalViewerSynchronizationObject item)
      {
         //Remove Cell From Object
         RemoveCellFromObject(item);
         return base.Remove(item);
      }

      public override void RemoveAt(int index)
      {
         RemoveCellFromObject(this[index]);
         base.RemoveAt(index);
      }

      public override void Add(MedicalViewerSynchronizationObject item)
      {

         // Throws rather than adding a second object of the same type to the cell; the message
         // names that type.
         if (AddCellToObject(item))
            base.Add(item);
         else
            throw new Exception(string.Format("A Synchronization Object of type \" {0} \" Is already added to this cell", ((MedicalViewerActionType)item.Type).ToString()));
      }

      public override void Insert(int index, MedicalViewerSynchronizationObject item)
      {
         if (AddCellToObject(item))
            base.Insert(index, item);
         else
            throw new Exception(string.Format("A Synchronization Object of type \" {0} \" Is already added to this cell", ((MedicalViewerActionType)item.Type).ToString()));
      }

      public override void Clear()
      {
         // Removes from the end, so the indexes stay valid and each object also drops this cell
         // from its Cells.
         for (int i = this.Count - 1; i >= 0; i--)
            RemoveAt(i);
      }

      public override void AddRange(ICollection<MedicalViewerSynchronizationObject> objectArray)
      {
         // Objects are added one at a time, so a duplicate type throws partway through and the
         // earlier objects stay added.
         foreach (MedicalViewerSynchronizationObject item in objectArray)
            Add(item);
      }
   }
}
