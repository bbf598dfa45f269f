/*
 * Declares the cell's public events, each stored in a private delegate field and raised through a
 * public raise_X method that forwards to a protected raise__X, which calls the handlers only if
 * any are attached. Most custom add/remove accessors keep a count of attached handlers. The six
 * UserAction mouse and key events share one count. The five CellMouse events each keep their own
 * count, but the five are summed before acting. When a removal brings the relevant count to zero,
 * the cell calls a Module1.L_DispContainerSet...CallBack function with its Handle and two zeros.
 * Adding a handler only updates the delegate and the count and makes no native call.
 */
using System;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Represents a cell displaying a 2D image inside the medical viewer.
   /// </summary>
   public partial class MedicalViewerCell : MedicalViewerBaseCell
   {
      #region UIChanged

      /// <summary>
      /// Raised when the cell UI changes, when IsInPlayMode changes or when the cell changes single/layout modes.
      /// </summary>
      public event EventHandler<MedicalViewerUIChangedEventArgs> UIChanged;

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      protected void raise__UIChanged(object sender, MedicalViewerUIChangedEventArgs e)
      {
         // Calls the handlers only when at least one is attached; with none the raise does
         // nothing. UIChanged is a plain field-like event, so it has no count and no native call
         // is tied to it.
         if (UIChanged != null)
            UIChanged(sender, e);
      }

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      protected void raise_UIChanged(object sender, MedicalViewerUIChangedEventArgs e)
      {
         // The public-facing name just forwards to raise__UIChanged, the same two-level pattern
         // every event in this class uses.
         raise__UIChanged(sender, e);
      }

      #endregion

      #region userActionMouseMove

      /// <summary>
      /// Holds the handlers behind UserActionMouseMove. It shares _userActionSubclassed with
      /// UserActionMouseUp, UserActionMouseDown, UserActionMouseWheel, UserActionKeyUp and
      /// UserActionKeyDown, so that count covers handlers of all six events, not just this one.
      /// </summary>
      private event EventHandler<MedicalViewerMouseEventArgs> _userActionMouseMove;

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      protected void raise__userActionMouseMove(object sender, MedicalViewerMouseEventArgs e)
      {
         if (_userActionMouseMove != null)
            _userActionMouseMove(sender, e);
      }

      /// <summary>
      /// Custom accessors let each add and remove keep the shared count in step with the delegate
      /// list, so the native action callback is only touched once no user action handler of any of
      /// the six kinds remains.
      /// </summary>
      public event EventHandler<MedicalViewerMouseEventArgs> UserActionMouseMove
      {
         add
         {
            _userActionMouseMove += value;
            // The count rises once per add, including when the same handler is added twice, since
            // delegate combination keeps duplicates.
            _userActionSubclassed++;
         }

         remove
         {
            _userActionMouseMove -= value;
            // Pre-decrements, then floors at zero. Removing a handler never added still lowers the
            // shared count. At zero it stays at zero instead of going negative.
            if (--_userActionSubclassed < 0) _userActionSubclassed = 0;
            // Example: one handler on UserActionMouseMove and one on UserActionKeyDown give a
            // count of 2. Removing the mouse-move handler leaves 1 and skips the call. Removing
            // the key-down handler reaches 0 and issues the zeroed action-callback call.
            if (_userActionSubclassed == 0)
            {
               Module1.L_DispContainerSetActionCallBack(Handle, 0, 0);
            }
         }
      }

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      public void raise_UserActionMouseMove(object sender, MedicalViewerMouseEventArgs e)
      {
         // Public so other viewer code can raise the event on this cell; the null check lives in
         // raise__userActionMouseMove.
         raise__userActionMouseMove(sender, e);
      }

      #endregion

      #region _userActionMouseUp

      /// <summary>
      /// Handlers for UserActionMouseUp; attaching or detaching them changes the same shared
      /// _userActionSubclassed count as the other five user action events.
      /// </summary>
      private event EventHandler<MedicalViewerMouseEventArgs> _userActionMouseUp;

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      protected void raise__userActionMouseUp(object sender, MedicalViewerMouseEventArgs e)
      {
         if (_userActionMouseUp != null)
            _userActionMouseUp(sender, e);
      }

      public event EventHandler<MedicalViewerMouseEventArgs> UserActionMouseUp
      {
         add
         {
            _userActionMouseUp += value;
            _userActionSubclassed++;
         }

         remove
         {
            _userActionMouseUp -= value;
            // Same zero floor as the other user action removers, so a surplus removal cannot push
            // the shared count below zero.
            if (--_userActionSubclassed < 0) _userActionSubclassed = 0;
            if (_userActionSubclassed == 0)
            {
               // Reached only when no handler of any of the six user action events is counted, not
               // just when this event's list is empty.
               Module1.L_DispContainerSetActionCallBack(Handle, 0, 0);
            }
         }
      }

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      public void raise_UserActionMouseUp(object sender, MedicalViewerMouseEventArgs e)
      {
         raise__userActionMouseUp(sender, e);
      }

      #endregion

      #region _userActionMouseDown

      /// <summary>
      /// Handlers for UserActionMouseDown, counted in the shared _userActionSubclassed.
      /// </summary>
      private event EventHandler<MedicalViewerMouseEventArgs> _userActionMouseDown;

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      protected void raise__userActionMouseDown(object sender, MedicalViewerMouseEventArgs e)
      {
         if (_userActionMouseDown != null)
            _userActionMouseDown(sender, e);
      }

      public event EventHandler<MedicalViewerMouseEventArgs> UserActionMouseDown
      {
         add
         {
            _userActionMouseDown += value;
            _userActionSubclassed++;
         }

         remove
         {
            _userActionMouseDown -= value;
            if (--_userActionSubclassed < 0) _userActionSubclassed = 0;
            if (_userActionSubclassed == 0)
            {
               // Fires on the removal that empties the shared count, whichever of the six user
               // action events it came from.
               Module1.L_DispContainerSetActionCallBack(Handle, 0, 0);
            }
         }
      }

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      public void raise_UserActionMouseDown(object sender, MedicalViewerMouseEventArgs e)
      {
         raise__userActionMouseDown(sender, e);
      }

      #endregion   

      #region userActionMouseWheel

      /// <summary>
      /// Handlers for UserActionMouseWheel; it uses the same MedicalViewerMouseEventArgs type as
      /// the other user action mouse events and counts into the shared _userActionSubclassed.
      /// </summary>
      private event EventHandler<MedicalViewerMouseEventArgs> _userActionMouseWheel;

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      protected void raise__userActionMouseWheel(object sender, MedicalViewerMouseEventArgs e)
      {
         if (_userActionMouseWheel != null)
            _userActionMouseWheel(sender, e);
      }

      public event EventHandler<MedicalViewerMouseEventArgs> UserActionMouseWheel
      {
         add
         {
            _userActionMouseWheel += value;
            _userActionSubclassed++;
         }

         remove
         {
            _userActionMouseWheel -= value;
            if (--_userActionSubclassed < 0) _userActionSubclassed = 0;
            if (_userActionSubclassed == 0)
            {
               // Zeroed action-callback call, made when the shared user action count reaches zero.
               Module1.L_DispContainerSetActionCallBack(Handle, 0, 0);
            }
         }
      }

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      public void raise_UserActionMouseWheel(object sender, MedicalViewerMouseEventArgs e)
      {
         raise__userActionMouseWheel(sender, e);
      }
      #endregion

      #region _userActionKeyUp

      /// <summary>
      /// Handlers for UserActionKeyUp. Though the argument type is MedicalViewerKeyEventArgs, it
      /// still counts into the same _userActionSubclassed as the mouse user action events.
      /// </summary>
      private event EventHandler<MedicalViewerKeyEventArgs> _userActionKeyUp;

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      protected void raise__userActionKeyUp(object sender, MedicalViewerKeyEventArgs e)
      {
         if (_userActionKeyUp != null)
            _userActionKeyUp(sender, e);
      }

      public event EventHandler<MedicalViewerKeyEventArgs> UserActionKeyUp
      {
         add
         {
            _userActionKeyUp += value;
            _userActionSubclassed++;
         }

         remove
         {
            _userActionKeyUp -= value;
            if (--_userActionSubclassed < 0) _userActionSubclassed = 0;
            if (_userActionSubclassed == 0)
            {
               // Because the count is shared, a key handler can keep the native action callback
               // alive for mouse handlers, and the reverse.
               Module1.L_DispContainerSetActionCallBack(Handle, 0, 0);
            }
         }
      }

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      public void raise_UserActionKeyUp(object sender, MedicalViewerKeyEventArgs e)
      {
         raise__userActionKeyUp(sender, e);
      }

      #endregion

      #region _userActionKeyDown

      /// <summary>
      /// Handlers for UserActionKeyDown, the sixth event sharing _userActionSubclassed.
      /// </summary>
      private event EventHandler<MedicalViewerKeyEventArgs> _userActionKeyDown;

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      protected void raise__userActionKeyDown(object sender, MedicalViewerKeyEventArgs e)
      {
         if (_userActionKeyDown != null)
            _userActionKeyDown(sender, e);
      }

      public event EventHandler<MedicalViewerKeyEventArgs> UserActionKeyDown
      {
         add
         {
            _userActionKeyDown += value;
            _userActionSubclassed++;
         }

         remove
         {
            _userActionKeyDown -= value;
            if (--_userActionSubclassed < 0) _userActionSubclassed = 0;
            if (_userActionSubclassed == 0)
            {
               // Same zeroed action-callback call as the other five user action removers.
               Module1.L_DispContainerSetActionCallBack(Handle, 0, 0);
            }
         }
      }

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      public void raise_UserActionKeyDown(object sender, MedicalViewerKeyEventArgs e)
      {
         raise__userActionKeyDown(sender, e);
      }

      #endregion

      #region CustomPaint

      /// <summary>
      /// Handlers for CustomPaint. It has its own _customPaintSubclassed count, separate from the
      /// user action count.
      /// </summary>
      private event EventHandler<MedicalViewerPaintEventArgs> _customPaint;

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      protected void raise__customPaint(object sender, MedicalViewerPaintEventArgs e)
      {
         if (_customPaint != null)
            _customPaint(sender, e);
      }

      public event EventHandler<MedicalViewerPaintEventArgs> CustomPaint
      {
         add
         {
            _customPaint += value;
            _customPaintSubclassed++;
         }

         remove 
         { 
            _customPaint -= value;
            // Floored at zero like the other counts, so extra removals leave it at zero.
            if (--_customPaintSubclassed < 0) _customPaintSubclassed = 0;
            if (_customPaintSubclassed == 0)
            {
               // Issues the zeroed paint-callback call once the last counted CustomPaint handler
               // is removed. User action and mouse handlers do not affect it.
               Module1.L_DispContainerSetPaintCallBack(Handle, 0, 0);
            }
         }
      }

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      public void raise_CustomPaint(object sender, MedicalViewerPaintEventArgs e)
      {
         raise__customPaint(sender, e);
      }

      #endregion

      #region RegionCreated

      /// <summary>
      /// Handlers for region-created notifications, invoked through raise__regionCreated. No count
      /// or native call is tied to this field.
      /// </summary>
      private event EventHandler<MedicalViewerRegionCreatedEventArgs> _regionCreated;

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      protected void raise__regionCreated(object sender, MedicalViewerRegionCreatedEventArgs e)
      {
         if (_regionCreated != null)
            _regionCreated(sender, e);
      }
       
      #endregion

      #region CellMouseMove
      /// <summary>
      /// Handlers for CellMouseMove. Each of the five CellMouse events (Move, Up, Click,
      /// DoubleClick, Down) has its own count, but all five share one native mouse callback.
      /// </summary>
      private event EventHandler<MedicalViewerCellMouseEventArgs> _cellMouseMove;

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      protected void raise__cellMouseMove(object sender, MedicalViewerCellMouseEventArgs e)
      {
         if (_cellMouseMove != null)
            _cellMouseMove(sender, e);
      }

      public event EventHandler<MedicalViewerCellMouseEventArgs> CellMouseMove
      {
         add
         {
            _cellMouseMove += value;
            // Only this event's own count rises. The shared decision is made at removal by summing
            // the five counts.
            _cellMouseMoveSubclassed++;
         }

         remove
         {
            _cellMouseMove -= value;
            if (--_cellMouseMoveSubclassed < 0) _cellMouseMoveSubclassed = 0;
            // Sums all five CellMouse counts. Example: CellMouseDown has 1 and CellMouseMove has
            // 1. Removing the move handler leaves a sum of 1, so the mouse callback is kept.
            // Removing the down handler makes the sum 0 and triggers the zeroed call.
            if (_cellMouseDownSubclassed + _cellMouseDoubleClickSubclassed + _cellMouseClickSubclassed + _cellMouseUpSubclassed + _cellMouseMoveSubclassed == 0)
            {
               Module1.L_DispContainerSetMouseCallBack(Handle, 0, 0);
            }
         }
      }

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      public void raise_CellMouseMove(object sender, MedicalViewerCellMouseEventArgs e)
      {
         // Forwards to raise__cellMouseMove, which skips the call when no handler is attached.
         raise__cellMouseMove(sender, e);
      }

      #endregion

      #region CellMouseUp
      /// <summary>
      /// Handlers for CellMouseUp, counted in _cellMouseUpSubclassed.
      /// </summary>
      private event EventHandler<MedicalViewerCellMouseEventArgs> _cellMouseUp;

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      protected void raise__cellMouseUp(object sender, MedicalViewerCellMouseEventArgs e)
      {
         if (_cellMouseUp != null)
            _cellMouseUp(sender, e);
      }

      public event EventHandler<MedicalViewerCellMouseEventArgs> CellMouseUp
      {
         add
         {
            _cellMouseUp += value;
            _cellMouseUpSubclassed++;
         }

         remove
         {
            _cellMouseUp -= value;
            if (--_cellMouseUpSubclassed < 0) _cellMouseUpSubclassed = 0;
            // Same five-term sum as the other CellMouse removers, listed in a different order, so
            // the outcome is identical.
            if (_cellMouseDownSubclassed + _cellMouseDoubleClickSubclassed + _cellMouseClickSubclassed + _cellMouseMoveSubclassed + _cellMouseUpSubclassed == 0)
            {
               Module1.L_DispContainerSetMouseCallBack(Handle, 0, 0);
            }
         }
      }

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      public void raise_CellMouseUp(object sender, MedicalViewerCellMouseEventArgs e)
      {
         raise__cellMouseUp(sender, e);
      }
      
      #endregion

      #region CellMouseClick
      /// <summary>
      /// Handlers for CellMouseClick, counted in _cellMouseClickSubclassed.
      /// </summary>
      private event EventHandler<MedicalViewerCellMouseEventArgs> _cellMouseClick;

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      protected void raise__cellMouseClick(object sender, MedicalViewerCellMouseEventArgs e)
      {
         if (_cellMouseClick != null)
            _cellMouseClick(sender, e);
      }

      public event EventHandler<MedicalViewerCellMouseEventArgs> CellMouseClick
      {
         add
         {
            _cellMouseClick += value;
            _cellMouseClickSubclassed++;
         }

         remove
         {
            _cellMouseClick -= value;
            if (--_cellMouseClickSubclassed < 0) _cellMouseClickSubclassed = 0;
            if (_cellMouseDownSubclassed + _cellMouseDoubleClickSubclassed + _cellMouseUpSubclassed + _cellMouseMoveSubclassed + _cellMouseClickSubclassed == 0)
            {
               // Zeroed mouse-callback call, made only when every CellMouse count is zero.
               Module1.L_DispContainerSetMouseCallBack(Handle, 0, 0);
            }
         }
      }

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      public void raise_CellMouseClick(object sender, MedicalViewerCellMouseEventArgs e)
      {
         raise__cellMouseClick(sender, e);
      }

      #endregion

      #region CellMouseDoubleClick
      /// <summary>
      /// Handlers for CellMouseDoubleClick, counted in _cellMouseDoubleClickSubclassed.
      /// </summary>
      private event EventHandler<MedicalViewerCellMouseEventArgs> _cellMouseDoubleClick;

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      protected void raise__cellMouseDoubleClick(object sender, MedicalViewerCellMouseEventArgs e)
      {
         if (_cellMouseDoubleClick != null)
            _cellMouseDoubleClick(sender, e);
      }

      public event EventHandler<MedicalViewerCellMouseEventArgs> CellMouseDoubleClick
      {
         add
         {
            _cellMouseDoubleClick += value;
            _cellMouseDoubleClickSubclassed++;
         }

         remove
         {
            _cellMouseDoubleClick -= value;
            if (--_cellMouseDoubleClickSubclassed < 0) _cellMouseDoubleClickSubclassed = 0;
            // A remaining handler on any other CellMouse event keeps the sum above zero and blocks
            // the call.
            if (_cellMouseDownSubclassed + _cellMouseClickSubclassed + _cellMouseUpSubclassed + _cellMouseMoveSubclassed + _cellMouseDoubleClickSubclassed == 0)
            {
               Module1.L_DispContainerSetMouseCallBack(Handle, 0, 0);
            }
         }
      }

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      public void raise_CellMouseDoubleClick(object sender, MedicalViewerCellMouseEventArgs e)
      {
         raise__cellMouseDoubleClick(sender, e);
      }

      #endregion

      #region CellMouseDown
      /// <summary>
      /// Handlers for CellMouseDown, counted in _cellMouseDownSubclassed.
      /// </summary>
      private event EventHandler<MedicalViewerCellMouseEventArgs> _cellMouseDown;

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      protected void raise__cellMouseDown(object sender, MedicalViewerCellMouseEventArgs e)
      {
         if (_cellMouseDown != null)
            _cellMouseDown(sender, e);
      }

      public event EventHandler<MedicalViewerCellMouseEventArgs> CellMouseDown
      {
         add
         {
            _cellMouseDown += value;
            _cellMouseDownSubclassed++;
         }

         remove
         {
            _cellMouseDown -= value;
            if (--_cellMouseDownSubclassed < 0) _cellMouseDownSubclassed = 0;
            if (_cellMouseDownSubclassed + _cellMouseDoubleClickSubclassed + _cellMouseClickSubclassed + _cellMouseUpSubclassed + _cellMouseMoveSubclassed == 0)
            {
               // Same shared zeroed mouse-callback call as the other four CellMouse removers.
               Module1.L_DispContainerSetMouseCallBack(Handle, 0, 0);
            }
         }
      }

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      public void raise_CellMouseDown(object sender, MedicalViewerCellMouseEventArgs e)
      {
         raise__cellMouseDown(sender, e);
      }

      #endregion

      #region DerivativeGenerated
      /// <summary>
      /// Handlers for DerivativeGenerated, counted in _derivativeGeneratedClickSubclassed.
      /// </summary>
      private event EventHandler<MedicalViewerDerivativeGeneratedEventArgs> _derivativeGenerated;

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      protected void raise__derivativeGenerated(object sender, MedicalViewerDerivativeGeneratedEventArgs e)
      {
         if (_derivativeGenerated != null)
            _derivativeGenerated(sender, e);
      }

      public event EventHandler<MedicalViewerDerivativeGeneratedEventArgs> DerivativeGenerated
      {
         add
         {
            _derivativeGenerated += value;
            _derivativeGeneratedClickSubclassed++;
         }

         remove
         {
            _derivativeGenerated -= value;
            // Floors the count at zero but makes no native call, unlike most other removers here.
            if (--_derivativeGeneratedClickSubclassed < 0) _derivativeGeneratedClickSubclassed = 0;
         }
      }

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      public void raise_DerivativeGenerated(object sender, MedicalViewerDerivativeGeneratedEventArgs e)
      {
         raise__derivativeGenerated(sender, e);
      }
      #endregion

      #region CutlineCreated
      /// <summary>
      /// Handlers for CutlineCreated, counted in _cutlineCreatedSubclassed.
      /// </summary>
      private event EventHandler<MedicalViewerCutlineCreatedEventArgs> _cutlineCreated;

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      protected void raise__cutlineCreated(object sender, MedicalViewerCutlineCreatedEventArgs e)
      {
         if (_cutlineCreated != null)
            _cutlineCreated(sender, e);
      }

      public event EventHandler<MedicalViewerCutlineCreatedEventArgs> CutlineCreated
      {
         add
         {
            _cutlineCreated += value;
            _cutlineCreatedSubclassed++;
         }

         remove
         {
            _cutlineCreated -= value;
            // Only decrements the count. There is no zero floor and no native callback call in
            // this remover.
            _cutlineCreatedSubclassed--;
         }
      }

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      public void raise_CutlineCreated(object sender, MedicalViewerCutlineCreatedEventArgs e)
      {
         raise__cutlineCreated(sender, e);
      }
      #endregion

      #region data3DFrameRequested

      /// <summary>
      /// Handlers for Data3DFrameRequested, with their own _data3DFrameRequestedSubclassed count.
      /// </summary>
      private event EventHandler<MedicalViewer3DFrameRequestedEventArgs> _data3DFrameRequested;

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      protected void raise__data3DFrameRequested(object sender, MedicalViewer3DFrameRequestedEventArgs e)
      {
         if (_data3DFrameRequested != null)
            _data3DFrameRequested(sender, e);
      }

      public event EventHandler<MedicalViewer3DFrameRequestedEventArgs> Data3DFrameRequested
      {
         add
         {
            _data3DFrameRequested += value;
            _data3DFrameRequestedSubclassed++;
         }

         remove
         {
            _data3DFrameRequested -= value;
            // Floors the count at zero before testing it.
            if (--_data3DFrameRequestedSubclassed < 0) _data3DFrameRequestedSubclassed = 0;
            if (_data3DFrameRequestedSubclassed == 0)
            {
               // Issues the zeroed request-3D-frame-data call once the last counted handler is
               // removed.
               Module1.L_DispContainerSetRequest3DFrameDataCallback(Handle, 0, 0);
            }
         }
      }

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      public void raise_Data3DFrameRequested(object sender, MedicalViewer3DFrameRequestedEventArgs e)
      {
         raise__data3DFrameRequested(sender, e);
      }
      #endregion

      #region _framesLoaded
      /// <summary>
      /// FramesLoaded uses the same counted accessor pattern, with the _framesLoaded delegate and
      /// the _framesLoadedSubclassed count.
      /// </summary>
      public event EventHandler<MedicalViewerFramesLoadedEventArgs> FramesLoaded
      {
         add
         {
            _framesLoaded += value;
            _framesLoadedSubclassed++;
         }

         remove
         {
            _framesLoaded -= value;
            if (--_framesLoadedSubclassed < 0) _framesLoadedSubclassed = 0;
            if (_framesLoadedSubclassed == 0)
            {
               // Zeroed frames-loaded callback call, made when _framesLoadedSubclassed reaches
               // zero.
               Module1.L_DispContainerSetFramesLoadedCallBack(Handle, 0, 0);
            }
         }
      }

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      public void raise_FramesLoaded(object sender, MedicalViewerFramesLoadedEventArgs e)
      {
         // Forwards to raise__framesLoaded, which does the actual invocation.
         raise__framesLoaded(sender, e);
      }
      #endregion

      #region _framesRequested

      /// <summary>
      /// FramesRequested counts its handlers in _framesRequestSubclassed and stores them in
      /// _framesRequested.
      /// </summary>
      public event EventHandler<MedicalViewerRequestedFramesInformationEventArgs> FramesRequested
      {
         add
         {
            _framesRequested += value;
            _framesRequestSubclassed++;
         }

         remove
         {
            _framesRequested -= value;
            if (--_framesRequestSubclassed < 0) _framesRequestSubclassed = 0;
            if (_framesRequestSubclassed == 0)
            {
               // The native call made for this event is L_DispContainerSetLowMemoryUsageCallBack,
               // not a frames-named function, issued with zeros when the count hits zero.
               Module1.L_DispContainerSetLowMemoryUsageCallBack(Handle, 0, 0);
            }
         }
      }

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      public void raise_FramesRequested(object sender, MedicalViewerRequestedFramesInformationEventArgs e)
      {
         raise__framesRequested(sender, e);
      }
      #endregion

      #region _animationStarted

      /// <summary>
      /// AnimationStarted counts handlers in _animationStartedSubclassed and keeps them in
      /// _animationStarted.
      /// </summary>
      public event EventHandler<MedicalViewerAnimationInformationEventArgs> AnimationStarted
      {
         add
         {
            _animationStarted += value;
            _animationStartedSubclassed++;
         }

         remove
         {
            _animationStarted -= value;
            if (--_animationStartedSubclassed < 0) _animationStartedSubclassed = 0;
            if (_animationStartedSubclassed == 0)
            {
               // Zeroed animation-started callback call, made when the count reaches zero.
               Module1.L_DispContainerSetAnimationStartedCallBack(Handle, 0, 0);
            }
         }
      }

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      public void raise_AnimationStarted(object sender, MedicalViewerAnimationInformationEventArgs e)
      {
         raise__animationStarted(sender, e);
      }
      #endregion

      #region _animationStopped
      /// <summary>
      /// AnimationStopped has its own count, independent of AnimationStarted, so each native
      /// animation callback is handled separately.
      /// </summary>
      public event EventHandler<MedicalViewerAnimationInformationEventArgs> AnimationStopped
      {
         add
         {
            _animationStopped += value;
            _animationStoppedSubclassed++;
         }

         remove
         {
            _animationStopped -= value;
            if (--_animationStoppedSubclassed < 0) _animationStoppedSubclassed = 0;
            if (_animationStoppedSubclassed == 0)
            {
               // Zeroed animation-stopped callback call, made when _animationStoppedSubclassed
               // reaches zero.
               Module1.L_DispContainerSetAnimationStoppedCallBack(Handle, 0, 0);
            }
         }
      }

      /// <summary>
      /// Used internally by the medical viewer.
      /// </summary>
      public void raise_AnimationStopped(object sender, MedicalViewerAnimationInformationEventArgs e)
      {
         // Forwards to raise__animationStopped, the protected raiser for this event.
         raise__animationStopped(sender, e);
      }
      #endregion
   }
}
