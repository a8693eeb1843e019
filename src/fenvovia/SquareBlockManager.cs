using System.Collections.Generic;
using UnityEngine;

namespace fenvovia
{
    /// <summary>
    /// Board of the Line levels: a side x side grid where each line of the level joins the first
    /// and last cell of its data. The player draws a line from one of its ends through free
    /// neighbouring cells; lines never cross, and drawing a line again replaces it. Cell ids are
    /// row-major: id = row * side + column.
    /// </summary>
    public class SquareBlockManager : MonoBehaviour
    {
        [SerializeField]
        private SquareBlock block;
        [SerializeField]
        private SquareBlockBrush brush;

        private List<SquareBlock> blockPool = new List<SquareBlock>();
        private SquareLevelModel model;
        private int side;
        /// <summary>
        /// The cells of each line as drawn, starting at the end it was drawn from; empty while the
        /// line is not drawn.
        /// </summary>
        private List<List<int>> paths = new List<List<int>>();
        /// <summary>
        /// The lines as they were before each move, for undo.
        /// </summary>
        private List<List<List<int>>> history = new List<List<List<int>>>();
        /// <summary>
        /// The line being drawn by the finger, -1 when none.
        /// </summary>
        private int drawingLine = -1;
        /// <summary>
        /// Moves made since the level started or was reset, hints included; it is the result sent
        /// at the end, fewer being better.
        /// </summary>
        private int moves;
        private bool isFinished;
        private bool needNewbieTip;

        public void Awake()
        {
            Messenger<SquareLevelModel, int>.AddListener(MessageDefines.OnStartNewLevel, InitBlock);
        }

        public void OnDestroy()
        {
            Messenger<SquareLevelModel, int>.RemoveListener(MessageDefines.OnStartNewLevel, InitBlock);
        }

        private void OnEnable()
        {
            Messenger.AddListener(MessageDefines.OnUseTipItem, GiveTip);
            Messenger.AddListener(MessageDefines.ResetSquareBlocks, ResetBlocks);
            Messenger.AddListener(MessageDefines.RestoreSquareBlocks, RestoreBlocks);
        }

        private void OnDisable()
        {
            Messenger.RemoveListener(MessageDefines.OnUseTipItem, GiveTip);
            Messenger.RemoveListener(MessageDefines.ResetSquareBlocks, ResetBlocks);
            Messenger.RemoveListener(MessageDefines.RestoreSquareBlocks, RestoreBlocks);
        }

        private void InitBlock(SquareLevelModel levelModel, int best)
        {
            model = levelModel;
            side = levelModel.side;
            isFinished = false;
            drawingLine = -1;
            moves = 0;
            history.Clear();
            paths.Clear();
            for (int i = 0; i < levelModel.linePair; i++)
            {
                paths.Add(new List<int>());
            }

            int count = side * side;
            while (blockPool.Count < count)
            {
                GameObject blockCopy = Instantiate(block.gameObject, transform);
                blockPool.Add(blockCopy.GetComponent<SquareBlock>());
            }
            foreach (var item in blockPool)
            {
                item.gameObject.SetActive(false);
            }

            // The grid is centred on this rect and scaled down, never up, to fit inside it.
            RectTransform gridRectTransform = GetComponent<RectTransform>();
            float blockWidth = block.GetComponent<RectTransform>().sizeDelta.x;
            Vector2 gridStartPosition = new Vector2(-(side - 1) * 0.5f * blockWidth, (side - 1) * 0.5f * blockWidth);
            for (int id = 0; id < count; id++)
            {
                SquareBlock cell = blockPool[id];
                cell.name = id.ToString();
                cell.Init(id, gridStartPosition + new Vector2(id % side * blockWidth, -(id / side) * blockWidth));
                cell.gameObject.SetActive(true);
            }
            float scale = Mathf.Min(1f, Mathf.Min(gridRectTransform.rect.width, gridRectTransform.rect.height) / (side * blockWidth));
            gridRectTransform.localScale = new Vector3(scale, scale, scale);

            Messenger<InputState>.RemoveAllListener(MessageDefines.OnPostSquareInput);
            Messenger<InputState, int>.AddListener(MessageDefines.OnPostSquareInput, OnPostSquareInput);
            UpdateAllBlock();
            Messenger<bool>.Broadcast(MessageDefines.SwitchRestoreSquareBlocksButton, false);
            CheckNeedNewBieTip();
        }

