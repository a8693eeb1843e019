/*
 * Turns touches into one input stream for the puzzle and moves a marker image under the finger. A
 * press on a block sets isTouched and is broadcast on OnPostSquareInput with
 * InputState.OnBlockButtonDown and the block id. While isTouched holds, block enter and exit
 * events are forwarded the same way, touch moves go out as OnInputEnter and the touch end as
 * OnInputUP, both with id -1, and the end also clears the flag. The marker shows only while
 * isTouched is set, follows the first touch, and takes its color from SetColor or the
 * ChangeInputImageColor message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OneLineBlockInput : MonoBehaviour
{
    [SerializeField]
    private Image inputImage;

    [SerializeField]
    private RectTransform inputImageParent;

    [SerializeField]
    private List<Color> imageColors;

    [SerializeField]
    private Color defauleImageColor;

    /// <summary>
    /// Set only by a press on a block and cleared only when the first touch ends, so a drag that
    /// starts off every block sends nothing.
    /// </summary>
    private bool isTouched;

    private void Update()
    {
        // Frames with no touch return here, before the marker or isTouched is updated.
        if (Input.touches.Length < 1)
            return;

        // The end is handled before the marker code, so the marker hides in the same frame the
        // touch ends.
        if (Input.touches[0].phase == TouchPhase.Ended && isTouched)
        {
            OnInputUp();
            isTouched = false;
        }
        else if (Input.touches[0].phase == TouchPhase.Moved && isTouched)
            OnInputEnter();

        if (isTouched)
        {
            inputImage.gameObject.SetActive(true);
            Vector2 pos = Vector2.zero;
            // Maps the touch's screen position into inputImageParent's local space; when the
            // conversion returns false the marker keeps its old position.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(inputImageParent, Input.touches[0].position, Camera.main, out pos))
                inputImage.rectTransform.localPosition = pos;
        }
        else
            inputImage.gameObject.SetActive(false);

    }

    void OnEnable()
    {
        // Removing every listener on the three block messages before adding leaves this object as
        // their only listener.
        Messenger<int>.RemoveAllListener(MessageDefines.OnBlockButtonDown);
        Messenger<int>.RemoveAllListener(MessageDefines.OnBlockPointEnter);
        Messenger<int>.RemoveAllListener(MessageDefines.OnBlockPointExit);


        Messenger<int>.AddListener(MessageDefines.OnBlockButtonDown, OnBlockButtonDown);
        Messenger<int>.AddListener(MessageDefines.OnBlockPointEnter, OnBlockButtonEnter);
        Messenger<int>.AddListener(MessageDefines.OnBlockPointExit, OnBlockButtonExit);


        Messenger<int>.AddListener(MessageDefines.ChangeInputImageColor, ChangeInputImageColor);
    }
    void OnDisable()
    {
        Messenger<int>.RemoveAllListener(MessageDefines.OnBlockButtonDown);
        Messenger<int>.RemoveAllListener(MessageDefines.OnBlockPointEnter);
        Messenger<int>.RemoveAllListener(MessageDefines.OnBlockPointExit);

        Messenger<int>.RemoveListener(MessageDefines.ChangeInputImageColor, ChangeInputImageColor);
    }

    void OnBlockButtonDown(int id)
    {
        isTouched = true;
        Messenger<InputState, int>.Broadcast(MessageDefines.OnPostSquareInput, InputState.OnBlockButtonDown, id);
    }
    void OnBlockButtonEnter(int id)
    {
        if (!isTouched) return;
        Messenger<InputState, int>.Broadcast(MessageDefines.OnPostSquareInput, InputState.OnBlockButtonEnter, id);
    }
    void OnBlockButtonExit(int id)
    {
        if (!isTouched) return;
        Messenger<InputState, int>.Broadcast(MessageDefines.OnPostSquareInput, InputState.OnBlockButtonExit, id);
    }

    void OnInputEnter()
    {
        Messenger<InputState, int>.Broadcast(MessageDefines.OnPostSquareInput, InputState.OnInputEnter, -1);
    }

    void OnInputUp()
    {
        Messenger<InputState, int>.Broadcast(MessageDefines.OnPostSquareInput, InputState.OnInputUP, -1);
    }

    private void ChangeInputImageColor(int colorIndex)
    {
        // Example: with three colors, index 2 picks the third, while -1 or 3 fall back to
        // defauleImageColor.
        if (colorIndex >= 0 && colorIndex < imageColors.Count)
            inputImage.color = imageColors[colorIndex];
        else
            inputImage.color = defauleImageColor;
    }

    public void SetInputImageScale(float scale)
    {
        inputImage.rectTransform.localScale = new Vector3(scale, scale, 1f);
    }

    public List<Color> GetImageColorList()
    {
        return imageColors;
    }

    public Color GetColor(int index)
    {
        // There is no range check here, so an index outside the list throws
        // ArgumentOutOfRangeException.
        return imageColors[index];
    }
    public void SetColor(Color color)
    {
        inputImage.color = color;
    }
}
