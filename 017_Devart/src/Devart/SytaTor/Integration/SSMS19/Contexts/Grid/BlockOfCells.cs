/*
 * Copies the position and size of a rectangular block of grid cells out of an arbitrary object by
 * reading its properties by name through reflection. The values are then exposed read-only.
 */
using Devart.SytaTor.Integration.Interfaces;

namespace Devart.SytaTor.Integration.SSMS19.Contexts.Grid
{
	internal sealed class BlockOfCells : IBlockOfCells
	{
		private int x;
		private long y;
		private int right;
		private long bottom;
		private long height;
		private int width;
		/// <summary>
		/// All six values are read once, here. Later changes on the source object do not show up in
		/// this instance.
		/// </summary>
		public BlockOfCells(object block)
		{
			X = ReflectionUtils.Get<int>(block, "X");
			Y = ReflectionUtils.Get<long>(block, "Y");
			Right = ReflectionUtils.Get<int>(block, "Right");
			Bottom = ReflectionUtils.Get<long>(block, "Bottom");
			Width = ReflectionUtils.Get<int>(block, "Width");
			Height = ReflectionUtils.Get<long>(block, "Height");
		}
		public int X
		{
			get
			{
				return x;
			}
			private set
			{
				x = value;
			}
		}
		public long Y
		{
			get
			{
				return y;
			}
			private set
			{
				y = value;
			}
		}
		public int Right
		{
			get
			{
				return right;
			}
			private set
			{
				right = value;
			}
		}
		public long Bottom
		{
			get
			{
				return bottom;
			}
			private set
			{
				bottom = value;
			}
		}
		public long Height
		{
			get
			{
				return height;
			}
			private set
			{
				height = value;
			}
		}
		public int Width
		{
			get
			{
				return width;
			}
			private set
			{
				width = value;
			}
		}
		/// <summary>
		/// Only X and Y decide emptiness; Right, Bottom, Width and Height are not checked. For
		/// example, X = -1 with Y = 5 is empty, and X = 0 with Y = 0 is not.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				return X == -1 || Y == -1L;
			}
		}
	}
}
