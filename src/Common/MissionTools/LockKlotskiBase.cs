/*
 * Sliding-block lock on an m_SizeX by m_SizeY grid, where m_CheckBoard marks occupied cells with 1
 * and each piece moves along one axis. DragBegin scans free cells to set pixel limits, DragMove
 * clamps to them, and DragEnd snaps to whole cells and rewrites the board. It then checks whether
 * m_TargetItem sits at (m_TargetX, m_TargetY), which opens the lock. Board rows grow downward
 * while anchored y grows upward, so vertical moves invert sign.
 */
using UnityEngine;

//华容道锁
public class LockKlotskiBase : LockBase
{
    /// <summary>
    /// 棋盘长度
    /// </summary>
    public int m_SizeX;
    /// <summary>
    /// 棋盘宽度
    /// </summary>
    public int m_SizeY;
    /// <summary>
    /// 每单位格子的尺寸
    /// </summary>
    public float m_GridSize;
    /// <summary>
    /// 锁点位置
    /// </summary>
    public LockKlotskiDragItem m_TargetItem;

    public int m_TargetX;
    public int m_TargetY;

    LockKlotskiDragItem[] m_AllItems;
    int[,] m_CheckBoard;

    //拖动逻辑需要的值
    RectTransform m_trans;
    Vector2 m_regionPos;
    float minX;
    float maxX;
    float minY;
    float maxY;

    public override void Init(params string[] itemName)
    {
        // LockBase.Init is not called here, so the bag item name is set directly and the triggers
        // get no click listeners. Pieces respond only to drags.
        if (itemName.Length > 0) { m_BagItemName = itemName[0]; }
        //根据棋盘大小 创建逻辑棋盘
        m_CheckBoard = new int[m_SizeX, m_SizeY];
        //遍历物体 并设置逻辑棋盘相关信息
        m_AllItems = new LockKlotskiDragItem[m_Triggers.Length];
        for (int i = 0; i < m_Triggers.Length; i++)
        {
            m_AllItems[i] = m_Triggers[i].GetComponent<LockKlotskiDragItem>();
            m_AllItems[i].Init(this);

            //获取物体的位置和尺寸数据 设置到逻辑棋盘中
            m_CheckBoard[m_AllItems[i].m_PosX, m_AllItems[i].m_PosY] = 1;
            for (int j = 1; j < m_AllItems[i].m_SizeX; j++)
            {
                m_CheckBoard[m_AllItems[i].m_PosX + j, m_AllItems[i].m_PosY] = 1;
            }
            for (int j = 1; j < m_AllItems[i].m_SizeY; j++)
            {
                m_CheckBoard[m_AllItems[i].m_PosX, m_AllItems[i].m_PosY + j] = 1;
            }
        }
    }

    /// <summary>
    /// 锁点状态更改
    /// </summary>
    public void ChargeOpen()
    {
        //检测锁点位置，如果在锁点位置，则成功开锁
        if (m_TargetItem.m_PosX == m_TargetX && m_TargetItem.m_PosY == m_TargetY)
        {
            LockOpen();
        }
    }

    #region 拖动检测
    //当鼠标按下，检测其拖动范围
    public void DragBegin(LockKlotskiDragItem Item)
    {
        //记录要拖动的物品
        m_trans = Item.GetComponent<RectTransform>();
        //先记录物品的初始位置，以便失败时恢复
        m_regionPos = m_trans.anchoredPosition;

        //设置拖动方向
        if (Item.m_MoveType == 0) //水平方向
        {
            //水平左边界
            int minCol = Item.m_PosX;
            int maxCol = Item.m_PosX;
            // Each free cell to the left lowers minCol by one until an occupied cell or the edge
            // stops the scan. The right scan starts past the piece's width and raises maxCol the
            // same way.
            for (int x = Item.m_PosX - 1; x >= 0; x--)
            {
                if (m_CheckBoard[x, Item.m_PosY] == 1)
                {
                    break;
                }
                else
                {
                    minCol--;
                }
            }

            //水平右边界
            for (int x = Item.m_PosX + Item.m_SizeX; x < m_CheckBoard.GetLength(0); x++)
            {
                if (m_CheckBoard[x, Item.m_PosY] == 1)
                {
                    break;
                }
                else
                {
                    maxCol++;
                }
            }

            //配置拖动边界
            minX = m_trans.anchoredPosition.x - ((Item.m_PosX - minCol) * m_GridSize);
            // Limits are the current position plus or minus the free cells times m_GridSize.
            // Example: board width 5, a size-2 piece at x 1, cells 0 and 3 free, cell 4 occupied,
            // grid 100. Then minCol is 0, maxCol is 2, and the range is x−100 to x+100.
            maxX = m_trans.anchoredPosition.x + ((maxCol - Item.m_PosX) * m_GridSize);

        }
        else if (Item.m_MoveType == 1) //垂直方向
        {
            //垂直上下边界
            int minRow = Item.m_PosY;
            int maxRow = Item.m_PosY;
            //上
            for (int y = Item.m_PosY - 1; y >= 0; y--)
            {
                if (m_CheckBoard[Item.m_PosX, y] == 1)
                {
                    break;
                }
                else
                {
                    minRow--;
                }
            }
            //下
            for (int y = Item.m_PosY + Item.m_SizeY; y < m_CheckBoard.GetLength(1); y++)
            {
                if (m_CheckBoard[Item.m_PosX, y] == 1)
                {
                    break;
                }
                else
                {
                    maxRow++;
                }
            }

            //配置拖动边界
            minY = m_trans.anchoredPosition.y - ((maxRow - Item.m_PosY) * m_GridSize);
            // Free rows below (larger y index) lower minY and free rows above raise maxY, because
            // anchored y points opposite to row order.
            maxY = m_trans.anchoredPosition.y + ((Item.m_PosY - minRow) * m_GridSize);
        }
        else
        {
        }
    }

