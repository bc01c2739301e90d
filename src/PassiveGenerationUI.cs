/*
 * A popup that presents an accumulated reward with a plain collect button and an ad-backed double
 * collect button. Show activates the panel with both buttons hidden and reveals them after
 * ButtonsDisplayDelay. A plain click raises OnCollectClickBtn, while a double click hands
 * OnDoubleCollectClickBtn to AdManager along with a rewarded video request. The double button
 * follows the ad manager's loaded and closed callbacks and is rechecked on every enable, and
 * disabling the panel also stops the reward pulse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PassiveGenerationUI : MonoBehaviour
{
    public Text RewardText;
    public Text HeaderText;

    public Button CollectBtn;
    public Button DoubleCollectBtn;

    /// <summary>
    /// Static, so the delay and the count-up duration are shared by every instance; an
    /// AnimationDuration of zero or less shows the reward at once.
    /// </summary>
    public static float ButtonsDisplayDelay = 1.33f;
    public static float AnimationDuration;

    [SerializeField]
    private LocalizedString unavailableString;
    [SerializeField]
    private LocalizedString doubleCollectString;

    private string defaultHeaderText;
    private AdManager adManager;
    private Sequence rewardSequence;
    public event Action OnCollectClickBtn;
    public event Action OnDoubleCollectClickBtn;

    void Awake ()
    {
        CollectBtn.onClick.AddListener(CollectBtnClick);

        // Captured in Awake, so ResetHeader returns to the text the label had at wake.
        defaultHeaderText = HeaderText.text;
    }

    private void Start()
    {
        // Start runs after the first OnEnable, so on the first enable adManager is still null and
        // the double button starts disabled.
        adManager = FindObjectOfType<AdManager>();
        if (adManager != null)
        {
            adManager.onRewardedVideoLoadedEventCallback += EnableDoubleBtn;
            adManager.OnRewardedClosedCallback += DisableDoubleBtn;
        }
    }

    public void SetHeader(string text)
    {
        HeaderText.text = text;
    }

    public void ResetHeader()
    {
        HeaderText.text = defaultHeaderText;
    }

    private void DisableDoubleBtn()
    {
        if (DoubleCollectBtn == null)
        {
            return;
        }
        DoubleCollectBtn.onClick.RemoveListener(DoubleCollectBtnClick);
        DoubleCollectBtn.interactable = false;
        // Passing true includes inactive children, so the label is found even while its object is
        // hidden.
        DoubleCollectBtn.GetComponentInChildren<Text>(true).text = unavailableString.GetTranslatedItem();
    }

    private void EnableDoubleBtn()
    {
        if (DoubleCollectBtn == null)
        {
            return;
        }
        // Removed first, so two enables in a row never stack two click listeners.
        DoubleCollectBtn.onClick.RemoveListener(DoubleCollectBtnClick);
        DoubleCollectBtn.onClick.AddListener(DoubleCollectBtnClick);
        DoubleCollectBtn.interactable = true;
        DoubleCollectBtn.GetComponentInChildren<Text>(true).text = doubleCollectString.GetTranslatedItem();
    }

    private void OnEnable()
    {
        if (adManager != null && adManager.HasRewardedVideoReady())
        {
            EnableDoubleBtn();
        }
        else
        {
            DisableDoubleBtn();
        }    
    }

    private void OnDisable()
    {     
        DisableDoubleBtn();
        // Hiding stops the count coroutine, so its looping pulse is killed with it.
        if (rewardSequence != null) rewardSequence.Kill(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool IsDisplayed()
    {
        return gameObject.activeSelf;
    }

    public void HideButtons()
    {
        // A pending ShowButtons from Show would bring them back.
        CancelInvoke("ShowButtons");
        CollectBtn.gameObject.SetActive(false);
        if (DoubleCollectBtn != null)
        {
            DoubleCollectBtn.gameObject.SetActive(false);
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        CollectBtn.gameObject.SetActive(false);
        DoubleCollectBtn.gameObject.SetActive(false);
        Invoke("ShowButtons", ButtonsDisplayDelay);
    }

    private void ShowButtons()
    {
        CollectBtn.gameObject.SetActive(true);
        DoubleCollectBtn.gameObject.SetActive(true);
    }

    public void CollectBtnClick()
    {
        // An interstitial may be shown first, but the collect event fires either way without
        // waiting for it.
        if (GameManager.Instance.FSEnabled && adManager != null && adManager.CanShowFS())
        {
            adManager.ShowInterstitial("Collect button");
        }

        if (OnCollectClickBtn != null)
        {
            OnCollectClickBtn();
        }
    }

    public void DoubleCollectBtnClick()
    {
        // Nothing happens with no subscriber or no ad manager. Otherwise the event's current
        // delegate is handed to SetCurrentRewardedCallback before the video is requested, so
        // subscribers added later are not included.
        if (OnDoubleCollectClickBtn != null)
        {
            if (adManager == null)
            {
                return;
            }
            adManager.SetCurrentRewardedCallback(OnDoubleCollectClickBtn);
            adManager.ShowRewardedVideo("Double collect");
        }
    }

    public void SetRewardText(string text)
    {
        RewardText.text = text;
    }

    public void SetRewardTextWithAnim(double reward)
    {
        if (AnimationDuration <= 0F)
        {
            RewardText.text = reward.ToShortString();
        }
        else
        {
            StartCoroutine(RewardAnim(reward, AnimationDuration));
        }   
    }

    private IEnumerator RewardAnim(double reward, float duration)
    {
        float timer = 0F;
        
        Sequence seq = rewardSequence = DOTween.Sequence();
        seq.Append(RewardText.transform.DOScale(Vector3.one * 1.2F, 0.33F).SetEase(Ease.Linear));
        seq.Append(RewardText.transform.DOScale(Vector3.one, 0.33F).SetEase(Ease.Linear));
        // The pulse loops forever, so it has to be killed at the end of the count or in OnDisable.
        seq.SetLoops(-1);

        while (timer < duration)
        {
            timer += Time.deltaTime;
            // Clamped, so the last frame shows exactly the reward.
            float percent = Mathf.Clamp01(timer / duration);
            // For example, a reward of 1000 over 2 seconds shows about 500 after one second and
            // exactly 1000 on the last frame.
            RewardText.text = (percent * reward).ToShortString();

            yield return null;
        }

        // Killing with complete settles the pulse, and then a short tween returns the scale to
        // one.
        seq.Kill(true);
        RewardText.transform.DOScale(Vector3.one, 0.1F).SetEase(Ease.Linear);
    }
}
