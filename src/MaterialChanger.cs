/*
 * Asks MaterialManager to convert materials when this object wakes.
 */
using UnityEngine;

public class MaterialChanger : MonoBehaviour
{
    private void Awake()
    {
        MaterialManager.Instance.ConvertMaterials();
    }
}
