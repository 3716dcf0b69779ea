/// <summary>
/// AES class: the Rijndael-256 signature that the chip API sends, with the game's key and IV.
/// </summary>
public static class AES {
	public static string EncryptRJ256(string text){
		return ServerManager.EncryptRJ256(ServerManager.sKy, ServerManager.sIV, text);
	}
}
