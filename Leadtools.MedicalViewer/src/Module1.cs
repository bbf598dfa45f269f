/*
 * Forwards calls unchanged from this part of the static, stateless class Module1 to export classes
 * and a few runtime helpers. Each annotation wrapper hands its handles, flags and pointers
 * straight to the matching LtAnnExports method. It returns that method's int result, or its
 * pointer in the two char* cases, without checking or translating it. The typed memset and memcpy
 * overloads cast their pointers to void* and call LtSystemExports.L_MemorySet or L_MemoryCopy,
 * passing count through without scaling. The remaining helpers route math, file and message-box
 * calls to single-precision C-style functions, wide-character functions or System.Math. No fields
 * are kept here, so this code imposes no call order.
 */
using System;
using System.Runtime.InteropServices;
using Leadtools.Internal;
using Leadtools.Kernel.Annotations;

/// <exclude/>   
internal unsafe partial class Module1
{
   // AnnShowLockedIcon
   internal static int L_AnnShowLockedIcon(void * hObject, int   bShow, uint  uFlags)
   {
      // Returns the export's int result untouched; like its neighbours, this wrapper does no null
      // or validity check on hObject, so the handle must already refer to a live object when
      // called.
      return LtAnnExports.L_AnnShowLockedIcon(hObject, bShow, uFlags);
   }

   // AnnUndo
   internal static int L_AnnUndo(void * hObject)
   {
      // Takes only the handle; Module1 has no fields, so any undo state this acts on is kept
      // outside this class.
      return LtAnnExports.L_AnnUndo(hObject);
   }

   // AnnSetNodes
   internal static int L_AnnSetNodes(void * hObject, int   bShowNodes, uint  uGapNodes, uint uFlags)
   {
      // bShowNodes travels as an int rather than a bool, so the caller chooses the exact integer
      // sent; uGapNodes and uFlags are unsigned, so negative values must be converted before the
      // call.
      return LtAnnExports.L_AnnSetNodes(hObject, bShowNodes, uGapNodes, uFlags);
   }

   // AnnGetNodes
   internal static int L_AnnGetNodes(void * hObject, int *pbShowNodes, uint *puGapNodes)
   {
      // The two pointers are forwarded as they are and the wrapper does no pinning of its own, so
      // they must stay valid and fixed in memory for the whole call, for example a local taken
      // with & or a fixed block.
      return LtAnnExports.L_AnnGetNodes(hObject, pbShowNodes, puGapNodes);
   }

   // AnnSetShowFlags
   internal static int L_AnnSetShowFlags(void * hObject, uint uShowFlags, uint uFlags)
   {
      return LtAnnExports.L_AnnSetShowFlags(hObject, uShowFlags, uFlags);
   }

   // AnnGetShowFlags
   internal static int L_AnnGetShowFlags(void * hObject, uint *puShowFlags)
   {
      return LtAnnExports.L_AnnGetShowFlags(hObject, puShowFlags);
   }

   // AnnGetAngle
   internal static int L_AnnGetAngle(void * hObject, double *pdAngle)
   {
      return LtAnnExports.L_AnnGetAngle(hObject, pdAngle);
   }

   // AnnGetAutoMenuItemEnable
   internal static int L_AnnGetAutoMenuItemEnable(void * hObject, int nObjectType, uint uItem, uint * puEnable)
   {
      // nObjectType is a signed int here, while L_AnnSetAutoBackColor and L_AnnGetAutoBackColor
      // take the object type as uint; each wrapper keeps the export's own signature, so callers
      // must cast accordingly.
      return LtAnnExports.L_AnnGetAutoMenuItemEnable(hObject, nObjectType, uItem, puEnable);
   }

   // AnnSetAutoMenuState
   internal static int L_AnnSetAutoMenuState(void * hObject, int nObjectType, byte * pEnable, byte * pEnableFlags, uint uBits, uint uFlags)
   {
      // Both byte pointers and uBits go through unchanged; nothing here looks at the arrays, so
      // their length must be settled by the caller before the call.
      return LtAnnExports.L_AnnSetAutoMenuState(hObject, nObjectType, pEnable, pEnableFlags, uBits, uFlags);
   }

   // AnnGetAutoMenuState
   internal static int L_AnnGetAutoMenuState(void * hObject, int nObjectType, byte * pEnable, byte * pEnableFlags, uint uBits)
   {
      // Mirrors the setter's pointer layout but has no uFlags parameter.
      return LtAnnExports.L_AnnGetAutoMenuState(hObject, nObjectType, pEnable, pEnableFlags, uBits);
   }

