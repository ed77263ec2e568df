/*
 * Shows one state or action texture on a hangar area at a time. Each setter first deactivates
 * every child of both texture parents and then activates only its own texture. Calls can therefore
 * come in any order without leaving an earlier texture visible.
 */
using UnityEngine;

public class HangarArea : MonoBehaviour
{
    [SerializeField]
    private Transform actionTexturesParent;
    [SerializeField]
    private Transform buyTexture;
    [SerializeField]
    private Transform availableTexture;
    [SerializeField]
    private Transform stateTextureParent;
    [SerializeField]
    private Transform stripedTexture;
    [SerializeField]
    private Transform lockedTexture;
    [SerializeField]
    private Transform emblemIconTexture;

    public void SetStripedTexture()
    {
        DeactivateAllTextures();
        stripedTexture.gameObject.SetActive(true);
    }

    public void SetBuyTexture()
    {
        DeactivateAllTextures();
        buyTexture.gameObject.SetActive(true);
    }

    public void SetLockedTexture()
    {
        DeactivateAllTextures();
        lockedTexture.gameObject.SetActive(true);
    }

    public void SetAvailableTexture()
    {
        DeactivateAllTextures();
        availableTexture.gameObject.SetActive(true);
    }

    public void SetEmblemIconTexture()
    {
        DeactivateAllTextures();
        emblemIconTexture.gameObject.SetActive(true);
    }

    /// <summary>
    /// Clears both groups; each single-texture setter relies on this before activating its own
    /// texture.
    /// </summary>
    public void DeactivateAllTextures()
    {
        DeactivateAllStateTextures();
        DeactivateAllActionTextures();
    }

    public void DeactivateAllStateTextures()
    {
        foreach (Transform child in stateTextureParent)
        {
            child.gameObject.SetActive(false);
        }
    }

    public void DeactivateAllActionTextures()
    {
        foreach (Transform child in actionTexturesParent)
        {
            child.gameObject.SetActive(false);
        }
    }
    
}
