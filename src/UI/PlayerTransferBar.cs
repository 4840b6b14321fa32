/*
 * Draws the transfer charge bar. Its frame switches between on and off sprites depending on
 * whether the player can transfer to a highlighted enemy, and a row of front images shows the
 * current charge. The static instance is set in Initialize, called by the owning UI page, rather
 * than in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerTransferBar : MonoBehaviour
{
    public static PlayerTransferBar instance;
    [SerializeField] Image barImage;
    [SerializeField] Image[] backingImages;
    [SerializeField] Image[] frontImages;
    Sprite[] sprites = new Sprite[4];

    [SerializeField] Sprite barOffSprite;
    [SerializeField] Sprite barOnSprite;
    [SerializeField] Sprite backingOffSprite;
    [SerializeField] Sprite backingOnSprite;
    [SerializeField] Sprite hpSprite;

    public void Initialize()
    {
        instance = this;
    }

    public void UpdateColor()
    {
        if (PlayerTransferTarget.instance == null)
        {
            return;
        }
        if (Main.player.CanTransfer() && PlayerTransferTarget.instance.currentHighlight != null)
        {
            // Sprites are reassigned only when the state changes, not every frame.
            if (barImage.sprite != barOnSprite)
            {
                barImage.sprite = barOnSprite;
                for (int i = 0; i < backingImages.Length; i++)
                {
                    backingImages[i].sprite = backingOnSprite;
                }
            }
        }
        else
        {
            if (barImage.sprite != barOffSprite)
            {
                barImage.sprite = barOffSprite;
                for (int i = 0; i < backingImages.Length; i++)
                {
                    backingImages[i].sprite = backingOffSprite;
                }
            }
        }
    }

    public void SetSprite(int charge, int damage, Sprite sprite)
    {
        // Recolours up to damage images counting down from the charge level. For example, charge 5
        // with damage 2 sets front images 4 and 3; the loop never goes below index 0.
        damage = Mathf.Min(damage, frontImages.Length);
        for (int i = charge; i > Mathf.Max(charge - damage, 0); i--) {
            frontImages[i-1].sprite = sprite;
        }
    }

    public void UpdateVisual(int charge)
    {
        for (int i = 0; i < charge; i++)
        {
            frontImages[i].gameObject.SetActive(true);
        }

        for (int i = charge; i < frontImages.Length; i++)
        {
            frontImages[i].gameObject.SetActive(false);
        }
    }
}