   // AnnSetAutoDefaults
   internal static int L_AnnSetAutoDefaults(void * hAutomation, void * hObject, uint uFlags)
   {
      // Takes both an automation handle and an object handle, in the export's order with
      // hAutomation first; both are void*, so swapping them would still compile.
      return LtAnnExports.L_AnnSetAutoDefaults(hAutomation, hObject, uFlags);
   }

   // AnnSetTransparentColor
   internal static int L_AnnSetTransparentColor(void * hObject, uint crTransparent, uint uFlags)
   {
      return LtAnnExports.L_AnnSetTransparentColor(hObject, crTransparent, uFlags);
   }

   // AnnGetTransparentColor
   internal static int L_AnnGetTransparentColor(void * hObject, uint *pcrTransparent)
   {
      return LtAnnExports.L_AnnGetTransparentColor(hObject, pcrTransparent);
   }

   // AnnGetUndoDepth
   internal static int L_AnnGetUndoDepth(void * hObject, uint * puUsedLevels, uint * puMaxLevels)
   {
      // Both pointers are passed in one call, so the used and maximum levels come from a single
      // query rather than two separate calls.
      return LtAnnExports.L_AnnGetUndoDepth(hObject, puUsedLevels, puMaxLevels);
   }

   // AnnSetAutoOptions
   internal static int L_AnnSetAutoOptions(void * hObject, uint uFlags)
   {
      return LtAnnExports.L_AnnSetAutoOptions(hObject, uFlags);
   }

   // AnnGetAutoOptions
   internal static int L_AnnGetAutoOptions(void * hObject, uint * puFlags)
   {
      return LtAnnExports.L_AnnGetAutoOptions(hObject, puFlags);
   }

   // AnnGetObjectFromTag
   internal static int L_AnnGetObjectFromTag(void * hContainer, uint uFlags, uint uTag, void ** phTagObject)
   {
      // phTagObject is the address of the caller's handle variable, passed as void**; no handle is
      // created or freed in this wrapper.
      return LtAnnExports.L_AnnGetObjectFromTag(hContainer, uFlags, uTag, phTagObject);
   }

   // AnnGetArea
   internal static int L_AnnGetArea(void * hObject, ulong *puCount)
   {
      // The count comes back through a ulong pointer, 64 bits wide in every process, unlike the
      // uint outputs of most getters here.
      return LtAnnExports.L_AnnGetArea(hObject, puCount);
   }

   // AnnSetAutoDialogFontSize
   internal static int L_AnnSetAutoDialogFontSize(void * hObject, int nFontSize)
   {
      return LtAnnExports.L_AnnSetAutoDialogFontSize(hObject, nFontSize);
   }

   // AnnGetAutoDialogFontSize 
   internal static int L_AnnGetAutoDialogFontSize(void * hObject, int * pnFontSize)
   {
      return LtAnnExports.L_AnnGetAutoDialogFontSize(hObject, pnFontSize);
   }

   // AnnSetGrouping
   internal static int L_AnnSetGrouping(void * hObject, int bAutoGroup, uint uFlags)
   {
      return LtAnnExports.L_AnnSetGrouping(hObject, bAutoGroup, uFlags);
   }

   // AnnGetGrouping
   internal static int L_AnnGetGrouping(void * hObject, int * pbAutoGroup)
   {
      return LtAnnExports.L_AnnGetGrouping(hObject, pbAutoGroup);
   }

   // AnnSetAutoBackColor
   internal static int L_AnnSetAutoBackColor(void * hObject, uint uObjectType, uint crBack)
   {
      return LtAnnExports.L_AnnSetAutoBackColor(hObject, uObjectType, crBack);
   }

   // AnnGetAutoBackColor
   internal static int L_AnnGetAutoBackColor(void * hObject, uint uObjectType, uint * pcrBack)
   {
      return LtAnnExports.L_AnnGetAutoBackColor(hObject, uObjectType, pcrBack);
   }

   // AnnAddUndoNode
   internal static int L_AnnAddUndoNode(void * hObject)
   {
      return LtAnnExports.L_AnnAddUndoNode(hObject);
   }

   // AnnSetAutoUndoEnable
   internal static int L_AnnSetAutoUndoEnable(void * hObject, int bEnable)
   {
      return LtAnnExports.L_AnnSetAutoUndoEnable(hObject, bEnable);
   }

