/*
 * Runs a one-stroke grid puzzle in which the player drags a single path from a fixed start cell
 * through every non-blank cell. The level counts as finished when the path holds as many cells as
 * the board has non-blank cells. InitBlock runs on the new-level message. It lays pooled blocks
 * out row-major, so cell index = row * width + column with row 0 on top, seeds the path with the
 * start cell and subscribes OnPostSquareInput. Input events then grow, cut back or restart the
 * shared paths list. UpdateAllBlock repaints every block from paths and from the hint list that
 * GiveTip fills from the level answer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//----------补洞管理器-
namespace fenvovia
{
    public class FillManager : FillBlockManager
    {
        /// <summary>
        /// The player's path in drag order, beginning with StartPoint. Diagonal moves insert a
        /// corner cell, so consecutive entries stay orthogonal neighbours. UpdateAllBlock depends
        /// on this when it asks GetDirection about each pair.
        /// </summary>
        private List<int> paths = new List<int>(); //路径存储
        private List<int> temporary_paths = new List<int>(); //路径转折处存储,用于回退reset
        private Dictionary<int, List<int>> backPaths = new Dictionary<int, List<int>>(); //回退路径存储
        private List<GameObject> blockPoolEnable = new List<GameObject>(); //Block池

        private int currentTargetBlock; //当前目标块
        /// <summary>
        /// Cell the drag last reached. GetDirection and GetDirection2 measure the next entered cell
        /// from it, so a press resets it to the pressed cell.
        /// </summary>
        private int previousBlock;
        private int width; // 出题宽度
        private int height; // 出题高度
        private int StartPoint; //开始点
        private bool needNewbieTip; //是否是否新手引导
        /// <summary>
        /// Full solution path of the level; GiveTip copies it into tipedPath by matching index.
        /// </summary>
        private List<int> answer = new List<int>(); //答案路径
        /// <summary>
        /// Hint prefix of answer shown so far. Index 0 holds StartPoint in place of answer[0], so
        /// tipedPath[i] matches answer[i] for every later i.
        /// </summary>
        private List<int> tipedPath = new List<int>(); //道具提示路
        private int real_needCount; //除去空白，真正需要点击的count
        /// <summary>
        /// Most answer cells that one GiveTip call adds.
        /// </summary>
        private int tipNum = 5;
        /// <summary>
        /// Half of this, 90, is the offset in InitBlock from a grid edge to the centre of its outer
        /// row or column.
        /// </summary>
        private const float _blockWidth = 180; // block宽度可由 Grid Layout 组件 读取
        /// <summary>
        /// Set on completion, so OnPostSquareInput ignores all later input until InitBlock resets
        /// it.
        /// </summary>
        private bool isFinished;
        /// <summary>
        /// True only while a drag that began on a cell already in paths is running;
        /// OnBlockButtonEnter and UpdateAllBlock do nothing while it is false.
        /// </summary>
        private bool is_Start; //路径行走是否开始
        public void Awake()
        {
            // Registered in Awake and removed in OnDestroy, so InitBlock stays subscribed while
            // the component is disabled. The tip listener, by contrast, follows OnEnable and
            // OnDisable.
            Messenger<FillLevelModel, int>.AddListener(MessageDefines.OnStartNewLevel_Fill, InitBlock);
        }

        public void OnDestroy()
        {
            Messenger<FillLevelModel, int>.RemoveListener(MessageDefines.OnStartNewLevel_Fill, InitBlock);
        }
        private void OnEnable()
        {
            Messenger.AddListener(MessageDefines.OnUseTipItem, GiveTip);
        }

        private void OnDisable()
        {
            Messenger.RemoveListener(MessageDefines.OnUseTipItem, GiveTip);
        }
        //给提示
        private void GiveTip()
        {
            // Once the hint covers the whole answer nothing more is revealed, and the item is not
            // taken either.
            if (tipedPath.Count >= answer.Count) return;
            MonoSingleton<AudioManager>.Instance.Play(AudioType.LineTip);

            if (tipedPath.Count == 0)
            {
                //第1点忽视
                tipedPath.Add(StartPoint);
            }
            // The player's own path is cut back to the start cell before the hint is drawn.
            paths.Clear();
            paths.Add(StartPoint);
            int count = tipedPath.Count;
            //不大于5
            for (int i = count; i < answer.Count; i++)
            {
                // Stops after tipNum new cells. Example: on the first call count is 1, so
                // answer[1] to answer[5] are added. The next call has count 6 and adds answer[6]
                // to answer[10], or fewer if the answer ends first.
                if (i >= tipNum + count)
                    break;
                tipedPath.Add(answer[i]);
            }

            //强行
            bool wasStarted = is_Start;
            is_Start = true;
            UpdateAllBlock();
            is_Start = wasStarted;
            // Reached only after at least one hint cell was added; the early return above skips
            // it.
            MonoSingleton<ItemManager>.Instance.TakeOffItem(1);
        }

        //初始化
        public override void InitBlock(FillLevelModel levelModel, int best)
        {
            // Runs once per level. The collections below are emptied first because the loops
            // refill them with Add.
            isFinished = false;
            answer = levelModel.answer;
            blockDictionary.Clear();
            backPaths.Clear();
            targetImage.Clear();
            paths.Clear();
            tipedPath.Clear();
            width = levelModel.width;
            height = levelModel.height;
            RectTransform gridRectTransform = this.gameObject.GetComponent<RectTransform>();
            float spacing = 0f;
            // Centre of the top-left cell, with the grid centred on the local origin. Example:
            // width 3 gives x = -540/2 + 90 = -180, so columns sit at -180, 0 and 180. Height 2
            // gives y = 360/2 - 90 = 90 for row 0 and -90 for row 1.
            Vector2 gridStartPosition = new Vector2(-(levelModel.width * _blockWidth + (levelModel.width - 1) * spacing) * 0.5f + 90f, (levelModel.height * _blockWidth + (levelModel.height - 1) * spacing) * 0.5f - 90);
            StartPoint = levelModel.point;
            previousBlock = StartPoint;
            // The start cell is the only entry given a value here. That same value is what
            // UpdateAllBlock passes to every SetBlock call.
            targetImage.Add(levelModel.point, 0);
            int childCount = gridRectTransform.childCount;
            // Example: a 5x5 level with 3 blanks needs 22 cells, and paths must reach that count
            // to finish.
            real_needCount = levelModel.width * levelModel.height;
            if (levelModel.blank != null)
            {
                real_needCount -= levelModel.blank.Count;
            }
            //这里总数不会有很大的误差，只是条件判断优先级的问题
            if (childCount < real_needCount)
            {
                // Grows the pool only by the shortfall between existing children and needed cells.
                // Nothing is ever removed from the pool.
                for (int i = 0; i < real_needCount - childCount; i++)
                {
                    GameObject blockCopy = Instantiate(this.block.gameObject, this.transform);
                    blockCopy.SetActive(true);
                    blockPoolEnable.Add(blockCopy);
                }
            }
            // Every pooled block is hidden first and only those assigned below are shown again, so
            // extra blocks left from a larger previous level stay hidden.
            for (int i = 0; i < blockPoolEnable.Count; i++)
            {
                blockPoolEnable[i].gameObject.SetActive(false);
            }

            GameObject[] blockPool = blockPoolEnable.ToArray();
            int nextIndex = 0;
            // index walks all width*height cells row-major, blanks included, while nextIndex
            // advances only for cells that get a block. Example: width 3 with blank {1}: cell 0
            // takes pool[0], cell 1 is skipped and cell 2 takes pool[1].
            int index = -1;
            for (int i = 0; i < levelModel.height; i++)
            {
                for (int j = 0; j < levelModel.width; j++)
                {
                    index++;
                    if (levelModel.blank != null && levelModel.blank.Contains(index))
                    {
                        continue;
                    }
                    GameObject blockObject = blockPool[nextIndex];
                    nextIndex++;
                    // The object is named after its cell index, not its pool slot.
                    blockObject.name = index.ToString();
                    RectTransform blockRectTransform = blockObject.GetComponent<RectTransform>();
                    BaseBlock baseBlock = blockObject.GetComponent<BaseBlock>();
                    Vector2 blockPosition = new Vector2(
                        gridStartPosition.x + j * (_blockWidth + spacing),
                        gridStartPosition.y - i * (_blockWidth + spacing)
                    );

                    if (!targetImage.ContainsKey(index))
                    {
                        // Every cell but the start gets -1. GetAroundBlock depends on width and
                        // height, which were set above for this level.
                        baseBlock.Init(index, blockPosition, Vector3.one, -1, GetAroundBlock(index));
                    }
                    else
                    {
                        baseBlock.Init(index, blockPosition, Vector3.one, targetImage[index], GetAroundBlock(index));
                    }
                    blockDictionary.Add(index, baseBlock);
                    blockObject.SetActive(true);
                }
            }
            // Shrink-only fit in which the larger overflow ratio wins. Example: a 6-wide grid is
            // 1080 units; in a 900-wide rect whose height fits, scaleX is 1.2 and scale is about
            // 0.83. A grid that fits gives a ratio below 1, so the Min keeps the scale at 1.
            float scaleX = Mathf.Max((levelModel.width * _blockWidth / gridRectTransform.rect.width), (levelModel.height * _blockWidth / gridRectTransform.rect.height));
            float scale = Mathf.Min(1f / scaleX, 1);
            gridRectTransform.localScale = new Vector3(scale, scale, scale);

            // Removes every listener of this message, not just this one's, so repeated InitBlock
            // calls do not stack OnPostSquareInput handlers.
            Messenger<InputState>.RemoveAllListener(MessageDefines.OnPostSquareInput);
            Messenger<InputState, int>.AddListener(MessageDefines.OnPostSquareInput, OnPostSquareInput);
            // paths starts with the start cell, so pressing that cell is how the first drag
            // begins.
            paths.Add(StartPoint);
            CheckNeedNewBieTip();
        }

        //检查是否需要展示引导
        private void CheckNeedNewBieTip()
        {
            var levelIndex = MonoSingleton<LevelStyleManager>.Instance.GetCurrentLevelIndexManager();
            //只有第一次进 课程1的第一关  才弹引导小手
            if (MonoSingleton<LevelStyleManager>.Instance.playType == PlayType.Normal
                && levelIndex.GetCurrentLevel() == 1 && levelIndex.style == LevelStyle.Fill_Level_1
                && !levelIndex.GetFinishedDict().ContainsKey(1))
            {
                // needNewbieTip then decides in OnInputUP whether the hand is replayed after each
                // release.
                needNewbieTip = true;
                Messenger<NewBieState>.Broadcast(MessageDefines.NewbieTip, NewBieState.Play);
            }
            else
            {
                needNewbieTip = false;
                Messenger<NewBieState>.Broadcast(MessageDefines.NewbieTip, NewBieState.Close);
            }
        }
        #region 消息事件处理
        //消息事件处理
        //输入状态发生改变会触发此函数
        public void OnPostSquareInput(InputState input, int blockID)
        {
            // Input is ignored between completion and the next InitBlock.
            if (isFinished) { return; }
            switch (input)
            {
                case InputState.OnBlockButtonDown:
                    OnBlockButtonDown(blockID);
                    // Also called when the press started no drag; UpdateAllBlock then does nothing
                    // because is_Start is false.
                    UpdateAllBlock();
                    break;
                case InputState.OnBlockButtonEnter:
                    //有路线添加或认为则需要更新
                    if (OnBlockButtonEnter(blockID))
                    {
                        UpdateAllBlock();
                        //条件应该减去空白点误差
                        if (paths.Count == real_needCount)
                        {
                            OnGameFinished();
                        }
                    }
                    break;
                case InputState.OnBlockButtonExit:
                    OnBlockButtonExit(blockID);
                    break;
                case InputState.OnInputUP:
                    OnInputUP();
                    backPaths.Clear();
                    break;
            }
        }
        //鼠标抬起
        private void OnInputUP()
        {
            // Pressing any block closes the hand. On release it plays again after a delay unless
            // the path already covers every cell.
            if (needNewbieTip)
            {
                if (paths.Count == real_needCount)    //判断下所有点是否都涂了颜色，以免完成前引导小手消失
                {
                    Messenger<NewBieState>.Broadcast(MessageDefines.NewbieTip, NewBieState.Close);
                }
                else
                {
                    Messenger<NewBieState>.Broadcast(MessageDefines.NewbieTip, NewBieState.DelayPlay);
                }
            }
        }
        //---------------------------------OnPostSquareInput 处理---------------------------
        // 鼠标与指定方块按下状态通知
        private void OnBlockButtonDown(int blockID)
        {
            // A press ends any earlier drag. Only a press on a cell already in paths starts a new
            // one, so every drag continues the existing path.
            is_Start = false;
            BaseBlock block = GetBlock(blockID);
            if (block == null) { return; }
            // Sent for any existing block before the path check, so the hand closes even on
            // presses that start no drag.
            Messenger<NewBieState>.Broadcast(MessageDefines.NewbieTip, NewBieState.Close);
            if (paths.Contains(blockID))
            {
                is_Start = true;

                // Pressing a middle cell cuts the path back so that cell becomes its end. Example:
                // with paths [4,5,6,7], pressing 5 finds index 1 and removes three items, leaving
                // [4]; re-adding 5 gives [4,5].
                if (paths.IndexOf(blockID) != paths.Count - 1)
                {
                    //减去
                    paths.RemoveRange(paths.IndexOf(blockID), paths.Count - paths.IndexOf(blockID));
                    paths.Add(blockID);
                    temporary_paths.Clear();
                    temporary_paths.Add(blockID);
                }
                // The next entered cell is measured from here.
                previousBlock = blockID;
                MonoSingleton<AudioManager>.Instance.Play(AudioType.Fill);
            }
            else
            {
                return;
            }
        }

        // 鼠标与指定方块进入状态通知
        private bool OnBlockButtonEnter(int blockID)
        {
            if (is_Start)
            {
                // A new cell must be off the path and have a block, and the path must not be full
                // yet.
                if (!paths.Contains(blockID) && GetBlock(blockID) != null && paths.Count != real_needCount)
                {
                    // Orthogonal step: the cell is appended directly.
                    LineDirection lineDir = GetDirection(previousBlock, blockID);
                    //上下左右
                    if (lineDir != LineDirection.None)
                    {
                        previousBlock = blockID;
                        paths.Add(blockID);
                        temporary_paths.Add(blockID);

                        MonoSingleton<AudioManager>.Instance.Play(AudioType.Fill);
                        return true;
                    }
                    // Diagonal step: a corner cell that touches both cells is inserted first, so
                    // paths keeps only orthogonal steps. Example: width 4, moving from 5 to 8 adds
                    // a corner (9 or 4) and then 8.
                    LineDirection lineDir2 = GetDirection2(previousBlock, blockID);
                    //斜角
                    if (lineDir2 != LineDirection.None)
                    {
                        int cornerID = GetVaildCornerID(blockID, lineDir2);
                        // With no free corner the diagonal move is rejected and paths is left
                        // unchanged.
                        if (cornerID < 0) return false; //超出数组范围
                        paths.Add(cornerID);
                        paths.Add(blockID);
                        temporary_paths.Add(blockID);
                        temporary_paths.Add(cornerID);
                        previousBlock = blockID;

                        MonoSingleton<AudioManager>.Instance.Play(AudioType.Fill);
                        return true;
                    }
                }
                else if (paths.Contains(blockID))
                {
                    // Re-entering a cell already on the path backtracks to it. Example: paths
                    // [0,1,2,3] becomes [0,1] on entering 1. Entering the current end cuts it and
                    // re-adds it, so paths is unchanged but the method still returns true.
                    int index = paths.IndexOf(blockID);
                    paths.RemoveRange(index, paths.Count - index);
                    paths.Add(blockID);
                    temporary_paths.Add(blockID);

                    previousBlock = blockID;

                    MonoSingleton<AudioManager>.Instance.Play(AudioType.Fill);
                    return true;
                }
            }

            // A drag that has not started, an off-board cell and a non-adjacent cell all return
            // false, so no redraw follows.
            return false;
        }

        //根据输入方向获取辅助方块ID
        public int GetVaildCornerID(int blockID, LineDirection dir)
        {
            // GetCornerID2 gives the horizontal neighbour of blockID, which sits vertically next
            // to previousBlock. GetCornerID gives the vertical neighbour, which sits horizontally
            // next to it. Example: width 4, move 5→8 (RightUp): 9 is tried first, then 4.
            int cornerID = GetCornerID2(blockID, dir);

            // The second candidate is taken when it is a free cell; otherwise the first is tried.
            if (cornerID < 0 || paths.Contains(cornerID)) cornerID = GetCornerID(blockID, dir);
            if (paths.Contains(cornerID)) return -1;


            // -1 also arrives here when neither cell is on the board (missing or blank).
            if (cornerID < 0 || cornerID > width * height - 1) return -1;
            return cornerID;
        }

        private List<int> Clone(List<int> list)
        {
            // Builds a separate list, so later changes to either list do not affect the other.
            List<int> newList = new List<int>();
            foreach (int item in list)
            {
                newList.Add(item);
            }
            return newList;
        }

        // 鼠标与指定方块退出状态通知
        private void OnBlockButtonExit(int blockID)
        {

        }
        //拖拽胜利
        private void OnGameFinished()
        {
            // Set first, so no input is handled during the 0.9 s delay before the settlement page.
            isFinished = true;
            Messenger.Broadcast(MessageDefines.PlayLihua);
            MonoSingleton<HandheldVibrateController>.Instance.Vibrate();
            // Invoke finds GameFinished by name at run time, so renaming that method breaks this
            // call without any compile error.
            Invoke("GameFinished", 0.9f);
        }

        private void GameFinished()
        {
            MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Settlement_Page);
            Messenger<int>.Broadcast(MessageDefines.OnFinishLevel, 0);
        }
        #endregion

        /// <summary>
        /// Nothing calls this for Fill; the path is drawn by UpdateAllBlock.
        /// </summary>
        public override void Line(int index)
        {
        }

        #region  方块绘制
        //清楚所有方块线条
        private void UpdateAllBlock()
        {
            //只有路径有动态改变才更新
            if (is_Start)
            {

                // Every block is cleared and the whole path redrawn, so cells cut from paths lose
                // their line.
                foreach (var item in blockDictionary)
                {
                    item.Value.ClearBlock();
                }
                int previous = -1;
                // previousDir is the side through which the line entered the current cell; Middle
                // marks the start of the path.
                LineDirection previousDir = LineDirection.Middle;
                for (int i = 0; i < paths.Count; i++)
                {
                    if (i == 0)
                    {
                        previous = paths[i];
                        if (paths.Count == 1)
                        {
                            // A path of one cell shows only the start's terminal marker.
                            GetBlock(previous).transform.Find("Line/terminal").gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        // currentDir names the side of paths[i] the line enters by, and its
                        // reverse names the side of the earlier cell it leaves by. Example: width
                        // 4, paths [5,9,10]: 5 gets (Middle, Down), 9 gets (Up, Right), and 10 as
                        // the end gets (Left, Middle).
                        LineDirection currentDir = GetDirection(previous, paths[i]);
                        BaseBlock previousBlock = GetBlock(previous);
                        previousBlock.SetBlock(previousDir, ReverseDirection(currentDir), targetImage[StartPoint], false, false);
                        if (paths[0] == previous && paths.Count >= 2)
                        {
                            // Once the path leaves the start, the start's terminal marker is
                            // hidden again.
                            previousBlock.transform.Find("Line/terminal").gameObject.SetActive(false);
                        }

                        previousDir = currentDir;
                        if (i == paths.Count - 1)
                        {
                            int lastBlock = paths[i];
                            previousBlock = GetBlock(lastBlock);
                            previousBlock.SetBlock(previousDir, LineDirection.Middle, targetImage[StartPoint], false, false);
                        }
                        previous = paths[i];
                    }
                }

                //tips
                previous = -1;
                previousDir = LineDirection.Middle;
                // The hint is drawn after the player's path by the same walk over tipedPath,
                // differing only in the last SetBlock argument, true here. It never shows a
                // terminal marker.
                for (int i = 0; i < tipedPath.Count; i++)
                {
                    if (i == 0)
                    {
                        previous = tipedPath[i];
                    }
                    else
                    {
                        LineDirection currentDir = GetDirection(previous, tipedPath[i]);
                        BaseBlock previousBlock = GetBlock(previous);
                        previousBlock.SetBlock(previousDir, ReverseDirection(currentDir), targetImage[StartPoint], false, true);

                        previousDir = currentDir;
                        if (i == tipedPath.Count - 1)
                        {
                            int lastBlock = tipedPath[i];
                            previousBlock = GetBlock(lastBlock);
                            previousBlock.SetBlock(previousDir, LineDirection.Middle, targetImage[StartPoint], false, true);
                        }
                        previous = tipedPath[i];
                    }
                }
            }
        }

        //翻转方向
        public LineDirection ReverseDirection(LineDirection dir)
        {
            // Gives the opposite side for the four straight directions. Middle maps to itself, and
            // anything else, diagonals included, maps to None.
            switch (dir)
            {
                case LineDirection.Up:
                    return LineDirection.Down;
                case LineDirection.Down:
                    return LineDirection.Up;
                case LineDirection.Right:
                    return LineDirection.Left;
                case LineDirection.Left:
                    return LineDirection.Right;

                case LineDirection.Middle:
                    return LineDirection.Middle;
            }
            return LineDirection.None;
        }
        //获取辅助方向
        private LineDirection GetDirection2(int lastCell, int nextCell)
        {
            // Finds diagonal neighbours; the result names where lastCell lies as seen from
            // nextCell. RightUp means nextCell is one row down and one column left, a difference
            // of width - 1, and the column test rejects a wrap into a last column. Example: width
            // 4, 5→8 is RightUp, but 4→7 is rejected because 7 is in the last column.
            if ((nextCell - lastCell) == width - 1 && nextCell % width != (width - 1) && nextCell > width - 1)
            {
                return LineDirection.RightUp;
            }
            // nextCell is one row down and one column right; a result in column 0 would be a row
            // wrap.
            if ((nextCell - lastCell) == width + 1 && nextCell >= width && nextCell % width != 0)
            {
                return LineDirection.LeftUp;
            }
            // nextCell is one row up and one column right; it must not be in the last row or in
            // column 0.
            if ((lastCell - nextCell) == width - 1 && nextCell < (width * height - width) && nextCell % width != 0)
            {
                return LineDirection.LeftDown;
            }
            // nextCell is one row up and one column left; it must not be in the last row or in the
            // last column.
            if ((lastCell - nextCell) == width + 1 && nextCell < (width * height - width) && nextCell % width != (width - 1))
            {
                return LineDirection.RightDown;
            }
            return LineDirection.None;
        }

        //根据2个位置信息判断当前移动方向
        private LineDirection GetDirection(int lastCell, int nextCell)
        {
            //只能上下左右移动
            if (Mathf.Abs(lastCell - nextCell) % width != 0 && Mathf.Abs(lastCell - nextCell) % height != 0 && Mathf.Abs(lastCell - nextCell) != 1)
                return LineDirection.None;

            //边界处理
            if (lastCell % width == 0 && lastCell - 1 == nextCell)
                return LineDirection.None;
            // Example: with width 4, 3→4 wraps from the end of row 0 to the start of row 1 and
            // gives None.
            if (lastCell % width == width - 1 && lastCell + 1 == nextCell)
                return LineDirection.None;

            // Only a difference of exactly width or 1 yields a direction. The result names the
            // side of nextCell the line enters by: with row 0 on top, lastCell + width lies below
            // and is entered through its top, hence Up. Example: width 4, 5→9 is Up, 5→1 Down, 5→4
            // Right and 5→6 Left.
            if ((lastCell - nextCell) == width)
                return LineDirection.Down;
            if ((nextCell - lastCell) == width)
                return LineDirection.Up;
            if ((lastCell - nextCell) == 1)
                return LineDirection.Right;
            if ((nextCell - lastCell) == 1)
                return LineDirection.Left;

            return LineDirection.None;
        }
        #endregion

        #region 辅助函数
        //------------------辅助函数系列---------------------
        //获取4方向cell
        public Dictionary<LineDirection, int> GetAroundBlock(int blockID)
        {
            // Uses the width and height of the current level, so it is valid only after InitBlock
            // has set them.
            int cellCount = width * height;
            //上下左右
            Dictionary<LineDirection, int> aroundBlock = new Dictionary<LineDirection, int>();

            //up
            int up = blockID - width;
            if (up >= 0)
            {
                aroundBlock.Add(LineDirection.Up, up);
            }

            int down = blockID + width;
            if (down < cellCount)
            {
                aroundBlock.Add(LineDirection.Down, down);
            }

            int left = blockID - 1;
            // left % width == width - 1 means blockID was in column 0 and left wrapped to the
            // previous row. Example: width 4, block 4 gets Up 0, Down 8 and Right 5, but no Left,
            // because 3 is in the last column.
            if (left >= 0 && left % width != width - 1)
            {
                aroundBlock.Add(LineDirection.Left, left);
            }

            int right = blockID + 1;
            // right % width == 0 means blockID was in the last column and right wrapped to the
            // next row.
            if (right < cellCount && right % width != 0)
            {
                aroundBlock.Add(LineDirection.Right, right);
            }
            return aroundBlock;
        }

        //获取路径的辅助方块
        private int GetCornerID(int blockID, LineDirection direction)
        {
            // Vertical neighbour of blockID: above it for RightUp and LeftUp, below it for
            // RightDown and LeftDown. Returns -1 when GetBlock finds no block there.
            int cornerID = -1;
            switch (direction)
            {
                case LineDirection.RightUp:
                    cornerID = blockID - width;
                    break;
                case LineDirection.RightDown:
                    cornerID = blockID + width;
                    break;
                case LineDirection.LeftUp:
                    cornerID = blockID - width;
                    break;
                case LineDirection.LeftDown:
                    cornerID = blockID + width;
                    break;
            }

            if (GetBlock(cornerID) == null)
                cornerID = -1;
            return cornerID;
        }
        //获取路径的辅助方块2
        private int GetCornerID2(int blockID, LineDirection direction)
        {
            // Horizontal neighbour of blockID: right of it for RightUp and RightDown, left of it
            // for LeftUp and LeftDown. Returns -1 when GetBlock finds no block there.
            int cornerID = -1;
            switch (direction)
            {
                case LineDirection.RightUp:
                    cornerID = blockID + 1;
                    break;
                case LineDirection.RightDown:
                    cornerID = blockID + 1;
                    break;
                case LineDirection.LeftUp:
                    cornerID = blockID - 1;
                    break;
                case LineDirection.LeftDown:
                    cornerID = blockID - 1;
                    break;
            }

            if (GetBlock(cornerID) == null)
                cornerID = -1;
            return cornerID;
        }
        #endregion

    }
}
