using System;

/// <summary>
/// Field defaults are full volume and unmuted; Init restores these.
/// </summary>
[Serializable]
public class SoundVolume
{
    public bool Mute;   //mute
    public float BGM = 1f;  //BGM volume
    public float Voice = 1f;    //ボイスの音量
    public float SE = 1f;   //SEの音量

    /// <summary>
    /// Init
    /// </summary>
    public void Init()
    {
        BGM = 1f;
        Voice = 1f;
        SE = 1f;
        Mute = false;
    }
}
