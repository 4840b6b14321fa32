/*
 * Keeps the camera orbiting and trailing the player. A horizontal offset rotates toward a target
 * direction, and the camera position eases toward the player's ground position plus that offset.
 * Pressing Left Shift snaps the target direction to one of eight directions chosen from the mouse.
 * Main calls UpdateCameraPosition every LateUpdate, and both motions use unscaled time so they
 * keep working while time is slowed.
 */
using UnityEngine;

public class CameraFollowPlayer : OffsetBasedCamera
{
    
    public static CameraFollowPlayer instance;
    [SerializeField] private float acceleration;

    [SerializeField] private float rotationAcceleration;
    [SerializeField] private float rotationMaxSpeed;
    [SerializeField] private float minimumSpeed;

	private float speed;
    private Vector3 rotatedOffset;
	private Vector3 targetDirection = new Vector3(-1f, 0, -1f).normalized;
	/// <summary>
	/// Four diagonals and four axes, all of unit length, that the target direction can snap to.
	/// </summary>
	private Vector3[] standardVectors = new Vector3[] { 
		new Vector3(1f,0,1f).normalized,
		new Vector3(1f,0,-1f).normalized,
		new Vector3(-1f,0,1f).normalized,
		new Vector3(-1f,0,-1f).normalized,
		new Vector3(1f,0,0),
		new Vector3(-1f,0,0),
		new Vector3(0,0,1f),
		new Vector3(0,0,-1f)
	};


    private void Awake()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {            
        if (Main.levelInPlay != null && Input.GetKeyDown(KeyCode.LeftShift)) {
            Vector3 input = (InputLibrary.GameplayMouseGroundPosition() - Main.player.Get2DPosition());
            Vector3 fixedViewVector = input.normalized;
            // When the mouse is almost on the player there is no usable direction, so the default
            // diagonal is restored instead.
            if (input.magnitude < 0.1f) {
                ResetTargetDirection();
                return;
            }
            // The loop picks the vector with the smallest dot product, the one most opposite the
            // mouse direction, so the offset swings to the side of the player away from the
            // cursor. For example, a mouse toward +x selects (-1,0,0).
            Vector3 newDirection = standardVectors[0];

            for (int i = 1; i < standardVectors.Length; i++) {
                if (Vector3.Dot(fixedViewVector, standardVectors[i]) < Vector3.Dot(fixedViewVector, newDirection)) {
                    newDirection = standardVectors[i];
                }
            }
            targetDirection = newDirection.normalized;
        }
    }

    public void ResetTargetDirection() {
        targetDirection = new Vector3(-1f, 0, -1f).normalized;
    }

	public override void InitializeOffset()
	{
		base.InitializeOffset();
		rotatedOffset = offset;
	}

	public void UpdateCameraPosition()
    {
        if (Main.player == null)
        {
            return;
        }
        //rotate rotatedOffset first
        float angleToTarget = Vector3.SignedAngle(new Vector3(rotatedOffset.x, 0, rotatedOffset.z).normalized, targetDirection, Vector3.up);
		if (Mathf.Abs(angleToTarget) > 180) {
			angleToTarget += -Mathf.Sign(angleToTarget)*360;
		}
		// The step cap is proportional to the remaining angle, so rotation slows as it closes in.
		// For example, 90 degrees left with rotationAcceleration 5 and rotationMaxSpeed 10 gives
		// 90 degrees per second, and the Min below keeps the step from overshooting.
		float maxSpeed = 2 * rotationAcceleration * angleToTarget / rotationMaxSpeed;

		Vector3 oldOffset = rotatedOffset;
        rotatedOffset = Quaternion.Euler(0, Mathf.Sign(angleToTarget) * Mathf.Min(Mathf.Abs(angleToTarget), Mathf.Abs(maxSpeed)* Time.unscaledDeltaTime), 0) * rotatedOffset;
        // Shifting the camera by the change in offset makes it swing around the player instead of
        // lagging behind the rotation.
        transform.position += (rotatedOffset - oldOffset);
        transform.rotation = Quaternion.LookRotation(-rotatedOffset.normalized, Vector3.up);

        Vector3 targetPosition = new Vector3(Main.player.transform.position.x,0, Main.player.transform.position.z) + rotatedOffset;
        // Follow speed grows with the distance to the target and shrinks as the player's speed
        // value grows; player.speed must be non-zero.
        speed = (2 * acceleration * Vector3.Distance(transform.position, targetPosition)) / Main.player.speed;

		if (Main.player != null && !Main.player.Equals(null))
			transform.position = Vector3.MoveTowards(transform.position, targetPosition, speed * Time.unscaledDeltaTime);
     }
}
