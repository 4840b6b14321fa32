/*
 * Shows a unit's health as a row of pip images on the canvas, with one bonus pip for health above
 * the maximum and a mallet icon for stun states. Setup builds the images, and Follow moves the row
 * over a world transform whenever it is called. UpdateVisual and the stun methods only swap
 * sprites or toggle visibility.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HPBar : MonoBehaviour
{
    [SerializeField] float verticalOffset;
    [SerializeField] float horizontalOffset;
    [SerializeField] GameObject componentObject;
    List<Image> components = new List<Image>();

    Image bonusComponent;
    Image malletImage;

    [SerializeField] public Sprite fullSprite;
    [SerializeField] Sprite emptySprite;

    [SerializeField] Sprite malletSprite;
    [SerializeField] Sprite noMalletSprite;

    private int maxHealth;
    public void Setup(int maxHealth)
    {
        this.maxHealth = maxHealth;
        transform.SetParent(Main.canvas.transform, false);
        for (int i = 0; i < maxHealth; i++)
        {
            Image component = Instantiate(componentObject).GetComponent<Image>();
            component.transform.SetParent(transform);
            // Centres the row: pip i sits at horizontalOffset*(i-(maxHealth-1)/2), so with
            // maxHealth 3 and an offset of 10 the pips land at -10, 0 and 10.
            component.transform.localPosition = new Vector3(-horizontalOffset * (maxHealth / 2f - 0.5f) + horizontalOffset * i, 0,0);
            component.sprite = fullSprite;
            components.Add(component);
        }

        bonusComponent = Instantiate(componentObject).GetComponent<Image>();
        bonusComponent.transform.SetParent(transform);
        // The bonus pip takes the next slot after the last pip; the mallet below sits a further
        // three quarters of a slot along.
        bonusComponent.transform.localPosition = new Vector3(-horizontalOffset * (maxHealth / 2f - 0.5f) + horizontalOffset *  maxHealth, 0, 0);
        bonusComponent.sprite = fullSprite;
        bonusComponent.gameObject.SetActive(false);

        Image mallet = Instantiate(componentObject).GetComponent<Image>();
        mallet.transform.SetParent(transform);
        mallet.transform.localPosition = new Vector3(-horizontalOffset * (maxHealth / 2f - 0.5f) + horizontalOffset * (maxHealth+0.75f), 0, 0);
        mallet.sprite = malletSprite;
        mallet.gameObject.SetActive(false);
        malletImage = mallet;
    }

    public void Follow(Transform T)
    {
        Vector3 pos = Camera.main.WorldToScreenPoint(T.position);
        // The vertical offset is multiplied by the canvas scale factor so the gap above the unit
        // scales with the UI.
        transform.position = new Vector3(pos.x, pos.y) + new Vector3(0, verticalOffset * Main.canvas.scaleFactor, 0);
    }

    public void UpdateVisual(int currentHealth)
    {
        for (int i = 0; i < maxHealth; i++)
        {
            if (i < currentHealth)
            {
                components[i].sprite = fullSprite;
            } else
            {
                components[i].sprite = emptySprite;
            }
        }

        // A single bonus pip stands for any amount of health over the maximum.
        bonusComponent.gameObject.SetActive(currentHealth > maxHealth);
    }

    public void ShowStun()
    {
        malletImage.gameObject.SetActive(true);
        malletImage.sprite = malletSprite;
    }

    public void ShowStunRecovery()
    {
        malletImage.gameObject.SetActive(true);
        malletImage.sprite = noMalletSprite;
    }

    public void HideStun()
    {
        malletImage.gameObject.SetActive(false);
    }
}
