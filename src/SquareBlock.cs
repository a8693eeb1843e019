using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A cell of the Line board. It shows a line's end point and the line passing through it, both in
/// that line's brush sprite. Pointer events only send the cell id; the board decides what they do.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class SquareBlock : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Image point;
    [SerializeField]
    private Image line;

    private int id;

    public void Init(int index, Vector2 position)
    {
        id = index;
        GetComponent<RectTransform>().anchoredPosition = position;
        SetPoint(null);
        SetLine(null);
    }

    /// <summary>
    /// Shows the end point in the given sprite; null hides it.
    /// </summary>
    public void SetPoint(Sprite sprite)
    {
        point.sprite = sprite;
        point.gameObject.SetActive(sprite != null);
    }

    /// <summary>
    /// Shows the line through this cell in the given sprite; null hides it.
    /// </summary>
    public void SetLine(Sprite sprite)
    {
        line.sprite = sprite;
        line.gameObject.SetActive(sprite != null);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Messenger<int>.Broadcast(MessageDefines.OnBlockButtonDown, id);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Messenger<int>.Broadcast(MessageDefines.OnBlockPointEnter, id);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Messenger<int>.Broadcast(MessageDefines.OnBlockPointExit, id);
    }
}
