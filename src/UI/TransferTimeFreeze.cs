/*
 * Fades a tinted overlay in and slows time to a stop for transfer mode, then fades the overlay
 * out, restores normal speed and switches itself off. Main calls SlowDown and SpeedUp, and Update
 * does the gradual work in unscaled time, since scaled time stops.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransferTimeFreeze : MonoBehaviour
{
    public static TransferTimeFreeze instance;
    [SerializeField] float maxAlpha = 0.25f;
    [SerializeField] float transitionSpeed = 0.25f;
    [SerializeField] Image image;
    float alpha;

    private bool changeTime = true;
    public bool slowing = false;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // If time is already slowed when the scene starts, this component leaves the time scale
        // alone and only fades the overlay.
        if (Time.timeScale < 1)
        {
            changeTime = false;
        }
    }

    public void SlowDown()
    {
        alpha = 0;
        image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
        slowing = true;
    }

    public void SpeedUp()
    {
        slowing = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (Main.levelInPlay == null)
        {
            return;
        }
        if (slowing)
        {
            if (alpha < maxAlpha)
            {
                // Alpha rises at transitionSpeed/maxAlpha per second, so with the defaults it
                // reaches 0.25 in a quarter of a second, while the time scale falls at 0.25 per
                // second and reaches zero after four.
                alpha = Mathf.Min(maxAlpha, alpha + ((transitionSpeed/ maxAlpha) * Time.unscaledDeltaTime));
                image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
            }

            if (Time.timeScale > 0 && changeTime)
            {
				Time.timeScale = Mathf.Max(Time.timeScale - transitionSpeed * Time.unscaledDeltaTime, 0);
			}
        }
        else
        {
            if (alpha > 0)
            {
                alpha = Mathf.Max(0, alpha - ((transitionSpeed / maxAlpha) * Time.unscaledDeltaTime));
                image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
                // Returning here means time speeds up only after the overlay has fully faded.
                return;
            } else if (Time.timeScale < 1 && changeTime)
            {
				Time.timeScale = Mathf.Min(1, Time.timeScale + transitionSpeed * Time.unscaledDeltaTime);
			}
            else
            {
                gameObject.SetActive(false);
            }
            
        }
    }

}
