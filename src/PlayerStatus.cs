/*
 * Builds and drives a floating health bar above this object. On start it loads two dot textures
 * and a 3D-text shader from Resources, then creates two collider-less cube primitives two units
 * up, parented to this object: a black background and a green fill nested inside the background.
 * SetHealthRatio narrows the fill against the full width recorded when the bar was built. Each
 * frame the background is turned toward the camera and carries the fill with it. SetHealthRatio
 * needs Start to have run first, because hpStatus is only assigned there.
 */
using UnityEngine;

public class PlayerStatus : MonoBehaviour
{
    public Texture[] m_imgList;

    private GameObject hpStatusBG = null;
    private GameObject hpStatus = null;
    private Shader diffuseShader = null;

    void Start()
    {
        m_imgList = new Texture2D[2];
        m_imgList[0] = Resources.Load("UI/Control/ui_dot_black") as Texture;
        m_imgList[1] = Resources.Load("UI/Control/ui_dot_green") as Texture;
        // CreateFont applies this shader, so it has to be loaded before CreateHpStatus runs.
        diffuseShader = Resources.Load("Shaders/3DText") as Shader;
        CreateHpStatus();

    }

    private void CreateHpStatus()
    {
        //block
        hpStatusBG = CreateFont(transform.position + new Vector3(0f, 2f, 0f), Color.black);
        if (hpStatusBG != null)
        {
            hpStatusBG.transform.localScale = new Vector3(1.2f, 0.2f, 0.01f);
        }
        //status
        hpStatus = CreateFont(transform.position + new Vector3(0f, 2f, 0f), Color.green);
        if (hpStatus != null)
        {
            hpStatus.transform.localScale = new Vector3(1.16f, 0.16f, 0.01f);
            // Assigning parent keeps the fill's world scale, so its local scale becomes relative
            // to the background: x becomes about 1.16/1.2 ≈ 0.967, y becomes 0.8 and z becomes 1.
            hpStatus.transform.parent = hpStatusBG.transform;
            // Centres the fill on the background in x and y. The 5 units in z are scaled by the
            // background's 0.01 depth, so the fill ends up just off the background's plane.
            hpStatus.transform.localPosition = new Vector3(0,0,5);

            // Records the full-health width in the background's local units (about 0.967). Every
            // later ratio is measured against this value.
            statusValue = hpStatus.transform.localScale.x;
        }
    }

    private GameObject CreateText(Vector3 pos, Texture image)
    {
        GameObject obj = GameObject.CreatePrimitive(PrimitiveType.Cube);
        obj.name = "TankStatus";
        obj.transform.position = (transform.position + new Vector3(0f, 4f, 0f));
        BoxCollider collider = obj.GetComponent("BoxCollider") as BoxCollider;
        if (collider != null)
        {
            Destroy(collider);
        }
        obj.transform.parent = transform;
        obj.GetComponent<Renderer>().material.shader = Shader.Find("Mobile/Diffuse");
        obj.GetComponent<Renderer>().material.color = Color.red;
         obj.GetComponent<Renderer>().material.mainTexture = image;

        return obj;
    }

    private GameObject CreateFont(Vector3 pos, Color color)
    {
        GameObject obj = GameObject.CreatePrimitive(PrimitiveType.Cube);
        obj.name = "TankStatus";
        obj.transform.position = pos;
        BoxCollider collider = obj.GetComponent("BoxCollider") as BoxCollider;
        if (collider != null)
        {
            Destroy(collider);
        }
        obj.transform.parent = transform;
        obj.GetComponent<Renderer>().material.shader = diffuseShader;
        obj.GetComponent<Renderer>().material.color = color;

        return obj;
    }
    float statusValue = 0f;

    public void SetHealthRatio(float value)
    {
        // With value 0.5, len is 0.967 × 0.5 ≈ 0.483 and the x position is −(0.967 − 0.483)/2 ≈
        // −0.242. With value 0 the width is zero, and values above 1 widen the fill past full.
        float len = statusValue*value;
        hpStatus.transform.localScale = new Vector3(len , hpStatus.transform.localScale.y, hpStatus.transform.localScale.z);
        // Shifting by half the missing width keeps one end of the fill where it is at full health.
        hpStatus.transform.localPosition = new Vector3(-((statusValue - len) / 2),hpStatus.transform.localPosition.y, hpStatus.transform.localPosition.z);
    }

    // Update is called once per frame
    void Update()
    {
        // The camera is looked up by object name on every frame, and cam is null when that object
        // has no Camera component.
        Camera cam = GameObject.Find("GameCamera").GetComponent<Camera>();
        if (cam != null)
        {
            // LookAt points the background's +z axis at the camera, and the fill follows as its
            // child.
            hpStatusBG.transform.LookAt(cam.transform.position);
        }

    }
}
