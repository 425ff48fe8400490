/*
 * Registers itself as the static current instance and, unless bypass is set, makes all mesh layers
 * under each child theme share the first layer's material, collected per theme in bgMaterials.
 */
using UnityEngine;

public class BgControler : MonoBehaviour
{
    public static BgControler CurrentInstance;

    [System.NonSerialized]
    public Material[] bgMaterials;

    public bool bypass;

    Transform trans;

    void Awake()
    {
        CurrentInstance = this;
        Init();
    }

    void OnDestroy()
    {
        CurrentInstance = null;
    }

    public void Init()
    {
        trans = transform;

        if (bypass) return;

        bgMaterials = new Material[trans.childCount];

        for (int i = 0; i < trans.childCount; i++)
        {
            var theme = trans.GetChild(i);

            for (int j = 0; j < theme.childCount; j++)
            {
                Transform layer = theme.GetChild(j);
                // Index i follows child order, so bgMaterials[i] is theme i's shared material; a
                // theme with no layers leaves a null entry.
                if (j == 0)
                    bgMaterials[i] = layer.GetComponent<MeshRenderer>().material;
                else
                    layer.GetComponent<MeshRenderer>().material = bgMaterials[i];
            }
        }
    }
}