   // AnnGetAutoUndoEnable
   internal static int L_AnnGetAutoUndoEnable(void * hObject, int * pbEnable)
   {
      return LtAnnExports.L_AnnGetAutoUndoEnable(hObject, pbEnable);
   }

   // AnnEncryptApply
   internal static int L_AnnEncryptApply(void * hObject, uint uEncryptFlags, uint uFlags)
   {
      return LtAnnExports.L_AnnEncryptApply(hObject, uEncryptFlags, uFlags);
   }

   // AnnDeleteUserHandle
   internal static int L_AnnDeleteUserHandle(void * hObject, int nIndex)
   {
      return LtAnnExports.L_AnnDeleteUserHandle(hObject, nIndex);
   }

   // AnnGetRotateAngle
   internal static int L_AnnGetRotateAngle(void * hObject, double * pdAngle)
   {
      return LtAnnExports.L_AnnGetRotateAngle(hObject, pdAngle);
   }

   // AnnSetRestrictToContainer
   internal static int L_AnnSetRestrictToContainer(void * hObject, int bRestrict, uint uFlags)
   {
      return LtAnnExports.L_AnnSetRestrictToContainer(hObject, bRestrict, uFlags);
   }

   // AnnGetRestrictToContainer
   internal static int L_AnnGetRestrictToContainer(void * hObject, int * pbRestrict)
   {
      return LtAnnExports.L_AnnGetRestrictToContainer(hObject, pbRestrict);
   }

   // AnnClearTextTokenTable
   internal static int L_AnnClearTextTokenTable(void * hAutomation)
   {
      return LtAnnExports.L_AnnClearTextTokenTable(hAutomation);
   }

   // AnnGetFixed
   internal static int L_AnnGetFixed(void * hObject, int *pbFixed)
   {
      return LtAnnExports.L_AnnGetFixed(hObject, pbFixed);
   }

   // AnnSetFixed
   internal static int L_AnnSetFixed(void * hObject, int bFixed, int bAdjust, uint uFlags)
   {
      // bFixed and bAdjust are two independent int arguments passed in that order; swapping them
      // would still compile, so argument order at call sites matters.
      return LtAnnExports.L_AnnSetFixed(hObject, bFixed, bAdjust, uFlags);
   }

   // AnnPushFixedState
   internal static int L_AnnPushFixedState(void * hObject, uint uFlags)
   {
      // Forwards unchanged; neither this nor L_AnnPopFixedState keeps a count, so any push and pop
      // pairing rule is enforced only by the export, if at all.
      return LtAnnExports.L_AnnPushFixedState(hObject, uFlags);
   }

   // AnnPopFixedState
   internal static int L_AnnPopFixedState(void * hObject, uint uFlags)
   {
      return LtAnnExports.L_AnnPopFixedState(hObject, uFlags);
   }

   // AnnSetUserData
   internal static int L_AnnSetUserData(void * hObject, byte * pUserData, uint uUserDataSize, uint uFlags)
   {
      // pUserData and uUserDataSize travel as a pair; the wrapper never reads the buffer, so the
      // size given must describe the memory pUserData really points to.
      return LtAnnExports.L_AnnSetUserData(hObject, pUserData, uUserDataSize, uFlags);
   }

   // AnnGetUserData
   internal static int L_AnnGetUserData(void * hObject, byte * pUserData, uint * puUserDataSize)
   {
      // The size is passed by pointer here, unlike the setter's by-value uUserDataSize.
      return LtAnnExports.L_AnnGetUserData(hObject, pUserData, puUserDataSize);
   }

   // AnnSetAutoHilightPen
   internal static int L_AnnSetAutoHilightPen(void * hAutomation, uint crHilight)
   {
      return LtAnnExports.L_AnnSetAutoHilightPen(hAutomation, crHilight);
   }

   // AnnSetOptions
   internal static int L_AnnSetOptions(void * hAutomation, uint uOptions)
   {
      return LtAnnExports.L_AnnSetOptions(hAutomation, uOptions);
   }

   // AnnGetOptions
   internal static int L_AnnGetOptions(uint * puOptions)
   {
      // Unlike L_AnnSetOptions, takes no automation handle; only the output pointer is forwarded.
      return LtAnnExports.L_AnnGetOptions(puOptions);
   }

