/*
 * Component built on SMonoBehaviour of itself, offering a parameterless OpenWall method.
 */
using UnityEngine;

public class AD_CARewardMedia : SMonoBehaviour<AD_CARewardMedia>
{
    public void OpenWall( )
    {
    }

    
}
