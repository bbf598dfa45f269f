/*
 * Defines the event arguments for MPR polygon notifications. The click arguments extend the
 * standard mouse arguments: button, click count, position and wheel delta go to the base class,
 * and the type adds the clicked polygon, an index and a hit-test result. A second type carries
 * only the polygon. The request arguments carry an MPR request type that a handler may overwrite
 * through its setter.
 */
using System;

using System.Windows.Forms;

namespace Leadtools.MedicalViewer
{
   public class MedicalViewerMPRPolygonClickedEventsArgs : MouseEventArgs
   {
      MedicalViewerMPRPolygon _polygon;
      int _index;
      MedicalViewerMPRPolygonHitTest _type;

      public MedicalViewerMPRPolygonClickedEventsArgs(MedicalViewerMPRPolygon polygon, int index, MedicalViewerMPRPolygonHitTest type, MouseButtons button, int clicks, int x, int y, int delta)
         : base(button, clicks, x, y, delta)
      {
         _polygon = polygon;
         _index = index;
         _type = type;
      }

      public MedicalViewerMPRPolygon Polygon
      {
         get { return _polygon; }
      }

      public int Index
      {
         get { return _index; }
      }

      public MedicalViewerMPRPolygonHitTest Type
      {
         get { return _type; }
      }
   }

   public class MedicalViewerMPRPolygonEventsArgs : EventArgs
   {
      MedicalViewerMPRPolygon _polygon;
      public MedicalViewerMPRPolygonEventsArgs(MedicalViewerMPRPolygon polygon)
      {
         _polygon = polygon;
      }

      public MedicalViewerMPRPolygon Polygon
      {
         get { return _polygon; }
      }
   }

   public class MedicalViewerMPRRequestedEventArgs : EventArgs
   {
      MedicalViewerMPRRequestType _MPRRequested;

      public MedicalViewerMPRRequestedEventArgs(MedicalViewerMPRRequestType MPRRequested)
      { 
         _MPRRequested = MPRRequested;
      }

      public MedicalViewerMPRRequestType RequestType
      {
         get { return _MPRRequested;  }
         // The setter lets a handler replace the requested type on the same argument instance.
         set { _MPRRequested = value; }
      }

   }
}
