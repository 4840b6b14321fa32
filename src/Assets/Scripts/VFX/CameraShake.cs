using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public static CameraShake instance;

    Vector3 velocity = Vector3.zero;
    [SerializeField]
    float damping = 0.8f;
    [SerializeField]
    float tension;

    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // A spring pulling the local position back toward zero, with tension as its stiffness.
        velocity -= transform.localPosition * tension * Time.deltaTime;
        // Raising damping to the power of deltaTime keeps the decay frame-rate independent. With
        // 0.8, the speed keeps 80% per second apart from the spring.
        velocity *= Mathf.Pow(damping, Time.deltaTime);
        transform.localPosition += velocity * Time.deltaTime;
    }

    public void AddForce(Vector3 force)
    {
        // Changes velocity instantly, with no time or mass scaling.
        velocity += force;
    }
}
