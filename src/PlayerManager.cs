/*
 * Tracks every player in a networked match, along with the match's shared team, spawn and grenade
 * state, using Photon player properties read and written through ItemUtil and TeamResolver.
 * Players enter through RegisterPlayer into a dictionary keyed by user id. Each frame, Update
 * advances thrown grenades and rebuilds the blue and red lists from each player's Photon team, and
 * those lists feed the team counts, rank sorting and OnGUI scoreboards. Spawn slots 0 to 7 tie a
 * team to the slot's parity, with odd slots red, in SetRespawnByIndex, GetSpawnPosition and
 * GetTeamIndex. Room-wide writes run only on the master client, and the local node and Photon
 * player stored by SetLocalPlayer anchor every same-team test.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
	/// <summary>
	/// Cached singleton, filled lazily by the inst getter from the scene.
	/// </summary>
	private static PlayerManager _inst=null;
	
	/// <summary>
	/// Per-grenade record kept in mListProcess. AddGrenade creates it, and UpdateGrenade moves it
	/// from a flight phase timed by flightTime to a fuse phase timed by fuseTime, then removes it
	/// when it explodes.
	/// </summary>
	public class ThrownGrenade {
		public int stage;
		/// <summary>
		/// Holds the pUserId given to AddGrenade; UpdateGrenade resolves it with PhotonView.Find to
		/// reach the thrower's PlayerNode.
		/// </summary>
		public int viewId;
		/// <summary>
		/// Set once the effect body has been spawned and pushed; from then on UpdateGrenade counts
		/// fuse time instead of flight time.
		/// </summary>
		public bool detonated;
		/// <summary>
		/// Applied in full to each qualifying soldier within 7 units when the fuse runs out, with
		/// no falloff by distance.
		/// </summary>
		public float damage;
		public float flightTime;
		public float fuseTime;
		/// <summary>
		/// The spawned FX_GRENADE object; its position is the blast centre, and it is destroyed on
		/// explosion.
		/// </summary>
		public GameObject body;
	}

	/// <summary>
	/// Orders by kill count, highest first, because it compares c2 to c1.
	/// </summary>
	private class KillCountComparer : IComparer<PlayerNode> {
		public int Compare(PlayerNode c1, PlayerNode c2) {
			return c2.killcount.CompareTo(c1.killcount);
		}
	}

	/// <summary>
	/// Orders by score, highest first; UpdatePlayerRank applies it to both team lists.
	/// </summary>
	private class ScoreComparer : IComparer<PlayerNode> {
		public int Compare(PlayerNode c1, PlayerNode c2) {
			return c2.score.CompareTo(c1.score);
		}
	}

	/// <summary>
	/// Orders by actor id ascending, lowest first.
	/// </summary>
	private class ActorIdComparer : IComparer<PlayerNode> {
		public int Compare(PlayerNode c1, PlayerNode c2) {
			return c1.actorID.CompareTo(c2.actorID);
		}
	}

	/// <summary>
	/// Every registered player, keyed by the user id passed to RegisterPlayer; the team lists,
	/// counts and match checks all start from it. RebuildTeamLists removes entries whose Photon
	/// player has left the room.
	/// </summary>
	private Dictionary<int, PlayerNode> mUserList = new Dictionary<int, PlayerNode>();

	/// <summary>
	/// Team views derived from mUserList by RebuildTeamLists, which clears and refills them, so any
	/// order or edit made elsewhere lasts only until the next rebuild.
	/// </summary>
	private List<PlayerNode> mListBlue = new List<PlayerNode>();
	private List<PlayerNode> mListRed  = new List<PlayerNode>();

	/// <summary>
	/// Grenades in flight or on their fuse, advanced each frame by UpdateGrenades.
	/// </summary>
	private List<ThrownGrenade> mListProcess = new List<ThrownGrenade>();
	/// <summary>
	/// When set, OnGUI shows a plain score line for the local player.
	/// </summary>
	public bool ShowScores = false;
	/// <summary>
	/// Gates DrawScoreboard and DrawScoreboardPanel, and also whether RebuildTeamLists runs during
	/// PLAYING; Start sets it to false.
	/// </summary>
	public bool ShowTeams  = true;
	public bool ShowDropButton = false;
	
	public float DropOffset = 0.5f;
	public bool m_bShowMinimap;

	/// <summary>
	/// Textures loaded by Start into fixed slots; slot 1 is the tint texture for DrawImageRect,
	/// slot 8 marks the master client and slot 9 a ready player on the boards.
	/// </summary>
	public Texture2D[] m_imgList;

	/// <summary>
	/// The local player's node and Photon player, set through SetLocalPlayer; many methods return
	/// early while these are null.
	/// </summary>
	PlayerNode m_PlayerNode;
	PhotonPlayer m_PhotonPlayer;

	/// <summary>
	/// Ends the match flow with no game mode and end reason 2, then clears local room state and
	/// leaves the room; OnNoStart differs only by passing 3.
	/// </summary>
	public void OnNoMatch() {
		Debug.Log ("OnNoMatch!!");
		GameModeManager.inst.SetGameMode (GameModeManager.GAMEMODE.NONE);
		MatchSession.inst.SetEndReason (2);
		ResetRoom ();
	}

	public void OnNoStart() {
		Debug.Log ("OnNoStart!!");
		GameModeManager.inst.SetGameMode (GameModeManager.GAMEMODE.NONE);
		MatchSession.inst.SetEndReason (3);
		ResetRoom ();
	}
	
    public static PlayerManager inst
    {
        get
        {
            // Searches the scene only while no instance is cached; if none is found it logs and
            // returns null, and the search repeats on the next access.
            if (_inst == null)
            {
                _inst = FindObjectOfType(typeof(PlayerManager)) as PlayerManager;  
                if (_inst == null)
                {
                    Debug.Log("Could not locate a PlayerManager object. You have to have exactly one PlayerManager in the scene.");
                }
            }
            return _inst;
        }
    }

	
	/// <summary>
	/// Loads ten UI textures by Resources path into the fixed slots the drawing code indexes by
	/// number, hides the team board and puts the game into PLAYING.
	/// </summary>
	void Start () {
		m_imgList = new Texture2D[10];
		m_imgList[0] = Resources.Load("UI/Play/ui_radar_enemy") as Texture2D;
		m_imgList[1] = Resources.Load("UI/Control/ui_dot_white") as Texture2D;
		m_imgList[2] = Resources.Load("UI/Play/ui_play_radar_point_enemy") as Texture2D;
		m_imgList[3] = Resources.Load("UI/Play/ui_play_radar_point_ally") as Texture2D;
		m_imgList[4] = Resources.Load("UI/Play/ui_rank_enemy_bar") as Texture2D;
		m_imgList[5] = Resources.Load("UI/Play/ui_rank_ally_bar") as Texture2D;
		m_imgList[6] = Resources.Load("UI/Play/ui_point") as Texture2D;
		m_imgList[7] = Resources.Load("UI/Lobby/ui_lobby_focus") as Texture2D;
		m_imgList[8] = Resources.Load("UI/Lobby/ui_lobby_master") as Texture2D;
		m_imgList[9] = Resources.Load("UI/Lobby/ui_lobby_ready") as Texture2D;

		ShowTeams = false;
		GameState.Instance.SetState (GameState.GAMESTATE.PLAYING);
	}


	/// <summary>
	/// Waits half a second, then puts the local player on blue unless blue already has more than
	/// one player over red. Example: blue 3 and red 1 gives 3 &gt; 2, so red; blue 2 and red 1
	/// gives 2 &gt; 2 false, so blue.
	/// </summary>
	IEnumerator JoinTeamDelayed() {
		yield return new WaitForSeconds(0.5f);

		PunTeams.Team pTeam = PunTeams.Team.blue;

		if (mListBlue.Count > mListRed.Count+1) {
			pTeam = PunTeams.Team.red;
		}

		Debug.Log ("mListBlue.Count = "+mListBlue.Count+" / mListRed.Count"+mListRed.Count+"="+pTeam);
		TeamResolver.SetTeam(PhotonNetwork.player, pTeam);

		UpdateRoomInfo ();
	}

	/// <summary>
	/// Only logs the other players in the room; it changes no state.
	/// </summary>
	void UpdateRoomInfo() {
		PhotonPlayer[] otherPlayers = PhotonNetwork.otherPlayers;
		foreach( PhotonPlayer obj in otherPlayers ){
			Debug.Log("  "+obj.NickName+" slot: "+ItemUtil.GetKillCount(obj)+"/"+ItemUtil.GetKillCount(obj));
		}
	}

	/// <summary>
	/// Clears the registry, team lists and local counters through ClearRoomState, then leaves the
	/// Photon room.
	/// </summary>
	public void ResetRoom() {
		inst.ClearRoomState ();
		
		PhotonNetwork.LeaveRoom ();
	}

	/// <summary>
	/// Slot 0's count is published as the equip item and slot 1's as the sub weapon.
	/// </summary>
	void OnPlayerNetworkSlot() {
		// Both slots are read for the character MatchSession reports; a null entry leaves the
		// matching network value as it was.
		UserData.ItemSlotEntry index1 = UserData.Instance.ItemSlotInfo (MatchSession.inst.GetCharacterId(), 0);
		if (index1 != null) {
			Debug.Log ("OnPlayerNetworkSlot1 ="+index1.Count);
			ItemUtil.SetSlot(PhotonNetwork.player, index1.Count);
		}
		UserData.ItemSlotEntry index2 = UserData.Instance.ItemSlotInfo (MatchSession.inst.GetCharacterId(), 1);
		if (index2 != null) {
			Debug.Log ("OnPlayerNetworkSlot2 ="+index2.Count);
			ItemUtil.SetSubWeapon(PhotonNetwork.player, index2.Count);
		}
	}


	/// <summary>
	/// Empties the registry and both team lists and zeroes the local Photon player's user id, death
	/// count and kill streak; other properties such as score and team are left untouched.
	/// </summary>
	public void ClearRoomState ()
	{
		mUserList.Clear();
		
		mListRed.Clear();
		mListBlue.Clear();
		
		ItemUtil.SetUserId(PhotonNetwork.player, 0);
		ItemUtil.SetDeathCount(PhotonNetwork.player, 0);
		ItemUtil.SetKillStreak(PhotonNetwork.player, 0);
	}


	
	/// <summary>
	/// Stores the local node and its Photon player; the later same-team, load and state checks all
	/// read these two fields.
	/// </summary>
	public void SetLocalPlayer(PlayerNode pPlayerNode, PhotonPlayer pPlayer) {
		m_PlayerNode = pPlayerNode;
		m_PhotonPlayer = pPlayer;
		
		Debug.Log ("m_PhotonPlayer.IsMasterClient = "+m_PhotonPlayer.IsMasterClient);
	}

	public PlayerNode GetLocalNode() {
		return m_PlayerNode;
	}

	public PhotonPlayer GetLocalPlayer() {
		return m_PhotonPlayer;
	}

	/// <summary>
	/// Returns false until SetLocalPlayer has supplied a Photon player.
	/// </summary>
	public bool IsLocalMaster() {
		if (m_PhotonPlayer == null)
			return false;
		return m_PhotonPlayer.IsMasterClient;
	}

	/// <summary>
	/// Only the master client gets past the guard, and beyond that it only logs.
	/// </summary>
	public void OnRoomPropertiesChanged() {
		if (!IsLocalMaster())
			return;

		Debug.Log ("OnRoomProperties!");
	}
	
	/// <summary>
	/// Each of these local setters writes one property on the stored Photon player and does nothing
	/// before SetLocalPlayer has run. A progress of 100 or more counts as loaded in
	/// AllPlayersLoaded and IsLocalLoaded.
	/// </summary>
	public void SetLocalLoadProgress(int pProgress) {
		if (m_PhotonPlayer == null)
			return;
		
		ItemUtil.SetProgress(m_PhotonPlayer, pProgress);
	}
	
	/// <summary>
	/// A state of 3 or more counts as finished in GetMatchState and GetLocalState, and any state
	/// above 0 shows the ready icon on the boards.
	/// </summary>
	public void SetLocalState(int pState) {
		if (m_PhotonPlayer == null)
			return;
		
		ItemUtil.SetState(m_PhotonPlayer, pState);
	}

	public void SetLocalTeam(PunTeams.Team pTeam) {
		if (m_PhotonPlayer == null)
			return;
		
		TeamResolver.SetTeam(m_PhotonPlayer, pTeam);
	}
	
	/// <summary>
	/// Writes the spawn slot, normally 0 to 7 from FindFreeRespawnIndex, to the local player's
	/// properties; AssignRespawns and DrawScoreboard read it back into nodes.
	/// </summary>
	public void SetLocalRespawn(int pRespawn) {
		if (m_PhotonPlayer == null)
			return;

		Debug.Log ("SetUserRespawn = "+pRespawn);
		ItemUtil.SetRespawn(m_PhotonPlayer, pRespawn);
	}

	/// <summary>
	/// Only the master client may open or close the room.
	/// </summary>
	public void SetRoomOpen(bool pOpenRoom) {
		if (!PhotonNetwork.isMasterClient)
			return;

		Debug.Log ("SetMasterRoomOpen = "+pOpenRoom);
		PhotonNetwork.room.IsOpen = pOpenRoom;
	}

	/// <summary>
	/// Master only, and only when the room already carries a RoomState property. The value is sent
	/// as a string in a one-key Hashtable, so Photon merges it and leaves other room properties in
	/// place. Every state change also reopens the room.
	/// </summary>
	public void SetRoomState(int nState) {
		if (!PhotonNetwork.isMasterClient)
			return;

		if (PhotonNetwork.room.CustomProperties.ContainsKey("RoomState")) {
			ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();

			properties.Add("RoomState", nState.ToString());
			PhotonNetwork.room.SetCustomProperties(properties, null, false);
			inst.SetRoomOpen (true);
		}
	}

	/// <summary>
	/// Master only; like SetRoomState, it updates MapType only if the room already has that key,
	/// and stores the number as a string.
	/// </summary>
	public void SetMapType(int nMapType) {
		if (!PhotonNetwork.isMasterClient)
			return;

		Debug.Log ("SetMasterMapType = "+nMapType);
		if (PhotonNetwork.room.CustomProperties.ContainsKey("MapType")) {
			ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();

			properties.Add("MapType", nMapType.ToString());
			PhotonNetwork.room.SetCustomProperties(properties, null, false);
		}
	}
	
	public void SetMinimapVisible(bool pShow) {
		m_bShowMinimap = pShow;
	}
	
	public bool IsMinimapVisible() {
		return m_bShowMinimap;
	}

	//--------------------------------------------------------------------------
	public void AddGrenade(int pUserId, float pDamage) {
		// Queues a grenade for the object whose PhotonView id is pUserId; UpdateGrenades does the
		// rest, starting with a 0.6 second flight delay.
		ThrownGrenade pGrenade = new ThrownGrenade();
		pGrenade.stage = 0;
		pGrenade.viewId = pUserId;
		pGrenade.detonated = false;
		pGrenade.body = null;
		pGrenade.damage = pDamage;
		pGrenade.flightTime = 0f;
		pGrenade.fuseTime = 0f;
		mListProcess.Add(pGrenade);
	}
	
	/// <summary>
	/// Adds or replaces the node for pUserId, so registering the same id twice keeps only the newer
	/// node.
	/// </summary>
	public void RegisterPlayer(int pUserId, PlayerNode pNode) {
		if (mUserList.ContainsKey (pUserId)) {
			mUserList [pUserId] = pNode;
		} else {
			mUserList.Add(pUserId, pNode);
		}


		// Only the master client picks spawn slots; Respawn waits a second and then broadcasts the
		// chosen slot.
		if (inst.IsLocalMaster ())
			StartCoroutine (Respawn (pUserId));


		UX_Result.Instance.RefreshMaxRank ();

		// Survival mode tracks a plain alive count, while team modes instead mark the node as ally
		// or enemy a second later.
		if (GameModeManager.inst.GetGameMode () == GameModeManager.GAMEMODE.SURVIVAL) {
			GameState.Instance.SetAliveCount (GetPlayerCount ());
		} else {
			StartCoroutine (RefreshTeamFlag (pNode.actorNr, pNode));
		}
	}

	/// <summary>
	/// Picks the lowest slot not held by another registered player; when all eight are taken the
	/// result is -1, and nobody is told to respawn.
	/// </summary>
	IEnumerator Respawn(int pUserId) {
		yield return new WaitForSeconds (1.0f);
		int respawn = FindFreeRespawnIndex (pUserId);

		if (respawn >= 0) {
			GameState.Instance.SendPlayerRespawn (pUserId, respawn);
		}
	}

	/// <summary>
	/// After the delay, both the local player and the new player are looked up again by actor
	/// number, and if either is missing the flag is left unchanged. The flag is true when both
	/// share a Photon team.
	/// </summary>
	IEnumerator RefreshTeamFlag(int pActorNr, PlayerNode pNode) {
		yield return new WaitForSeconds (1.0f);

		if (m_PlayerNode != null && pNode != null) {
			PhotonPlayer pLocalPlayer = FindNetworkPlayer (m_PlayerNode.actorNr);
			PhotonPlayer photonPlayer = FindNetworkPlayer (pActorNr);
			if (pLocalPlayer != null && photonPlayer != null) {
				pNode.SetStatusFlag (TeamResolver.GetTeam (pLocalPlayer) == TeamResolver.GetTeam (photonPlayer) ? true : false);
			}
		}
	}

	/// <summary>
	/// Unknown ids are ignored. The leave message is posted before removal because it needs the
	/// node; the team lists and the survival alive count are then rebuilt from the remaining
	/// players.
	/// </summary>
	public void UnregisterPlayer(int pPlayerId) {
		if (!mUserList.ContainsKey(pPlayerId))
			return;

		GameState.Instance.AddSystemFeed (mUserList [pPlayerId], "has left the game!");

		mUserList.Remove(pPlayerId);
		
		RebuildTeamLists ();

		if (GameModeManager.inst.GetGameMode () == GameModeManager.GAMEMODE.SURVIVAL) {
			GameState.Instance.SetAliveCount (GetPlayerCount ());
		}
	}

	/// <summary>
	/// Photon disconnect callback; the Photon player id is used directly as the registry key.
	/// </summary>
	void OnPhotonPlayerDisconnected(PhotonPlayer pPlayer) {
		UnregisterPlayer (pPlayer.ID);
	}

	//--------------------------------------------------------------------------
	public void ResetLocalNode() {
		// Resets the local node's state and gravity, then re-equips every other red-team player
		// through SwitchRedTeamGear.
		if(m_PlayerNode != null)
			m_PlayerNode.ResetState();
		
		if(m_PlayerNode != null)
			m_PlayerNode.SetGravity(true);

		SwitchRedTeamGear();
	}

	/// <summary>
	/// Skips the local node, null nodes and players no longer in the room; only nodes whose Photon
	/// team is red call SwitchGear.
	/// </summary>
	void SwitchRedTeamGear() {
		foreach (int userId in mUserList.Keys) {
			PlayerNode node = mUserList [userId];
			if (node == null)
				continue;

			if (m_PlayerNode == node)
				continue;
			
			PhotonPlayer photonPlayer = FindNetworkPlayer(mUserList[userId].actorNr);
			if (photonPlayer == null)
				continue;
			
			if (TeamResolver.GetTeam (photonPlayer) == PunTeams.Team.red) {
				node.SwitchGear ();
			}
		}
	}

	/// <summary>
	/// Copies each registered player's network spawn slot into its node, except for pPlayer and any
	/// player who can't be found.
	/// </summary>
	public void AssignRespawns(PhotonPlayer pPlayer) {
		foreach (int userId in mUserList.Keys) {
			PhotonPlayer photonPlayer = FindNetworkPlayer(mUserList[userId].actorNr);
			if (photonPlayer == null)
				continue;

			if (photonPlayer == pPlayer)
				continue;

			int respawn = ItemUtil.GetRespawn (photonPlayer);
			mUserList [userId].respawn = respawn;

			Debug.Log ("nRespawn = "+userId+"/"+respawn);
		}
	}

	/// <summary>
	/// Zeroes the network score of each registered player still in the room; the nodes pick up the
	/// zero when the boards next read it.
	/// </summary>
	public void ResetAllScores() {
		foreach (int userId in mUserList.Keys) {
			PhotonPlayer photonPlayer = FindNetworkPlayer(mUserList[userId].actorNr);
			if (photonPlayer == null)
				continue;

			ItemUtil.SetScore (photonPlayer, 0);
		}
	}

	/// <summary>
	/// Needs the local node and its Photon player. Each other non-null node is flagged true when it
	/// shares the local player's team and false otherwise.
	/// </summary>
	public void MarkSameTeamNodes() {
		if (m_PlayerNode == null)
			return;
		
		PhotonPlayer pLocalPlayer = FindNetworkPlayer (m_PlayerNode.actorNr);
		if (pLocalPlayer == null)
			return;
			
		foreach (int userId in mUserList.Keys) {
			if (m_PlayerNode == mUserList[userId])
				continue;

			if (mUserList[userId] != null) {
				PhotonPlayer photonPlayer = FindNetworkPlayer(mUserList[userId].actorNr);
				if (photonPlayer == null)
					continue;

				mUserList[userId].SetStatusFlag(TeamResolver.GetTeam (pLocalPlayer) == TeamResolver.GetTeam (photonPlayer) ? true : false);
			}
		}
	}

	/// <summary>
	/// Only checks the actor ids when more than eight users are registered, and returns false
	/// otherwise. Here the local id has to be greater than or equal to every other id, so the
	/// highest actor id wins. Null entries are skipped.
	/// </summary>
	public bool IsHighestActorId() {
		if (mUserList.Count > 8) {
			int actorID = m_PlayerNode.actorID;
			bool bMatch = true;
			foreach(int userId in mUserList.Keys){
				if (m_PlayerNode == mUserList[userId])
					continue;

				if (mUserList[userId] != null) {
					if ( actorID < mUserList[userId].actorID) {
						bMatch = false;
					}
				}
			}
			
			return bMatch;
		}
		return false;
	}

	/// <summary>
	/// True only with at least two registered users and at least one player on each team list.
	/// Example: three users all on blue give a red count of 0, so the result is false.
	/// </summary>
	public bool HasEnoughPlayers() {
		if (mUserList.Count < 2)
			return false;

		int nCheck = 1;
		if (mListBlue.Count < nCheck || mListRed.Count < nCheck)
			return false;

		return true;
	}


	/// <summary>
	/// Same test as HasEnoughPlayers, except that survival mode needs only the two users and no
	/// team split.
	/// </summary>
	public bool CanStartMatch() {
		if (mUserList.Count < 2)
			return false;

		if (GameModeManager.inst.GetGameMode () == GameModeManager.GAMEMODE.SURVIVAL) {
			return true;
		}

		int nCheck = 1;
		if (mListBlue.Count < nCheck || mListRed.Count < nCheck)
			return false;
		
		return true;
	}

	public bool IsAlwaysReady() {
		return true;
	}

	/// <summary>
	/// Counts registered players whose progress is 100 or more, and is true only when at least one
	/// is loaded and the count reaches the registry size. A registered player missing from the room
	/// is not counted, so it keeps the result false. Example: three users at 100, 100 and 80 give 2
	/// &lt; 3, so false.
	/// </summary>
	public bool AllPlayersLoaded() {
		int ncnt = 0;
		
		foreach (int userId in mUserList.Keys) {
			PhotonPlayer photonPlayer = FindNetworkPlayer(mUserList[userId].actorNr);
			if (photonPlayer == null)
				continue;
			
			int grade = ItemUtil.GetProgress (photonPlayer);
			
			if (grade >= 100) {
				ncnt++;
			}
		}
		
		if (ncnt >= 1 && ncnt >= mUserList.Count) {
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Reads the progress of the Photon player stored by SetLocalPlayer; false before that call.
	/// </summary>
	public bool IsLocalLoaded() {
		PhotonPlayer photonPlayer = inst.GetLocalPlayer ();
		
		if (photonPlayer == null)
			return false;

		int nGrade = ItemUtil.GetProgress (photonPlayer);
		if (nGrade >= 100) {
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Returns 1 when every registered player has a state of 3 or more and there is at least one
	/// player, else 2 when HasEnoughPlayers fails, else 0. The first test wins, so a finished room
	/// with one team empty still returns 1.
	/// </summary>
	public int GetMatchState() {
		int ncnt = 0;

		foreach (int userId in mUserList.Keys) {
			PhotonPlayer photonPlayer = FindNetworkPlayer(mUserList[userId].actorNr);
			if (photonPlayer == null)
				continue;

			int state = ItemUtil.GetState (photonPlayer);

			if (state >= 3) {
				ncnt++;
			}
		}

		if (ncnt >= 1 && ncnt >= mUserList.Count) {
			return 1;
		}

		if (!HasEnoughPlayers())
			return 2;

		return 0;
	}
	
	/// <summary>
	/// Returns 1 when the local player's state is 3 or more, and 0 otherwise or before
	/// SetLocalPlayer.
	/// </summary>
	public int GetLocalState() {
		PhotonPlayer photonPlayer = inst.GetLocalPlayer ();
		
		if (photonPlayer == null)
			return 0;

		int nState = ItemUtil.GetState (photonPlayer);
		if (nState >= 3) {
			return 1;
		}

		return 0;
	}

	
	/// <summary>
	/// Returns true when there is no local node. Otherwise it requires more users than the room's
	/// maximum player count and no other user with a higher actor id. This is the same highest-id
	/// test as in IsHighestActorId.
	/// </summary>
	public bool IsLocalHighestInFullRoom() {
		if (m_PlayerNode == null)
			return true;

		if (mUserList.Count <= PhotonNetwork.room.MaxPlayers)
			return false;
		
		int actorID = m_PlayerNode.actorID;
		foreach(int userId in mUserList.Keys){
			// The local node is in the registry too, but its own id never exceeds itself, so it
			// does not fail this test.
			if (mUserList[userId].actorID > actorID) {
				return false;
			}
		}
		
		return true;
	}


	/// <summary>
	/// Skipped while PLAYING with teams hidden, so the lists keep their last contents. Otherwise
	/// both lists are rebuilt from scratch in dictionary order, which discards any sort done by
	/// UpdatePlayerRank.
	/// </summary>
	public void RebuildTeamLists() {
		if (GameState.Instance.GetState()==GameState.GAMESTATE.PLAYING && !ShowTeams)
			return;
		
		mListBlue.Clear ();
		mListRed.Clear ();
		
		// Walks a copy of the keys because players who have left the room are removed from
		// mUserList inside the loop.
		foreach (int userId in new List<int>(mUserList.Keys)) {
			if (!mUserList.ContainsKey(userId))
				continue;

			PhotonPlayer photonPlayer = FindNetworkPlayer(mUserList[userId].actorNr);
			
			if (photonPlayer != null) {
				PunTeams.Team team = TeamResolver.GetTeam(photonPlayer);
				
				// A player on neither red nor blue stays in the registry but appears on no list.
				switch (team) {
					case PunTeams.Team.red:
						mListRed.Add (mUserList[userId]);
						break;
						
					case PunTeams.Team.blue:
						mListBlue.Add (mUserList[userId]);
						break;
				}
				
				// During the rebuild each node's ally flag is refreshed against the local player's
				// team; this step is skipped before SetLocalPlayer.
				if (m_PhotonPlayer != null) {
					mUserList [userId].SetStatusFlag (TeamResolver.GetTeam (m_PhotonPlayer) == team ? true : false);
				}
			} else {
				mUserList.Remove(userId);
			}
		}
	}

	/// <summary>
	/// Sorts the team lists first, then sends scores through GameState.
	/// </summary>
	public void RefreshRanks() {
		UpdatePlayerRank ();

		GameState.Instance.SendScore ();
	}

	/// <summary>
	/// Does nothing in ROOM state; otherwise orders both lists by score, highest first.
	/// </summary>
	public void UpdatePlayerRank() {
		if (GameState.Instance.GetState() == GameState.GAMESTATE.ROOM)
			return;

		Debug.Log ("UpdatePlayerRank");
		ScoreComparer myComparer = new ScoreComparer();
		mListBlue.Sort(myComparer);
		mListRed.Sort(myComparer);
	}
	
	/// <summary>
	/// Places one radar marker on a single ally. It adds nothing in survival mode, before the local
	/// node is known, or when either player is not in the room.
	/// </summary>
	void SpawnAllyRadarPoint(PlayerNode item) {
		if (GameModeManager.inst.GetGameMode () == GameModeManager.GAMEMODE.SURVIVAL) {
			return;
		}

		PlayerNode pLocalNode = GetLocalNode ();
		if (pLocalNode == null)
			return;
		
		PhotonPlayer pLocalPlayer = FindNetworkPlayer (pLocalNode.actorNr);
		if (pLocalPlayer == null)
			return;
		
		PhotonPlayer item_photonPlayer = FindNetworkPlayer (item.actorNr);
		if (item_photonPlayer == null)
			return;
		
		if (TeamResolver.GetTeam (pLocalPlayer) == TeamResolver.GetTeam (item_photonPlayer))
		{
			GameObject bubble = Resources.Load("Models/FX/prefRadarPoint") as GameObject;
			// The marker is parented to the player so it follows them, and is placed at a fixed
			// local offset of (0, -529, 0) under that transform.
			GameObject go = Instantiate(bubble, item.GetPosition(), Quaternion.identity);
			if (go != null)
			{
				go.transform.parent = item.GetTransform();
				go.transform.localPosition = new Vector3(0.0f, -529.0f, 0.0f);
				
				go.AddComponent<PositionNode>();
			}
		}
	}
	
	/// <summary>
	/// Adds the same marker as SpawnAllyRadarPoint to every registered ally. m_bHelp is set once a
	/// node has a marker, so repeated calls don't add a second one. This version does not check for
	/// survival mode.
	/// </summary>
	public void SpawnAllyRadarPoints() {
		PlayerNode pLocalNode = GetLocalNode ();
		if (pLocalNode == null)
			return;
		
		PhotonPlayer pLocalPlayer = FindNetworkPlayer (pLocalNode.actorNr);
		if (pLocalPlayer == null)
			return;
		
		foreach (int userId in mUserList.Keys) {
			PlayerNode node = mUserList[userId];
			if (pLocalNode == node)
				continue;

			if (node.m_bHelp)
				continue;

			PhotonPlayer item_photonPlayer = FindNetworkPlayer (node.actorNr);
			if (item_photonPlayer == null)
				continue;

			if (TeamResolver.GetTeam (pLocalPlayer) == TeamResolver.GetTeam (item_photonPlayer))
			{
				GameObject bubble = Resources.Load("Models/FX/prefRadarPoint") as GameObject;
				GameObject go = Instantiate(bubble, node.GetPosition(), Quaternion.identity);
				if (go != null)
				{
					go.transform.parent = node.GetTransform();
					go.transform.localPosition = new Vector3(0.0f, -529.0f, 0.0f);
					
					go.AddComponent<PositionNode>();
				}
				node.m_bHelp = true;
			}
		}
	}

	/// <summary>
	/// The rank is one plus the number of other players with a strictly higher score, so ties share
	/// a rank. Example: a local score of 10 against others at 15, 10 and 5 gives rank 2. Returns 1
	/// before the local node is set.
	/// </summary>
	public int GetLocalRank() {
		int nRank = 1;
		
		PlayerNode pLocalNode = GetLocalNode ();
		
		if (pLocalNode == null)
			return nRank;
		
		PhotonPlayer pLocalPlayer = FindNetworkPlayer (pLocalNode.actorNr);
		
		int local_score = ItemUtil.GetScore (pLocalPlayer);
		
		foreach (int userId in mUserList.Keys) {
			if (pLocalNode == mUserList[userId])
				continue;

			PhotonPlayer photonPlayer = FindNetworkPlayer(mUserList[userId].actorNr);
			if (photonPlayer == null)
				continue;
			
			int score = ItemUtil.GetScore (photonPlayer);
			
			if (score > local_score) {
				nRank = nRank + 1;
			}
		}

		return nRank;
	}

	/// <summary>
	/// Flips between blue and red; a player on no team stays on none.
	/// </summary>
	public void SwapLocalTeam() {
		switch (TeamResolver.GetTeam(PhotonNetwork.player)) {
			case PunTeams.Team.blue:
				TeamResolver.SetTeam(PhotonNetwork.player, PunTeams.Team.red);
				break;
			case PunTeams.Team.red:
				TeamResolver.SetTeam(PhotonNetwork.player, PunTeams.Team.blue);
				break;
		}
	}
	
	public void ClearLocalTeam() {
		TeamResolver.SetTeam(PhotonNetwork.player, PunTeams.Team.none);
	}
	
	/// <summary>
	/// Stores the slot on the node and derives the team from its parity: slots 1, 3, 5 and 7 are
	/// red, and every other value is blue. Example: slot 4 gives blue and slot 5 gives red. Unknown
	/// or null users are ignored.
	/// </summary>
	public void SetRespawnByIndex(int uid, int respawn) {
		if (!mUserList.ContainsKey(uid))
			return;
		
		if (mUserList [uid] == null)
			return;

		mUserList [uid].respawn = respawn;


		PunTeams.Team newteam = PunTeams.Team.blue;

		switch (respawn) {
		case 1:
		case 3:
		case 5:
		case 7:
			newteam = PunTeams.Team.red;
			break;
		}
		Debug.Log ("SetRespawnByIndex = "+uid+"/"+respawn+"/"+newteam);
		// For the local player, the team and slot are also written to the network, and a
		// non-master client then starts its guest flow through RoomManager.
		if (mUserList [uid] == GetLocalNode ()) {

			Debug.Log ("SetRespawnByIndex User = "+newteam);
			SetLocalTeam (newteam);
			SetLocalRespawn (respawn);

			if (!IsLocalMaster()) {
				RoomManager.inst.HandleGuestStart ();
			}
		}
		
		GameState.Instance.AddSystemFeed (mUserList [uid], "joined the game!");

		mUserList [uid].m_bBlueteam = (newteam == PunTeams.Team.blue ? true : false);



		// Red players swap gear, matching what SwitchRedTeamGear does.
		if (newteam == PunTeams.Team.red) {
			mUserList [uid].SwitchGear ();
		}
	}

	/// <summary>
	/// Collects the slots other players already hold, ignoring pUserID's own slot and negative
	/// values, then returns the lowest free slot in 0..7. Example: others on 0, 1 and 3 give 2, and
	/// all eight taken gives -1. A slot held by two players is counted once.
	/// </summary>
	public int FindFreeRespawnIndex(int pUserID) {
		Dictionary<int, PlayerNode> respawn_users = new Dictionary<int, PlayerNode>();
		
		foreach (int userId in mUserList.Keys) {
			if (pUserID == userId)
				continue;
			
			PlayerNode user = mUserList[userId];
			if (user == null)
				continue;
			
			if (user.respawn < 0)
				continue;
			
			if (!respawn_users.ContainsKey (user.respawn)) {
				respawn_users.Add (user.respawn, user);
			}
		}
		
		for (int i=0; i<8; i++) {
			if (!respawn_users.ContainsKey(i)) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Even slots use the team spawn point and odd slots the secondary one, both at index slot / 2.
	/// Example: slot 5 is odd with pos 2, so GetSecondarySpawnPoint(2), while slot 4 gives
	/// GetTeamSpawnPoint(2). Values outside 0..7 use the team spawn point at index 0. pMaster is
	/// only logged.
	/// </summary>
	public Vector3 GetSpawnPosition(int pRespawn, bool pMaster) {
		bool isTeamSpawn = true;
		
		switch (pRespawn) {
		case 1:
		case 3:
		case 5:
		case 7:
			isTeamSpawn = false;
			break;
		}
		
		int pos = 0;
		switch (pRespawn) {
		case 2:
		case 3:
			pos = 1;
			break;
		case 4:
		case 5:
			pos = 2;
			break;
		case 6:
		case 7:
			pos = 3;
			break;
		}
		
		Debug.Log ("GetPositionByIndex 0 = "+isTeamSpawn+"/"+pos+"/"+pMaster);
		
		return isTeamSpawn ? LevelManager.inst.GetTeamSpawnPoint(pos) : LevelManager.inst.GetSecondarySpawnPoint(pos);
	}
	
	public int GetPlayerCount() {
		return mUserList.Count;
	}

	public int GetBlueCount() {
		return mListBlue.Count;
	}
	
	public int GetRedCount() {
		return mListRed.Count;
	}

	/// <summary>
	/// Returns null when part is past the end of the list; the order follows the last rebuild or
	/// sort.
	/// </summary>
	public PlayerNode GetBlueNode(int part) {
		if (part >= mListBlue.Count)
			return null;
		
		return mListBlue [part];
	}

	public PlayerNode GetRedNode(int part) {
		if (part >= mListRed.Count)
			return null;
		
		return mListRed [part];
	}

	/// <summary>
	/// Counts registered nodes that are non-null and not dead.
	/// </summary>
	public int CountAlivePlayers() {
		int nSuv = 0;
		foreach (int userId in mUserList.Keys) {
			PlayerNode node = mUserList[userId];
			if (node == null)
				continue;
			if (!node.IsDead()) {
				nSuv++;
			}
		}
		
		return nSuv;
	}
	
	/// <summary>
	/// Adds one point to the team of the given actor number; a missing player, or one on no team,
	/// scores nothing.
	/// </summary>
	public void AwardTeamPoint(int pIndex) {
		PhotonPlayer photonPlayer = FindNetworkPlayer(pIndex);
		if (photonPlayer == null)
			return;
		
		switch (TeamResolver.GetTeam(photonPlayer)) {
		case PunTeams.Team.blue:
			GameState.Instance.AddBlueScore(1);
			break;
		case PunTeams.Team.red:
			GameState.Instance.AddRedScore(1);
			break;
		}
	}

	/// <summary>
	/// Returns the first match in dictionary order within fdistance, not the nearest one. Only
	/// nodes whose GameObject is named soldier_1 or prefSoldier_ru are considered, and nodes
	/// playing a special motion are skipped.
	/// </summary>
	public PlayerNode FindNearbySoldier(PlayerNode pMyself, float fdistance = 2f, bool bCheckTeam = false) {
		if (GameModeManager.inst.GetGameMode () == GameModeManager.GAMEMODE.SURVIVAL) {
			bCheckTeam = false;
		}

		foreach (int userId in mUserList.Keys) {
			if (mUserList[userId].name != "soldier_1" && mUserList[userId].name != "prefSoldier_ru")
				continue;

			PlayerNode node = mUserList[userId];
			if (node == pMyself)
				continue;
			
			if (node.IsPlayingSpecialMotion())
				continue;

			// With bCheckTeam set, teammates of pMyself are skipped, so only enemies can be
			// returned; survival mode forces this off.
			if (bCheckTeam) {
				PhotonPlayer pLocalPlayer = FindNetworkPlayer (pMyself.actorNr);
				PhotonPlayer photonPlayer = FindNetworkPlayer(node.actorNr);
				
				if (TeamResolver.GetTeam (pLocalPlayer) == TeamResolver.GetTeam (photonPlayer)) {
					continue;
				}
			}

			if ( (node.GetPosition() - pMyself.GetPosition()).magnitude < fdistance) {
				return node;
			}
		}
		
		return null;
	}

	/// <summary>
	/// False when the actor is not in the room, so an unknown actor counts as not blue.
	/// </summary>
	public bool IsBlueTeamActor(int actorID) {
		PhotonPlayer photonPlayer = FindNetworkPlayer(actorID);
		if (photonPlayer == null)
			return false;
		
		if (TeamResolver.GetTeam (photonPlayer) == PunTeams.Team.blue)
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Even indexes give 0 and odd ones give 1, the same parity SetRespawnByIndex uses for blue and
	/// red.
	/// </summary>
	public int GetTeamIndex(int index) {
		return (index % 2 == 0 ? 0 : 1);
	}

	/// <summary>
	/// Compares against m_bBlueteam, which SetRespawnByIndex sets; a pTeam of true asks about blue.
	/// </summary>
	public bool IsLocalOnTeam(bool pTeam) {
		if (m_PlayerNode == null)
			return false;
		
		if (m_PlayerNode.m_bBlueteam == pTeam)
			return true;
		
		return false;
	}

	/// <summary>
	/// Compares blue membership only, so two players who are both not blue, including players who
	/// can't be found, count as the same team.
	/// </summary>
	public bool IsSameTeamAsLocal(int pPlayerActorId) {
		if (m_PlayerNode == null)
			return false;

		if (IsBlueTeamActor(m_PlayerNode.actorID) == IsBlueTeamActor(pPlayerActorId))
			return true;
		
		return false;
	}

	/// <summary>
	/// Returns true if either player can't be found, false in survival mode or when either is on no
	/// team, true when both share a team, and false otherwise. Example: a blue player and a red
	/// player in a team mode give false.
	/// </summary>
	public bool CanDamageBetween(int uid, int pTarget) {

		PhotonPlayer pLocalPlayer = FindNetworkPlayer (uid);
		if (pLocalPlayer == null)
			return true;
		
		PhotonPlayer photonPlayer = FindNetworkPlayer(pTarget);
		if (photonPlayer == null)
			return true;

		if (GameModeManager.inst.GetGameMode () == GameModeManager.GAMEMODE.SURVIVAL) {
			return false;
		}

		if (TeamResolver.GetTeam (pLocalPlayer) == PunTeams.Team.none || TeamResolver.GetTeam (photonPlayer) == PunTeams.Team.none) {
			return false;
		}

		if (TeamResolver.GetTeam (pLocalPlayer) == TeamResolver.GetTeam (photonPlayer)) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Counts living players of each team within a horizontal radius of pRatio * 4.891 around pos,
	/// ignoring height. Example: a pRatio of 2 gives a radius of 9.782. A team is returned only
	/// when it alone has players in range; both teams or neither give none.
	/// </summary>
	public PunTeams.Team GetDominantTeamNear(Vector3 pos, float pRatio) {
		int bluecnt = 0;
		int redcnt  = 0;

		for (int i=0; i<mListBlue.Count; i++) {
			PlayerNode item = mListBlue[i];
			if (item == null)
				continue;
			
			if (item.IsDead())
				continue;
			
			Vector3 itemPos = item.GetPosition ();
			float dis = (new Vector3(pos.x, 0f, pos.z) - new Vector3(itemPos.x, 0f, itemPos.z)).magnitude;
			float limit = pRatio * 4.891f;

			if (dis < limit) {
				bluecnt++;
			}
		}
		
		for (int i=0; i<mListRed.Count; i++) {
			PlayerNode item = mListRed[i];
			if (item == null)
				continue;
			
			if (item.IsDead())
				continue;
			
			Vector3 itemPos = item.GetPosition ();
			float dis = (new Vector3(pos.x, 0f, pos.z) - new Vector3(itemPos.x, 0f, itemPos.z)).magnitude;
			float limit = pRatio * 4.891f;
			
			if (dis < limit) {
				redcnt++;
			}
		}

		if (bluecnt == 0 && redcnt > 0)
			return PunTeams.Team.red;
		
		if (redcnt == 0 && bluecnt > 0)
			return PunTeams.Team.blue;

		return PunTeams.Team.none;
	}
	
	/// <summary>
	/// Grenades advance before the team lists are rebuilt each frame.
	/// </summary>
	void Update () {

		UpdateGrenades();
		RebuildTeamLists();
	}
	
	public void UpdateGrenades() {
		// The list is walked from its end because UpdateGrenade can remove the current entry.
		for (int i=mListProcess.Count - 1; i>=0; i--) {
			if (mListProcess [i] != null)
				UpdateGrenade (i);
		}
	}
	
	void UpdateGrenade(int index) {
		
		// Flight phase: nothing happens for the first 0.6 seconds. If the thrower's view or node
		// can't be found, the grenade stays queued and retries every frame while flightTime keeps
		// growing.
		if (!mListProcess[index].detonated) {
			mListProcess[index].flightTime += Time.deltaTime;
			if (mListProcess[index].flightTime < 0.6f)
				return;

			PhotonView tview = PhotonView.Find(mListProcess[index].viewId);
			if (tview == null)
				return;

			PlayerNode node = tview.gameObject.GetComponent<PlayerNode>();
			if (node == null)
				return;
			
			// Grenade type 1 starts one unit ahead of the thrower and half a unit up, with a throw
			// scale of 20; any other type starts 1.5 units up with a scale of 40.
			bool up = true;
			Vector3 pos = node.GetPosition();
			if (node.GetGrenadeType() == 1) {
				up = false;
				pos = pos + node.GetTransform().forward*1f+new Vector3(0f, .5f, 0f);
			} else {
				pos = pos + new Vector3(0f, 1.5f, 0f);
			}
			mListProcess[index].body = FXManager.Instance.PlayEffect(FXManager.FXTYPE.FX_GRENADE, pos, null, 0f, 0f, 0f);
			if (mListProcess [index].body != null) {
				Transform glove = node.FSM_Gun.transform;
				Vector3 EjectionPoint = glove.position;
				// The throw runs from the gun's position toward the thrower's hit point. After
				// normalising, the force is scale * 40, so 800 or 1600 in that direction.
				Vector3 throwDir = node.GetHitPoint() - EjectionPoint;
				throwDir = throwDir.normalized;
				
				float throwScale = 20f;
				
				if (up == true)
					throwScale = 40f;

				throwDir = throwDir * throwScale;
				mListProcess [index].body.GetComponent<Rigidbody> ().AddForce (throwDir * 40f);
			} else {
				// The effect failed to spawn: with no body to blow up, the grenade is dropped.
				mListProcess.RemoveAt(index);
				return;
			}
			mListProcess[index].detonated = true;
			return;
		}
		
		// The fuse phase reads body.transform for the blast centre and the explosion effects; only
		// a grenade whose body was spawned gets this far.
		mListProcess[index].fuseTime += Time.deltaTime;
		// Fuse phase: the grenade explodes after 3 seconds of fuse time, counted only from when
		// the body was launched.
		if (mListProcess [index].fuseTime >= 3f) {
			PhotonView tview = PhotonView.Find(mListProcess[index].viewId);
			if (tview != null) {

				// Damage needs the thrower's PhotonView to still exist; if it is gone, the grenade
				// still explodes visually but hurts nobody.
				PlayerNode thrower = tview.gameObject.GetComponent<PlayerNode>();

				// Only nodes named soldier_1 that are not the thrower, not dead and within 7 units
				// of the body take the full damage.
				foreach (int userId in mUserList.Keys) {
					if (mUserList[userId].name != "soldier_1")
						continue;

					PlayerNode item = mUserList[userId];
					if (item == thrower)
						continue;
					
					if (item.IsDead())
						continue;
					
					if ((item.GetPosition () - mListProcess [index].body.transform.position).magnitude < 7f) {
						if (thrower != null)
							item.TakeDamage (mListProcess [index].damage, thrower, PlayerNode.DAMAGETYPE.GRENADE);
					}
				}

			}
			
			FXManager.Instance.PlayEffect (FXManager.FXTYPE.FX_EXPLOSION_01, mListProcess[index].body.transform.position, null, 0f, 0f, 0f);
			FXManager.Instance.PlayEffect (FXManager.FXTYPE.FX_EXPLOSION_02, mListProcess[index].body.transform.position, null, 0f, 0f, 0f);

			SoundLogic.inst.PlaySound ( 2, 1f);
			Destroy(mListProcess[index].body);
			// Removing the item at this index shifts only the grenades UpdateGrenades has already run.
			mListProcess.RemoveAt(index);
		}
	}
	
	public PunTeams.Team GetTeamOfActor(int uid) {
		return TeamResolver.GetTeam (PhotonPlayer.Find (uid));
	}
	
	public PhotonPlayer FindNetworkPlayer(int actorID) {
		return PhotonPlayer.Find (actorID);
	}

	public void SetShowTeams(bool pSet) {
		ShowTeams = pSet;
	}
	
	public void ToggleShowTeams() {
		ShowTeams = !ShowTeams;
	}

	/// <summary>
	/// Survivor list for survival mode. It draws eight row backgrounds, a blinking waiting
	/// placeholder on empty rows among the first four, and then a row for each non-null registered
	/// player in dictionary order.
	/// </summary>
	void DrawSurvivorBoard() {
		Color old_color = GUI.color;
		float fcelh = Screen.height*0.05f;
		
		Rect celarea_s = new Rect(Screen.width*0.34f, Screen.height/2-fcelh*(5.2f), Screen.width*0.33f, fcelh);
		
		int bluecnt = mUserList.Count;
		
		if (bluecnt > 8)
			bluecnt = 8;
		
		GUI.color = new Color(1f, 1f, 1f, 0.9f);
		
		DrawImageRect(new Rect(celarea_s.x, celarea_s.y - celarea_s.height, celarea_s.width, celarea_s.height), Color.black);
		GUI.Label(new Rect(celarea_s.x, celarea_s.y-celarea_s.height, celarea_s.width, celarea_s.height), " Survivor", GameHolder.inst.GetSkin().GetStyle("Text18Italic"));

		for (int i=0; i<8; i++) {
			Rect celarea_s_t = new Rect(celarea_s.x, celarea_s.y+(i)*celarea_s.height*1.1f, celarea_s.width, celarea_s.height);
			DrawImageRect(celarea_s_t, new Color(0f, 0f, 0f, 0.2f));

			// Example: with two players, rows 2 and 3 blink, and from four players on no
			// placeholder shows.
			if (i >= mUserList.Count && i < 4) {
				Color old = GUI.color;
				GUI.color = new Color(0.7f, 0.7f, 0.7f, Mathf.PingPong(Time.time * 2, 1));
				GUI.Label(celarea_s_t, "Waiting for player...", GameHolder.inst.GetSkin().GetStyle("Text16"));

				GUI.color = old;
			}
		}
		int nCh = 0;
		foreach (int i in mUserList.Keys) {
			Rect celarea_s_t = new Rect(celarea_s.x, celarea_s.y+nCh*celarea_s.height*1.1f, celarea_s.width, celarea_s.height);
			PlayerNode node = mUserList[i];
			if (node == null)
				continue;
			
			Rect avater = new Rect(celarea_s_t.x, celarea_s_t.y, celarea_s_t.height, celarea_s_t.height);
			Rect countryarea = new Rect(celarea_s_t.x+celarea_s_t.width*0.1f, celarea_s_t.y+celarea_s_t.height*0.2f, celarea_s_t.width*0.08f, celarea_s_t.height*0.6f);
			Rect nickname = new Rect(celarea_s_t.x+celarea_s_t.width*0.21f, celarea_s_t.y, celarea_s_t.width*0.7f, celarea_s_t.height);
			
			Rect master = new Rect(celarea_s_t.x+(celarea_s_t.width*0.9f), celarea_s_t.y, celarea_s_t.height, celarea_s_t.height);
			
			// The local player's row is tinted orange; this dereferences m_PlayerNode, so
			// SetLocalPlayer has to have run before the board is drawn.
			if (node.actorNr == m_PlayerNode.actorNr) {
				DrawImageRect (celarea_s_t, new Color (1f, 0.5f, 0f, 0.8f));
			} else {
				DrawImageRect (celarea_s_t, new Color (0f, 0f, 0f, 0.3f));
			}

			bool master_btn = false;
			bool readystate = false;
			
			PhotonPlayer c = FindNetworkPlayer(node.actorNr);
			// Node stats are refreshed from the player's network properties as the row is drawn; a
			// master client shows icon 8 and a ready player (state above 0) shows icon 9.
			if (c != null) {
				node.score 		= ItemUtil.GetScore(c);
				node.killcount 	= ItemUtil.GetKillCount(c);
				node.deathcount 	= ItemUtil.GetDeathCount(c);
				node.state 		= ItemUtil.GetState(c);
				node.country 	= ItemUtil.GetCountry(c);
				node.level 		= ItemUtil.GetLevel(c);
				
				master_btn = c.IsMasterClient;
				
				if (ItemUtil.GetState(c) > 0) {
					readystate = true;
				}
			}
			
			GUI.color = new Color(1f, 1f, 1f, 0.9f);
			Texture2D levelimg = GameData.Instance.GetLevelIcon(node.level);
			if (levelimg != null) {
				GUI.DrawTexture (avater, levelimg);
			}
			
			CountryCatalog.Country cflag = CountryCatalog.inst.GetCountry (node.country);
			
			if (cflag != null) {
				GUI.DrawTexture (countryarea, cflag.flag);
			}
			
			GUI.Label (nickname, node.GetPlayerName (), GameHolder.inst.GetSkin().GetStyle("Text18Italic"));
			
			if (master_btn) {
				GUI.DrawTexture(master, m_imgList[8]);
			} else if (readystate) {
				GUI.DrawTexture(master, m_imgList[9]);
			}
			nCh++;
		}
		
		GUI.color = old_color;
	}

	/// <summary>
	/// Number of leading empty rows that show the waiting placeholder on each team board. Fewer
	/// than four players give 2; exactly 4, 6 or 8 give 0; 5 gives 3; 7 gives 4; more than 8 give
	/// 0.
	/// </summary>
	private int GetWaitingSlotCount() {
		int nCnt = mUserList.Count;
		
		if (nCnt < 4)
			return 2;
		
		switch (nCnt) {
		case 4:
		case 6:
		case 8:
			return 0;
		default:
			if (nCnt < 6)
				return 3;
			if (nCnt < 8)
				return 4;
			return 0;
		}
	}

	/// <summary>
	/// An nSel of 2 draws the survivor board instead. Otherwise blue fills five rows above the
	/// screen centre and red five rows below, each showing up to five players in list order. In
	/// RESULT state a Continue button clears the room state and leaves the room.
	/// </summary>
	public void DrawTeamBoard(int nSel = 0) {
		
		Color old_color = GUI.color;
		string sblueteam = " Blue Team";
		string sredteam = " Red Team";
		
		if (nSel == 2) {
			DrawSurvivorBoard();
			return;
		}
		
		
		float fcelh = Screen.height*0.05f;

		Rect celarea_s = new Rect(Screen.width*0.34f, Screen.height/2-fcelh*(5.2f), Screen.width*0.33f, fcelh);
		
		int bluecnt = mListBlue.Count;
		
		if (bluecnt > 5)
			bluecnt = 5;
		
		GUI.color = new Color(1f, 1f, 1f, 0.9f);
		
		DrawImageRect(new Rect(celarea_s.x, celarea_s.y-celarea_s.height, celarea_s.width, celarea_s.height), Color.black);
		GUI.Label(new Rect(celarea_s.x, celarea_s.y-celarea_s.height, celarea_s.width, celarea_s.height), sblueteam, GameHolder.inst.GetSkin().GetStyle("Text18Italic"));
		
		for (int i=0; i<5; i++) {
			Rect deco = new Rect(celarea_s.x, celarea_s.y+(i)*celarea_s.height*1.1f, celarea_s.width, celarea_s.height);
			DrawImageRect(deco, new Color(0f, 0f, 0f, 0.2f));

			PlayerNode item = null;
			if (i < bluecnt) {
				item = mListBlue [i];
			} else if (i < GetWaitingSlotCount()) {
				Color old = GUI.color;
				GUI.color = new Color(0.7f, 0.7f, 0.7f, Mathf.PingPong(Time.time * 2, 1));
				GUI.Label(deco, "Waiting for player...", GameHolder.inst.GetSkin().GetStyle("Text16"));
				GUI.color = old;
			}
			
			if (item == null)
				continue;
			
			Rect avater = new Rect(deco.x, deco.y, deco.height, deco.height);
			Rect countryarea = new Rect(deco.x+deco.width*0.1f, deco.y+deco.height*0.2f, deco.width*0.08f, deco.height*0.6f);
			Rect nickname = new Rect(deco.x+deco.width*0.21f, deco.y, deco.width*0.7f, deco.height);
			Rect master = new Rect(deco.x+deco.width*0.9f, deco.y, deco.height, deco.height);

			if (item.actorNr == m_PlayerNode.actorNr) {
				DrawImageRect(deco, new Color(1f, 0.5f, 0f, 0.8f));
			} else {
				DrawImageRect(deco, new Color(0f, 0f, 0f, 0.3f));
			}

			bool master_btn = false;
			bool readystate = false;
			
			PhotonPlayer c = FindNetworkPlayer(item.actorNr);
			if (c != null) {
				item.score		= ItemUtil.GetScore(c);
				item.killcount 	= ItemUtil.GetKillCount(c);
				item.deathcount 	= ItemUtil.GetDeathCount(c);
				item.state 		= ItemUtil.GetState(c);
				item.country 	= ItemUtil.GetCountry(c);
				item.level 		= ItemUtil.GetLevel(c);

				master_btn = c.IsMasterClient;

				if (ItemUtil.GetState(c) > 0) {
					readystate = true;
				}
			}
			
			
			GUI.color = new Color(1f, 1f, 1f, 0.9f);
			Texture2D levelimg = GameData.Instance.GetLevelIcon(item.level);
			if (levelimg != null) {
				GUI.DrawTexture (avater, levelimg);
			}
			
			CountryCatalog.Country cflag = CountryCatalog.inst.GetCountry (item.country);
			
			if (cflag != null) {
				GUI.DrawTexture (countryarea, cflag.flag);
			}
			
			GUI.Label(nickname, item.GetPlayerName (), GameHolder.inst.GetSkin().GetStyle("Text18Italic"));

			if (master_btn) {
				GUI.DrawTexture(master, m_imgList[8]);
			} else if (readystate) {
				GUI.DrawTexture(master, m_imgList[9]);
			}
		}
		
		celarea_s = new Rect(Screen.width*0.34f, Screen.height/2+fcelh*(2f), Screen.width*0.33f, fcelh);
		
		int redcnt = mListRed.Count;
		
		if (redcnt > 5)
			redcnt = 5;
		
		GUI.color = new Color(1f, 1f, 1f, 0.9f);
		
		DrawImageRect(new Rect(celarea_s.x, celarea_s.y - celarea_s.height, celarea_s.width, celarea_s.height), Color.black);
		GUI.Label(new Rect(celarea_s.x, celarea_s.y-celarea_s.height, celarea_s.width, celarea_s.height), sredteam, GameHolder.inst.GetSkin().GetStyle("Text18Italic"));

		for (int i=0; i<5; i++) {
			Rect deco = new Rect(celarea_s.x, celarea_s.y+(i)*celarea_s.height*1.1f, celarea_s.width, celarea_s.height);
			DrawImageRect(deco, new Color(0f, 0f, 0f, 0.2f));

			PlayerNode item = null;
			if (i < redcnt) {
				item = mListRed [i];
			} else if (i < GetWaitingSlotCount()) {
				Color old = GUI.color;
				GUI.color = new Color(0.7f, 0.7f, 0.7f, Mathf.PingPong(Time.time * 2, 1));
				GUI.Label(deco, "Waiting for player...", GameHolder.inst.GetSkin().GetStyle("Text16"));
				GUI.color = old;
			}
			
			if (item == null)
				continue;
			
			Rect avater = new Rect(deco.x, deco.y, deco.height, deco.height);
			Rect countryarea = new Rect(deco.x+deco.width*0.1f, deco.y+deco.height*0.2f, deco.width*0.08f, deco.height*0.6f);
			Rect nickname = new Rect(deco.x+deco.width*0.21f, deco.y, deco.width*0.7f, deco.height);
			Rect master = new Rect(deco.x+deco.width*0.9f, deco.y, deco.height, deco.height);

			if (item.actorNr == m_PlayerNode.actorNr) {
				DrawImageRect(deco, new Color(1f, 0.5f, 0f, 0.8f));
			} else {
				DrawImageRect(deco, new Color(0f, 0f, 0f, 0.3f));
			}

			bool master_btn = false;
			bool readystate = false;

			// Unlike the blue rows, country and level are not refreshed here, so the red rows show
			// whatever the node already holds.
			PhotonPlayer c = FindNetworkPlayer(item.actorNr);
			if (c != null) {
				item.score		= ItemUtil.GetScore(c);
				item.killcount 	= ItemUtil.GetKillCount(c);
				item.deathcount 	= ItemUtil.GetDeathCount(c);
				item.state 		= ItemUtil.GetState(c);

				master_btn = c.IsMasterClient;

				if (ItemUtil.GetState(c) > 0) {
					readystate = true;
				}
			}
			
			GUI.color = new Color(1f, 1f, 1f, 0.9f);
			Texture2D levelimg = GameData.Instance.GetLevelIcon (item.level);
			if (levelimg != null) {
				GUI.DrawTexture (avater, levelimg);
			}
			
			CountryCatalog.Country cflag = CountryCatalog.inst.GetCountry (item.country);
			
			if (cflag != null) {
				GUI.DrawTexture (countryarea, cflag.flag);
			}
			
			GUI.Label(nickname, item.GetPlayerName (), GameHolder.inst.GetSkin().GetStyle("Text18Italic"));

			if (master_btn) {
				GUI.DrawTexture(master, m_imgList[8]);
			} else if (readystate) {
				GUI.DrawTexture(master, m_imgList[9]);
			}
		}
		
		// The Continue button repeats ResetRoom's steps: clear the state, then leave.
		if (GameState.Instance.GetState () == GameState.GAMESTATE.RESULT) {
			Rect celarea_m = new Rect(Screen.width*0.5f-Screen.width*0.1f, Screen.height - fcelh*(4), Screen.width * 0.2f, fcelh);
			DrawImageRect(new Rect(celarea_m.x, celarea_m.y, celarea_m.width, 2f), new Color(1f, 1f, 1f, 0.9f));
			if (GUI.Button(celarea_m, "Continue", GameHolder.inst.GetSkin().GetStyle("Text16"))) {
				inst.ClearRoomState ();
				PhotonNetwork.LeaveRoom ();
			}
		}

		GUI.color = old_color;
	}

	
	public void ClearDrawCache() {
	}

	/// <summary>
	/// In-match scoreboard with blue on the left and red on the right, up to five rows each,
	/// showing score, kills and deaths. It is hidden in RESULT and ROOM states, in survival mode
	/// and before the local node is set. In FAILED state it shows only while a kill cam is pending,
	/// regardless of ShowTeams.
	/// </summary>
	void DrawScoreboard() {
		bool bShow = ShowTeams;
		switch (GameState.Instance.GetState ()) {
		case GameState.GAMESTATE.FAILED:
			bShow = GameState.Instance.IsKillCamPending ();
			break;
		case GameState.GAMESTATE.RESULT:
			return;
		}

		if (!bShow)
			return;

		if (m_PlayerNode == null)
			return;

		if (GameState.Instance.GetState () == GameState.GAMESTATE.ROOM)
			return;

		if (GameModeManager.inst.GetGameMode () == GameModeManager.GAMEMODE.SURVIVAL)
			return;

		Color old_color = GUI.color;
		float fcelh = Screen.height*0.05f;

		Rect celarea_s = new Rect(Screen.width*0.08f, Screen.height/2-fcelh*(4f), Screen.width*0.4f, fcelh);

		int bluecnt = mListBlue.Count;

		if (bluecnt > 5)
			bluecnt = 5;

		GUI.color = new Color(1f, 1f, 1f, 0.9f);
		GUI.Label(new Rect(celarea_s.x, celarea_s.y-celarea_s.height, celarea_s.width, celarea_s.height), "Blue Team", GameHolder.inst.GetSkin().GetStyle("Text18Italic"));

		Rect celareascore_s = new Rect(celarea_s.x+celarea_s.width*0.5f, celarea_s.y-celarea_s.height, fcelh*5, celarea_s.height);
		Rect celareakill_s = new Rect(celarea_s.x+celarea_s.width*0.62f, celarea_s.y-celarea_s.height, fcelh*5, celarea_s.height);
		Rect celaredeath_s = new Rect(celarea_s.x+celarea_s.width*0.72f, celarea_s.y-celarea_s.height, fcelh*5, celarea_s.height);

		GUI.Label(new Rect(celarea_s.x+celarea_s.width*0.5f, celarea_s.y-celarea_s.height, fcelh*5, celarea_s.height), "Score", GameHolder.inst.GetSkin().GetStyle("Text16"));
		GUI.Label(new Rect(celarea_s.x+celarea_s.width*0.62f, celarea_s.y-celarea_s.height, fcelh*5, celarea_s.height), "Kill", GameHolder.inst.GetSkin().GetStyle("Text16"));
		GUI.Label(new Rect(celarea_s.x+celarea_s.width*0.74f, celarea_s.y-celarea_s.height, fcelh*5, celarea_s.height), "Death", GameHolder.inst.GetSkin().GetStyle("Text16"));

		DrawImageRect(new Rect(celarea_s.x, celarea_s.y - 3, celarea_s.width, 2f), new Color(1f, 1f, 1f, 0.9f));

		for (int i=0; i<bluecnt; i++) {
			PlayerNode item = mListBlue [i];
			if (item == null)
				continue;

			Rect deco = new Rect(celarea_s.x, celarea_s.y+(i)*celarea_s.height*1.1f, celarea_s.width, celarea_s.height);
			Rect avater = new Rect(deco.x, deco.y, deco.height, deco.height);
			Rect countryarea = new Rect(deco.x+deco.height, deco.y+deco.height*0.2f, deco.width*0.08f, deco.height*0.6f);
			Rect nickname = new Rect(avater.x+deco.width*0.17f, deco.y, fcelh*10f, deco.height);

			Rect celareascore = new Rect(celareascore_s.x, deco.y, fcelh*5, deco.height);
			Rect celareakill = new Rect(celareakill_s.x, deco.y, fcelh*5, deco.height);
			Rect celaredeath = new Rect(celaredeath_s.x, deco.y, fcelh*5, deco.height);

			if (item.actorNr == m_PlayerNode.actorNr) {
				DrawImageRect(deco, new Color(1f, 0.5f, 0f, 0.8f));
			} else {
				DrawImageRect(deco, new Color(0f, 0f, 0f, 0.3f));
			}

			// Besides the stats, each row also copies the network spawn slot into the node.
			PhotonPlayer c = FindNetworkPlayer(item.actorNr);
			if (c != null) {
				item.score		= ItemUtil.GetScore(c);
				item.killcount 	= ItemUtil.GetKillCount(c);
				item.deathcount 	= ItemUtil.GetDeathCount(c);
				item.country 	= ItemUtil.GetCountry(c);
				item.level 		= ItemUtil.GetLevel(c);
				item.respawn 	= ItemUtil.GetRespawn(c);
			}

			GUI.color = new Color(1f, 1f, 1f, 0.9f);
			Texture2D levelimg = GameData.Instance.GetLevelIcon(item.level);
			if (levelimg != null) {
				GUI.DrawTexture (avater, levelimg);
			}

			CountryCatalog.Country cflag = CountryCatalog.inst.GetCountry (item.country);

			if (cflag != null) {
				GUI.DrawTexture (countryarea, cflag.flag);
			}

			GUI.Label(nickname, item.GetPlayerName (), GameHolder.inst.GetSkin().GetStyle("Text18Italic"));
			GUI.Label(celareascore, item.score.ToString(), GameHolder.inst.GetSkin().GetStyle("Text16"));
			GUI.Label(celareakill, item.killcount.ToString(), GameHolder.inst.GetSkin().GetStyle("Text16"));
			GUI.Label(celaredeath, item.deathcount.ToString(), GameHolder.inst.GetSkin().GetStyle("Text16"));
		}

		celarea_s = new Rect(Screen.width*0.52f, Screen.height/2-fcelh*(4f), Screen.width*0.4f, fcelh);

		int redcnt = mListRed.Count;

		if (redcnt > 5)
			redcnt = 5;

		GUI.color = new Color(1f, 1f, 1f, 0.9f);
		GUI.Label(new Rect(celarea_s.x, celarea_s.y-celarea_s.height, celarea_s.width, celarea_s.height), "Red Team", GameHolder.inst.GetSkin().GetStyle("Text18Italic"));

		DrawImageRect(new Rect(celarea_s.x, celarea_s.y - 3, celarea_s.width, 2f), new Color(1f, 1f, 1f, 0.9f));

		celareascore_s = new Rect(celarea_s.x+celarea_s.width*0.5f, celarea_s.y-celarea_s.height, fcelh*5, celarea_s.height);
		celareakill_s = new Rect(celarea_s.x+celarea_s.width*0.62f, celarea_s.y-celarea_s.height, fcelh*5, celarea_s.height);
		celaredeath_s = new Rect(celarea_s.x+celarea_s.width*0.72f, celarea_s.y-celarea_s.height, fcelh*5, celarea_s.height);

		GUI.Label(new Rect(celarea_s.x+celarea_s.width*0.5f, celarea_s.y-celarea_s.height, fcelh*5, celarea_s.height), "Score", GameHolder.inst.GetSkin().GetStyle("Text16"));
		GUI.Label(new Rect(celarea_s.x+celarea_s.width*0.62f, celarea_s.y-celarea_s.height, fcelh*5, celarea_s.height), "Kill", GameHolder.inst.GetSkin().GetStyle("Text16"));
		GUI.Label(new Rect(celarea_s.x+celarea_s.width*0.74f, celarea_s.y-celarea_s.height, fcelh*5, celarea_s.height), "Death", GameHolder.inst.GetSkin().GetStyle("Text16"));

		for (int i=0; i<redcnt; i++) {
			PlayerNode item = mListRed [i];
			if (item == null)
				continue;

			Rect deco = new Rect(celarea_s.x, celarea_s.y+(i)*celarea_s.height*1.1f, celarea_s.width, celarea_s.height);
			Rect avater = new Rect(deco.x, deco.y, deco.height, deco.height);
			Rect countryarea = new Rect(deco.x+deco.height, deco.y+deco.height*0.2f, deco.width*0.08f, deco.height*0.6f);
			Rect nickname = new Rect(avater.x+deco.width*0.17f, deco.y, fcelh*10f, deco.height);

			Rect celareascore = new Rect(celareascore_s.x, deco.y, fcelh*5, deco.height);
			Rect celareakill = new Rect(celareakill_s.x, deco.y, fcelh*5, deco.height);
			Rect celaredeath = new Rect(celaredeath_s.x, deco.y, fcelh*5, deco.height);

			if (item.actorNr == m_PlayerNode.actorNr) {
				DrawImageRect(deco, new Color(1f, 0.5f, 0f, 0.8f));
			} else {
				DrawImageRect(deco, new Color(0f, 0f, 0f, 0.3f));
			}

			PhotonPlayer c = FindNetworkPlayer(item.actorNr);
			if (c != null) {
				item.score		= ItemUtil.GetScore(c);
				item.killcount 	= ItemUtil.GetKillCount(c);
				item.deathcount 	= ItemUtil.GetDeathCount(c);
				item.country 	= ItemUtil.GetCountry(c);
				item.level 		= ItemUtil.GetLevel(c);
				item.respawn 	= ItemUtil.GetRespawn(c);
			}

			GUI.color = new Color(1f, 1f, 1f, 0.9f);
			Texture2D levelimg = GameData.Instance.GetLevelIcon (item.level);
			if (levelimg != null) {
				GUI.DrawTexture (avater, levelimg);
			}

			CountryCatalog.Country cflag = CountryCatalog.inst.GetCountry (item.country);

			if (cflag != null) {
				GUI.DrawTexture (countryarea, cflag.flag);
			}

			GUI.Label(nickname, item.GetPlayerName (), GameHolder.inst.GetSkin().GetStyle("Text18Italic"));
			GUI.Label(celareascore, item.score.ToString(), GameHolder.inst.GetSkin().GetStyle("Text16"));
			GUI.Label(celareakill, item.killcount.ToString(), GameHolder.inst.GetSkin().GetStyle("Text16"));
			GUI.Label(celaredeath, item.deathcount.ToString(), GameHolder.inst.GetSkin().GetStyle("Text16"));
		}

		GUI.color = old_color;
	}

	/// <summary>
	/// Uses the layout of DrawScoreboard but stacks both teams in the left half, with bRedFirst
	/// choosing which team sits on top, and draws a Reward heading and rule with nothing under them
	/// on the right. Unlike DrawScoreboard, it follows ShowTeams in every state except ROOM, with
	/// no FAILED or RESULT handling.
	/// </summary>
	public void DrawScoreboardPanel(bool bRedFirst = false) {
		bool bShow = ShowTeams;
		if (!bShow)
			return;

		if (m_PlayerNode == null)
			return;

		if (GameState.Instance.GetState () == GameState.GAMESTATE.ROOM)
			return;

		if (GameModeManager.inst.GetGameMode () == GameModeManager.GAMEMODE.SURVIVAL)
			return;

		List<PlayerNode> firstList = bRedFirst ? mListRed : mListBlue;
		List<PlayerNode> secondList = bRedFirst ? mListBlue : mListRed;

		Color old_color = GUI.color;
		float fcelh = Screen.height*0.05f;

		Rect celarea_s = new Rect(Screen.width*0.08f, Screen.height/2-fcelh*(4f), Screen.width*0.4f, fcelh);

		int firstcnt = firstList.Count;

		if (firstcnt > 5)
			firstcnt = 5;

		GUI.color = new Color(1f, 1f, 1f, 0.9f);
		GUI.Label(new Rect(celarea_s.x, celarea_s.y-celarea_s.height, celarea_s.width, celarea_s.height), bRedFirst ? "Red Team" : "Blue Team", GameHolder.inst.GetSkin().GetStyle("Text18Italic"));

		Rect celareascore_s = new Rect(celarea_s.x+celarea_s.width*0.5f, celarea_s.y-celarea_s.height, fcelh*5, celarea_s.height);
		Rect celareakill_s = new Rect(celarea_s.x+celarea_s.width*0.62f, celarea_s.y-celarea_s.height, fcelh*5, celarea_s.height);
		Rect celaredeath_s = new Rect(celarea_s.x+celarea_s.width*0.72f, celarea_s.y-celarea_s.height, fcelh*5, celarea_s.height);

		GUI.Label(new Rect(celarea_s.x+celarea_s.width*0.5f, celarea_s.y-celarea_s.height, fcelh*5, celarea_s.height), "Score", GameHolder.inst.GetSkin().GetStyle("Text16"));
		GUI.Label(new Rect(celarea_s.x+celarea_s.width*0.62f, celarea_s.y-celarea_s.height, fcelh*5, celarea_s.height), "Kill", GameHolder.inst.GetSkin().GetStyle("Text16"));
		GUI.Label(new Rect(celarea_s.x+celarea_s.width*0.74f, celarea_s.y-celarea_s.height, fcelh*5, celarea_s.height), "Death", GameHolder.inst.GetSkin().GetStyle("Text16"));

		DrawImageRect(new Rect(celarea_s.x, celarea_s.y - 3, celarea_s.width, 2f), new Color(1f, 1f, 1f, 0.9f));

		for (int i=0; i<firstcnt; i++) {
			PlayerNode item = firstList [i];
			if (item == null)
				continue;

			Rect deco = new Rect(celarea_s.x, celarea_s.y+(i)*celarea_s.height*1.1f, celarea_s.width, celarea_s.height);
			Rect avater = new Rect(deco.x, deco.y, deco.height, deco.height);
			Rect countryarea = new Rect(deco.x+deco.height, deco.y+deco.height*0.2f, deco.width*0.08f, deco.height*0.6f);
			Rect nickname = new Rect(avater.x+deco.width*0.17f, deco.y, fcelh*10f, deco.height);

			Rect celareascore = new Rect(celareascore_s.x, deco.y, fcelh*5, deco.height);
			Rect celareakill = new Rect(celareakill_s.x, deco.y, fcelh*5, deco.height);
			Rect celaredeath = new Rect(celaredeath_s.x, deco.y, fcelh*5, deco.height);

			if (item.actorNr == m_PlayerNode.actorNr) {
				DrawImageRect(deco, new Color(1f, 0.5f, 0f, 0.8f));
			} else {
				DrawImageRect(deco, new Color(0f, 0f, 0f, 0.3f));
			}

			PhotonPlayer c = FindNetworkPlayer(item.actorNr);
			if (c != null) {
				item.score		= ItemUtil.GetScore(c);
				item.killcount 	= ItemUtil.GetKillCount(c);
				item.deathcount 	= ItemUtil.GetDeathCount(c);
				item.country 	= ItemUtil.GetCountry(c);
				item.level 		= ItemUtil.GetLevel(c);
			}

			GUI.color = new Color(1f, 1f, 1f, 0.9f);
			Texture2D levelimg = GameData.Instance.GetLevelIcon(item.level);
			if (levelimg != null) {
				GUI.DrawTexture (avater, levelimg);
			}

			CountryCatalog.Country cflag = CountryCatalog.inst.GetCountry (item.country);

			if (cflag != null) {
				GUI.DrawTexture (countryarea, cflag.flag);
			}

			GUI.Label(nickname, item.GetPlayerName (), GameHolder.inst.GetSkin().GetStyle("Text18Italic"));
			GUI.Label(celareascore, item.score.ToString(), GameHolder.inst.GetSkin().GetStyle("Text16"));
			GUI.Label(celareakill, item.killcount.ToString(), GameHolder.inst.GetSkin().GetStyle("Text16"));
			GUI.Label(celaredeath, item.deathcount.ToString(), GameHolder.inst.GetSkin().GetStyle("Text16"));
		}

		celarea_s = new Rect(Screen.width*0.08f, Screen.height/2+fcelh*(3f), Screen.width*0.4f, fcelh);

		int secondcnt = secondList.Count;

		if (secondcnt > 5)
			secondcnt = 5;

		GUI.color = new Color(1f, 1f, 1f, 0.9f);
		GUI.Label(new Rect(celarea_s.x, celarea_s.y-celarea_s.height, celarea_s.width, celarea_s.height), bRedFirst ? "Blue Team" : "Red Team", GameHolder.inst.GetSkin().GetStyle("Text18Italic"));

		DrawImageRect(new Rect(celarea_s.x, celarea_s.y - 3, celarea_s.width, 2f), new Color(1f, 1f, 1f, 0.9f));

		celareascore_s = new Rect(celarea_s.x+celarea_s.width*0.5f, celarea_s.y-celarea_s.height, fcelh*5, celarea_s.height);
		celareakill_s = new Rect(celarea_s.x+celarea_s.width*0.62f, celarea_s.y-celarea_s.height, fcelh*5, celarea_s.height);
		celaredeath_s = new Rect(celarea_s.x+celarea_s.width*0.72f, celarea_s.y-celarea_s.height, fcelh*5, celarea_s.height);

		GUI.Label(new Rect(celarea_s.x+celarea_s.width*0.5f, celarea_s.y-celarea_s.height, fcelh*5, celarea_s.height), "Score", GameHolder.inst.GetSkin().GetStyle("Text16"));
		GUI.Label(new Rect(celarea_s.x+celarea_s.width*0.62f, celarea_s.y-celarea_s.height, fcelh*5, celarea_s.height), "Kill", GameHolder.inst.GetSkin().GetStyle("Text16"));
		GUI.Label(new Rect(celarea_s.x+celarea_s.width*0.74f, celarea_s.y-celarea_s.height, fcelh*5, celarea_s.height), "Death", GameHolder.inst.GetSkin().GetStyle("Text16"));

		for (int i=0; i<secondcnt; i++) {
			PlayerNode item = secondList [i];
			if (item == null)
				continue;

			Rect deco = new Rect(celarea_s.x, celarea_s.y+(i)*celarea_s.height*1.1f, celarea_s.width, celarea_s.height);
			Rect avater = new Rect(deco.x, deco.y, deco.height, deco.height);
			Rect countryarea = new Rect(deco.x+deco.height, deco.y+deco.height*0.2f, deco.width*0.08f, deco.height*0.6f);
			Rect nickname = new Rect(avater.x+deco.width*0.17f, deco.y, fcelh*10f, deco.height);

			Rect celareascore = new Rect(celareascore_s.x, deco.y, fcelh*5, deco.height);
			Rect celareakill = new Rect(celareakill_s.x, deco.y, fcelh*5, deco.height);
			Rect celaredeath = new Rect(celaredeath_s.x, deco.y, fcelh*5, deco.height);

			if (item.actorNr == m_PlayerNode.actorNr) {
				DrawImageRect(deco, new Color(1f, 0.5f, 0f, 0.8f));
			} else {
				DrawImageRect(deco, new Color(0f, 0f, 0f, 0.3f));
			}

			PhotonPlayer c = FindNetworkPlayer(item.actorNr);
			if (c != null) {
				item.score		= ItemUtil.GetScore(c);
				item.killcount 	= ItemUtil.GetKillCount(c);
				item.deathcount 	= ItemUtil.GetDeathCount(c);
				item.country 	= ItemUtil.GetCountry(c);
				item.level 		= ItemUtil.GetLevel(c);
			}

			GUI.color = new Color(1f, 1f, 1f, 0.9f);
			Texture2D levelimg = GameData.Instance.GetLevelIcon(item.level);
			if (levelimg != null) {
				GUI.DrawTexture (avater, levelimg);
			}

			CountryCatalog.Country cflag = CountryCatalog.inst.GetCountry (item.country);

			if (cflag != null) {
				GUI.DrawTexture (countryarea, cflag.flag);
			}

			GUI.Label(nickname, item.GetPlayerName (), GameHolder.inst.GetSkin().GetStyle("Text18Italic"));
			GUI.Label(celareascore, item.score.ToString(), GameHolder.inst.GetSkin().GetStyle("Text16"));
			GUI.Label(celareakill, item.killcount.ToString(), GameHolder.inst.GetSkin().GetStyle("Text16"));
			GUI.Label(celaredeath, item.deathcount.ToString(), GameHolder.inst.GetSkin().GetStyle("Text16"));
		}

		celarea_s = new Rect(Screen.width*0.52f, Screen.height/2-fcelh*(4f), Screen.width*0.4f, fcelh);

		GUI.color = new Color(1f, 1f, 1f, 0.9f);
		GUI.Label(new Rect(celarea_s.x, celarea_s.y-celarea_s.height, celarea_s.width, celarea_s.height), "Reward", GameHolder.inst.GetSkin().GetStyle("Text18Italic"));

		DrawImageRect(new Rect(celarea_s.x, celarea_s.y - 3, celarea_s.width, 2f), new Color(1f, 1f, 1f, 0.9f));

		GUI.color = old_color;
	}

	/// <summary>
	/// Fills a rectangle with a colour by tinting the texture in slot 1, then restores GUI.color;
	/// Start must have loaded that slot first.
	/// </summary>
	void DrawImageRect(Rect pRect, Color pColor) {
		Color old = GUI.color;
		GUI.color = pColor;
		GUI.DrawTexture(pRect, m_imgList[1]);
		GUI.color = old;
	}

	/// <summary>
	/// Draws nothing outside a room; inside one it draws the optional score line for the local
	/// player, then the in-match scoreboard.
	/// </summary>
	public void OnGUI() {
		if (!PhotonNetwork.inRoom)
			return;

		if (ShowScores) {
			GUILayout.Label("Your Score: " + ItemUtil.GetScore(PhotonNetwork.player));
		}

		DrawScoreboard();
	}
}
