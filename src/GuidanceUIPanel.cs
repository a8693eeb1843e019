/*
 * Runs a numbered tutorial overlay: ShowGuidance records the step, and steps 1 and 5 show the
 * guide character with a translated line and wait for a click anywhere on the mask. Steps 2 to 4
 * clone the target UI element onto the mask, hide the real one and point the finger at the clone.
 * Every click path ends in onClickTarget, which removes the clone, runs the success callback,
 * reports the step and starts YieldHidePage. YieldHidePage hides the panel and then broadcasts the
 * next step's message or closes. m_nStep is shared by InitFingerPosition, onClickTarget and
 * YieldHidePage, so ShowGuidance must run before any of them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;

public class GuidanceUIPanel : fenvovia.BaseUIWindow
{
    private Transform m_Transform;
    private Transform m_BorrowTrans;
    private Animator m_GirlAnimator;
    private Transform m_ImageMask;
    private Transform m_FingerTrans;
    private Text m_Text;
    private const string ANIMA_START = "NewbieTips_1";
    private const string ANIMA_END = "NewbieTips_2";
    private successDelegate m_onSuccess;
	private int m_nStep;

    public delegate void successDelegate();

    /// <summary>
    /// Caches child references on the first enable only, looked up by fixed paths; if a path is
    /// missing, Find returns null and the GetComponent call after it throws.
    /// </summary>
    void OnEnable()
    {
        if (m_Transform == null) {
            m_Transform = transform;
        }
        if (m_GirlAnimator == null) {
            m_GirlAnimator = m_Transform.Find("image_Girl").GetComponent<Animator>();
        }
        if (m_ImageMask == null) {
            m_ImageMask = m_Transform.Find("mask_Image");
        }
        if (m_FingerTrans == null) {
            m_FingerTrans = m_Transform.Find("image_Finger");
        }
        if (m_Text == null) {
            m_Text = m_Transform.Find("image_Girl/Panel/Dialog/Text").GetComponent<Text>();
        }
    }

    /// <summary>
    /// Drops the mask's listeners before handling the click, so further mask clicks do nothing
    /// while the panel waits to hide.
    /// </summary>
    void FirstStepClick()
    {
        Button openMaskBtn = m_ImageMask.GetComponent<Button>();
        openMaskBtn.onClick.RemoveAllListeners();
        onClickTarget();
    }

    void FiveStepClick()
    {
        Button openMaskBtn = m_ImageMask.GetComponent<Button>();
        openMaskBtn.onClick.RemoveAllListeners();
        onClickTarget();
    }

    /// <summary>
    /// Step 2 keeps x at 0 and puts the finger 100 units below the clone's anchored position. For
    /// example, a clone at (120, -300) gives a finger at (0, -400), and with no clone y is -455.12.
    /// Steps 3 and 4 use fixed positions, and any other step leaves the finger where it was.
    /// </summary>
    void InitFingerPosition()
    {
        switch (m_nStep) {
            case 2:
                    Vector2 targetPos = new Vector2(0.0f, -455.12f);
                    if (m_BorrowTrans != null) {
                        targetPos = m_BorrowTrans.GetComponent<RectTransform>().anchoredPosition + new Vector2(0.0f, -100.0f);
                    }
                    m_FingerTrans.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, targetPos.y);
                    break;
            case 3:
                    m_FingerTrans.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, -391.9f);
                    break;
            case 4:
                    m_FingerTrans.GetComponent<RectTransform>().anchoredPosition = new Vector2(-382.5f, -392.8f);
                    break; 
        }
    }

    /// <summary>
    /// Hides the real button until the copy is clicked. originalEvent is added as a listener on the
    /// copy, so the click still does what the real button would.
    /// </summary>
    public void ShowGuidance(int nStep, Transform childTrans, UnityEngine.Events.UnityAction originalEvent, successDelegate successReturn = null)
    {
		m_nStep = nStep;

		// Steps 1 and 5 make no clone; the whole mask is the click target. Only step 5 replaces
		// m_onSuccess, so step 1 keeps whatever callback was stored before.
		if (nStep == 1) {
            m_GirlAnimator.gameObject.SetActive(true);
            m_GirlAnimator.Play(ANIMA_START, 0, 0);
            fenvovia.MonoSingleton<fenvovia.GameController>.Instance.bIsBlockingUIClickEventWhileGuidance(false);
            m_FingerTrans.gameObject.SetActive(false);
            m_Text.text = fenvovia.MonoSingleton<fenvovia.LanguagesController>.Instance.GetTermTranslation("Guidance_Step");
            Button openMaskBtn = m_ImageMask.GetComponent<Button>();
            openMaskBtn.onClick.RemoveAllListeners();
            openMaskBtn.onClick.AddListener(FirstStepClick);
            return;
        }
        if (nStep == 5) {
            m_GirlAnimator.gameObject.SetActive(true);
            m_GirlAnimator.Play(ANIMA_START, 0, 0);
            fenvovia.MonoSingleton<fenvovia.GameController>.Instance.bIsBlockingUIClickEventWhileGuidance(false);
            m_FingerTrans.gameObject.SetActive(false);
            m_Text.text = fenvovia.MonoSingleton<fenvovia.LanguagesController>.Instance.GetTermTranslation("Guidance_Reward");
            Button openMaskBtn = m_ImageMask.GetComponent<Button>();
            openMaskBtn.onClick.RemoveAllListeners();
            openMaskBtn.onClick.AddListener(FiveStepClick);
            m_onSuccess = successReturn;
            return;
        }

        m_onSuccess = successReturn;
        // The clone, not childTrans, gets the click listeners, and it is the object destroyed
        // later in onClickTarget.
        m_BorrowTrans = Instantiate(childTrans.gameObject).transform;
        // Steps 3 and 4 re-initialise the clone's button: step 3 with the first level index
        // manager of the current game type, step 4 as level 1 in the finished state.
        if (nStep == 3) {
            fenvovia.LevelStyleButton levelStyleBtn = m_BorrowTrans.GetComponent<fenvovia.LevelStyleButton>();
            if (levelStyleBtn != null) {
                levelStyleBtn.InitButton(0, fenvovia.MonoSingleton<fenvovia.LevelStyleManager>.Instance.GetAllLevelIndexManagerByGameType(fenvovia.MonoSingleton<fenvovia.LevelStyleManager>.Instance.gameType)[0]);
            }
        }
        else if (nStep == 4) {
            fenvovia.LevelIndexButton rowBtn = m_BorrowTrans.GetComponent<fenvovia.LevelIndexButton>();
            rowBtn.InitButton(1, fenvovia.LeveIndexState.ToFinished, fenvovia.MonoSingleton<fenvovia.LevelStyleManager>.Instance.GetCurrentLevelIndexManager().name);
        }

        // Reparents the clone under the mask, then resets its scale and copies the world position,
        // so it sits exactly over the original it stands in for.
        m_BorrowTrans.parent = m_ImageMask;
        m_BorrowTrans.GetComponent<RectTransform>().localScale = Vector3.one;
        m_BorrowTrans.position = childTrans.position;

        childTrans.gameObject.SetActive(false);
        m_GirlAnimator.gameObject.SetActive(false);
        // onClickTarget is added before originalEvent, so the guidance teardown runs first and the
        // real button's action runs after it on the same click.
        Button borrowBtn = m_BorrowTrans.GetComponent<Button>();
        borrowBtn.onClick.AddListener(onClickTarget);
        if (originalEvent != null) {
            borrowBtn.onClick.AddListener(originalEvent);
        }
       
        fenvovia.MonoSingleton<fenvovia.GameController>.Instance.bIsBlockingUIClickEventWhileGuidance(false);
        m_FingerTrans.gameObject.SetActive(true);
        InitFingerPosition();
    }

    /// <summary>
    /// Shared by clone clicks and mask clicks. The clone is destroyed and m_onSuccess is called
    /// only when a clone exists, which means steps 2 to 4. Step 5 has no clone, so its callback
    /// runs later in YieldHidePage.
    /// </summary>
    public void onClickTarget()
    {
        m_GirlAnimator.Play(ANIMA_END, 0, 0);
        m_FingerTrans.gameObject.SetActive(false);
        fenvovia.MonoSingleton<fenvovia.GameController>.Instance.bIsBlockingUIClickEventWhileGuidance(true);
       
        if (m_BorrowTrans != null) {
            Destroy(m_BorrowTrans.gameObject);
            m_BorrowTrans = null;
			if (m_onSuccess != null) {
				m_onSuccess ();
			}
        }

        // Step 5 does not report a finished step to GameController.
        if (m_nStep != 5) {
            fenvovia.MonoSingleton<fenvovia.GameController>.Instance.AfterOneStepGuidance();
        }
        // Steps 1 and 5 are the only ones with the guide visible, and they wait 0.56 s while
        // ANIMA_END plays; the other steps hide with zero delay.
        float fYield = (m_nStep == 1 || m_nStep == 5) ? 0.56f : 0.0f;
        StartCoroutine(YieldHidePage(fYield));
    }

    /// <summary>
    /// Deactivates the panel, then chains on by step: 1 to Guidance_2, 2 to Guidance_3, 3 to
    /// Guidance_4, 4 closes, and 5 unblocks clicks, calls the stored callback and closes.
    /// </summary>
    private IEnumerator YieldHidePage(float fYield)
    {
        yield return new WaitForSeconds(fYield);
        gameObject.SetActive(false);

        if (m_nStep == 1) {
            fenvovia.Singleton<EventLogger>.Instance.LogEventTotal("Guidance", "action", "step1", false);
            Messenger.Broadcast(MessageDefines.Guidance_2);
        }
        else if (m_nStep == 2) {
            fenvovia.Singleton<EventLogger>.Instance.LogEventTotal("Guidance", "action", "step2", false);
            Messenger.Broadcast(MessageDefines.Guidance_3);
        }
        else if (m_nStep == 3) {
            fenvovia.Singleton<EventLogger>.Instance.LogEventTotal("Guidance", "action", "step3", false);
            Messenger.Broadcast(MessageDefines.Guidance_4);
        }
        else if (m_nStep == 4)
        {
            fenvovia.Singleton<EventLogger>.Instance.LogEventTotal("Guidance", "action", "step4", false);
            CloseSelf();
        }

        if (m_nStep == 5) {
            fenvovia.MonoSingleton<fenvovia.GameController>.Instance.bIsBlockingUIClickEventWhileGuidance(false);
			if (m_onSuccess != null) {
				m_onSuccess ();
			}
            CloseSelf();
        }
    }
}
