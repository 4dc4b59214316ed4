/*
 * Shows the current character's two equipped weapons on an EquipNode's bones, using a pool of
 * weapon models kept under this object. Start builds the pool with Setup, then ResetSlot reads the
 * slot contents from UserData into _curr_weapon, where 100 marks an empty slot. UpdateWeaponAll
 * hides every model and attaches the chosen ones to their bones. When both slots hold the same
 * weapon index, slot 1 gets a separately instantiated copy in _weapon. The EquipNode comes from
 * the public field or from MakeWeaponNode, and the renderers that DisplayWeapon touches are moved
 * to the UI layer.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponNode : MonoBehaviour {
	/// <summary>
	/// Can be assigned in the Inspector or through MakeWeaponNode; while it is null, AttachWeapon
	/// and the shared-weapon branch place nothing.
	/// </summary>
	public EquipNode m_EquipNode = null;

	/// <summary>
	/// Copy for slot 1 when it repeats slot 0's weapon, because a pooled model can hang from only
	/// one bone.
	/// </summary>
	private GameObject _weapon;

	/// <summary>
	/// Position i holds the instance for weapon index i, as filled by Setup.
	/// </summary>
	private List<GameObject> _weapon_model = new List<GameObject>();
	/// <summary>
	/// Two slot entries after ResetSlot; UpdateWeaponAll skips any entry equal to 100.
	/// </summary>
	private List<int> _curr_weapon= new List<int>();

	void Start () {
		// The order matters: the pool must exist before ResetSlot hides its models and attaches
		// the chosen ones.
		Setup();
		ResetSlot();
	}

	public void ResetSlot()
	{
		_curr_weapon.Clear();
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
		Debug.Log ("ResetSlot !! " + MatchSession.inst.GetCurrentCharacter());
		UserData.ItemSlotEntry slot1 = UserData.Instance.ItemSlotInfo(MatchSession.inst.GetCurrentCharacter(), 0);
		int curr_weapon_size = 0;
		// Count minus one is used as the weapon index, so a Count of 1 selects index 0.
		if(slot1 != null && slot1.Count > 0)
		{
			Debug.Log ("slot1.index = " + slot1.Count);
			SetCurrWeaponIndex(0, slot1.Count - 1);
			curr_weapon_size++;
		}

		UserData.ItemSlotEntry slot2 = UserData.Instance.ItemSlotInfo(MatchSession.inst.GetCurrentCharacter(), 1);
		// A null slot2 keeps slot 1 at its previous value, while an existing but empty slot2 sets
		// it to 100.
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
		
		// Only slot 0 falls back to index 0 here; slot 1 keeps its value, which is 100 when the
		// call comes from ResetSlot.
		if(curr_weapon_size == 0)
		{
			SetCurrWeaponIndex(0, 0);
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
		// Resources path per weapon index; unmatched indices, including 100, load the M1Garand
		// prefab.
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
		for(int i = 0; i < GameData.Instance.GetWeaponCount(); i++)
		{
			string model_str = GetWeaponModelString(i);
			GameObject model = Instantiate(Resources.Load(model_str)) as GameObject;
			_weapon_model.Add(model);
			// Keeps the pool under this object until AttachWeapon reparents a model to a bone.
			model.transform.parent = gameObject.transform;
		}
	}

	public void MakeWeaponNode(GameObject node)
	{
		if(node == null)
		{
			return;
		}
		// A null node leaves m_EquipNode unchanged.
		m_EquipNode = node.GetComponent<EquipNode>();
	}
	
	void DisplayWeapon(int weaponIndex, bool visible)
	{
		if(weaponIndex >= _weapon_model.Count)
		{
			return;
		}
		Renderer[] renderers = _weapon_model[weaponIndex].GetComponentsInChildren<Renderer>();
		
		foreach(Renderer renderer in renderers)
		{
			renderer.enabled = visible;
			// The layer is set on both hide and show, so every pooled renderer ends up on the UI
			// layer after ResetSlot. The copy from MakeWeapon never passes through here and keeps
			// its prefab's layer.
			renderer.gameObject.layer = LayerMask.NameToLayer("UI");
		}
	}
	
	public void SetCurrWeaponIndex(int SlotIndex, int weaponIndex)
	{
		// Slot indices past the list are ignored, including every call made before ResetSlot adds
		// the two entries.
		if(SlotIndex >= _curr_weapon.Count)
		{
			return;
		}
		_curr_weapon[SlotIndex] = weaponIndex;
	}
	
	public void UpdateWeaponAll()
	{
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
				// When the indices are equal, a new instance is created and placed with the
				// SetTransformBySniper offsets.
				if(_curr_weapon[0] == _curr_weapon[slot])
				{
					// As in AttachWeapon, without an EquipNode no copy is made or placed.
					if(m_EquipNode == null)
					{
						continue;
					}
					MakeWeapon(index);
					SetTransformBySniper(_weapon, 1, index);
				}
				else
				{
					// Removes any leftover copy before the pooled model moves to the slot 1 bone.
					DetachWeapon();
					AttachWeapon(slot, index);
				}
			}
		}
	}
	
	public void AttachWeapon(int slotIndex, int weaponIndex)
	{
		if(m_EquipNode == null)
		{
			return;
		}
		
		if(weaponIndex >= _weapon_model.Count)
		{
			return;
		}
		
		// Only renderers are enabled; the pooled object itself is never deactivated or
		// reactivated.
		DisplayWeapon(weaponIndex, true);
		
		SetTransform(_weapon_model[weaponIndex], slotIndex, weaponIndex);
	}
	
	void MakeWeapon(int weaponIndex)
	{
		DetachWeapon();
		
		string model_str = GetWeaponModelString(weaponIndex);
		
		// Unlike the pooled models, the copy is not parented to this object; SetTransformBySniper
		// parents it to the bone right after.
		_weapon = Instantiate(Resources.Load(model_str)) as GameObject;
		
		Debug.Log ("MakeWeapon = " + _weapon.name);
	}
	
	void SetTransform(GameObject weapon, int slotIndex, int weaponIndex)
	{
		// The slot 0 position depends on whether the weapon is the M1Garand, with one rotation for
		// both; slot 1 uses a single pose for every weapon.
		weapon.transform.parent = m_EquipNode.GetBone(slotIndex);

		if(slotIndex != 1)//primary
		{
			if(weaponIndex == (int)GearManager.GEARMODEL.M1GARAND)//m1garand
			{
				weapon.transform.localPosition = new Vector3(-0.113f, -0.017f, 0.028f);
			}
			else//default
			{
				weapon.transform.localPosition = new Vector3(0.005f, -0.001f, -0.001f);
			}

			weapon.transform.localEulerAngles = new Vector3(174.659f, -4.854f, -73.045f);
		}
		else//slot2
		{
			weapon.transform.localPosition = new Vector3(-0.223f, -0.084f, -0.308f);
			weapon.transform.localEulerAngles = new Vector3(172.691f, 173.578f, -88.737f);
		}
	}

	void SetTransformBySniper(GameObject weapon, int slotIndex, int weaponIndex)
	{
		Debug.Log("UpdateTransformBySniper = " + slotIndex);
		// Matches WeaponManager's version of this method except for the M1Garand primary position.
		weapon.transform.parent = m_EquipNode.GetBone(slotIndex);

		if(slotIndex != 1)//primary
		{
			if(weaponIndex == (int)GearManager.GEARMODEL.M1GARAND)//m1garand
			{
				weapon.transform.localPosition = new Vector3(-0.032f, -0.022f, 0.035f);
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
