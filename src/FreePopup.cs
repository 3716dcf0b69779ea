/*
 * Shows a reward-wall popup. On start it dims the screen through FilterManager, splits the
 * server's wall_order binding on '|', and shows pattern1 for one entry or pattern2 for two.
 * OnRecieve handles button messages: WallN opens the offer wall if the Nth entry is tapjoy, and
 * OnClose hides the filter and destroys the popup.
 */
using UnityEngine;

public class FreePopup : MonoBehaviour, IRecieverMessage {
    public GameObject pattern1;
    public GameObject pattern2;

    public TextMesh tmTitle;

    public TextMesh tmExplain1;
    public TextMesh tmExplain2;

    string[] wall_order;

    public void OnRecieve(string callFuncName, GameObject sender, string param)
    {
        // Button names are 1-based, so "Wall1" maps to wall_order[0].
        for (int i = 0; i < wall_order.Length; i++)
        {
            if (callFuncName == "Wall" + (i + 1))
            {
                if (wall_order[i] == "tapjoy")
                {
                    TapjoyLib.instance.GetShowOffers();
                }
            }
        }

        if (callFuncName == "OnClose")
        {
            FilterManager.Instance.HideFilter();
            Destroy(gameObject);
        }
    }

    void Start()
    {
        gameObject.name = "FreePopup";
        FilterManager.Instance.ShowFilter(-79f);
        pattern1.SetActive(false);
        pattern2.SetActive(false);

        var wall_order = VelriNex.Server.GetBind("wall_order");

        this.wall_order = wall_order.Split('|');

        // Three or more entries show neither pattern.
        if (this.wall_order.Length == 1)
        {
            pattern1.SetActive(true);
        }



        if (this.wall_order.Length == 2)
        {
            pattern2.SetActive(true);
        }

        tmTitle.text = DataManager.Instance.tableSomething["FreePopup"][1];
        tmExplain1.text = DataManager.Instance.tableSomething["FreePopup"][2];
        tmExplain2.text = DataManager.Instance.tableSomething["FreePopup"][2];
    }
}
