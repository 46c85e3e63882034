/*
 * Builds a flow field that steers enemies toward the player over GridCreator's grid. Each frame
 * FrushGrid finds the player's cell and runs a breadth-first search over four-way neighbours to
 * fill DistanceGrid with step counts. It then points each reached cell at its lowest-distance
 * neighbour among eight, storing the result in VectorGrid. GetMoveVector samples that field for a
 * collider, weighting each covered cell by its share of the collider's area. Start must run first,
 * as it sizes both arrays and finds the player.
 */
using DG.Tweening;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class FellowFiled : MonoBaseManager<FellowFiled>
{
    public Node[,] grid;
    /// <summary>
    /// Steps from the player's cell; -1 marks cells the search did not reach.
    /// </summary>
    public int[,] DistanceGrid;
    /// <summary>
    /// Per cell, a one-step direction toward a lower distance, or zero.
    /// </summary>
    public Vector2[,] VectorGrid;

    private GameObject TargetPlayer;

    /// <summary>
    /// Turns a neighbour offset into a vector; (0,0) serves cells with no lower neighbour.
    /// </summary>
    private static readonly Dictionary<(int, int), Vector2Int> neighborDirections = new Dictionary<(int, int), Vector2Int>
    {
        { (0, 1), new Vector2Int(0, 1) },
        { (1, 1), new Vector2Int(1, 1) },
        { (1, 0), new Vector2Int(1, 0) },
        { (1, -1), new Vector2Int(1, -1) },
        { (0, -1), new Vector2Int(0, -1) },
        { (-1, -1), new Vector2Int(-1, -1) },
        { (-1, 0), new Vector2Int(-1, 0) },
        { (-1, 1), new Vector2Int(-1, 1) },
        { (0, 0), new Vector2Int(0, 0) },
    };

    void Start()
    {
        grid = GridCreator.GetInstance().getGrid();
        DistanceGrid = new int[grid.GetLength(0), grid.GetLength(1)];
        // Looked up only once, so the tagged player must exist when Start runs.
        TargetPlayer = GameObject.FindWithTag("Player");
        VectorGrid = new Vector2[grid.GetLength(0), grid.GetLength(1)];


    }
    void Update()
    {
        FrushGrid();
    }


    //BFS:最短路径
    #region 队列计算网格到目标网格
    //初始化网格曼哈顿距离为-1
    private void InitDistance()
    {
        for (int i = 0; i < DistanceGrid.GetLength(0); i++)
            for (int j = 0; j < DistanceGrid.GetLength(1); j++)
                DistanceGrid[i, j] = -1;
    }
    //通过队列BFS计算网格内每个网格到目标网格的曼哈顿距离
    public void GetDistanceByBFS(int startX, int startY)
    {
        // Resetting on every run makes -1 mean unvisited, which the loop relies on.
        InitDistance();

        Queue<(int, int)> queue = new();
        DistanceGrid[startX, startY] = 0;
        queue.Enqueue((startX, startY));
        while (queue.Count > 0)
        {
            (int, int) cell = queue.Dequeue();

            // Four-way expansion counts orthogonal steps; e.g. across open cells, a cell two right
            // and one up of the player gets 3.
            foreach (Node neighbour in GridCreator.GetInstance().GetFourNeighbours(cell.Item1, cell.Item2))
            {
                // Breadth-first order reaches each cell first by a shortest path, so its distance
                // is set once.
                if (DistanceGrid[neighbour.gridX, neighbour.gridY] == -1)
                {
                    DistanceGrid[neighbour.gridX, neighbour.gridY] = DistanceGrid[cell.Item1, cell.Item2] + 1;
                    queue.Enqueue((neighbour.gridX, neighbour.gridY));
                }
            }
        }
    }

    #endregion

    //刷新网格 方便方块跟随玩家
    public void FrushGrid()
    {
        int gridX = GridCreator.GetInstance().GetGridCoordinatesFromWorld(TargetPlayer.transform.position).x;
        int gridY = GridCreator.GetInstance().GetGridCoordinatesFromWorld(TargetPlayer.transform.position).y;
        GetDistanceByBFS(gridX, gridY);
        GetVectorField();
    }


    #region 根据权重计算下一个网格移动方向
    //通过曼哈顿距离计算下一个方块应该移动的方向
    public void GetVectorField()
    {
        int maxX = DistanceGrid.GetLength(0), maxY = DistanceGrid.GetLength(1);
        for (int gridX = 0; gridX < maxX; gridX++)
        {
            for (int gridY = 0; gridY < maxY; gridY++)
            {
                if (DistanceGrid[gridX, gridY] == -1)
                {
                    VectorGrid[gridX, gridY] = Vector2Int.zero;
                    continue;
                }
                // Eight neighbours are compared although distances use four-way steps, so a
                // diagonal can win: from distance 5, a diagonal neighbour at 3 beats an orthogonal
                // one at 4.
                List<Node> neighbours = GridCreator.GetInstance().GetEightNeighbours(gridX, gridY);
                int minDistance = DistanceGrid[gridX, gridY];
                Node minNode = null;
                foreach (Node node in neighbours)
                {
                    // Strict < keeps the first neighbour in list order when several tie.
                    if (DistanceGrid[node.gridX, node.gridY] < minDistance)
                    {
                        minDistance = DistanceGrid[node.gridX, node.gridY];
                        minNode = node;
                    }
                }
                if (minNode != null)
                {
                    VectorGrid[gridX, gridY] = neighborDirections[(minNode.gridX - gridX, minNode.gridY - gridY)];
                    continue;
                }
                VectorGrid[gridX, gridY] = neighborDirections[(0,0)];
            }
        }
    }
    public Vector2 GetMoveVector(Collider2D enemyCollider)
    {
        GridCreator gridCreator = GridCreator.GetInstance();
        Bounds bounds = enemyCollider.bounds;
        float area = (bounds.max.x - bounds.min.x) * (bounds.max.y - bounds.min.y);
        // The scan covers only the block of cells from the cell of the box's min corner to the
        // cell of its max corner.
        Vector2Int startPosGrid = gridCreator.GetGridCoordinatesFromWorld(bounds.min);
        Vector2Int endPosGrid = gridCreator.GetGridCoordinatesFromWorld(bounds.max);
        Dictionary<(int, int), float> overLapGrid = new Dictionary<(int, int), float>();

        for (int x = startPosGrid.x; x <= endPosGrid.x; x++)
        {
            for (int y = startPosGrid.y; y <= endPosGrid.y; y++)
            {
                Bounds tempBounds = gridCreator.GetGridCellBounds(grid[x, y]);
                if (bounds.Intersects(tempBounds))
                {
                    // The weight is the overlap area over the box area; e.g. an overlap of 0.25 on
                    // a box of area 1 gives 0.25.
                    overLapGrid[(x, y)] = gridCreator.CalculateOverlapArea(bounds, tempBounds) / area;
                }
            }
        }


        Vector2 moveVector = Vector2.zero;
        for (int x = startPosGrid.x; x <= endPosGrid.x; x++)
        {
            for (int y = startPosGrid.y; y <= endPosGrid.y; y++)
            {
                if (overLapGrid.ContainsKey((x, y)))
                {
                    // E.g. 0.5 × (1,0) + 0.5 × (0,1) = (0.5,0.5), normalised below to about
                    // (0.71,0.71).
                    moveVector += overLapGrid[(x, y)] * VectorGrid[x, y];
                }
            }
        }
        // A zero sum is returned unchanged, so an enemy over cells with no direction gets no field
        // pull.
        if (moveVector == Vector2.zero)
        {
            return moveVector;

        }
        return moveVector.normalized;

    }
    #endregion


}
