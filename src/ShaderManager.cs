/*
 * Builds a shader list when the component starts and later swaps those shaders onto the materials
 * of child renderers. Start fills the list in SHADERTYPE order, so each enum value is its list
 * index. STANDARD takes the first material shader found under this object, or the built-in
 * specular Standard shader if none is found, and RIM loads a shader from Resources. ApplyShader
 * looks up the shader by that index and assigns it to the selected renderers' materials, adding
 * rim parameters for RIM. A call that arrives before Start has filled the list finds it too short
 * and returns without change.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShaderManager : MonoBehaviour
{
    //---------------------------------------------------------------------------------------------
    public enum SHADERTYPE
    {
        STANDARD = 0,
        RIM,
        MAX,
    }

    //---------------------------------------------------------------------------------------------
    private List<Shader> mShaderList = new List<Shader>();

    //---------------------------------------------------------------------------------------------
    void Start()
    {
        // Exactly one entry is added per value below MAX, so RIM stays at index 1 even if its
        // resource fails to load and a null is added.
        for (SHADERTYPE i = SHADERTYPE.STANDARD; i < SHADERTYPE.MAX; ++i)
        {
            switch(i)
            {
                case SHADERTYPE.STANDARD:
                    Shader pShader = GetShader();
                    if(pShader != null)
                    {
                        mShaderList.Add(pShader);
                    }
                    else
                    {
                        mShaderList.Add(Shader.Find("Standard (Specular setup)"));
                    }
                    break;
                case SHADERTYPE.RIM:
                    mShaderList.Add(Resources.Load("Shaders/RimLightBump") as Shader);
                    break;
            }
        }

        Debug.Log("ShaderManager::Start =" + mShaderList.Count);
    }

    //---------------------------------------------------------------------------------------------
    private Shader GetShader()
    {
        Renderer[] renderList = gameObject.GetComponentsInChildren<Renderer>();
        foreach(Renderer pRender in renderList)
        {
            if(pRender.materials == null) continue;

            // The loop returns on its first pass, so only the first material of the first renderer
            // with materials counts; a renderer with an empty array is passed over.
            for (int i = 0; i < pRender.materials.Length; ++i)
            {
                return pRender.materials[i].shader;
            }
        }

        return null;
    }

    //---------------------------------------------------------------------------------------------
    public void ApplyShader(SHADERTYPE nType, bool bAllRenderers = false)
    {
        Debug.Log(this + " = " + mShaderList.Count);

        int nIndex = (int)nType;

        // Only the upper bound is checked; for example RIM, value 1, proceeds when the list holds
        // 2 entries.
        if (nIndex >= mShaderList.Count)
            return;

        Shader shader = mShaderList[nIndex];

        Renderer[] renderList = gameObject.GetComponentsInChildren<Renderer>();
        Debug.Log("hingeJoints = " + renderList.Length);
        foreach (Renderer render in renderList)
        {
            if (render.materials == null)
                continue;

            bool bSet = false;
            switch(render.name)
            {
                // Only renderers with this exact name are swapped unless bAllRenderers forces every
                // child renderer.
                case "soldier_1":
					bSet = true;
                    break;

                default:
                    break;
            }

            if (bAllRenderers)
                bSet = true;

            if (bSet == false)
                continue;

            Debug.Log("joint = " + render.name);

            for (int i = 0; i < render.materials.Length; ++i)
            {
                // Materials with this instance name keep their current shader and get no rim
                // settings.
                if(render.materials[i].name == "Helmet_khaki (Instance)")
				{
					continue;
				}
				render.materials[i].shader = shader;
                // Rim parameters are written only for RIM, here an RGBA colour of (1, 1, 0, 1) and
                // a power of 3.
                if(nType == SHADERTYPE.RIM)
                {
                    render.materials[i].SetVector("_RimColor", new Vector4(1.0f, 1.0f, 0.0f,1.0f ));
                    render.materials[i].SetFloat("_RimPower", 3.0f);
                }
            }
        }
    }
}
