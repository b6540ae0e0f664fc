/*
 * Holds a skybox material and sunlight, ambient and fog colors; nothing here applies them.
 */
using UnityEngine;

public class EnvironmentSettings : MonoBehaviour
{
    public Material skyboxMaterial;
    public Color sunlightColor;
    public Color ambientColor;
    public Color fogColor;
}
