/*
 * Swaps the shader on the materials of child renderers tagged Player and sets that shader's
 * properties. BUMP_SPEC uses the mobile bumped specular shader with shininess 0.8. OUTLINE uses
 * the assigned mShader with a white colour, a red outline and outline width 0.005.
 */
using UnityEngine;

public class MaterialManager : MonoBehaviour
{
    public enum SHADERTYPE
    {
        BUMP_SPEC = 0,
        OUTLINE,
        MAX
    }
    
	// Use this for initialization
	void Start ()
	{
	
	}

    public Shader mShader;

    public void ApplyShader(SHADERTYPE enumShaderType = SHADERTYPE.BUMP_SPEC)
    {
        Shader s;
        // Any value not matched, including MAX, falls back to the bumped specular shader. The
        // property switch below then sets nothing for it.
        switch (enumShaderType)
        {
            case SHADERTYPE.BUMP_SPEC:
                s = Shader.Find("Mobile/Bumped Specular");
                break;
            case SHADERTYPE.OUTLINE:
                s = mShader;
                break;
            default:
                s = Shader.Find("Mobile/Bumped Specular");
                break;
        }
        
        Renderer[] rend = gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rend)
        {
            if (r.materials == null)
                continue;
            // Only renderers tagged Player are changed; other children keep their shaders.
            if (r.tag != "Player")
                continue;

            // Renderer.materials gives this renderer its own material instances, so the edits
            // reach only this renderer. The material named spider_hair (Instance) is skipped and
            // keeps its shader.
            for (int i = 0; i < r.materials.Length; ++i)
            {
                if (r.materials[i].name == "spider_hair (Instance)")
                    continue;
                
                r.materials[i].shader = s;

                switch (enumShaderType)
                {
                    case SHADERTYPE.BUMP_SPEC:
                        r.materials[i].SetFloat("_Shininess", 0.8f);
                        break;
                    case SHADERTYPE.OUTLINE:
                        r.materials[i].SetVector("_Color", new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
                        r.materials[i].SetVector("_OutlineColor", new Vector4(1.0f, 0.0f, 0.0f, 1.0f));
                        r.materials[i].SetFloat("_Outline", 0.005f);
                        break;
                }
            }
        }
    }
}
