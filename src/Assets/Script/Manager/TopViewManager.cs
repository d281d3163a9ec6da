/*
 * Shows the user's gold in the top bar and passes the back and plus buttons on to SuperView.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopViewManager : HView {
    public Text GoldText;
    DataManager.AppData m_appData;

    // Use this for initialization
    void Start()
    {
       m_appData = DataManager.shared().appData;

        if (GoldText != null)
        {
            GoldText.text = HString.ToItoa(m_appData.user.nUserGold);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Back does nothing while an object named "UIGame(Clone)" exists in the scene.
    /// </summary>
    public void OnBakcBtn()
    {
        if (GameObject.Find("UIGame(Clone)"))
        {
            return;
        }

        SuperView.current.PopView();

     }

    public void OnPlusBtn()
    {
        SuperView.current.PushBuyGoldPopup();
    }

    /// <summary>
    /// Updates the gold label when asked, loading the app data first if Start has not run yet.
    /// </summary>
    public void RepreshGold()
    {
        if (m_appData == null)
        {
           m_appData = DataManager.shared().appData;
        }

        if (GoldText != null)
        {
            GoldText.text = HString.ToItoa(m_appData.user.nUserGold);
        }
    }
}
