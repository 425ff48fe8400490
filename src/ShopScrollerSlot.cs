/*
 * Builds one shop scroller slot: a rarity-colored background, a copy of the item's prefab scaled
 * to one unit, and, for locked items, a ring of part wedges under a spoke cover. Initialize must
 * run first, because the other methods read the item it stores; it creates the part icons before
 * UpdatePartIcons fills them. Meshes come from ShopSlotMeshBuilder by rarity, and both materials
 * are static, so every slot shares them.
 */
using System;
using UnityEngine;

public class ShopScrollerSlot : MonoBehaviour
{
    public const float SpaceBetweenSlots = 2f;
    /// <summary>
    /// Z offsets keep the slot's layers apart: background +2.2, unlocked parts +2, locked parts -2,
    /// cover -2.05.
    /// </summary>
    private const float UnlockedPartDepth = +2f;
    private const float LockedPartDepth = -2f;

    private static Material _sharedPartMaterial;
    private static Material _sharedUnlitMaterial;

    private GameObject previewObject;
    private CosmeticItem item;
    private Vector3 baseEulerRotation;
    private LTDescr rotationHandle;

    private MeshFilter[] partMeshes;
    private MeshFilter coverMesh;

    /// <summary>
    /// Read from Shop.Instance on first access, then shared by all slots.
    /// </summary>
    private static Material SharedPartMaterial
    {
        get
        {
            if (_sharedPartMaterial == null) _sharedPartMaterial = Shop.Instance.previewPartMaterial;
            return _sharedPartMaterial;
        }
    }

    private static Material SharedUnlitMaterial
    {
        get
        {
            if (_sharedUnlitMaterial == null) _sharedUnlitMaterial = Shop.Instance.previewUnlitMaterial;
            return _sharedUnlitMaterial;
        }
    }

    /// <summary>
    /// Looked up from the item's id in the shop's ball or hat list; -1 marks a dummy slot.
    /// </summary>
    public int Index { get; private set; }

    public CosmeticItem Item => item;

