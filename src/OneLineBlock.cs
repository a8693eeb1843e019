/*
 * Shows one point of the one-line puzzle and reports touches on it. Init places, scales and colors
 * it, and its pointer handlers broadcast its id on OnBlockButtonDown, OnBlockPointEnter and
 * OnBlockPointExit, which OneLineBlockInput turns into input for OneLineBlockManager. The manager
 * then sets its look: Set marks it as reached, ReSet returns it to the plain point, ClearBlock
 * hides everything, and the eff animator plays the effects. For tips, showText collects step
 * numbers for the point, and once there are two or more a coroutine cycles them once per second.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OneLineBlock : BaseBlock
{
    public Image bg;
    public Image point;
    public Image onPoint;

    public Text text;
	public Animator eff;

	/// <summary>
	/// Position in pathIndex_list that ChangeText shows next; only ClearBlock sets it back to 0.
	/// </summary>
	private int text_index = 0;

	/// <summary>
	/// Tip step numbers given to this point, without duplicates, in the order received; Init and
	/// ClearBlock empty it.
	/// </summary>
	private System.Collections.Generic.List<int> pathIndex_list = new System.Collections.Generic.List<int>();

    // Use this for initialization
    void Start()
    {
    }
    void Update()
    {
    }
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="color">颜色</param>
    /// <param name="index">当前块的编号</param>
    /// <param name="position">当前位置</param>
    /// <param name="scale">缩放</param>
    public void Init(Color color, int index, Vector2 position, Vector3 scale)
    {
        // id is what the pointer handlers broadcast, and the manager uses it as an index into its
        // block list.
        id = index;
        text.gameObject.SetActive(false);
        #region 块的基础设置
        bg.color = color;
		eff.gameObject.GetComponent<Image> ().color = color;
        rectTransform.anchoredPosition = position;
        rectTransform.localScale = scale;
        #endregion
        point.gameObject.SetActive(true);
		pathIndex_list.Clear ();
		eff.gameObject.SetActive (false);
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        Debug.Log("OnPointerDown");
        Messenger<int>.Broadcast(MessageDefines.OnBlockButtonDown, id);
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        Messenger<int>.Broadcast(MessageDefines.OnBlockPointEnter, id);
    }
    public override void OnPointerExit(PointerEventData eventData)
    {
        Messenger<int>.Broadcast(MessageDefines.OnBlockPointExit, id);
    }
    public void Set()
    {
        bg.gameObject.SetActive(true);
        point.gameObject.SetActive(false);
        onPoint.gameObject.SetActive(true);
    }

	public void PlayEff1()
	{
		eff.gameObject.SetActive (true);
		eff.Play ("yuna");
	}

	public void StopEff1()
	{
		eff.gameObject.SetActive (false);
	}

	public void PlayEff2()
	{
		eff.gameObject.SetActive (true);
		eff.Play ("yuan2");
	}

	public override void ClearBlock()
	{
		text_index = 0;
		// Stopping the coroutine here keeps it from writing to text after the list is emptied.
		StopAllCoroutines ();
        bg.gameObject.SetActive(false);
        point.gameObject.SetActive(false);
        onPoint.gameObject.SetActive(false);
		text.gameObject.SetActive (false);
		pathIndex_list.Clear ();
		eff.gameObject.SetActive (false);
    }
	public void ReSet()
	{
        bg.gameObject.SetActive(false);
        point.gameObject.SetActive(true);
        onPoint.gameObject.SetActive(false);
		eff.gameObject.SetActive (false);
	}
	public void showText(int index)
	{
		// Example: tips passing 3 and then 7 give [3, 7] and start cycling; passing 3 again leaves
		// the list as it is but restarts the cycle.
		if (!pathIndex_list.Contains (index))
        {
			pathIndex_list.Add (index);
		}
		if (pathIndex_list.Count > 1) 
		{
			// Stopping first keeps a single ChangeText loop running.
			StopAllCoroutines();
			StartCoroutine (ChangeText ());
			text.gameObject.SetActive (true);
		} else {
			text.text = pathIndex_list [0].ToString ();
			text.gameObject.SetActive (true);
		}
	}

	private System.Collections.IEnumerator ChangeText()
	{
		while (true) {
			text.text = pathIndex_list[text_index].ToString();
			text_index ++;
			// Wraps to 0, so with [3, 7] the text reads 3, 7, 3 and so on, one change per second.
			if (text_index >= pathIndex_list.Count) {
				text_index = 0;
			}
			yield return new WaitForSeconds (1);
		}
	}

    public override void SetBlock(LineDirection inLine, LineDirection outLine, int imageIndex, bool needmask, bool needTipLight)
    {

    }
}
