/*
 * Declares, on the soldier's PlayerNode class, the water states a soldier can be in and the
 * animator states it plays. The MOTION values are Animator state hashes: SoldierGraphs compares
 * them with a state's nameHash and passes them to Animator.CrossFade, so each value must match the
 * controller's state or the comparison never succeeds.
 */
using UnityEngine;

public partial class PlayerNode : Photon.MonoBehaviour
{

 
    /// <summary>
    /// Values run upward from NONE as 0; MAX is 4, the count of the states before it.
    /// </summary>
    public enum WATERSTATE
    {
        NONE,
        FALL,
        WATER,
        WATERUNDER,
        MAX
    };

    public enum MOTION
    {
        /// <summary>
        /// Rifle_RunFwdLoop and HolsterRifle carry the same value, so a nameHash equal to it
        /// matches both names.
        /// </summary>
        Rifle_RunFwdLoop = 233574272,
        Rifle_Idle = 1770588933,
        Rifle_SprintLoop = 785781886,
        Rifle_Vault_1m = 598914836,
        Rifle_Idle2Crouch = 395853582,
        Rifle_CrouchLoop = 1424423967,
        Rifle_Crouch2Idle = 1260359075,
        Rifle_Crouch_WalkFwd = 1732263669,
        R_Rolling_Front = 450971808,
        R_Rolling_Back_02 = 930347570,
        R_Rolling_Right = 1355833154,
        R_Rolling_Left_02 = 1011289024,
        Rolling = 2110663009,
        Slide = 912428772,
        /// <summary>
        /// SoldierGraphs moves Monster_Hit_To_Down to Monster_Down_Idle when its clip ends, then to
        /// Monster_Down_To_Stand once the animator's "IsDown" is cleared, then back to idle.
        /// </summary>
        Monster_Hit_To_Down = 1980390644,
        Monster_Down_Idle = 395189384,
        Monster_Down_To_Stand = 1872303695,

        //climb
        Climb2m = -1340002297,

        //Fall
        Rifle_FallingLoop = -1322934451,

        //land
        Rifle_Jump_Platformer_Land = 1189054464,

        //손투쟁
        Rifle_Melee_Hard = -825361010,

        //수류탄
        Rifle_Grenade_Throw_Single = -2142500783,
        /// <summary>
        /// All three throw variants go back to idle when their clip ends; SoldierGraphs matches
        /// them by state name rather than by these values.
        /// </summary>
        Rifle_Grenade_Throw_Single2 = -1281596672,
        Rifle_Grenade_Throw_Single3 = 2112801704,

        /// <summary>
        /// Cover states come in a low (CoverLo) and a high (CoverHi) set, most with a right and a
        /// left variant.
        /// </summary>
        CoverLo_Idle2CoverR = 1986972818,
        CoverLo_Idle2CoverL = 340455341,
        CoverLo_CoverR = 1697808197,
        CoverLo_CoverL = 1503169043,
        CoverLo_WalkR = 1278189245,
        CoverLo_WalkL = 523314404,

        //엄폐우에서 좌
        CoverLo_CoverR2CoverL = 1766529538,
        //엄폐좌에서 우
        CoverLo_CoverL2CoverR = 376746856,
        //우에서 정지
        CoverLo_CoverR2Idle = -591720413,
        CoverLo_CoverR2Idle_Right = 1342919513,
        CoverLo_CoverL2Idle_Left = -1985223332,


        CoverLo_CoverR2AimU = 773171826,
        CoverLo_AimU = -352328124,
        CoverLo_AimU2CoverR = -1410997927,
        CoverLo_CoverL2AimU = -1880959035,
        CoverLo_AimU2 = 1205243816,
        CoverLo_AimU2CoverL = -910048666,

        CoverLo_CoverR2AimR = -1334755375,
        CoverLo_AimR = 1956344807,
        CoverLo_AimR2CoverR = -1591678912,
        CoverLo_CoverL2AimL = -343310587,
        CoverLo_AimL = 599598952,
        CoverLo_AimL2CoverL = -1439307674,


        CoverHi_Idle2CoverR = 1273720945,
        CoverHi_Idle2CoverL = 701453134,
        CoverHi_CoverR = 430282409,
        CoverHi_CoverL = 621765631,
        CoverHi_CoverR2Idle = -515986240,
        CoverHi_CoverL2Idle = 1086968183,
        CoverHi_WalkL = 1412923178,
        CoverHi_WalkR = 120178035,

        CoverHi_CoverR2AimR = -1913355470,
        CoverHi_AimR = 1981086402,
        CoverHi_CoverR2Idle_Right = -472322134,

        CoverHi_CoverL2AimL = -703806490,
        CoverHi_AimL = 556969549,
        CoverHi_CoverL2Idle_Left = 1013790884,

        CoverHi_AimR2CoverR = -1666886493,
        CoverHi_AimL2CoverL = -1750051707,

        CoverHi_CoverL2CoverR = -1578053275,
        CoverHi_CoverR2CoverL = -556828657,

        KB_HighKO_R = -1546996312,




        //HolsterRifle
        HolsterRifle = 233574272,

        //수영
        Fall = 1914514016,
        Fall_ToWater_InPlace = -1129257368,
        Water_Idle = -1629106433,
        Underwater_Swim_Fwd = -446167121,
        Underwater_ToWater_Fwd = -1039032703,

        Water_Swim_Fwd = 1189482105,
     
        Water_ToUnderwater_Swim_Fwd = -860726727,

    };
}
