/*
 * Spawns visual-effect prefabs by FXTYPE, either at once or after a delay, and draws brief
 * textured line flashes. Awake loads one prefab per enum value from Resources into m_prefFX,
 * indexed by the enum's integer value. PlayEffect instantiates from that array. QueueEffect adds
 * entries that Update counts down each frame and hands to PlayEffect when their time runs out.
 * DrawLine relies on the texture and shader that Start loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class FXManager : MonoBehaviour 
{
    /*======================================================
                     Define Constance
    ======================================================*/
	public enum FXTYPE
	{
		FX_CANNON_FIRE = 0, 
		FX_HIT_01 = 1,
		FX_EXPLOSION_01 = 2, 
		FX_EXPLOSION_02 = 3,
		FX_SPARK_01 = 4,
		FX_NUCLEAR_01 = 5,
	    FX_BULLET_NORMAL = 6,
        FX_BULLET_LOW = 7,
		FX_BULLET_MIDDLE = 8,
		FX_BIMPACT_01 = 9,
		FX_MUZZLE_01 = 10,
		FX_GLOW_01 = 11,
		FX_DECAL_01 = 12,
		FX_FLAME_01 = 13,
		FX_BLOOD_01 = 14,
		FX_BLOOD_SPLAT = 15,
        FX_GRENADE = 16,
        FX_CAPSULAS = 17, 
        FX_BUBBLE = 18,
        FX_WATER_IMPACT = 19,
        FX_WATER_MOVE = 20,
        FX_WATER_SWIM = 21,

		// MAX
		MAX	= 22,
	};

	/// <summary>
	/// One delayed spawn request: Lifetime is the remaining delay in seconds, and Angle becomes the
	/// x argument of PlayEffect.
	/// </summary>
	public class FXEntry
	{
		public FXTYPE	Type;
		public Vector3	Position;
		public Transform Parent;
		public float	Angle;
        public float    Lifetime;
	}

    static FXManager instance = null;
    public static FXManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Found once and cached; when no FXManager is active this logs and returns null,
                // so callers receive null.
                instance = FindObjectOfType((typeof(FXManager))) as FXManager;
                if (instance == null)
                {
                    Debug.Log("Could not locate a FXManager object. You have to have exactly one FXManager in the scene.");
                }
            }
            return instance;
        }
    }

    public GameObject[] m_prefFX;

    /***********************************
	 * List Management
	 **********************************/
	private List<FXEntry>	m_FXTimeList = new List<FXEntry>();

    /***********************************
     * Graphic Element ( Line / Image )
    **********************************/
    public Texture[] m_imgList;
	public Shader m_Shader;

	// Use this for initialization
	void Awake () 
	{	
		_create();

		// If all scene prefab is null, need to be load.
		m_prefFX = new GameObject[(int)FXTYPE.MAX];
		for ( FXTYPE f = FXTYPE.FX_CANNON_FIRE; f < FXTYPE.MAX; f++ )
		{
			switch ( f )
			{
			// Projectiles / Cannon Fire
			case FXTYPE.FX_CANNON_FIRE:
				m_prefFX[(int)f] = Resources.Load("FX/FX_CannonFire") as GameObject;
				break;
			case FXTYPE.FX_HIT_01:
				m_prefFX[(int)f] = Resources.Load("FX/FX_Hit_01") as GameObject;
				break;
			// Enum names and file names do not line up one to one: FX_EXPLOSION_01 loads
			// FX_Explosion_03 and FX_EXPLOSION_02 loads FX_Explosion_01.
			case FXTYPE.FX_EXPLOSION_01:
				m_prefFX[(int)f] = Resources.Load("FX/FX_Explosion_03") as GameObject;
				break;
			case FXTYPE.FX_EXPLOSION_02:
				m_prefFX[(int)f] = Resources.Load("FX/FX_Explosion_01") as GameObject;
				break;
			case FXTYPE.FX_SPARK_01:
				m_prefFX[(int)f] = Resources.Load("FX/FX_Spark_01") as GameObject;
				break;
			case FXTYPE.FX_NUCLEAR_01:
				m_prefFX[(int)f] = Resources.Load("FX/FX_Nuclear_01") as GameObject;
				break;
			case FXTYPE.FX_BULLET_NORMAL:
				m_prefFX[(int)f] = Resources.Load("FX/FX_BulletNormal") as GameObject;
				break;
			case FXTYPE.FX_BULLET_LOW:
				m_prefFX[(int)f] = Resources.Load("FX/FX_BulletLow") as GameObject;
				break;
			case FXTYPE.FX_BULLET_MIDDLE:
				m_prefFX[(int)f] = Resources.Load("FX/FX_BulletMiddle") as GameObject;
				break;
			case FXTYPE.FX_BIMPACT_01:
				m_prefFX[(int)f] = Resources.Load("FX/FX_BImpact_01") as GameObject;
				break;
			case FXTYPE.FX_MUZZLE_01:
				m_prefFX[(int)f] = Resources.Load("FX/FX_Muzzle_01") as GameObject;
				break;
			case FXTYPE.FX_GLOW_01:
				m_prefFX[(int)f] = Resources.Load("FX/FX_Glow_01") as GameObject;
				break;
			case FXTYPE.FX_DECAL_01:	
				m_prefFX[(int)f] = Resources.Load("FX/FX_Decal_01") as GameObject;
				break;
			case FXTYPE.FX_FLAME_01:
				m_prefFX[(int)f] = Resources.Load("FX/FX_Flame_01") as GameObject;
				break;
			// Here too the names differ: FX_BLOOD_01 loads FX_BloodSplat and FX_BLOOD_SPLAT loads
			// FX_SplatSpot.
			case FXTYPE.FX_BLOOD_01:
				m_prefFX[(int)f] = Resources.Load("FX/FX_BloodSplat") as GameObject;
				break;
		    case FXTYPE.FX_BLOOD_SPLAT:
				m_prefFX[(int)f] = Resources.Load("FX/FX_SplatSpot") as GameObject;
				break;
		    case FXTYPE.FX_GRENADE:
                m_prefFX[(int)f] = Resources.Load("FX/FX_Grenade") as GameObject;
				break;
            case FXTYPE.FX_CAPSULAS:
                m_prefFX[(int)f] = Resources.Load("FX/FX_Capsulas") as GameObject;
		        break;
				
		case FXTYPE.FX_BUBBLE:
                m_prefFX[(int)f] = Resources.Load("FX/FX_Bubble") as GameObject;
                break;
		case FXTYPE.FX_WATER_IMPACT:
                m_prefFX[(int)f] = Resources.Load("FX/FX_WaterImpact") as GameObject;
                break;
		case FXTYPE.FX_WATER_MOVE:
                m_prefFX[(int)f] = Resources.Load("FX/FX_WaterMove") as GameObject;
                break;
		case FXTYPE.FX_WATER_SWIM:
                m_prefFX[(int)f] = Resources.Load("FX/FX_WaterSwim") as GameObject;
                break;
			}
		}
	}

	void Start ()
	{
		// List Image
		m_imgList = new Texture[1];
        m_imgList[0] = Resources.Load("Texture/GlowCircle") as Texture; // glow_blue

		m_Shader = Resources.Load("Shaders/MobileAdditive") as Shader;
	}

	void _create()
	{
		// Attack Time FX
		m_FXTimeList.Clear ();
	}

	public GameObject GetPrefab( FXTYPE eType )
	{
		int nIndex = (int)eType;
		
		// Error
		if ( nIndex >= m_prefFX.Length )
		{
			return null;
		}
		
		return this.m_prefFX[nIndex];
	}

	/***********************************
	 * NET Function
	 **********************************/
	public void QueueEffect(FXTYPE eType, Vector3 startPos, float lifetime, float angle, Transform parent = null )
	{
		FXEntry ft = new FXEntry();
		ft.Type = eType;
		ft.Parent = parent;
		ft.Position = startPos;
		ft.Angle = angle;
        ft.Lifetime = lifetime;

		m_FXTimeList.Add( ft );
	}

	public GameObject PlayEffect(FXTYPE eType, Vector3 startPos, Transform parent = null, float x = 0.0f, float y = 0.0f, float z = 0.0f )
	{
		int nIndex = (int)eType;
		
		// Error
		if ( nIndex >= m_prefFX.Length )
		{
			return null;
		}

        GameObject go = Instantiate(m_prefFX[nIndex], startPos, Quaternion.identity) as GameObject;
        // x goes to the Y axis and y to the X axis: x = 90, y = 0 gives Euler angles (0, 90, 0), a
        // yaw turn.
        go.transform.eulerAngles = new Vector3(y, x, z);

        if (parent != null)
        {
            go.transform.parent = parent;
        }

        // Without a parent, the effect is placed under this manager's root transform.
        if (parent == null)
        {
            go.transform.parent = this.transform.root;
        }

	    switch (eType)
	    {
			case FXTYPE.FX_BULLET_LOW:
			case FXTYPE.FX_BULLET_NORMAL:
				// Bullet prefabs get this manager's root transform as user data, not the parent
				// argument.
				Damage dm = go.GetComponent<Damage>();
				if ( dm != null )
				{
					dm.SetUserData( transform.root );
				}
				break;
		}
		
		return go;
	}

	public void DrawLine( Vector3 tagPosStart, Vector3 tagPosEnd, float fEnd = 1.0f)
	{
        // The cube only hosts the LineRenderer. Its collider is destroyed and its mesh renderer
        // hidden so that only the line shows.
        GameObject lineObj = GameObject.CreatePrimitive(PrimitiveType.Cube);
        
        // Error
        if (lineObj == null)
        {
            return;
        }
        
        // Remove Collider
        BoxCollider objCollider = lineObj.GetComponent<BoxCollider>();
        if ( objCollider != null )
        {
    		Destroy( objCollider );
        }

        // Disable Resumbler
        Renderer objRender = lineObj.GetComponent<Renderer>();
        if ( objRender != null )
        {
            objRender.enabled = false;
        }

        // Error
        LineRenderer lineRenderer = lineObj.AddComponent<LineRenderer>();
        if (lineRenderer == null)
        {
            Debug.Log("null lineRenderer");
            return;
        }

        lineRenderer.SetVertexCount(2);
        lineRenderer.SetColors(Color.white, Color.white);

        // Setting
        lineRenderer.SetPosition(0, tagPosStart);
        lineRenderer.SetPosition(1, tagPosEnd);
        lineRenderer.SetWidth(fEnd, fEnd);
        
        //False Shader
        lineRenderer.material.shader = this.m_Shader;
        lineRenderer.material.mainTexture = m_imgList[0];

        // Lines are short flashes, removed 0.2 seconds after creation with their own material.
        Destroy(lineObj, 0.2f);
        Destroy(lineRenderer.material, 0.2f);
	}

	// Update is called once per frame
	void Update () 
	{	
		// Walks backwards because _updateFXTime may remove entry i, and removing it leaves the
		// lower indices still to be visited in place.
		for ( int i = m_FXTimeList.Count - 1; i >= 0; i-- )
		{
			// Update FX Time
			_updateFXTime( i );
		}
	}

	// FX List Update
	void _updateFXTime( int i )
	{
		// Counts down by frame time. At 60 fps an entry queued with 0.5 seconds spawns after about
		// 30 frames, on the first frame its Lifetime reaches 0 or below.
		m_FXTimeList[i].Lifetime -= Time.deltaTime;
		if ( m_FXTimeList[i].Lifetime <= 0.0f )
		{
			m_FXTimeList[i].Lifetime = 0.0f;
			// Angle is passed as PlayEffect's x, so it sets yaw. The entry is removed right after
			// so it plays once.
			PlayEffect( m_FXTimeList[i].Type, m_FXTimeList[i].Position, m_FXTimeList[i].Parent, m_FXTimeList[i].Angle );
			m_FXTimeList.RemoveAt( i );
		}
	}

}
