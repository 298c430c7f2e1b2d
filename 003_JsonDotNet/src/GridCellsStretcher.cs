/*
 * Sets the Grid Layout cell width to the viewport width divided by visibleItemsCount, and can set
 * the height the same way. OnEnable waits one frame before calling Execute, and Execute can also
 * be run from the context menu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
/// <summary>
/// Change cell size in Grid Layout to make then all fit in width of 
/// </summary>
public class GridCellsStretcher : MonoBehaviour
{
	public bool useGridConstraint;
	public int frameToWait;
	public bool useVertical;
	
	private RectTransform rectTransComponent;
	[SerializeField]
	private RectTransform _viewportRect;
	
	[SerializeField]
	private GridLayoutGroup _grid;
	public float visibleItemsCount = 4f;
	
	private void OnEnable() 
	{
		StartCoroutine(Wait());
	}
	
	public float viewportWidth { get; set; }

	public float viewportHeight { get; set; }
	
	void Awake()
	{
		rectTransComponent = GetComponent<RectTransform>() as RectTransform;
	}
	
	IEnumerator Wait()
	{
		yield return null;

		Execute();
	}
	
	[ContextMenu("Execute")]
	public void Execute()
	{
		if(useGridConstraint)
		{
			visibleItemsCount = _grid.constraintCount;
		}
		
		// The width is measured only while it is 0, so a later viewport resize keeps the cached
		// value until viewportWidth is reset.
		if(viewportWidth == 0f)
		{
			if(_viewportRect)
			{
 				viewportWidth = _viewportRect.rect.width;
			}
			else
			{
				viewportWidth = rectTransComponent.rect.width;
			}			
		}		

		// For example, an 800-wide viewport with 4 visible items gives 200-wide cells.
		var cellWidth = viewportWidth / visibleItemsCount;
		_grid.cellSize = new Vector2(cellWidth, _grid.cellSize.y);
		
		if(useVertical)
		{
			var cellHeight = _viewportRect.rect.height / visibleItemsCount;
			_grid.cellSize = new Vector2(_grid.cellSize.x, cellHeight);
		}
	}
}
