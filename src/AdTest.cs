using DorreMex.Framework.Ads;
using UnityEngine.UI;
using UnityEngine;
using DorreMex.Framework.Save;

/// <summary>
/// Shows the ad manager's debug status in a Text element every frame.
/// </summary>
public class AdTest : MonoBehaviour
{
    private BasePlayerProfile m_PlayerProfile;
    public Text m_Text;
    // Use this for initialization


    void Awake()
    {
        m_PlayerProfile = BasePlayerProfile.Instance;
        // Runs before AdManager reads the profile only if this Awake runs first; otherwise
        // AdManager logs an error and skips removing no-ads elements.
        m_PlayerProfile.Initialize();

    }

    // Update is called once per frame
    void Update()
    {
        
        // Rebuilt each frame, so the string allocation happens every frame.
        m_Text.text = AdManager.Instance.GetDebugInfo();
    }
}