   // AnnGetFillMode
   internal static int L_AnnGetFillMode(void * hObject, uint * puFillMode, int * pnAlpha)
   {
      return LtAnnExports.L_AnnGetFillMode(hObject, puFillMode, pnAlpha);
   }

   // AnnCalibrateRuler
   internal static int L_AnnCalibrateRuler(void * hObject, double dCalibrateLength, uint uCalibrateUnit, double dDpiRatioXtoY)
   {
      // dCalibrateLength and dDpiRatioXtoY are both double, so swapping them compiles silently;
      // uCalibrateUnit sits between them.
      return LtAnnExports.L_AnnCalibrateRuler(hObject, dCalibrateLength, uCalibrateUnit, dDpiRatioXtoY);
   }

   // AnnCalibrateRulerSuccessive
   internal static int L_AnnCalibrateRulerSuccessive(void * hObject, double dCalibrateLength, uint uCalibrateUnit)
   {
      // Same arguments as L_AnnCalibrateRuler without the X-to-Y DPI ratio; the two wrappers share
      // no code and keep no calibration state.
      return LtAnnExports.L_AnnCalibrateRulerSuccessive(hObject, dCalibrateLength, uCalibrateUnit);
   }

   // AnnTextEdit
   internal static int L_AnnTextEdit(void * hObject)
   {
      return LtAnnExports.L_AnnTextEdit(hObject);
   }

   // AnnGetAutoSnapCursor
   internal static int L_AnnGetAutoSnapCursor(void * hAutomation, int * pbSnap)
   {
      return LtAnnExports.L_AnnGetAutoSnapCursor(hAutomation, pbSnap);
   }

   // AnnSetAutoSnapCursor
   internal static int L_AnnSetAutoSnapCursor(void * hAutomation, int bSnap)
   {
      return LtAnnExports.L_AnnSetAutoSnapCursor(hAutomation, bSnap);
   }

   // AnnGetTextFixedSize
   internal static int L_AnnGetTextFixedSize(void * hObject, int *pbTextFixedSize)
   {
      return LtAnnExports.L_AnnGetTextFixedSize(hObject, pbTextFixedSize);
   }

   // AnnGetLineFixedWidth
   internal static int L_AnnGetLineFixedWidth(void * hObject, int *pbLineFixedWidth)
   {
      return LtAnnExports.L_AnnGetLineFixedWidth(hObject, pbLineFixedWidth);
   }

   // AnnSetRenderMode
   internal static int L_AnnSetRenderMode(void *hObject, uint uRenderMode, uint uFlags)
   {
      return LtAnnExports.L_AnnSetRenderMode(hObject, uRenderMode, uFlags);
   }

   // AnnDeletePage
   internal static int L_AnnDeletePage(char * pFile, int nPage)
   {
      // pFile is a char pointer, so the file name travels as UTF-16 code units, because C# char is
      // 16 bits; nPage is a signed int forwarded unchanged.
      return LtAnnExports.L_AnnDeletePage(pFile, nPage);
   }

   // AnnGetAutoText
   internal static int L_AnnGetAutoText(void * hObject, uint uItem, char * pText, ulong * puLen)
   {
      // The text pointer and its length pointer go through as a pair, and the wrapper allocates
      // nothing. puLen is ulong* here but uint* in L_AnnGetFontName, so callers cannot share one
      // length variable between them.
      return LtAnnExports.L_AnnGetAutoText(hObject, uItem, pText, puLen);
   }

   // AnnGetFontName
   internal static int L_AnnGetFontName(void * hObject, char * pFontName, uint * puLen)
   {
      return LtAnnExports.L_AnnGetFontName(hObject, pFontName, puLen);
   }

   // AnnGetHyperlink
   internal static int L_AnnGetHyperlink(void * hObject, uint *puType, uint *puMsg , ulong *pwParam , char *pLink , ulong *puLen)
   {
      // Five output pointers are forwarded in one call; pwParam is a 64-bit ulong, matching the
      // setter's wParam.
      return LtAnnExports.L_AnnGetHyperlink(hObject, puType, puMsg, pwParam, pLink, puLen);
   }

   // AnnGetText
   internal static int L_AnnGetText(void * hObject, char * pText, ulong * puLen)
   {
      return LtAnnExports.L_AnnGetText(hObject, pText, puLen);
   }

   // AnnGetUnit
   internal static int L_AnnGetUnit(void * hObject, uint * puUnit, char * pUnitAbbrev, ulong * puUnitAbbrevLen, uint * puRulerPrecision)
   {
      return LtAnnExports.L_AnnGetUnit(hObject, puUnit, pUnitAbbrev, puUnitAbbrevLen, puRulerPrecision);
   }

