using UnityEngine;

/// <summary>
/// Draggable panel that fills its grid with rows for a list: the grid's first child is the row
/// template (and row 0); further rows are copies of it, kept and reused by later Initialize calls.
/// </summary>
public class UIDraggablePanelEx : UIDraggablePanel
{
	public class GridContents
	{
		public int index;
		public GameObject obj;
	}

	public delegate void OnSetupContents(GridContents contents, int index);

	/// <summary>
	/// Shows count rows and calls setup for each with its row index; surplus rows are hidden.
	/// </summary>
	public void Initialize(int count, OnSetupContents setup)
	{
		UIGrid grid = GetComponentInChildren<UIGrid>();
		if( null == grid )
			return;

		// A placeholder grid has no rows yet; FindChild makes its template there.
		Transform gridTrans = grid.transform;
		Transform template = gridTrans.childCount > 0 ? gridTrans.GetChild(0) : gridTrans.FindChild("Row");
		if( null == template )
			return;

		int rows = System.Math.Max(count, gridTrans.childCount);
		for( int i = 0; i < rows; ++i )
		{
			GameObject row = i < gridTrans.childCount ? gridTrans.GetChild(i).gameObject
				: NGUITools.AddChild(grid.gameObject, template.gameObject);
			row.SetActive(i < count);
			if( i < count && null != setup )
			{
				GridContents contents = new GridContents();
				contents.index = i;
				contents.obj = row;
				setup(contents, i);
			}
		}
		grid.Reposition();
	}
}
