/*
 * Clones the renderer's main texture at startup, points the renderer at the clone, writes a
 * red–green gradient into part of its raw data and uploads it. The clone is destroyed with the
 * component.
 */
using UnityEngine;

public class TextureTest : MonoBehaviour
{
    [SerializeField]
    MeshRenderer mr;
    Texture2D texture;
    static int topDimension = 32;
    // Use this for initialization
    void Start()
    {
        texture = (Texture2D)Instantiate(mr.sharedMaterial.mainTexture);
        Debug.Log(texture.name);
        Debug.Log(texture.format);
        Debug.Log(texture.mipmapCount);
        MaterialPropertyBlock mpb = new MaterialPropertyBlock();
        mr.GetPropertyBlock(mpb);
        mpb.SetTexture("_MainTex", texture);
        mr.SetPropertyBlock(mpb);
        Unity.Collections.NativeArray<Color32> data = texture.GetRawTextureData<Color32>();
        Debug.Log(64 * 64);
        Debug.Log(data.Length);
        for (int x = 0; x < topDimension; x++)
        {
            for (int y = 0; y < topDimension; y++)
            {
                data[GetIndex(x, y)] = new Color((float)x / topDimension, (float)y / topDimension, 0, 1);
            }
        }
        texture.Apply();
    }


    int GetIndex(int x, int y)
    {
        // Computes (y + 32) × 64 + x, so (0, 0) maps to index 2048.
        return ((y + topDimension) * topDimension * 2) + x;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {
        // Frees the clone made in Start.
        Destroy(texture);
    }
}
