// Stand-in for DevComponents DotNetBar (a third-party library that can't be had here), written from the program's calls: the renderer and its colour tables (stored only).
using System.Collections;
using System.Drawing;

namespace DevComponents.DotNetBar.Rendering
{
	public class BaseRenderer
	{
	}

	public static class GlobalManager
	{
		static readonly BaseRenderer sRenderer = new Office2007Renderer();

		public static BaseRenderer Renderer { get { return sRenderer; } }
	}

	public class Office2007Renderer : BaseRenderer
	{
		readonly Office2007ColorTable mColorTable = new Office2007ColorTable();

		public Office2007ColorTable ColorTable { get { return mColorTable; } }
	}

	public class Office2007ColorTable
	{
		readonly Office2007ButtonItemColorTableCollection mButtonItemColors = new Office2007ButtonItemColorTableCollection();

		public Office2007ButtonItemColorTableCollection ButtonItemColors { get { return mButtonItemColors; } }
	}

	public class Office2007ButtonItemColorTableCollection : CollectionBase
	{
		public int Add(Office2007ButtonItemColorTable table) { return List.Add(table); }

		public bool Contains(string name)
		{
			foreach (Office2007ButtonItemColorTable table in List)
				if (table.Name == name)
					return true;
			return false;
		}
	}

	public class Office2007ButtonItemColorTable
	{
		public string Name { get; set; }
		public Office2007ButtonItemStateColorTable Default { get; set; }
		public Office2007ButtonItemStateColorTable MouseOver { get; set; }
		public Office2007ButtonItemStateColorTable Pressed { get; set; }
	}

	public class Office2007ButtonItemStateColorTable
	{
		public LinearGradientColorTable OuterBorder = new LinearGradientColorTable();
		public LinearGradientColorTable TopBackground = new LinearGradientColorTable();
		public LinearGradientColorTable BottomBackground = new LinearGradientColorTable();
		public LinearGradientColorTable BottomBackgroundHighlight = new LinearGradientColorTable();
		public Color Text;
	}

	public class LinearGradientColorTable
	{
		public Color Start, End;
	}
}
