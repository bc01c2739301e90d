/*
 * Drives the buy and restore buttons from store and network state. Start subscribes to purchase,
 * store-connect and internet-disconnect events, then picks the connected or not-connected look
 * from the current connection. Connected reloads purchases and shows either the disabled purchased
 * state or the buy state with its price. Not connected disables both buttons and clears the price.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoAdsButton : MonoBehaviour
{
	[SerializeField]
    private InternetManager internetManager;
    [SerializeField]
    private InAppManager inAppManager;

    [SerializeField]
    private Button button;
    [SerializeField]
    private Text priceText;
    [SerializeField]
    private Text btnText;
    [SerializeField]
    private Image btnIcon;
    [SerializeField]
    private Color purchasedColor;
    [SerializeField]
    private Color notPurchasedColor;

    [SerializeField]
    private Button restoreButton;
    [SerializeField]
    private Text restoreBtnText;
    [SerializeField]
    private Image restoreBtnIcon;


    [SerializeField]
    private LocalizedString buyString;
    [SerializeField]
    private LocalizedString purchasedString;
    [SerializeField]
    private LocalizedString restoreString;
    [SerializeField]
    private LocalizedString notConnectedString;

    private void Start()
    {
        // The handlers are subscribed before the first state is set, so any of these events raised
        // afterwards overrides the initial look.
        inAppManager.OnNoAdsPurchased += SetAsPurchased;
        inAppManager.OnStoreConnect += SetAsConnected;
        internetManager.OnInternetDisconnect += SetAsNotConnected;

        if (internetManager.IsConnected())
        {
            SetAsConnected();
        }
        else
        {
            SetAsNotConnected();
        }
    }

    private void SetAsNotPurchased()
    {
        button.interactable = true;
        btnText.text = buyString.GetTranslatedItem();
        btnIcon.color = notPurchasedColor;
        priceText.text = inAppManager.GetProductPrice();

    }
    private void SetAsPurchased()
    {
        button.interactable = false;
        btnText.text = purchasedString.GetTranslatedItem();
        btnIcon.color = purchasedColor;
        priceText.text = inAppManager.GetProductPrice();
    }

    private void SetAsConnected()
    {
        // Runs on every connect, including the first one from Start when the internet is up,
        // before HasPurchasedNoAds is read to choose between the two states.
        InAppManager.LoadPurchases();
        if (InAppManager.HasPurchasedNoAds)
        {
            SetAsPurchased();
        }
        else
        {
            SetAsNotPurchased();
        }

        // The restore button is optional; when it is absent, only the buy button changes.
        if (restoreButton != null)
        {
            restoreButton.interactable = true;
            restoreBtnText.text = restoreString.GetTranslatedItem();
            restoreBtnIcon.color = notPurchasedColor;
        }
    }

    private void SetAsNotConnected()
    {
        button.interactable = false;
        btnText.text = notConnectedString.GetTranslatedItem();
        // The purchased colour doubles as the disabled look for both icons.
        btnIcon.color = purchasedColor;
        priceText.text = string.Empty;

        if (restoreButton != null)
        {
            restoreButton.interactable = false;
            restoreBtnText.text = notConnectedString.GetTranslatedItem();
            restoreBtnIcon.color = purchasedColor;
        }
    }
}
