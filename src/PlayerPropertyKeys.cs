/*
 * Declares MonoBehaviour classes whose only public member is a string constant naming a player
 * property key; none holds fields or methods, so the constants are read through the class name.
 */
using UnityEngine;

public class PunPlayerScores : MonoBehaviour
{
    public const string PlayerScoreProp = "score";
}
public class PunPlayerKill : MonoBehaviour
{
    public const string PlayerKillProp = "kill";
}
public class PunPlayerDeath : MonoBehaviour
{
    public const string PlayerDeathProp = "death";
}
public class PunPlayerProgress : MonoBehaviour
{
    public const string PlayerProgressProp = "progress";
}
public class PunPlayerState : MonoBehaviour
{
    public const string PlayerStateProp = "state";

    /// <summary>
    /// Being private, this enum is visible only inside this class, not to code that reads the state
    /// key.
    /// </summary>
    private enum PLAYERSTATE {
        NONE  = 0,
        READY = 1,
        PLAY  = 2,
        /// <summary>
        /// MAX equals the count of entries before it: three.
        /// </summary>
        MAX   = 3,
    };
}
public class PunPlayerSlot1 : MonoBehaviour
{
    public const string PlayerSlot1Prop = "slot1";
}
public class PunPlayerSlot2 : MonoBehaviour
{
    public const string PlayerSlot2Prop = "slot2";
}
public class PunPlayerCountry : MonoBehaviour
{
    public const string PlayerCountryProp = "country";
}
public class PunPlayerLevel : MonoBehaviour
{
    public const string PlayerLevelProp = "level";
}
public class PunPlayerRespawn : MonoBehaviour
{
    public const string PlayerRespawnProp = "respawn";
}
