/*
 * Shows a popup of up to three reward walls. Start dims the screen, fills the title and text from
 * the FreePopup entry of tableSomething, and reads the wall_order binding, dropping noah when
 * AD_NoahManager reports that its wall cannot open. The remaining '|'-separated entries decide
 * whether Pattern1, Pattern2 or Pattern3 is shown. A Wall message deactivates interstitials and
 * opens the wall listed at the 1-based index taken from the sender's name. OnClose hides the
 * filter, requests tap points and destroys the popup.
 */
using UnityEngine;

public class WallController : MonoBehaviour, IRecieverMessage
{
	public void OnRecieve(string callFuncName, GameObject sender, string param)
	{
        if(callFuncName == "OnClose"){
            FilterManager.Instance.HideFilter();
            TapjoyLib.instance.GetTapPoints();
            Destroy(gameObject);
        }   

        if(callFuncName == "Wall"){

            // A sender named a_b_2 selects wallOrders[1]; names with fewer than three '_' parts
            // are ignored.
            string[] sp = sender.name.Split('_');
            if(sp.Length < 3){
                return;
            }
            int num = 0;
            int.TryParse(sp[2],out num);
            if(wallOrders.Length < num){
                return;
            }



            switch(wallOrders[num-1]){
                case "ca":
                    AdManager.ins.DeactiveInterstitial();
                    CARewardManager.instance.OnOpen();
                    break;
                case "tapjoy":
                    AdManager.ins.DeactiveInterstitial();
                    TapjoyLib.instance.GetShowOffers();
                    break;
                case "noah":
                    AdManager.ins.DeactiveInterstitial();
                    AD_NoahManager.instance.OpenWall();
                    break;
            }
        }
	}

    public TextMesh tmTitle;
    public TextMesh tmDisp;

    public GameObject Pattern1;
    public GameObject Pattern2;
    public GameObject Pattern3;

    string[] wallOrders;
	void Start(){
        FilterManager.Instance.ShowFilter(-79f);
        tmTitle.text = DataManager.Instance.tableSomething["FreePopup"][2];
        tmDisp.text = DataManager.Instance.tableSomething["FreePopup"][3];

        var wallOrder = VelriNex.Server.GetBind("wall_order",0);

        Pattern1.SetActive(false);
        Pattern2.SetActive(false);
        Pattern3.SetActive(false);

        // With an empty binding, all three patterns stay hidden.
        if(wallOrder == string.Empty){
            return;
        }


        if(!AD_NoahManager.instance.IsOpenWallCheck()){
            wallOrder = wallOrder.Replace("noah", string.Empty);
        }

        // Removing noah from "ca|noah|tapjoy" leaves "ca||tapjoy". RemoveEmptyEntries drops the
        // empty part, giving two entries and Pattern2.
        wallOrders = wallOrder.Split(new string[] { "|" }, System.StringSplitOptions.RemoveEmptyEntries);

        var length = wallOrders.Length;

        if(length == 1){
            Pattern1.SetActive(true);
        }else if(length == 2){
            Pattern2.SetActive(true);
        }else if(length == 3){
            Pattern3.SetActive(true);
        }




    }

}
