/*
 * Builds a 2D grid of Node cells over a collider's bounds on Awake and answers position, neighbour
 * and overlap queries on it. Each cell is a square with side 2 × nodeRadius. A cell is marked
 * unwalkable when a circle of nodeRadius at its centre touches a collider in unwalkableMask. The
 * single instance is reached through MonoBaseManager. The bounds, cell size and grid array set in
 * Awake are shared by every query, so queries made before Awake see no grid.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class GridCreator : MonoBaseManager<GridCreator>
{

    public float nodeRadius = 0.5f;
    [Header("Grid Settings")] public Collider2D girdcollider;
    public Bounds bounds;
    [SerializeField]
    public Vector2 gridWorldSize;
    public LayerMask unwalkableMask;
 

    float nodeDiameter;

    [SerializeField] private int gridSizeX,gridSizeY;
 

    private Node[,] grid;

 
    
    [Header("Visualization")]
     public bool showGrid = true;
    public Color walkableColor = Color.white;
    public Color unwalkableColor = Color.red;
    
    private LineRenderer lineRenderer;
    
  
    
    protected override void Awake()
    {
        base.Awake();
        // The bounds are read once, so later moves of the collider do not change the grid.
        bounds = girdcollider.bounds;
        gridWorldSize = new  Vector2(bounds.size.x,bounds.size.y) ;
        lineRenderer = GetComponent<LineRenderer>(); 
        nodeDiameter = nodeRadius * 2;
        CreateGrid();
    }

    void CreateGrid()
    {
        // Cell counts round to the nearest integer; a 10.3 by 6.6 area with radius 0.5 gives 10 by
        // 7 cells.
        gridSizeX = Mathf.RoundToInt(gridWorldSize.x / (nodeDiameter));
        gridSizeY = Mathf.RoundToInt(gridWorldSize.y / (nodeDiameter));
        grid = new Node[gridSizeX, gridSizeY];
        Vector3 worldBottomLeft = new Vector3(bounds.min.x, bounds.min.y, 0);

        for (int x = 0; x < gridSizeX; x++)
        {
            for (int y = 0; y < gridSizeY; y++)
            {
                // Cell centres sit half a diameter in from the bottom-left corner, so with
                // diameter 1, cell (2,1) is at min + (2.5, 1.5).
                Vector3 worldPoint = worldBottomLeft + Vector3.right * (x * nodeDiameter + nodeRadius) + Vector3.up * (y * nodeDiameter + nodeRadius);
                // A cell is walkable only if no collider in unwalkableMask overlaps the circle.
                bool walkable = !(Physics2D.OverlapCircle(worldPoint, nodeRadius, unwalkableMask));
                
                grid[x, y] = new Node(walkable, worldPoint, x, y);
            }
        }
    }

    private void OnDrawGizmos()
    {
        // The toggle is flipped from the context menu entry below.
        if(!showGrid) return;
        if (grid != null)
        {
            foreach (Node node in grid)
            {
                Gizmos.color = node.walkable ? walkableColor : unwalkableColor;
                Gizmos.DrawCube(node.worldPosition, Vector3.one * nodeDiameter);
            }
        }
    }

    [ContextMenu("显示网格")]
    void CanShowGrid()
    {
        showGrid = !showGrid;
    }


    /// <summary>
    /// Like GetGridCoordinatesFromWorld, this maps from the bounds' minimum corner, so an offset
    /// collider maps as well as one centred on the world origin.
    /// </summary>
    public Node NodeFromWorldPoint(Vector3 worldPosition)
    {
        // 计算相对世界坐标
        float percentX = (worldPosition.x - bounds.min.x) / gridWorldSize.x;
        float percentY = (worldPosition.y - bounds.min.y) / gridWorldSize.y;
        
        // 保证值在0-1范围内
        percentX = Mathf.Clamp01(percentX);
        percentY = Mathf.Clamp01(percentY);
        
        // 转存网格坐标
        int x = Mathf.RoundToInt((gridSizeX - 1) * percentX);
        int y = Mathf.RoundToInt((gridSizeY - 1) * percentY);
        return grid[x,y];
    }
    
     
    // 获取任意节点的八方向邻居
    public List<Node> GetEightNeighbours(int currentX, int currentY)
    {
        // Only in-range, walkable cells among the up to eight around the centre are returned, so a
        // corner cell yields at most three.
        List<Node> neighbours = new List<Node>(8);
    
        // 遍历中心点周围的3x3网格（x和y的取值为-1,0,1）
        for (int x = -1; x <= 1; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                // 跳过中心点自身
                if (x == 0 && y == 0) continue;
            
                // 计算邻居坐标
                int checkX = currentX + x;
                int checkY = currentY + y;
            
                // 检查坐标是否在网格范围内
                if (checkX >= 0 && checkX < gridSizeX && 
                    checkY >= 0 && checkY < gridSizeY)
                {
                    // 检查节点是否可行走
                    if (grid[checkX, checkY].walkable)
                    {
                        neighbours.Add(grid[checkX, checkY]);
                    }
                }
            }
        }
    
        return neighbours;
    }
    
    public List<Node> GetFourNeighbours(int currentX, int currentY)
    {
        List<Node> neighbours = new List<Node>();
        for (int x = -1; x <= 1; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                // 四周检查
                if (x == 0 && y == 0) continue;
                // x*y is non-zero only for diagonals, so just the four orthogonal cells are
                // checked.
                if(x*y!=0) continue;

                int checkX = currentX + x;
                int checkY = currentY + y; 
            
                // 检查坐标是否在网格范围内
                if (checkX >= 0 && checkX < gridSizeX && 
                    checkY >= 0 && checkY < gridSizeY)
                {
                    // 检查节点是否可行走
                    if (grid[checkX, checkY].walkable)
                    {
                        neighbours.Add(grid[checkX, checkY]);
                    }
                }
            }
        }

        return neighbours;
    }


    /// <summary>
    /// 将世界坐标转换为网格坐标
    /// 建议替换原有的坐标获取方式
    /// </summary>
    public Vector2Int GetGridCoordinatesFromWorld(Vector3 worldPosition)
{
    // Before the grid exists, the result is (0,0).
    if (grid == null)
        return Vector2Int.zero;
    
    // 计算相对坐标
    Vector3 gridMin = bounds.min;
    Vector3 localPos = worldPosition - gridMin;
    
    // 显式计算网格索引
    int x = Mathf.FloorToInt(localPos.x / nodeDiameter);
    int y = Mathf.FloorToInt(localPos.y / nodeDiameter);
    
    // 边界保护
    x = Mathf.Clamp(x, 0, gridSizeX - 1);
    y = Mathf.Clamp(y, 0, gridSizeY - 1);
    
    return new Vector2Int(x, y);
}
    
    

    public Node[,] getGrid()
    {
        // The stored array itself is returned, so edits to its nodes change the grid that every
        // query uses.
        return grid; 
    }

    public Bounds GetGridCellBounds(Node node)
    {
        // Depth is zero, so the box is flat in z.
        return new Bounds
        {
            center = node.worldPosition,
            size = new Vector3(nodeDiameter, nodeDiameter, 0)
        };
    }
    
    // 计算两个Bounds的重叠区域面积
    public float CalculateOverlapArea(Bounds bounds1, Bounds bounds2)
    {
        // The overlap box runs from the larger min to the smaller max on each axis. Boxes
        // [0,2]×[0,2] and [1,3]×[1,3] give 1×1 = 1, while boxes that only touch give 0; depth is
        // ignored.
        Vector3 overlapMin = Vector3.Max(bounds1.min, bounds2.min);
        Vector3 overlapMax = Vector3.Min(bounds1.max, bounds2.max);
        Vector3 overlapSize = overlapMax - overlapMin;

        // 如果不重叠则返回0
        if (overlapSize.x <= 0 || overlapSize.y <= 0)
            return 0;

        return overlapSize.x * overlapSize.y;
    }



}

/// <summary>
/// Grid cell holding walkability, world centre, grid indices and path costs; fCost is recomputed
/// from gCost and hCost on each read.
/// </summary>
public class Node
{
    public bool walkable;
    public Vector3 worldPosition;
    public int gridX, gridY;
    public int gCost;
    public int hCost;
 

    public Node(bool _walkable, Vector3 _worldPos, int _gridX, int _gridY)
    {
        walkable = _walkable;
        worldPosition = _worldPos;
        gridX = _gridX;
        gridY = _gridY;
    }
    
    public int fCost => gCost + hCost;
    
    

   
}