    public void Initialize(CosmeticItem slotItem)
    {
        item = slotItem;
        
        switch (slotItem.itemType)
        {
            case CosmeticItem.ItemType.Ball:
                Index = Shop.Instance.GetBallIndexFromId(item.id);
                break;
            case CosmeticItem.ItemType.Hat:
                Index = Shop.Instance.GetHatIndexFromId(item.id);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        SetBackground();
        PreparePartIcons();

        previewObject = Instantiate(slotItem.prefab, transform);
        Utils.SetLayerRecursive(previewObject.transform, gameObject.layer);

        // Normalize the model size
        ScaleAndPlaceItem();

        UpdatePartIcons();

        // Saved so SetFocus can turn the preview back to it.
        baseEulerRotation = previewObject.transform.eulerAngles;
    }

    public void InitializeAsDummy(CosmeticItem.Rarity rarity, float width)
    {
        // A dummy has only a background; item stays null, so a dummy must not be focused or
        // updated.
        Index = -1;

        var bg = transform.Find("bg").GetComponent<MeshFilter>();
        bg.transform.localScale = new Vector3(width, SpaceBetweenSlots, SpaceBetweenSlots);
        bg.sharedMesh = ShopSlotMeshBuilder.GetSlotBase(rarity);
    }

    private void ScaleAndPlaceItem()
    {
        var itemMesh = previewObject.GetComponentInChildren<MeshFilter>();
        if (itemMesh == null) return;

        // Scaling by one over the largest axis makes that axis one unit long: bounds 4 × 2 × 1
        // give 0.25. The model then moves down by its bounds' z center times the scale, so a z
        // center of 2 gives 0.5.
        var itemBounds = itemMesh.sharedMesh.bounds;
        var boundsSize = itemBounds.size;
        var maxAxis = Mathf.Max(Mathf.Max(boundsSize.x, boundsSize.y), boundsSize.z);
        var scale = 1f / maxAxis;
        previewObject.transform.localScale = Vector3.one * scale;
        previewObject.transform.Translate(Vector3.down * itemBounds.center.z * scale);
    }

    private void PreparePartIcons()
    {
        if (item.IsUnlocked) return;

        var parts = item.NeededParts;
        partMeshes = new MeshFilter[parts];

        var partsParentTrans = new GameObject("Parts").transform;
        partsParentTrans.parent = transform;
        Utils.ResetTransform(partsParentTrans);

        // Each icon turns one wedge angle further than the last: 4 parts give 0, -90, -180 and
        // -270 degrees about Z, which tiles a full circle.
        var partAngle = 360f / parts;

        for (var i = 0; i < parts; i++)
        {
            var go = new GameObject("PartIcon") { layer = LayerMask.NameToLayer("ShopOrtho") };
            go.transform.parent = partsParentTrans;
            Utils.ResetTransform(go.transform);
            go.transform.localScale = Vector3.one * 0.8f * SpaceBetweenSlots;

            var mf = go.AddComponent<MeshFilter>();
            Utils.AddMeshRenderer(go, SharedPartMaterial);
            partMeshes[i] = mf;

            go.transform.eulerAngles = new Vector3(0, 0, -partAngle * i);
        }

        if (item.NeededParts > 1)
        {
            var go = new GameObject("PartsCover") { layer = LayerMask.NameToLayer("ShopOrtho") };
            go.transform.parent = partsParentTrans;

            go.transform.localRotation = Quaternion.identity;
            // Spokes are 1 unit long, so scale 0.8 ends them at radius 0.8. The 1.6-scaled icons,
            // with half-width 0.5, also end there.
            go.transform.localScale = Vector3.one * 0.4f * SpaceBetweenSlots;
            go.transform.localPosition = new Vector3(0, 0, -2.05f);

            var mf = go.AddComponent<MeshFilter>();
            mf.mesh = ShopSlotMeshBuilder.GetSlotCover(item.rarity);
            Utils.AddMeshRenderer(go, SharedUnlitMaterial);
            coverMesh = mf;
        }
    }

    public void UpdatePartIcons()
    {
        // Nulling the fields after destroying the objects means repeat calls do nothing more.
        if (item.IsUnlocked)
        {
            if (partMeshes != null)
            {
                foreach (var mf in partMeshes) Destroy(mf.gameObject);
                partMeshes = null;
            }

            if (coverMesh != null)
            {
                Destroy(coverMesh.gameObject);
                coverMesh = null;
            }
            
            return;
        }

        // The first unlockedParts icons get the unlocked wedge: 4 needed and 2 unlocked make icons
        // 0 and 1 unlocked and icons 2 and 3 locked.
        for (var i = 0; i < partMeshes.Length; i++)
        {
            var mf = partMeshes[i];
            if (i + 1 <= item.unlockedParts)
            {
                mf.sharedMesh = ShopSlotMeshBuilder.GetUnlockedSlotPart(item.rarity);
                mf.transform.localPosition = new Vector3(0, 0, UnlockedPartDepth);
            }
            else
            {
                mf.sharedMesh = ShopSlotMeshBuilder.GetLockedSlotPart(item.rarity);
                mf.transform.localPosition = new Vector3(0, 0, LockedPartDepth);
            }
        }
    }

    private void SetBackground()
    {
        var bg = transform.Find("bg");

        var mf = bg.GetComponent<MeshFilter>();
        mf.transform.localScale = Vector3.one * SpaceBetweenSlots;
        mf.sharedMesh = ShopSlotMeshBuilder.GetSlotBase(item.rarity);
        mf.transform.localPosition = new Vector3(0, 0, +2.2f);

        var mr = bg.GetComponent<MeshRenderer>();
        mr.sharedMaterial = SharedUnlitMaterial;
    }

    public void SetFocus(bool state)
    {
        // Only unlocked items spin, looping a 5-second turn about local Z; a locked item takes the
        // else branch.
        if (state && item.IsUnlocked)
        {
            rotationHandle = LeanTween.rotateLocal(previewObject, new Vector3(0, 0, 360), 5)
                .setLoopClamp();
        }
        else
        {
            // Once a spin has started, it is cancelled and the preview tweens back over one second
            // to the rotation saved in Initialize.
            if (rotationHandle != null)
            {
                LeanTween.cancel(rotationHandle.id);
                LeanTween.rotate(previewObject, baseEulerRotation, 1);
            }
        }
    }
}
