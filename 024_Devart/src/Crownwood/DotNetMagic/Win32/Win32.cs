/*
 * Win32 enums and structs that give the numeric values and field layouts defined by the Windows
 * API to the rest of the program. They hold no logic. Each struct's field order is its memory
 * layout, because C# structs are laid out sequentially by default.
 */
namespace Crownwood.DotNetMagic.Win32
{
	using System;
  using System.Drawing.Text;
  using System.Windows.Forms.VisualStyles;

  internal enum PeekMessageFlags : int
  {
    PM_NOREMOVE		= 0x0000,
    PM_REMOVE       = 0x0001,
    PM_NOYIELD      = 0x0002
  }

  /// <summary>
  /// Each value is one distinct result code, not a bit, so values must not be combined.
  /// </summary>
  internal enum MouseActivateFlags : int
  {
    MA_ACTIVATE				= 0x0001,
    MA_ACTIVATEANDEAT		= 0x0002,
    MA_NOACTIVATE			= 0x0003,
    MA_NOACTIVATEANDEAT		= 0x0004
  }

  /// <summary>
  /// These are bits to combine with OR; for example RDW_INVALIDATE | RDW_UPDATENOW | RDW_FRAME
  /// gives 0x0501.
  /// </summary>
  [Flags]
  internal enum RedrawWindow : int
  {
    RDW_INVALIDATE   =  0x0001,
    RDW_UPDATENOW    =  0x0100,
    RDW_FRAME        =  0x0400
  }

  [Flags]
  internal enum IXMEFEN : int
  {
    IXMEFEN_WINDOW          = 0x00000001,
    IXMEFEN_CACHE           = 0x00000002,
    IXMEFEN_CLIPSIBLINGS    = 0x00000010,
    IXMEFEN_INTERSECTRGN    = 0x00000080
  }

  /// <summary>
  /// Not marked Flags, because each value is a single mode: RGN_AND | RGN_OR would give 3, which is
  /// RGN_XOR.
  /// </summary>
  internal enum CombineFlags : int
  {
    RGN_AND     = 1,
    RGN_OR      = 2,
    RGN_XOR     = 3,
    RGN_DIFF    = 4,
    RGN_COPY    = 5
  }

  internal enum AlphaFlags : byte
  {
    AC_SRC_OVER    = 0x00,
    AC_SRC_ALPHA   = 0x01 
  }

  /// <summary>
  /// Right and bottom are edge coordinates, not width and height.
  /// </summary>
  internal struct RECT 
  {
		public int left;
		public int top;
		public int right;
		public int bottom;
  }

  internal struct POINT 
  {
    public int x;
    public int y;
  }

  internal struct LOGBRUSH
  {
    public uint lbStyle;
    public uint lbColor;
    public uint lbHatch;
  }
	
  internal struct SIZE 
  {
    public int cx;
    public int cy;
  }
	
  /// <summary>
  /// The three RECTs are stored inline in this order, so reordering them shifts every later field.
  /// </summary>
  internal struct NCCALCSIZE_PARAMS 
  {
    public RECT rectProposed;
    public RECT rectBeforeMove;
    public RECT rectClientBeforeMove;
    public int lpPos;
  }

  internal enum Cursors: uint
  {
    IDC_ARROW     =  32512,
		IDC_IBEAM     =  32513,
		IDC_WAIT      =  32514,
		IDC_CROSS     =  32515,
		IDC_UPARROW   =  32516,
		IDC_SIZE      =  32640,
		IDC_ICON      =  32641,
		IDC_SIZENWSE  =  32642,
		IDC_SIZENESW  =  32643,
		IDC_SIZEWE    =  32644,
		IDC_SIZENS    =  32645,
		IDC_SIZEALL   =  32646,
		IDC_NO        =  32648,
		IDC_HAND      =  32649,
		IDC_APPSTARTING = 32650,
	  IDC_HELP      =  32651,
  }
}
