using UnityEngine.SceneManagement;

/// <summary>
/// The game's own two returns over PhotonNetwork.
/// </summary>
public static class NetworkClient
{
	/// <summary>
	/// Retries the connection that failed with this game version; when it cannot be made, the game
	/// starts again from the Title.
	/// </summary>
	public static void RestartTitle(string version)
	{
		PhotonNetwork.Disconnect();
		PhotonNetwork.ConnectUsingSettings(version);
		if (!PhotonNetwork.connected && !PhotonNetwork.connecting)
			SceneManager.LoadScene("Title");
	}

	/// <summary>
	/// Leaves the room and loads the Lobby, which joins the lobby again once the client is back on the
	/// master server (OnConnectedToMaster).
	/// </summary>
	public static void LoadLobby()
	{
		PhotonNetwork.LeaveRoom();
		SceneManager.LoadScene("Lobby");
	}
}
