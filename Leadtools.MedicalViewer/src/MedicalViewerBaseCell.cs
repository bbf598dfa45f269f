/*
 * A Windows Forms control for one viewer cell that holds a grid of sub-cells, their annotation
 * containers, MPR polygons, a probe tool and fusion layers. Mouse input is routed through three
 * chains (down, move, up), and each chain tries its handlers in a fixed order until one returns
 * true. The handlers share _currentAction (an integer action code, 0 when idle), _actionStarted
 * (None, Create or Modify) and the cursor and press coordinates. A press sets the action code and
 * phase, a move acts only while they are set, and a release resets them to 0 and None.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml.Schema;

using Leadtools;
using Leadtools.Annotations;
using Leadtools.Drawing;
using HIMAGE = System.IntPtr;
using Leadtools.ImageProcessing;
using Leadtools.MedicalViewer;
using DrawingColor = System.Drawing.Color;

namespace Leadtools.MedicalViewer
{
	public partial class MedicalViewerBaseCell : Control, System.ComponentModel.INotifyPropertyChanged
	{
		private int _overlapPriority;

		/// <summary>
		/// Each *Subclassed integer sits beside the handler field it pairs with; PolygonCreated,
		/// for example, raises the polygon-created event only while _MPRPolygonCreatedSubClassed is
		/// nonzero.
		/// </summary>
		private int _userTagSubclassed;
		private EventHandler<MedicalViewerUserTagEventArgs> _userTag;
		internal int _activeSubCellSubclassed;
		private EventHandler<MedicalViewerActiveSubCellChangedEventArgs> _activeSubCellChanged;
		private int _deleteAnnotationSubClassed;
		private EventHandler<MedicalViewerDeleteEventArgs> _deleteRequested;
		private int _annotationClickedSubclassed;
		private EventHandler<MedicalViewerAnnotationClickedEventArgs> _annotationClicked;
		private int _annotationCreatedSubClassed;
		private EventHandler<MedicalViewerAnnotationCreatedEventArgs> _annotationCreated;
		private EventHandler<MedicalViewerBuiltInTagEventArgs> _builtInTag;
		private int _builtInTagSubclassed;
		internal int _selectedSubCellChangedSubclassed;
		private EventHandler<MedicalViewerActiveSubCellChangedEventArgs> _selectedSubCellChanged;
		private EventHandler<MedicalViewerProbeToolTextChangedEventArgs> _probeToolText;
		private EventHandler<MedicalViewerMPRPolygonEventsArgs> _MPRPolygonCreated;
		internal int _MPRPolygonCreatedSubClassed;
		private EventHandler<MedicalViewerMPRPolygonClickedEventsArgs> _MPRPolygonClicked;
		internal int _MPRPolygonClickedSubClassed;
		private int _designerCreatedSubClassed;
		private EventHandler<MedicalViewerDesignerCreatedEventArgs> _designerCreated;
		private int _startDrawingAnnotationSubClassed;
		private EventHandler<MedicalViewerDrawingAnnotationsEventArgs> _startDrawingAnnotation;
		private int _cellDragDropSubClassed;
		private EventHandler<MedicalViewerDragEventArgs> _cellDragDrop;
		private int _cellDragOverSubClassed;
		private EventHandler<MedicalViewerDragEventArgs> _cellDragOver;
		private int _spyGlassStartedSubclassed;
		private EventHandler<MedicalViewerSpyGlassStartedEventArgs> _spyGlassStarted;
		private int _changingWindowLevelSubClassed;
		private EventHandler<MedicalViewerChangingWindowLevelEventArgs> _changingWindowLevel;
		private int _customAnnotationDataRequestedSubClassed;
		private EventHandler<MedicalViewerCustomAnnotationArgs> _customAnnotationDataRequested;
		internal AnnStreamRedirects _streamRedirects;
		internal int _data3DRequestedSubclassed;
		private EventHandler<MedicalViewerData3DRequestedEventArgs> _data3DRequested;
		private PropertyChangedEventHandler _propertyChanged;

		internal object _source;
		internal object _panoramicObject;


		private unsafe MedicalViewerBaseCellThunk *_thunk;
		internal MedicalViewer _parentViewer;
		internal MedicalViewerTitlebar _titlebar;
		internal bool _frozen;
		internal MedicalViewerAnimation _animation;
		internal int _rows;
		internal int _columns;
		internal bool _applyActionOnMove;
		internal bool _applyOnIndividualSubCell;
		internal bool _fitImageToCell;
		
		internal bool _added;
		internal bool _exploded;
		internal bool _enableExplodeMode;
		internal bool _selected;
		internal MedicalViewerRulers _displayRulers;
		internal bool _showTags;
		internal RasterImage _image;
		internal bool _lowMemoryEnabled;
		internal Color _backgroundColor;
		internal Color _textColor;
		internal Color _textShadowColor;
		internal Color _rulerInColor;
		internal Color _rulerOutColor;
		internal Color _activeBorderColor;
		internal Color _nonActiveBorderColor;
		private Color _activeSubCellBorderColor;
		internal Cursor _defaultCursor;
		internal Cursor _annotationMoveCursor;
		internal Cursor _annotationSelectCursor;
		internal Cursor _annotationDefaultCursor;
		internal int _overlayTextSize;
		internal MedicalViewerBorderStyle _borderStyle;
		internal MedicalViewerTextQuality _textQuality;
		internal MedicalViewerRulerStyle _rulerStyle;
		internal MedicalViewerMeasurementUnit _measurementUnit;
		internal bool _beginUpdate;
		internal RasterCollection<MedicalViewerMPRPolygon> _polygons;
		internal MedicalViewerSpyGlass _spyGlass;
		internal AnnRunDesigner _runDesigner;
		internal AnnSolidBrush _currentBrush;
		internal AnnControlPoint _controlPoint;
		internal AnnControlPoint _controlPointDummy;
		internal AnnControlPoint _rotateCenterControlPoint;
		internal AnnControlPoint _rotateGripperControlPoint;
		internal AnnPen _groupEditFrameBackPen;
		internal AnnPen _groupEditFrameForePen;
		internal AnnPen _groupEditObjectPen;
		internal AnnPen _rotateLinePen;
		internal bool _startSelection;
		/// <summary>
		/// _xSelection1/_ySelection1 hold the press point that HandleProbeToolMouseDown records;
		/// HandlePanoramicPolygonMouseUp compares the release point with it to tell a click from a
		/// drag.
		/// </summary>
		internal int _xSelection1;
		internal int _ySelection1;
		/// <summary>
		/// _xSelection2/_ySelection2 hold the press point of a translucency drag; horizontal
		/// movement is measured from _xSelection2.
		/// </summary>
		internal int _xSelection2;
		internal int _ySelection2;
		internal int _counterX;
		internal AnnDrawDesigner _drawDesigner;

		private MouseEventArgs _globalMouseEventArgs;
		private bool _draw;
		internal bool _editOpened;
		private bool _handleClicked;
		private Control _testControl;
		private bool _useAdvanceAnnotation;
		/// <summary>
		/// Integer action code shared by the mouse handlers: 51 is handled by the polygon handlers,
		/// 56 by the probe tool and 61 by the translucency drag; 0 means no action is running.
		/// </summary>
		internal int _currentAction;
		internal bool _annotationActionStarted;
		/// <summary>
		/// Phase of the running action; the move handlers act only while it is not None, and the
		/// release handlers set it back to None.
		/// </summary>
		internal MedicalViewerCurrentAction _actionStarted;
		internal int _currentX;
		internal int _currentY;
		/// <summary>
		/// Fusion scale of the first fusion layer captured at press time, so that a drag adds an
		/// offset to a fixed baseline instead of accumulating.
		/// </summary>
		private float _oldFusion;
		private float _LocationX;
		private float _LocationY;
		private AnnRubberStampType _defaultDefaultRubberStampType;
		internal RasterCollection<MedicalViewerSubCell> _subCells;
		private int _subCellIndex;
		private MedicalViewerActionType _annotationType;
		private MedicalViewerCurrentCursor _currentCursor;
		private RasterCollection<MedicalViewerCustomAnnotationData> _customAnnotation;
		private List<int> _customAnnotationActionList;
		private List<Type> _customAnnotationTypeList;
		private bool _maintainAspectRatio;
		private bool _showControlPoints;
		private bool _showRotationHandle;
		private Color _defaultAnnotationColor;
		private AnnUnit _defaultAnnotationUnit;
		private bool _defaultSimpleRuler;
		private Color _defaultTextColor;
		private bool _createFromCenter;
		private float _defaultAnnotationThickness;
		private bool _maintainAnnotationThickness;
		internal bool _maintainTextOrientation;
		private Control _childControl;
		/// <summary>
		/// _polygonIndex and _pointIndex select the polygon and the vertex or segment that
		/// MovePolygonHandles edits; _paraxialHandles and _paraxialLines choose which of its three
		/// edit modes runs.
		/// </summary>
		private int _polygonIndex;
		private int _pointIndex;
		private bool _paraxialHandles;
		private bool _paraxialLines;
		private int _paraxialLineIndex;
		/// <summary>
		/// Endpoints in image coordinates of the reference line that the paraxial-line drag
		/// measures against.
		/// </summary>
		private PointF _imagePoint1;
		private PointF _imagePoint2;
		private AnnFont _defaultFont;
		private bool _selectMultipleAnnotation;
		internal RasterCollection<RasterColor[]> _customLookupTable;
		internal bool _autoMagnifyGlassEnabled;
		private System.Drawing.Font _font;
		private MedicalViewerScaleTagType _scaleTagType;
		private int _rulerLength;
		private bool _enableRulerLongTicks;
		private int _rulerTickSize;
		private bool _showCellRulerUnit;
		internal MedicalViewerSynchronization _synchronization;
		private System.Drawing.Imaging.Metafile _designImage;
		internal static Leadtools.MedicalViewer.MedicalViewerProbeTool propControl;
		internal static RasterImage SpyGlassImage;
		internal static MedicalViewerSpyGlassAccessories SpyGlassTopText;
		internal static MedicalViewerSpyGlassAccessories SpyGlassBottomText;
		private int _activeSubCell;
		private AnnObject _currentObject;
		private bool _forEmpty;
		internal bool _fixedTextSize;
		internal RasterCollection<MedicalViewerVirtualImage> _virtualImage;
		internal static AnnAutomationManager _automation;
		internal static byte[] coolGradient;
		internal static byte[] cyanHotGradient;
		internal static byte[] fireGradient;
		internal static byte[] iCA2Gradient;
		internal static byte[] iceGradient;
		internal static byte[] orangeHotGradient;
		internal static byte[] rainbowRGBGradient;
		internal static byte[] redHotGradient;
		internal static byte[] spectrumGradient;
		internal MedicalViewerLayoutPosition _layoutPosition;

		/// <summary>
		/// The probe tool is created on the first access and then kept in a static field, so every
		/// cell shares one instance, and its visibility is shared as well.
		/// </summary>
		internal static MedicalViewerProbeTool StaticPropControl
		{
			get
			{
				if (propControl == null)
				{
					propControl = new MedicalViewerProbeTool();
				}
				return MedicalViewerBaseCell.propControl;
			}
		}

		internal unsafe int Base_ActiveSubCell
		{
			get {
				return _activeSubCell;
			}
			set {
				_activeSubCell = value;
			}
		}

		/// <summary>
		/// The synchronization object needs this cell at construction and must have its actions
		/// collection initialised before it is used.
		/// </summary>
		private void InitSynchronization()
		{
			this._synchronization = new MedicalViewerSynchronization(this);
			this._synchronization.InitActionsCollection();
		}

		/// <summary>
		/// Disable and Enable must stay paired: each Enable adds one more subscription, so calling
		/// it twice makes the handler run twice for each change. Both need _image to be non-null.
		/// </summary>
		internal void DisableImageChanged()
		{
			_image.Changed -= MedicalViewerCell_ImageChanged;
		}

		internal void EnableImageChanged()
		{
			_image.Changed += MedicalViewerCell_ImageChanged;
		}

		/// <summary>
		/// Removes the cell from its parent's collection and clears the back reference, so a second
		/// call does nothing.
		/// </summary>
		internal void FreeCellData()
		{
			if (_parentViewer != null)
			{
				_parentViewer.Cells.Remove(this);
				_parentViewer = null;
			}
		}

		private unsafe void StopMangnifyGlass(HWND__ *hWnd, long lParam)
		{
			Module1.API_StopMangnifyGlass(hWnd, lParam);
		}

		private unsafe void MoveMangnifyGlass(HWND__ *hWnd, long lParam)
		{
			Module1.API_MoveMangnifyGlass(hWnd, lParam);
		}

		/// <summary>
		/// InvalidateRect with a null rectangle marks the whole client area dirty, and UpdateWindow
		/// paints it at once, so the window is repainted before the glass is shown.
		/// </summary>
		private unsafe void ShowMangnifyGlass(HWND__ *hWnd, long lParam)
		{
			Module1.InvalidateRect(hWnd, 0L, 0);
			Module1.UpdateWindow(hWnd);
			Module1.API_ShowMangnifyGlass(hWnd, lParam);
		}

		/// <summary>
		/// A layout of more than one row or column always allows a double click. With one sub-cell,
		/// a double click on the hit area of an editable annotation (tolerance 3) is allowed;
		/// otherwise the action code decides. lParam carries x in its low 16 bits and y in its high
		/// 16 bits as signed shorts, so 0x00C80064 gives (100, 200) and a low word of 0xFFFF gives
		/// x = -1.
		/// </summary>
		private bool IsDoubleClickAllowed(uint uAction, long lParam)
		{
			if (_columns * _rows > 1)
			{
				return true;
			}
			AnnEditDesigner editDesigner = _subCells[_subCellIndex].EditDesigner;
			if (editDesigner != null && IsEditableAnnotation(editDesigner))
			{
				AnnPoint point = new AnnPoint(unchecked(((float)((short)((uint)lParam)))), unchecked(((float)((short)((uint)lParam >> 16)))));
				if (editDesigner.EditObject.HitTest(point, 3) != null)
				{
					return true;
				}
			}
			return Module1.IsMultipleClickAction((int)(uAction)) != 0;
		}

		/// <summary>
		/// The angle is recalculated only when flagged as stale, and the method returns 1 whatever
		/// the drawing does.
		/// </summary>
		internal unsafe int DrawCobbAngle(tagDISPCONTAINERCELLINFO *pCellInfo, MedicalViewerCobbAngle cobbAngle)
		{
			if (cobbAngle.NeedsRecalculation)
			{
				cobbAngle.Calculate();
			}
			cobbAngle.Draw(pCellInfo, this);
			return 1;
		}

		/// <summary>
		/// The angle is rounded half away from zero, so 89.6 becomes 90 and -89.6 becomes -90. A
		/// rounded value that is not a multiple of 90, such as 45, throws. A negative value has 360
		/// added once, so -90 is handled as 270.
		/// </summary>
		internal void MoveAnnotationContainerToCenter(int subCellIndex, double angle)
		{
			int value;
			if (angle < 0.0)
			{
				value = unchecked((int)(angle - 0.5));
			}
			else
			{
				value = unchecked((int)(angle + 0.5));
			}
			
			int value1 = value;
			if (value - (value / 90) * 90 != 0)
			{
				throw new Exception("Angle value must be a multiple of 90");
			}
			if (value < 0)
			{
				value1 = value + 360;
			}
			// A whole turn leaves the image unrotated, so the annotations stay where they are.
			if (value1 % 360 == 0)
			{
				return;
			}
			// For 180 and 270, the container is flipped and reversed before any translation.
			if (value1 >= 180)
			{
				this.SubCell_FlipAnnotationContainer(subCellIndex, false);
				this.SubCell_ReverseAnnotationContainer(subCellIndex);
			}
			// A half turn keeps the width and height of the bounds, so no translation is needed.
			// Zero and 360 never reach this branch, because they return above.
			if (value1 != 180)
			{
				AnnContainer item = this._subCells[subCellIndex]._container;
				AnnRectangle bounds = item.Bounds;
				AnnRectangle annRectangle = item.Bounds;
				AnnRectangle height = item.Bounds;
				double width = bounds.Width;
				// The offsets re-centre the bounds after a quarter turn swaps width and height:
				// for 400 by 300 bounds, dx = (400 - 300) / 2 = 50 and dy = -50, and at 270 they
				// swap to dx = -50 and dy = 50.
				float single = (float)((width - annRectangle.Height) * 0.5);
				double height1 = height.Height;
				AnnRectangle annRectangle1 = item.Bounds;
				float single1 = (float)((height1 - annRectangle1.Width) * 0.5);
				if (value1 == 270)
				{
					float single2 = single;
					single = single1;
					single1 = single2;
				}
				foreach (AnnObject obj in item.Objects)
				{
					// With square bounds both offsets are zero, and every object is skipped.
					if (single == 0 && single1 == 0)
					{
						continue;
					}
					obj.Translate(single, single1);
				}
			}
		}

		/// <summary>
		/// The index -2 targets the active sub-cell and -1 targets every sub-cell; any other value
		/// is used as a sub-cell index directly.
		/// </summary>
		internal void MoveContainersToCenter(int subCellIndex, double angle)
		{
			if (subCellIndex == -2)
			{
				this.MoveAnnotationContainerToCenter(this.Base_ActiveSubCell, angle);
			}
			else if (subCellIndex == -1)
			{
				for (int i = 0; i < this._subCells.Count; i++)
				{
					this.MoveAnnotationContainerToCenter(i, angle);
				}
			}
			else
			{
				this.MoveAnnotationContainerToCenter(subCellIndex, angle);
			}
		}

		/// <summary>
		/// Appends the last cursor position, converted to image coordinates in the current
		/// sub-cell, to the newest polygon; at least one polygon must exist.
		/// </summary>
		private void AddPoint()
		{
			MedicalViewerMPRPolygon item = this._polygons[this._polygons.Count - 1];
			PointF pointF = this.PointToImageF(this._currentX, this._currentY, this._subCellIndex);
			item.Points.Add(pointF);
		}

		/// <summary>
		/// Inside the image, the coordinates are truncated toward zero and the frame is shown
		/// one-based: (12.7, 40.2) with value 900 on sub-cell 0 gives "X = 12, Y = 40 \nValue = 900
		/// \nFrame 1". Outside, the args carry -1 for both coordinates. The shared tool shows the
		/// Text read back from the args after the event has been raised.
		/// </summary>
		internal void UpdatePropText(PointF point, int nSubCellIndex, int nValue, int bInside)
		{
			MedicalViewerProbeToolTextChangedEventArgs medicalViewerProbeToolTextChangedEventArg;
			string str;
			if (bInside != 0)
			{
				object[] objArray = new object[] { (int)(double)point.X, (int)(double)point.Y, nValue, nSubCellIndex + 1 };
				str = string.Format("X = {0}, Y = {1} \nValue = {2} \nFrame {3}", objArray);
				medicalViewerProbeToolTextChangedEventArg = new MedicalViewerProbeToolTextChangedEventArgs(nSubCellIndex, point.X, point.Y, str);
			}
			else
			{
				object[] objArray1 = new object[0];
				str = string.Format("X = N/A, Y = N/A \nValue = N/A \nFrame N/A", objArray1);
				medicalViewerProbeToolTextChangedEventArg = new MedicalViewerProbeToolTextChangedEventArgs(nSubCellIndex, -1f, -1f, str);
			}
			this.raise_ProbeToolTextChanged(this, medicalViewerProbeToolTextChangedEventArg);
			MedicalViewerBaseCell.StaticPropControl.SetText(medicalViewerProbeToolTextChangedEventArg.Text);
		}

		/// <summary>
		/// Repaints the annotations first, then reports the newest polygon, which is the one just
		/// finished.
		/// </summary>
		private void PolygonCreated()
		{
			this.RefreshAnnotation();
			if (this._MPRPolygonCreatedSubClassed != 0)
			{
				MedicalViewerMPRPolygonEventsArgs medicalViewerMPRPolygonEventsArg = new MedicalViewerMPRPolygonEventsArgs(this._polygons[this._polygons.Count - 1]);
				this.raise__MPRPolygonCreated(this, medicalViewerMPRPolygonEventsArg);
			}
		}

        public MedicalViewerSynchronization Synchronization
        {
            get
            {
                return this._synchronization;
            }
        }

        /// <summary>
        /// Only Scale is matched: the source cell's scale for frame 0 is copied to every frame of
        /// this cell. Any other action type changes nothing.
        /// </summary>
        public unsafe void Match(MedicalViewerActionType action, MedicalViewerBaseCell sourceCell)
        {
            IntPtr handle = this.Handle;
            int framesCount = Module1.GetFramesCount((HWND__*)handle.ToPointer(), 0);
            if (action == MedicalViewerActionType.Scale)
            {
                MedicalViewerScale cellActionProperties = (MedicalViewerScale)sourceCell.GetCellActionProperties(MedicalViewerActionType.Scale, 0);
                for (int i = 0; i < framesCount; i++)
                {
                    this.SetCellActionProperties(MedicalViewerActionType.Scale, cellActionProperties, i);
                }
            }
        }

        /// <summary>
        /// Returns the length of the polyline from point 0 to pointIndex, with the index clamped to
        /// the last point. For (0,0), (3,4), (3,10) and pointIndex 5, the index is clamped to 2 and
        /// the result is 5 + 6 = 11. A pointIndex of 0 or less, an empty list or a single point
        /// gives 0.
        /// </summary>
        private float FindDistance(IList<PointF> points, int pointIndex)
		{
			int num;
			if (unchecked(((int)(points.Count) - 1)) >= pointIndex)
			{
				num = pointIndex;
			}
			else
			{
				num = unchecked(((int)(points.Count) - 1));
			}
			int num1 = num;
			if (0 <= num1 && num1 != 0)
			{
				float item = 0f;
				int num2 = 0;
				if (0 < num1)
				{
					do
					{
						int num3 = num2 + 1;
						PointF pointF = points[num3];
						PointF pointF1 = points[num2];
						double x = (double)(pointF.X - pointF1.X);
						PointF pointF2 = points[num3];
						PointF pointF3 = points[num2];
						double y = (double)(pointF2.Y - pointF3.Y);
						double num4 = (double)((float)(y));
						double num5 = (double)((float)(x));
						item = (float)((double)((float)(Math.Sqrt(num5 * num5 + num4 * num4))) + (double)item);
						num2 = num3;
					}
					while (num2 < num1);
				}
				return item;
			}
			return 0f;
		}

		/// <summary>
		/// There are three modes. Paraxial handles set a cut's length from the cursor's distance to
		/// segment _pointIndex..+1. Paraxial lines set a cut's spacing. Otherwise the dragged
		/// vertex moves to the cursor. The first two update only the first cut whose
		/// PolygonLineIndex equals _pointIndex.
		/// </summary>
		private unsafe void MovePolygonHandles(int x, int y)
		{
			if (this._paraxialHandles)
			{
				PointF pointF = this.PointToImageF(x, y, this._subCellIndex);
				MedicalViewerMPRPolygon item = this._polygons[this._polygonIndex];
				// This reads the segment's far endpoint at _pointIndex + 1, so _pointIndex must be
				// below the last point index.
				PointF item1 = item.Points[this._pointIndex + 1];
				PointF pointF1 = item.Points[this._pointIndex + 1];
				PointF pointF2 = item.Points[this._pointIndex];
				PointF pointF3 = item.Points[this._pointIndex];
				IntPtr handle = this.Handle;
				double distanceFromTwoPoints = Module1.GetDistanceFromTwoPoints((HWND__*)handle.ToPointer(), this._subCellIndex, (double)pointF.X, (double)pointF.Y, (double)pointF3.X, (double)pointF2.Y, (double)pointF1.X, (double)item1.Y);
				int num = 0;
				if (0 < item.ParaxialCuts.Count)
				{
					do
					{
						if (item.ParaxialCuts[num].PolygonLineIndex != this._pointIndex)
						{
							num++;
						}
						else
						{
							// The length is twice the perpendicular distance, which covers both
							// sides of the segment.
							item.ParaxialCuts[num]._length = (float)((float)distanceFromTwoPoints * 2f);
							item.RecalculateDistance();
							break;
						}
					}
					while (num < item.ParaxialCuts.Count);
				}
				return;
			}
			if (this._paraxialLines)
			{
				MedicalViewerMPRPolygon polygon = this._polygons[this._polygonIndex];
				int num1 = 0;
				if (0 < polygon.ParaxialCuts.Count)
				{
					do
					{
						if (polygon.ParaxialCuts[num1].PolygonLineIndex != this._pointIndex)
						{
							num1++;
						}
						else
						{
							PointF pointF4 = this.PointToImageF(x, y, this._subCellIndex);
							PointF pointF5 = pointF4;
							// When the cursor lies on the positive-cross-product side of the
							// reference line, the drag is ignored and the spacing stays as it was.
							if (this.CrossProduct(pointF4, this._imagePoint1, this._imagePoint2))
							{
								break;
							}
							IntPtr intPtr = this.Handle;
							double distanceFromTwoPoints1 = Module1.GetDistanceFromTwoPoints((HWND__*)intPtr.ToPointer(), this._subCellIndex, (double)pointF5.X, (double)pointF5.Y, (double)this._imagePoint1.X, (double)this._imagePoint1.Y, (double)this._imagePoint2.X, (double)this._imagePoint2.Y);
							// The distance is shared out over the line index and kept at 1 or
							// more: a distance of 30 with index 3 gives 10, and a distance of 2
							// gives 0.67, which becomes 1.
							double paraxialLineIndex = distanceFromTwoPoints1 / (double)this._paraxialLineIndex;
							float single = (float)(Math.Max(1, paraxialLineIndex));
							polygon.ParaxialCuts[num1]._distance = (float)single;
							polygon.RecalculateDistance();
							if (polygon.PanoramicRepresentation != null)
							{
								polygon.PanoramicRepresentation.RefreshAnnotation();
								break;
							}
							else
							{
								break;
							}
						}
					}
					while (num1 < polygon.ParaxialCuts.Count);
				}
				return;
			}
			else
			{
				MedicalViewerMPRPolygon item2 = this._polygons[this._polygonIndex];
				PointF pointF6 = this.PointToImageF(x, y, this._subCellIndex);
				item2.Points[this._pointIndex] = pointF6;
				item2.RecalculateDistance();
				return;
			}
		}

		/// <summary>
		/// This is the z component of (p1 - p) × (p2 - p). For p = (0,0), p1 = (1,0) and p2 = (0,1)
		/// it is 1, so the result is true; swapping p1 and p2 gives -1, and collinear points give
		/// 0, so both of those are false.
		/// </summary>
		private bool CrossProduct(PointF point, PointF imagePoint1, PointF imagePoint2)
		{
			double x = (double)imagePoint1.X - point.X;
			double num = ((double)imagePoint2.Y - point.Y) * x;
			double y = (double)imagePoint1.Y - point.Y;
			double num1 = (double)imagePoint2.X - point.X;
			return num - num1 * y > 0;
		}

        /// <summary>
        /// The out values that OverPanoramicPolygon fills are discarded; only the hit result
        /// counts.
        /// </summary>
        private bool CheckIfOverMPRPolygon(int nX, int nY)
        {
            bool flag;
            int num = 0;
            int num1 = 0;
            bool flag1 = false;
            if ((int)this.OverPanoramicPolygon(nX, nY, ref num1, ref num, ref flag1) != 0 || this.CheckIfOverPolygonBody(nX, nY, false, MouseButtons.None))
            {
                flag = true;
            }
            else
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// A running action that is not a multiple-click action takes the press outright. A press
        /// over other elements is left unhandled. Otherwise the handlers are tried in order, and
        /// the first that returns true stops the chain. HandleProbeToolMouseDown stores the press
        /// point even when it returns false, so the zoom handlers after it run with _currentX and
        /// _xSelection1 already set.
        /// </summary>
        private unsafe bool HandleMouseDown(uint uMessage, long lParam, uint uAction)
		{
			bool flag;
			if (Module1.IsMultipleClickAction(this._currentAction) == 0 && this._actionStarted != MedicalViewerCurrentAction.None)
			{
				flag = true;
			}
			else if (Module1.CheckIfMouseOverOtherStuff((HWND__*)this.Handle.ToPointer(), this._subCellIndex, (int)((short)((uint)lParam)), (int)((short)((uint)lParam >> 16))) != 0)
			{
				flag = false;
			}
			else if (this.HandlePanoramicPolygonMouseDown(uMessage, lParam, uAction) || this.TranslusencyMouseDown(uMessage, lParam, uAction) || this.HandleProbeToolMouseDown(uMessage, lParam, uAction) || this.HandleClickZoomMouseDown(uMessage, lParam, uAction))
			{
				flag = true;
			}
			else
			{
				flag = this.HandleZoomToRectangleMouseDown(uMessage, lParam, uAction);
			}
			return flag;
		}

        /// <summary>
        /// The press point is recorded for every action; only action 56 shows the probe tool and
        /// starts the Create phase.
        /// </summary>
        private bool HandleProbeToolMouseDown(uint uMessage, long lParam, uint uAction)
        {
            int num;
            bool flag1 = false;
            num = (int)((short)((uint)lParam));
            this._currentX = num;
            this._xSelection1 = num;
            num = (int)((short)((uint)lParam >> 16));
            this._currentY = num;
            this._ySelection1 = num;
            if (uAction == 56)
            {
                this.EnablePropTool(true);
                flag1 = true;
                this._actionStarted = MedicalViewerCurrentAction.Create;
                this._currentAction = 56;
            }
            return flag1;
        }

        private void SetActionStarted(MedicalViewerCurrentAction actionStarted)
        {
            this._actionStarted = actionStarted;
        }

        /// <summary>
        /// Codes 57 to 59 always take the double click. A polygon in its Create phase (code 51) is
        /// finished by a double click: the cursor clip is released, the created event is raised,
        /// and the action is reset.
        /// </summary>
        private unsafe bool HandleMouseDoubleClick(long lParam, ulong wParam)
        {
            bool flag = this._currentAction == 57 || this._currentAction == 58 || this._currentAction == 59;
            if (this._currentAction == 51 && this._actionStarted == MedicalViewerCurrentAction.Create)
            {
                Module1.ClipCursor(0L);
                this.PolygonCreated();
                this.SetActionStarted(MedicalViewerCurrentAction.None);
                this._currentAction = 0;
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// The probe-tool move handler is tried only while the shared tool is visible, and it
        /// claims the move whenever the tool remains visible afterwards.
        /// </summary>
        private bool HandleMouseMove(uint uMessage, long lParam)
        {
            bool flag;
            if (this.HandlePanoramicPolygonMouseMove(uMessage, lParam) || this.TranslusencyMouseMove(uMessage, lParam) || (MedicalViewerBaseCell.StaticPropControl.Visible && this.HandleProbeToolMouseMove(uMessage, lParam)) || this.HandleClickZoomMouseMove(uMessage, lParam))
            {
                flag = true;
            }
            else
            {
                flag = this.HandleZoomToRectangleMouseMove(uMessage, lParam);
            }
            return flag;
        }

        private bool HandlePanoramicPolygonMouseMove(uint uMessage, long lParam)
        {
            int num;
            bool flag1 = false;
            // The cursor is updated on every move, before the action code is checked.
            this.UpdateActionCursor(lParam);
            if (this._currentAction != 51)
            {
                return false;
            }
            else
            {
                int num1 = (int)((short)((uint)lParam));
                this._currentX = num1;
                num = (int)((short)((uint)lParam >> 16));
                this._currentY = num;
                // In the Modify phase the dragged handle follows the cursor. Any phase other than
                // None repaints, so the Create phase also shows the polygon growing.
                if (this._actionStarted == MedicalViewerCurrentAction.Modify)
                {
                    this.MovePolygonHandles(num1, num);
                    flag1 = true;
                }
                if (this._actionStarted != MedicalViewerCurrentAction.None)
                {
                    this.RefreshAnnotation();
                }
                return flag1;
            }
        }

        private bool HandleProbeToolMouseMove(uint uMessage, long lParam)
        {
            bool visible;
            this.UpdatePropControl(this, (int)((short)((uint)lParam)), (int)((short)((uint)lParam >> 16)));
            visible = MedicalViewerBaseCell.StaticPropControl.Visible;
            return visible;
        }

        /// <summary>
        /// A horizontal drag changes the first fusion layer's scale by 1/1000 per pixel from the
        /// press point, kept within 0..1. With a baseline of 0.5 and a press at x = 100, a move to
        /// 350 gives 0.75 and a move to 700 gives 1.0. The move is claimed even when no fusion
        /// layer exists.
        /// </summary>
        private bool TranslusencyMouseMove(uint uMessage, long lParam)
        {
            float single;
            float single1;
            float single3;
            MedicalViewerSubCell item;
            bool flag1 = false;
            if (this._currentAction == 61)
            {
                int baseActiveSubCell = this.Base_ActiveSubCell;
                item = this._subCells[baseActiveSubCell];
                if (item.Fusion.Count != 0)
                {
                    MedicalViewerFusion medicalViewerFusion = item.Fusion[0];
                    float single4 = (float)((double)((float)((int)((short)((uint)lParam)) - this._xSelection2)) / 1000.0 + (double)this._oldFusion);
                    if (1f > single4)
                    {
                        single3 = single4;
                    }
                    else
                    {
                        single3 = 1f;
                    }
                    if (0f <= single3)
                    {
                        single1 = single3;
                        if (1f > single4)
                        {
                            single1 = single4;
                        }
                        single = single1;
                    }
                    else
                    {
                        single = 0f;
                    }
                    medicalViewerFusion.FusionScale = single;
                }
                flag1 = true;
            }
            return flag1;
        }

        private bool TranslusencyMouseDown(uint uMessage, long lParam, uint uAction)
        {
            MedicalViewerSubCell item;
            bool flag1 = false;
            if (uAction == 61)
            {
                this._xSelection2 = (int)((short)((uint)lParam));
                this._ySelection2 = (int)((short)((uint)lParam >> 16));
                int baseActiveSubCell = this.Base_ActiveSubCell;
                item = this._subCells[baseActiveSubCell];
                if (item.Fusion.Count != 0)
                {
                    MedicalViewerFusion item1 = item.Fusion[0];
                    this._oldFusion = item1.FusionScale;
                }
                flag1 = true;
                // Capturing the mouse keeps move and release messages coming to this cell when the
                // cursor leaves it, so the drag can always finish.
                this.Capture = true;
                this._actionStarted = MedicalViewerCurrentAction.Create;
                this._currentAction = 61;
            }
            return flag1;
        }

        /// <summary>
        /// Releases the capture taken at press time and returns to the idle code and phase.
        /// </summary>
        private bool TranslusencyMouseUp(uint uMessage, long lParam, uint uAction)
        {
            bool flag1 = false;
            if (this._currentAction == 61)
            {
                this.Capture = false;
                flag1 = true;
                this._actionStarted = MedicalViewerCurrentAction.None;
                this._currentAction = 0;
            }
            return flag1;
        }

        /// <summary>
        /// Handlers are tried in the same order as for a press, and the first that returns true
        /// stops the chain.
        /// </summary>
        private bool HandleMouseUp(uint uMessage, long lParam, uint uAction)
        {
            bool flag;
            if (this.HandlePanoramicPolygonMouseUp(uMessage, lParam, uAction) || this.TranslusencyMouseUp(uMessage, lParam, uAction) || this.HandleProbeToolMouseUp(uMessage, lParam, uAction) || this.HandleClickZoomMouseUp(uMessage, lParam, uAction))
            {
                flag = true;
            }
            else
            {
                flag = this.HandleZoomToRectangleMouseUp(uMessage, lParam, uAction);
            }
            return flag;
        }

        private bool ProbeToolEnabled
        {
            get
            {
                bool visible;
                visible = MedicalViewerBaseCell.StaticPropControl.Visible;
                return visible;
            }
        }

        /// <summary>
        /// Any release while the shared probe tool is visible hides it and resets the action.
        /// </summary>
        private bool HandleProbeToolMouseUp(uint uMessage, long lParam, uint uAction)
        {
            bool flag1 = false;
            if (this.ProbeToolEnabled)
            {
                this.EnablePropTool(false);
                this._actionStarted = MedicalViewerCurrentAction.None;
                this._currentAction = 0;
                flag1 = true;
            }
            return flag1;
        }

        private unsafe bool HandlePanoramicPolygonMouseUp(uint uMessage, long lParam, uint uAction)
        {
            int x;
            int y;
            bool flag = false;
            RasterCollection<MedicalViewerMPRPolygon> polygons = this._polygons;
            // With no polygons this handler declines; a newest polygon that has only one point
            // takes the release without doing anything else.
            if (polygons == null || polygons.Count == 0)
            {
                return flag;
            }
            if (this._polygons[this._polygons.Count - 1].Points.Count == 1)
            {
                return true;
            }
            this._currentX = (int)((short)((uint)lParam));
            this._currentY = (int)((short)((uint)lParam >> 16));
            // Ending a Modify drag releases the cursor clip and rebuilds the panoramic image for
            // the edited polygon.
            if (this._actionStarted == MedicalViewerCurrentAction.Modify)
            {
                Module1.ClipCursor(0L);
                this.UpdatePanoramicImage(this._polygonIndex, -1);
                this.SetActionStarted(MedicalViewerCurrentAction.None);
                this._currentAction = 0;
                flag = true;
            }
            if (this._handleClicked)
            {
                // A release counts as a handle click only at exactly the press pixel and outside
                // both paraxial modes. The handle flag is cleared and the release is taken in
                // every case.
                if (this._currentX == this._xSelection1 && this._currentY == this._ySelection1 && !this._paraxialHandles && !this._paraxialLines)
                {
                    x = this._currentX;
                    y = this._currentY;
                    this.SendPolygonClicked(this._polygonIndex, this._pointIndex, MedicalViewerMPRPolygonHitTest.Handle, x, y, Module1.bki(uMessage));
                }
                this._currentAction = 0;
                this._handleClicked = false;
                return true;
            }
            return flag;
        }
    }
}
