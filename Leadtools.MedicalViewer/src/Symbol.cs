/*
 * Declares the named integer codes that the medical viewer's public and internal members use for
 * viewer modes, scaling, tags, rulers, palettes, mouse and keyboard input, file and image
 * operations, region changes, MPR requests, cursors and edit actions, along with several
 * fixed-size opaque structs. Every enum member has an explicit value, so the numbers stay the same
 * if members are reordered. Two enums carry [Flags] and are meant to be combined bitwise, and the
 * structs reserve a set number of bytes through StructLayout Size rather than exposing usable
 * fields.
 */
using System;
using System.Runtime.InteropServices;

namespace Leadtools.MedicalViewer
{
   public enum MedicalViewerUserMode
   {
      Run = 0,
      Design = 1,
   }

   public enum MedicalViewerScaleType
   {
      Normal = 0,
      Dynamic = 1,
   }

   /// <summary>
   /// Scale modes are mutually exclusive choices, not bits, so a value such as Fit (1) combined
   /// with Stretch (5) would not mean both.
   /// </summary>
   public enum MedicalViewerScaleMode
   {
      Normal = 0,
      Fit = 1,
      FitWidth = 2,
      FitHeight = 3,
      FitIfLarger = 4,
      Stretch = 5
   }

   public enum MedicalViewerScaleTagType
   {
      X = 0,
      Percentage = 1,
   }

   /// <summary>
   /// The values do not follow declaration order, since Feet is 1 although it is listed last and
   /// Micrometers starts at 2. Code that casts stored integers to this enum relies on these exact
   /// numbers, not on position.
   /// </summary>
   public enum MedicalViewerMeasurementUnit
   {
      Inches = 0,
      Micrometers = 2,
      Millimeters = 3,
      Centimeters = 4,
      Meters = 5,
      Feet = 1
   }

   public enum MedicalViewerDesignerType
   {
      EditDesigner = 0,
      DrawDesigner = 1,
      RunDesigner = 2,
   }

   public enum MedicalViewerTags
   {
      Show = 0,
      Hide = 1,
   }

   public enum MedicalViewerRulers
   {
      None = 0,
      Both = 1,
      Vertical = 2,
      Horizontal = 3
   }

   public enum MedicalViewerRulerStyle
   {
      Inverted = 0,
      Bordered = 1,
   }

   public enum MedicalViewerTextQuality
   {
      Default = 0,
      Draft = 1,
      Proof = 2,
      NonAntialiased = 3,
      Antialiased = 4,
   }

   public enum MedicalViewerPaintingMethod
   {
      Normal = 0,
      Resample = 1,
      Bicubic = 2
   }

   public enum MedicalViewerPaletteType
   {
      None = 0,
      Cool = 1,
      CyanHot = 2,
      Fire = 3,
      ICA2 = 4,
      Ice = 5,
      OrangeHot = 6,
      RainbowRGB = 7,
      RedHot = 8,
      Spectrum = 9,
   }

   public enum MedicalViewerDesignTool
   {
      Selection = 0,
      Draw = 1,
   }

   public enum MedicalViewerSplitterStyle
   {
      None = 0,
      Thin = 1,
      Thick = 2,
   }

   public enum MedicalViewerLookupTableType
   {
      None = 0,
      Linear = 1,
      Exponential = 2,
      Logarithmic = 3,
      Sigmoid = 4
   }

   public enum MedicalViewerSpyGlassTextType
   {
      None = 0,
      Actual = 1,
      Percentage = 2
   }

   public enum MedicalViewerCrosshairStyle
   {
      None = 0,
      Fine = 1,
      Invert = 2,
      InvertScreen = 3
   }

   /// <summary>
   /// The numbering runs down the left edge (0 to 2), then the top and bottom centres (3 and 4),
   /// then down the right edge (5 to 7), so it is not a row-by-row reading order.
   /// </summary>
   public enum MedicalViewerTagAlignment
   {
      TopLeft = 0,
      LeftCenter = 1,
      BottomLeft = 2,
      TopCenter = 3,
      BottomCenter = 4,
      TopRight = 5,
      RightCenter = 6,
      BottomRight = 7
   }

   /// <summary>
   /// Orientation tags take consecutive values 7 to 10 in the order left, right, top, bottom, and
   /// the remaining kinds sit around them.
   /// </summary>
   public enum MedicalViewerTagType
   {
      UserData = 0,
      Scale = 1,
      WindowLevelData = 2,
      FieldOfView = 3,
      OwnerDraw = 4,
      Frame = 5,
      RulerUnit = 6,
      LeftOrientation = 7,
      RightOrientation = 8,
      TopOrientation = 9,
      BottomOrientation = 10,
      Offset = 11,
      Alpha = 12,
      MPRType = 13
   }