   // AnnLock
   internal static int L_AnnLock(void * hObject, char * pLockKey, uint uFlags)
   {
      // pLockKey is forwarded as a raw UTF-16 pointer; the key text is never copied or inspected
      // in managed code here.
      return LtAnnExports.L_AnnLock(hObject, pLockKey, uFlags);
   }

   // AnnSetAutoText
   internal static int L_AnnSetAutoText(void * hObject, uint uItem, char * pText)
   {
      return LtAnnExports.L_AnnSetAutoText(hObject, uItem, pText);
   }

   // AnnSetFontName
   internal static int L_AnnSetFontName(void * hObject, char * pFontName, uint uFlags)
   {
      return LtAnnExports.L_AnnSetFontName(hObject, pFontName, uFlags);
   }

   // AnnSetHyperlink
   internal static int L_AnnSetHyperlink(void * hObject, uint uType, uint uMsg , ulong wParam , char *pLink , uint uFlags)
   {
      return LtAnnExports.L_AnnSetHyperlink(hObject, uType, uMsg, wParam, pLink, uFlags);
   }

   // AnnSetText
   internal static int L_AnnSetText(void * hObject, char * pText, uint uFlags)
   {
      return LtAnnExports.L_AnnSetText(hObject, pText, uFlags);
   }

   // AnnSetUnit
   internal static int L_AnnSetUnit(void * hObject, uint uUnit, char * pUnitAbbrev, uint uPrecision, uint uFlags)
   {
      return LtAnnExports.L_AnnSetUnit(hObject, uUnit, pUnitAbbrev, uPrecision, uFlags);
   }

   // AnnSetVisible
   internal static int L_AnnSetVisible(void * hObject, int fVisible, uint uFlags, char * pUserList)
   {
      // pUserList is an extra char pointer also taken by L_AnnSetAutoMenuItemEnable, L_AnnGroup
      // and L_AnnUngroup; each passes it through unchanged.
      return LtAnnExports.L_AnnSetVisible(hObject, fVisible, uFlags, pUserList);
   }

   // AnnUnlock
   internal static int L_AnnUnlock(void * hObject, char * pUnlockKey, uint uFlags)
   {
      return LtAnnExports.L_AnnUnlock(hObject, pUnlockKey, uFlags);
   }

   // AnnSetProtractorOptions
   internal static int L_AnnSetProtractorOptions(void * hObject, int bAcute, uint uUnit, char * pszAbbrev, uint uPrecision, double dArcRadius, uint uFlags)
   {
      return LtAnnExports.L_AnnSetProtractorOptions(hObject, bAcute, uUnit, pszAbbrev, uPrecision, dArcRadius, uFlags);
   }

   // AnnGetProtractorOptions
   internal static int L_AnnGetProtractorOptions(void * hObject, int * pbAcute, uint * puUnit, ulong * puAbbrevLen, char * pszAbbrev, uint * puPrecision, double * pdArcRadius)
   {
      // Seven arguments are forwarded by position. puAbbrevLen comes before pszAbbrev here, while
      // L_AnnGetUnit puts the buffer before its length, so the order must be checked per wrapper.
      return LtAnnExports.L_AnnGetProtractorOptions(hObject, pbAcute, puUnit, puAbbrevLen, pszAbbrev, puPrecision, pdArcRadius);
   }

   // AnnSetAutoMenuItemEnable
   internal static int L_AnnSetAutoMenuItemEnable(void * hObject, int nObjectType, uint uItem, uint uEnable, uint uFlags, char * pUserList)
   {
      return LtAnnExports.L_AnnSetAutoMenuItemEnable(hObject, nObjectType, uItem, uEnable, uFlags, pUserList);
   }

   // AnnSetUser
   internal static int L_AnnSetUser(void * hObject, char * pOldUser, char * pNewUser, uint uFlags)
   {
      // pOldUser and pNewUser are both char pointers, so swapping them compiles silently; by
      // parameter name, the first is the old user and the second the new one.
      return LtAnnExports.L_AnnSetUser(hObject, pOldUser, pNewUser, uFlags);
   }

   // AnnGroup
   internal static int L_AnnGroup(void * hObject, uint uFlags, char * pUserList)
   {
      return LtAnnExports.L_AnnGroup(hObject, uFlags, pUserList);
   }

