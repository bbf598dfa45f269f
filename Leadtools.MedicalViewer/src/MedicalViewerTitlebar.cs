/*
 * Keeps the title-bar state for a cell: a visibility flag, color settings and eight icons. The
 * icons are created once in the constructor, and each one knows its titlebar and its position. A
 * change of visibility is passed to the native display container only after the titlebar has been
 * attached to a parent cell.
 */
using System.Drawing;
using System.Xml.Serialization;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Class used to control the titlebar of the cell
   /// </summary>
   public class MedicalViewerTitlebar
   {
      bool _visible;
      Color _color;
      MedicalViewerIcon[] _icons;
      bool _useCustomColor;

      internal MedicalViewerBaseCell _parent;

      public MedicalViewerTitlebar()
      {
         _icons = new MedicalViewerIcon[8];
         for (int i = 0; i < _icons.Length; i++)
         {
            // Each icon receives this titlebar and its slot index, from 0 to 7.
            _icons[i] = new MedicalViewerIcon(this, i);
         }
      }

      public bool Visible
      {
         get { return _visible; }
         set
         {
            _visible = value;
            if (_parent != null)
            {
               // The cell's window handle is passed together with the flag as 1 for shown and 0
               // for hidden.
               unsafe { Imports.L_DispContainerShowTitlebar((HWND)this._parent.Handle.ToPointer(), (uint)(value ? 1 : 0), 0); }
            }
         }
      }

      public bool UseCustomColor
      {
         get { return _useCustomColor; }
      }

      public Color Color
      {
         get { return _color; }
      }

      public MedicalViewerIcon[] Icons
      {
         get { return _icons; }
      }
   }
}
