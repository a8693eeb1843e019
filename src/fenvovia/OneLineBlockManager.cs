/*
 * Runs one level of the one-line drawing puzzle. On the level-start message it builds the points,
 * lines and arrows from pooled objects, then turns the (InputState, id) stream from
 * OneLineBlockInput into drawn lines. Level geometry lives in lineInfo_list, which holds
 * point-index pairs, and in line_list, which holds segments at the same indices. path_line records
 * drawn line indices in order and path_point holds the pairs still undrawn, and each move, undo,
 * reset and tip updates both. When path_line reaches the level's line count, effects play and two
 * timed Invokes end the level; on the first normal level, a guidance mode enforces the line order
 * and shows step tips.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
namespace fenvovia
{
    public class OneLineBlockManager : MonoBehaviour
    {
        /// <summary>
        /// Only entries 0 to Count-2 can become the drawing color, because the int Random.Range in
        /// InitBlock excludes its upper bound; the last entry colors every line not yet drawn.
        /// </summary>
        public List<Color> colors = new List<Color>();

        public BaseBlock block;
        public OneLine_line line;

        public GameObject blockPanel;
        public GameObject linePanel;
        public GameObject arrowPanel;

        public OneLine_line clickLine;

        public GameObject arrow;
        #region 对象池
        /// <summary>
        /// Pools only grow. Each level hides every pooled object and shows just the ones it needs,
        /// so extras from a bigger earlier level stay hidden.
        /// </summary>
        private List<GameObject> blockPool = new List<GameObject>();
        private List<GameObject> linePool = new List<GameObject>();
        private List<GameObject> arrowPool = new List<GameObject>();
        #endregion
        #region 点的轨迹
        /// <summary>
        /// Indices of drawn lines in drawing order; CheckFinished compares its count with
        /// needLineCount.
        /// </summary>
        private List<int> path_line = new List<int>();
        /// <summary>
        /// Pairs not yet drawn: it holds every pair at level start and after ReSet, loses each pair
        /// as it is drawn, and gets the pair back on undo.
        /// </summary>
        private List<Vector2> path_point = new List<Vector2>();
        #endregion
        #region 当前关卡的数据
        private List<OneLineBlock> block_list = new List<OneLineBlock>();
        private List<OneLine_line> line_list = new List<OneLine_line>();
        /// <summary>
        /// Each entry is (x, y) as two point indices, stored at the same index as its segment in
        /// line_list; for type-2 lines x is the start and y the end.
        /// </summary>
        private List<Vector2> lineInfo_list = new List<Vector2>();
        #endregion
        #region 状态标志位
        private bool isFinished = false;
        #endregion
        #region 当前连线该编号的位置
        /// <summary>
        /// Head of the path being drawn; -1 means no start point has been chosen.
        /// </summary>
        private int currClickPoint = -1;
        private int lastClickPoint = -2;
        #endregion
        /// <summary>
        /// Point ids of the solution in visiting order, copied from the level and read by GiveTip.
        /// </summary>
        private List<int> bestPath = new List<int>();
        #region 当前block和line的池中的数量
        private int childCount_point;
        private int childCount_line;
        #endregion
        private int colorIndex;
        private int needLineCount;
        private int arrow_coun;
        [SerializeField]
        private Animator _animator;
        #region 对象的创建和池中对象的更新
        /// <summary>
        /// The level-start listener lives from Awake to OnDestroy, so a level can be built while
        /// this object is disabled; the tip, reset and undo listeners exist only while it is
        /// enabled.
        /// </summary>
        public void Awake()
        {
            Messenger<OneLineLevelModel,int>.AddListener(MessageDefines.OnStarOneLine, InitBlock);
        }
        public void OnDestroy()
        {
            Messenger<OneLineLevelModel,int>.RemoveListener(MessageDefines.OnStarOneLine, InitBlock);
        }

        private void OnEnable()
        {
            Messenger.AddListener(MessageDefines.OnUseTipItem, GiveTip);
            Messenger.AddListener(MessageDefines.ResetSquareBlocks, ResetBlocks);
            Messenger.AddListener(MessageDefines.RestoreSquareBlocks, RestoreBlcoks);
        }

        private void OnDisable()
        {
            Messenger.RemoveListener(MessageDefines.OnUseTipItem, GiveTip);
            Messenger.RemoveListener(MessageDefines.ResetSquareBlocks, ResetBlocks);
            Messenger.RemoveListener(MessageDefines.RestoreSquareBlocks, RestoreBlcoks);
        }

        #region 提示相关
        /// <summary>
        /// Index into bestPath of the first step the next tip reveals; GiveTip sets it to
        /// bestPath.Count once every step has been shown.
        /// </summary>
        private int tipIndex = 0;
        #endregion
        #endregion
        private void InitBlock(OneLineLevelModel model, int best)
        {
            colorIndex = Random.Range(0, colors.Count - 1);
            transform.GetComponent<OneLineBlockInput>().SetColor(colors[colorIndex]);
            /*********************************数据初始化********************************/
            isFinished = false;
            // Data from the previous level is cleared before the pools are reused; pooled objects
            // are only hidden, not destroyed.
            block_list.Clear();
            lineInfo_list.Clear();
            line_list.Clear();
            bestPath.Clear();
            bestPath.AddRange(model.bestPath);
            needLineCount = model.LineCount;

            currClickPoint = -1;
            tipIndex = 0;

            /**************************************线池中的数据更新*************************/
            if (childCount_line < model.LineCount)
            {
                // Example: a pool of 5 lines and a level of 8 adds 3 copies; a level of 5 or fewer
                // adds none.
                for (int i = 0; i < model.LineCount - childCount_line; i++)
                {
                    GameObject lineCopy = Instantiate(line.gameObject, linePanel.transform);
                    linePool.Add(lineCopy);
                }
                childCount_line = linePool.Count;
            }
            foreach (var item in linePool)
            {
                item.SetActive(false);
            }
            /**************************************点池中的数据更新*************************/
            if (childCount_point < model.PointCount)
            {
                for (int j = 0; j < model.PointCount - childCount_point; j++)
                {
                    GameObject blockCopy = GameObject.Instantiate(block.gameObject, blockPanel.transform);
                    blockPool.Add(blockCopy);
                }
                childCount_point = blockPool.Count;
            }
            foreach (var item in blockPool)
            {
                item.SetActive(false);
            }
            /*********************************clear线以及clickLine************************/
            clickLine.Clear();
            /*********************************从点池中取出点依据关卡的信息填充并加入到block_list*************/
            for (int i = 0; i < model.PointCount; i++)
            {
                // Block i takes pool slot i and id i, so ids match indices in block_list and
                // model.position. ClearBlock runs before Init to stop text cycling and drop tip
                // numbers left from the last level.
                GameObject block = blockPool[i];
                block.name = i.ToString();
                OneLineBlock pointBlock = block.GetComponent<OneLineBlock>();
                pointBlock.ClearBlock();
                pointBlock.Init(colors[colorIndex], i, model.position[i], Vector3.one);
                block.SetActive(true);
                block_list.Add(pointBlock);
            }
            /************************************从箭头池中取出箭头依据关卡的信息填充**********************************/
            int arrow_count = 0;
            // Only type-2 lines get an arrow, so the arrow pool is sized to their count.
            foreach (var item in model.lineType)
            {
                if (item == 2)
                {
                    arrow_count++;
                }
            }
            if (arrowPool.Count < arrow_count)
            {
                for (int start = arrowPool.Count, i = 0; i < arrow_count - start; i++)
                {
                    GameObject arrowCopy = Instantiate(arrow.gameObject, arrowPanel.transform);
                    arrowPool.Add(arrowCopy);
                }
            }
            foreach (var item in arrowPool)
            {
                item.SetActive(false);
            }
            int index = 0;
            int arrow_index = 0;
            /*************************从线池中取出线依据关卡的信息填充加入到line_list中*********************/
            foreach (var item in model.DrawLine)
            {
                GameObject line = null;
                // A type-1 line whose two points match an earlier entry, in either order, reuses
                // that entry's segment object and skips InitLine, so both entries share one
                // segment in line_list.
                if (model.lineType[index] == 1)
                {
                    foreach (var p in lineInfo_list)
                    {
                        if ((p.x == item.y && p.y == item.x) || (p.y == item.y && p.x == item.x))
                        {
                            line = line_list[lineInfo_list.IndexOf(p)].gameObject;
                        }
                    }
                }
                int index1 = -1;
                int index2 = -1;
                if (line == null)
                {
                    line = linePool[index];
                    index1 = (int)item.x;
                    index2 = (int)item.y;
                    line.name = index1 + ":" + index2;
                }
                OneLine_line segment = line.GetComponent<OneLine_line>();
                if (index1 != -1 && index2 != -1)
                {
                    // New segments start in the last palette color, the undrawn color, with their
                    // type and endpoint positions.
                    segment.InitLine(colors[colors.Count - 1], index, model.lineType[index], model.position[index1], model.position[index2]);
                }
                segment.gameObject.SetActive(true);

                if (segment.type == 2)
                {
                    // The arrows child's position goes through the line's transform into world
                    // space and then into arrowPanel space, so the separate arrow object lands on
                    // that spot with the line's rotation.
                    arrowPool[arrow_index].transform.localPosition = arrowPanel.transform.InverseTransformPoint(segment.line.transform.TransformPoint(segment.arrows.transform.localPosition));
                    arrowPool[arrow_index].transform.localRotation = segment.line.transform.localRotation;
                    arrowPool[arrow_index].SetActive(true);
                    arrow_index++;
                }
                lineInfo_list.Add(item);
                line_list.Add(segment);
                index++;
            }
            // In Unity UI later siblings draw over earlier ones, so type-2 segments end up above
            // the other lines in the panel.
            foreach (var item in line_list)
            {
                if (item.type == 2)
                {
                    item.transform.SetAsLastSibling();
                }
            }
            /********************订阅监听事件*********************/
            Messenger<InputState>.RemoveAllListener(MessageDefines.OnPostSquareInput);
            // Input from OneLineBlockInput reaches the level through this handler.
            Messenger<InputState, int>.AddListener(MessageDefines.OnPostSquareInput, OnPostSquareInput);
            /********************轨迹归0***************************/
            path_line.Clear();
            path_point.Clear();
            path_point.AddRange(lineInfo_list);
            /*********************还原按钮***********************/
            Messenger<bool>.Broadcast(MessageDefines.SwitchRestoreSquareBlocksButton, false);
            // Shows the first guidance tip when the guidance level is being played.
            CheckNeedNewBieTip();
        }

        public void OnPostSquareInput(InputState input, int blockID)
        {
            // Once the finish sequence has set isFinished, all further input is ignored.
            if (isFinished) return;

            // In guidance step 0 this drops any event not for point 0 while no start point exists;
            // releases and drags carry id -1, so they are dropped too until point 0 is pressed.
            if (!CheckGuidanceFirstPointClick(blockID))
                return;
            
            switch (input)
            {
                //各种状态判断
                #region 状态判断
                case InputState.OnBlockButtonDown:
                    if (OnBlockButtonDown(blockID))
                    {
                        CheckFinished();
                    }
                    break;
                // Entering or leaving a block during a drag does nothing here; drags are judged by
                // position in OnInputEnter.
                case InputState.OnBlockButtonEnter:
                    break;
                case InputState.OnBlockButtonExit:
                    break;
                case InputState.OnInputUP:
                    OnInputUP();
                    break;
                case InputState.OnInputEnter:
                    if (OnInputEnter())
                    {
                        CheckFinished();
                    }
                    break;
                #endregion
                default:
                    break;
            }
        }

        /// <summary>
        /// In guidance mode the last drawn line must be the one whose index equals its place in the
        /// path, so lines have to be drawn as 0, 1, 2 and so on; after two lines, for example,
        /// path_line must end with 1. Outside guidance it returns true.
        /// </summary>
        private bool bIsPathOk()
        {
            var guidanceIndex = CheckOneLineDrawGuidanceIndex();
            if (guidanceIndex != -1)
            {
                if (path_line.Count > 0 && path_line[path_line.Count - 1] != path_line.Count - 1)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs after each successful move. In guidance mode a line drawn out of order undoes the
        /// whole path and ends the rubber-band line; otherwise a full path starts the finish
        /// sequence.
        /// </summary>
        private void CheckFinished()
        {
            var guidanceIndex = CheckOneLineDrawGuidanceIndex();
            if (guidanceIndex != -1)
            {
                if (path_line.Count > 0 && path_line[path_line.Count - 1] != path_line.Count - 1)
                {
                    ResetBlocks();
                    OnInputUP();
                    return;
                }
            }

            // The level is done when every line is drawn: effect 2 plays on every point and
            // OnGameFinished follows half a second later.
            if (path_line.Count == needLineCount)
            {
                clickLine.ClickUp();
                for (int i = 0; i < block_list.Count; i++)
                {
                    block_list[i].PlayEff2();
                }
                Invoke("OnGameFinished", 0.5f);
            }

            CheckNeedNewBieTip();
        }

        #region 回调方法
        /// <summary>
        /// The first accepted press picks the start point; later presses add the line from the head
        /// to the pressed point if an undrawn line joins them in an allowed direction. Returns true
        /// only when a line was added.
        /// </summary>
        private bool OnBlockButtonDown(int blockID)
        {
            if (IsCanClickPoint(blockID))
            {
                if (currClickPoint == -1)
                {
                    currClickPoint = blockID;
                    clickLine.ClickDown(block_list[blockID].transform.localPosition);
                }
                else
                {
                    // Pressing the head point itself also goes on to OnBlockButtonEnter, which
                    // re-anchors the rubber-band line there.
                    if (CheckPointToLine(blockID, currClickPoint) || blockID == currClickPoint)
                    {
                        int pointBefore = currClickPoint;

                        if (OnBlockButtonEnter(blockID))
                        {
                            // Feedback plays only for a real move, and in guidance mode only for a
                            // line drawn in order.
                            if (blockID != pointBefore && bIsPathOk())
                                PlayAudio();

                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the undrawn line from the head to blockID and draws it: adds its index to
        /// path_line, takes its pair out of path_point, colors it and moves the head. Types 0 and 1
        /// match either direction; other types need x at the head and y at blockID.
        /// </summary>
        private bool OnBlockButtonEnter(int blockID)
        {
            if (IsCanClickPoint(blockID))
            {
                clickLine.ClickUp();
                clickLine.ClickDown(block_list[blockID].transform.localPosition);
                block_list[currClickPoint].Set();
				block_list [currClickPoint].StopEff1 ();
                block_list[blockID].Set();
				block_list [blockID].PlayEff1 ();
                foreach (var item in lineInfo_list)
                {
                    int id = lineInfo_list.IndexOf(item);
                    if (path_point.Contains(item))
                    {
                        if (line_list[id].type == 0 || line_list[id].type == 1)
                        {
                            if ((item.x == currClickPoint && item.y == blockID) || (item.y == currClickPoint && item.x == blockID))
                            {
                                path_line.Add(id);
                                if (path_point.Contains(item))
                                {
                                    path_point.Remove(item);
                                }
                                line_list[id].SetLine(colors[colorIndex]);
                                line_list[id].transform.SetAsLastSibling();
                                Messenger<bool>.Broadcast(MessageDefines.SwitchRestoreSquareBlocksButton, true);
                                currClickPoint = blockID;
                                return true;
                            }
                        }
                        else
                        {
                            if (item.x == currClickPoint && item.y == blockID)
                            {
                                path_line.Add(id);
                                if (path_point.Contains(item))
                                {
                                    path_point.Remove(item);
                                }
                                line_list[id].SetLine(colors[colorIndex]);
                                line_list[id].transform.SetAsLastSibling();
                                Messenger<bool>.Broadcast(MessageDefines.SwitchRestoreSquareBlocksButton, true);
                                currClickPoint = blockID;
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        private void PlayAudio()
        {
            MonoSingleton<HandheldVibrateController>.Instance.Vibrate();
            if (path_line.Count < 8)
            {
                switch (path_line.Count % 8)
                {
                    case 1:
                        MonoSingleton<AudioManager>.Instance.Play(AudioType.Line1);
                        break;
                    case 2:
                        MonoSingleton<AudioManager>.Instance.Play(AudioType.Line2);
                        break;
                    case 3:
                        MonoSingleton<AudioManager>.Instance.Play(AudioType.Line3);
                        break;
                    case 4:
                        MonoSingleton<AudioManager>.Instance.Play(AudioType.Line4);
                        break;
                    case 5:
                        MonoSingleton<AudioManager>.Instance.Play(AudioType.Line5);
                        break;
                    case 6:
                        MonoSingleton<AudioManager>.Instance.Play(AudioType.Line6);
                        break;
                    case 7:
                        MonoSingleton<AudioManager>.Instance.Play(AudioType.Line7);
                        break;
                }
            }
            else
            {
                MonoSingleton<AudioManager>.Instance.Play(AudioType.Line8);
            }
        }

        /// <summary>
        /// Ends the rubber-band line. With no line drawn the start point is forgotten, so the next
        /// press can pick any point; otherwise the head stays for the next move.
        /// </summary>
        private void OnInputUP()
        {
            clickLine.ClickUp();
            if (path_line.Count == 0)
            {
                currClickPoint = -1;
            }
        }

        /// <summary>
        /// Handles a drag frame: a line from the head is taken when the finger is past its far end
        /// in nearly its direction. Returns true if any line was taken.
        /// </summary>
        private bool OnInputEnter()
        {
            Vector2 localPoint = new Vector2();
            // The pointer is read from Input.mousePosition and mapped into this object's
            // RectTransform space before it is compared with the points' local positions.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), Input.mousePosition, Camera.main, out localPoint))
            {
                int reachedPoint = -1;
                int fromPoint = currClickPoint;
                // One drag frame can take several lines in a row, because fromPoint moves forward
                // as each line is taken.
                foreach (Vector2 item in lineInfo_list)
                {
                    if (path_point.Contains(item))
                    {
                        int otherEnd = -1;
                        int line_id = lineInfo_list.IndexOf(item);
                        // Types 0 and 1 can be followed from either end, type 2 only from x to y.
                        // A head of -1 matches no pair, so nothing is taken before a start point
                        // exists.
                        if (line_list[line_id].type == 0 || line_list[line_id].type == 1)
                        {
                            if (item.x == fromPoint)
                            {
                                otherEnd = (int)item.y;
                            }
                            else if (item.y == fromPoint)
                            {
                                otherEnd = (int)item.x;
                            }
                        }
                        else if (line_list[line_id].type == 2)
                        {
                            if (item.x == fromPoint)
                            {
                                otherEnd = (int)item.y;
                            }
                        }
                        if (otherEnd != -1 && IsCanClickPoint(otherEnd))
                        {
                            Vector3 direction = new Vector3(localPoint.x, localPoint.y, 0) - block_list[fromPoint].transform.localPosition;
                            float fingerDistance = direction.magnitude;
                            Vector3 lineVector = block_list[otherEnd].transform.localPosition - block_list[fromPoint].transform.localPosition;
                            float angle = Vector3.Angle(lineVector, direction);
                            float lineLength = lineVector.magnitude;
                            // A line is taken when the finger lies within 10 degrees of it and at
                            // least as far from the head as the line is long. Example: head at
                            // (0,0), far end at (100,0), finger at (110,5): the angle is about 2.6
                            // degrees and the distance about 110.1, so the line is taken.
                            if (angle < 10f && fingerDistance >= lineLength)
                            {
                                reachedPoint = otherEnd;
                                block_list[fromPoint].Set();
								block_list [fromPoint].StopEff1 ();
                                block_list[otherEnd].Set();
								block_list [otherEnd].PlayEff1 ();
                                int lineindex = lineInfo_list.IndexOf(item);
                                path_line.Add(lineindex);
                                if (path_point.Contains(item))
                                {
                                    path_point.Remove(item);
                                }
                                line_list[lineindex].SetLine(colors[colorIndex]);
                                line_list[lineindex].transform.SetAsLastSibling();
                                fromPoint = otherEnd;
                                Messenger<bool>.Broadcast(MessageDefines.SwitchRestoreSquareBlocksButton, true);
                            }
                        }
                    }
                }
                if (reachedPoint != -1)
                {
                    clickLine.ClickUp();
                    // The rubber-band line is re-anchored at the new head only if IsCanClickPoint
                    // still accepts it.
                    if (IsCanClickPoint(reachedPoint))
                        clickLine.ClickDown(block_list[reachedPoint].transform.localPosition);
                    currClickPoint = reachedPoint;
                    if (bIsPathOk())
                        PlayAudio();

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// isFinished is set only here, half a second after the last line, and the settlement
        /// window follows 0.9 seconds later.
        /// </summary>
        private void OnGameFinished()
        {
            isFinished = true;
            Messenger.Broadcast(MessageDefines.PlayLihua);
            Invoke("GameFinished", 0.9f);
        }

        private void GameFinished()
        {
            MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Settlement_Page);
            Messenger<int>.Broadcast(MessageDefines.OnFinishLevel, 0);
        }
        #endregion

        #region 方法
        /// <summary>
        /// A point can be pressed while an undrawn line meets it at either end of a type 0 or 1
        /// line, or at the y end of a type-2 line; otherwise the result is false.
        /// </summary>
        private bool IsCanClickPoint(int blockID)
        {
            foreach (Vector2 item in path_point)
            {
                int index = lineInfo_list.IndexOf(item);
                if (line_list[index].type == 0 || line_list[index].type == 1)
                {
                    if (item.x == blockID || item.y == blockID)
                    {
                        return true;
                    }
                }
                else if (line_list[index].type == 2)
                {
                    if (item.y == blockID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True if an undrawn line joins the two points: in either order for types 0 and 1, and for
        /// type 2 only from index2 to index1.
        /// </summary>
        private bool CheckPointToLine(int index1, int index2)
        {
            foreach (var item in path_point)
            {
                int index = lineInfo_list.IndexOf(item);
                if (line_list[index].type == 0 || line_list[index].type == 1)
                {
                    if (item.x == index1 && item.y == index2 || item.y == index1 && item.x == index2)
                    {
                        return true;
                    }
                }
                else if (line_list[index].type == 2)
                {
                    if (item.y == index1 && item.x == index2)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion
        /// <summary>
        /// Each tip clears the drawn path, numbers the next three bestPath steps on their points
        /// and calls TakeOffItem(1); nothing happens once every step is shown. Example with 7
        /// steps: the first tip shows 1 to 3 and sets tipIndex to 3, the second shows 4 to 6 and
        /// sets it to 6, the third shows 7 and sets it to 7, and a fourth does nothing.
        /// </summary>
        private void GiveTip()
        {
            if (tipIndex < bestPath.Count)
            {
                MonoSingleton<AudioManager>.Instance.Play(AudioType.LineTip);
                // ReSet on the points leaves tip text alone, so numbers from earlier tips stay
                // visible.
                ReSet();
                for (int i = 0; i < bestPath.Count; i++)
                {
                    if (i < tipIndex + 3 && i >= tipIndex)
                    {
                        // Step numbers start at 1; a point visited twice in bestPath gets both
                        // numbers and cycles between them.
                        block_list[bestPath[i]].showText(i + 1);
                    }
                    if (i < tipIndex + 3 && i == bestPath.Count - 1)
                    {
                        tipIndex = bestPath.Count;
                        break;
                    }
                    if (i >= tipIndex + 3)
                    {
                        tipIndex = i;
                        break;
                    }
                }
                MonoSingleton<ItemManager>.Instance.TakeOffItem(1);
                CheckNeedNewBieTip();
            }
        }

        /// <summary>
        /// Clears the whole path: every point and line goes back to its undrawn look, there is no
        /// head, every pair is undrawn again, arrow lines go back on top and the undo button is
        /// turned off.
        /// </summary>
        private void ReSet()
        {
            for (int i = 0; i < block_list.Count; i++)
            {
                block_list[i].ReSet();
            }
            for (int i = 0; i < line_list.Count; i++)
            {
                line_list[i].Reset(colors[colors.Count - 1],true);
            }
            currClickPoint = -1;
            path_line.Clear();
            path_point.Clear();
            path_point.AddRange(lineInfo_list);
            foreach (var item in line_list)
            {
                if (item.type == 2)
                {
                    item.transform.SetAsLastSibling();
                }
            }
            Messenger<bool>.Broadcast(MessageDefines.SwitchRestoreSquareBlocksButton, false);
        }
        /// <summary>
        /// Undoes the last drawn line: the head moves back to the line's other end, and the line
        /// gets the undrawn color and returns to path_point. With no lines drawn, only the tip
        /// check runs.
        /// </summary>
        private void RestoreBlcoks()
        {
            var lastIndex = path_line.Count - 1;
            if (path_line.Count > 1)
            {
                int lastLineCount = 0;
                foreach (int i in path_line)
                {
                    // lastLineCount counts the drawn lines that touch the point being left, the last
                    // one included. A count of 2 or more keeps the point marked, because another
                    // drawn line still reaches it.
                    if (lineInfo_list[i].x == currClickPoint || lineInfo_list[i].y == currClickPoint)
                    {
                        lastLineCount++;
                    }
                }

                var lastCreateLineInfo = lineInfo_list[path_line[lastIndex]];
                var noUsedLineInfo = lineInfo_list[path_line[lastIndex - 1]];
                // The end equal to the head is the one left behind. It goes back to a plain point
                // only if no other drawn line reaches it, and in that case the line also moves to
                // the back of the panel.
                if (lastCreateLineInfo.x == currClickPoint)
                {
                    if (lastLineCount < 2)
                    {
                        block_list[(int)lastCreateLineInfo.x].ReSet();
                        line_list[path_line[lastIndex]].transform.SetAsFirstSibling();
                    }
                    else
                    {
                        block_list[(int)lastCreateLineInfo.x].StopEff1();
                    }
                    currClickPoint = (int)lastCreateLineInfo.y;
                }
                else if (lastCreateLineInfo.y == currClickPoint)
                {
                    if (lastLineCount < 2)
                    {
                        block_list[(int)lastCreateLineInfo.y].ReSet();
                        line_list[path_line[lastIndex]].transform.SetAsFirstSibling();
                    }
                    else
                    {
                        block_list[(int)lastCreateLineInfo.y].StopEff1();
                    }
                    currClickPoint = (int)lastCreateLineInfo.x;
                }
                block_list[currClickPoint].PlayEff1();
                line_list[path_line[lastIndex]].Reset(colors[colors.Count - 1], false);
                path_point.Add(lastCreateLineInfo);
                path_line.RemoveAt(path_line.Count - 1);
            }
            else if (path_line.Count == 1)
            {
                // Undoing the only line empties the path: both ends go back to plain points, the
                // start is forgotten and the undo button is turned off.
                Vector2 lineInfo = lineInfo_list[path_line[lastIndex]];
                block_list[(int)lineInfo.y].ReSet();
                block_list[(int)lineInfo.x].ReSet();
                line_list[path_line[lastIndex]].Reset(colors[colors.Count - 1], false);
                line_list[path_line[lastIndex]].transform.SetAsFirstSibling();
                currClickPoint = -1;
                path_line.Clear();
                path_point.Clear();
                path_point.AddRange(lineInfo_list);
                Messenger<bool>.Broadcast(MessageDefines.SwitchRestoreSquareBlocksButton, false);
            }

            CheckNeedNewBieTip();
        }
        /// <summary>
        /// Resets only when a line has been drawn, but always refreshes the guidance tip.
        /// </summary>
        private void ResetBlocks()
        {
            if (path_line.Count > 0)
            {
                ReSet();
            }
            CheckNeedNewBieTip();
        }

        #region NewbieTip
        private void CheckNeedNewBieTip()
        {
            PlayOneLineGuidance(CheckOneLineDrawGuidanceIndex());
        }
        /// <summary>
        /// Guidance runs only in normal play, on level 1 of style Oneline_Level_1, while key 1 is
        /// not in GetFinishedDict(). The step is the number of drawn lines, and becomes -1, meaning
        /// no guidance, once 5 or more are drawn.
        /// </summary>
        private int CheckOneLineDrawGuidanceIndex()
        {
            if (MonoSingleton<LevelStyleManager>.Instance.playType != PlayType.Normal)
                return -1;

            m_BaseLevelIndexManager = MonoSingleton<LevelStyleManager>.Instance.GetCurrentLevelIndexManager();
            if (m_BaseLevelIndexManager.style != LevelStyle.Oneline_Level_1)
                return -1;

            if (m_BaseLevelIndexManager.GetCurrentLevel() != 1)
                return -1;

            if(m_BaseLevelIndexManager.GetFinishedDict().ContainsKey(1))
                return -1;

            var nIndex = path_line.Count;
            nIndex = nIndex >= 5 ? -1 : nIndex;
            return nIndex;
        }

        private bool CheckGuidanceFirstPointClick(int nPointIndex)
        {
            var guidanceIndex = CheckOneLineDrawGuidanceIndex();
            if (guidanceIndex == 0)
            {
                if (nPointIndex != 0)
                {
                    if (currClickPoint == -1)
                        return false;
                }
            }

            return true;
        }

        private BaseLevelIndexManager m_BaseLevelIndexManager;
        /// <summary>
        /// Steps 0 to 4 map to TIP_1 to TIP_5; any other value, including -1, broadcasts Close.
        /// </summary>
        private void PlayOneLineGuidance(int n)
        {
            NewBieState type = NewBieState.Close;
            switch (n)
            {
                case 0:
                    type = NewBieState.TIP_1;
                    break;
                case 1:
                    type = NewBieState.TIP_2;
                    break;
                case 2:
                    type = NewBieState.TIP_3;
                    break;
                case 3:
                    type = NewBieState.TIP_4;
                    break;
                case 4:
                    type = NewBieState.TIP_5;
                    break;
                default:
                    break;
            }

            Messenger<NewBieState>.Broadcast(MessageDefines.NewbieTip, type);
        }
        #endregion
    }
}