        private void CheckNeedNewBieTip()
        {
            var levelIndex = MonoSingleton<LevelStyleManager>.Instance.GetCurrentLevelIndexManager();
            // The hand shows only on the first level of the first style until it is finished.
            needNewbieTip = MonoSingleton<LevelStyleManager>.Instance.playType == PlayType.Normal
                && levelIndex.GetCurrentLevel() == 1 && levelIndex.style == LevelStyle.Line_Style_1
                && !levelIndex.GetFinishedDict().ContainsKey(1);
            Messenger<NewBieState>.Broadcast(MessageDefines.NewbieTip, needNewbieTip ? NewBieState.Play : NewBieState.Close);
        }

        public void OnPostSquareInput(InputState input, int blockID)
        {
            // Nothing responds after the win, including the 0.9 s before the settlement page.
            if (isFinished)
            {
                return;
            }
            switch (input)
            {
                case InputState.OnBlockButtonDown:
                    OnBlockButtonDown(blockID);
                    break;
                case InputState.OnBlockButtonEnter:
                    OnBlockButtonEnter(blockID);
                    break;
                case InputState.OnInputUP:
                    OnInputUP();
                    break;
            }
        }

        /// <summary>
        /// A press on an end of a line starts drawing that line again from there.
        /// </summary>
        private void OnBlockButtonDown(int blockID)
        {
            drawingLine = GetEndLine(blockID);
            if (drawingLine < 0)
            {
                return;
            }
            if (needNewbieTip)
            {
                needNewbieTip = false;
                Messenger<NewBieState>.Broadcast(MessageDefines.NewbieTip, NewBieState.Close);
            }
            history.Add(ClonePaths());
            MonoSingleton<AudioManager>.Instance.Play(paths[drawingLine].Count > 1 ? AudioType.CanelLine : AudioType.Fill);
            paths[drawingLine].Clear();
            paths[drawingLine].Add(blockID);
            Messenger<int>.Broadcast(MessageDefines.ChangeInputImageColor, drawingLine);
            UpdateAllBlock();
        }

        /// <summary>
        /// The line grows into a free neighbour of its last cell, or is cut back when the finger
        /// returns over it. It stops growing once it reaches its other end.
        /// </summary>
        private void OnBlockButtonEnter(int blockID)
        {
            if (drawingLine < 0)
            {
                return;
            }
            List<int> path = paths[drawingLine];
            int index = path.IndexOf(blockID);
            if (index >= 0)
            {
                path.RemoveRange(index + 1, path.Count - index - 1);
            }
            else
            {
                if (IsJoined(drawingLine) || !IsNeighbour(path[path.Count - 1], blockID) || !IsFree(blockID, drawingLine))
                {
                    return;
                }
                path.Add(blockID);
                MonoSingleton<AudioManager>.Instance.Play(IsJoined(drawingLine) ? AudioType.FinishLine : AudioType.Fill);
            }
            UpdateAllBlock();
        }

        /// <summary>
        /// The end of a stroke is one move, unless it left every line as it was.
        /// </summary>
        private void OnInputUP()
        {
            if (drawingLine < 0)
            {
                return;
            }
            drawingLine = -1;
            if (SameLines(history[history.Count - 1], paths))
            {
                history.RemoveAt(history.Count - 1);
                return;
            }
            moves++;
            Messenger<bool>.Broadcast(MessageDefines.SwitchRestoreSquareBlocksButton, true);
            CheckFinished();
        }

        /// <summary>
        /// Draws the first line that differs from the answer in the level data. Lines lying on its
        /// cells give way. One hint item is taken; with nothing left to show, nothing happens.
        /// </summary>
        private void GiveTip()
        {
            if (isFinished)
            {
                return;
            }
            int tipLine = -1;
            for (int i = 0; i < paths.Count && tipLine < 0; i++)
            {
                if (!SamePath(paths[i], model.data[i]))
                {
                    tipLine = i;
                }
            }
            if (tipLine < 0)
            {
                return;
            }
            MonoSingleton<AudioManager>.Instance.Play(AudioType.LineTip);
            history.Add(ClonePaths());
            drawingLine = -1;
            for (int i = 0; i < paths.Count; i++)
            {
                if (paths[i].Exists(model.data[tipLine].Contains))
                {
                    paths[i].Clear();
                }
            }
            paths[tipLine].AddRange(model.data[tipLine]);
            moves++;
            UpdateAllBlock();
            Messenger<bool>.Broadcast(MessageDefines.SwitchRestoreSquareBlocksButton, true);
            MonoSingleton<ItemManager>.Instance.TakeOffItem(1);
            CheckFinished();
        }