   // AnnUngroup
   internal static int L_AnnUngroup(void * hObject, uint uFlags, char * pUserList)
   {
      return LtAnnExports.L_AnnUngroup(hObject, uFlags, pUserList);
   }

   // AnnDeleteTextTokenTable
   internal static int L_AnnDeleteTextTokenTable(void * hAutomation, [MarshalAs(UnmanagedType.U2)] char cToken)
   {
      // cToken is a single 16-bit C# char, forwarded as a value rather than as a pointer like the
      // other text arguments.
      return LtAnnExports.L_AnnDeleteTextTokenTable(hAutomation, cToken);
   }

   // AnnSetTextRTF
   internal static int L_AnnSetTextRTF(void * hObject, uint uFormat, char * pText, uint uFlags)
   {
      return LtAnnExports.L_AnnSetTextRTF(hObject, uFormat, pText, uFlags);
   }

   // AnnGetTextRTF
   internal static int L_AnnGetTextRTF(void * hObject, uint uFormat, char * pText, ulong * puLen)
   {
      return LtAnnExports.L_AnnGetTextRTF(hObject, uFormat, pText, puLen);
   }

   // AnnSetlocale
   internal static char * L_AnnSetlocale(int nCategory, char * lpszLocale)
   {
      // Returns the export's char pointer directly; nothing is copied, so the caller reads
      // whatever memory that pointer refers to.
      return LtAnnExports.L_AnnSetlocale(nCategory, lpszLocale);
   }

   // AnnGetShowStampBorder
   internal static int L_AnnGetShowStampBorder(void * hObject, int * pbShowStampBorder)
   {
      return LtAnnExports.L_AnnGetShowStampBorder(hObject, pbShowStampBorder);
   }

   // AnnSetShowStampBorder
   internal static int L_AnnSetShowStampBorder(void * hObject, int bShowStampBorder, uint uFlags)
   {
      return LtAnnExports.L_AnnSetShowStampBorder(hObject, bShowStampBorder, uFlags);
   }

   // AnnTermLibrary
   internal static void L_AnnTermLibrary()
   {
      // Returns void, so unlike the other wrappers there is no status to check.
      LtAnnExports.L_AnnTermLibrary();
   }

   // AnnExtraData
   internal static int L_AnnExtraData(void * hObject, int nData, int nReserved)
   {
      return LtAnnExports.L_AnnExtraData(hObject, nData, nReserved);
   }

   // AnnGetUnlockKey
   internal static char * L_AnnGetUnlockKey(void * hObject)
   {
      // Returns the export's char pointer without copying or converting it.
      return LtAnnExports.L_AnnGetUnlockKey(hObject);
   }

