global using PlayerInfo = PhotonPlayer;
global using RoomEntry = RoomInfo;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's name for PhotonNetwork (its calls go straight through), plus the two returns of its own.
/// PlayerInfo and RoomEntry are the game's names for PhotonPlayer and RoomInfo.
/// </summary>
public class NetworkClient : PhotonNetwork
{
	/// <summary>
	/// Retries the connection that failed with this game version; when it cannot be made, the game
	/// starts again from the Title.
	/// </summary>
	public static void RestartTitle(string version)
	{
		Disconnect();
		ConnectUsingSettings(version);
		if (!connected && !connecting)
			SceneManager.LoadScene("Title");
	}

	/// <summary>
	/// Leaves the room and loads the Lobby, which joins the lobby again once the client is back on the
	/// master server (OnConnectedToMaster).
	/// </summary>
	public static void LoadLobby()
	{
		LeaveRoom();
		SceneManager.LoadScene("Lobby");
	}
}
