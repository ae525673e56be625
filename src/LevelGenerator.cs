using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays out three stages along the track, each a copy of the stage prefab: props and a box.
/// </summary>
public class LevelGenerator : MonoBehaviour
{
    public GameObject stagePrefab;
    public float stageLength = 50f;

    private List<GameObject> stages = new List<GameObject>();

    public void GenerateLevel()
    {
        for (int i = 0; i < 3; i++)
        {
            stages.Add(Instantiate(stagePrefab, Vector3.forward * (i * stageLength), Quaternion.identity));
        }
    }

    public void ResetLevel()
    {
        foreach (GameObject stage in stages) Destroy(stage);
        stages.Clear();
    }
}