    public void DragMove(LockKlotskiDragItem Item, Vector2 Delta)
    {
        //配置拖动边界
        if (Item.m_MoveType == 0) //水平方向
        {
            // Only the axis of the move type changes, by the full pointer delta, clamped to the
            // limits set in DragBegin. Other move types do not move.
            m_trans.anchoredPosition = new Vector2(Mathf.Clamp(m_trans.anchoredPosition.x + Delta.x, minX, maxX), m_trans.anchoredPosition.y);
        }
        else if (Item.m_MoveType == 1) //垂直方向
        {
            m_trans.anchoredPosition = new Vector2(m_trans.anchoredPosition.x, Mathf.Clamp(m_trans.anchoredPosition.y + Delta.y, minY, maxY));
        }
        else
        {
        }
    }

    public void DragEnd(LockKlotskiDragItem Item)
    {
        //配置拖动边界
        if (Item.m_MoveType == 0) //水平方向
        {
            //与初始位置之间差
            float re = m_trans.anchoredPosition.x - m_regionPos.x;
            //小于某个值 则还原位置，反之进位
            if (Mathf.Abs(re) < 10)
            {
                // A move under 10 units snaps back and returns without touching the board or
                // checking the target.
                m_trans.anchoredPosition = m_regionPos;
                return;
            }
            else
            {
                int cells;
                // Rounding is away from zero, so any drag past 10 units moves at least one cell.
                // With grid 100, re 130 gives 2 cells and re −30 gives −1. Because the limits are
                // whole free cells, the result stays inside the free run.
                if (re > 0) { cells = Mathf.CeilToInt(re / m_GridSize); } else { cells = Mathf.FloorToInt(re / m_GridSize); }
                m_regionPos.x += cells * m_GridSize;
                m_trans.anchoredPosition = m_regionPos;

                //清除key
                for (int i = 0; i < Item.m_SizeX; i++)
                {
                    m_CheckBoard[Item.m_PosX + i, Item.m_PosY] = 0;
                }
                //更改Item
                Item.m_PosX += cells;
                //设置key
                for (int i = 0; i < Item.m_SizeX; i++)
                {
                    // Old cells are cleared before new ones are set, so cells shared by the old
                    // and new span end up occupied.
                    m_CheckBoard[Item.m_PosX + i, Item.m_PosY] = 1;
                }
            }
        }
        else if (Item.m_MoveType == 1) //垂直方向
        {
            //与初始位置之间的差
            float re = m_trans.anchoredPosition.y - m_regionPos.y;
            //小于某个值 则还原位置，反之进位
            if (Mathf.Abs(re) < 10)
            {
                m_trans.anchoredPosition = m_regionPos;
                return;
            }
            else
            {
                int cells;
                if (re > 0) { cells = Mathf.CeilToInt(re / m_GridSize); } else { cells = Mathf.FloorToInt(re / m_GridSize); }
                // m_regionPos becomes the snapped position. The row index is then reduced by
                // cells, since a positive re moves up toward smaller rows.
                m_regionPos.y += cells * m_GridSize;
                m_trans.anchoredPosition = m_regionPos;
                //清除key
                for (int i = 0; i < Item.m_SizeY; i++)
                {
                    m_CheckBoard[Item.m_PosX, Item.m_PosY + i] = 0;
                }
                //更改Item
                Item.m_PosY -= cells;
                //设置key
                for (int i = 0; i < Item.m_SizeY; i++)
                {
                    m_CheckBoard[Item.m_PosX, Item.m_PosY + i] = 1;
                }
            }
        }
        else
        {
        }

        // This is reached after a snap, and also for other move types, which do not move.
        ChargeOpen();
    }
    #endregion

}