        private void RestoreBlocks()
        {
            if (isFinished || history.Count == 0)
            {
                return;
            }
            paths = history[history.Count - 1];
            history.RemoveAt(history.Count - 1);
            drawingLine = -1;
            UpdateAllBlock();
            Messenger<bool>.Broadcast(MessageDefines.SwitchRestoreSquareBlocksButton, history.Count > 0);
        }

        private void ResetBlocks()
        {
            if (isFinished)
            {
                return;
            }
            foreach (var path in paths)
            {
                path.Clear();
            }
            history.Clear();
            drawingLine = -1;
            moves = 0;
            UpdateAllBlock();
            Messenger<bool>.Broadcast(MessageDefines.SwitchRestoreSquareBlocksButton, false);
        }

        private void CheckFinished()
        {
            for (int i = 0; i < paths.Count; i++)
            {
                if (!IsJoined(i))
                {
                    return;
                }
            }
            isFinished = true;
            Messenger.Broadcast(MessageDefines.PlayLihua);
            MonoSingleton<HandheldVibrateController>.Instance.Vibrate();
            Invoke("GameFinished", 0.9f);
        }

        private void GameFinished()
        {
            MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Settlement_Page);
            Messenger<int>.Broadcast(MessageDefines.OnFinishLevel, moves);
        }

        private void UpdateAllBlock()
        {
            for (int id = 0; id < side * side; id++)
            {
                blockPool[id].SetPoint(null);
                blockPool[id].SetLine(null);
            }
            for (int i = 0; i < paths.Count; i++)
            {
                Sprite sprite = brush.GetBrushSprite(i);
                blockPool[model.data[i][0]].SetPoint(sprite);
                blockPool[model.data[i][model.data[i].Count - 1]].SetPoint(sprite);
                foreach (int id in paths[i])
                {
                    blockPool[id].SetLine(sprite);
                }
            }
        }

        /// <summary>
        /// The line that has this cell as an end, or -1.
        /// </summary>
        private int GetEndLine(int blockID)
        {
            for (int i = 0; i < model.data.Count; i++)
            {
                if (model.data[i][0] == blockID || model.data[i][model.data[i].Count - 1] == blockID)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// A line is joined when it runs from one of its ends to the other.
        /// </summary>
        private bool IsJoined(int line)
        {
            List<int> path = paths[line];
            List<int> ends = model.data[line];
            if (path.Count < 2)
            {
                return false;
            }
            int otherEnd = path[0] == ends[0] ? ends[ends.Count - 1] : ends[0];
            return path[path.Count - 1] == otherEnd;
        }

        /// <summary>
        /// A cell is free for a line when no other line ends in it or passes through it.
        /// </summary>
        private bool IsFree(int blockID, int line)
        {
            int endLine = GetEndLine(blockID);
            if (endLine >= 0 && endLine != line)
            {
                return false;
            }
            for (int i = 0; i < paths.Count; i++)
            {
                if (i != line && paths[i].Contains(blockID))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Up, down, left or right of each other, without wrapping to the other side of the grid.
        /// </summary>
        private bool IsNeighbour(int a, int b)
        {
            if (b < 0 || b >= side * side)
            {
                return false;
            }
            if (Mathf.Abs(a - b) == side)
            {
                return true;
            }
            return Mathf.Abs(a - b) == 1 && a / side == b / side;
        }

        private List<List<int>> ClonePaths()
        {
            List<List<int>> copy = new List<List<int>>();
            foreach (var path in paths)
            {
                copy.Add(new List<int>(path));
            }
            return copy;
        }

        /// <summary>
        /// The same cells in the same order, read from either end.
        /// </summary>
        private bool SamePath(List<int> a, List<int> b)
        {
            if (a.Count != b.Count)
            {
                return false;
            }
            bool forward = true;
            bool backward = true;
            for (int i = 0; i < a.Count; i++)
            {
                forward &= a[i] == b[i];
                backward &= a[i] == b[b.Count - 1 - i];
            }
            return forward || backward;
        }

        private bool SameLines(List<List<int>> a, List<List<int>> b)
        {
            for (int i = 0; i < a.Count; i++)
            {
                if (!SamePath(a[i], b[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
