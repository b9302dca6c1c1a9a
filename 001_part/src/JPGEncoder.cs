using UnityEngine;

/// <summary>
/// Encodes a texture to JPEG at a quality (1-100); callers wait on isDone, then take GetBytes.
/// </summary>
public class JPGEncoder
{
    public bool isDone = false;
    byte[] bytes;

    public JPGEncoder(Texture2D texture, int quality)
    {
        bytes = texture.EncodeToJPG(quality);
        isDone = true;
    }

    public byte[] GetBytes()
    {
        return bytes;
    }
}
