/*
 * Slides a ring toward the player or, during a transfer, toward the target unit, and finishes the
 * transfer when the ring arrives.
 */
using UnityEngine;

public class PlayerRing : MonoBehaviour
{
    [SerializeField] float speed;

    public static PlayerRing instance;

    public ActionUnit transferTarget;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        
    }

    public void UpdateRingPosition()
    {
        if (Main.player == null || Main.player.Equals(null))
        {
            return;
        }
        Vector3 targetPosition = (transferTarget != null ? transferTarget.Get2DPosition() : Main.player.Get2DPosition());
        // Uses scaled time, so the ring slows along with any time slowdown.
        transform.position = Vector3.MoveTowards(transform.position, targetPosition, speed * Time.deltaTime);
        // Arriving within 0.25 units ends the transfer once and clears the target, so the ring
        // then heads back to the player.
        if (transferTarget != null && Vector3.Distance(transform.position, targetPosition) < 0.25f)
        {
            transferTarget.FinishTransfer();
            transferTarget = null;
        }
    }

    public void StartTransfer(ActionUnit newTarget)
    {
        // A null target falls back to the last highlighted enemy, which may itself be null.
        if (newTarget == null)
        {
            transferTarget = PlayerTransferTarget.lastValidHighlight;
            return;
        }
        transferTarget = newTarget;

    }
}
