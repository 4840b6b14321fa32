using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Experimental.Rendering;

/** This class preps a Unity plane and turns it into a pixel addressed 2D display.
 * This allows for much quicker updating of points (~19ms to ~0.2ms) but means we have to be tricky on our end for it to display a grid.
 * That said, it's actually also less bright if set up well (can't make it quite as distracting)
 *      Therefore, we can debug with bright crazy colors, and still look fine when done
 *  
 *  Overlap with a pathing grid should be exact. Note that point positions are at the CENTER of a pixel on the UV map
 *      Pixels are at U,V with respect to the bottom left corner

 * Unfortunately, this class may still be required in some way during runtime pathing.
 * This plane exists ONLY for Debug.Everything within this class is to be attached to some GameObject **/

public class PathingDebugDisplay : MonoBehaviour
{

    [SerializeField] private Material mat;  //This script also PASSES THE EXACT MATERIAL TO USE. NO material attached

    private int xSize; //NumRows
    private int zSize; //NumCols

    private Texture2D texture;


    // Move this plane with another GameObject. In fact, move this plane to the top left of our current grid
    // Use our pathing parameters to set this Plane's new dimensions

    /******* LOTSTA CRAZY MATH TO GET DIMENSIONS OF THE PLANE TO AN EXACT SIZE (PIXEL PERFECT) ********/

    public void SetBoundingBox(int minX, int minZ, int newXSize, int newZSize)
    {
        // Width and height are in world units, one pixel per pathing point. For example, 80 points
        // give a width of 10.
        float width = newXSize * Pathing.pointDistance;
        float height = newZSize * Pathing.pointDistance;

        // The plane is centred on the grid and shifted back half a point, so each pixel centre
        // sits on a grid point. It is raised 0.01 above y 0.
        transform.position = new Vector3(minX + (width / 2f) - (Pathing.pointDistance / 2f), 0.01f, minZ + (height / 2f) - (Pathing.pointDistance / 2f));
        // Unity's built-in plane is 10 units across, hence the division by 10.
        transform.localScale = new Vector3(width / 10, 1, height / 10);
        SetSize(newXSize, newZSize);
    }

    private void SetSize(int newXSize, int newZSize)
    {
        xSize = newXSize;
        zSize = newZSize;

        // Initialize texture
        if (texture != null) Destroy(texture);
        texture = new Texture2D(xSize, zSize, DefaultFormat.LDR, TextureCreationFlags.None);
        // Point filtering keeps every pathing point as a hard-edged square.
        texture.filterMode = FilterMode.Point;
        mat.mainTexture = texture;
    }


    public void Checker()
    {

        for (int i = 0; i < xSize; i++)
        {
            for (int j = 0; j < zSize; j++)
            {
                // Alternates yellow and black at alpha 0.2.
                texture.SetPixel(i, j, new Color((i + j) % 2, (i + j) % 2, 0, 0.2f));
            }
        }
        texture.Apply();

    }


    private void UpdateColor(PathingPoint P)
    {
        Color color;
        // The first matching flag wins, in order: pink, orange, blocked, highlighted, near
        // blocked.
        if (P.pink)
            color = new Color(1, 0, 1, 0.5f);
        else if (P.orange)
            color = new Color(1, 0.57f, 0, 0.5f);
        else if (P.blocked)
            color = new Color(1, 0, 0, 0.5f);
        else if (P.highlighted)
            color = new Color(0, 1, 0, 0.5f);
        else if (P.distToBlocked <= 3)
        {
            // Maps 0..3 units to 0..0.75, e.g. 0.125 gives about 0.03.
            float x = P.distToBlocked / 4f;
            color = new Color(x, x, 1, 0.5f);
        }
        else
            color = new Color(1, 1, 1, 0.5f);   // Highly translucent

        // Writes only changed pixels. Apply is still needed to upload them.
        if (texture.GetPixel(P.i, P.j) != color)
            texture.SetPixel(P.i, P.j, color);
    }

    /// <summary>
    /// Does not apply the changes; call ApplyPointUpdates afterwards.
    /// </summary>
    public void UpdatePointColors(List<PathingPoint> points)
    {
        foreach (var p in points)
            UpdateColor(p);
    }

    public void ApplyPointUpdates()
    {
        texture.Apply();
    }


    public void UpdateAllPointColors(PathingPoint[,] grid)
    {

        for (int i = 0; i < xSize; i++)
        {
            for (int j = 0; j < zSize; j++)
            {
                UpdateColor(grid[i, j]);
            }
        }
        texture.Apply();
    }
}
