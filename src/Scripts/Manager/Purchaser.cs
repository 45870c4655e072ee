using UnityEngine;
using System;

public class Purchaser:MonoBehaviour {

    //---
    //--- the store's products: the episodes that must be bought
    //---
    private const string K_PRODUCT_EPISODE2 = "episode2";  // city
    private const string K_PRODUCT_EPISODE4 = "episode4";  // mines

    //
    //--- Purchases, from the main menu's play button
    //
    public void BuyEpisode2() {
        BuyEpisode(WorldsEnum.city, K_PRODUCT_EPISODE2);
    }

    public void BuyEpisode4() {
        BuyEpisode(WorldsEnum.mines, K_PRODUCT_EPISODE4);
    }

    private void BuyEpisode(WorldsEnum aWorld, string aProductId) {
        if (Billing.Store.Purchase(aProductId)) {
            GameObject.Find("GameData").GetComponent<GameData>().BuyEpisode(aWorld);

            // the bought episode's play button turns to play
            foreach (PlayButton playButton in FindObjectsOfType<PlayButton>()) {
                playButton.OnRefreshPlayButtonState();
            }
        }
        else {
            ShowUnavailablePurchasePopup();
        }
    }

    // the purchase could not complete: the main menu's locked-episode popup tells it
    private void ShowUnavailablePurchasePopup() {
        GameObject mainMenuManagerObject = GameObject.Find("MainMenuManager");
        MainMenuManager mainMenuManager = mainMenuManagerObject.GetComponent<MainMenuManager>();

        mainMenuManager._backgroundMask.SetActive(true);
        mainMenuManagerObject.GetComponent<MainMenuLocalizer>().SetUnavailablePurchasePopupLocalization();
        mainMenuManager._lockedPopup.SetActive(true);
    }

    //
    //--- Restore, from the options' restore button: true when a bought episode was found
    //
    public void RestorePurchases(Action<bool> aOnRestoreDone) {
        GameData gameData = GameObject.Find("GameData").GetComponent<GameData>();
        bool restored = false;

        foreach (string productId in Billing.Store.Restore()) {
            if (productId == K_PRODUCT_EPISODE2) {
                gameData.BuyEpisode(WorldsEnum.city);
                restored = true;
            }
            else if (productId == K_PRODUCT_EPISODE4) {
                gameData.BuyEpisode(WorldsEnum.mines);
                restored = true;
            }
        }

        aOnRestoreDone(restored);
    }
}
