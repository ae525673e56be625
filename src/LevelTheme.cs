using UnityEngine;

/// <summary>
/// Colours the level. Each new theme is the next colour of the list, in turn.
/// </summary>
public class LevelTheme : MonoBehaviour
{
    public Material levelMaterial;
    public Color[] colors;

    private int current = 0;

    public void NewTheme()
    {
        current = (current + 1) % colors.Length;
        levelMaterial.color = colors[current];
    }
}
