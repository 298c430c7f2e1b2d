/*
 * Resizes GridLayoutGroup cells every frame so that a fixed number of columns or rows, with
 * padding and spacing, exactly fills the RectTransform. With a Flexible constraint, cellSize is
 * left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Для Grid Layout делаем размер ячейки такой, чтобы он не был больше чем размер панели
/// Удобно для отображение элементов в ScrollRect
/// </summary>
[RequireComponent(typeof(GridLayoutGroup))]
public class GridLayoutCellSizeUpdater : MonoBehaviour
{
	GridLayoutGroup _layout;
	private RectTransform rectTransCmponent;
	public bool DoRect;

	void Start()
	{
		_layout = GetComponent<GridLayoutGroup>();
		rectTransCmponent = GetComponent<RectTransform>() as RectTransform;

		UpdateLayout();

	}

	private void Update()
	{
		UpdateLayout();
	}

	private void UpdateLayout()
	{
		if(_layout.constraint == GridLayoutGroup.Constraint.FixedColumnCount)
		{
			var cellSize = _layout.cellSize;
			// Example: width 1000, 4 columns, padding 10+10 and spacing 20 give 250 − (20 +
			// 3·20)/4 = 230, and 4·230 + 60 + 20 = 1000.
			cellSize.x = rectTransCmponent.rect.width / _layout.constraintCount;
			
			var totalHorizontalSpacing = _layout.padding.left + _layout.padding.right + (_layout.constraintCount -1) * _layout.spacing.x;
			cellSize.x -= totalHorizontalSpacing / _layout.constraintCount; 

			// DoRect makes the cells square, using the size just computed.
			if(DoRect)
			{
				cellSize.y = cellSize.x;
			}


			_layout.cellSize = cellSize;
		}
		else if(_layout.constraint == GridLayoutGroup.Constraint.FixedRowCount)
		{
			var cellSize = _layout.cellSize;
			cellSize.y = rectTransCmponent.rect.height / _layout.constraintCount;
			
			// In this branch totalHorizontalSpacing sums the top and bottom padding and the
			// vertical spacing.
			var totalHorizontalSpacing = _layout.padding.top + _layout.padding.bottom + (_layout.constraintCount -1) * _layout.spacing.y;
			cellSize.y -= totalHorizontalSpacing / _layout.constraintCount; 
			
			if(DoRect)
			{
				cellSize.x = cellSize.y;
			}

			_layout.cellSize = cellSize;
		}

	}
}
