/*
 * Keeps a pool of weapon models, one per weapon index, and shows the current character's two
 * equipped weapons on the bones of an EquipNode. Start builds the pool with Setup, then ResetSlot
 * reads the slot contents from UserData into _curr_weapon, where 100 marks an empty slot.
 * UpdateWeaponAll hides every model and parents each chosen pooled model to the bone for its slot.
 * When both slots hold the same weapon index, slot 1 gets a separately instantiated copy in
 * _weapon. MakeWeaponNode must supply the EquipNode before anything is placed, and Instance gives
 * scene-wide access to the component.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponManager : MonoBehaviour {
	/// <summary>
	/// Cached by the Instance getter after the first successful scene search; while no
	/// WeaponManager exists it stays null, so each access searches again.
	/// </summary>
	private static WeaponManager _inst = null;

	/// <summary>
	/// Supplies the bones that weapons are parented to; only MakeWeaponNode sets it, and while it
	/// is null AttachWeapon and the shared-weapon branch of UpdateWeaponAll place nothing.
	/// </summary>
	private EquipNode _equip_node = null;

	/// <summary>
	/// Extra instance used only when both slots hold the same weapon index, because the pooled
	/// model for that index already hangs from the slot 0 bone; DetachWeapon destroys it.
	/// </summary>
	private GameObject _weapon;

	/// <summary>
	/// Filled by Setup so that position i holds the instance for weapon index i; weapon indices
	/// therefore double as list positions.
	/// </summary>
	private List<GameObject> _weapon_model = new List<GameObject>();
	/// <summary>
	/// Weapon index per equip slot, with two entries after ResetSlot; UpdateWeaponAll skips any
	/// entry equal to 100.
	/// </summary>
	private List<int> _curr_weapon= new List<int>();

	public static WeaponManager Instance {
		get {
			if(_inst == null) {
				// With several WeaponManagers in the scene, whichever one the search returns is
				// cached.
				_inst = Object.FindObjectOfType(typeof(WeaponManager)) as WeaponManager;
				if(_inst == null) {
					Debug.Log ("Could not locate a WeaponManager object. You have to have exactly one WeaponManager in the scene.");
					return null;		
				}
			}
			
			return _inst;
		}
	}
	void Start () {
		// Setup has to run first, because ResetSlot hides pooled models and UpdateWeaponAll
		// indexes _weapon_model, which stays empty until Setup fills it.
		Setup();
		ResetSlot();
	}

	public void ResetSlot()
	{
		_curr_weapon.Clear();
		// Two slots, both starting empty; without these entries SetCurrWeaponIndex would ignore
		// every call.
		for(int i = 0; i < 2; i++)
		{
			_curr_weapon.Add(100);
		}
		ResetAllModels();
		DetachWeapon();
		ResetWeapons();
	}

	public void ResetWeapons()
	{
		// The entry's Count minus one becomes the weapon index, so a Count of 3 selects index 2.
		UserData.ItemSlotEntry slot1 = UserData.Instance.ItemSlotInfo(MatchSession.inst.GetCurrentCharacter(), 0);
		Debug.Log ("slot1 == " + slot1);
		int curr_weapon_size = 0;
		if(slot1 != null && slot1.Count > 0)
		{
			Debug.Log ("slot1.index = " + slot1.Count);
			SetCurrWeaponIndex(0, slot1.Count - 1);
			curr_weapon_size++;
		}
		
		UserData.ItemSlotEntry slot2 = UserData.Instance.ItemSlotInfo(MatchSession.inst.GetCurrentCharacter(), 1);
		Debug.Log ("slot2 == " + slot2);
		// A null slot2 leaves slot 1 unchanged (100 after ResetSlot), while an existing but empty
		// slot2 sets it to 100 explicitly.
		if(slot2 != null)
		{
			if(slot2.Count > 0)
			{
				Debug.Log ("slot2.index = " + slot2.Count);
				SetCurrWeaponIndex(1, slot2.Count - 1);
				curr_weapon_size++;
			}
			else
			{
				SetCurrWeaponIndex(1, 100);
			}
		}
		
		// If neither slot was filled, slot 0 falls back to weapon index 0 and slot 1 is cleared,
		// so one weapon is still shown.
		if(curr_weapon_size == 0)
		{
			SetCurrWeaponIndex(0, 0);
			SetCurrWeaponIndex(1, 100);
		}
		UpdateWeaponAll();
	}

	void ResetAllModels()
	{
		for(int i = 0; i < _weapon_model.Count; i++)
		{
			DisplayWeapon(i, false);
		}
	}

	void DetachWeapon()
	{
		if(_weapon != null)
		{
			Debug.Log (_weapon.name);
			GameObject.Destroy(_weapon);
		}
	}

	string GetWeaponModelString(int weaponIndex)
	{
		// Builds a Resources path from the weapon index, so THOMPSON gives
		// "Models/Gear/prefThompson"; any index without a case, including 100, gets the M1Garand
		// path.
		string model_str = "Models/Gear/";
		switch(weaponIndex)
		{
		case (int)GearManager.GEARMODEL.M1GARAND:
			model_str += "prefM1Garand";
			break;
		case (int)GearManager.GEARMODEL.STG44:
			model_str += "prefSTG44";
			break;	
		case (int)GearManager.GEARMODEL.M1CARBINE:
			model_str += "prefM1carbine";
			break;
		case (int)GearManager.GEARMODEL.FG42:
			model_str += "prefFG42";
			break;	
		case (int)GearManager.GEARMODEL.BAR:
			model_str += "prefBAR";
			break;
		case (int)GearManager.GEARMODEL.SVT40:
			model_str += "prefSVT40";
			break;	
		case (int)GearManager.GEARMODEL.G43:
			model_str += "prefG43";
			break;
		case (int)GearManager.GEARMODEL.GREASEGUN:
			model_str += "prefGreasegun";
			break;	
		case (int)GearManager.GEARMODEL.PPSH41:
			model_str += "prefPPSH41";
			break;
		case (int)GearManager.GEARMODEL.TYPE100:
			model_str += "prefType100";
			break;	
		case (int)GearManager.GEARMODEL.THOMPSON:
			model_str += "prefThompson";
			break;
		case (int)GearManager.GEARMODEL.MP40:
			model_str += "prefMP40";
			break;	
		case (int)GearManager.GEARMODEL.STEN:
			model_str += "prefSten";
			break;
		case (int)GearManager.GEARMODEL.DP28:
			model_str += "prefDP28";
			break;	
		case (int)GearManager.GEARMODEL.CAL30:
			model_str += "pref30Cal";
			break;
		case (int)GearManager.GEARMODEL.BREN:
			model_str += "prefBren";
			break;	
		case (int)GearManager.GEARMODEL.MG42:
			model_str += "prefMG42";
			break;
		case (int)GearManager.GEARMODEL.SHOTGUN:
			model_str += "prefShotgun";
			break;	
		case (int)GearManager.GEARMODEL.MOSINNAGANT:
			model_str += "prefMosinNagant";
			break;
		case (int)GearManager.GEARMODEL.SPRINGFIELD:
			model_str += "prefSpringfield";
			break;	
		case (int)GearManager.GEARMODEL.KAR98K:
			model_str += "pref98KScope";
			break;
		case (int)GearManager.GEARMODEL.TYPE38:
			model_str += "prefType38";
			break;	
		default:
			model_str += "prefM1Garand";
			break;

		}	

		return model_str;
	}

	void Setup()
	{
		// The weapon count is reread on every iteration; indices beyond the listed cases all load
		// the M1Garand prefab.
		for(int i = 0; i < GameData.Instance.GetWeaponCount(); i++)
		{
			string model_str = GetWeaponModelString(i);
			GameObject model = Instantiate(Resources.Load(model_str)) as GameObject;
			_weapon_model.Add(model);
		}
	}

	public void MakeWeaponNode(GameObject node)
	{
		// A null node leaves the current EquipNode in place.
		if(node == null)
		{
			return;
		}
		_equip_node = node.GetComponent<EquipNode>();
	}

	void DisplayWeapon(int weaponIndex, bool visible)
	{
		// Indices past the pool, such as the empty-slot value 100, are ignored.
		if(weaponIndex >= _weapon_model.Count)
		{
			return;
		}
		Renderer[] renderers = _weapon_model[weaponIndex].GetComponentsInChildren<Renderer>();
		
		foreach(Renderer renderer in renderers)
		{
			renderer.enabled = visible;
		}
	}

	public void SetCurrWeaponIndex(int SlotIndex, int weaponIndex)
	{
		// Slot indices past the list are ignored, so every call has no effect until ResetSlot has
		// added the two entries.
		if(SlotIndex >= _curr_weapon.Count)
		{
			return;
		}
		_curr_weapon[SlotIndex] = weaponIndex;
	}

	public void UpdateWeaponAll()
	{
		// Hides every pooled model and destroys the separate copy first, so only the weapons in
		// the current slots end up visible.
		ResetAllModels();
		DetachWeapon();

		for(int slot = 0; slot < _curr_weapon.Count; slot++) 
		{
			if(_curr_weapon[slot] == 100)
			{
				continue;
			}
			
			if(_curr_weapon[slot] >= _weapon_model.Count)
			{
				continue;
			}
			
			int index = _curr_weapon[slot];

			if(slot == 0)
			{
				AttachWeapon(slot, index);
			}
			else if(slot == 1)
			{
				// The pooled model for this index is already on the slot 0 bone, so a fresh
				// instance is made and placed with the SetTransformBySniper offsets.
				if(_curr_weapon[0] == _curr_weapon[slot])
				{
					// As in AttachWeapon, without an EquipNode no copy is made or placed.
					if(_equip_node == null)
					{
						continue;
					}
					MakeWeapon(index);
					SetTransformBySniper(_weapon, 1, index);
				}
				else
				{
					// Destroys any leftover copy before the pooled model is moved to the slot 1
					// bone.
					DetachWeapon();
					AttachWeapon(slot, index);
				}
			}
		}
	}

	/// <summary>
	/// Puts the weapons chosen with SetCurrWeaponIndex on the model. The equipped slots in UserData
	/// change only through the lobby's Equip, and ResetWeapons shows them again.
	/// </summary>
	public void SaveWeapon()
	{
		UpdateWeaponAll();
	}

	public void AttachWeapon(int slotIndex, int weaponIndex)
	{
		if(_equip_node == null)
		{
			return;
		}
		
		if(weaponIndex >= _weapon_model.Count)
		{
			return;
		}

		// Switching weapons only toggles renderers and reparents pooled instances; no objects are
		// created here.
		DisplayWeapon(weaponIndex, true);

		SetTransform(_weapon_model[weaponIndex], slotIndex, weaponIndex);
	}

	void MakeWeapon(int weaponIndex)
	{
		// The previous copy is destroyed before the new one replaces it, so _weapon never holds
		// more than one copy.
		DetachWeapon();
		
		string model_str = GetWeaponModelString(weaponIndex);
		
		_weapon = Instantiate(Resources.Load(model_str)) as GameObject;

		Debug.Log ("MakeWeapon = " + _weapon.name);
	}

	void SetTransform(GameObject weapon, int slotIndex, int weaponIndex)
	{
		// GetBone(slotIndex) picks the bone. Slot 0 uses one pose for every weapon, while slot 1
		// shares a rotation and places the Thompson 0.2 higher on local x (-0.458 against -0.658).
		weapon.transform.parent = _equip_node.GetBone(slotIndex);

		if(slotIndex != 1)//primary
		{
			weapon.transform.localPosition = new Vector3(-0.014f, 0.016f, 0.127f);
			weapon.transform.localEulerAngles = new Vector3(-77.267f, 17.131f, -16.677f);
		}
		else//slot2
		{
			if(weaponIndex == (int)GearManager.GEARMODEL.THOMPSON)//thompson
			{
				weapon.transform.localPosition = new Vector3(-0.458f, -0.203f, -0.335f);
				weapon.transform.localEulerAngles = new Vector3(-61.343f, 0.239f, 161.245f);
			}
			else//default
			{
				weapon.transform.localPosition = new Vector3(-0.658f, -0.203f, -0.335f);
				weapon.transform.localEulerAngles = new Vector3(-61.343f, 0.239f, 161.245f);
			}

		}
	}

	void SetTransformBySniper(GameObject weapon, int slotIndex, int weaponIndex)
	{
		Debug.Log("UpdateTransformBySniper = " + slotIndex);
		// Uses different offsets from SetTransform; in the slot 0 branch the M1Garand gets its own
		// position.
		weapon.transform.parent = _equip_node.GetBone(slotIndex);

		if(slotIndex != 1)//primary
		{
			if(weaponIndex == (int)GearManager.GEARMODEL.M1GARAND)//m1garand
			{
				weapon.transform.localPosition = new Vector3(-0.029f, -0.017f, 0.012f);
			}
			else
			{
				weapon.transform.localPosition = new Vector3(-0.028f, -0.015f, 0.004f);
			}
			weapon.transform.localEulerAngles = new Vector3(192.112f, -8.276f, -86.245f);	
		}
		else//slot2
		{
			weapon.transform.localPosition = new Vector3(-0.064f, -0.059f, -0.111f);
			weapon.transform.localEulerAngles = new Vector3(172.691f, 173.578f, -88.737f);
		}
	}
}
