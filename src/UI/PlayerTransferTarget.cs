/*
 * Finds the enemy nearest the mouse among living, on-screen enemies and moves a screen-space
 * marker over it while the player can transfer. Main calls HighlightTarget every LateUpdate
 * through the static instance, which Awake sets before hiding the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerTransferTarget : MonoBehaviour
{
    public static PlayerTransferTarget instance;

    public ActionUnit currentHighlight;
    public static ActionUnit lastValidHighlight;
    [SerializeField] Image image;

    private void Awake()
    {
        instance = this;
        gameObject.SetActive(false);
    }

    public static ActionUnit GetNearestEnemyToHighlight()
    {
        //CHECK ALL VALID ENEMIES, returning the closest one to the mouse position
        Vector3 position = InputLibrary.GameplayMouseGroundPosition();

        ActionUnit currentClosest = null;
        foreach (ActionUnit A in Main.allEnemies) {
            // Distance is measured in 3D from each enemy's position to the mouse's ground point.
            if (!A.dead && UnitIsOnScreen(A))
            if (currentClosest == null || Vector3.Distance(A.transform.position, position) < Vector3.Distance(currentClosest.transform.position, position))
            {
                currentClosest = A;
            }
        }
        // Only a found enemy replaces lastValidHighlight, so the previous choice is kept when none
        // qualify; PlayerRing uses it as a fallback.
        if (currentClosest != null)
        {
            lastValidHighlight = currentClosest;
        }
        return currentClosest;
    }

    private static bool UnitIsOnScreen(Unit U)
    {
        Vector3 screenPoint = Camera.main.WorldToViewportPoint(U.transform.position);
        // Viewport coordinates from 0 to 1 on both axes cover the camera's view.
        return screenPoint.x >= 0 && screenPoint.x <= 1 && screenPoint.y >= 0 && screenPoint.y <= 1;
    }

    public void HighlightTarget()
    {
        currentHighlight = GetNearestEnemyToHighlight();

        if (Main.player != null && Main.player.CanTransfer() && currentHighlight != null)
        {
            // The marker is anchored at the enemy's SphereCollider centre, so each highlighted
            // enemy must have that component.
            transform.position = Camera.main.WorldToScreenPoint(currentHighlight.transform.position + currentHighlight.GetComponent<SphereCollider>().center);
            gameObject.SetActive(true);
        } else
        {
            gameObject.SetActive(false);
        }
    }

    public void ShowImage()
    {
        image.enabled = true;
    }

    public void HideImage()
    {
        image.enabled = false;
    }
}