   /// <summary>
   /// These are sequential codes rather than flags, so a value names exactly one button and cannot
   /// represent Left and Right pressed together.
   /// </summary>
   public enum MedicalViewerMouseButtons
   {
      None = 0,
      Left = 1,
      Right = 2,
      Middle = 3,
      Wheel = 4,
      Xbutton1 = 5,
      Xbutton2 = 6,
   }

   /// <summary>
   /// Members are distinct powers of two so they can be OR-ed, for example Shift | Ctrl gives 3 and
   /// all three give 7. None is 0 and is matched only when no modifier bit is set.
   /// </summary>
   [Flags]
   public enum MedicalViewerModifiers
   {
      None = 0,
      Shift = 1,
      Ctrl = 2,
      Alt = 4
   }

   public enum MedicalViewerFileOperation
   {
      Create = 0,
      Append = 1,
      Replace = 2,
      Insert = 3,
   }

   public enum MedicalViewerSetImageOptions
   {
      Insert = 0,
      Replace = 1
   }

   public enum MedicalViewerIconStatus
   {
      Unchecked = 0,
      Checked = 1
   }

   public enum MedicalViewerSynchronizationType
   {
      None = 0,
      Automatic = 1
   }

   public enum MedicalViewerRegionState
   {
      Removed = 0,
      Added = 1,
      Changed = 2,
   }

   /// <summary>
   /// All is 31, the OR of the five single-bit features 1 + 2 + 4 + 8 + 16. Any new feature bit
   /// would have to be 32 and would not be included in All.
   /// </summary>
   [Flags]
   public enum MedicalViewerCellImageFeatures
   {
      None = 0,
      Regions = 1,
      Annotations = 2,
      Borders = 4,
      Tags = 8,
      Rulers = 16,
      All = 31
   }

   /// <summary>
   /// Handle is 1 and Body is 2, so the listed order does not match the numeric order. None (0) is
   /// the result when neither part is hit.
   /// </summary>
   public enum MedicalViewerMPRPolygonHitTest
   {
      None = 0,
      Body = 2,
      Handle = 1,
   }

   public enum MedicalViewerNudgeToolShape
   {
      Rectangle = 0,
      Ellipse = 1,
      Slash = 2,
      BackSlash = 3,
   }

   /// <summary>
   /// The values have gaps: 3 and 7 through 10 are unassigned. Casting such an integer yields an
   /// unnamed enum value that no member compares equal to.
   /// </summary>
   public enum MedicalViewerMPRRequestType
   {
      None = 0,
      MPRImage = 1,
      CrossHair = 2,
      MPRExist = 4,
      SlabParameters = 5,
      EnableSlab = 6,
      MPRWindowLevel = 11,
      DeAttachMPR = 12,
   }

   public enum MedicalViewerCustomAnnotationRequestedObject
   {
      EditDesigner = 0,
      DrawDesigner = 1,
      AnnotationObject = 2,
   }

   /// <summary>
   /// Two value ranges are used. 200 to 210 cover movement, resize, rotation and selection cursors,
   /// while 7 to 50 cover the annotation kinds. Because the ranges do not overlap, the number alone
   /// tells which group a cursor belongs to.
   /// </summary>
   internal enum MedicalViewerCurrentCursor
   {
      None = 0,
      RunTimeHand = 200,
      MoveObject = 201,
      RotateHandle = 202,
      MoveRotationCenter = 203,
      ResizeVertical = 204,
      ResizeHorizontal = 205,
      ResizeNESW = 206,
      ResizeNWSE = 207,
      MoveFreeHandle = 208,
      SelectAnnotation = 209,
      SelectionRectangle = 210,

      AnnotationAngle = 8,
      AnnotationArrow = 10,
      AnnotationAudio = 50,
      AnnotationButton = 44,
      AnnotationClosedCurve = 36,
      AnnotationCrossProduct = 47,
      AnnotationCurve = 35,
      AnnotationEllipse = 12,
      AnnotationEncrypt = 49,
      AnnotationFreeHand = 38,
      AnnotationFreeHandHotSpot = 43,
      AnnotationHilite = 13,
      AnnotationHotSpot = 42,
      AnnotationLine = 32,
      AnnotationNote = 40,
      AnnotationPoint = 45,
      AnnotationPolygon = 34,
      AnnotationPolyline = 33,
      AnnotationPolyRuler = 46,
      AnnotationRectangle = 11,
      AnnotationRedaction = 48,
      AnnotationRuler = 7,
      AnnotationStamp = 41,
      AnnotationText = 9,
      AnnotationTextPointer = 37,
      AnnotationTextRollup = 39,
   }

   internal enum MedicalViewerReferenceLineType
   {
      Reference = 0,
      Generator = 1,
   }

   internal enum MedicalViewerLowMemoryUsageState
   {
      Begin = 0,
      AddFrame = 1,
      End = 2,
   }

