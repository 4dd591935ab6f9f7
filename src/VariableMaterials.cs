/*
 * Puts one material from Materials on every listed renderer. The GUI scene uses the first
 * material; other scenes choose by the current campaign from LoadInScenes. A negative campaign
 * leaves the renderers untouched.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel;

public class VariableMaterials : MonoBehaviour
{
    public Material[] Materials;
    public Renderer[] Renderers;

    // Use this for initialization
    void Start()
    {
        if (SceneManager.GetActiveScene().name == "GUI")
        {
            SetMaterials(0);
        }
        else
        {
            var campaign = LoadInScenes.Instance.CurrentCampaign;
            if (campaign >= 0)
            {
                int index = 0;

                // Campaigns 1 and 4 map to index 2, campaign 2 to 0 and campaign 3 to 1; any other
                // non-negative value, including 0, keeps index 0.
                switch (campaign)
                {
                    case 1:
                        index = 2;
                        break;
                    case 2:
                        index = 0;
                        break;
                    case 3:
                        index = 1;
                        break;
                    case 4:
                        index = 2;
                        break;
                }

                SetMaterials(index);
            }
        }
    }

    /// <summary>
    /// Index must be a valid position in Materials; each renderer receives the same chosen
    /// material.
    /// </summary>
    public void SetMaterials(int index)
    {
        Material material = Materials[index];
        for (int i = 0; i < Renderers.Length; i++)
        {
            Renderers[i].material = material;
        }
    }
}
