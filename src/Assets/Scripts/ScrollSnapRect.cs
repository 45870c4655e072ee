using UnityEngine;

public class ScrollSnapRect:MonoBehaviour {

    // The scroller's children are its pages, one per episode in the WorldsEnum order; only the current one is shown.
    private MainMenuManager _mainMenuManager;
    private int _currentPage;

    public void Initialize(MainMenuManager aMainMenuManager, WorldsEnum aWorld) {
        _mainMenuManager = aMainMenuManager;
        _currentPage = ClampToPages((int)aWorld);
        ShowPage(_currentPage);
    }

    // PreviousButton's onClick
    public void OnPreviousButton() {
        ChangePage(_currentPage - 1);
    }

    // NextButton's onClick
    public void OnNextButton() {
        ChangePage(_currentPage + 1);
    }

    // the pages stop at the first and the last episode
    private void ChangePage(int aPage) {
        aPage = ClampToPages(aPage);
        if (aPage == _currentPage) {
            return;
        }

        _currentPage = aPage;
        ShowPage(_currentPage);
        _mainMenuManager.OnChangeWorldSelection(_currentPage);
    }

    private int ClampToPages(int aPage) {
        if (aPage > this.transform.childCount - 1) {
            aPage = this.transform.childCount - 1;
        }
        if (aPage < 0) {
            aPage = 0;
        }
        return aPage;
    }

    private void ShowPage(int aPage) {
        for (int i = 0; i < this.transform.childCount; ++i) {
            this.transform.GetChild(i).gameObject.SetActive(i == aPage);
        }
    }
}
