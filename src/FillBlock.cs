/*
 * Draws one cell of a line-filling grid. Pointer events are broadcast with the cell id over
 * Messenger<int>, and other code calls SetBlock with the directions the line enters and leaves the
 * cell. SetBlock picks a half, straight, bend or terminal image set from that pair of directions
 * and rotates it. When needTipLight is set it shows a single tip-coloured image instead. The last
 * drawn segment is cached so repeated calls are skipped until ClearBlock resets the cache.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FillBlock : BaseBlock
{
    /// <summary>
    /// Sprite sets indexed by the imageIndex passed to SetBlock; the _right and _left sets are
    /// chosen by the direction the line travels, not by the shape alone.
    /// </summary>
    [SerializeField]
    private Image[] halfLines;
    [SerializeField]
    private Image[] straightLines_right;
    [SerializeField]
    private Image[] straightLines_left;
    [SerializeField]
    private Image[] bendLines_right;
    [SerializeField]
    private Image[] bendLines_left;
    [SerializeField]
    private Image[] terminalLines;

    /// <summary>
    /// Single images for the highlighted leading end of a line, drawn in FillColor.Tip instead of
    /// an indexed variant.
    /// </summary>
    [SerializeField]
    private Image straightLine_right_tip;
    [SerializeField]
    private Image straightLine_left_tip;
    [SerializeField]
    private Image bendLine_right_tip;
    [SerializeField]
    private Image bendLine_left_tip;
    [SerializeField]
    private Image terminalLine_tip;
    [SerializeField]
    private Image terminalLine_end_tip;

    private bool is_trun = false;
    /// <summary>
    /// Arguments of the last SetBlock that drew; they are only compared when isSetted is true.
    /// </summary>
    private LineDirection current_inLine;
    private LineDirection current_outLine;
    private bool current_needmask;
    private bool current_needTipLight;
    private bool isSetted;
    private int current_imageIndex = -1;
    /// <summary>
    /// Runs base setup and ends with ClearBlock, so a reused cell never keeps the cached segment of
    /// an earlier level.
    /// </summary>
    public override void Init(int index, Vector2 position, Vector3 scale, int imageIndex, Dictionary<LineDirection, int> aroundBlock)
    {
        base.Init(index, position, scale, imageIndex, aroundBlock);
        
        if(imageIndex >= 0)
        {
            ShowImage(terminalLines, imageIndex, Quaternion.identity);

        }
     
        ClearBlock();
        isSetted = false;

    }
    /// <summary>
    /// The three pointer handlers only forward input: each broadcasts this cell's id under its own
    /// message and changes nothing in the cell.
    /// </summary>
    public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        Debug.Log("OnPointerDown");
        Messenger<int>.Broadcast(MessageDefines.OnBlockButtonDown, id);
    }

    public override void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
    {
        Messenger<int>.Broadcast(MessageDefines.OnBlockPointEnter, id);
    }

    public override void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
    {
        Messenger<int>.Broadcast(MessageDefines.OnBlockPointExit, id);
    }

    /// <summary>
    /// Only the "Tip_Start" handler is recognised, and any other string does nothing. It shows the
    /// terminal image for this cell's imageIndex in the tip colour, rotated toward outLine; for
    /// example, outLine Left gives rotation270.
    /// </summary>
    public override void HandleBlock(string handler, LineDirection outLine)
    {
        switch(handler)
        {
            case "Tip_Start":
                Quaternion rotation = GetTerminalRotation(outLine);
                ShowImage(terminalLines, imageIndex, rotation,GetColor(true));
                break;
        }
    }


    /// <summary>
    /// 清除方块上所有的线
    /// </summary>
    public override void ClearBlock()
    {
             
        // Hides the images; the next SetBlock draws again even when it repeats the last segment.
        isSetted = false;
        HideImage(halfLines);
        HideImage(straightLines_right);
        HideImage(straightLines_left);
        HideImage(bendLines_right);
        HideImage(bendLines_left);
        HideImage(terminalLines);
        HideImage(straightLine_right_tip);
        HideImage(straightLine_left_tip);
        HideImage(bendLine_right_tip);
        HideImage(bendLine_left_tip);
        HideImage(terminalLine_tip);
        HideImage(terminalLine_end_tip);
    }

    /// <summary>
    /// Picks FillColor.Tip for the leading end and FillColor.Normal otherwise.
    /// </summary>
    private Color GetColor(bool isTip)
    {
        if(isTip)
        {
            return FillColor.Tip;
        }
        else
        {
            return FillColor.Normal;
        }
    }
    /// <summary>
    /// 以吃掉某条线来拼线
    /// </summary>
    public override void SetBlock(LineDirection inLine, LineDirection outLine, int imageIndex, bool needmask, bool needTipLight)
    {
        
        // When both ends are the same (Middle to Middle included) or imageIndex is negative,
        // nothing is drawn and the cache is left as it was.
        if(inLine == outLine || imageIndex < 0)
        {
            return;
        }
        //如果已经设置过了那么不再设置
        if(isSetted && inLine == current_inLine && outLine == current_outLine && needmask == current_needmask && needTipLight == current_needTipLight)
        {
            return;
        }
        //设置tip
        if(needTipLight)
        {
            if (outLine == LineDirection.Middle)
            {
                // outLine Middle is tested first, so every segment ending in the cell centre uses
                // the end tip, rotated by its entry side.
                ShowImage(terminalLine_end_tip, FillColor.Tip, GetHalfLineRotation(inLine));
            }
            else if (outLine == LineDirection.Up && inLine == LineDirection.Down)
            {
                // Straight segments: vertical ones use rotation0 and horizontal ones rotation90.
                // The image follows the travel direction, so Down to Up uses the left image and Up
                // to Down the right one.
                ShowImage(straightLine_left_tip, FillColor.Tip, BlockImageRotation.rotation0);
            }
            else if (outLine == LineDirection.Down && inLine == LineDirection.Up)
            {
                ShowImage(straightLine_right_tip, FillColor.Tip, BlockImageRotation.rotation0);
            }
            else if (outLine == LineDirection.Right && inLine == LineDirection.Left)
            {
                ShowImage(straightLine_right_tip, FillColor.Tip, BlockImageRotation.rotation90);
            }
            else if (outLine == LineDirection.Left && inLine == LineDirection.Right)
            {
                ShowImage(straightLine_left_tip, FillColor.Tip, BlockImageRotation.rotation90);
            }
            else if (outLine == LineDirection.Right && inLine == LineDirection.Up)
            {
                // Bends: each corner uses the right or left image depending on the travel
                // direction. For example, the Up–Right corner is the right image at rotation0 when
                // entering from Up and the left image at rotation0 when entering from Right. The
                // Right–Down, Down–Left and Left–Up corners repeat this at 270, 180 and 90.
                ShowImage(bendLine_right_tip, FillColor.Tip, BlockImageRotation.rotation0);

            }
            else if (outLine == LineDirection.Up && inLine == LineDirection.Right)
            {
                ShowImage(bendLine_left_tip, FillColor.Tip, BlockImageRotation.rotation0);

            }
            else if (outLine == LineDirection.Right && inLine == LineDirection.Down)
            {
                ShowImage(bendLine_left_tip, FillColor.Tip, BlockImageRotation.rotation270);

            }
            else if (outLine == LineDirection.Down && inLine == LineDirection.Right)
            {
                ShowImage(bendLine_right_tip, FillColor.Tip, BlockImageRotation.rotation270);

            }
            else if (outLine == LineDirection.Left && inLine == LineDirection.Down)
            {
                ShowImage(bendLine_right_tip, FillColor.Tip, BlockImageRotation.rotation180);

            }
            else if (outLine == LineDirection.Down && inLine == LineDirection.Left)
            {
                ShowImage(bendLine_left_tip, FillColor.Tip, BlockImageRotation.rotation180);

            }
            else if (outLine == LineDirection.Left && inLine == LineDirection.Up)
            {
                ShowImage(bendLine_left_tip, FillColor.Tip, BlockImageRotation.rotation90);

            }
            else if (outLine == LineDirection.Up && inLine == LineDirection.Left)
            {
                ShowImage(bendLine_right_tip, FillColor.Tip, BlockImageRotation.rotation90);

            }
            else if (inLine == LineDirection.Middle && outLine != LineDirection.Middle)
            {
                Quaternion rotation = GetTerminalRotation(outLine);
                ShowImage(terminalLine_tip, FillColor.Tip, rotation);
            }
            else if (outLine == LineDirection.Middle && inLine != LineDirection.Middle)
            {
                Quaternion rotation = GetTerminalRotation(inLine);
                ShowImage(terminalLine_tip, FillColor.Tip, rotation);
            }
            
        }
        else
        {
            if (outLine == LineDirection.Middle)
            {
                // A segment ending in the centre draws a half line from the entry side; for
                // example, entering from Left gives rotation270.
                ShowImage(halfLines, imageIndex, GetHalfLineRotation(inLine));
            }
            else if (outLine == LineDirection.Up && inLine == LineDirection.Down)
            {
                ShowImage(straightLines_left, imageIndex, BlockImageRotation.rotation0);
            }
            else if (outLine == LineDirection.Down && inLine == LineDirection.Up)
            {
                ShowImage(straightLines_right, imageIndex, BlockImageRotation.rotation0);
            }
            else if (outLine == LineDirection.Right && inLine == LineDirection.Left)
            {
                ShowImage(straightLines_right, imageIndex, BlockImageRotation.rotation90);
            }
            else if (outLine == LineDirection.Left && inLine == LineDirection.Right)
            {
                ShowImage(straightLines_left, imageIndex, BlockImageRotation.rotation90);
            }
            else if (outLine == LineDirection.Right && inLine == LineDirection.Up)
            {
                ShowImage(bendLines_right, imageIndex, BlockImageRotation.rotation0);

            }
            else if (outLine == LineDirection.Up && inLine == LineDirection.Right)
            {
                ShowImage(bendLines_left, imageIndex, BlockImageRotation.rotation0);

            }
            else if (outLine == LineDirection.Right && inLine == LineDirection.Down)
            {
                ShowImage(bendLines_left, imageIndex, BlockImageRotation.rotation270);

            }
            else if (outLine == LineDirection.Down && inLine == LineDirection.Right)
            {
                ShowImage(bendLines_right, imageIndex, BlockImageRotation.rotation270);

            }
            else if (outLine == LineDirection.Left && inLine == LineDirection.Down)
            {
                ShowImage(bendLines_right, imageIndex, BlockImageRotation.rotation180);

            }
            else if (outLine == LineDirection.Down && inLine == LineDirection.Left)
            {
                ShowImage(bendLines_left, imageIndex, BlockImageRotation.rotation180);

            }
            else if (outLine == LineDirection.Left && inLine == LineDirection.Up)
            {
                ShowImage(bendLines_left, imageIndex, BlockImageRotation.rotation90);

            }
            else if (outLine == LineDirection.Up && inLine == LineDirection.Left)
            {
                ShowImage(bendLines_right, imageIndex, BlockImageRotation.rotation90);

            }
            else if (inLine == LineDirection.Middle && outLine != LineDirection.Middle)
            {
                Quaternion rotation = GetTerminalRotation(outLine);
                ShowImage(terminalLines, imageIndex, rotation);
                // The terminal line and the terminals image are shown at the same rotation.
                ShowImage(terminals, imageIndex, rotation);
            }
            else if (outLine == LineDirection.Middle && inLine != LineDirection.Middle)
            {
                Quaternion rotation = GetTerminalRotation(inLine);
                ShowImage(terminalLines, imageIndex, rotation);
                ShowImage(terminals, imageIndex, rotation);
            }
        }
        // The cache is only recorded after the drawing step, so the early returns above leave the
        // previous cache in place.
        isSetted = true;
        current_inLine = inLine;
        current_outLine = outLine;
        current_imageIndex = imageIndex;
        current_needmask = needmask;
        current_needTipLight = needTipLight;
    }

    /// <summary>
    /// Maps the side a terminal faces to a rotation: Down 0, Right 90, Up 180, Left 270. Middle or
    /// any other value falls back to rotation0.
    /// </summary>
    Quaternion GetTerminalRotation(LineDirection inLine)
    {
        switch (inLine)
        {
            case LineDirection.Down:
                return BlockImageRotation.rotation0;
            case LineDirection.Up:
                return BlockImageRotation.rotation180;
            case LineDirection.Left:
                return BlockImageRotation.rotation270;
            case LineDirection.Right:
                return BlockImageRotation.rotation90;
        }
        return BlockImageRotation.rotation0;
    }
    /// <summary>
    /// Applies the same side-to-rotation table as GetTerminalRotation, used for half lines.
    /// </summary>
    Quaternion GetHalfLineRotation(LineDirection inLine)
    {
        switch(inLine)
        {
            case LineDirection.Down:
                return BlockImageRotation.rotation0;
            case LineDirection.Up:
                return BlockImageRotation.rotation180;
            case LineDirection.Left:
                return BlockImageRotation.rotation270;
            case LineDirection.Right:
                return BlockImageRotation.rotation90;
        }
        return BlockImageRotation.rotation0;
    }
}
