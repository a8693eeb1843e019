/*
 * Runs one round of a sliding line-drawing puzzle on a grid stored row by row in the level model.
 * InitGame lays out reused or newly created block views, derives border corner art from the
 * direction flags, and places the brush on the start block. Each swipe message calls HitLine,
 * which slides the brush until the next cell cannot be entered, while a tween stretches a line
 * behind it through OnBrushMoveing. OnBrushEnd then commits the position and reopens input. Once
 * every paintable block has been crossed, or an ad skip fills all rows, the finish sequence opens
 * the settlement window after a short delay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using System.Diagnostics;

namespace fenvovia
{
    /// <summary>
    /// Holds all puzzle state shared between the message handlers and the tween callbacks from
    /// linePaint; canInput keeps a second move from starting while one runs.
    /// </summary>
    public class HitLineController : MonoBehaviour
    {
        [SerializeField]
        private RectTransform playPanel;
        [SerializeField]
        private RectTransform playContent;
        [SerializeField]
        private RectTransform blockTemplate;
        [SerializeField]
        private HitLinePaint linePaint;
        /// <summary>
        /// Line sprites chosen by GetLineSprite according to how many outer corners sit on the edge
        /// the line grows from.
        /// </summary>
        [SerializeField]
        private Sprite fourCornerLine;
        [SerializeField]
        private Sprite twoCornerLine;
        [SerializeField]
        private Sprite threeCornerLeft;
        [SerializeField]
        private Sprite threeCornerRight;

        /// <summary>
        /// Seconds of tween per block crossed. A move of n blocks lasts SPEED * n, capped by
        /// MAX_STEP_TIME, so 4 blocks take 0.14 s and 10 or more take 0.35 s.
        /// </summary>
        private const float SPEED = 0.035f;
        private const float MAX_STEP_TIME = 0.35f;

        private HitLineLevelModel model;
        /// <summary>
        /// Picked once per level and passed to linePaint as the paint colour; it is 0 to 3
        /// inclusive because the integer Random.Range excludes its upper bound.
        /// </summary>
        private int colorIndex;
        /// <summary>
        /// True only while a move is drawing a new line. OnBrushMoveing does nothing when it is
        /// false, so repeating an already drawn segment just moves the brush.
        /// </summary>
        private bool needUpdateLine;
        /// <summary>
        /// Cleared when a move starts and set again in OnBrushEnd, so swipes during a tween are
        /// dropped, not queued.
        /// </summary>
        private bool canInput = false;
        /// <summary>
        /// Set at the end of InitGame and cleared on finish, so an ad skip is ignored before a
        /// level exists and after it is done.
        /// </summary>
        private bool isInited = false;
        /// <summary>
        /// Cell index the current move ends on; HitLine writes it and OnBrushEnd reads it after the
        /// tween.
        /// </summary>
        private int destination;
        /// <summary>
        /// Id of the newest line in linePaint; OnBrushMoveing resizes this one, and BrushFillAll
        /// restarts the count.
        /// </summary>
        private int lineIndex;
        private bool needNewbieTip;
        /// <summary>
        /// Paintable cells crossed so far, without duplicates; the level ends when its count equals
        /// paintblocks.Count.
        /// </summary>
        private List<int> paintedblocks = new List<int>();
        /// <summary>
        /// Block views by cell index, only for cells whose value is positive or -1; any other index
        /// gives null from GetBlock, which stops the brush.
        /// </summary>
        private Dictionary<int, HitLineBlock> blockdict = new Dictionary<int, HitLineBlock>();
        /// <summary>
        /// Indices of every cell with a positive value, the cells the player must cross.
        /// </summary>
        private List<int> paintblocks = new List<int>();
        /// <summary>
        /// Cell index the brush sits on; -1 until InitPaint puts it on model.start.
        /// </summary>
        private int brushLocal = -1;
        //画笔在锁前走过的路径
        private Dictionary<int, List<int>> paintedLineDict = new Dictionary<int, List<int>>();
        /// <summary>
        /// Direction of the move in progress; OnBrushMoveing and GetLineSprite read it to pick the
        /// edge the line grows from.
        /// </summary>
        private HitLineInputStatus currentInputStatus;

        /// <summary>
        /// Subscribed while enabled and removed in OnDisable with the same handlers, so a disabled
        /// controller gets no level, swipe or skip messages.
        /// </summary>
        private void OnEnable() {
            Messenger<HitLineLevelModel>.AddListener(MessageDefines.StartHitLineGame, InitGame);
            Messenger<HitLineInputStatus>.AddListener(MessageDefines.OnHitLineInput, OnHitLineInput);
            Messenger.AddListener(MessageDefines.OnADSkip, SkipCurrentLevel);
        }

        private void OnDisable() {
            Messenger<HitLineLevelModel>.RemoveListener(MessageDefines.StartHitLineGame, InitGame);
            Messenger<HitLineInputStatus>.RemoveListener(MessageDefines.OnHitLineInput, OnHitLineInput);
            Messenger.RemoveListener(MessageDefines.OnADSkip, SkipCurrentLevel);
        }

        /// <summary>
        /// Returns the child at i, or null when i is outside the child range; InitGame uses the
        /// null to decide between reusing a child and creating one.
        /// </summary>
        private Transform GetPlayPanelChild(int i)
        {
            if (i >= 0 && i < playContent.childCount)
            {
                return playContent.GetChild(i);
            }
            return null;
        }

        /// <summary>
        /// Resets all per-level state and rebuilds the board. The order matters: InitBlockBorder
        /// and InitPaint look up views in blockdict, so they run after every view is placed.
        /// </summary>
        public void InitGame(HitLineLevelModel model) {
            // Times the whole setup for the log line at the end.
            Stopwatch sw = new Stopwatch();
            sw.Start();

            this.model = model;
            blockdict.Clear();
            linePaint.Clear();
            paintblocks.Clear();
            paintedblocks.Clear();
            paintedLineDict.Clear();
            // Input is open from the start; only a running move or the finish closes it.
            canInput = true;
            needUpdateLine = false;
            brushLocal = -1;
            colorIndex = Random.Range(0, 4);
            lineIndex = 0;

            // Collects cells marked -1; they get a view set up with Init(index, false) instead of
            // a paintable one.
            List<int> deleteBlocksList = new List<int>();

            for (int i = 0; i < model.blocks.Count; i++) {
                if (model.blocks[i] != -1) {
                    continue;
                }

                deleteBlocksList.Add(i);
            }

            // Fits the grid inside the panel: each axis allows panel size / (cells - 1) / block
            // size, and the smaller wins. With a 1000 x 1200 panel, 100 x 100 blocks, width 21 and
            // height 13, x gives 1000/20/100 = 0.5 and y gives 1200/12/100 = 1, so the scale is
            // 0.5.
            float scale = Mathf.Min(playPanel.sizeDelta.x / (model.width - 1) / blockTemplate.sizeDelta.x, playPanel.sizeDelta.y / (model.height - 1) / blockTemplate.sizeDelta.y);
            // Capped at 1 so small levels are never enlarged beyond the template size.
            scale = Mathf.Min(1, scale);

            playPanel.localScale = new Vector3(scale, scale, scale);
            linePaint.SetScale(scale);

            // Centres the grid on the panel: with width 11 and 100-wide blocks, column 0 sits at x
            // = -500 and column 10 at +500, and rows go downward from the top.
            Vector3 offset = new Vector3(-(model.width - 1) * 0.5f * blockTemplate.sizeDelta.x, (model.height - 1) * 0.5f * blockTemplate.sizeDelta.y);

            int index = 0;

            // Cells are stored row by row, so index % width is the column and index / width the
            // row; cells with value 0 get no view.
            foreach (var block in model.blocks)
            {
                if (block > 0 || deleteBlocksList.Contains(index))
                {
                    Vector3 viewPosition = new Vector3(offset.x + index % model.width * blockTemplate.sizeDelta.x,
                        offset.y - index / model.width * blockTemplate.sizeDelta.y, 0f);

                    HitLineBlock blockScript;
                    // Reuses the child whose position equals the number of views placed so far,
                    // and creates a copy of the template only when playContent has run out of
                    // children.
                    Transform blockTransform = GetPlayPanelChild(blockdict.Count);
                    if (blockTransform != null)
                    {
                        blockScript = blockTransform.GetComponent<HitLineBlock>();
                    }
                    else
                    {
                        GameObject go = Instantiate(blockTemplate.gameObject, playContent);
                        // Resets the copy's scale and rotation so only the panel scale applies to
                        // it.
                        go.transform.localScale = Vector3.one;
                        go.transform.localRotation = Quaternion.identity;
                        blockScript = go.GetComponent<HitLineBlock>();
                    }
                    blockScript.transform.localPosition = viewPosition;
                    blockScript.gameObject.SetActive(true);
                    blockScript.name = index.ToString();
                    blockdict.Add(index, blockScript);
                    // Positive cells count toward completion through paintblocks; -1 cells are
                    // only shown.
                    if (block > 0)
                    {
                        blockScript.Init(index);
                        paintblocks.Add(index);
                    }
                    else if (deleteBlocksList.Contains(index))
                    {
                        blockScript.Init(index, false);
                    }
                }
                ++index;
            }

            // blockTemplate放在playContent下当模版，不设成SetActive(false)，默认blockTemplate为 playContent.childCount
            if (playContent.childCount > blockdict.Count)
            {
                // Any children beyond those this level uses are hidden.
                for (int i = blockdict.Count; i < playContent.childCount; i++)
                {
                    Transform child = GetPlayPanelChild(i);
                    if (child != null)
                    {
                        child.gameObject.SetActive(false);
                    }
                }
            }

            // Border art needs every view in blockdict and InitPaint needs the start view, so both
            // run after the loop.
            InitBlockBorder();
            InitPaint();
            linePaint.OnInit();

            // Enables ad skipping for this level.
            isInited = true;
            CheckNeedNewBieTip();

            sw.Stop();
            UnityEngine.Debug.Log("====撞线生成====" + sw.ElapsedMilliseconds);
        }

        //初始化画笔
        private void InitPaint() {
            // model.start must index a cell that has a view in blockdict; otherwise GetBlock
            // returns null here.
            brushLocal = model.start;
            var start = GetBlock(brushLocal).transform.localPosition;
            linePaint.SetStartLine(start);
            linePaint.SetBrushPostition(start);
            linePaint.SetPaintColor(colorIndex);
        }

        /// <summary>
        /// Derives border corner art per block from the LEFT, UP, RIGHT and DOWN flags in each cell
        /// value and in its neighbours, where index - width is the cell above, + width below and ±
        /// 1 beside it. For width 7 and cell 16, the checks use 9 above, 8 and 10 on the upper
        /// diagonals, 23 below and 15 and 17 beside it.
        /// </summary>
        private void InitBlockBorder()
        {
            //先做一个允许通过的集合，方便判断坐标
            Dictionary<int, int> data = new Dictionary<int, int>();
            for (int i = 0; i < model.blocks.Count; i++)
            {
                // Only values above 1 are tested against the flags; cells with 0, 1 or -1 get no
                // border and count as having no edges for their neighbours.
                if (model.blocks[i] > 1)
                {
                    data.Add(i, model.blocks[i]);
                }
            }

            //根据允许通过的集合进行处理
            //得出凹凸方向，找出边缘线
            foreach (var item in data)
            {
                var block = GetBlock(item.Key);
                // A left edge ends at the top in an outer corner when the cell also has an up
                // edge, runs straight when the cell above also has a left edge, or turns inward
                // when the upper-left cell has a down edge. The bottom end is handled likewise,
                // except that no inward case is checked.
                if ((item.Value & HitLineBlock.LEFT) >= 1)
                {
                    if ((item.Value & HitLineBlock.UP) >= 1)
                        block.SetBorder(BorderCornerStatus.left_up_outbend);
                    else if (data.ContainsKey(item.Key - model.width) && (data[item.Key - model.width] & HitLineBlock.LEFT) >= 1)
                        block.SetBorder(BorderCornerStatus.left_up_straight);
                    else if (data.ContainsKey(item.Key - model.width - 1) && (data[item.Key - model.width - 1] & HitLineBlock.DOWN) >= 1)
                        block.SetBorder(BorderCornerStatus.left_up_insidebend);

                    if ((item.Value & HitLineBlock.DOWN) >= 1)
                        block.SetBorder(BorderCornerStatus.left_down_outbend);
                    else if (data.ContainsKey(item.Key + model.width) && (data[item.Key + model.width] & HitLineBlock.LEFT) >= 1)
                        block.SetBorder(BorderCornerStatus.left_down_straight);
                }
                // Mirror of the left-edge case, using the right edge and the upper-right diagonal.
                if ((item.Value & HitLineBlock.RIGHT) >= 1)
                {
                    if ((item.Value & HitLineBlock.UP) >= 1)
                        block.SetBorder(BorderCornerStatus.right_up_outbend);
                    else if (data.ContainsKey(item.Key - model.width) && (data[item.Key - model.width] & HitLineBlock.RIGHT) >= 1)
                        block.SetBorder(BorderCornerStatus.right_up_straight);
                    else if (data.ContainsKey(item.Key - model.width + 1) && (data[item.Key - model.width + 1] & HitLineBlock.DOWN) >= 1)
                        block.SetBorder(BorderCornerStatus.right_up_insidebend);

                    if ((item.Value & HitLineBlock.DOWN) >= 1)
                        block.SetBorder(BorderCornerStatus.right_down_outbend);
                    else if (data.ContainsKey(item.Key + model.width) && (data[item.Key + model.width] & HitLineBlock.RIGHT) >= 1)
                        block.SetBorder(BorderCornerStatus.right_down_straight);
                }
                // A down edge runs straight into a neighbour beside it that also has a down edge;
                // otherwise, when the lower diagonal on that side carries the facing side edge,
                // the block gets the plain down status. Each end is checked separately.
                if ((item.Value & HitLineBlock.DOWN) >= 1)
                {
                    if (data.ContainsKey(item.Key + 1) && (data[item.Key + 1] & HitLineBlock.DOWN) >= 1)
                        block.SetBorder(BorderCornerStatus.down_right_straight);
                    else if (data.ContainsKey(item.Key + model.width + 1) && (data[item.Key + model.width + 1] & HitLineBlock.LEFT) >= 1)
                        block.SetBorder(BorderCornerStatus.down);

                    if (data.ContainsKey(item.Key - 1) && (data[item.Key - 1] & HitLineBlock.DOWN) >= 1)
                        block.SetBorder(BorderCornerStatus.down_left_straight);
                    else if (data.ContainsKey(item.Key + model.width - 1) && (data[item.Key + model.width - 1] & HitLineBlock.RIGHT) >= 1)
                        block.SetBorder(BorderCornerStatus.down);
                }
                // An up edge turns inward when the upper diagonal on that side has the facing side
                // edge, or runs straight when the neighbour beside it also has an up edge; the
                // inward bend takes precedence.
                if ((item.Value & HitLineBlock.UP) >= 1)
                {
                    if (data.ContainsKey(item.Key - model.width - 1) && (data[item.Key - model.width - 1] & HitLineBlock.RIGHT) >= 1)
                        block.SetBorder(BorderCornerStatus.up_left_insidebend);
                    else if (data.ContainsKey(item.Key - 1) && (data[item.Key - 1] & HitLineBlock.UP) >= 1)
                        block.SetBorder(BorderCornerStatus.up_left_straight);

                    if (data.ContainsKey(item.Key - model.width + 1) && (data[item.Key - model.width + 1] & HitLineBlock.LEFT) >= 1)
                        block.SetBorder(BorderCornerStatus.up_right_insidebend);
                    else if (data.ContainsKey(item.Key + 1) && (data[item.Key + 1] & HitLineBlock.UP) >= 1)
                        block.SetBorder(BorderCornerStatus.up_right_straight);
                }
            }
        }

        private void FindBorder(int x, int y, List<int> border)
        {

        }

        /// <summary>
        /// Returns null for any index without a view, including negative and out-of-grid ones;
        /// CanPaint and IsBox treat that as no block.
        /// </summary>
        private HitLineBlock GetBlock(int id) {
            if (blockdict.ContainsKey(id)) {
                return blockdict[id];
            }
            return null;
        }

        /// <summary>
        /// Ignored while a move runs or after finishing. Up and down step a whole row (±width),
        /// left and right one cell, and the brush turns to face the move, with identity meaning up.
        /// </summary>
        private void OnHitLineInput(HitLineInputStatus inputStatus) {
            if (!canInput) {
                return;
            }

            // The sound plays for every accepted swipe, even one that cannot move the brush.
            MonoSingleton<AudioManager>.Instance.Play(AudioType.Fill);
            currentInputStatus = inputStatus;

            switch (inputStatus) {
                case HitLineInputStatus.UP:
                    linePaint.SetBrushRotation(Quaternion.identity);
                    HitLine(-model.width, Quaternion.identity);
                    break;
                case HitLineInputStatus.DOWN:
                    Quaternion downRotation = Quaternion.Euler(0, 0, 180);
                    linePaint.SetBrushRotation(downRotation);
                    HitLine(model.width, downRotation);
                    break;
                case HitLineInputStatus.LEFT:
                    Quaternion leftRotation = Quaternion.Euler(0, 0, 90);
                    linePaint.SetBrushRotation(leftRotation);
                    HitLine(-1, leftRotation);
                    break;
                case HitLineInputStatus.RIGHT:
                    Quaternion rightRotation = Quaternion.Euler(0, 0, 270);
                    linePaint.SetBrushRotation(rightRotation);
                    HitLine(1, rightRotation);
                    // The tutorial tip is closed only by a rightward swipe.
                    if (needNewbieTip) {
                        Messenger<NewBieState>.Broadcast(MessageDefines.NewbieTip, NewBieState.Close);
                        needNewbieTip = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// A cell can be entered only when it has a view whose canPaint is true.
        /// </summary>
        private bool CanPaint(int index) {
            HitLineBlock block = GetBlock(index);
            if (block == null) {
                return false;
            }
            return block.canPaint;
        }

        //添加已经压平过的线
        private void BackedPaintedLine(int blockid, int destinationId) {
            if (paintedLineDict.ContainsKey(blockid)) {
                if (!paintedLineDict[blockid].Contains(destinationId)) {
                    paintedLineDict[blockid].Add(destinationId);
                }
                return;
            }

            paintedLineDict[blockid] = new List<int> { destinationId };
        }

        //是否经过过
        private bool IsPaintedLine(int brush, int destinationId) {
            if (!paintedLineDict.ContainsKey(brush)) {
                return false;
            }
            return paintedLineDict[brush].Contains(destinationId);
        }

        /// <summary>
        /// True only for a cell whose view cannot be painted; cells without a view are not boxes.
        /// </summary>
        private bool IsBox(int id) {
            var block = GetBlock(id);
            if (block == null) {
                return false;
            }
            return !block.canPaint;
        }

        /// <summary>
        /// Called by linePaint on each tween step. It stretches the current line from the start
        /// block's edge facing away from the move to the brush head: their midpoint is the line
        /// centre, their distance its length and the block side its width. Moving up, for example,
        /// the line grows from the start block's bottom point.
        /// </summary>
        private void OnBrushMoveing(Vector3 brushPosition) {
            if (!needUpdateLine) {
                return;
            }
            // brushLocal still holds the start block here, because OnBrushEnd updates it only
            // after the tween.
            HitLineBlock block = GetBlock(brushLocal);
            switch (currentInputStatus) {
                case HitLineInputStatus.UP:
                    Vector3 upMidPoint = Vector3.Lerp(block.GetDownPointPosition(), linePaint.GetBrushHeadPosition(), 0.5f);
                    float upHeight = (block.GetDownPointPosition() - linePaint.GetBrushHeadPosition()).magnitude;
                    linePaint.UpdateLine(lineIndex, upMidPoint, new Vector2(block.GetSideLength(), upHeight));
                    break;
                case HitLineInputStatus.DOWN:
                    Vector3 downMidPoint = Vector3.Lerp(block.GetUpPointPosition(), linePaint.GetBrushHeadPosition(), 0.5f);
                    float downHeight = (block.GetUpPointPosition() - linePaint.GetBrushHeadPosition()).magnitude;
                    linePaint.UpdateLine(lineIndex,  downMidPoint, new Vector2(block.GetSideLength(), downHeight));
                    break;
                case HitLineInputStatus.RIGHT:
                    Vector3 rightMidPoint = Vector3.Lerp(block.GetLeftPointPosition(), linePaint.GetBrushHeadPosition(), 0.5f);
                    float rightHeight = (block.GetLeftPointPosition() - linePaint.GetBrushHeadPosition()).magnitude;
                    linePaint.UpdateLine(lineIndex, rightMidPoint, new Vector2(block.GetSideLength(), rightHeight));
                    break;
                case HitLineInputStatus.LEFT:
                    Vector3 leftMidPoint = Vector3.Lerp(block.GetRightPointPosition(), linePaint.GetBrushHeadPosition(), 0.5f);
                    float leftHeight = (block.GetRightPointPosition() - linePaint.GetBrushHeadPosition()).magnitude;
                    linePaint.UpdateLine(lineIndex, leftMidPoint, new Vector2(block.GetSideLength(), leftHeight));
                    break;
            }
        }

        /// <summary>
        /// Runs when the tween ends: commits the segment so it is not drawn again, moves the brush
        /// index to the target and reopens input.
        /// </summary>
        private void OnBrushEnd() {
            BackedPaintedLine(brushLocal, destination);
            brushLocal = destination;
            canInput = true;
            needUpdateLine = false;
            MonoSingleton<HandheldVibrateController>.Instance.Vibrate();
            // The counts match only when every paintable cell is in paintedblocks, since
            // AddPaintedBlock adds no duplicates and nothing outside paintblocks.
            if (paintedblocks.Count == paintblocks.Count) {
                OnGameFinished();
            }
        }

        /// <summary>
        /// Maps each direction to its opposite; any other value is returned unchanged.
        /// </summary>
        private HitLineInputStatus ReverseInputStatus(HitLineInputStatus status) {
            switch (status) {
                case HitLineInputStatus.RIGHT:
                    return HitLineInputStatus.LEFT;
                case HitLineInputStatus.LEFT:
                    return HitLineInputStatus.RIGHT;
                case HitLineInputStatus.UP:
                    return HitLineInputStatus.DOWN;
                case HitLineInputStatus.DOWN:
                    return HitLineInputStatus.UP;
            }
            return status;
        }

        //刷出所有线
        public void BrushFillAll() {
            Dictionary<int, int> lines = new Dictionary<int, int>();
            for (int y = 1; y < model.height - 1; y++) {
                int start = -1;
                for (int x = 1; x < model.width - 1; x++) {
                    int posid = y * model.width + x;
                    if (paintblocks.Contains(posid)) {
                        // A paintable cell after a gap opens a run that at first ends at itself.
                        if (start < 0) {
                            start = posid;
                            lines.Add(start, start);
                        }
                        else if (paintblocks.Contains(posid - 1)) {
                            lines[start] = posid;
                        }
                        else {
                            start = -1;
                        }
                    }
                    else {
                        // Any gap closes the run; each row also starts without one.
                        start = -1;
                    }
                }
            }


            // Line ids restart from 1 for the filled runs.
            lineIndex = 0;
            // Runs are horizontal, so they take the same rotation as a rightward move.
            var lineRotation = Quaternion.Euler(0, 0, 270);
            foreach (var item in lines) {
                lineIndex++;
                Vector3 position1 = GetBlock(item.Key).transform.localPosition;
                Vector3 position2 = GetBlock(item.Value).transform.localPosition;
                Vector3 midPoint = Vector3.Lerp(position1, position2, 0.5f);
                // Length spans from the left point of the first cell to the right point of the
                // last, so the line reaches the outer edge points of both end cells.
                float height = (GetBlock(item.Key).GetLeftPointPosition() - GetBlock(item.Value).GetRightPointPosition()).magnitude;
                linePaint.AddLine(lineIndex);
                linePaint.SetLine(lineIndex, null, lineRotation);
                linePaint.UpdateLine(lineIndex, midPoint, new Vector2(GetBlock(item.Key).GetSideLength(), height));
            }
        }

        /// <summary>
        /// Slides from brushLocal by offset one cell at a time until the next cell cannot be
        /// entered, marking every cell passed. From cell 16 with width 7 and an UP swipe, offset -7
        /// checks 9, then 2, and stops before the first one that has no paintable view.
        /// </summary>
        private void HitLine(int offset, Quaternion lineRotation) {
            
            destination = brushLocal;
            int searchCount = 0;
            while (CanPaint(destination + offset)) {
                destination += offset;
                searchCount++;

                AddPaintedBlock(destination);
            }

            // A blocked first step leaves input open and draws nothing.
            if (destination == brushLocal) {
                return;
            }

            // A segment already drawn from this start to this target is only travelled again;
            // otherwise a new line is added.
            needUpdateLine = GetNeedUpdateLine();
            if (needUpdateLine) {
                lineIndex++;
                linePaint.AddLine(lineIndex);
                HitLineBlock block = GetBlock(brushLocal);
                // The sprite depends on the start block's border corners and on
                // currentInputStatus, which OnHitLineInput sets before calling here.
                linePaint.SetLine(lineIndex, GetLineSprite(), lineRotation);
            }
            
            // Closed until OnBrushEnd so the brush cannot be redirected mid-move.
            canInput = false;
            // The start cell counts as crossed too, which covers model.start on the first move.
            AddPaintedBlock(brushLocal);
            Vector3 targetPositon = GetBlock(destination).transform.localPosition;
            // Tween duration grows with the number of cells crossed; 6 cells take 0.21 s.
            linePaint.DoMoveBrush(targetPositon, GetMoveTime(searchCount), OnBrushMoveing, OnBrushEnd);
        }

        /// <summary>
        /// Chooses the sprite from the outer corners on the start block's trailing edge, the one
        /// the line grows from. Both corners give the four-corner sprite and neither gives the
        /// two-corner one. Because the sprite turns with the brush, the corner that selects
        /// threeCornerLeft is the one on the unrotated sprite's left: bottom-left moving up,
        /// top-right moving down, bottom-right moving left, top-left moving right.
        /// </summary>
        private Sprite GetLineSprite()
        {
            HitLineBlock block = GetBlock(brushLocal);

            switch (currentInputStatus)
            {
                case HitLineInputStatus.UP:
                    if (block.ContainsBorder(BorderCornerStatus.left_down_outbend))
                    {
                        if (block.ContainsBorder(BorderCornerStatus.right_down_outbend))
                        {
                            return fourCornerLine;
                        }
                        return threeCornerLeft;
                    }

                    if (block.ContainsBorder(BorderCornerStatus.right_down_outbend))
                    {
                        return threeCornerRight;
                    }

                    return twoCornerLine;

                case HitLineInputStatus.DOWN:
                    if (block.ContainsBorder(BorderCornerStatus.right_up_outbend))
                    {
                        if (block.ContainsBorder(BorderCornerStatus.left_up_outbend))
                        {
                            return fourCornerLine;
                        }
                        return threeCornerLeft;
                    }

                    if (block.ContainsBorder(BorderCornerStatus.left_up_outbend))
                    {
                        return threeCornerRight;
                    }

                    return twoCornerLine;

                case HitLineInputStatus.LEFT:
                    if (block.ContainsBorder(BorderCornerStatus.right_down_outbend))
                    {
                        if (block.ContainsBorder(BorderCornerStatus.right_up_outbend))
                        {
                            return fourCornerLine;
                        }
                        return threeCornerLeft;
                    }

                    if (block.ContainsBorder(BorderCornerStatus.right_up_outbend))
                    {
                        return threeCornerRight;
                    }

                    return twoCornerLine;

                case HitLineInputStatus.RIGHT:
                    if (block.ContainsBorder(BorderCornerStatus.left_up_outbend))
                    {
                        if (block.ContainsBorder(BorderCornerStatus.left_down_outbend))
                        {
                            return fourCornerLine;
                        }
                        return threeCornerLeft;
                    }

                    if (block.ContainsBorder(BorderCornerStatus.left_down_outbend))
                    {
                        return threeCornerRight;
                    }

                    return twoCornerLine;
            }

            // Fallback when the direction is none of the four.
            return twoCornerLine;
        }

        /// <summary>
        /// True when this start-to-target segment has not been drawn before.
        /// </summary>
        private bool GetNeedUpdateLine() {
            return !IsPaintedLine(brushLocal, destination);
        }

        private float GetMoveTime(int count) {
            return Mathf.Min(SPEED * count, MAX_STEP_TIME);
        }

        private void AddPaintedBlock(int blockid) {
            // Only paintable cells count, each once.
            if (paintblocks.Contains(blockid) && !paintedblocks.Contains(blockid)) {
                paintedblocks.Add(blockid);
            }
        }

        /// <summary>
        /// Closes input and ad skipping and plays the finish effects; after 0.9 s GameFinished
        /// shows the settlement page, and the skip button stays disabled during that delay.
        /// </summary>
        private void OnGameFinished() {
            isInited = false;
            MonoSingleton<AudioManager>.Instance.Play(AudioType.FinishLine);
            canInput = false;
            linePaint.OnFinished();
            Messenger.Broadcast(MessageDefines.PlayLihua);
            Messenger<bool>.Broadcast(MessageDefines.SwitchADSkipButton, false);
            // Invoke finds GameFinished by its name, so renaming the method breaks this call.
            Invoke("GameFinished", 0.9f);
        }

        private void GameFinished() {
            Messenger<bool>.Broadcast(MessageDefines.SwitchADSkipButton, true);
            MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Settlement_Page);
            Messenger<int>.Broadcast(MessageDefines.OnFinishLevel, 0);
        }

        //跳过接口，由广告调用
        private void SkipCurrentLevel() {
            // Ignored before InitGame finishes and after the level has finished, so a skip cannot
            // run the finish twice.
            if (!isInited) {
                return;
            }

            // Draws all runs before the finish sequence; paintedblocks is not updated.
            BrushFillAll();

            OnGameFinished();
        }

        /// <summary>
        /// Shows the tutorial tip only in normal play, on level 1 of the Rolling_Level_1 style,
        /// before that level has ever been finished; in every other case it broadcasts a close.
        /// </summary>
        private void CheckNeedNewBieTip()
        {
            var levelMgr = MonoSingleton<LevelStyleManager>.Instance.GetCurrentLevelIndexManager();
            if (MonoSingleton<LevelStyleManager>.Instance.playType == PlayType.Normal && levelMgr.GetCurrentLevel() == 1 && levelMgr.style == LevelStyle.Rolling_Level_1 && !levelMgr.GetFinishedDict().ContainsKey(1)) {
                needNewbieTip = true;
                Messenger<NewBieState>.Broadcast(MessageDefines.NewbieTip, NewBieState.Play);
            }
            else {
                needNewbieTip = false;
                Messenger<NewBieState>.Broadcast(MessageDefines.NewbieTip, NewBieState.Close);
            }
        }
    }
}
