/*
 * Keeps the weapons carried by one player object as a list of WeaponSlot records and drives their
 * ammo, post-shot cooldown, burst reporting, reload and accuracy. EquipClassLoadout reads GameData
 * weapon entries, UpdateGearInfo turns each one into an AddWeapon call, and AddWeapon instantiates
 * the prefab from GetModelPath and parents it to the bone whose index equals the slot's list
 * position. m_idxUseGear selects the active slot, and each method that reads the active slot first
 * checks that this index is below the list count. FireWeapon spends a round, starts the cooldown
 * that Update counts down, reports shots to PlayerNode and calls StartReload when the magazine
 * empties; SetReloading(false) later moves reserve rounds into the magazine. AddHeat and Update
 * raise and decay a penalty subtracted from base accuracy, which GetRandomRoll uses as the low end
 * of its roll.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GearManager : MonoBehaviour
{
    /// <summary>
    /// Attachment bones for weapon instances; after SetActiveGear bone 0 holds the active weapon
    /// and bone 1 the other, and a weapon whose bone index is past this array's length is never
    /// parented.
    /// </summary>
    public Transform[] m_transBone;

    /// <summary>
    /// Index of the active slot in m_listGear; it can point past the list end, for example while
    /// the list is still empty, which is why readers of the active slot compare it with the count
    /// first.
    /// </summary>
    int m_idxUseGear = 0;
    /// <summary>
    /// Read by UpdateGearInfo for the Engineer SMG and Recon sniper accuracy bonus and by
    /// UpdateTransform for class-specific poses, so it has to be set before weapons are added for
    /// either to apply.
    /// </summary>
    public PlayerNode.CLASSTYPE m_idxClass;

    /// <summary>
    /// Matched against WeaponSlot.ModelId in GetModelPath and UpdateGearTransform; UpdateGearInfo
    /// stores the GameData entry's Id there, so that Id must equal one of these ordinals to load
    /// its own prefab.
    /// </summary>
    public enum GEARMODEL
    {
        M1GARAND = 0,
        STG44,
        M1CARBINE,
        FG42,
        BAR,
        SVT40,
        G43,
        GREASEGUN,
        PPSH41,
        TYPE100,
        THOMPSON,
        MP40,
        STEN,
        DP28,
        CAL30,
        BREN,
        MG42,
        SHOTGUN,
        MOSINNAGANT,
        SPRINGFIELD,
        KAR98K,
        TYPE38,
        MAX
    }

    /// <summary>
    /// UpdateGearInfo matches the GameData entry's Rarity against these ordinals; the category then
    /// picks the attachment pose, the fixed damage passed to AddWeapon and whether FireWeapon
    /// batches shots.
    /// </summary>
    public enum GEARTYPE
    {
        RIFLE = 0,
        SMG,
        SHOTGUN,
        SNIPER,
        MAX
    }

    /// <summary>
    /// Per-weapon runtime state: IsReady and ReloadTimer form the post-shot cooldown that Update
    /// counts against ReloadDelay, AmmoInMagazine and AmmoReserve are the two ammo pools, and
    /// BurstId, BurstCount and BurstDamage accumulate rifle shots between RPCs.
    /// </summary>
    public class WeaponSlot
    {
        public GEARTYPE Type;
        public int ModelId;
        public GameObject Instance;
        public bool IsReady;
        public bool IsPendingDelay;
        public bool IsReloading;
        public bool IsMuzzleFlashing;
        public int AmmoInMagazine;
        public int MagazineSize;
        public int AmmoReserve;
        public float FireInterval;
        public float BaseAccuracy;
        public float CurrentAccuracy;
        public float Range;
        public float ReloadTimer;
        public float ReloadDelay;
        public float Damage;
        public float MuzzleFlashTimer;
        public bool IsBurstReady;
        public int BurstId;
        public int BurstCount;
        public float BurstDamage;
        public Renderer MuzzleFlashRenderer;
    }
    /// <summary>
    /// Carried weapons in the order AddWeapon received them; a slot's position is also the bone
    /// index it was first attached to.
    /// </summary>
    List<WeaponSlot> m_listGear = new List<WeaponSlot>();

    /// <summary>
    /// m_valueAimMove is the accuracy penalty, raised by AddHeat up to 30 and lowered by Update at
    /// 100 per second; the flag keeps Update recomputing CurrentAccuracy until the penalty is back
    /// at zero.
    /// </summary>
    bool m_flagAimMove = false;
    float m_valueAimMove = 0.0f;

    /// <summary>
    /// When false, CanFire and CanUseWeapon ignore ammo counts, though FireWeapon still decrements
    /// the magazine.
    /// </summary>
    bool m_flagAmmoRequired = true;


    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// Clears the post-shot cooldown on every slot, so a weapon switched in by SetActiveGear can
    /// fire at once.
    /// </summary>
    void ResetAllGear()
    {
        for (int i = 0; i < m_listGear.Count; i++)
        {
            m_listGear[i].IsReady = true;
            m_listGear[i].ReloadTimer = 0.0f;
        }
    }

    /// <summary>
    /// Refills every slot's magazine to MagazineSize whatever its type and leaves AmmoReserve
    /// untouched, so after RefreshWeaponStats changes MagazineSize this brings the magazine to the
    /// new size.
    /// </summary>
    public void UpdateAmmoCapacity()
    {
        for (int i = 0; i < m_listGear.Count; i++)
        {
            switch (m_listGear[i].Type)
            {
                case GEARTYPE.RIFLE:
                case GEARTYPE.SMG:                
                    m_listGear[i].AmmoInMagazine = m_listGear[i].MagazineSize;
                    break;
                default:
                    m_listGear[i].AmmoInMagazine = m_listGear[i].MagazineSize;
                    break;
            }            
        }
    }

    public void SetAmmoRequired(bool flag)
    {
        m_flagAmmoRequired = flag;
    }

    /// <summary>
    /// Returns the first Renderer under obj, obj included, whose GameObject name equals findStr
    /// exactly, or null when none matches; with duplicate names the first in Unity's traversal
    /// order wins, and inactive children are skipped because includeInactive defaults to false.
    /// </summary>
    Renderer FindRenderer(GameObject obj, string findStr)
    {
        Renderer[] children = obj.GetComponentsInChildren<Renderer>();
        foreach (Renderer comp in children)
        {
            if (comp.gameObject.name == findStr)
            {
                return comp;
            }
        }
        return null;
    }


    /// <summary>
    /// Builds a slot from raw stats, instantiates its prefab, attaches it to the bone numbered by
    /// the current list count and appends it. hasBullet is the total ammo, so the reserve is what
    /// remains beyond one full magazine: maxBullet 30 and hasBullet 120 give AmmoInMagazine 30 and
    /// AmmoReserve 90.
    /// </summary>
    public WeaponSlot AddWeapon(GEARTYPE eType, int idxGear, int maxBullet, int hasBullet, float fireInterval, float accuracy, float range, float damage, float reloadDelay)
    {
        Debug.Log("AddWeapon = " + idxGear);

        WeaponSlot slot = new WeaponSlot();

        slot.Type = eType;
        slot.ModelId = idxGear;
        slot.IsReady = true;
        slot.IsPendingDelay = true;
        slot.IsReloading = false;
        slot.IsMuzzleFlashing = false;
        slot.AmmoInMagazine = maxBullet;
        slot.MagazineSize = maxBullet;
        slot.AmmoReserve = hasBullet - maxBullet;
        // Stored at 80 percent of the input, so 0.5 becomes 0.4; it is only read back through
        // GetActiveFireDelay.
        slot.FireInterval = fireInterval * 0.8f;
        slot.BaseAccuracy = accuracy;
        slot.CurrentAccuracy = accuracy;
        slot.Range = range;
        slot.ReloadTimer = 0f;
        // Scaled by 0.001 because Update compares it with summed Time.deltaTime seconds: 1500
        // becomes 1.5 seconds of cooldown after each shot.
        slot.ReloadDelay = reloadDelay * 0.001f;
        slot.Damage = damage;
        slot.MuzzleFlashTimer = 0.0f;
        slot.IsBurstReady = true;
        // -2 marks no burst yet; FireWeapon returns before comparing ids below zero, so the first
        // rifle shot with a non-negative id always counts as a new burst.
        slot.BurstId = -2;
        slot.BurstCount = 0;
        slot.BurstDamage = 0.0f;

        string modelPath = GetModelPath(slot.ModelId);
        slot.Instance = Instantiate(Resources.Load(modelPath)) as GameObject;

        // Runs before Add so m_listGear.Count is this slot's future index: the first weapon goes
        // on bone 0, the second on bone 1.
        UpdateTransform(m_listGear.Count, slot);
        m_listGear.Add(slot);

        return slot;
    }

    /// <summary>
    /// idx1 and idx2 are one-based order indices into GameData's weapon list, with 0 meaning no
    /// pick; when both are 0 the entry at order index 0 is equipped, so at least one UpdateGearInfo
    /// call always happens.
    /// </summary>
    public void EquipClassLoadout(PlayerNode.CLASSTYPE type, int idx1 = 0, int idx2 = 0)
    {
        int count = 0;
        if (idx1 > 0)
        {
            GameData.WeaponInfo gear = GameData.Instance.GetWeaponInfoByOrderIndex(idx1 - 1);
            UpdateGearInfo(gear);
            count++;
        }
        if (idx2 > 0)
        {
            GameData.WeaponInfo gear = GameData.Instance.GetWeaponInfoByOrderIndex(idx2 - 1);
            UpdateGearInfo(gear);
            count++;
        }
        if (count <= 0)
        {
            GameData.WeaponInfo gear = GameData.Instance.GetWeaponInfoByOrderIndex(0);
            UpdateGearInfo(gear);
        }
    }

    /// <summary>
    /// Maps a GameData entry onto AddWeapon's parameters: Rarity picks the category, Range is
    /// passed as magazine size, Weight as total ammo, Power as fire interval, Attack as accuracy,
    /// Durability as range and Speed as reload delay. Damage is fixed at 0.5 for shotguns and
    /// snipers and 0 otherwise, and Rarity values other than SMG, SHOTGUN and SNIPER fall to RIFLE.
    /// </summary>
    void UpdateGearInfo(GameData.WeaponInfo gear)
    {
        GEARTYPE eType = GEARTYPE.RIFLE;
        switch (gear.Rarity)
        {
            case (int)GEARTYPE.SMG:
                {
                    eType = GEARTYPE.SMG;
                    float accuracy = gear.Attack;
                    // Engineers get 5 extra accuracy on SMGs, so Attack 60 becomes 65, which
                    // raises the low end of GetRandomRoll.
                    if (m_idxClass == PlayerNode.CLASSTYPE.ENGINEER)
                    {
                        accuracy += 5.0f;
                    }
                    AddWeapon(eType, gear.Id, gear.Range, gear.Weight, gear.Power, accuracy, gear.Durability, 0.0f, gear.Speed);
                }
                break;
            case (int)GEARTYPE.SHOTGUN:
                eType = GEARTYPE.SHOTGUN;
                AddWeapon(eType, gear.Id, gear.Range, gear.Weight, gear.Power, gear.Attack, gear.Durability, 0.5f, gear.Speed);
                break;
            case (int)GEARTYPE.SNIPER:
                eType = GEARTYPE.SNIPER;
                {
                    float accuracy = gear.Attack;
                    // Recon players get the same 5-point bonus on snipers.
                    if (m_idxClass == PlayerNode.CLASSTYPE.RECON)
                    {
                        accuracy += 5.0f;
                    }
                    AddWeapon(eType, gear.Id, gear.Range, gear.Weight, gear.Power, accuracy, gear.Durability, 0.5f, gear.Speed);
                }
                break;
            default:
                AddWeapon(eType, gear.Id, gear.Range, gear.Weight, gear.Power, gear.Attack, gear.Durability, 0.0f, gear.Speed);
                break;
        }
    }

    /// <summary>
    /// Builds a Resources path under Models/Gear/ from the model id; ids outside GEARMODEL, MAX
    /// included, load the M1 Garand prefab instead of failing.
    /// </summary>
    string GetModelPath(int modelId)
    {
        string prefabName = "Models/Gear/";
        switch (modelId)
        {
            case (int)GEARMODEL.M1GARAND:
                prefabName += "prefM1Garand";
                break;
            case (int)GEARMODEL.STG44:
                prefabName += "prefSTG44";
                break;
            case (int)GEARMODEL.M1CARBINE:
                prefabName += "prefM1carbine";
                break;
            case (int)GEARMODEL.FG42:
                prefabName += "prefFG42";
                break;
            case (int)GEARMODEL.BAR:
                prefabName += "prefBAR";
                break;
            case (int)GEARMODEL.SVT40:
                prefabName += "prefSVT40";
                break;
            case (int)GEARMODEL.G43:
                prefabName += "prefG43";
                break;
            case (int)GEARMODEL.GREASEGUN:
                prefabName += "prefGreasegun";
                break;
            case (int)GEARMODEL.PPSH41:
                prefabName += "prefPPSH41";
                break;
            case (int)GEARMODEL.TYPE100:
                prefabName += "prefType100";
                break;
            case (int)GEARMODEL.THOMPSON:
                prefabName += "prefThompson";
                break;
            case (int)GEARMODEL.MP40:
                prefabName += "prefMP40";
                break;
            case (int)GEARMODEL.STEN:
                prefabName += "prefSten";
                break;
            case (int)GEARMODEL.DP28:
                prefabName += "prefDP28";
                break;
            case (int)GEARMODEL.CAL30:
                prefabName += "pref30Cal";
                break;
            case (int)GEARMODEL.BREN:
                prefabName += "prefBren";
                break;
            case (int)GEARMODEL.MG42:
                prefabName += "prefMG42";
                break;
            case (int)GEARMODEL.SHOTGUN:
                prefabName += "prefShotgun";
                break;
            case (int)GEARMODEL.MOSINNAGANT:
                prefabName += "prefMosinNagant";
                break;
            case (int)GEARMODEL.SPRINGFIELD:
                prefabName += "prefSpringfield";
                break;
            case (int)GEARMODEL.KAR98K:
                prefabName += "pref98KScope";
                break;
            case (int)GEARMODEL.TYPE38:
                prefabName += "prefType38";
                break;
            default:
                prefabName += "prefM1Garand";
                break;
        }
        return prefabName;
    }

    /// <summary>
    /// Reparents slot gearIndex to bone boneIndex and applies a pose chosen by the bone and, on
    /// bone 1, by whether the model is the Thompson; unlike UpdateTransform it does not consult
    /// weapon type or player class. An out-of-range bone or slot, or a missing PlayerNode, leaves
    /// the weapon where it is.
    /// </summary>
    void UpdateGearTransform(int boneIndex, int gearIndex)
    {
        PlayerNode playerNode = GetComponent<PlayerNode>();
        if(playerNode == null)
        {
            return;
        }
        if (boneIndex >= m_transBone.Length)
            return;
        if (gearIndex >= m_listGear.Count)
            return;

        WeaponSlot myGear = m_listGear[gearIndex];
        if (myGear == null)
        {
            return;
        }

        myGear.Instance.transform.parent = m_transBone[boneIndex];
        GameObject gearObj = myGear.Instance;

        Debug.Log("UpdateTransform = " + boneIndex + "/" + myGear.ModelId);

        switch (boneIndex)
        {
            case 1:
                {
                    switch (myGear.ModelId)
                    {
                        // The Thompson sits 0.2 units further along x than other models on bone 1
                        // (-0.458 against -0.658), with the same rotation.
                        case (int)GEARMODEL.THOMPSON:
                            {
                                gearObj.transform.localPosition = new Vector3(-0.458f, -0.203f, -0.335f);
                                gearObj.transform.localEulerAngles = new Vector3(-61.343f, 0.239f, 161.245f);
                            }
                            break;
                        default:
                            {
                                gearObj.transform.localPosition = new Vector3(-0.658f, -0.203f, -0.335f);
                                gearObj.transform.localEulerAngles = new Vector3(-61.343f, 0.239f, 161.245f);
                            }
                            break;
                    }                    
                }
                break;
            // Every bone other than 1, including the active bone 0, gets one shared pose.
            default:
                {
                    gearObj.transform.localPosition = new Vector3(-0.016f, 0.015f, 0.118f);
                    gearObj.transform.localEulerAngles = new Vector3(-100.17f, -38.482f, 33.388f);
                }
                break;
        }
    }

    /// <summary>
    /// Initial placement used by AddWeapon: parents the instance to the bone and picks a pose by
    /// bone, weapon type and, for rifles on bone 0 and shotguns on both bones, the player class.
    /// Bones above 1 are parented without a pose, and with no PlayerNode or too few bones the
    /// instance stays unparented.
    /// </summary>
    void UpdateTransform(int boneIndex, WeaponSlot slot)
    {
        PlayerNode playerNode = GetComponent<PlayerNode>();
        if (playerNode == null)
        {
            return;
        }

        if (boneIndex >= m_transBone.Length)
            return;

        slot.Instance.transform.parent = m_transBone[boneIndex];
        switch (boneIndex)
        {
            case 0:
                switch (slot.Type)
                {
                    case GEARTYPE.RIFLE:
                        {
                            if(m_idxClass == PlayerNode.CLASSTYPE.RECON)
                            {
                                slot.Instance.transform.localPosition = new Vector3(-0.391f, -0.048f, -0.009f);
                                slot.Instance.transform.localEulerAngles = new Vector3(5f, 85f, 280f);
                            }
                            else
                            {
                                slot.Instance.transform.localPosition = new Vector3(-0.302f, -0.017f, 0.067f);
                                slot.Instance.transform.localEulerAngles = new Vector3(10.093f, 99.690f, -85.980f);
                            }
                        }
                        break;
                    case GEARTYPE.SHOTGUN:
                        {
                            if(m_idxClass == PlayerNode.CLASSTYPE.ENGINEER)
                            {
                                slot.Instance.transform.localPosition = new Vector3(-0.0961f, -0.0011f, 0.0408f);
                                slot.Instance.transform.localEulerAngles = new Vector3(-7.78f, -93.662f, 83.759f);
                            }
                            else
                            {
                                slot.Instance.transform.localPosition = new Vector3(-0.212f, -0.015f, 0.149f);
                                slot.Instance.transform.localEulerAngles = new Vector3(-18.9f, 283.39f, -264.75f);
                            }
                        }
                        break;
                    case GEARTYPE.SNIPER:
                        slot.Instance.transform.localPosition = new Vector3(-0.4f, -0.02f, -0.09f);
                        slot.Instance.transform.localEulerAngles = new Vector3(345f, 175f, 275f);
                        break;
                    case GEARTYPE.SMG:
                        slot.Instance.transform.localPosition = new Vector3(-0.098f, -0.009f, 0.028f);
                        slot.Instance.transform.localEulerAngles = new Vector3(-13.314f, -93.927f, 91.618f);
                        break;
                }
                break;
            case 1:
                switch (slot.Type)
                {
                    case GEARTYPE.RIFLE:
                        slot.Instance.transform.localPosition = new Vector3(0.084f, -0.187f, -0.110f);
                        slot.Instance.transform.localEulerAngles = new Vector3(6.843f, -91.219f, -315.480f);
                        break;
                    case GEARTYPE.SHOTGUN:
                        {
                            if(m_idxClass == PlayerNode.CLASSTYPE.ENGINEER)
                            {
                                slot.Instance.transform.localPosition = new Vector3(0.000f, -0.090f, 0.012f);
                                slot.Instance.transform.localEulerAngles = new Vector3(-2.670f, 95.500f, -67.000f);
                            }
                            else
                            {
                                slot.Instance.transform.localPosition = new Vector3(-0.024f, -0.200f, 0.0185f);
                                slot.Instance.transform.localEulerAngles = new Vector3(-11.1f, 90.95f, -66.89f);
                            }
                        }
                        break;
                    case GEARTYPE.SNIPER:
                        slot.Instance.transform.localPosition = new Vector3(0.000f, -0.180f, -0.150f);
                        slot.Instance.transform.localEulerAngles = new Vector3(320f, 180.0f, 90.0f);
                        break;
                    case GEARTYPE.SMG:
                        slot.Instance.transform.localPosition = new Vector3(-0.013f, -0.064f, -0.003f);
                        slot.Instance.transform.localEulerAngles = new Vector3(-1.243f, -268.935f, 293.913f);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Makes slot idx active by placing it on bone 0 and the other of the first two slots on bone
    /// 1. ResetAllGear runs before the bounds check, so even a rejected index clears every
    /// cooldown; an in-range index above 1 is stored without moving any weapon.
    /// </summary>
    public void SetActiveGear(int idx)
    {
        ResetAllGear();

        if (idx >= m_listGear.Count)
            return;

        Debug.Log("SetGearByIndex = " + idx);

        switch (idx)
        {
            case 0:
                UpdateGearTransform(0, 0);
                // With a single weapon this call returns early inside UpdateGearTransform because
                // slot 1 does not exist.
                UpdateGearTransform(1, 1);
                break;
            case 1:
                UpdateGearTransform(1, 0);
                UpdateGearTransform(0, 1);
                break;
        }
        m_idxUseGear = idx;
    }

    public void SetActiveWeaponVisible(bool visible)
    {
        if (m_idxUseGear >= m_listGear.Count)
            return;

        SetWeaponVisible(m_listGear[m_idxUseGear], visible);
    }

    void SetWeaponVisible(WeaponSlot slot, bool visible)
    {
    }

    /// <summary>
    /// From any index other than 1 this goes to 1; with a single weapon SetActiveGear(1) is
    /// rejected, so the index stays where it was.
    /// </summary>
    public void SwitchActiveGear()
    {
        int idx = m_idxUseGear;
        if (idx == 1)
        {
            SetActiveGear(0);
        }
        else
        {
            SetActiveGear(1);
        }
    }

    /// <summary>
    /// True when a slot is active, its post-shot cooldown has ended and, if ammo is required, the
    /// magazine holds a round; reserve ammo does not count here.
    /// </summary>
    public bool CanFire(bool check = true)
    {
        if (m_idxUseGear >= m_listGear.Count)
            return false;
        if(m_flagAmmoRequired)
        {
            if (m_listGear[m_idxUseGear].AmmoInMagazine <= 0)
            {
                return false;
            }
        }
        return m_listGear[m_idxUseGear].IsReady;
    }

    /// <summary>
    /// Unlike CanFire this ignores the cooldown and accepts an empty magazine while reserve ammo
    /// remains, so it answers whether the weapon is still usable once reloaded.
    /// </summary>
    public bool CanUseWeapon()
    {
        if (m_idxUseGear >= m_listGear.Count)
            return false;
        if(m_flagAmmoRequired)
        {
            if (m_listGear[m_idxUseGear].AmmoInMagazine <= 0 &&
                m_listGear[m_idxUseGear].AmmoReserve <= 0)
            {
                return false;
            }
        }
        return true;
    }

    public int GetCurrentIndex()
    {
        return m_idxUseGear;
    }

    /// <summary>
    /// Returns RIFLE when no slot is active, which callers cannot tell apart from an actual rifle.
    /// </summary>
    public GEARTYPE GetActiveGearType()
    {
        if (m_idxUseGear >= m_listGear.Count)
            return GEARTYPE.RIFLE;
        return m_listGear[m_idxUseGear].Type;
    }

    /// <summary>
    /// Returns 0, the M1GARAND ordinal, when no slot is active.
    /// </summary>
    public int GetActiveModelId()
    {
        if (m_idxUseGear >= m_listGear.Count)
            return 0;
        return m_listGear[m_idxUseGear].ModelId;
    }

    public float GetActiveFireDelay()
    {
        if (m_idxUseGear >= m_listGear.Count)
            return 0.0f;
        return m_listGear[m_idxUseGear].FireInterval;
    }

    /// <summary>
    /// Rolls between CurrentAccuracy and 100, so higher accuracy narrows the roll toward 100: base
    /// 70 with a heat penalty of 30 gives CurrentAccuracy 40 and a roll from 40 to 100.
    /// </summary>
    public float GetRandomRoll()
    {
        if (m_idxUseGear >= m_listGear.Count)
            return 0.0f;

        return Random.Range(m_listGear[m_idxUseGear].CurrentAccuracy, 100.0f);
    }

    public float GetActiveRange()
    {
        if (m_idxUseGear >= m_listGear.Count)
            return 0.0f;
        return m_listGear[m_idxUseGear].Range;
    }

    public WeaponSlot GetActiveWeapon()
    {
        if (m_idxUseGear >= m_listGear.Count)
            return null;
        return m_listGear[m_idxUseGear];
    }

    /// <summary>
    /// Raises the penalty by speed per second of frame time and caps it at 30; called once per
    /// frame, the default 120 outpaces Update's decay of 100 per second for a net rise of 20 per
    /// second until the cap.
    /// </summary>
    public void AddHeat(float speed = 120.0f)
    {
        m_flagAimMove = true;
        m_valueAimMove += Time.deltaTime * speed;
        if(m_valueAimMove >= 30.0f)
        {
            m_valueAimMove = 30.0f;
        }
    }

    /// <summary>
    /// Spends one round of the active weapon, starts its cooldown and reports the shot through
    /// PlayerNode. Without a PlayerNode the ammo and cooldown still change but no reload or RPC
    /// follows; skipSend stops right after the reload check.
    /// </summary>
    public void FireWeapon(int burstId, float damage, bool flag = false, bool skipSend = false)
    {
        if (m_idxUseGear >= m_listGear.Count)
            return;

        m_listGear[m_idxUseGear].AmmoInMagazine--;
        // Clamped so firing with ammo not required cannot push the magazine below zero.
        if(m_listGear[m_idxUseGear].AmmoInMagazine <= 0)
        {
            m_listGear[m_idxUseGear].AmmoInMagazine = 0;
        }
        m_listGear[m_idxUseGear].IsReady = false;
        m_listGear[m_idxUseGear].ReloadTimer = 0.0f;

        PlayerNode pn = GetComponent<PlayerNode>();
        if (pn == null)
        {
            return;
        }
        // An emptied magazine starts a reload right away.
        if(m_listGear[m_idxUseGear].AmmoInMagazine <= 0)
        {
            if (pn != null)
            {
                StartReload();
            }
        }
        if(skipSend)
        {
            return;
        }

        // Non-rifle weapons send one RPC per shot with that shot's own damage.
        if(m_listGear[m_idxUseGear].Type != GEARTYPE.RIFLE)
        {
            pn.SendShootRPC(burstId, damage, flag);
            return;
        }        

        // Rifles batch shots by burst id; IsBurstReady stays false until a batch is sent or
        // ResetBurstState runs, and negative ids return here without any RPC.
        m_listGear[m_idxUseGear].IsBurstReady = false;
        if (burstId < 0)
            return;

        // A new id sends its first shot at once. With the same id the counter then goes 1, 2, 3:
        // the shot at count 1 only counts, the shots at 2 and 3 add their damage, and count 3
        // sends the sum, e.g. 10+10=20, and restarts the count at 0.
        if (m_listGear[m_idxUseGear].BurstId != burstId)
        {
            pn.SendShootRPC(burstId, damage, flag);
            m_listGear[m_idxUseGear].BurstId = burstId;
            return;
        }
        m_listGear[m_idxUseGear].BurstCount++;
        if (m_listGear[m_idxUseGear].BurstCount == 2)
        {
            m_listGear[m_idxUseGear].BurstDamage += damage;
        }
        if (m_listGear[m_idxUseGear].BurstCount > 2)
        {
            m_listGear[m_idxUseGear].BurstDamage += damage;
            pn.SendShootRPC(burstId, m_listGear[m_idxUseGear].BurstDamage, flag);
            m_listGear[m_idxUseGear].BurstDamage = 0.0f;
            m_listGear[m_idxUseGear].BurstCount = 0;
            m_listGear[m_idxUseGear].IsBurstReady = true;
        }
        m_listGear[m_idxUseGear].BurstId = burstId;
    }

    /// <summary>
    /// Returns the active slot's burst tracking to its initial state, so the next rifle shot with
    /// any non-negative id opens a new burst and damage still accumulated is dropped.
    /// </summary>
    public void ResetBurstState()
    {
        if (m_idxUseGear >= m_listGear.Count)
            return;

        // default -2
        m_listGear[m_idxUseGear].BurstId = -2;
        m_listGear[m_idxUseGear].BurstDamage = 0.0f;
        m_listGear[m_idxUseGear].BurstCount = 0;
        m_listGear[m_idxUseGear].IsBurstReady = true;
    }

    public bool IsBurstReady()
    {
        if (m_idxUseGear >= m_listGear.Count)
            return false;

        return m_listGear[m_idxUseGear].IsBurstReady;
    }

    /// <summary>
    /// Begins a reload only when a PlayerNode exists and the magazine is not full, then calls
    /// PlayerNode.Reload; SetReloading(false) completes it. A set muzzle flash renderer is hidden
    /// here and shown again by Update one second later.
    /// </summary>
    public void StartReload()
    {
        if (m_idxUseGear >= m_listGear.Count)
            return;

        PlayerNode pn = GetComponent<PlayerNode>();
        if (pn != null)
        {
            if (m_listGear[m_idxUseGear].AmmoInMagazine >= m_listGear[m_idxUseGear].MagazineSize)
            {
                return;
            }

            m_listGear[m_idxUseGear].IsReloading = true;
            pn.Reload();
            if (m_listGear[m_idxUseGear].MuzzleFlashRenderer != null)
            {
                m_listGear[m_idxUseGear].IsMuzzleFlashing = true;
                SetMuzzleFlashEnabled(false);
            }
        }
    }

    /// <summary>
    /// Reloads magazine size and reserve from GameData, looking the entry up with ModelId used
    /// directly as an order index and skipping entries not found; AmmoInMagazine is not changed
    /// here.
    /// </summary>
    public void RefreshWeaponStats()
    {
        for (int i = 0; i < m_listGear.Count; i++)
        {
            int idx = m_listGear[i].ModelId;
            GameData.WeaponInfo gear = GameData.Instance.GetWeaponInfoByOrderIndex(idx);
            if (gear == null)
                continue;

            m_listGear[i].MagazineSize = gear.Range;
            m_listGear[i].AmmoReserve = gear.Weight - gear.Range;
        }
    }

    /// <summary>
    /// Moves rounds from reserve into the active magazine, never more than the reserve holds: size
    /// 30 with 10 loaded and 15 in reserve needs 20, so the magazine becomes 25 and the reserve 0;
    /// with 40 in reserve it becomes 30 and 20.
    /// </summary>
    public void ReloadMagazine()
    {
        if (m_idxUseGear >= m_listGear.Count)
            return;

        if(m_listGear[m_idxUseGear].AmmoInMagazine > 0)
        {
            int need = m_listGear[m_idxUseGear].MagazineSize - m_listGear[m_idxUseGear].AmmoInMagazine;
            if(m_listGear[m_idxUseGear].AmmoReserve >= need)
            {
                m_listGear[m_idxUseGear].AmmoInMagazine = m_listGear[m_idxUseGear].MagazineSize;
                m_listGear[m_idxUseGear].AmmoReserve -= need;
            }
            else
            {
                m_listGear[m_idxUseGear].AmmoInMagazine += m_listGear[m_idxUseGear].AmmoReserve;
                m_listGear[m_idxUseGear].AmmoReserve = 0;
            }
        }
        else
        {
            // An empty magazine takes a full load when the reserve allows, otherwise whatever the
            // reserve has.
            if(m_listGear[m_idxUseGear].AmmoReserve >= m_listGear[m_idxUseGear].MagazineSize)
            {
                m_listGear[m_idxUseGear].AmmoInMagazine = m_listGear[m_idxUseGear].MagazineSize;
                m_listGear[m_idxUseGear].AmmoReserve -= m_listGear[m_idxUseGear].MagazineSize;
            }
            else
            {
                m_listGear[m_idxUseGear].AmmoInMagazine = m_listGear[m_idxUseGear].AmmoReserve;
                m_listGear[m_idxUseGear].AmmoReserve = 0;
            }            
        }
    }

    /// <summary>
    /// Passing false finishes a reload: the magazine is refilled first, then the burst state is
    /// cleared so the next rifle shot opens a new burst.
    /// </summary>
    public void SetReloading(bool flag)
    {
        if (m_idxUseGear >= m_listGear.Count)
            return;

        m_listGear[m_idxUseGear].IsReloading = flag;

        if(flag == false)
        {
            ReloadMagazine();
            ResetBurstState();
        }
    }

    /// <summary>
    /// Reports the reloading flag only while the magazine holds rounds; with an empty magazine it
    /// returns false even while a reload is under way.
    /// </summary>
    public bool IsReloading()
    {
        if (m_idxUseGear >= m_listGear.Count)
            return false;

        if(m_listGear[m_idxUseGear].AmmoInMagazine > 0)
        {
            return m_listGear[m_idxUseGear].IsReloading;
        }
        return false;        
    }

    /// <summary>
    /// Shows or hides the active slot's muzzle flash renderer; nothing happens when none is set.
    /// </summary>
    public void SetMuzzleFlashEnabled(bool enabled)
    {
        if (m_idxUseGear >= m_listGear.Count)
            return;

        if (m_listGear[m_idxUseGear].MuzzleFlashRenderer != null)
        {
            m_listGear[m_idxUseGear].MuzzleFlashRenderer.enabled = enabled;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_idxUseGear >= m_listGear.Count)
            return;

        // ReloadTimer accumulates frame time until ReloadDelay. The first check calls
        // PlayerNode.StopShooting once as the delay is reached; the second, on the same threshold
        // and in the same frame, marks the weapon ready, re-arms IsPendingDelay and zeroes the
        // timer. Only the active slot's timer advances.
        if (m_listGear[m_idxUseGear].IsReady == false)
        {           
            m_listGear[m_idxUseGear].ReloadTimer += Time.deltaTime;
            if (m_listGear[m_idxUseGear].IsPendingDelay)
            {
                if (m_listGear[m_idxUseGear].ReloadTimer >= m_listGear[m_idxUseGear].ReloadDelay)
                {
                    m_listGear[m_idxUseGear].IsPendingDelay = false;
                    PlayerNode pn = GetComponent<PlayerNode>();
                    if (pn != null)
                    {
                        pn.StopShooting();
                    }
                }
            }
            if(m_listGear[m_idxUseGear].ReloadTimer >= m_listGear[m_idxUseGear].ReloadDelay)
            {
                m_listGear[m_idxUseGear].IsReady = true;
                m_listGear[m_idxUseGear].IsPendingDelay = true;
                m_listGear[m_idxUseGear].ReloadTimer = 0.0f;
            }
        }

        // A muzzle flash hidden by StartReload is shown again after one second of frame time.
        if(m_listGear[m_idxUseGear].IsMuzzleFlashing)
        {
            m_listGear[m_idxUseGear].MuzzleFlashTimer += Time.deltaTime;
            if(m_listGear[m_idxUseGear].MuzzleFlashTimer >= 1.0f)
            {
                m_listGear[m_idxUseGear].IsMuzzleFlashing = false;
                m_listGear[m_idxUseGear].MuzzleFlashTimer = 0.0f;
                SetMuzzleFlashEnabled(true);
            }
        }

        // The penalty decays at 100 per second; when it reaches zero the flag drops, but the line
        // below still runs once more so CurrentAccuracy returns exactly to BaseAccuracy.
        if(m_flagAimMove)
        {
            m_valueAimMove -= Time.deltaTime * 100.0f;
            if(m_valueAimMove <= 0.0f)
            {
                m_valueAimMove = 0.0f;
                m_flagAimMove = false;
            }

            // Base 70 with a penalty of 12 gives CurrentAccuracy 58.
            m_listGear[m_idxUseGear].CurrentAccuracy = m_listGear[m_idxUseGear].BaseAccuracy - m_valueAimMove;
        }
    }

    private void OnGUI()
    {
    }
}
