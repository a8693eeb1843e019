using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A block of a puzzle board (a One-line point or a Fill cell). It is placed by its
/// rectTransform, knows its id, and turns the finger's pointer events into block events.
/// </summary>
public abstract class BaseBlock : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    public RectTransform rectTransform;
    /// <summary>
    /// Start markers, one per image index; only the one of the block's imageIndex is shown.
    /// </summary>
    [SerializeField]
    protected Image[] terminals;

    protected int id;
    /// <summary>
    /// The image set this block draws with; -1 for a block that is not a start block.
    /// </summary>
    protected int imageIndex = -1;

    /// <summary>
    /// Places the block and shows its start marker when imageIndex is 0 or more.
    /// </summary>
    public virtual void Init(int index, Vector2 position, Vector3 scale, int imageIndex, Dictionary<LineDirection, int> aroundBlock)
    {
        id = index;
        this.imageIndex = imageIndex;
        rectTransform.anchoredPosition = position;
        rectTransform.localScale = scale;
        HideImage(terminals);
        if (imageIndex >= 0)
        {
            ShowImage(terminals, imageIndex, Quaternion.identity);
        }
    }

    public abstract void OnPointerDown(PointerEventData eventData);

    public abstract void OnPointerEnter(PointerEventData eventData);

    public abstract void OnPointerExit(PointerEventData eventData);

    /// <summary>
    /// A named extra drawing step; a block without such steps ignores it.
    /// </summary>
    public virtual void HandleBlock(string handler, LineDirection outLine)
    {
    }

    /// <summary>
    /// Removes every line drawn on the block.
    /// </summary>
    public abstract void ClearBlock();

    /// <summary>
    /// Draws the line that enters the block by inLine and leaves it by outLine.
    /// </summary>
    public abstract void SetBlock(LineDirection inLine, LineDirection outLine, int imageIndex, bool needmask, bool needTipLight);

    /// <summary>
    /// Shows images[index] turned by rotation, in the normal fill colour.
    /// </summary>
    protected void ShowImage(Image[] images, int index, Quaternion rotation)
    {
        ShowImage(images, index, rotation, FillColor.Normal);
    }

    protected void ShowImage(Image[] images, int index, Quaternion rotation, Color color)
    {
        ShowImage(images[index], color, rotation);
    }

    protected void ShowImage(Image image, Color color, Quaternion rotation)
    {
        image.color = color;
        image.rectTransform.localRotation = rotation;
        image.gameObject.SetActive(true);
    }

    protected void HideImage(Image[] images)
    {
        foreach (Image image in images)
        {
            HideImage(image);
        }
    }

    protected void HideImage(Image image)
    {
        image.gameObject.SetActive(false);
    }
}