   /// <summary>
   /// Each memset overload casts its typed pointer to void* and passes c and count unchanged. count
   /// is not scaled by the element size, so, as in C memset, it is a byte count. Clearing three
   /// window handles in a 64-bit process takes count 24 (3 × 8), not 3.
   /// </summary>
   internal static void memset(HWND__ ** dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   /// <summary>
   /// Nothing here computes a struct size, so to clear one struct the caller passes its full size,
   /// for example sizeof of that struct.
   /// </summary>
   internal static void memset(tagOVERLAYSTRUCT * dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   /// <summary>
   /// memcpy overloads take dest before src, as in C, and both must have the same pointer type;
   /// count is an unscaled byte count, just as in memset.
   /// </summary>
   internal static void memcpy(tagOVERLAYSTRUCT * dest, tagOVERLAYSTRUCT * src, ulong count)
   {
      LtSystemExports.L_MemoryCopy((void *)dest, (void *)src, count);
   }

   internal static void memset(tagSCROLLINFO * dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   internal static void memcpy(tagRECT * dest, tagRECT * src, ulong count)
   {
      LtSystemExports.L_MemoryCopy((void *)dest, (void *)src, count);
   }

   internal static void memset(tagICONPROPS * dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   /// <summary>
   /// For int arrays, clearing n elements takes count 4n, for example 40 for ten ints, because int
   /// is always 4 bytes in C#.
   /// </summary>
   internal static void memset(int * dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   internal static void memset(tagMOUSEDIRECTION * dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   internal static void memset(tagCONTAINER * dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   internal static void memset(tagANNNAMEOPTIONS * dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   internal static void memset(tagRECT * dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   internal static void memset(tagWINDOWLEVELDATA * dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   internal static void memset(HRGN__ ** dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   internal static void memset(HPALETTE__ ** dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   internal static void memset(tagCONTAINEREFFECTS * dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   /// <summary>
   /// The same byte rule applies to copying: copying 5 ints needs count 20.
   /// </summary>
   internal static void memcpy(int * dest, int * src, ulong count)
   {
      LtSystemExports.L_MemoryCopy((void *)dest, (void *)src, count);
   }

   internal static void memset(tagTEXTANNOTATIONOBJECT * dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   /// <summary>
   /// void** has its own overload, separate from the void* one, so a pointer-to-pointer argument
   /// binds here by exact type match.
   /// </summary>
   internal static void memset(void ** dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   internal static void memset(double * dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   internal static void memset(uint * dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   /// <summary>
   /// Clears an array of struct pointers, not the structs they point to; only the pointer slots
   /// themselves change.
   /// </summary>
   internal static void memset(tagOVERLAYSTRUCT ** dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   internal static void memcpy(tagOVERLAYSTRUCT ** dest, tagOVERLAYSTRUCT ** src, ulong count)
   {
      LtSystemExports.L_MemoryCopy((void *)dest, (void *)src, count);
   }

   internal static void memset(tagSUBCLASSDATA * dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   internal static void memcpy(HWND__ ** dest, HWND__ ** src, ulong count)
   {
      LtSystemExports.L_MemoryCopy((void *)dest, (void *)src, count);
   }

   internal static void memcpy(tagSPYGLASSSTRUCT * dest, tagSPYGLASSSTRUCT * src, ulong count)
   {
      LtSystemExports.L_MemoryCopy((void *)dest, (void *)src, count);
   }

   /// <summary>
   /// sbyte elements are one byte each, so this is the only typed overload where count equals the
   /// number of elements.
   /// </summary>
   internal static void memset(sbyte * dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   internal static void memset(tagGENERATORREFERENCELINE * dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   internal static void memcpy(tagGENERATORREFERENCELINE * dest, tagGENERATORREFERENCELINE * src, ulong count)
   {
      LtSystemExports.L_MemoryCopy((void *)dest, (void *)src, count);
   }

   internal static void memcpy(uint * dest, uint * src, ulong count)
   {
      LtSystemExports.L_MemoryCopy((void *)dest, (void *)src, count);
   }

   internal static void memset(tagMVREFERENCELINE * dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   internal static void memcpy(tagMVREFERENCELINE * dest, tagMVREFERENCELINE * src, ulong count)
   {
      LtSystemExports.L_MemoryCopy((void *)dest, (void *)src, count);
   }

   internal static void memcpy(double * dest, double * src, ulong count)
   {
      LtSystemExports.L_MemoryCopy((void *)dest, (void *)src, count);
   }

   internal static void memset(tagANNROTATEOPTIONS * dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   internal static void memcpy(tagMOUSEDIRECTION * dest, tagMOUSEDIRECTION * src, ulong count)
   {
      LtSystemExports.L_MemoryCopy((void *)dest, (void *)src, count);
   }

   internal static void memcpy(void ** dest, void ** src, ulong count)
   {
      LtSystemExports.L_MemoryCopy((void *)dest, (void *)src, count);
   }

   /// <summary>
   /// Untyped catch-all: C# converts any pointer type implicitly to void*, so a pointer type with
   /// no overload of its own resolves here, while an exact typed overload wins when one exists.
   /// </summary>
   internal static void memset(void * dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet(dest, c, count);
   }

   internal static void memset(_SAVEFILEOPTION * dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   internal static void memset(tagANNFILEINFO * dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   internal static void memcpy(HRGN__ ** dest, HRGN__ ** src, ulong count)
   {
      LtSystemExports.L_MemoryCopy((void *)dest, (void *)src, count);
   }

   internal static void memcpy(HPALETTE__ ** dest, HPALETTE__ ** src, ulong count)
   {
      LtSystemExports.L_MemoryCopy((void *)dest, (void *)src, count);
   }

   internal static void memcpy(tagCONTAINEREFFECTS * dest, tagCONTAINEREFFECTS * src, ulong count)
   {
      LtSystemExports.L_MemoryCopy((void *)dest, (void *)src, count);
   }

   internal static void memset(tagTEXTANNOTATIONOBJECT ** dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   internal static void memcpy(tagTEXTANNOTATIONOBJECT ** dest, tagTEXTANNOTATIONOBJECT ** src, ulong count)
   {
      LtSystemExports.L_MemoryCopy((void *)dest, (void *)src, count);
   }

   internal static void memset(int ** dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   internal static void memcpy(int ** dest, int ** src, ulong count)
   {
      LtSystemExports.L_MemoryCopy((void *)dest, (void *)src, count);
   }

   internal static void memset(char ** dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   internal static void memcpy(char ** dest, char ** src, ulong count)
   {
      LtSystemExports.L_MemoryCopy((void *)dest, (void *)src, count);
   }

   internal static void memset(tagSUBCELLFRAME * dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   internal static void memcpy(tagSUBCELLFRAME * dest, tagSUBCELLFRAME * src, ulong count)
   {
      LtSystemExports.L_MemoryCopy((void *)dest, (void *)src, count);
   }

   internal static void memset(_BITMAPHANDLE * dest, int c, ulong count)
   {
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }

   /// <summary>
   /// Passes the window handle, the UTF-16 text and caption pointers, and the style bits to
   /// MessageBoxW, the wide-character form, in the same order, and returns its int result
   /// unchanged.
   /// </summary>
   internal static int MessageBox(HWND__ * hWnd, char * lpText, char * lpCaption, uint uType)
   {
      return MessageBoxW(hWnd, lpText, lpCaption, uType);
   }

   /// <summary>
   /// Identity helper that returns the same address it receives, so writes through the result
   /// change the caller's vector; PlanePointer and MatrixPointer follow the same pattern.
   /// </summary>
   internal static D3DXVECTOR4 * VectorPointer(D3DXVECTOR4 * c)
   {
      return c;
   }

   internal static float sin(float _X)
   {
      // Stays in single precision by calling sinf rather than going through Math.Sin and double;
      // under C rules the argument is in radians.
      return sinf(_X);
   }

   internal static float cos(float _X)
   {
      return cosf(_X);
   }

   internal static float fabs(float _X)
   {
      // Widens to double, takes Math.Abs and narrows back. Every float is exactly representable as
      // a double, and so is its magnitude, so the round trip is exact: -2.5f gives 2.5f.
      return (float)Math.Abs((double)_X);
   }

   internal static float * FloatPointer(D3DXVECTOR2 * c)
   {
      // Reinterprets the vector's address as a float pointer; no data is copied, so the result
      // aliases the vector's own storage.
      return (float *)c;
   }

   internal static float floor(float _X)
   {
      // Under C rules floorf rounds toward negative infinity, so -1.5f yields -2f, not -1f.
      return floorf(_X);
   }

   internal static D3DXPLANE * PlanePointer(D3DXPLANE * c)
   {
      return c;
   }

   internal static float acos(float _X)
   {
      // Under C rules acosf yields an angle in radians from 0 to π, and its domain is -1 to 1.
      return acosf(_X);
   }

   internal static double abs(double _X)
   {
      // Double overload; Math.Abs on a double never throws, unlike the int overload.
      return Math.Abs(_X);
   }

   internal static D3DXMATRIX * MatrixPointer(D3DXMATRIX * c)
   {
      return c;
   }

   internal static int DeleteFile(char * lpFileName)
   {
      // Returns DeleteFileW's int result, so success or failure is reported as a number, not as an
      // exception.
      return DeleteFileW(lpFileName);
   }

   internal static int CopyFile(char * lpExistingFileName, char * lpNewFileName, int bFailIfExists)
   {
      // bFailIfExists is an int passed straight to CopyFileW; both path pointers are char*, so
      // swapping source and destination would compile.
      return CopyFileW(lpExistingFileName, lpNewFileName, bFailIfExists);
   }

   internal static int abs(int _X)
   {
      // Math.Abs(int) throws OverflowException for int.MinValue, -2147483648, whose magnitude
      // 2147483648 has no int representation; every other input returns normally.
      return Math.Abs(_X);
   }

   internal static void memcpy(void * dest, uint * src, ulong count)
   {
      // Mixed overload with a typed uint source and an untyped destination; count is still a byte
      // count, so copying 6 uints takes 24.
      LtSystemExports.L_MemoryCopy(dest, (void *)src, count);
   }

   internal static void memset(_MAGGLASSOPTIONS * dest, int c, ulong count)
   {
      // Like the other memset overloads, clears count bytes starting at dest without knowing the
      // struct's size, so the caller supplies it.
      LtSystemExports.L_MemorySet((void *)dest, c, count);
   }
}
