using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A sum of sine waves travelling over the ground plane (x, z), such as the water's surface.
/// </summary>
public class Sinusoid
{
    private Vector2[] axes;          // direction each wave travels in
    private float[] wavelengths;
    private float[] phases;          // how far each wave has travelled along its axis
    private float speed;
    private bool normalized;

    /// <param name="waveCount">number of waves summed</param>
    /// <param name="wavelengths">wavelengths the waves take in turn</param>
    /// <param name="randomAxes">waves travel in random directions, else evenly spread around the circle</param>
    /// <param name="speed">how fast the waves travel, in units a second</param>
    /// <param name="normalized">Sample divides the sum by the number of waves, so it stays within -1 and 1</param>
    public Sinusoid(int waveCount, List<float> wavelengths, bool randomAxes, float speed, bool normalized)
    {
        axes = new Vector2[waveCount];
        this.wavelengths = new float[waveCount];
        phases = new float[waveCount];
        for (int i = 0; i < waveCount; i++)
        {
            // Evenly spread axes with 4 waves point at 0, 90, 180 and 270 degrees.
            float angle = randomAxes ? Random.Range(0f, 2 * Mathf.PI) : 2 * Mathf.PI * i / waveCount;
            axes[i] = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
            // Wavelengths repeat when there are fewer of them than waves: 5 waves from wavelengths
            // a and b take a, b, a, b, a. An empty list throws.
            this.wavelengths[i] = wavelengths[i % wavelengths.Count];
            // A random phase per wave keeps the waves from all starting at a crest together.
            phases[i] = Random.Range(0f, this.wavelengths[i]);
        }
        this.speed = speed;
        this.normalized = normalized;
    }

    // Moves each wave along its axis by the time since the last frame.
    public void UpdateAxes()
    {
        for (int i = 0; i < phases.Length; i++)
        {
            // The phase wraps at one wavelength. That leaves the sine unchanged and keeps the
            // float small.
            phases[i] = (phases[i] + speed * Time.deltaTime) % wavelengths[i];
        }
    }

    public float Sample(float x, float z)
    {
        float sum = 0;
        for (int i = 0; i < axes.Length; i++)
        {
            float distance = axes[i].x * x + axes[i].y * z - phases[i];
            sum += Mathf.Sin(2 * Mathf.PI * distance / wavelengths[i]);
        }
        return normalized ? sum / axes.Length : sum;
    }
}