   public enum MedicalViewerCellMaintenance
   {
      Size = 0,
      Pos = 1,
   }

   /// <summary>
   /// ModifyParaxialHandles is a separate action from the general Modify, so code that checks for
   /// Modify does not match it.
   /// </summary>
   internal enum MedicalViewerCurrentAction
   {
      None = 0,
      Create = 1,
      Modify = 2,
      ModifyParaxialHandles = 3
   }

   /// <summary>
   /// StructLayout fixes the size at 8 bytes, which one long field fills exactly. The private field
   /// only reserves that space and is not meant to be read as a number.
   /// </summary>
   [StructLayout(LayoutKind.Sequential, Size = 8)]
   [Microsoft.VisualC.MiscellaneousBits(64)]
   [System.Runtime.CompilerServices.NativeCppClass]
   [Microsoft.VisualC.DebugInfoInPDB]
   struct MedicalViewerMPRCellThunk
   {
      long func;
   }

   /// <summary>
   /// This has the same 8-byte, single-long layout as the MPR cell struct. Each struct is a
   /// separate type, so one cannot be passed where another is expected.
   /// </summary>
   [StructLayout(LayoutKind.Sequential, Size = 8)]
   [Microsoft.VisualC.DebugInfoInPDB]
   [Microsoft.VisualC.MiscellaneousBits(64)]
   [System.Runtime.CompilerServices.NativeCppClass]
   struct MedicalViewerThunk
   {
      long func;
   }

   [StructLayout(LayoutKind.Sequential, Size = 8)]
   [Microsoft.VisualC.MiscellaneousBits(64)]
   [System.Runtime.CompilerServices.NativeCppClass]
   [Microsoft.VisualC.DebugInfoInPDB]
   struct MedicalViewerMultiCellThunk
   {
      long func;
   }

   [StructLayout(LayoutKind.Sequential, Size = 8)]
   [Microsoft.VisualC.MiscellaneousBits(64)]
   [Microsoft.VisualC.DebugInfoInPDB]
   [System.Runtime.CompilerServices.NativeCppClass]
   struct MedicalViewerCellThunk
   {
      long func;
   }
}
namespace std
{
   /// <summary>
   /// Size = 16 reserves 16 bytes although the single long covers only the first 8. The remaining 8
   /// bytes are padding that keeps the managed size equal to the declared size.
   /// </summary>
   [StructLayout(LayoutKind.Sequential, Size = 16)]
   [Microsoft.VisualC.DebugInfoInPDB]
   [Microsoft.VisualC.MiscellaneousBits(64)]
   [System.Runtime.CompilerServices.NativeCppClass]
   struct _Exception_ptr
   {
      long _unimplemented_pp_def_order__std_unique_ptr;
   }

   /// <summary>
   /// This is declared as 24 bytes with a single 8-byte field, so 16 bytes are layout padding.
   /// </summary>
   [StructLayout(LayoutKind.Sequential, Size = 24)]
   [Microsoft.VisualC.MiscellaneousBits(64)]
   [Microsoft.VisualC.DebugInfoInPDB]
   [System.Runtime.CompilerServices.NativeCppClass]
   struct exception
   {
      long _unimplemented_pp_def_order__std_unique_ptr;
   }

   /// <summary>
   /// This has the same 24-byte opaque layout as the exception struct above it.
   /// </summary>
   [StructLayout(LayoutKind.Sequential, Size = 24)]
   [Microsoft.VisualC.DebugInfoInPDB]
   [Microsoft.VisualC.MiscellaneousBits(64)]
   [System.Runtime.CompilerServices.NativeCppClass]
   struct bad_exception
   {
      long _unimplemented_pp_def_order__std_unique_ptr;
   }

   /// <summary>
   /// This is a 24-byte opaque block with the same single-long layout.
   /// </summary>
   [StructLayout(LayoutKind.Sequential, Size = 24)]
   [Microsoft.VisualC.MiscellaneousBits(64)]
   [Microsoft.VisualC.DebugInfoInPDB]
   [System.Runtime.CompilerServices.NativeCppClass]
   struct bad_alloc
   {
      long _unimplemented_pp_def_order__std_unique_ptr;
   }

   /// <summary>
   /// This is also a 24-byte opaque block. Its size must stay at 24 to match the other
   /// exception-shaped structs it is declared alongside.
   /// </summary>
   [StructLayout(LayoutKind.Sequential, Size = 24)]
   [Microsoft.VisualC.MiscellaneousBits(64)]
   [Microsoft.VisualC.DebugInfoInPDB]
   [System.Runtime.CompilerServices.NativeCppClass]
   struct bad_array_new_length
   {
      long _unimplemented_pp_def_order__std_unique_ptr;
   }

}
