using UnityEngine;

/// <summary>
/// Sets "_<position>Tex" and "_<position>Color" on the material of every renderer under the avatar,
/// hidden ones too, and the pupil's tiling and offset.
/// </summary>
public class ColorChanger : MonoBehaviour
{
    public void ApplyTexture(EquipPosition pos, Texture texture)
    {
        foreach (Renderer ren in GetComponentsInChildren<Renderer>(true))
        {
            ren.material.SetTexture("_" + pos + "Tex", texture);
        }
    }

    public void ApplyColor(EquipPosition pos, Color color)
    {
        foreach (Renderer ren in GetComponentsInChildren<Renderer>(true))
        {
            ren.material.SetColor("_" + pos + "Color", color);
        }
    }

    public void ApplyEyeSight(float tiling_x, float tiling_y, float offset_x, float offset_y)
    {
        Material pupil = GetComponent<ModelHandler>().basePupil.GetComponent<Renderer>().material;
        pupil.mainTextureScale = new Vector2(tiling_x, tiling_y);
        pupil.mainTextureOffset = new Vector2(offset_x, offset_y);
    }
}
