/*
 * Implements the pointer and image-state logic of a viewer cell, and most of its work is handed to
 * native display-container calls through the control's window handle. Mouse coordinates are
 * hit-tested against MPR polygon segments and their paraxial cut lines, and the result drives the
 * cursor and the polygon-clicked event. Panoramic and paraxial data are fetched by raising the
 * 3D-data-requested event, after which matching paraxial cut cells are switched to low-memory mode
 * or told to refetch frames. The click-zoom and zoom-to-rectangle handlers share _currentAction
 * and _actionStarted, which a mouse-down sets and the matching mouse-up clears. Palette, window
 * level, offset, image replacement and annotation teardown round it out, and the static spyglass,
 * automation and probe-tool objects are disposed only when the native side reports a single
 * remaining cell.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Leadtools.Annotations;

namespace Leadtools.MedicalViewer
{
   public partial class MedicalViewerBaseCell : Control, INotifyPropertyChanged
   {
      #region Panoramic polygons related


      /// <summary>
      /// Returns true when (nX, nY) is over a polygon segment or a paraxial cut line, testing
      /// segments first. For segments, the mouse point is converted to image space and the nearest
      /// segment is kept only if the point also lies in that segment's inflated bounding box. A hit
      /// needs a distance under 4.0. The 0.1 break leaves only the current polygon's segment loop,
      /// so later polygons are still scanned but can only win with a smaller distance. Sets the
      /// paraxial selection fields only on a paraxial hit.
      /// </summary>
      unsafe bool CheckIfOverPolygonBody(int nX, int nY, bool sendEvent, MouseButtons button)
      {
         int closestPolygon = 0;
         int closestSegment = 0;
         // Starts far above the 4.0 hit threshold, so "no segment qualified" leaves minDistance at
         // 1000 and falls through to the paraxial test.
         double minDistance = 1000.0;
         RasterCollection<MedicalViewerMPRPolygon> polygons = _polygons;
         if (polygons == null) return false;
         if (polygons.Count == 0) return false;
         PointF imagePoint = new PointF();
         int polygonIndex = 0;
         if (0 < _polygons.Count)
         {
            do
            {
               MedicalViewerMPRPolygon polygon = _polygons[polygonIndex];
               int pointIndex = 0;
               // A polygon with fewer than two points has no segments and is skipped.
               if (0 < polygon.Points.Count - 1)
               {
                  do
                  {
                     imagePoint = PointToImageF(nX, nY, _subCellIndex);
                     PointF start = polygon.Points[pointIndex];
                     PointF end = polygon.Points[pointIndex + 1];
                     IntPtr handle = Handle;
                     double distance = Module1.GetDistanceFromTwoPoints((HWND__*)handle.ToPointer(), _subCellIndex, imagePoint.X, imagePoint.Y, start.X, start.Y, end.X, end.Y);
                     if (distance < minDistance)
                     {
                        if (WithinLineBoundaries(imagePoint, start, end))
                        {
                           closestPolygon = polygonIndex;
                           closestSegment = pointIndex;
                           minDistance = distance;
                           if (distance < 0.1)
                              break;
                        }
                     }
                     ++pointIndex;
                  } while (pointIndex < polygon.Points.Count - 1);
               }
               ++polygonIndex;
            } while (polygonIndex < _polygons.Count);
            // The polygon-clicked event is raised only on a segment hit and only when the caller
            // asks, so UpdateActionCursor can probe without raising it.
            if (minDistance < 4.0)
            {
               if (sendEvent)
                  SendPolygonClicked(closestPolygon, closestSegment, MedicalViewerMPRPolygonHitTest.Body, nX, nY, button);
               return true;
            }
         }
         // Second pass: for each paraxial cut, the cut's lines are rebuilt and the mouse distance
         // from the first line selects which line to test.
         List<PointF> point1 = new List<PointF>();
         List<PointF> point2 = new List<PointF>();
         int index = 0;
         if (0 < _polygons.Count)
         {
            while (true)
            {
               MedicalViewerMPRPolygon polygon = _polygons[index];
               int cutIndex = 0;
               if (0 < polygon.ParaxialCuts.Count)
               {
                  do
                  {
                     point1.Clear();
                     point2.Clear();
                     MedicalViewerParaxialCutCell paraxialCut = polygon.ParaxialCuts[cutIndex];
                     int polygonLineIndex = paraxialCut.PolygonLineIndex;
                     CreateLineList(polygon, point1, point2, polygonLineIndex);
                     PointF mousePoint = PointToImageF(nX, nY, _subCellIndex);
                     // List entries are rounded and passed through PointToImageF, so point1 and
                     // point2 hold cell coordinates, while the distance test runs in image space.
                     _imagePoint1 = PointToImageF((int)(point1[0].X + 0.5), (int)(point1[0].Y + 0.5), _subCellIndex);
                     _imagePoint2 = PointToImageF((int)(point2[0].X + 0.5), (int)(point2[0].Y + 0.5), _subCellIndex);
                     IntPtr handle = Handle;
                     double distance = Module1.GetDistanceFromTwoPoints((HWND__*)handle.ToPointer(), _subCellIndex, mousePoint.X, mousePoint.Y, _imagePoint1.X, _imagePoint1.Y, _imagePoint2.X, _imagePoint2.Y);
                     int lineIndex = (int)((paraxialCut.ParaxialDistance * 0.5 + distance) / paraxialCut.ParaxialDistance);
                     if (lineIndex != 0 && lineIndex < polygon._numberOfSlices[polygonLineIndex])
                     {
                        PointF lineStart = PointToImageF((int)(point1[lineIndex].X + 0.5), (int)(point1[lineIndex].Y + 0.5), _subCellIndex);
                        PointF lineEnd = PointToImageF((int)(point2[lineIndex].X + 0.5), (int)(point2[lineIndex].Y + 0.5), _subCellIndex);
                        IntPtr lineHandle = Handle;
                        if (Module1.GetDistanceFromTwoPoints((HWND__*)lineHandle.ToPointer(), _subCellIndex, mousePoint.X, mousePoint.Y, lineStart.X, lineStart.Y, lineEnd.X, lineEnd.Y) < 4.0)
                        {
                           if (WithinLineBoundaries(mousePoint, lineStart, lineEnd))
                           {
                              // Records which polygon, polygon line and paraxial line were hit.
                              // UpdateActionCursor reads _paraxialLines right after this call to
                              // choose the cursor.
                              _paraxialLineIndex = lineIndex;
                              _pointIndex = polygonLineIndex;
                              _polygonIndex = index;
                              _paraxialLines = true;
                              return true;
                           }
                           point1.Clear();
                           point2.Clear();
                        }
                     }
                     ++cutIndex;
                  } while (cutIndex < polygon.ParaxialCuts.Count);
               }
               ++index;
               if (index >= _polygons.Count)
                  break;
            }
         }
         return false;
      }

      /// <summary>
      /// Inflates the segment's bounding box by 2 units on every side, so points beyond an endpoint
      /// along the infinite line are excluded. Example: segment (10,10)-(20,10) gives the box 8..22
      /// by 8..12, so (21,11) passes and (25,10) fails.
      /// </summary>
      bool WithinLineBoundaries(PointF point, PointF point1, PointF point2)
      {
         float x1 = point1.X;
         float y1 = point1.Y;
         float x2 = point2.X;
         float y2 = point2.Y;
         return RectangleF.FromLTRB(Math.Min(x1, x2) - 2f, Math.Min(y1, y2) - 2f, Math.Max(x1, x2) + 2f, Math.Max(y1, y2) + 2f).Contains(point);
      }

      void SendPolygonClicked(int polygonIndex, int nIndex, MedicalViewerMPRPolygonHitTest type, int x, int y, MouseButtons button)
      {
         // Builds the event args only when _MPRPolygonClickedSubClassed is nonzero.
         if (_MPRPolygonClickedSubClassed != 0)
         {
            MedicalViewerMPRPolygonClickedEventsArgs e = new MedicalViewerMPRPolygonClickedEventsArgs(_polygons[polygonIndex], nIndex, type, button, 1, x, y, 0);
            raise__MPRPolygonClicked(this, e);
         }
      }

      /// <summary>
      /// Breaks the two-way links between a polygon and its panoramic representation and paraxial
      /// cuts. Each side's back-reference is cleared before the polygon drops its own reference,
      /// and each cut is detached before the list is emptied.
      /// </summary>
      void RemovePolygonDependencies(MedicalViewerMPRPolygon polygon)
      {
         if (polygon.PanoramicRepresentation != null)
         {
            polygon.PanoramicRepresentation.Polygon = null;
            polygon.PanoramicRepresentation = null;
         }
         int index = 0;
         if (0 < polygon.ParaxialCuts.Count)
         {
            do
            {
               polygon.ParaxialCuts[index].Polygon = null;
               polygon.ParaxialCuts[index].DetattchParaxial();
               ++index;
            } while (index < polygon.ParaxialCuts.Count);
         }
         polygon.ParaxialCuts.Clear();
      }

      /// <summary>
      /// Asks the 3D-data-requested handler for the panoramic image of polygon index, where -1
      /// means the last polygon. Nothing happens without polygons or without a subscriber.
      /// </summary>
      internal void UpdatePanoramicImage(int index, int paraxialIndex)
      {
         RasterCollection<MedicalViewerMPRPolygon> polygons = _polygons;
         if (polygons == null) return;
         if (index == -1)
            index = polygons.Count - 1;
         if (_data3DRequestedSubclassed != 0)
         {
            MedicalViewer parentViewer = _parentViewer;
            if (parentViewer != null)
               parentViewer.Cells.IndexOf(this);
            int val;
            if (_panoramicObject != null)
               val = (int)MedicalViewer3DRequestedInformationType.Reslice;
            else
               val = (int)MedicalViewer3DRequestedInformationType.PreSliced;
            MedicalViewerData3DRequestedEventArgs e = new MedicalViewerData3DRequestedEventArgs(_polygons[index].PanoramicRepresentation, (MedicalViewer3DRequestedInformationType)val);
            e.polygonIndex = _pointIndex;
            e._cell = this;
            e._createdInternally = true;
            e.index = index;
            e.paraxialIndex = paraxialIndex;
            raise__data3DRequested(this, e);
            // The handler may change e.paraxialIndex. After success, -2 skips low-memory
            // activation, and any other value, including -1 for every cut, is passed on.
            if (e.Succeed)
            {
               int index1 = e.paraxialIndex;
               if (index1 != -2)
                  ActivateParaxialLowMemory(e.index, index1);
            }
            // Refreshes annotations when the stored paraxial line index is no longer below the
            // slice count of the selected polygon line. Example: 5 slices and _paraxialLineIndex 6
            // triggers a refresh.
            if (_pointIndex >= 0)
            {
               int lineIndex = _pointIndex;
               if (lineIndex < _polygons[index]._numberOfSlices.Count && _paraxialLineIndex >= _polygons[index]._numberOfSlices[lineIndex])
                  RefreshAnnotation();
            }
         }
      }

      /// <summary>
      /// Same request as UpdatePanoramicImage but of type GetParaxialPages and carrying indexes.
      /// Returns the args so the caller can read the handler's results. Returns null when there are
      /// no polygons or no subscriber, and it does not check Succeed.
      /// </summary>
      internal MedicalViewerData3DRequestedEventArgs GetParaxialPages(int polygonIndex, int paraxialIndex, int[] indexes)
      {
         MedicalViewerData3DRequestedEventArgs e = null;
         RasterCollection<MedicalViewerMPRPolygon> polygons = _polygons;
         if (polygons == null) return null;
         if (polygonIndex == -1)
            polygonIndex = polygons.Count - 1;
         if (_data3DRequestedSubclassed != 0)
         {
            MedicalViewer parentViewer = _parentViewer;
            if (parentViewer != null)
               parentViewer.Cells.IndexOf(this);
            e = new MedicalViewerData3DRequestedEventArgs(_polygons[polygonIndex].PanoramicRepresentation, MedicalViewer3DRequestedInformationType.GetParaxialPages);
            e.polygonIndex = _pointIndex;
            e._cell = this;
            e._createdInternally = true;
            e.index = polygonIndex;
            e.paraxialIndex = paraxialIndex;
            e.indexes = indexes;
            raise__data3DRequested(this, e);
            if (_pointIndex >= 0)
            {
               int lineIndex = _pointIndex;
               if (lineIndex < _polygons[polygonIndex]._numberOfSlices.Count && _paraxialLineIndex >= _polygons[polygonIndex]._numberOfSlices[lineIndex])
                  RefreshAnnotation();
            }
         }
         return e;
      }

      /// <summary>
      /// A paraxialIndex of -1 makes every efficient-memory cut of polygon args.index free its
      /// frames and request new ones. Any other value limits this to cuts whose PolygonLineIndex
      /// matches.
      /// </summary>
      internal unsafe void RequestNewParaxialImages(MedicalViewerData3DRequestedEventArgs args)
      {
         if (args.paraxialIndex == -1)
         {
            int index1 = 0;
            if (0 < _polygons[args.index].ParaxialCuts.Count)
            {
               do
               {
                  if (_polygons[args.index].ParaxialCuts[index1].EfficientMemoryEnabled)
                  {
                     IntPtr handle = _polygons[args.index].ParaxialCuts[index1].Handle;
                     Module1.FreeEveryThingAndRequestNewFrames((HWND__*)handle.ToPointer());
                  }
                  ++index1;
               } while (index1 < _polygons[args.index].ParaxialCuts.Count);
            }
         }
         else
         {
            int index1 = 0;
            if (0 < _polygons[args.index].ParaxialCuts.Count)
            {
               do
               {
                  MedicalViewerParaxialCutCell paraxialCut = _polygons[args.index].ParaxialCuts[index1];
                  if (paraxialCut.PolygonLineIndex == args.paraxialIndex && paraxialCut.EfficientMemoryEnabled)
                  {
                     IntPtr handle = paraxialCut.Handle;
                     Module1.FreeEveryThingAndRequestNewFrames((HWND__*)handle.ToPointer());
                  }
                  ++index1;
               } while (index1 < _polygons[args.index].ParaxialCuts.Count);
            }
         }
      }
      /// <summary>
      /// Puts a cut into low-memory mode the first time, and on later calls only makes it free and
      /// refetch frames. polygonLineIndex -1 covers every efficient-memory cut of the polygon;
      /// otherwise only cuts on that polygon line are handled.
      /// </summary>
      internal unsafe void ActivateParaxialLowMemory(int polygonIndex, int polygonLineIndex)
      {
         if (polygonLineIndex == -1)
         {
            MedicalViewerMPRPolygon polygon = _polygons[polygonIndex];
            int index = 0;
            if (0 < polygon.ParaxialCuts.Count)
            {
               do
               {
                  if (polygon.ParaxialCuts[index].EfficientMemoryEnabled)
                  {
                     if (!polygon.ParaxialCuts[index]._lowMemoryEnabled)
                     {
                        EnableParaxialLowMemoryUsage(polygon, polygon.ParaxialCuts[index]);
                     }
                     else
                     {
                        IntPtr handle = polygon.ParaxialCuts[index].Handle;
                        Module1.FreeEveryThingAndRequestNewFrames((HWND__*)handle.ToPointer());
                     }
                  }
                  ++index;
               } while (index < polygon.ParaxialCuts.Count);
            }
         }
         else
         {
            int index = 0;
            if (0 < _polygons[polygonIndex].ParaxialCuts.Count)
            {
               do
               {
                  MedicalViewerParaxialCutCell paraxialCut = _polygons[polygonIndex].ParaxialCuts[index];
                  if (paraxialCut.PolygonLineIndex == polygonLineIndex && paraxialCut.EfficientMemoryEnabled)
                  {
                     if (!paraxialCut._lowMemoryEnabled)
                     {
                        EnableParaxialLowMemoryUsage(_polygons[polygonIndex], paraxialCut);
                     }
                     else
                     {
                        IntPtr handle = paraxialCut.Handle;
                        Module1.FreeEveryThingAndRequestNewFrames((HWND__*)handle.ToPointer());
                     }
                  }
                  ++index;
               } while (index < _polygons[polygonIndex].ParaxialCuts.Count);
            }
         }
      }
      /// <summary>
      /// Builds the cut's line lists only to count them, since point1.Count becomes the frame
      /// count. Then it hooks the cut's own frames-requested handler before enabling low memory.
      /// ActivateParaxialLowMemory calls this only for cuts whose _lowMemoryEnabled is false.
      /// </summary>
      internal void EnableParaxialLowMemoryUsage(MedicalViewerMPRPolygon polygon, MedicalViewerParaxialCutCell cutCell)
      {
         List<PointF> point1 = new List<PointF>();
         List<PointF> point2 = new List<PointF>();

         CreateLineList(polygon, point1, point2, cutCell.PolygonLineIndex);

         cutCell.FramesRequested += new EventHandler<MedicalViewerRequestedFramesInformationEventArgs>(cutCell.Cell_FramesRequested);
         cutCell.EnableLowMemoryUsage(0, point1.Count, null);
      }

      /// <summary>
      /// Calls the four-argument overload for every point index of the polygon into the same two
      /// lists. An empty polygon leaves them untouched.
      /// </summary>
      internal void CreateLineList(MedicalViewerMPRPolygon polygon, List<PointF> ptPoint1, List<PointF> ptPoint2)
      {
         int index = 0;
         if (0 < polygon.Points.Count)
         {
            do
            {
               CreateLineList(polygon, ptPoint1, ptPoint2, index);
               ++index;
            } while (index < polygon.Points.Count);
         }
      }

      /// <summary>
      /// Returns true without changing the cursor while an action is in progress, and false when
      /// the point is outside every sub-cell. Otherwise a panoramic handle or paraxial line gets
      /// the annotation default cursor, a polygon segment gets the hand cursor, and any other point
      /// leaves the cursor as it is.
      /// </summary>
      unsafe bool UpdateActionCursor(long lParam)
      {
         if ((int)_actionStarted != 0) return true;
         // lParam packs the position: the low 16 bits are the signed x and the next 16 bits the
         // signed y.
         int nX = (short)lParam;
         int nY = (short)(uint)(lParam >> 16);
         IntPtr Handle = this.Handle;
         int subCellIndex = Module1.GetSubCellIndex((HWND__*)Handle.ToPointer(), nX, nY);
         if (subCellIndex == -1) return false;
         // Passes the selection fields by reference, so a hit here overwrites _polygonIndex,
         // _pointIndex and _paraxialHandles.
         if (OverPanoramicPolygon(nX, nY, ref _polygonIndex, ref _pointIndex, ref _paraxialHandles) != 0)
            base.Cursor = _annotationDefaultCursor;
         else if (CheckIfOverPolygonBody(nX, nY, false, MouseButtons.None))
         {
            if (_paraxialLines)
               base.Cursor = _annotationDefaultCursor;
            else
               base.Cursor = Cursors.Hand;
         }
         return true;
      }

      /// <summary>
      /// The request type is read as the first int of the native structure, and the args carry this
      /// cell's _source to the handler.
      /// </summary>
      internal unsafe MedicalViewerData3DRequestedEventArgs Request3DDataCallback(tagDATA3DINFORMATION* pInfo3D)
      {
         MedicalViewerData3DRequestedEventArgs data3Dargs = null;

         data3Dargs = new MedicalViewerData3DRequestedEventArgs(this, (MedicalViewer3DRequestedInformationType)(*(int*)pInfo3D));
         data3Dargs._source = this._source;
         raise__data3DRequested(this, data3Dargs);
         return data3Dargs;
      }
      #endregion

      /// <summary>
      /// Creates one probe tool on first use and shares it through a static field.
      /// FreeStaticVariables closes it when the last cell is freed.
      /// </summary>
      internal static MedicalViewerProbeTool StaticPropControl
      {
         get
         {
            if (propControl == null)
            {
               propControl = new MedicalViewerProbeTool();
            }
            return propControl;
         }
      }

      #region Zoom

      /// <summary>
      /// Handles actions 57 and 58. It marks the action as started and sets val to 1 when the high
      /// word of Module1.GetKeyState is zero for all three key codes, else 0. Action 58 inverts
      /// val, so the two actions give opposite results for the same key state.
      /// </summary>
      unsafe bool HandleClickZoomMouseDown(uint uMessage, long lParam, uint uAction)
      {
         int val;
         bool flag = false;
         if (uAction == 57 || uAction == 58)
         {
            flag = true;
            _currentAction = (int)uAction;
            _actionStarted = MedicalViewerCurrentAction.Create;
            if ((ushort)((uint)Module1.GetKeyState(160) >> 16) == 0 && (ushort)((uint)Module1.GetKeyState(161) >> 16) == 0 && (ushort)((uint)Module1.GetKeyState(16) >> 16) == 0)
               val = 1;
            else
               val = 0;
            if (uAction == 58)
               val = val == 0 ? 1 : 0;
            base.Cursor = Cursors.Cross;
            IntPtr Handle = this.Handle;
            Module1.API_ZoomOnClick((HWND__*)Handle.ToPointer(), lParam, val, 0);
         }
         return flag;
      }

      /// <summary>
      /// Returns true on mouse move only while action 57 or 58 is current, so the move is claimed
      /// without further work.
      /// </summary>
      bool HandleClickZoomMouseMove(uint uMessage, long lParam)
      {
         bool flag = false;
         switch (_currentAction)
         {
            case 57:
            case 58:
               flag = true;
               break;
         }
         return flag;
      }

      /// <summary>
      /// Ends a click-zoom action: clears _currentAction and _actionStarted and restores the arrow
      /// cursor.
      /// </summary>
      bool HandleClickZoomMouseUp(uint uMessage, long lParam, uint uAction)
      {
         bool flag = false;
         if (uAction == 57 || uAction == 58)
         {
            _currentAction = 0;
            flag = true;
            _actionStarted = MedicalViewerCurrentAction.None;
            base.Cursor = Cursors.Arrow;
         }

         return flag;
      }

      /// <summary>
      /// Action 59 starts a rectangle selection: both corners are set to the mouse-down point, and
      /// the cursor is confined to the sub-cell under the last tracked position (_currentX,
      /// _currentY).
      /// </summary>
      unsafe bool HandleZoomToRectangleMouseDown(uint uMessage, long lParam, uint uAction)
      {
         bool flag = false;
         if (uAction == 59)
         {
            flag = true;
            _currentAction = 59;
            _actionStarted = MedicalViewerCurrentAction.Create;
            int num1 = (short)lParam;
            _xSelection2 = num1;
            _xSelection1 = num1;
            int num2 = (short)(uint)(lParam >> 16);
            _ySelection2 = num2;
            _ySelection1 = num2;
            _startSelection = true;
            SetCursorFromAPI(59U);
            IntPtr Handle = this.Handle;
            _subCellIndex = Module1.GetSubCellIndex((HWND__*)Handle.ToPointer(), _currentX, _currentY);
            ClipCellCursor(_subCellIndex);
         }
         return flag;
      }

      /// <summary>
      /// While action 59 is current, only the second corner follows the mouse, and
      /// RefreshAnnotation redraws the selection.
      /// </summary>
      bool HandleZoomToRectangleMouseMove(uint uMessage, long lParam)
      {
         bool flag = false;
         if (_currentAction == 59)
         {
            _xSelection2 = (short)lParam;
            _ySelection2 = (short)(uint)(lParam >> 16);
            flag = true;
            RefreshAnnotation();
         }
         return flag;
      }

      /// <summary>
      /// Releases the cursor clip and disposes the API cursor before passing the two corners to
      /// API_ZoomToRectangle.
      /// </summary>
      unsafe bool HandleZoomToRectangleMouseUp(uint uMessage, long lParam, uint uAction)
      {
         bool flag = false;
         if (uAction == 59)
         {
            _currentAction = 0;
            flag = true;
            _actionStarted = MedicalViewerCurrentAction.None;
            _startSelection = false;
            Module1.ClipCursor(0L);
            EndSetCursorFromAPI();
            IntPtr Handle = this.Handle;
            Module1.API_ZoomToRectangle((HWND__*)Handle.ToPointer(), _xSelection1, _xSelection2, _ySelection1, _ySelection2);
         }
         return flag;
      }

      /// <summary>
      /// Switches the control to the arrow cursor before disposing the old one, so the control
      /// never holds a disposed cursor.
      /// </summary>
      void EndSetCursorFromAPI()
      {
         Cursor cursor = base.Cursor;
         base.Cursor = Cursors.Arrow;

         PrivateUtilities.CallDispose(cursor);
      }

      /// <summary>
      /// When the native call returns no icon, the current cursor is kept, and EndSetCursorFromAPI
      /// will then dispose that cursor.
      /// </summary>
      unsafe void SetCursorFromAPI(uint uAction)
      {
         IntPtr Handle = this.Handle;
         HICON__* pHicon = Module1.API_GetActionCursor((HWND__*)Handle.ToPointer(), uAction);
         if (pHicon != null)
            base.Cursor = Tools.ConvertCursor(pHicon);
      }

      #endregion

      /// <summary>
      /// Applies the palette to every sub-cell inside a Begin/EndUpdate pair so the native
      /// container batches the changes.
      /// </summary>
      void SetPaletteType(MedicalViewerPaletteType paletteType)
      {
         Base_BeginUpdate();
         IEnumerator<MedicalViewerSubCell> enumerator = _subCells.GetEnumerator();
         try
         {
            while (enumerator.MoveNext())
               enumerator.Current.PaletteType = paletteType;
         }
         finally
         {
            if (enumerator != null)
               enumerator.Dispose();
         }
         Base_EndUpdate();
      }

      MedicalViewerPaletteType GetPaletteType(int subCellIndex)
      {
         return _subCells[subCellIndex].PaletteType;
      }

      /// <summary>
      /// Reads the palette of the active sub-cell; the overload above takes an explicit sub-cell
      /// index.
      /// </summary>
      MedicalViewerPaletteType GetPaletteType()
      {
         return _subCells[Base_ActiveSubCell].PaletteType;
      }

      #region IMedicalViewerCommonProperties Members

      public bool ShowControlPoints
      {
         get
         {
            return _showControlPoints;
         }
         set
         {
            // Only a real change updates each sub-cell's edit designer and redraws the
            // annotations.
            if (_showControlPoints != value)
            {
               _showControlPoints = value;
               int index = 0;
               if (0 < _subCells.Count)
               {
                  do
                  {
                     if (_subCells[index].EditDesigner != null)
                        UpdateEditDesigner(_subCells[index].EditDesigner);
                     ++index;
                  } while (index < _subCells.Count);
               }
               RefreshAnnotation();
            }
         }
      }

      #region Window Level Methods

      /// <summary>
      /// Passes -1 as the sub-cell index rather than the active sub-cell, whereas the getters below
      /// read Base_ActiveSubCell.
      /// </summary>
      public virtual void SetWindowLevel(int width, int center)
      {
         SubCell_SetWindowLevel(-1, width, center);
      }

      internal unsafe void SubCell_SetWindowLevel(int subCellIndex, int width, int center)
      {
         IntPtr h = this.Handle;
         // The native status code goes through CheckTheReturnValueForErrors.
         PrivateUtilities.CheckTheReturnValueForErrors(Module1.L_DispContainerSetCellWidthCenter((HWND__*)h.ToPointer(), subCellIndex, width, center));
      }

      public virtual int GetWindowLevelWidth()
      {
         return SubCell_GetWindowLevelWidth(Base_ActiveSubCell);
      }

      public virtual int GetWindowLevelCenter()
      {
         return SubCell_GetWindowLevelCenter(Base_ActiveSubCell);
      }

      #endregion // Window Level Methods

      #region Zoom & Rotation Methods

      /// <summary>
      /// Like SetWindowLevel, the offset setters pass -1 while GetOffset reads the active sub-cell.
      /// </summary>
      public void SetOffset(Point2D point)
      {
         SubCell_SetOffset(-1, point.X, point.Y);
      }

      public void SetOffset(Double x, Double y)
      {
         SubCell_SetOffset(-1, x, y);
      }

      internal unsafe void SubCell_SetOffset(int subCellIndex, Double x, Double y)
      {
         IntPtr Handle = this.Handle;
         Module1.L_DispContainerSetCellOffset((HWND__*)Handle.ToPointer(), subCellIndex, x, y);
      }
      #endregion // Zoom & Rotation Methods
      #endregion
      

      #region SpyGlass / Magnifier

      /// <summary>
      /// Releases the static spyglass image and closes both text forms. The form fields are nulled
      /// afterwards; SpyGlassImage itself is not reset here.
      /// </summary>
      static void DisposeAndResetSpyGlassData()
      {
         PrivateUtilities.CallDispose(SpyGlassImage);
         PrivateUtilities.CloseAndDisposeForm(SpyGlassTopText);
         SpyGlassTopText = null;
         PrivateUtilities.CloseAndDisposeForm(SpyGlassBottomText);
         SpyGlassBottomText = null;
      }

      #endregion
      
      public Point2D GetOffset()
      {
         return SubCell_GetOffset(Base_ActiveSubCell);
      }

      /// <summary>
      /// Replaces every control point of the designer with the shared dummy point.
      /// </summary>
      void HideControlPoints(AnnEditDesigner editDesigner)
      {
         int index = 0;
         if (0 < editDesigner.ControlPoints.Count)
         {
            do
            {
               editDesigner.ControlPoints[index] = _controlPointDummy;
               ++index;
            } while (index < editDesigner.ControlPoints.Count);
         }
      }

      void ShowDesignerControlPoints(AnnEditDesigner editDesigner)
      {
         // Text objects keep dummy points while _fixedTextSize is set; every other object gets the
         // normal control point.
         bool isTextObject = (editDesigner.EditObject as AnnTextObject) != null;
         bool useDummyPoints = isTextObject && _fixedTextSize;
         int index = 0;
         if (0 < editDesigner.ControlPoints.Count)
         {
            do
            {
               AnnControlPoint controlPoint;
               if (useDummyPoints)
                  controlPoint = _controlPointDummy;
               else
                  controlPoint = _controlPoint;
               editDesigner.ControlPoints[index] = controlPoint;
               ++index;
            } while (index < editDesigner.ControlPoints.Count);
         }
      }

      /// <summary>
      /// Sets _beginUpdate before the native begin-update call. Each call must be matched by
      /// Base_EndUpdate, which clears the flag and ends the native update.
      /// </summary>
      internal unsafe void Base_BeginUpdate()
      {
         try
         {
            _beginUpdate = true;
            IntPtr Handle = this.Handle;
            PrivateUtilities.CheckTheReturnValueForErrors(Module1.L_DispContainerBeginUpdate((HWND__*)Handle.ToPointer(), 0U));
         }
         finally
         {
         }
      }

      internal unsafe void Base_EndUpdate()
      {
         try
         {
            _beginUpdate = false;
            IntPtr Handle = this.Handle;
            PrivateUtilities.CheckTheReturnValueForErrors(Module1.L_DispContainerEndUpdate((HWND__*)Handle.ToPointer(), 0U));
         }
         finally
         {
         }
      }

      /// <summary>
      /// Decrements the subscription counter and clamps it at zero. When it reaches zero, the
      /// native active-sub-cell callback is cleared. Example: 1 becomes 0 and the callback is
      /// removed; 0 becomes -1, is clamped to 0, and the clearing call runs again.
      /// </summary>
      internal unsafe void RemoveActiveSubCellChanged(EventHandler<MedicalViewerActiveSubCellChangedEventArgs> value)
      {
         _activeSubCellChanged -= value;
         int count = _activeSubCellSubclassed - 1;
         _activeSubCellSubclassed = count;
         if (count < 0)
            _activeSubCellSubclassed = 0;
         if (_activeSubCellSubclassed != 0) return;
         
         IntPtr Handle = this.Handle;
         Module1.L_DispContainerSetActiveSubCellChangedCallBack((HWND__*)Handle.ToPointer(), 0L, 0L);
      }

      internal unsafe void UpdateImage(RasterImage image, int newCount)
      {
         int pageDifference;
         IntPtr Handle = this.Handle;
         // A cell with no native frames yet receives the image directly, and only when it is a
         // MedicalViewerCell that is not in low-memory mode.
         if (Module1.GetFramesCount((HWND__*)Handle.ToPointer(), 0) == 0)
         {
            if (!_lowMemoryEnabled)
            {
               MedicalViewerCell cell = this as MedicalViewerCell;
               if (cell != null)
               {
                  cell.Image = image;
                  IntPtr handle = this.Handle;
                  Module1.ApplyWindowLevelEffect((HWND__*)handle.ToPointer());
               }
            }
         }
         else
         {
            RasterImage imageToDispose = _image;
            int newFrameCount = 0;
            int oldPageCount;
            // In low-memory mode the old count comes from the native frames and the new count from
            // newCount, and the image argument is not used. Otherwise both counts are page counts
            // of the old and new RasterImage.
            if (_lowMemoryEnabled)
            {
               IntPtr Handle0 = this.Handle;
               oldPageCount = Module1.GetFramesCount((HWND__*)Handle0.ToPointer(), 0);
               newFrameCount = newCount;
               pageDifference = newCount - oldPageCount;
            }
            else
            {
               _image = image;
               pageDifference = image.PageCount - imageToDispose.PageCount;
               oldPageCount = imageToDispose.PageCount;
            }
            if (_lowMemoryEnabled)
            {
               IntPtr Handle0 = this.Handle;
               Module1.AddCellNewImageData_LowMemory((HWND__*)Handle0.ToPointer(), newFrameCount);
            }
            // Annotation data is added or removed starting at the old page count. Example: 10 old
            // pages and 12 new gives +2 Added; 10 old pages and 7 new gives -3 Removed.
            if (pageDifference != 0)
            {
               if (pageDifference > 0)
                  UpdateAdvancedAnnotationData(oldPageCount, pageDifference, RasterImagePagesChangedAction.Added);
               else
                  UpdateAdvancedAnnotationData(oldPageCount, pageDifference, RasterImagePagesChangedAction.Removed);
            }
            // Hands the new bitmap list to the native cell, reapplies window level and recomputes
            // image dimensions, in that order.
            if (!_lowMemoryEnabled)
            {
               IntPtr bitmapList = image.BitmapList;
               IntPtr Handle1 = this.Handle;
               Module1.AddCellNewImageData((HWND__*)Handle1.ToPointer(), (HBITMAPLIST__*)bitmapList.ToPointer());
               IntPtr Handle2 = this.Handle;
               Module1.ApplyWindowLevelEffect((HWND__*)Handle2.ToPointer());
               IntPtr Handle3 = this.Handle;
               Module1.RecalculateCellImageDimensions((HWND__*)Handle3.ToPointer());
            }
            // The previous image is disposed last, after the native side has been given the new
            // data.
            PrivateUtilities.CallDispose(imageToDispose);
         }
      }

      internal void Reinitialize()
      {
         RemoveImageBitmap();
      }

      /// <summary>
      /// Outside low-memory mode, the native bitmap list is detached before the managed image is
      /// disposed, so the container never refers to a disposed image. In low-memory mode the frame
      /// count is set to zero and an empty image is installed.
      /// </summary>
      internal unsafe void RemoveImageBitmap()
      {
         if (!_lowMemoryEnabled)
         {
            IntPtr Handle1 = this.Handle;
            Module1.L_DispContainerSetCellBitmapList((HWND__*)Handle1.ToPointer(), 0L, 0, 0);
            RasterImage Image = _image;
            if (Image != null)
               PrivateUtilities.CallDispose(Image);
         }
         else
         {
            IntPtr Handle0 = this.Handle;
            Module1.AddCellNewImageData_LowMemory((HWND__*)Handle0.ToPointer(), 0);
            IntPtr Handle2 = this.Handle;
            Module1.AddEmptyImage((HWND__*)Handle2.ToPointer());
         }
      }

      /// <summary>
      /// Frees polygon links, the panoramic object and synchronization objects, then removes
      /// annotation data for every sub-cell. The static shared objects are freed only when
      /// freeAutomation is true.
      /// </summary>
      internal void FreeNetAnnotation(bool freeAutomation)
      {
         FreeStuff();
         RasterCollection<MedicalViewerSubCell> subCells = _subCells;
         if (subCells != null)
            UpdateAdvancedAnnotationData(0, subCells.Count, RasterImagePagesChangedAction.Removed);
         if (!freeAutomation) return;
         FreeStaticVariables();
      }

      /// <summary>
      /// Same as the overload with freeAutomation false, except that _subCells is used without a
      /// null check.
      /// </summary>
      internal void FreeNetAnnotation()
      {
         FreeStuff();
         UpdateAdvancedAnnotationData(0, _subCells.Count, RasterImagePagesChangedAction.Removed);
      }

      /// <summary>
      /// Unlinks every polygon from its panoramic representation and paraxial cuts before the
      /// panoramic object is disposed and synchronization objects are cleared.
      /// </summary>
      internal void FreeStuff()
      {
         RasterCollection<MedicalViewerMPRPolygon> polygons = _polygons;
         if (polygons != null)
         {
            int index = 0;
            if (0 < polygons.Count)
            {
               do
               {
                  RemovePolygonDependencies(_polygons[index]);
                  ++index;
               } while (index < _polygons.Count);
            }
         }

         // Freeing the panoramic image
         PrivateUtilities.CallDispose((IDisposable)_panoramicObject);
         _panoramicObject = null;
         if (Synchronization != null && Synchronization.Objects != null)
            Synchronization.Objects.Clear();
      }

      /// <summary>
      /// Static objects are shared by all cells, so they are released only when the native side
      /// reports exactly one cell.
      /// </summary>
      void FreeStaticVariables()
      {
         if (Module1.NumberOfCells() != 1) return;
         if (Automation != null)
            PrivateUtilities.CallDispose(Automation);
         _automation = null;
         DisposeAndResetSpyGlassData();
         PrivateUtilities.CloseAndDisposeForm(propControl);
         propControl = null;
      }
   }
}
