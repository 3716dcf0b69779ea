/*
 * Keeps one persistent instance that runs the CPI step once ServerManager is initialised and
 * relays CPA notifications to the IGAWorks tracker. Init polls the server every 0.1 seconds before
 * calling StartNotifyPid, which returns when is_careward_cpi is "0".
 */
using UnityEngine;
using System.Collections;

public class AD_CARewardCampaign : MonoBehaviour {
    
    private static UnityEngine.AndroidJavaObject m_plugin = null;
    
    public static AD_CARewardCampaign ins = null;
    private ServerManager SM;
    private void Awake()
    {
        if( ins != null ) {
            Destroy(gameObject);
            return;
        }
        ins = this;
        DontDestroyOnLoad( gameObject );

        //　初期化　//
        StartCoroutine( Init() );

    }

    private IEnumerator Init()
    {
        SM = SMonoBehaviour<ServerManager>.Instance;
        while( !SM.isServerInited ) {
            yield return new WaitForSeconds(0.1f);
        }

        StartNotifyPid();
    }

    public void StartNotifyPid ()
    {
        if ( VelriNex.Server.GetBind("is_careward_cpi",0) == "0" ) {
            return;
        }


    }
        
    public void NotifyPid( string pid , string cpi )
    {
        
        // When the CPA flag is on, the event is recorded through AD_IGAWorks, which ignores calls
        // made before its own Start has run.
        if ( VelriNex.Server.GetBind("is_careward_cpa",0) == "0" ) {
            return;
        }

        Debug.Log( "pid:"+pid+"cpi:"+cpi );
        
        AD_IGAWorks.instance.FirstTimeExperience("NotifyPid");
    }
}
