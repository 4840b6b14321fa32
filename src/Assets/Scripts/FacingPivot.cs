using UnityEngine;

public class FacingPivot : MonoBehaviour
{

    /// <summary>
    /// Signed turn speed in degrees per second; the sign matches the turn direction given by
    /// SignedAngle.
    /// </summary>
    private float currentSpeed;
    private float currentAngle;

    private Vector3 targetDirection = Vector3.forward;

    [SerializeField]
    private float acceleration = 1;
    [SerializeField]
    private float maxSpeed = 10;

    /// <summary>
    /// Both cutoffs are in degrees.
    /// </summary>
    private float angleCutoff = 1;
    private float softAngleCutoff = 10;

    [SerializeField]
    private bool debug;

    private void Start()
    {

    }

    /// <summary>
    /// Turns toward targetDirection by accelerating a signed speed. Once slow and within
    /// softAngleCutoff, the angle is rebuilt from the target angle instead. It lands on the target,
    /// or, while speed is still at least threshold or the gap exceeds angleCutoff, moves from the
    /// present facing by at most maxSpeed / 10 * deltaTime degrees.
    /// </summary>
    private void Update()
    {

        if (debug)
        {
            Debug.Log("Transform rotation before: " + this.transform.rotation.eulerAngles);
        }

        // Determines the thresholds of angles/speed
        float threshold = this.maxSpeed * 5 * Time.deltaTime;
        // With maxSpeed 10 and deltaTime 0.02, threshold is 1 and minSpeed is 4.
        float minSpeed = this.maxSpeed * 20 * Time.deltaTime;

        // This is the angle we need to rotate from our current position, clockwise (a positive value) or counterclockwise (a negative value)
        float angleToTarget = Vector3.SignedAngle(this.transform.forward, this.targetDirection, Vector3.up);

        // If we are not yet within the cutoff angle, then accelerate towards the target
        if (Mathf.Abs(angleToTarget) >= this.angleCutoff)
        {
            // We always want to accelerate (but if we are already rotating the opposite way, then accelerate faster)
            float acceleration = this.acceleration * Time.deltaTime * Mathf.Sign(angleToTarget) * (Mathf.Sign(angleToTarget) == Mathf.Sign(this.currentSpeed) || this.currentSpeed == 0 ? 1 : 4);

            // If we're not moving, then start moving
            if (this.currentSpeed == 0)
            {
                // From rest the speed takes the target's sign. While spinning, the clamp floor of
                // 0 means a push against the spin, four times stronger, only brakes to zero. The
                // turn then restarts from rest on a later frame.
                this.currentSpeed += acceleration;

                // But we cap at maxSpeed
                this.currentSpeed = Mathf.Sign(this.currentSpeed) * Mathf.Min(Mathf.Abs(this.currentSpeed), this.maxSpeed);
            }
            else
            {
                // Otherwise, we clamp only if it's in the same direction
                this.currentSpeed = Mathf.Sign(this.currentSpeed) * Mathf.Clamp(Mathf.Sign(this.currentSpeed) * (this.currentSpeed + acceleration), 0, this.maxSpeed);
            }

        }

        // If we are within a certain speed threshold and within a certain angle threshold, then make a check
        if (Mathf.Abs(this.currentSpeed) < minSpeed && Mathf.Abs(angleToTarget) < this.softAngleCutoff)
        {
            // This is the angle to the target, assuming we originally had facing the world forward.
            this.currentAngle = (Vector3.SignedAngle(Vector3.forward, this.targetDirection, Vector3.up) + 360) % 360;

            // If the speed is at least the threshold, OR if we are not within the cutoff angle
            if (Mathf.Abs(this.currentSpeed) >= threshold || Mathf.Abs(angleToTarget) > this.angleCutoff)
            {
                // Then we step the angle back towards the current facing, depending on which way the target lies
                this.currentAngle -= Mathf.Sign(angleToTarget) * Mathf.Max(0f, Mathf.Abs(angleToTarget) - this.maxSpeed / 10 * Time.deltaTime);
            }

        }
        else
        {
            // Otherwise, we are rotating normally.
            this.currentAngle += this.currentSpeed * Time.deltaTime;
        }

        // Apply the angle to the current rotation.    
        this.transform.rotation = GetRotationFromAngle(this.currentAngle);

        if (debug)
        {
            Debug.Log("transform rotation after: " + this.transform.rotation.eulerAngles);
        }
    }
    public void SetTargetDirection(Vector3 newTarget)
    {
        if (debug)
        {
            Debug.Log("SetTargetDirection to: " + newTarget);
        }
        // Only stored here; Update turns toward it over the following frames.
        this.targetDirection = newTarget;
    }

    // Returns the rotation based on the inner rotation of the parent and the desired angle, relative to the up axis of the parent.
    private Quaternion GetRotationFromAngle(float angle)
    {

        if (debug)
        {
            Debug.Log("Parent rotation: " + this.transform.parent.rotation.ToString());
        }

        // This is the axis that we're rotating around it
        Vector3 axis = this.transform.parent.rotation * Vector3.up;

        if (debug)
        {
            Debug.Log("New up: " + axis);
        }

        // Make the perpendicular projection
        Vector3 newProjection = (Vector3.forward - axis * Vector3.Dot(Vector3.forward, axis)).normalized;

        // The angle is measured from world forward projected onto the plane around the parent's
        // up. If the parent's up is parallel to world forward, that projection is zero.
        Vector3 newForward = Quaternion.AngleAxis(angle, axis) * newProjection;

        if (debug)
        {
            Debug.Log("New forward: " + newForward);
        }

        // The parent's up is the up hint, so the pivot stays upright relative to its parent.
        return Quaternion.LookRotation(newForward, axis);
    }

}
