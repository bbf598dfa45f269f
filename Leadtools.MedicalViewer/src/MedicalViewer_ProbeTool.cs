/*
 * Provides small popup forms that show text next to a cell and size themselves to fit it. The base
 * form hosts a label, and SetText stores the text, resizes the label and the form, then calls
 * OnSizeChecked so a subclass can reposition itself before layout resumes. The transparent variant
 * drops the label, measures with a fixed Tahoma font and renders into a bitmap on a layered
 * window. The spyglass accessory uses the hook to place itself above or below the magnifier. The
 * last type carries the probe text and its position to handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;

namespace Leadtools.MedicalViewer
{
   internal class MedicalViewerProbeTool : Form
   {
      internal Label _text;
      internal MedicalViewerBaseCell Parent;

      /// <summary>
      /// The flag becomes true only after every step succeeds; if any step throws, the finally
      /// block disposes the form before the exception propagates.
      /// </summary>
      public MedicalViewerProbeTool()
      {
         bool shouldCleanup = false;
         try
         {
            _text = new Label();
            this.Controls.Add(_text);
            _text.ForeColor = Color.Black;
            _text.BackColor = Color.FromArgb(255, 234, 174);
            _text.BorderStyle = BorderStyle.FixedSingle;
            shouldCleanup = true;
         }
         finally
         {
            if (!shouldCleanup)
               base.Dispose(true);
         }
      }

      /// <summary>
      /// The width is the widest line plus 10; the height is that line's height, truncated to an
      /// integer, times the line count, plus 7. For example, lines measuring 30x15.6 and 12x15.6
      /// give 40 by 37 (15*2+7). If no line measures wider than zero, maxSize stays empty and the
      /// result is 10 by 7.
      /// </summary>
      public void CheckTextSize(string text, Font font)
      {
         string[] splittedText = text.Split('\n');
         using (Graphics graphics = this.CreateGraphics())
         {
            SizeF size = new SizeF();
            SizeF maxSize = new SizeF();
            for (int i = 0; i < splittedText.Length; i++)
            {
               size = graphics.MeasureString(splittedText[i], font);
               if (size.Width > maxSize.Width)
                  maxSize = size;
            }
            _text.Size =
                new Size((int)(double)maxSize.Width + 10, (int)(double)maxSize.Height * splittedText.Length + 7);

            this.Size =
                   new Size((int)(double)maxSize.Width + 10, (int)(double)maxSize.Height * splittedText.Length + 7);
         }
      }

      public void CheckTextSize(string text)
      {
         CheckTextSize(text, _text.Font);
      }

      public void CheckTextSize()
      {
         CheckTextSize(_text.Text, _text.Font);
      }

      /// <summary>
      /// Passes focus straight back to the owning cell when Parent is set; with no Parent, nothing
      /// happens.
      /// </summary>
      protected override void OnGotFocus(EventArgs e)
      {
         if (Parent != null)
            Parent.Focus();
      }

      /// <summary>
      /// A hook that runs after resizing and before ResumeLayout. It is empty here and overridden
      /// to reposition the form.
      /// </summary>
      protected virtual void OnSizeChecked()
      { }

      public virtual void SetText(string text)
      {
         this.SuspendLayout();
         _text.Text = text;
         CheckTextSize(_text.Text);
         OnSizeChecked();
         this.ResumeLayout();
      }
   }

   internal partial class MedicalViewerTransparentText : MedicalViewerProbeTool
   {
      Bitmap TransparentTextBitmap;

      protected override CreateParams CreateParams
      {
         get
         {
            CreateParams createParams;
            createParams = base.CreateParams;
            createParams.ExStyle = createParams.ExStyle | 0x80000;
            return createParams;
         }  //WS_EX_LAYERED
      }

      public MedicalViewerTransparentText()
      {
         bool shouldCleanup = false;
         try
         {
            // The label is taken off the form, so the text shows only through
            // DisplayTransparentText drawing into the bitmap.
            this.Controls.Remove(_text);
            shouldCleanup = true;
         }
         finally
         {
            if (!shouldCleanup)
               base.Dispose(true);
         }
      }



      private void FreeTransparentTextBitmap()
      {
         PrivateUtilities.CallDispose(TransparentTextBitmap);
      }

      /// <summary>
      /// Measures with a new Tahoma 10 regular font instead of the label's font. The bitmap must be
      /// created after CheckTextSize, because its size is read from the form's new Width and
      /// Height.
      /// </summary>
      public override void SetText(string text)
      {
         this.SuspendLayout();
         Font nfont = new Font(new FontFamily("Tahoma"), 10, FontStyle.Regular);
         this.CheckTextSize(text, nfont);
         OnSizeChecked();

         if (TransparentTextBitmap != null)
         {
            TransparentTextBitmap.Dispose();
            TransparentTextBitmap = null;
         }
         TransparentTextBitmap = new Bitmap(this.Width, this.Height);
         DisplayTransparentText(text, nfont);

         this.ResumeLayout();
      }

      [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
      protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
      {
         // When disposing, the bitmap is freed first and the base form is disposed in the finally
         // block, so a failure while freeing the bitmap still disposes the form.
         if (disposing)
         {
            try
            {
               FreeTransparentTextBitmap();
            }
            finally
            {
               base.Dispose(true);
            }
         }
         else
            base.Dispose(false);
      }
   }

   internal class MedicalViewerSpyGlassAccessories : MedicalViewerTransparentText
   {
      public int X;
      public int Y;
      public int MagHeight;
      public int MagWidth;
      public bool IsTop;
      public MedicalViewerSpyGlassTextType Type;

      /// <summary>
      /// Centers the form horizontally on X and places it 4 pixels above or below a magnifier of
      /// height MagHeight centered at Y, both offset from the parent's screen origin. For example,
      /// with origin (10,20), X=200, Y=150, Width 60, Height 20 and MagHeight 100: Left=180; the
      /// top variant gives 20-50-20-4+150=96 and the bottom variant gives 150+20+50+4=224. Parent
      /// is dereferenced here, so it must be set before SetText runs.
      /// </summary>
      protected override void OnSizeChecked()
      {
         int rectTop;
         int rectLeft;
         int tmp;
         int XCenterPosition = (this.Width >> 1);
         tmp = (MagHeight >> 1);

         Point p = new Point(0, 0);
         Point hp = this.Parent.PointToScreen(p);
         rectLeft = hp.X;
         rectTop = hp.Y;

         if (IsTop)
         {
            this.Left = X + (rectLeft - (XCenterPosition));
            this.Top = rectTop - tmp - this.Height - 4 + Y;
         }
         else
         {
            this.Left = X + (rectLeft - (XCenterPosition));
            this.Top = Y + rectTop + tmp + 4;
         }

      }

      /// <summary>
      /// Yellow text on a black background with no label border; the top flag decides which side of
      /// the magnifier OnSizeChecked uses.
      /// </summary>
      public MedicalViewerSpyGlassAccessories([MarshalAs(UnmanagedType.U1)] bool top)
      {
         bool shouldCleanup = false;
         try
         {
            this.IsTop = top;
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            _text.ForeColor = Color.FromArgb(255, 255, 5);
            _text.BackColor = Color.Transparent;
            this.BackColor = Color.FromArgb(0, 0, 0);
            _text.BorderStyle = BorderStyle.None;
            shouldCleanup = true;
         }
         finally
         {
            if (!shouldCleanup)
               base.Dispose(true);
         }
      }
   }

   public class MedicalViewerProbeToolTextChangedEventArgs : EventArgs
   {
      string _text;
      float _x;
      float _y;
      int _subCellIndex;

      /// <summary>
      /// Text has a setter, so a handler can assign new text on the same instance, while the
      /// position and the sub-cell index stay fixed.
      /// </summary>
      public MedicalViewerProbeToolTextChangedEventArgs(int subCellIndex, float x, float y, string text)
      {
         _subCellIndex = subCellIndex;
         _x = x;
         _y = y;
         _text = text;
      }

      public string Text
      {
         get { return _text; }
         set { _text = value; }
      }

      public float X
      {
         get { return _x; }
      }

      public float Y
      {
         get { return _y; }
      }

      public int SubCellIndex
      {
         get { return _subCellIndex; }
      }
   }
}
